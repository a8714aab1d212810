/*
 * The about screen, whose back button swaps the app's root page for a new navigation stack on
 * AccessPage with the bar hidden, rather than popping back.
 */
using System;
using System.ComponentModel;
using BelriNo.ViewModels;
using Xamarin.Forms;

namespace BelriNo.Views
{
    [DesignTimeVisible(false)]
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();
            
        }
        protected override bool OnBackButtonPressed()
        {
            try
            {
                NavigationPage navigationPage = new NavigationPage(new AccessPage());
                NavigationPage.SetHasNavigationBar(navigationPage.CurrentPage, false);
                // Replacing MainPage discards the existing navigation history.
                Application.Current.MainPage = navigationPage;

                // True marks the press as handled, so default back navigation is skipped; false
                // lets it run.
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }
    }
}
