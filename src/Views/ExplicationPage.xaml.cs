/*
 * Shows a help page whose bindings end on a three-slide walkthrough built in memory. The
 * constructor first binds a RapportJViewModel and starts its item load, then replaces the binding
 * context with the slide view model, so XAML bindings resolve against the slides. Pressing back
 * swaps the application's main page for a fresh navigation stack instead of popping the current
 * page.
 */
using System;
using Acr.UserDialogs;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;
using System.Resources;
using BelriNo.ViewModels;

namespace BelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExplicationPage : ContentPage
    {
        /// <summary>
        /// One help slide; Image holds an image resource name such as menu1, not a file path.
        /// </summary>
        public class Slide
        {
            public string Title { get; set; }
            public string Text { get; set; }
            public string Image { get; set; }

        }
        public class SlideShowViewModel : INotifyPropertyChanged
        {
            public ObservableCollection<Slide> SlideShow { get; set; }
            public event PropertyChangedEventHandler PropertyChanged;

            public SlideShowViewModel()
            {

                // Slides appear in list order: navigation menu, real-time view, then activity
                // report.
                SlideShow = new ObservableCollection<Slide>
                {
                    new Slide
                    {
                        Title = "Menu de navigation",
                        Text = "Accédez aux différentes pages en cliquant sur les 3 barres.",
                        Image = "menu1",
                    },
                    new Slide
                    {
                        Title = "Temps Réel",
                        Text = "Cette page vous permet de visualiser en temps réel votre flotte.",
                        Image = "tempsR",
                    },
                    new Slide
                    {
                        Title = "Rapport d'activités",
                        Text = "Cette page vous permet de visualiser l'historique et les trajets de vos véhicules.",
                        Image = "rapprtA",
                    },
                };
            }
            /// <summary>
            /// CallerMemberName fills in the calling property's name when no name is passed.
            /// </summary>
            private void OnPropertyChanged([CallerMemberName] string propertyName = "")
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        public SlideShowViewModel AppSlideShow { get; set; }
        public RapportJViewModel RapportJViewModel { get; set; }

        public ExplicationPage()
        {

            InitializeComponent();
            BindingContext = RapportJViewModel = new RapportJViewModel();
            // The view model stays reachable through the RapportJViewModel property after the
            // binding context moves to the slides.
            RapportJViewModel.LoadItemsCommand.Execute(null);
            Title = "Aide";

            BindingContext = AppSlideShow = new SlideShowViewModel();
        }
        protected override bool OnBackButtonPressed()
        {
            try
            {
                NavigationPage navigationPage = new NavigationPage(new AccessPage());
                // Hides the navigation bar on the AccessPage root so it displays without a header.
                NavigationPage.SetHasNavigationBar(navigationPage.CurrentPage, false);
                Application.Current.MainPage = navigationPage;
                // Returning true tells Xamarin.Forms the back press is handled, so the default pop
                // does not run; on an exception, false lets it run.
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine("\nMessage     AboutPage ---\n{0}\n", e.ToString());
                return false;
            }
        }
    }

}
