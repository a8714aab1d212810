using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BelriNo.Models;
using BelriNo.ViewModels;
using BelriNo.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xunit;

namespace BelriNo.Tests
{
    public class FleetTests
    {
        /// <summary>Signs in and opens Temps Réel from the menu, its fleet loaded.</summary>
        static async Task<MainPage> RealTime()
        {
            var app = await Phone.SignIn();
            // A first sign-in on a fresh phone lands on the help page (MenuTests checks this), so
            // the test waits for it before choosing from the menu.
            await Phone.Shows<ExplicationPage>(app);
            await Phone.Choose<MainPage>(app, "Temps Réel");
            var page = (MainPage)Phone.Detail(app);
            // A count of 3 alone is not enough; the load is treated as done only once IsBusy is
            // also false.
            await Phone.Until(() => page.CarteView.Vehicules.Count == 3 && !page.CarteView.IsBusy, "fleet loaded");
            return page;
        }

        static string[] Plates(CarteViewModel carte) => carte.Vehicules.Select(v => v.Immatriculation).ToArray();

        /// <summary>
        /// Keeps the text between the first and second " | " of each label ("a | b | c" gives "b").
        /// A label without the separator throws IndexOutOfRangeException.
        /// </summary>
        static string[] Pins(CarteViewModel carte) => carte.MyMap.Pins.Select(p => p.Label.Split(" | ")[1]).ToArray();

        [Fact]
        public void RealTime_ListsTheFleetRunningFirst_WithCountsAndAddresses_AndRefreshes() => Phone.Run(async () =>
        {
            var carte = (await RealTime()).CarteView;

            // Running vehicles come first: the two green ones, then the one red vehicle.
            Assert.Equal(new[] { "IJ-789-KL", "AB-123-CD", "EF-456-GH" }, Plates(carte));
            Assert.Equal(2, carte.Green_Cars);
            Assert.Equal(1, carte.Red_Cars);
            // Vehicules[1] is AB-123-CD, the Kangoo used in the tap test further down.
            Assert.Equal("2 Boulevard Saint-Michel, 75006 Paris", carte.Vehicules[1].Adresse);
            Assert.Equal("8 Rue de la République, 69001 Lyon", carte.MyMap.Pins[2].Address);
            // The list and the local vehicle database must hold the same Sids in the same order.
            Assert.Equal(carte.Vehicules.Select(v => v.Sid), (await App.VehiculeDB.GetVehiculesAsync()).Select(v => v.Sid));
            // The address is cached locally under the vehicle's coordinates 48.8462, 2.3372.
            Assert.Equal("2 Boulevard Saint-Michel, 75006 Paris", (await App.GeoAdresseLocalDB.GetGeoAdresseAsync(48.8462, 2.3372)).Adresse);
            await Phone.Until(() => carte.Vehicules.All(v => v.Icone != null), "icons");

            // The current output length is recorded so that only text printed after this point is
            // searched.
            var printed = Phone.Printed.Length;
            var unknown = new Vehicule { Sid = "V999" };
            // V999 is not in the fleet, so loading its icon fails and prints a message containing
            // "Vehicule Icone".
            new VehiculeIconeViewModel(new ObservableCollection<Vehicule> { carte.Vehicules[0], unknown, carte.Vehicules[1] }).LoadVehiWithIconCommand.Execute(null);
            await Phone.Until(() => Phone.Printed.Substring(printed).Contains("Vehicule Icone"), "icon failed");
            await Task.Delay(500);
            // After the failure the database still holds exactly 3 vehicles, so the unknown one
            // was not added.
            Assert.Equal(3, (await App.VehiculeDB.GetVehiculesAsync()).Count);

            // Setting IsRefreshing starts a reload; its end is seen when the flag goes back to
            // false.
            carte.MyRefreshView_fromModel.IsRefreshing = true;
            await Phone.Until(() => !carte.MyRefreshView_fromModel.IsRefreshing, "refresh ended");
            Assert.Equal(3, carte.Vehicules.Count);
        });

