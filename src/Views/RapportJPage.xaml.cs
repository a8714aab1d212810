/*
 * Shows per-day reports for one vehicle over a date range, within the parent RapportActivitePage.
 * The constructor takes the parent's CarteViewModel and sends the user to AccessPage when its
 * token is empty. It then makes a RapportJViewModel the binding context and gives it the date
 * pickers, the vehicle picker, the list view and the stored vehicles. A date or vehicle change
 * updates the view model and reruns LoadRapportJCommand, and a vehicle change is also passed to
 * the parent's TronconPage. Tapping a day asks TronconPage to select it and, when that returns
 * true, the parent opens its daily page.
 */
using System;
using System.Collections.ObjectModel;
using BelriNo.Models;
using BelriNo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RapportJPage : ContentPage
    {
        /// <summary>
        /// Parent page, used to reach TronconPage and to call PageJournalier.
        /// </summary>
        public RapportActivitePage MainPageRapports { get; set; }
        public CarteViewModel CarteView { get; set; }
        public RapportJViewModel RapportJView { get; set; }
        public RapportViewModel RapportViewModel { get; set; }

        public RapportJPage(RapportActivitePage MainPageRapport)
        {
            InitializeComponent();
            
            CarteView = MainPageRapport.CarteView;
            // An empty token replaces MainPage with AccessPage without a navigation bar, but the
            // rest of the constructor still runs.
            if (CarteView.Token.Length <= 0)
            {
                var accessPage = new NavigationPage(new AccessPage());
                NavigationPage.SetHasNavigationBar(accessPage.CurrentPage, false);
                Application.Current.MainPage = accessPage;
            }
            MainPageRapports = MainPageRapport;
            BindingContext = RapportJView = new RapportJViewModel();
            // The range defaults to the last seven days ending today, and neither picker allows a
            // future date.
            PickerDateTwo2.MaximumDate = DateTime.Now;
            PickerDateOne2.MaximumDate = DateTime.Now;
            PickerDateTwo2.Date = DateTime.Now;
            PickerDateOne2.Date = DateTime.Now.AddDays(-7);
            // The view model keeps the picker controls themselves so it can read their dates.
            RapportJView.PickerDateStart = PickerDateOne2;
            RapportJView.PickerDateEnd = PickerDateTwo2;

            // index counts positions in the stored list, and indexChain keeps the position whose
            // VehiculeId equals CarteView.VehiculeSelection. If the third vehicle matches,
            // indexChain is 2. With no match it stays 0 and newVehicule stays a blank Vehicule. If
            // several match, the last one wins.
            int index = 0;
            int indexChain = 0;
            Vehicule newVehicule = new Vehicule();
            ObservableCollection<Vehicule> SauvVehicules = new ObservableCollection<Vehicule>();
            // Result waits for the database query to finish before the loop runs.
            foreach (var vehicule in App.VehiculeDB.GetVehiculesAsync().Result)
            {
                SauvVehicules.Add(vehicule);
                if (CarteView.VehiculeSelection != "" && CarteView.VehiculeSelection == vehicule.VehiculeId)
                {
                    indexChain = index;
                    newVehicule = vehicule;
                }
                index++;
            }
            RapportJView.MyRapportJListe_fromRapportViewModel = RjListView;
            
            // The picker and the view model get the same matched index and label.
            PickerRapportJ.SelectedItem = newVehicule;
            PickerRapportJ.SelectedIndex = indexChain;
            RapportJView.CurrentSelectedIndex = indexChain;
            RapportJView.MarqueModeleImmatriculationPicker = newVehicule.MarqueModeleImmatriculation;
            RapportJView.SauvegardeVehicules = SauvVehicules;
            RapportJView.PickerRapportJ = PickerRapportJ;
        }
        void OnDateSelected(System.Object sender, System.EventArgs e)
        {
            // Returns when the picker field is not assigned yet. Every date change reloads the
            // list.
            if (PickerDateOne2 == null)
                return;
            RapportJView.DateStart = PickerDateOne2.Date;
            RapportJView.LoadRapportJCommand.Execute(null);
        }
        void OnDateSelected2(System.Object sender, System.EventArgs e)
        {
            if (PickerDateTwo2 == null)
                return;
            RapportJView.DateEnd = PickerDateTwo2.Date;
            RapportJView.LoadRapportJCommand.Execute(null);
        }
        void OnVehiculesSelected(object sender, EventArgs e)
        {
            try
            {
                // Skips when nothing is selected or the vehicle has a null Sid.
                if (PickerRapportJ == null || PickerRapportJ.SelectedItem == null || ((Vehicule)PickerRapportJ.SelectedItem).Sid == null)
                    return;
                RapportJView.MarqueModeleImmatriculationPicker = ((Vehicule)PickerRapportJ.SelectedItem).MarqueModeleImmatriculation;
                RapportJView.LoadRapportJCommand.Execute(null);
                // Tells TronconPage that the vehicle changed with no day chosen.
                MainPageRapports.TronconPage.CarWithoutDaySelected(PickerRapportJ);
            }
            catch (Exception message)
            {
                // Exceptions are written to the console and swallowed, so the page stays open.
                Console.WriteLine("\nMessage     Rapport J page---\n{0}", message.Message);

                Console.WriteLine("\nHelpLink    Rapport J page---\n{0}", message.HelpLink);

                Console.WriteLine("\nSource      Rapport J page---\n{0}", message.Source);

                Console.WriteLine("\nStackTrace  Rapport J page ---\n{0}", message.StackTrace);

                Console.WriteLine("\nTargetSite  Rapport J page---\n{0}", message.TargetSite);
                return;
            }
        }
        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            if (PickerRapportJ == null || PickerRapportJ.SelectedItem == null || ((Vehicule)PickerRapportJ.SelectedItem).Sid == null)
                return;
            try
            {
                // The tapped row's BindingContext is its RapportJ, and its DateStr goes to
                // TronconPage with the picker.
                RapportJ itemsSelected = (RapportJ)((BindableObject)sender).BindingContext;
                if (MainPageRapports.TronconPage.DaySelected(itemsSelected.DateStr, PickerRapportJ))
                    MainPageRapports.PageJournalier();
                // Clears the list selection once the tap is handled.
                RjListView.SelectedItem = null;
            }
            catch (Exception message)
            {
                // Reads the row again to log its date and the selected vehicle's Sid.
                RapportJ itemsSelected = (RapportJ)((BindableObject)sender).BindingContext;
                Console.WriteLine("\nItem" + itemsSelected.DateStr);
                Console.WriteLine("\n PICKER     RAPPORT J" + ((Vehicule)PickerRapportJ.SelectedItem).Sid);

                Console.WriteLine("\nMessage     Rapport J page---\n{0}", message.Message);

                Console.WriteLine("\nHelpLink    Rapport J page---\n{0}", message.HelpLink);

                Console.WriteLine("\nSource      Rapport J page---\n{0}", message.Source);

                Console.WriteLine("\nStackTrace  Rapport J page ---\n{0}", message.StackTrace);

                Console.WriteLine("\nTargetSite  Rapport J page---\n{0}", message.TargetSite);
            }
        }
        /// <summary>
        /// Back goes to AccessPage and returns true to consume the press. If that throws, it
        /// returns false so the default back handling runs.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                var accessPage = new NavigationPage(new AccessPage());
                NavigationPage.SetHasNavigationBar(accessPage.CurrentPage, false);
                Application.Current.MainPage = accessPage;
                return true;
            }
            catch (Exception message)
            {
                Console.WriteLine("\nMessage     AboutPage ---\n{0}\n", message.ToString());
                return false;
            }
        }
    }
}
