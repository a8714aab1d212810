// The phone's part and no more: installs the platform, makes the app, sends it its start and
// prints the page it shows.
using System;
using System.Threading.Tasks;
using FormsPlatform;
using Xamarin.Forms;

Forms.Init();
Forms.Run(() =>
{
    var app = new BelriNo.App();
    Forms.Start(app);

    Page page = app.MainPage is NavigationPage navigation ? navigation.CurrentPage : app.MainPage;
    Console.WriteLine(page.GetType().Name + " " + page.Title);
    if (page is TabbedPage tabs)
        foreach (Page tab in tabs.Children)
            Console.WriteLine("  tab " + tab.Title);
    return Task.CompletedTask;
});