        [Fact]
        public void UnknownVehicleOrFailedReload_LeavesTheFleetAsItWas() => Phone.Run(async () =>
        {
            var carte = (await RealTime()).CarteView;

            // An unknown Sid gives false and leaves the info window hidden.
            Assert.False(await carte.VehiculeSelected("V999"));
            Assert.False(carte.InfoWindowFrame.IsVisible);

            // An invalid token makes the reload fail; the list, its order and the counts must stay
            // as they were.
            carte.Token = "expired";
            carte.LoadItemsCommand.Execute(null);
            await Phone.Until(() => !carte.IsBusy, "reload ended");
            Assert.Equal(new[] { "IJ-789-KL", "AB-123-CD", "EF-456-GH" }, Plates(carte));
            Assert.Equal(2, carte.Green_Cars);
        });

        [Fact]
        public void GreenAndRedButtons_ShowOnlyRunningOrStoppedVehicles() => Phone.Run(async () =>
        {
            var carte = (await RealTime()).CarteView;

            ((IButtonController)carte.GreenButton).SendClicked();
            Assert.Equal(new[] { "IJ-789-KL", "AB-123-CD" }, Plates(carte));
            // Pins are rebuilt with the list, in the same order.
            Assert.Equal(Plates(carte), Pins(carte));

            ((IButtonController)carte.RedButton).SendClicked();
            Assert.Equal(new[] { "EF-456-GH" }, Plates(carte));
            Assert.Equal(Plates(carte), Pins(carte));
        });

        [Fact]
        public void SearchByPlate_FiltersListAndPins_MirrorsTheOtherBar_AndRecentres() => Phone.Run(async () =>
        {
            var carte = (await RealTime()).CarteView;

            // The test expects a lower-case, partial plate to match "EF-456-GH".
            carte.MySearchBar_fromModel.Text = "ef-456";
            await Phone.Until(() => carte.Vehicules.Count == 1, "list searched");
            // Text typed in one bar is copied into the other.
            Assert.Equal("ef-456", carte.MySearchBar_fromModel_forCarteP.Text);
            Assert.Equal(new[] { "EF-456-GH" }, Pins(carte));
            // 45.7640 is the latitude of the only match, EF-456-GH, so the map must centre on it.
            await Phone.Until(() => carte.MyMap.VisibleRegion.Center.Latitude == 45.7640, "map recentred");

            // Clearing the map's bar restores all three vehicles and clears the list's bar as
            // well.
            carte.MySearchBar_fromModel_forCarteP.Text = "";
            await Phone.Until(() => carte.Vehicules.Count == 3, "search cleared");
            Assert.Equal("", carte.MySearchBar_fromModel.Text);

            // "kangoo" matches AB-123-CD through its name "Renault Kangoo", so the search covers
            // names as well as plates.
            carte.MySearchBar_fromModel_forCarteP.Text = "kangoo";
            await Phone.Until(() => carte.Vehicules.Count == 1, "map searched");
            Assert.Equal("kangoo", carte.MySearchBar_fromModel.Text);
            Assert.Equal(new[] { "AB-123-CD" }, Pins(carte));
        });

