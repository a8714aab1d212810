/*
 * Holds one vehicle record from the detail request in VehiculeIconeDataStore. Newtonsoft.Json maps
 * JSON members to these properties by name and ignores case when there is no exact match. Members
 * absent from the reply keep their defaults: null strings, zero numbers, false flags and
 * DateTime.MinValue dates. The class holds data only.
 */
using System;

namespace BelriNo.Models
{
     public class VehiculeIcone
     {
          public string Sid { get; set; }
          public string previousSid { get; set; }
          public string immatriculation { get; set; }
          public string nextSid { get; set; }
          public string numeroSerie { get; set; }
          public string imei { get; set; }
          public int filialeId { get; set; }
          public int categorieId { get; set; }
          public int groupeId { get; set; }
          public int sousGroupeId { get; set; }
          public string groupe { get; set; }
          public string sousGroupe { get; set; }
          public string marque { get; set; }
          public string modele { get; set; }
          public string identifiant { get; set; }
          public int annee { get; set; }
          public int carburantId { get; set; }
          public int consommation { get; set; }
          public int co2 { get; set; }
          public int coutKm { get; set; }
          public int prixAchat { get; set; }
          public int compteurHoraire { get; set; }
          public int compteurKms { get; set; }
          public DateTime compteurDate { get; set; }
          public int estimationMinutes { get; set; }
          public int estimationKms { get; set; }
          public string estimationActuelleHoraire { get; set; }
          public int estimationActuelleKms { get; set; }
          public int correction { get; set; }
          public int vitesseMaxi { get; set; }
          public int nbPlaces { get; set; }
          public int ptac { get; set; }
          public bool isAlarme { get; set; }
          public bool isCarto { get; set; }
          public bool isActif { get; set; }
          public string notes { get; set; }
          public int puissanceFiscale { get; set; }
          public string icone { get; set; }
          public string badgeAutoroute { get; set; }
          public string libelleComplet { get; set; }
          /// <summary>
          /// Position is stored as float rather than double as in the other models, so only about
          /// seven significant digits are kept.
          /// </summary>
          public float latitude { get; set; }
          public float longitude { get; set; }
          public string derniereAdresse { get; set; }
          public DateTime derniereDateGps { get; set; }
          public bool isError { get; set; }
          public string errorMessage { get; set; }
     }
}
