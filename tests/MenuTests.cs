/*
 * Tests the help, about and menu pages. It checks the help carousel's slide count and that help is
 * shown only after the first sign-in. It also covers the about page's site link and Deconnexion
 * button, each menu entry, the logo and each page's back button. The help rule relies on Phone.Run
 * clearing the stored preferences only at the start of each test, so a second sign-in within a
 * test finds the first one's state.
 */
using System.Linq;
using System.Threading.Tasks;
using BelriNo.ViewMenu;
using BelriNo.Views;
using FormsPlatform;
using Xamarin.Forms;
using Xunit;

namespace BelriNo.Tests
{
    public class MenuTests
    {
        [Fact]
        public void Help_HasThreeSlides_AndShowsOnceAfterTheFirstSignIn() => Phone.Run(async () =>
        {
            // The help page is built here with no App and no sign-in.
            var slides = Phone.Find<CarouselView>(new ExplicationPage());
            Assert.Equal(3, slides.ItemsSource.Cast<object>().Count());

            var app = await Phone.SignIn();
            await Phone.Shows<ExplicationPage>(app);
            var help = (ExplicationPage)Phone.Detail(app);
            // Waits until the help page's report model is no longer busy, labelled as the vehicles
            // being stored.
            await Phone.Until(() => !help.RapportJViewModel.IsBusy, "vehicles stored");

            await Phone.Choose<MainPage>(app, "Temps Réel");
            // This second sign-in in the same test must land straight on Temps Réel, so help is
            // shown only once.
            app = await Phone.SignIn();
            await Phone.Shows<MainPage>(app);
        });

        [Fact]
        public void About_OpensTheSite_AndOffersDeconnexionOnlyWhenSignedIn() => Phone.Run(async () =>
        {
            var about = new AboutPage();
            // With no sign-in yet, Deconnexion is hidden.
            Assert.False(Phone.Find<Button>(about, b => b.Text == "Deconnexion").IsVisible);
            ((IButtonController)Phone.Find<Button>(about, b => b.Text == "Site Web Meldeza")).SendClicked();
            await Phone.Until(() => Phone.Printed.Contains("browser: https://vendor.example"), "site opened");

            await Phone.SignIn();
            Assert.True(Phone.Find<Button>(new AboutPage(), b => b.Text == "Deconnexion").IsVisible);
        });

        [Fact]
        public void Menu_OpensEachPage_TheLogoBringsBackTheFirst_AndBackGoesWhereItShould() => Phone.Run(async () =>
        {
            var app = await Phone.SignIn();
            await Phone.Shows<ExplicationPage>(app);

            await Phone.Choose<AboutPage>(app, "À propos");
            await Phone.Choose<RapportActivitePage>(app, "Rapport d'activités");
            var reports = (RapportActivitePage)Phone.Detail(app);
            await Phone.Choose<ExplicationPage>(app, "Aide");
            await Phone.Choose<MainPage>(app, "Temps Réel");
            var realTime = (MainPage)Phone.Detail(app);

            var menu = (AppMasterDetailPageMaster)((AppMasterDetailPage)app.MainPage).Master;
            var item = menu.ListView.ItemsSource.Cast<AppMasterDetailPageMasterMenuItem>().First();
            item.Icon = new FontImageSource { Glyph = "\uf015", FontFamily = "FontAwesome" };
            Assert.Equal("\uf015", ((FontImageSource)item.Icon).Glyph);
            ((IButtonController)Phone.Find<ImageButton>((Grid)menu.ListView.Header)).SendClicked();
            await Phone.Until(() => Phone.Detail(app) is MainPage && Phone.Detail(app) != realTime, "logo brings back Temps Réel");

            realTime.PageDeLaCarte();
            // Back on the map page returns true and goes back to the list page.
            Assert.True(realTime.CartePage.SendBackButtonPressed());
            Assert.Same(realTime.ListePage, realTime.CurrentPage);

            reports.PageJournalier();
            Assert.True(reports.TronconPage.SendBackButtonPressed());
            Assert.Same(reports.RapportJPage, reports.CurrentPage);

            foreach (Page page in new Page[] { new AboutPage(), new ExplicationPage(), reports.RapportJPage })
            {
                // The main page is first set to a blank page, so AccessPage can only be shown if
                // the back button put it there.
                app.MainPage = new ContentPage();
                Assert.True(page.SendBackButtonPressed());
                Assert.IsType<AccessPage>(Phone.Shown(app));
            }
        });
    }
}
