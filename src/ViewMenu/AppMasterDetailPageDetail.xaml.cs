namespace BelriNo.ViewMenu {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class AppMasterDetailPageDetail : global::Xamarin.Forms.ContentPage {
        
        public AppMasterDetailPageDetail() {
            this.InitializeComponent();
        }
    }
}