        [Fact]
        public void TappingAVehicle_OpensTheMapOnIt_AndTheMapsButtonsAct() => Phone.Run(async () =>
        {
            var main = await RealTime();
            var carte = main.CarteView;
            var kangoo = carte.Vehicules[1];

            // Row builds a fresh row from the list's template, bound to the Kangoo, rather than
            // the row shown on screen. Tap then fires that row's first recognizer.
            Phone.Tap(Phone.Row(main.ListePage.FindByName<CollectionView>("VehiculeListView"), kangoo));
            await Phone.Until(() => main.CurrentPage == main.CartePage, "map shown");

            var page = main.CartePage;
            // The Kangoo's Sid, V100, is saved as the selected vehicle.
            Assert.Equal("V100", Preferences.Get("VehiculeSelectionne", ""));
            Assert.True(carte.InfoWindowFrame.IsVisible);
            Assert.Same(kangoo, carte.MyMap.SelectedPin.Tag);
            // Selecting a vehicle zooms to a 0.02-degree latitude span centred on it.
            Assert.Equal(0.02, carte.MyMap.VisibleRegion.LatitudeDegrees);
            Assert.Equal(48.8462, carte.MyMap.VisibleRegion.Center.Latitude);
            Assert.Equal(new[] { "Renault Kangoo", "AB-123-CD", "47 km/h", "2 Boulevard Saint-Michel, 75006 Paris" },
                new[] { page.LbNom.Text, page.LbImmatriculation.Text, page.LbVitesse.Text, page.LbAdresse.Text });
            Assert.StartsWith("Démarré le ", page.LbDate.Text);

            ((IButtonController)Phone.Find<Button>(carte.InfoWindowFrame)).SendClicked();
            Assert.False(carte.InfoWindowFrame.IsVisible);
            Assert.Null(carte.MyMap.SelectedPin);

            // Finds one of the page's image buttons by its image file name.
            ImageButton Button(string icon) => Phone.Find<ImageButton>(page, b => ((FileImageSource)b.Source).File == icon);
            ((IButtonController)page.StreetModeButton).SendClicked();
            Assert.Equal(MapType.Satellite, carte.MyMap.MapType);
            ((IButtonController)page.TraficModeButton).SendClicked();
            Assert.True(carte.MyMap.IsTrafficEnabled);
            Assert.False(carte.InfoWindowFrame_Maps.IsVisible);
            ((IButtonController)Button("carteMenu.png")).SendClicked();
            Assert.True(carte.InfoWindowFrame_Maps.IsVisible);
            ((IButtonController)Button("carteMenu.png")).SendClicked();
            Assert.False(carte.InfoWindowFrame_Maps.IsVisible);
            ((IButtonController)Button("recherche.png")).SendClicked();
            Assert.False(carte.MySearchBar_fromModel_forCarteP.IsVisible);
            ((IButtonController)Button("centerMaps.png")).SendClicked();
            // Centres on the midpoint of the fleet's lowest and highest latitudes: (43.61 +
            // 48.8462) / 2 = 46.2281, compared to 6 decimal places.
            Assert.Equal((43.61 + 48.8462) / 2, carte.MyMap.VisibleRegion.Center.Latitude, 6);

            carte.MyMap.SendPinClicked(carte.MyMap.Pins[2]);
            Assert.Equal("EF-456-GH", page.LbImmatriculation.Text);
            Assert.True(carte.InfoWindowFrame.IsVisible);
            // Map.SendMapClicked clears the selected pin, and the info window must close with it.
            carte.MyMap.SendMapClicked(new Position(47, 2));
            Assert.False(carte.InfoWindowFrame.IsVisible);

            ((IMenuItemController)page.ToolbarItems[0]).Activate();
            // IsBusy must already be true right after Activate, before any await.
            Assert.True(carte.IsBusy);
            await Phone.Until(() => !carte.IsBusy, "map refreshed");

            carte.MyMap.SendPinClicked(carte.MyMap.Pins[2]);
            // Tapping a pin also saves its vehicle, V200 for EF-456-GH, but not at once, so the
            // test waits for it.
            await Phone.Until(() => Preferences.Get("VehiculeSelectionne", "") == "V200", "pin's vehicle saved");
            ((IButtonController)page.BtnRapport).SendClicked();
            var app = Application.Current;
            await Phone.Shows<RapportActivitePage>(app);
            var reports = (RapportActivitePage)Phone.Detail(app);
            // Both report views must preselect that vehicle as "plate | model".
            Assert.Equal("EF-456-GH | Peugeot Partner", reports.RapportJPage.RapportJView.MarqueModeleImmatriculationPicker);
            Assert.Equal("EF-456-GH | Peugeot Partner", reports.RapportView.MarqueModeleImmatriculationPicker);
        });
    }
}
