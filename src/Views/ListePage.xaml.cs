/*
 * Shows the vehicle list and sends its taps and search input to the shared CarteView of the
 * MainPage passed to the constructor. The constructor hands this page's search bar, refresh view,
 * list and two buttons to CarteView and zeroes its two counters, so CarteView can drive these
 * controls afterwards. Tapping a vehicle asks CarteView to select it, saves its id in Preferences
 * and switches MainPage to the map. Both search handlers copy the text into CarteView's other
 * search bar, set CarteView.search, then filter, reload addresses and recenter, in that order.
 */
using System;
using BelriNo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using BelriNo.Models;
using Xamarin.Essentials;
using BelriNo.Views;

namespace BelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListePage : ContentPage
    {
        public MainPage MainPage { get; set; }
        public ListePage(MainPage MainPage)
        {   
            InitializeComponent();

            // With an empty token the app's main page becomes AccessPage inside a NavigationPage
            // with no navigation bar, but construction still continues below.
            if (MainPage.CarteView.Token.Length <= 0)
            {

                var navigationView = new NavigationPage(new AccessPage());
                NavigationPage.SetHasNavigationBar(navigationView.CurrentPage, false);
                App.Current.MainPage = navigationView;
            }

            // The page binds to the given MainPage, and every handler later reaches CarteView
            // through this property.
            BindingContext = this.MainPage = MainPage;
            this.MainPage.CarteView.MySearchBar_fromModel = mySearchBar;
            this.MainPage.CarteView.MyRefreshView_fromModel = myRefresh;
            this.MainPage.CarteView.MyListe_fromModel = VehiculeListView;
            this.MainPage.CarteView.green_Cars = 0;
            this.MainPage.CarteView.red_Cars = 0;

            this.MainPage.CarteView.RedButton = red_button;
            this.MainPage.CarteView.GreenButton = green_button;


        }

        async void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                // The tapped element's BindingContext is cast to Vehicule; any other type throws
                // InvalidCastException, which the catch below writes to the console.
                var vehicule = (Models.Vehicule)((BindableObject)sender).BindingContext;

                if (MainPage.CarteView.Vehicules != null && vehicule != null)
                {
                    // This flag is set before awaiting the selection, even if selection then
                    // fails.
                    MainPage.CarteView.WindowFrameClosing = true;
                    // The id is saved and the map shown only when VehiculeSelected returns true;
                    // the toast below appears for any non-null vehicle either way.
                    if (await MainPage.CarteView.VehiculeSelected(vehicule.VehiculeId))
                    {
                        Preferences.Set("VehiculeSelectionne", vehicule.VehiculeId);
                        MainPage.PageDeLaCarte();
                    }
                    

                    // The two platforms differ only in toast position; other platforms get no
                    // toast. ToastConfig defaults are static, so they also apply to later toasts.
                    switch (Device.RuntimePlatform)
                    {
                        case Device.iOS:
                            ToastConfig.DefaultPosition = ToastPosition.Bottom;
                            ToastConfig.DefaultMessageTextColor = System.Drawing.Color.White;
                            ToastConfig.DefaultBackgroundColor = System.Drawing.Color.Black;
                            UserDialogs.Instance.Toast("Cliquez sur la carte pour dézoomer.", TimeSpan.FromSeconds(3));
                            break;
                        case Device.Android:
                            ToastConfig.DefaultPosition = ToastPosition.Top;
                            ToastConfig.DefaultMessageTextColor = System.Drawing.Color.White;
                            ToastConfig.DefaultBackgroundColor = System.Drawing.Color.Black;
                            UserDialogs.Instance.Toast("Cliquez sur la carte pour dézoomer.", TimeSpan.FromSeconds(3));
                            break;
                    }
                }

                // The selection is cleared after every tap that does not throw.
                VehiculeListView.SelectedItem = null;
            }
            catch (Exception es)
            {
                System.Console.WriteLine("\nMessage     Rapport J page---\n{0}", es.Message);
                System.Console.WriteLine("\nHelpLink    Rapport J page---\n{0}", es.HelpLink);
                System.Console.WriteLine("\nSource      Rapport J page---\n{0}", es.Source);
                System.Console.WriteLine("\nStackTrace  Rapport J page ---\n{0}", es.StackTrace);
                System.Console.WriteLine("\nTargetSite  Rapport J page---\n{0}", es.TargetSite);
            }
        }


        public void TapGestureRecognizer_Tapped_Round(object sender, System.EventArgs e)
        {
            // Scrolls with animation to item index 0, passing -1 as the group index.
            if (VehiculeListView != null)
                VehiculeListView.ScrollTo(0, -1, ScrollToPosition.MakeVisible, true);

        }



        async public void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // It only acts when the mirrored bar's text differs from the new value, so an
            // identical value triggers no reload.
            if (MainPage.CarteView.MySearchBar_fromModel_forCarteP.Text != e.NewTextValue)
            {
                MainPage.CarteView.MySearchBar_fromModel_forCarteP.Text = e.NewTextValue;

                // Empty or whitespace text always clears the filter. Other text filters live only
                // while SauvegardeVehicules.Count is at most NbMaxVehiculeForAutoSearch: with a
                // limit of 50 and 80 saved vehicles, typing does nothing, and the search button
                // must apply it.
                if (String.IsNullOrWhiteSpace(e.NewTextValue))
                {
                    MainPage.CarteView.search = "";

                    // The filter is applied first, then addresses are loaded, then the view is
                    // recentered.
                    await MainPage.CarteView.SearchBarChanged_fromViewModel();
                    await MainPage.CarteView.LoadAddressAllVehicules();
                    MainPage.CarteView.Recentrer();
                }
                else if (MainPage.CarteView.SauvegardeVehicules.Count <= MainPage.CarteView.NbMaxVehiculeForAutoSearch)
                {
                    if (MainPage.CarteView.MySearchBar_fromModel_forCarteP.IsVisible == false)
                    {
                        MainPage.CarteView.MySearchBar_fromModel_forCarteP.IsVisible = true;
                    }
         
                    MainPage.CarteView.search = e.NewTextValue;

                    await MainPage.CarteView.SearchBarChanged_fromViewModel();
                    await MainPage.CarteView.LoadAddressAllVehicules();
                    MainPage.CarteView.Recentrer();
                }

            }
        }

        async private void mySearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            // This compares against the applied search rather than the mirrored bar, and has no
            // vehicle-count limit, so it applies text that typing skipped.
            if (MainPage.CarteView.search != mySearchBar.Text)
            {
                MainPage.CarteView.MySearchBar_fromModel_forCarteP.Text = mySearchBar.Text;

                if (String.IsNullOrWhiteSpace(mySearchBar.Text))
                {
                    MainPage.CarteView.search = "";
                    await MainPage.CarteView.SearchBarChanged_fromViewModel();
                    await MainPage.CarteView.LoadAddressAllVehicules();
                    MainPage.CarteView.Recentrer();
                }
                else
                {
                    // The mirrored bar is shown whenever non-empty search text is applied.
                    if (MainPage.CarteView.MySearchBar_fromModel_forCarteP.IsVisible == false)
                    {
                        MainPage.CarteView.MySearchBar_fromModel_forCarteP.IsVisible = true;
                    }

                    MainPage.CarteView.search = mySearchBar.Text;

                    await MainPage.CarteView.SearchBarChanged_fromViewModel();
                    await MainPage.CarteView.LoadAddressAllVehicules();
                    MainPage.CarteView.Recentrer();
                }
            }
        }
    }
}
