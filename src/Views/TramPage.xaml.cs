using System;
using System.Collections.ObjectModel;
using BelriNo.Models;
using BelriNo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNo.Views {
    
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TramPage : ContentPage {
        
        public MainPage MainPage { get; set; }

        public TramViewModel TramViewModel { get; set; }

        public TramPage(Troncon item, string sid) {
            this.InitializeComponent();
            TramViewModel = new TramViewModel(item, sid);
            // With no token, the access page becomes the new root and the constructor returns
            // early, leaving BindingContext and Content unset.
            if (TramViewModel.Token.Length <= 0)
            {
                NavigationPage navigationPage = new NavigationPage(new AccessPage());
                NavigationPage.SetHasNavigationBar(navigationPage.CurrentPage, false);
                Application.Current.MainPage = navigationPage;
                return;
            }
            // The load starts before BindingContext is set.
            TramViewModel.LoadItemsCommand.Execute(null);
            this.BindingContext = TramViewModel;
            Content = TramViewModel.MyMap;
        }

        public TramPage(ObservableCollection<Troncon> items, string sid) {
            this.InitializeComponent();
            TramViewModel = new TramViewModel(items, sid);
            // Same token check as the single-item constructor.
            if (TramViewModel.Token.Length <= 0)
            {
                NavigationPage navigationPage = new NavigationPage(new AccessPage());
                NavigationPage.SetHasNavigationBar(navigationPage.CurrentPage, false);
                Application.Current.MainPage = navigationPage;
                return;
            }
            TramViewModel.LoadItemsCommand.Execute(null);
            BindingContext = TramViewModel;
            Content = TramViewModel.MyMap;
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e) {
            // The tapped element's BindingContext must be a Tram or null; any other type throws
            // here.
            Tram tram = (Tram)((BindableObject)sender).BindingContext;
            // MainPage must be set before any tap. The map page opens only when MainPage.TramPage
            // exists and TramSelected accepts the start address.
            if (MainPage.TramPage != null && tram != null && TramViewModel.TramSelected(tram.AdresseDepart))
            {
                MainPage.PageDeLaCarte();
            }
        }
    }
}
