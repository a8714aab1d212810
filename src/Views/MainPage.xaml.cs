/*
 * Builds the main tabbed screen when a token is present. The constructor creates a CarteViewModel
 * that serves as the shared binding context and requests its item load. It then inserts a list tab
 * and a map tab, each given this page so they can switch tabs through PageDeLaListe and
 * PageDeLaCarte. Without a token, the whole application is redirected to an access page instead.
 */
using System.ComponentModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BelriNo.ViewModels;
using BelriNo.Models;
using Xamarin.Essentials;

namespace BelriNo.Views
{
    [DesignTimeVisible(false)]
    public partial class MainPage : TabbedPage
    {
        public CarteViewModel CarteView
        {
            get;
            set;
        }

        public ListePage ListePage
        {
            get;
            set;
        }

        public CartePage CartePage
        {
            get;
            set;
        }

        public TronconPage TronconPage
        {
            get;
            set;
        }

        public RapportJPage RapportJPage
        {
            get;
            set;
        }


        public CartePage TramPage
        {
            get;
            set;
        }

        public AboutPage AboutPage
        {
            get;
            set;
        }

        public ExplicationPage ExplicationPage
        {
            get;
            set;
        }

        public MainPage()
        {
            InitializeComponent();

            // The same view-model instance is kept in CarteView and set as the binding context, so
            // the child pages created below can reach it through this page.
            BindingContext = CarteView = new CarteViewModel();

            // An empty token sends control to the else branch, which replaces the application's
            // root page and adds no tabs.
            if (CarteView.Token.Length > 0)
            {
                // The load is requested before either tab is created.
                CarteView.LoadItemsCommand.Execute(null);

                ListePage = new ListePage(this);
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        ListePage.Title = "Liste";
                        // Only iOS gets a font-glyph icon; on Android the tab shows just its
                        // title.
                        ListePage.IconImageSource = new FontImageSource { Glyph = char.ConvertFromUtf32(0xf5de), FontFamily = (Device.RuntimePlatform == Device.iOS) ? "FontAwesome" : "FontAwesome.ttf", Size = 25 };
                        break;

                    case Device.Android:
                        ListePage.Title = "Liste";
                        break;
                }

                // Inserting at index 0 and then 1 puts the list and map tabs ahead of any tabs
                // declared in XAML. PageDeLaListe and PageDeLaCarte depend on these positions.
                Children.Insert(0, ListePage);


                CartePage = new CartePage(this) { Title = "Carte" };
                if (Device.RuntimePlatform == Device.iOS)
                {
                    CartePage.IconImageSource = new FontImageSource { Glyph = char.ConvertFromUtf32(0xf5a0), FontFamily = (Device.RuntimePlatform == Device.iOS) ? "FontAwesome" : "FontAwesome.ttf", Size = 25 };
                }

                Children.Insert(1, CartePage);
            }
            else
            {
                var navigationPage = new NavigationPage(new AccessPage());
                // The navigation bar is hidden for the access page that this NavigationPage wraps.
                NavigationPage.SetHasNavigationBar(navigationPage.CurrentPage, false);
                Application.Current.MainPage = navigationPage;
            }
        }

        public void PageDeLaCarte()
        {
            // Index 1 is the map tab inserted by the constructor.
            CurrentPage = Children[1];
        }

        public void PageDeLaListe()
        {
            CurrentPage = Children[0];
        }
    }
}
