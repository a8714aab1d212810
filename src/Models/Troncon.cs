/*
 * Models one trip segment returned by TronconDataStore, and the wrapper that holds a page of
 * segments. Start and end times get full date-time and clock-only string views, built on each
 * read. DureeHm reformats the stored duration string, and Trames keeps the route as
 * Latitude/Longitude points. ListWrapperTroncon sits at namespace level, unlike the RapportJ
 * wrapper, and TronconDataStore sets its ErrorMsg on every path.
 */
using System;
using System.Collections.Generic;

namespace BelriNo.Models
{
     public class Troncon
     {
          public int TotalTrajet { get; set; }
          public DateTime DateDebut { get; set; }
          public DateTime DateFin { get; set; }
          public string DateDebutStr { get { return (this.DateDebut.ToString("dd/MM/yyyy HH:mm:ss")); } }
          public string DateFinStr { get { return (this.DateFin.ToString("dd/MM/yyyy HH:mm:ss")); } }
          public string HeureDebutStr { get { return (this.DateDebut.ToString("HH:mm:ss")); } }
          public string HeureFinStr { get { return (this.DateFin.ToString("HH:mm:ss")); } }
          /// <summary>
          /// Read-only view of DureeTrajetStr in which "03:05" becomes "03 h 05". An empty value
          /// stays empty and null yields "Catch".
          /// </summary>
          public string DureeHm
          {
               get
               {
                    try
                    {
                         if (this.DureeTrajetStr == "")
                              return ("");
                         else return (this.DureeTrajetStr.Replace(":", " h "));
                    }
                    catch (Exception) { return ("Catch"); }
               }
          }
          
          public string DureeTrajetStr { get; set; }
          public string DureeArret { get; set; }
          public double NbKms { get; set; }
          public int VitesseMaxi { get; set; }
          public double VitesseMoyenne { get; set; }
          public string AdresseDepart { get; set; }
          public string AdresseFinale { get; set; }
          public List<Coordonnee> Trames { get; set; }
          public string conducteur { get; set; }
          public string Color { get; set; }
          public int Nb_trajets { get; set; }
     }

     public class Coordonnee
     {
          public double Latitude { get; set; }
          public double Longitude { get; set; }
     }

     public class ListWrapperTroncon
     {
          public int TotalCount { get; set; }
          public string ErrorMsg { get; set; }
          public List<Troncon> Results { get; set; }
     }

}
