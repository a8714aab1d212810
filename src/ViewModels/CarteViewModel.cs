/*
 * Holds the live fleet behind the list and map tabs. A load fetches the fleet with the stored
 * token, sorts it, keeps it as SauvegardeVehicules and in the local database, then shows a subset
 * through Afficher, which refills Vehicules and the map pins together. The running and stopped
 * counts come from the whole fleet, while the search and the green and red commands only change
 * what is shown. Addresses are filled in after the pins exist. Pin clicks open the selected
 * vehicle's window and map clicks close it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BelriNo.Models;
using BelriNo.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Map = Xamarin.Forms.GoogleMaps.Map;

namespace BelriNo.ViewModels
{
    /// <summary>
    /// Real-time fleet shared by the list and map tabs: the fleet, its running and stopped counts,
    /// the filters and search, the map's pins and the selected vehicle's window.
    /// </summary>
    public class CarteViewModel : BaseViewModel
    {
        public string Token { get; set; }

        public Map MyMap { get; set; }

        public ActivityIndicator activityIndicator { get; set; }

        public Frame InfoWindowFrame { get; set; }
        public Frame InfoWindowFrame_Maps { get; set; }

        public SearchBar MySearchBar_fromModel { get; set; }
        public SearchBar MySearchBar_fromModel_forCarteP { get; set; }
        public RefreshView MyRefreshView_fromModel { get; set; }
        public CollectionView MyListe_fromModel { get; set; }
        public ImageButton RedButton { get; set; }
        public ImageButton GreenButton { get; set; }

        public bool WindowFrameClosing { get; set; }
        public bool ParametresFrameClosing { get; set; }
        public string VehiculeFocus { get; set; }

        /// <summary>
        /// Text of the plate search; "" shows the whole fleet.
        /// </summary>
        public string search { get; set; }

        /// <summary>
        /// Fleet size up to which typing in a search bar searches at once.
        /// </summary>
        public int NbMaxVehiculeForAutoSearch { get; set; } = 50;

        public int green_Cars;
        public int Green_Cars { get { return green_Cars; } set { SetProperty(ref green_Cars, value); } }

        public int red_Cars;
        public int Red_Cars { get { return red_Cars; } set { SetProperty(ref red_Cars, value); } }

        ObservableCollection<Vehicule> vehicules = new ObservableCollection<Vehicule>();
        public ObservableCollection<Vehicule> Vehicules { get { return vehicules; } set { SetProperty(ref vehicules, value); } }

        Vehicule selectedVehicule;
        public Vehicule SelectedVehicule { get { return selectedVehicule; } set { SetProperty(ref selectedVehicule, value); } }

        public Command LoadItemsCommand { get; set; }
        public Command LoadItemsGreen { get; set; }
        public Command LoadItemsRed { get; set; }

        public CarteViewModel()
        {
            // Read once, so a token stored after construction is not used by this instance.
            Token = Preferences.Get("my_token", "");

            MyMap = new Map();
            // Starting view until a load calls Recentrer: centre 47, 2 with an 11-degree span each
            // way.
            MyMap.MoveToRegion(new MapSpan(new Position(47.0, 2), 11.0, 11.0));
            MyMap.PinClicked += async (sender, e) =>
            {
                // Only pins whose Tag holds a Vehicule, as Afficher sets them, can select. The id
                // is stored only when VehiculeSelected found it in the fleet.
                if (e.Pin.Tag is Vehicule vehicule && await VehiculeSelected(vehicule.VehiculeId))
                    Preferences.Set("VehiculeSelectionne", vehicule.VehiculeId);
            };
            MyMap.MapClicked += (sender, e) =>
            {
                WindowFrameClosing = true;
                if (InfoWindowFrame != null)
                    InfoWindowFrame.IsVisible = false;
                // Refits the map to the shown vehicles after the window is hidden.
                Recentrer();
            };

            activityIndicator = new ActivityIndicator();
            InfoWindowFrame_Maps = new Frame { IsVisible = false };
            search = "";
            // Keeps SelectedVehicule non-null before any pin or row has been chosen.
            SelectedVehicule = new Vehicule();

            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
            // Green and red filter the whole saved fleet by EnMarche and ignore the current search
            // text.
            LoadItemsGreen = new Command(() => Afficher(SauvegardeVehicules.Where(v => v.EnMarche)));
            LoadItemsRed = new Command(() => Afficher(SauvegardeVehicules.Where(v => !v.EnMarche)));
        }

        async Task ExecuteLoadItemsCommand()
        {
            IsBusy = true;
            activityIndicator.IsRunning = true;
            try
            {
                // Sorting on !EnMarche puts running vehicles first, because false orders before
                // true. Within each group vehicles sort by model, then by plate.
                List<Vehicule> flotte = (await new VehiculeDataStore().GetItemAsync(Token))
                    .OrderBy(v => !v.EnMarche)
                    .ThenBy(v => v.MarqueModele)
                    .ThenBy(v => v.Immatriculation)
                    .ToList();

                // Must be set before Recherche runs, because the search reads SauvegardeVehicules.
                // The counts below use the whole fleet, not the search result.
                SauvegardeVehicules = new ObservableCollection<Vehicule>(flotte);
                Afficher(Recherche());
                Green_Cars = flotte.Count(v => v.EnMarche);
                Red_Cars = flotte.Count(v => !v.EnMarche);

                // The local copy is cleared first and then refilled with the fleet just fetched.
                await App.VehiculeDB.DeleteAllVehiculesAsync();
                await App.VehiculeDB.InsertAllVehiculesAsync(flotte);

                // Runs after Afficher so the pins exist and each pin can take its address as it
                // arrives.
                await LoadAddressAllVehicules();
                Recentrer();

                new VehiculeIconeViewModel(SauvegardeVehicules).LoadVehiWithIconCommand.Execute(null);
            }
            catch (Exception)
            {
                // The last list stays shown when the fleet can't be had.
            }
            finally
            {
                // Runs on success and on failure alike, so the indicator and the pull-to-refresh
                // spinner always stop.
                IsBusy = false;
                activityIndicator.IsRunning = false;
                if (MyRefreshView_fromModel != null)
                    MyRefreshView_fromModel.IsRefreshing = false;
            }
        }

        IEnumerable<Vehicule> Recherche()
        {
            // A null or empty search matches every vehicle. Otherwise the text must appear,
            // ignoring case, in the plate or the model, with null fields taken as empty. For
            // example, "ab" matches the plate "AB-123-CD".
            return SauvegardeVehicules.Where(v => string.IsNullOrEmpty(search)
                || (v.Immatriculation ?? "").IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0
                || (v.MarqueModele ?? "").IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// Shows these vehicles in the list and as the map's pins.
        /// </summary>
        void Afficher(IEnumerable<Vehicule> liste)
        {
            // Replaces the collection rather than editing it, so SetProperty notifies. The pins
            // are rebuilt from scratch, and each pin's Tag holds its Vehicule so that other code
            // can find it by reference.
            Vehicules = new ObservableCollection<Vehicule>(liste);
            MyMap.Pins.Clear();
            foreach (Vehicule v in Vehicules)
            {
                MyMap.Pins.Add(new Pin
                {
                    Label = v.MarqueModele + " | " + v.Immatriculation,
                    Address = v.Adresse,
                    Position = new Position(v.Latitude, v.Longitude),
                    Icon = string.IsNullOrEmpty(v.Icone) ? null : BitmapDescriptorFactory.FromBundle(v.Icone),
                    Tag = v,
                });
            }
        }

        public Task SearchBarChanged_fromViewModel()
        {
            Afficher(Recherche());
            return Task.CompletedTask;
        }

        /// <summary>
        /// Fills each shown vehicle's address from the local cache, or else from the vehicle's
        /// details, which are then cached.
        /// </summary>
        public async Task LoadAddressAllVehicules()
        {
            // Loops over a copy, so an Afficher call during the awaits cannot break the loop. A
            // failure for one vehicle is ignored and the next one is tried.
            foreach (Vehicule v in Vehicules.ToList())
            {
                try
                {
                    // The key is the exact coordinate pair, so a vehicle that moved even slightly
                    // misses the cache and fetches its details again.
                    GeoAdresses geo = await App.GeoAdresseLocalDB.GetGeoAdresseAsync(v.Latitude, v.Longitude);
                    if (geo == null)
                    {
                        VehiculeIcone details = await new VehiculeIconeDataStore().GetVehiWithIconAsync(Token, v.VehiculeId);
                        geo = new GeoAdresses { Latitude = v.Latitude, Longitude = v.Longitude, Adresse = details.derniereAdresse, SaveTime = DateTime.Now };
                        await App.GeoAdresseLocalDB.SaveGeoAdresseAsync(geo);
                    }
                    v.Adresse = geo.Adresse;
                    // Matches pins by reference. Pins rebuilt by Afficher still match, because
                    // they carry the same Vehicule objects.
                    foreach (Pin pin in MyMap.Pins.Where(p => p.Tag == v))
                        pin.Address = v.Adresse;
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Opens the vehicle's window on the map, centred on it; false when the fleet has no
        /// vehicle with that id.
        /// </summary>
        public Task<bool> VehiculeSelected(string vehiculeId)
        {
            // Searches the whole fleet, not only the shown list. A vehicle hidden by a filter is
            // found but has no pin, so SelectedPin becomes null.
            Vehicule vehicule = SauvegardeVehicules.FirstOrDefault(v => v.VehiculeId == vehiculeId);
            if (vehicule == null)
                return Task.FromResult(false);

            SelectedVehicule = vehicule;
            VehiculeFocus = vehiculeId;
            MyMap.MoveToRegion(new MapSpan(new Position(vehicule.Latitude, vehicule.Longitude), 0.02, 0.02));
            MyMap.SelectedPin = MyMap.Pins.FirstOrDefault(p => p.Tag == vehicule);
            // InfoWindowFrame must have been set before this call, because it is used here without
            // a null check.
            InfoWindowFrame.IsVisible = true;
            return Task.FromResult(true);
        }

        /// <summary>
        /// Fits the map to the shown vehicles with a margin of 25% on each span.
        /// </summary>
        public void Recentrer()
        {
            // Min and Max would throw on an empty list, so with nothing shown the map stays where
            // it is.
            if (Vehicules.Count == 0)
                return;

            var centre = new CenterMaps
            {
                LowestLat = Vehicules.Min(v => v.Latitude),
                HighestLat = Vehicules.Max(v => v.Latitude),
                LowestLong = Vehicules.Min(v => v.Longitude),
                HighestLong = Vehicules.Max(v => v.Longitude),
            };
            // Each span is the extent of the shown vehicles plus a quarter. Latitudes from 46 to
            // 48 give 2 + 0.5 = 2.5 degrees. A single vehicle gives a zero span.
            double lat = centre.HighestLat - centre.LowestLat;
            double lon = centre.HighestLong - centre.LowestLong;
            MyMap.MoveToRegion(new MapSpan(new Position(centre.FinalLat, centre.FinalLong), (lat * 0.25) + lat, (lon * 0.25) + lon));
        }
    }
}
