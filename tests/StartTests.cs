/*
 * These checks cover startup and resume. The app must open on AccessPage with three tabs, and
 * resuming must restore it.
 */
using System.Linq;
using System.Threading.Tasks;
using BelriNo.Views;
using FormsPlatform;
using Xamarin.Forms;
using Xunit;

namespace BelriNo.Tests
{
    public class StartTests
    {
        [Fact]
        public void AppOpensOnAccessPageWithItsTabs_AndResumeBringsItBack() => Phone.Run(() =>
        {
            var app = new App();
            Forms.Start(app);

            var access = Assert.IsType<AccessPage>(Phone.Shown(app));
            Assert.Equal(new[] { "CONNEXION", "AIDE", "A PROPOS" }, access.Children.Select(tab => tab.Title));

            // The main page is replaced first, so AccessPage can only come back through Resume.
            app.MainPage = new ContentPage();
            Forms.Resume(app);
            Assert.IsType<AccessPage>(Phone.Shown(app));
            return Task.CompletedTask;
        });
    }
}
