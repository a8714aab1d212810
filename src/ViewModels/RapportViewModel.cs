/*
 * Holds the state behind a daily report screen: a vehicle picker, a date picker and the list of
 * trip segments fetched for the chosen vehicle and day. The constructor reads a stored token and
 * wires the commands. LoadItemsCommand fills the picker from the map view model's saved vehicles,
 * and LoadTronconCommand sends the token, vehicle Sid and date to TronconDataStore, then annotates
 * each returned segment before adding it to TronconsListe. IsLoadTronconCommand stays raised
 * during a load so the focus commands leave the pickers alone meanwhile. Each command body catches
 * and discards every exception.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Xamarin.Forms;
using BelriNo.Models;
using BelriNo.Views;
using BelriNo.Services;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms.GoogleMaps;

namespace BelriNo.ViewModels
{
    public class RapportViewModel : BaseViewModel
    {
        public Command LoadItemsCommand { get; set; }

        /// <summary>
        /// Kept so LoadItemsCommand can read the vehicles saved by the map screen.
        /// </summary>
        public CarteViewModel CarteView { get; set; } // CarteView get set

        /// <summary>
        /// Read once in the constructor and sent with every segment request.
        /// </summary>
        public string Token { get; set; }

        public ObservableCollection<RapportJ> RapportJListe { get; set; }

        string errorMsgRapport = string.Empty;
        public string ErrorMsgRapport { get { return errorMsgRapport; } set { SetProperty(ref errorMsgRapport, value); } }

        int currentSelectedIndex;
        public int CurrentSelectedIndex { get { return currentSelectedIndex; } set { SetProperty(ref currentSelectedIndex, value); } }

        /// <summary>
        /// Hides the base member but reads and writes the same base storage, so both names share
        /// one collection.
        /// </summary>
        public new ObservableCollection<Vehicule> SauvegardeVehicules { get { return base.SauvegardeVehicules; } set { base.SauvegardeVehicules = value; } }

        /// <summary>
        /// Placeholder text until a vehicle is chosen.
        /// </summary>
        string marqueModeleImmatriculationPicker = "Choisir Véhicule";
        public string MarqueModeleImmatriculationPicker { get { return marqueModeleImmatriculationPicker; } set { SetProperty(ref marqueModeleImmatriculationPicker, value); } }

        /// <summary>
        /// Redirects to the base value, like SauvegardeVehicules, so both names share one date.
        /// </summary>
        public new DateTime DatePiker { get { return base.DatePiker; } set { base.DatePiker = value; } }
        public Picker PickerTroncon { get { return pickerTroncon; } set { SetProperty(ref pickerTroncon, value); } }
        Picker pickerTroncon = new Picker();

        public Command LoadTronconCommand { get; set; }

        /// <summary>
        /// True while segments load; the focus commands check it so they do not open a picker
        /// mid-load.
        /// </summary>
        public bool IsLoadTronconCommand { get; set; } = false;


        public Command LoadPickerTronconCommand { get; set; }
        public Command LoadPickerDateCommand { get; set; }

        public CollectionView MyTronconsListe_fromRapportViewModel { get; set; }
        public ObservableCollection<Troncon> TronconsListe { get; set; }

        public DatePicker PickerDate { get; set; }
        public DatePicker PickerDate2 { get; set; }



        public RapportViewModel(CarteViewModel CarteView)
        {
            try
            {
                // Falls back to an empty string when no token was stored, and requests are then
                // sent with that empty value.
                Token = Preferences.Get("my_token", "");   // recuperation du token     

                this.CarteView = CarteView;
                this.TronconsListe = new ObservableCollection<Troncon>();
                PickerTroncon = new Picker();
                PickerDate = new DatePicker();
            }
            catch (Exception) { }

            // This lambda reads the constructor parameter CarteView, not the property, so it keeps
            // the object given at construction.
            LoadItemsCommand = new Command(async () =>
            {
                IsBusy = true;

                try
                {
                    // Clearing first means repeated runs rebuild the picker rather than append
                    // duplicate entries.
                    PickerTroncon.Items.Clear();

                    if (CarteView.SauvegardeVehicules != null)
                    {
                        foreach (var item in CarteView.SauvegardeVehicules)
                        {
                            PickerTroncon.Items.Add(item.MarqueModele + " | " + item.Immatriculation);     // Remplissage de la picker
                        }

                        if (PickerTroncon.Items.Count > 0)
                        {
                            // Preselects the first vehicle so a segment load has a selection to
                            // work from.
                            PickerTroncon.SelectedIndex = 0;
                        }
                    }
                }
                catch (Exception) { }
                finally
                {
                    // Resetting here re-enables the focus commands even if filling the picker
                    // failed.
                    IsLoadTronconCommand = false;
                    IsBusy = false;
                }
            });

            ////////////////////////////////////////////

            try
            {   
                LoadTronconCommand = new Command(async () => await ExecuteLoadTronconCommand());
                LoadPickerTronconCommand = new Command(async () => await ExecuteLoadPickerTronconCommand());
                LoadPickerDateCommand = new Command(async () => await ExecuteLoadPickerDateCommand());
          
            }
            catch (Exception) { }
        }


        /// <summary>
        /// Reloads the segments each time the daily tab appears.
        /// </summary>
        public void LoadTroncons(double width)
        {
            // Execute on a command built from an async lambda returns at the first await, so the
            // load continues after this method returns.
            LoadTronconCommand.Execute(null);
        }

        async Task ExecuteLoadPickerDateCommand()
        {
            try
            {
                if (!IsLoadTronconCommand)
                {
                    PickerDate.Focus();
                }
            }
            catch (Exception) { }

        }



        async Task ExecuteLoadPickerTronconCommand()
        {
            try
            {
                // recupérer en bdd la liste des vehicules

                List<Vehicule> listeVehicules = await App.VehiculeDB.GetVehiculesAsync();


                if (listeVehicules != null)
                {
                    if (listeVehicules.Count > 0)
                    {
                        // Copies database vehicles only when the saved collection has no entries,
                        // so repeated calls do not add duplicates.
                        if (SauvegardeVehicules == null || SauvegardeVehicules.Count == 0)
                        {
                            foreach (var vehicule in listeVehicules)
                            {
                                SauvegardeVehicules.Add(vehicule);
                            }
                        }
                    }
                }

                if (!IsLoadTronconCommand)
                {
                    PickerTroncon.Focus();
                }
            }
            catch (Exception) { }

        }



        async Task ExecuteLoadTronconCommand()   // charger les troncons en fonction des dates sur l'affichage Rapport
        {
            try
            {
                IsBusy = true;
                // Raised before any await so the focus commands ignore taps while this load runs.
                IsLoadTronconCommand = true;

                ErrorMsgRapport = "";

                // Check si la liste est null ... 
                if (this.TronconsListe == null)
                {
                    this.TronconsListe = new ObservableCollection<Troncon>();
                }
                else if (this.TronconsListe.Count > 0)
                {
                    this.TronconsListe.Clear();
                }


                if (SauvegardeVehicules != null && PickerTroncon != null && PickerTroncon.SelectedItem != null && PickerDate != null)
                {
                    foreach (var vehicule in SauvegardeVehicules)  // voir quel véhicule est selectionner dans la picker
                    {
                        // Matches the selected item, taken as a Vehicule, to a saved vehicle by
                        // Sid; at most the matching vehicle triggers a request.
                        if (PickerTroncon.SelectedItem != null && ((Vehicule)PickerTroncon.SelectedItem).Sid != null && ((Vehicule)PickerTroncon.SelectedItem).Sid == vehicule.Sid)
                        {
                            TronconDataStore itemsDataStore = new TronconDataStore();
                            // The date goes out as yyyy-MM-dd, for example 2 March becomes the
                            // month 03 and day 02 zero-padded.
                            ListWrapperTroncon ret = await itemsDataStore.GetItemsAsync(this.Token, vehicule.Sid, this.PickerDate.Date.ToString("yyyy-MM-dd"));

                            ErrorMsgRapport = ret.ErrorMsg;

                            if (Device.RuntimePlatform == "iOS")
                            {
                                // On iOS the list is replaced by a new instance rather than only
                                // cleared.
                                this.TronconsListe = new ObservableCollection<Troncon>();
                            }

                            TronconsListe.Clear();    // Clean liste troncon recevoir du serveur !

                            DateTime ancien = DateTime.MinValue;
                            var random = new Random();

                            for (int i = 0; i < ret.Results.Count; i++)
                            {
                                // Each segment carries the total count and its 1-based position,
                                // so the view can show "trip 3 of 7".
                                ret.Results[i].TotalTrajet = ret.TotalCount;
                                ret.Results[i].VitesseMoyenne = Math.Round(ret.Results[i].VitesseMoyenne, 2, MidpointRounding.AwayFromZero); // arrondi de la vitesse à 2 chiffre près
                                ret.Results[i].Nb_trajets = i + 1;

                                // Skipped on the first segment, which has no predecessor to
                                // measure a stop from.
                                if (ancien != DateTime.MinValue && i - 1 != -1)
                                {
                                    // The stop is the gap from the previous segment's end to this
                                    // one's start; for example 10:00:00 to 10:02:30 gives 2m30s.
                                    TimeSpan diff = ret.Results[i].DateDebut.Subtract(ancien);

                                    if (diff.Hours != 0)
                                    {
                                        // The stop duration is written on the previous segment.
                                        // Only the Hours, Minutes and Seconds parts are used, so
                                        // whole days in the gap do not appear.
                                        ret.Results[i - 1].DureeArret = string.Format("{0}h{1}m{2}s", diff.Hours, diff.Minutes, diff.Seconds);
                                    }
                                    else if (diff.Minutes != 0)
                                    {
                                        ret.Results[i - 1].DureeArret = string.Format("{0}m{1}s", diff.Minutes, diff.Seconds);

                                    }
                                    else
                                    {
                                        ret.Results[i - 1].DureeArret = string.Format("{0}s", diff.Seconds);

                                    }

                                }

                                // Next(0x1000000) yields 0 to 0xFFFFFF, and X6 pads to six hex
                                // digits, e.g. 255 becomes #0000FF, giving each segment a random
                                // color.
                                ret.Results[i].Color = string.Format("#{0:X6}", random.Next(0x1000000));
                                // Cleared after the previous entry was set; it is filled on the
                                // next iteration, so the last segment keeps an empty stop.
                                ret.Results[i].DureeArret = "";

                                // Remembered so the next iteration can compute the stop that
                                // follows this segment.
                                ancien = ret.Results[i].DateFin;

                                TronconsListe.Add(ret.Results[i]);
                            }

                            // Rebinds only a collection view that already has a source, which
                            // picks up the new instance created on iOS.
                            if (this.MyTronconsListe_fromRapportViewModel != null && this.MyTronconsListe_fromRapportViewModel.ItemsSource != null && TronconsListe != null)
                                (this.MyTronconsListe_fromRapportViewModel).ItemsSource = this.TronconsListe;
                        }

                    }
                }
                else if (PickerDate == null)
                {
                    // Reached only when the date picker is missing; a missing vehicle selection
                    // leaves the message empty.
                    ErrorMsgRapport = "Selectionnez une date.";
                }

                IsLoadTronconCommand = false;

            }
            catch (Exception) { }
            finally
            {
                // Repeated in finally so a thrown exception still clears the flag and the busy
                // state.
                IsLoadTronconCommand = false;
                IsBusy = false;
            }
        }



    }
}
