/*
 * Code-behind for a tabbed page whose content comes from build-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccessPage : TabbedPage
    {
        public AccessPage()
        {
            // Builds the XAML-declared children, so it must run before they are used.
            InitializeComponent();
        }
    }
}
