/*
 * Sets up the application shell: it lazily creates two shared local databases, registers three
 * data stores with Xamarin's DependencyService, and shows AccessPage as the root of a navigation
 * stack. The same AccessPage stack is rebuilt whenever the app resumes.
 */
using BelriNo.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        private static VehiculeDB vehiculeDB;
        private static GeosAdressesDB geoAdresseLocalDB;
        
        /// <summary>
        /// Created on first access and then reused for the app's lifetime; the null check has no
        /// locking.
        /// </summary>
        public static VehiculeDB VehiculeDB
        {
            get
            {
                if (vehiculeDB == null)
                {
                    vehiculeDB = new VehiculeDB();
                }
                return vehiculeDB;
            }
        }

        public static GeosAdressesDB GeoAdresseLocalDB
        {
            get
            {
                if(geoAdresseLocalDB == null)
                {
                    geoAdresseLocalDB = new GeosAdressesDB();
                }
                return geoAdresseLocalDB;
            }
        }


        public App()
        {
            InitializeComponent();

            // Registered before the first page is constructed, so the stores are available to that
            // page.
            DependencyService.Register<TronconDataStore>();
            DependencyService.Register<VehiculeDataStore>();
            DependencyService.Register<UserDataStore>();

            var navigationPage = new NavigationPage(new Views.AccessPage());
            // Hides the bar only for the root page; pages pushed later keep theirs.
            NavigationPage.SetHasNavigationBar(navigationPage.CurrentPage, false);

            MainPage = navigationPage;
        }

        protected override void OnStart()
        {
            // Handle when your app starts

        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
           
        }

        protected override void OnResume()
        {
            // Replacing MainPage discards every page pushed before sleeping, so the user always
            // resumes at AccessPage.
            var navigationPage = new NavigationPage(new Views.AccessPage());
            NavigationPage.SetHasNavigationBar(navigationPage.CurrentPage, false);

            MainPage = navigationPage;

        }
    }
}
