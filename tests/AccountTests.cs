using System.Threading.Tasks;
using BelriNo.ViewMenu;
using BelriNo.Views;
using FormsPlatform;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace BelriNo.Tests
{
    public class AccountTests
    {
        [Fact]
        public void SignIn_TellsWhatIsWrong_ThenStoresTheSession() => Phone.Run(async () =>
        {
            var app = new App();
            Forms.Start(app);
            var login = new LoginPage();
            var user = login.LoginView.ItemUser;

            // Every field is still blank here, so the first toast must be the missing-fields one.
            login.LoginView.LoginCommand.Execute(null);
            await Phone.Toast("Veuillez remplir tous les champs");

            user.IdentifiantSociete = Phone.Company;
            user.Email = Phone.Email;
            user.Password = "wrong";
            login.LoginView.LoginCommand.Execute(null);
            await Phone.Toast("Identifiants incorrects.");
            // A refused sign-in must store no token; "" is the default Get returns when the key is
            // absent.
            Assert.Equal("", Preferences.Get("my_token", ""));

            user.Password = Phone.Password;
            login.LoginView.LoginCommand.Execute(null);
            // Until polls every 50 ms and throws TimeoutException after about 20 s.
            await Phone.Until(() => app.MainPage is AppMasterDetailPage, "signed in");
            Assert.NotEqual("", Preferences.Get("my_token", ""));
            Assert.Equal(Phone.Email, Preferences.Get("my_email", ""));
            // The password is kept in SecureStorage only; the next line checks it did not also
            // land in Preferences.
            Assert.Equal(Phone.Password, await SecureStorage.GetAsync("my_mdp"));
            Assert.False(Preferences.ContainsKey("my_mdp"));
        });

        [Fact]
        public void NewLoginPage_SignsInByItself_WithTheStoredSession() => Phone.Run(async () =>
        {
            // SignIn leaves a stored token and an AppMasterDetailPage as the main page.
            var app = await Phone.SignIn();
            // The main page is replaced first, so the wait below can only pass if the new
            // LoginPage switches it again by itself, with no command executed.
            app.MainPage = new NavigationPage(new AccessPage());

            new LoginPage();
            await Phone.Until(() => app.MainPage is AppMasterDetailPage, "signed in again");
        });

        [Fact]
        public void SignOut_FromAboutAndFromTheMenu_ClearsTheToken() => Phone.Run(async () =>
        {
            var app = await Phone.SignIn();
            // Find uses First, so it throws if no button under the page has that text.
            var deconnexion = Phone.Find<Button>(new AboutPage(), b => b.Text == "Deconnexion");
            ((IButtonController)deconnexion).SendClicked();
            Assert.Equal("", Preferences.Get("my_token", ""));
            // Shown looks inside a NavigationPage, so this holds whether AccessPage is shown bare
            // or wrapped.
            Assert.IsType<AccessPage>(Phone.Shown(app));

            app = await Phone.SignIn();
            var menu = (AppMasterDetailPageMaster)((AppMasterDetailPage)app.MainPage).Master;
            // The log-out entry is taken as the first Grid, in logical-tree order, that has any
            // gesture recognizer.
            var logOut = Phone.Find<Grid>(menu, g => g.GestureRecognizers.Count > 0);
            // Tap fires the Grid's first recognizer, which must be a TapGestureRecognizer.
            Phone.Tap(logOut);
            Assert.Equal("", Preferences.Get("my_token", ""));
            Assert.IsType<AccessPage>(Phone.Shown(app));
        });

        [Fact]
        public void EyeButton_ShowsAndHidesThePassword() => Phone.Run(() =>
        {
            var login = new LoginPage();
            var password = login.FindByName<Entry>("password");
            // The eye is the first ImageButton found on the login page.
            var eye = Phone.Find<ImageButton>(login);
            Assert.True(password.IsPassword);

            ((IButtonController)eye).SendClicked();
            Assert.False(password.IsPassword);
            Assert.Equal("eye_open", ((FileImageSource)eye.Source).File);

            ((IButtonController)eye).SendClicked();
            Assert.True(password.IsPassword);
            Assert.Equal("eye_close", ((FileImageSource)eye.Source).File);
            return Task.CompletedTask;
        });
    }
}
