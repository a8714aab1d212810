using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNo.ViewMenu {
    
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppMasterDetailPageDetail : ContentPage {
        
        /// <summary>
        /// The layout comes from the page's XAML, compiled at build time.
        /// </summary>
        public AppMasterDetailPageDetail() {
            this.InitializeComponent();
        }
    }
}
