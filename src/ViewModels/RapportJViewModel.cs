/*
 * Loads RapportJ items for one vehicle between two dates. LoadItemsCommand fetches vehicles with
 * the saved token and rewrites App.VehiculeDB; LoadPickerRapportJCommand reads them back into
 * SauvegardeVehicules and opens the vehicle picker; LoadRapportJCommand then queries
 * RapportsJDataStore for the picked vehicle and the two date pickers' dates, filling
 * RapportJListe. The picker controls live as properties, and the two date commands only focus them
 * on the main thread. Vehicles must therefore be cached and one picked before reports can load;
 * every command swallows its exceptions.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using BelriNo.Models;
using BelriNo.Services;
using System.Collections.Generic;
using Xamarin.Essentials;
using System.Linq;
using System.Threading.Tasks;

namespace BelriNo.ViewModels
{
    public class RapportJViewModel : BaseViewModel
    {
        /// <summary>
        /// The constructor replaces this control through the PickerDateStart property, which also
        /// raises a change notification.
        /// </summary>
        Xamarin.Forms.DatePicker pickerDateStart = new Xamarin.Forms.DatePicker() ;
        int currentSelectedIndex;
        /// <summary>
        /// The single backing store for ErrorMsgRapport, ErrorMsgRapportDA and ErrorMsgRapportDE.
        /// </summary>
        string errorMsgRapport = string.Empty;
        string marqueModeleImmatriculationPicker = "Choisir Véhicule";
        ObservableCollection<RapportJ> rapportJListe = new ObservableCollection<RapportJ>();
        /// <summary>
        /// Default range is the last seven days up to now; ExecuteLoadRapportJCommand reads the
        /// picker controls' dates, not these fields.
        /// </summary>
        DateTime dateStart = DateTime.Now.AddDays(-7);
        DateTime dateEnd = DateTime.Now;

        public CarteViewModel CarteView { get; set; }

        public string Token { get; set; }

        public Xamarin.Forms.Picker PickerRapportJ { get; set; }

        public Xamarin.Forms.Picker PickerVehiRappJ { get; set; }

        public Xamarin.Forms.DatePicker PickerDateEnd { get; set; }

        public Xamarin.Forms.DatePicker PickerDateStart
        {
            get { return pickerDateStart; }
            set { SetProperty(ref pickerDateStart, value, nameof(PickerDateStart)); }
        }
        public bool IsLoadRapportJCommand { get; set; }

        public Command LoadRapportJCommand { get; set; }

        public Command LoadPickerDateStartCommand { get; set; }

        public Command LoadPickerDateEndCommand { get; set; }

        public Command LoadPickerRapportJCommand { get; set; }

        public CollectionView MyRapportJListe_fromRapportViewModel { get; set; }

        public Troncon Item { get; set; }

        public Command LoadItemsCommand { get; set; }
        public RapportJViewModel RapportJView { get; set; }
        public int CurrentSelectedIndex
        {
            get { return currentSelectedIndex; }
            set { SetProperty(ref currentSelectedIndex, value, nameof(CurrentSelectedIndex)); }
        }
        public string ErrorMsgRapport
        {
            get { return errorMsgRapport; }
            set { SetProperty(ref errorMsgRapport, value, nameof(ErrorMsgRapport)); }
        }
        /// <summary>
        /// Reads and writes the same errorMsgRapport field as ErrorMsgRapport, so setting any of
        /// the three changes what all return, though only the set property's name is notified.
        /// </summary>
        public string ErrorMsgRapportDA
        {
            get { return errorMsgRapport; }
            set { SetProperty(ref errorMsgRapport, value, nameof(ErrorMsgRapportDA)); }
        }
        public string ErrorMsgRapportDE
        {
            get { return errorMsgRapport; }
            set { SetProperty(ref errorMsgRapport, value, nameof(ErrorMsgRapportDE)); }
        }

        public string MarqueModeleImmatriculationPicker
        {
            get { return marqueModeleImmatriculationPicker; }
            set { SetProperty(ref marqueModeleImmatriculationPicker, value, nameof(MarqueModeleImmatriculationPicker)); }
        }
        public ObservableCollection<RapportJ> RapportJListe
        {
            get { return rapportJListe; }
            set { SetProperty(ref rapportJListe, value, nameof(RapportJListe)); }
        }

        /// <summary>
        /// Hides the base member with new but forwards both get and set to it, so both names share
        /// one collection.
        /// </summary>
        public new ObservableCollection<Vehicule> SauvegardeVehicules { get => base.SauvegardeVehicules; set => base.SauvegardeVehicules = value; }

        public new DateTime DatePiker { get => base.DatePiker; set => base.DatePiker = value; }

        public DateTime DateStart
        {
            get
            {
                return dateStart;
            }
            set
            {
                // Pushes the value into the PickerDateStart control only when it differs, so the
                // control follows this property; a date chosen in the control is not copied back
                // here.
                if(PickerDateStart.Date != value)
                {
                    PickerDateStart.Date = value;
                }
                SetProperty(ref dateStart, value, nameof(DateStart));
            }
        }

        public DateTime DateEnd { get => dateEnd; set => SetProperty(ref dateEnd, value, nameof(DateEnd)); }

        public RapportJViewModel()
        {
            // Clears the visible vehicle list, fetches vehicles for Token, and sorts running ones
            // first, since false sorts before true for !EnMarche; ties go by MarqueModele, then
            // Immatriculation, so a running "B" precedes a stopped "A". Any exception ends the
            // command silently, and finally always resets IsBusy.
            LoadItemsCommand = new Command(async () =>
            {
                try
                {
                    IsBusy = true;
                    SauvegardeVehicules.Clear();
                    List<Vehicule> savVehicule = await new VehiculeDataStore().GetItemAsync(Token);
                    var enMarches = savVehicule
                                    .OrderBy(v => !v.EnMarche)
                                    .ThenBy(x => x.MarqueModele)
                                    .ThenBy(x => x.Immatriculation)
                                    .ToList();
                    // ToList returns a list, not null, so the local table is wiped and refilled
                    // whenever the fetch and sort succeed; a failure before this point leaves the
                    // table unchanged.
                    if (enMarches != null)
                    {
                        await App.VehiculeDB.DeleteAllVehiculesAsync();
                        await App.VehiculeDB.InsertAllVehiculesAsync(enMarches);
                    }
                }
                catch (Exception e)
                {
                    return;
                }
                finally
                {
                    IsBusy = false;
                }
            });

            try
            {
                // Reads the token that a successful login stores under "my_token"; an empty string
                // is used when none was saved.
                Token = Preferences.Get("my_token", "");
                PickerRapportJ = new Xamarin.Forms.Picker();
                PickerDateStart = new Xamarin.Forms.DatePicker();
                PickerDateEnd = new Xamarin.Forms.DatePicker();
            }
            catch (Exception e)
            {
                // If this block throws, the constructor returns before the four commands below are
                // created, leaving them null.
                return;
            }

            try
            {
                LoadRapportJCommand = new Command(async () => await ExecuteLoadRapportJCommand());
                LoadPickerRapportJCommand = new Command(async () => await ExecuteLoadPickerRapportJCommand());
                LoadPickerDateStartCommand = new Command(async () => await ExecuteLoadPickerDateStartCommand());
                LoadPickerDateEndCommand = new Command(async () => await ExecuteLoadPickerDateEndCommand());
            }
            catch (Exception e)
            {
                return;
            }
        }

        async Task ExecuteLoadRapportJCommand()
        {
            try
            {
                IsBusy = true;
                IsLoadRapportJCommand = true;
                // An existing collection is emptied in place so bindings on it stay attached; a
                // new one is made only when it is null.
                if (RapportJListe == null)
                {
                    RapportJListe = new ObservableCollection<RapportJ>();
                }
                else if (RapportJListe.Count > 0)
                {
                    RapportJListe.Clear();
                }

                if (SauvegardeVehicules != null && PickerRapportJ != null && PickerRapportJ.SelectedItem != null)
                {
                    //CHARGER FLOTTE SELCTIONNER PAR L'UTIL
                    foreach (Vehicule vehicule in SauvegardeVehicules)
                    {
                        // Walks all cached vehicles and calls the store only for those whose Sid
                        // equals the picked vehicle's Sid; dates are sent as year-month-day with
                        // zero-padded month and day.
                        if (PickerRapportJ.SelectedItem != null 
                            && ((Vehicule)PickerRapportJ.SelectedItem).Sid != null 
                            && ((Vehicule)PickerRapportJ.SelectedItem).Sid == vehicule.Sid)
                        {
                            RapportsJDataStore rapportsJDataStore = new RapportsJDataStore();
                            RapportJ.ListWrapperRapportJ listWrapper = await rapportsJDataStore.GetItemsAsync(Token, vehicule.Sid, PickerDateStart.Date.ToString("yyyy-MM-dd"), PickerDateEnd.Date.ToString("yyyy-MM-dd"));
                            List<RapportJ> rapportJ = listWrapper.Results;
                            // Each matching call overwrites the message with the store's latest
                            // ErrorMsg, which may be null.
                            ErrorMsgRapport = listWrapper.ErrorMsg;
                            foreach (RapportJ rapport in rapportJ){RapportJListe.Add(rapport);}
                        }                        
                    }
                }
                else
                {
                    if (PickerRapportJ == null || (PickerRapportJ != null && PickerRapportJ.SelectedItem == null))
                    {
                        ErrorMsgRapport = "Selectionnez un véhicule.";
                    }
                    // DateTime is a value type, so comparing Date to null is always true; these
                    // messages are set only when the picker itself is null.
                    if (PickerDateStart != null && PickerDateStart.Date != null) { }
                    else
                    {
                        ErrorMsgRapportDA = "Selectionnez une date de départ.";
                    }
                    if (PickerDateEnd != null && PickerDateEnd.Date != null) { }
                    else
                    {
                        ErrorMsgRapportDE = "Selectionnez une date d'arrivée.";
                    }
                }
            }
            catch (Exception e)
            {
                return;
            }
            finally
            {
                // Reset in finally so a later picker command can open the vehicle picker again
                // even after an exception.
                IsLoadRapportJCommand = false;
                IsBusy = false;
            }
        }
        async Task ExecuteLoadPickerDateStartCommand()
        {
            try
            {
                // Focus is posted to the main thread, and the method has no await, so it returns
                // before the picker opens.
                Device.BeginInvokeOnMainThread(() =>
                {
                    PickerDateStart.Focus();
                });
            }
            catch (Exception e)
            {
                return;
            }
        }

        async Task ExecuteLoadPickerDateEndCommand()
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    PickerDateEnd.Focus();
                });
            }
            catch (Exception e)
            {
                return;
            }
        }
        async Task ExecuteLoadPickerRapportJCommand()
        {
            try
            {
                // Clearing first means the Count == 0 test below passes, so the list is refilled
                // from the local table on every run where the table returns a list.
                SauvegardeVehicules.Clear();
                var vehicules = await App.VehiculeDB.GetVehiculesAsync();
                if (vehicules != null && vehicules.Count >= 0)
                {
                    if (SauvegardeVehicules == null || SauvegardeVehicules.Count == 0)
                    {
                        foreach (Vehicule vehicule in vehicules)
                        {
                            SauvegardeVehicules.Add(vehicule);
                        }
                    }
                }
                // The vehicle picker is opened only when no report load is running, using the flag
                // that ExecuteLoadRapportJCommand raises.
                if (!IsLoadRapportJCommand)
                {
                    PickerRapportJ.Focus();
                }
                Console.WriteLine("LOG 4" + PickerRapportJ.ToString());
            }
            catch (Exception e)
            {
                return;
            }
        }
    }
}
