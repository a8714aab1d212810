/*
 * A master-detail shell whose menu selection decides the detail page. Each constructor sets an iOS
 * menu icon, subscribes ListView_ItemSelected, and then selects one menu item by Id, so the
 * handler builds the first detail page. The handler closes the menu and, on Android, waits before
 * going on. If the login item is chosen while a token and password are stored, it logs out instead
 * of navigating. On first use it shows the help page, and otherwise it creates the item's
 * TargetType page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using BelriNo.Models;
using BelriNo.Views;
using BelriNo.ViewModels;

namespace BelriNo.ViewMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppMasterDetailPage : MasterDetailPage
    {
        public AppMasterDetailPage()
        {
            InitializeComponent();

            if (Device.RuntimePlatform == "iOS")
            { 
                Master.IconImageSource = new FontImageSource
                {
                    Glyph = "\uf0c9",
                    FontFamily = "FontAwesome",
                    Size = 25
                }; 
            }


            // The handler is subscribed before SelectedItem is set, so this first selection
            // reaches it and fills Detail.
            MasterPage.ListView.ItemSelected += ListView_ItemSelected;
            // FirstOrDefault gives null when no item has Id 0, and the handler then returns
            // without setting Detail.
            MasterPage.ListView.SelectedItem = MasterPage.ListView.ItemsSource.Cast<AppMasterDetailPageMasterMenuItem>().Where(i => i.Id == 0).FirstOrDefault();

        }

        public AppMasterDetailPage(int idPage)
        {
            InitializeComponent();
            Navigation.PopToRootAsync(true);
            if (Device.RuntimePlatform == "iOS")
            { 
                Master.IconImageSource = new FontImageSource
                {
                    Glyph = "\uf0c9",
                    FontFamily = "FontAwesome",
                    Size = 25
                }; 
            }

            MasterPage.ListView.ItemSelected += ListView_ItemSelected;
            // Here idPage picks the starting item, so for example new AppMasterDetailPage(5) opens
            // on the item whose Id is 5.
            MasterPage.ListView.SelectedItem = MasterPage.ListView.ItemsSource.Cast<AppMasterDetailPageMasterMenuItem>().Where(i => i.Id == idPage).FirstOrDefault();

        }

        async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                var item = e.SelectedItem as AppMasterDetailPageMasterMenuItem;
                if (item == null) {
                    return;
                }
                IsPresented = false;
                if (Device.RuntimePlatform == "Android")
                {
                    // The 350 ms pause runs after the menu is told to close and before Detail is
                    // replaced.
                    await Task.Delay(350);
                }
                if (item.TargetType == typeof(LoginPage))
                {
                    // Both stored values must be non-empty, and in that case the logout command
                    // runs in place of showing LoginPage.
                    if (Preferences.Get("my_token", "").Length > 0 && Preferences.Get("my_mdp", "").Length > 0)
                    {
                        new AboutViewModel().DeconnexionCommand.Execute(null);
                        return;
                    }
                }



                // While my_slideshow is empty, the help page wins over whatever item was chosen.
                // Setting the flag first makes this happen only once.
                if (!(Preferences.Get("my_slideshow", "").Length > 0) || Preferences.Get("my_slideshow", "") == null)
                {
                    Preferences.Set("my_slideshow", "Première utilisation passé");
                    var page = new NavigationPage(new ExplicationPage { Title = "Aide" });
                    MasterPage.ListView.SelectedItem = MasterPage.ListView.ItemsSource.Cast<AppMasterDetailPageMasterMenuItem>().Where(i => i.Id == 5).FirstOrDefault(); 
                    Detail = page;
                    return;
                }


                // TargetType must be a Page with a public parameterless constructor. Otherwise the
                // exception lands in the catch below and Detail stays unchanged.
                Page p = (Page)Activator.CreateInstance(item.TargetType);
                p.Title = item.Title;
                MasterPage.ListView.SelectedItem = item;
                Detail = new NavigationPage(p);


            }
            catch (Exception)
            {
                // Any failure during selection is dropped silently.
                return;
            }
            finally
            {

            }

        }
    }
}
