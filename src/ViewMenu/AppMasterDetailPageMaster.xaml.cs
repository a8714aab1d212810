/*
 * Builds the side menu of a master-detail shell: a nested view model supplies a fixed list of menu
 * entries plus the user's first name read from stored preferences, and the page binds to it. The
 * page exposes its menu list view through a public field for other code to use. Two tap handlers
 * replace the application's root page: one clears stored credentials and returns to the access
 * screen, the other rebuilds the shell on its first entry.
 */
using BelriNo.Views;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Newtonsoft.Json;

namespace BelriNo.ViewMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    
    public partial class AppMasterDetailPageMaster : ContentPage
    {
        /// <summary>
        /// Assigned in the constructor after InitializeComponent, so it is null until the page is
        /// built.
        /// </summary>
        public ListView ListView;
        public class AppMasterDetailPageMasterViewModel : INotifyPropertyChanged
        {
            /// <summary>
            /// Ids are 0, 1, 3 and 5, not contiguous, so an Id is not a position in this list.
            /// </summary>
            public ObservableCollection<AppMasterDetailPageMasterMenuItem> MenuItems { get; set; }
            public String nom_Cookies { get; set; }
           
            public AppMasterDetailPageMasterViewModel()
            {
                SetMenuItem();
                // Yields an empty string when no first name has been stored yet.
                nom_Cookies = Preferences.Get("my_prenom", "");
            }
            public void SetMenuItem()
            {
                // The property setter raises no PropertyChanged, so calling this again after
                // binding does not refresh the view.
                MenuItems = new ObservableCollection<AppMasterDetailPageMasterMenuItem>(new[]
                {
                    new AppMasterDetailPageMasterMenuItem { Id = 0, Title = "Temps Réel",IconUnicode = "\uf0ac",FontFamily ="FontAwesome", TargetType = typeof(MainPage) },
                    new AppMasterDetailPageMasterMenuItem { Id = 1, Title = "Rapport d'activités",IconUnicode = "\uf080",FontFamily ="FontAwesome", TargetType = typeof(RapportActivitePage) },
                    new AppMasterDetailPageMasterMenuItem { Id = 3, Title = "À propos",FontFamily ="FontAwesome", IconUnicode = "\uf05a", TargetType = typeof(AboutPage) },
                    new AppMasterDetailPageMasterMenuItem { Id = 5, Title = "Aide",FontFamily ="FontAwesome", IconUnicode = "\uf059", TargetType = typeof(ExplicationPage) },
                });
            }
            #region INotifyPropertyChanged Implementation
            public event PropertyChangedEventHandler PropertyChanged;
            void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
            {
                // Returns early when nothing has subscribed, since invoking a null event would
                // throw.
                if (PropertyChanged == null)
                    return;

                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
            #endregion
        }

        public AppMasterDetailPageMaster()
        {
            InitializeComponent();

            BindingContext = new AppMasterDetailPageMasterViewModel();
            // MenuItemsListView is created by InitializeComponent, so this assignment must follow
            // it.
            ListView = MenuItemsListView;
        }

        public void TapGestureRecognizer_LogOut(object sender ,EventArgs e)
        {
            // Only the password and token are blanked; other stored values such as my_prenom stay
            // as they are.
            Preferences.Set("my_mdp", "");
            Preferences.Set("my_token", "");

            var nav = new NavigationPage(new AccessPage());
            // Hides the bar on the access page itself rather than on the navigation container.
            NavigationPage.SetHasNavigationBar(nav.CurrentPage, false);
            Application.Current.MainPage = nav;
        }
        public void TapGestureRecognizer_Back_To_Home(object sender, EventArgs e)
        {
            // If building the shell fails, the exception details go to the console and the current
            // root page stays in place.
            try
            {
                // Id 0 opens the first menu page, Temps Réel.
                Application.Current.MainPage = new AppMasterDetailPage(0);
            }
            catch(Exception ex)
            {
                Console.WriteLine("\nMessage    ---\n{0}", ex.Message);
                Console.WriteLine("\nHelpLink    ---\n{0}",
                               ex.HelpLink);
                Console.WriteLine("\nSource      ---\n{0}", ex.Source);
                Console.WriteLine("\nStackTrace  ---\n{0}",
                               ex.StackTrace);
                Console.WriteLine("\nTargetSite  ---\n{0}", ex.TargetSite);
            }
        }
    }
    
}
