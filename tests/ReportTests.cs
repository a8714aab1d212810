/*
 * Drives the activity report screens end to end through the Phone helper. Each test signs in,
 * waits for the three-vehicle fleet on the Temps Réel map, stores a preselected vehicle id in
 * Preferences, and then opens Rapport d'activités. The period tab, the daily tab and the trip map
 * modal are then exercised by setting pickers, tapping rows and firing map events. Phone.Until
 * gates each assertion on a view model's list count, busy flag or error message, so checks run
 * only after loading has settled.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BelriNo.Models;
using BelriNo.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace BelriNo.Tests
{
    public class ReportTests
    {
        /// <summary>Signs in, loads the fleet in Temps Réel, then opens the activity reports.</summary>
        static async Task<RapportActivitePage> Reports(string vehiculeSelectionne = "")
        {
            var app = await Phone.SignIn();
            await Phone.Shows<ExplicationPage>(app);
            await Phone.Choose<MainPage>(app, "Temps Réel");
            var carte = ((MainPage)Phone.Detail(app)).CarteView;
            // The report flow starts only once all three vehicles are on the map and the map view
            // model is idle.
            await Phone.Until(() => carte.Vehicules.Count == 3 && !carte.IsBusy, "fleet loaded");
            await Task.Delay(500);
            // This is stored before the report page is chosen, so the page can start on that
            // vehicle, as the V100 tests assert.
            Preferences.Set("VehiculeSelectionne", vehiculeSelectionne);
            await Phone.Choose<RapportActivitePage>(app, "Rapport d'activités");
            return (RapportActivitePage)Phone.Detail(app);
        }

        /// <summary>
        /// This returns the page inside the NavigationPage on top of the modal stack. The cast
        /// throws if the top modal is not wrapped in a NavigationPage.
        /// </summary>
        static Page Modal(Page page) => ((NavigationPage)page.Navigation.ModalStack.Last()).CurrentPage;

        [Fact]
        public void PeriodReport_ListsTheDaysWithTrips_AndOpensTheDailyTabOnOne() => Phone.Run(async () =>
        {
            var reports = await Reports("V100");
            var page = reports.RapportJPage;
            var view = page.RapportJView;
            // The stored id V100 shows up in the period picker as the vehicle with plate
            // AB-123-CD.
            Assert.Equal("AB-123-CD", ((Vehicule)view.PickerRapportJ.SelectedItem).Immatriculation);
            await Phone.Until(() => view.RapportJListe.Count == 2, "days listed");
            // Only the days with trips are listed, newest first: today, then three days ago.
            Assert.Equal(new[] { DateTime.Today, DateTime.Today.AddDays(-3) }, view.RapportJListe.Select(r => r.Date));

            var row = Phone.Row(page.FindByName<CollectionView>("RjListView"), view.RapportJListe[0]);
            Assert.Contains(DateTime.Today.ToString("dd/MM/yyyy"), Phone.Texts(row));
            Assert.Contains("3", Phone.Texts(row));
            // Tapping a day switches to the daily tab and carries over both the date and the
            // vehicle.
            Phone.Tap(row);
            Assert.Same(reports.TronconPage, reports.CurrentPage);
            Assert.Equal(DateTime.Today, reports.RapportView.PickerDate.Date);
            Assert.Equal("V100", ((Vehicule)reports.RapportView.PickerTroncon.SelectedItem).Sid);

            // Vehicle index 0 has no trip today, so the error appears and the day list is emptied.
            view.PickerRapportJ.SelectedIndex = 0;
            await Phone.Until(() => !view.IsBusy, "vehicle chosen");
            page.FindByName<DatePicker>("PickerDateOne2").Date = DateTime.Today;
            await Phone.Until(() => view.ErrorMsgRapport == "Aucun trajet à cette date.", "no trip");
            Assert.Empty(view.RapportJListe);

            // With no vehicle selected, changing the second date yields the vehicle prompt instead
            // of a query.
            view.PickerRapportJ.SelectedIndex = -1;
            page.FindByName<DatePicker>("PickerDateTwo2").Date = DateTime.Today.AddDays(-1);
            await Phone.Until(() => view.ErrorMsgRapport == "Selectionnez un véhicule.", "no vehicle");
        });

        [Fact]
        public void DailyReport_ListsTheDaysTripsNumberedWithTheirStops_AndReloads() => Phone.Run(async () =>
        {
            var reports = await Reports("V100");
            var view = reports.RapportView;
            await Phone.Until(() => view.TronconsListe.Count == 3 && !view.IsBusy, "trips listed");
            // Trips are numbered 1 to 3 in list order, and the last one has an empty stop
            // duration.
            Assert.Equal(new[] { 1, 2, 3 }, view.TronconsListe.Select(t => t.Nb_trajets));
            Assert.Equal(new[] { "1h4m30s", "12m15s", "" }, view.TronconsListe.Select(t => t.DureeArret));

            var row = Phone.Row(view.MyTronconsListe_fromRapportViewModel, view.TronconsListe[0]);
            Assert.Contains("1h4m30s", Phone.Texts(row));
            Assert.Contains("Paul Durand", Phone.Texts(row));

            // Three days ago holds one trip. Vehicle index 2 has none that day, and today it has
            // one.
            view.PickerDate.Date = DateTime.Today.AddDays(-3);
            await Phone.Until(() => view.TronconsListe.Count == 1 && !view.IsBusy, "date chosen");
            view.PickerTroncon.SelectedIndex = 2;
            await Phone.Until(() => view.ErrorMsgRapport == "Aucun trajet à cette date, réesayez.", "vehicle chosen");
            view.PickerDate.Date = DateTime.Today;
            await Phone.Until(() => view.TronconsListe.Count == 1 && !view.IsBusy, "other vehicle's day");

            // The list is cleared by hand so that only the Appearing event can refill it.
            view.TronconsListe.Clear();
            reports.PageJournalier();
            reports.TronconPage.SendAppearing();
            await Phone.Until(() => view.TronconsListe.Count == 1, "reloaded on appearing");
        });

        [Fact]
        public void TripMap_DrawsATripOrTheWholeDay_AndTellsOfTooShortTrips() => Phone.Run(async () =>
        {
            var reports = await Reports("V100");
            var daily = reports.TronconPage;
            var view = reports.RapportView;
            await Phone.Until(() => view.TronconsListe.Count == 3 && !view.IsBusy, "trips listed");

            Phone.Tap(Phone.Row(view.MyTronconsListe_fromRapportViewModel, view.TronconsListe[0]));
            var trip = (TramPage)Modal(daily);
            var map = trip.TramViewModel.MyMap;
            await Phone.Until(() => map.Polylines.Count == 1 && !trip.TramViewModel.IsBusy, "trip drawn");
            // The single trip is drawn with its four positions and exactly two pins, for start and
            // end.
            Assert.Equal(4, map.Polylines[0].Positions.Count);
            Assert.Equal(new[] { "DEPART", "ARRIVEE" }, map.Pins.Select(p => p.Label.Split(' ')[0]));
            // The region is centred on the midpoint of the two extreme latitudes: (48.8650 +
            // 48.8480) / 2 = 48.8565, to six decimals.
            Assert.Equal((48.8650 + 48.8480) / 2, map.VisibleRegion.Center.Latitude, 6);
            // Tapping the line shows the trip duration as a toast and selects the start pin.
            map.Polylines[0].SendTap();
            await Phone.Toast("⏱️ 00 h 20 min");
            Assert.True(trip.TramViewModel.TramSelected(view.TronconsListe[0].AdresseDepart));
            Assert.Same(map.Pins[0], map.SelectedPin);

            ((IButtonController)Phone.Find<Button>(view.MyTronconsListe_fromRapportViewModel, b => b.Text == "Trame du jour")).SendClicked();
            var day = (TramPage)Modal(daily);
            // The whole-day map has one line per trip, coloured from each trip's Color, and two
            // pins per trip (3 × 2 = 6).
            await Phone.Until(() => day.TramViewModel.MyMap.Polylines.Count == 3 && !day.TramViewModel.IsBusy, "day drawn");
            Assert.Equal(view.TronconsListe.Select(t => Color.FromHex(t.Color)), day.TramViewModel.MyMap.Polylines.Select(p => p.StrokeColor));
            Assert.Equal(6, day.TramViewModel.MyMap.Pins.Count);
            day.TramViewModel.LoadItemsCommand.Execute(null);
            await Phone.Until(() => !day.TramViewModel.IsBusy, "day drawn again");
            // Reloading redraws the day rather than adding lines, so the count stays at 3.
            Assert.Equal(3, day.TramViewModel.MyMap.Polylines.Count);

            view.PickerTroncon.SelectedIndex = 2;
            await Phone.Until(() => !view.IsBusy, "vehicle chosen");
            view.PickerDate.Date = DateTime.Today.AddDays(-1);
            // Vehicle index 2 has a single-point trip yesterday, and tapping it gives a toast
            // instead of a map.
            await Phone.Until(() => view.TronconsListe.Count == 1 && view.TronconsListe[0].DateDebut.Date == DateTime.Today.AddDays(-1), "single point trip listed");
            Phone.Tap(Phone.Row(view.MyTronconsListe_fromRapportViewModel, view.TronconsListe[0]));
            await Phone.Toast("⏱️ Trajet trop court pour afficher une trame.");
        });
    }
}
