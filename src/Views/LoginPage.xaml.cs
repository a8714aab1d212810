/*
 * Xamarin.Forms login page that loads its compiled XAML layout, then creates a view model and
 * makes it the page's binding source.
 */
using System.ComponentModel;
using BelriNo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(false)]
    public partial class LoginPage : ContentPage
    {
        public LoginViewModel LoginView { get; set; }

        public LoginPage()
        {
            InitializeComponent();

            // The view model gets this page's Navigation, and the same instance is both the
            // BindingContext and LoginView.
            BindingContext = LoginView = new LoginViewModel(Navigation);
        }
    }
}
