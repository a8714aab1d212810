using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FleetApi;
using FormsPlatform;
using BelriNo.ViewMenu;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelriNo.Tests
{
    /// <summary>
    /// The phone and the server for the tests: a data folder of their own, the fleet API
    /// stand-in on 127.0.0.1, the platform stand-in, and what the user reads in the toasts.
    /// </summary>
    static class Phone
    {
        public const string Company = "BELRI01", Email = "demo@belri.example", Password = "Demo-2026";

        static readonly StringWriter output = new StringWriter();

        static Phone()
        {
            var data = Path.Combine(Path.GetTempPath(), "belrino-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);

            var server = FleetServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
            server.StartAsync().Wait();
            Environment.SetEnvironmentVariable("FLEET_API_URL", server.Urls.First() + "/api/v1");

            Console.SetOut(TextWriter.Synchronized(output));
            Forms.Init();
        }

        /// <summary>
        /// Runs a test on the phone's main thread, from a phone that was never used, and lets
        /// what the test started settle before the next one.
        /// </summary>
        public static void Run(Func<Task> test)
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            File.Delete(Path.Combine(folder, "preferences.json"));
            File.Delete(Path.Combine(folder, "securestorage.json"));
            Forms.Run(async () =>
            {
                await test();
                await Task.Delay(1500);
            });
        }

        /// <summary>Everything printed since the test began asking.</summary>
        public static string Printed
        {
            get { lock (output) return output.ToString(); }
        }

        public static async Task Until(Func<bool> condition, string what)
        {
            for (var waited = 0; !condition(); waited += 50)
            {
                if (waited > 20000)
                    throw new TimeoutException(what);
                await Task.Delay(50);
            }
        }

        public static Task Toast(string message) => Until(() => Printed.Contains("toast: " + message), "toast " + message);

        /// <summary>Starts the app and signs in through its login page, as the user would.</summary>
        public static async Task<App> SignIn()
        {
            var app = new App();
            Forms.Start(app);
            var login = new Views.LoginPage();
            login.LoginView.ItemUser.IdentifiantSociete = Company;
            login.LoginView.ItemUser.Email = Email;
            login.LoginView.ItemUser.Password = Password;
            login.LoginView.LoginCommand.Execute(null);
            await Until(() => app.MainPage is ViewMenu.AppMasterDetailPage, "signed in");
            return app;
        }

        /// <summary>The first element under root, itself included, of that type that matches.</summary>
        public static T Find<T>(Element root, Func<T, bool> match = null) where T : Element =>
            All(root).OfType<T>().First(element => match == null || match(element));

        static IEnumerable<Element> All(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(All));

        public static Page Detail(Application app) => ((NavigationPage)((AppMasterDetailPage)app.MainPage).Detail).CurrentPage;

        /// <summary>Waits for the menu's page, then as long as the menu takes to close.</summary>
        public static async Task Shows<T>(Application app)
        {
            await Until(() => Detail(app) is T, typeof(T).Name + " shown");
            await Task.Delay(400);
        }

        public static Task Choose<T>(Application app, string title)
        {
            var menu = (AppMasterDetailPageMaster)((AppMasterDetailPage)app.MainPage).Master;
            menu.ListView.SelectedItem = menu.ListView.ItemsSource.Cast<AppMasterDetailPageMasterMenuItem>().First(i => i.Title == title);
            return Shows<T>(app);
        }

        /// <summary>The row a list shows for this item, as its template builds it.</summary>
        public static Grid Row(ItemsView list, object item)
        {
            var row = (Grid)list.ItemTemplate.CreateContent();
            row.BindingContext = item;
            return row;
        }

        /// <summary>What the labels under root show.</summary>
        public static string[] Texts(Element root) => All(root).OfType<Label>().Select(label => label.Text).ToArray();

        public static void Tap(View view) => ((TapGestureRecognizer)view.GestureRecognizers[0]).SendTapped(view);

        public static Page Shown(Application app) => app.MainPage is NavigationPage navigation ? navigation.CurrentPage : app.MainPage;
    }
}
