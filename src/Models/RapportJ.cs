/*
 * Holds one daily report row, read from JSON by RapportsJDataStore, with string views for display.
 * The day and clock strings are built on each read, NbKms and VitesseMoyenne get truncated views,
 * and the two Reform properties turn stored durations into "h" text. The nested wrapper carries a
 * whole reply.
 */
using System;
using System.Collections.Generic;

namespace BelriNo.Models
{
     public class RapportJ
     {
        
          public DateTime Date { get; set; }
          public DateTime DateDebut { get; set; }
          public DateTime DateFin { get; set; }
          public double LatitudeDepart { get; set; }
          public double LongitudeDepart { get; set; }
          public double LatitudeArrivee { get; set; }
          public double LongitudeArrivee { get; set; }
          public int DureeTrajets { get; set; }
          public int DureeArrets { get; set; }
          public string DureeTrajetStr { get; set; }
          public string AdresseDepart  { get; set; }
          public string AdresseFinale { get; set; }
          public string DateDebutStr { get { return (this.DateDebut.ToString("HH:mm:ss")); } }
          public string DateFinStr { get { return (this.DateFin.ToString("HH:mm:ss")); } }
          public string DateStr { get { return (this.Date.ToString("dd/MM/yyyy")); } }
          public string DureeArretStr { get; set; }
          public int NbTrajets { get; set; }
          public int NbArrets { get; set; }
          public double NbKms { get; set; }
          /// <summary>
          /// The cast drops the fraction toward zero, so 12.9 km shows as 12.
          /// </summary>
          public int NbKmsInt { get { return ((int)this.NbKms); } }
          public double VitesseMaxi { get; set; }
          public double VitesseMoyenne { get; set; }
          /// <summary>
          /// Truncates like NbKmsInt but stays typed double, so 47.8 yields 47.0.
          /// </summary>
          public double VitesseMoyenneInt { get { return ((int)this.VitesseMoyenne); } }
          public string DureeTrajetReform
          {
               get 
               { 
                    try
                    {
                         // Every colon becomes " h ", so "02:15" reads "02 h 15". An empty value
                         // gives "0", and a null value makes Replace throw, which the catch turns
                         // into "Catch".
                         if (this.DureeTrajetStr == "")
                              return ("0");
                         else return (this.DureeTrajetStr.Replace(":", " h "));
                    }
                    catch (Exception) { return ("Catch"); }
               }
               set { DureeTrajetStr = value; }
          }
          public string DureeArretReform
          {
               get
               {
                    try
                    {
                         // Same rewrite as DureeTrajetReform, but an empty value stays empty
                         // instead of becoming "0".
                         if (this.DureeArretStr == "")
                              return ("");
                         else return (this.DureeArretStr.Replace(":", " h "));
                    }
                    catch (Exception) { return ("Catch"); }
               }
               set { DureeArretStr = value; }
          }

          /// <summary>
          /// Nested, so callers write RapportJ.ListWrapperRapportJ; RapportsJDataStore overwrites
          /// ErrorMsg on every path.
          /// </summary>
          public class ListWrapperRapportJ
          {
               public int TotalCount { get; set; }
               public string ErrorMsg { get; set; }
               public List<RapportJ> Results { get; set; }
          }

     }
}
