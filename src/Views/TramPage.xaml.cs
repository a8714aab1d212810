#pragma warning disable 1591

namespace BelriNo.Views {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class TramPage : global::Xamarin.Forms.ContentPage {
        
        public MainPage MainPage { get; set; }

        public ViewModels.TramViewModel TramViewModel { get; set; }

        public TramPage(Models.Troncon item, string sid) {
            this.InitializeComponent();
            TramViewModel = new ViewModels.TramViewModel(item, sid);
            if (TramViewModel.Token.Length <= 0)
            {
                Xamarin.Forms.NavigationPage navigationPage = new Xamarin.Forms.NavigationPage(new AccessPage());
                Xamarin.Forms.NavigationPage.SetHasNavigationBar(navigationPage.CurrentPage, false);
                Xamarin.Forms.Application.Current.MainPage = navigationPage;
                return;
            }
            TramViewModel.LoadItemsCommand.Execute(null);
            this.BindingContext = TramViewModel;
            Content = TramViewModel.MyMap;
        }

        public TramPage(System.Collections.ObjectModel.ObservableCollection<Models.Troncon> items, string sid) {
            this.InitializeComponent();
            TramViewModel = new ViewModels.TramViewModel(items, sid);
            if (TramViewModel.Token.Length <= 0)
            {
                Xamarin.Forms.NavigationPage navigationPage = new Xamarin.Forms.NavigationPage(new AccessPage());
                Xamarin.Forms.NavigationPage.SetHasNavigationBar(navigationPage.CurrentPage, false);
                Xamarin.Forms.Application.Current.MainPage = navigationPage;
                return;
            }
            TramViewModel.LoadItemsCommand.Execute(null);
            BindingContext = TramViewModel;
            Content = TramViewModel.MyMap;
        }

        private void TapGestureRecognizer_Tapped(object sender, System.EventArgs e) {
            Models.Tram tram = (Models.Tram)((Xamarin.Forms.BindableObject)sender).BindingContext;
            if (MainPage.TramPage != null && tram != null && TramViewModel.TramSelected(tram.AdresseDepart))
            {
                MainPage.PageDeLaCarte();
            }
        }
    }
}

#pragma warning restore 1591
