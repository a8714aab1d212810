/*
 * Plain data holder for one geocoded address: coordinates as doubles, address parts as strings,
 * and a SaveTime timestamp, with no logic.
 */
using System;

namespace BelriNo.Models
{
       public class GeoAdresses
        {
          public GeoAdresses() { }

          public double Latitude { get; set; }

          public double Longitude { get; set; }

          public string Adresse { get; set; }

          public string Voie { get; set; }

          public string CodePostal { get; set; }

          public string Ville { get; set; }

          public String Pays { get; set; }

          public DateTime SaveTime { get; set; }
     }
}
