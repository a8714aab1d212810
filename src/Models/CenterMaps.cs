/*
 * Holds a latitude and longitude range and gives its midpoint, computed from the current bounds on
 * each read.
 */
namespace BelriNo.Models
{
     public class CenterMaps
     {
          public CenterMaps() { }

          public double LowestLat { get; set; }
          public double HighestLat { get; set; }
          public double LowestLong { get; set; }
          public double HighestLong { get; set; }
          /// <summary>
          /// Example: bounds 48.0 and 49.0 give 48.5.
          /// </summary>
          public double FinalLat { get { return (LowestLat + HighestLat) / 2; } }
          public double FinalLong { get { return (LowestLong + HighestLong) / 2; } }


     }
}
