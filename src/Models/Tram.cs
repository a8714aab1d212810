/*
 * Describes one trip as deserialized by TramDataStore: times, distance, speeds, addresses, driver
 * and the route points in trames, each a Lat/Lon pair.
 */
using System;
using System.Collections.Generic;

namespace BelriNo.Models
{
     public class Tram
     {
          /// <summary>
          /// Reads Duree with colons turned into " h ", so "01:30" gives "01 h 30". An empty value
          /// stays empty, null ends in "Catch", and setting this property writes Duree.
          /// </summary>
          public string DureeStr { get { try {
                         if (this.Duree == "")
                              return ("");
                         else return (this.Duree.Replace(":", " h "));
                    }
                    catch (Exception) { return ("Catch"); }
               }
               set { Duree = value; } }
          public string DateDebutStr { get { return (this.DateDebut.ToString("dd/MM/yyyy HH:mm:ss")); } }
          public string DateFinStr { get { return (this.DateFin.ToString("dd/MM/yyyy HH:mm:ss")); } }
          public DateTime DateDebut { get; set; }
          public DateTime DateFin { get; set; }
          public double NbKms { get; set; }
          public int VitesseMaxi { get; set; }
          public int VitesseMoyenne { get; set; }
          public String AdresseDepart { get; set; }
          public String conducteur { get; set; }
          public String AdresseArrivee { get; set; }
          public List<CoordonneeTram> trames { get; set; }
          public string Duree { get; set; }
     }

     public class CoordonneeTram {
          public double Lat { get; set; }
          public double Lon { get; set; }
     }
}
