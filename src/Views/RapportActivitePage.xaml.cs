/*
 * Builds the activity report screen as two tabs, a period tab and a daily tab. Each tab is given
 * this page so it can switch tabs through PagePeriode and PageJournalier. The constructor checks
 * the stored token and creates three view models, with RapportViewModel built from a new
 * CarteViewModel. It then inserts both tabs. Any exception during this setup is caught and ends
 * the constructor early.
 */
using System;
using System.ComponentModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BelriNo.ViewModels;
using Xamarin.Essentials;

namespace BelriNo.Views
{
    [DesignTimeVisible(false)]
    public partial class RapportActivitePage : TabbedPage
    {
        public CarteViewModel CarteView
        {
            get;
            set;
        }
        public RapportViewModel RapportView
        {
            get;
            set;
        }

        public RapportJViewModel RapportJView
        {
            get;
            set;
        }


        public TronconPage TronconPage
        {
            get;
            set;
        }

        public RapportJPage RapportJPage
        {
            get;
            set;
        }



        public RapportActivitePage()
        {
            InitializeComponent();
			Title = "Rapport d'activités";
            try
            {
                // The token is read from preferences with an empty default. When it is empty, the
                // application root becomes the access page, but construction still continues below
                // and both tabs are built anyway.
                if (Preferences.Get("my_token", "") == "" || Preferences.Get("my_token", "") == null || Preferences.Get("my_token", "").Length <= 0)
                {
                    var navigationPage = new NavigationPage(new AccessPage());
                    NavigationPage.SetHasNavigationBar(navigationPage.CurrentPage, false);
                    Application.Current.MainPage = navigationPage;
                }

                // These view models are only stored in properties; none of them is set as this
                // page's binding context.
                CarteView = new CarteViewModel();
                RapportView = new RapportViewModel(CarteView);
                RapportJView = new RapportJViewModel();

                RapportJPage = new RapportJPage(this);
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        RapportJPage.Title = "Periode";
                        // The font family is the plain iOS name, because this branch runs only on
                        // iOS.
                        RapportJPage.IconImageSource = new FontImageSource { Glyph = char.ConvertFromUtf32(0xf073), FontFamily = "FontAwesome", Size = 25 };
                        break;

                    case Device.Android:
                        RapportJPage.Title = "Periode";
                        break;
                }

                // Insertion order fixes the indexes that PagePeriode (0) and PageJournalier (1)
                // select.
                Children.Insert(0, RapportJPage);


                TronconPage = new TronconPage(this);
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        TronconPage.Title = "Journalier";
                        // As with the period tab, only iOS gets an icon; Android shows the title
                        // alone.
                        TronconPage.IconImageSource = new FontImageSource { Glyph = char.ConvertFromUtf32(0xf783), FontFamily = "FontAwesome", Size = 25 };
                        break;

                    case Device.Android:
                        TronconPage.Title = "Journalier";
                        break;
                }

                Children.Insert(1, TronconPage);
            }
            catch (System.Exception)
            {
                // Any exception stops setup and keeps only the tabs inserted before it. For
                // example, a throw from the TronconPage constructor leaves just the period tab at
                // index 0.
                return;
            }
            finally {
             }

        }

        public void PageJournalier()
        {
            // Index 1 is the daily tab, inserted second in the constructor.
            CurrentPage = Children[1];
        }

        public void PagePeriode()
        {
            // Index 0 is the period tab, inserted first.
            CurrentPage = Children[0];
        }
    }
}
