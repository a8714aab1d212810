/*
 * Shows a vehicle picker, a date picker and a list of tronçons, all bound to the RapportViewModel
 * borrowed from the parent RapportActivitePage. The constructor fills the vehicle list, preselects
 * the vehicle already chosen on the information page, and hands the pickers and list view to the
 * view model so it can read and refresh them. Picker handlers copy the new selection into the view
 * model and run LoadTronconCommand to reload the list. Tap and button handlers open TramPage for
 * the current vehicle's Sid, and the back button is routed to the parent page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BelriNo.Models;
using BelriNo.ViewModels;
using System.Globalization;

namespace BelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TronconPage : ContentPage
    {
        /// <summary>
        /// Shared with the parent page and used as BindingContext; it is only assigned when the
        /// token check in the constructor passes, so the other handlers rely on that branch having
        /// run.
        /// </summary>
        public RapportViewModel RapportView { get; set; }
        
        /// <summary>
        /// Kept so OnBackButtonPressed can call PagePeriode on the parent.
        /// </summary>
        public RapportActivitePage MainPageRapports { get; set; }

        /// <summary>
        /// Setup only happens when the view model holds a non-empty token; otherwise the app's
        /// MainPage is replaced by the access page and this page's properties stay unset.
        /// </summary>
        public TronconPage(RapportActivitePage MainPageRapport)
        {
            InitializeComponent();

            // Counts each vehicle as it is added, so it equals that vehicle's position in
            // ListVehiculesModif.
            int index = 0;

            int indexPredefini = 0;

            // Fallback when no vehicle matches VehiculeSelection: an empty Vehicule at index 0, so
            // the picker ends up on the first entry.
            Vehicule vehiculeTroncon = new Vehicule();

            System.Collections.ObjectModel.ObservableCollection<Vehicule> ListVehiculesModif = new System.Collections.ObjectModel.ObservableCollection<Vehicule>();

            if (MainPageRapport.RapportView.Token.Length > 0)
            {
                MainPageRapports = MainPageRapport;

                RapportView = MainPageRapport.RapportView;

                //Picker des véhicules
                foreach (var ItemVehicule in App.VehiculeDB.GetVehiculesAsync().Result)
                {
                    // The vehicles come from a synchronous wait (.Result) on the database call
                    // above and are copied in the order it returns them.
                    ListVehiculesModif.Add(ItemVehicule);

                    //On affiche le véhicule choisie sur la page Informations
                    if (RapportView.VehiculeSelection != "" && RapportView.VehiculeSelection == ItemVehicule.VehiculeId)
                    {
                        // If several vehicles share the same VehiculeId, the last one wins.
                        // Example: a match on the third vehicle gives indexPredefini 2.
                        indexPredefini = index;
                        vehiculeTroncon = ItemVehicule;
                    }

                    index = index + 1;
                }

                // Saved so DaySelected and CarWithoutDaySelected can check a vehicle against this
                // list later.
                RapportView.SauvegardeVehicules = ListVehiculesModif;

                //Affiche le véhicule sélectionner en tant qu'élément affiché dans le picker
                PickerTroncon.SelectedItem = vehiculeTroncon;

                // Set after SelectedItem, so the index is what the picker keeps; with no match it
                // is 0 even though SelectedItem was the empty fallback.
                PickerTroncon.SelectedIndex = indexPredefini;

                // The view model keeps its own copy of the starting index.
                RapportView.CurrentSelectedIndex = indexPredefini;

                RapportView.MarqueModeleImmatriculationPicker = vehiculeTroncon.MarqueModeleImmatriculation;

                // The view model receives the control itself, not just its value, so it can read
                // the picker directly.
                RapportView.PickerTroncon = PickerTroncon;

                // Lets the view model refresh the tronçon list view it does not own.
                RapportView.MyTronconsListe_fromRapportViewModel = TroconListView;

                // Caps the date picker at the moment the page is built, so no future day can be
                // chosen.
                PickerDate.MaximumDate = System.DateTime.Now;
                
                RapportView.PickerDate = PickerDate;

                // Bound last, after every view model field above is filled.
                BindingContext = RapportView;
            }
            else
            {
                // A fresh navigation stack rooted at AccessPage with its bar hidden replaces the
                // whole app page.
                NavigationPage navigationPageRapports = new NavigationPage(new AccessPage());
                NavigationPage.SetHasNavigationBar(navigationPageRapports.CurrentPage,false);

                Application.Current.MainPage = navigationPageRapports;
            }
        }

        #region Permet de sélectionner la date et le véhicule filtré après avoir cliqué sur le lien représentant le jour de la semaine
        /// <summary>
        /// Looks in SauvegardeVehicules for a vehicle with the same Sid as the item selected in the
        /// caller's picker. On the first match it sets the date and copies the caller's selection
        /// onto PickerTroncon, then returns true; with no match nothing changes and it returns
        /// false. A null selected item fails on the cast-and-Sid access.
        /// </summary>
        public bool DaySelected(string DateStr, Picker PickerRapportJ)
        {
            foreach (Vehicule ItemVehicule in RapportView.SauvegardeVehicules)
            {
                if (ItemVehicule.Sid == ((Vehicule)PickerRapportJ.SelectedItem).Sid)
                {
                    // The string must be exactly day/month/four-digit year with slashes; any other
                    // shape throws a FormatException out of this method.
                    PickerDate.Date = System.DateTime.ParseExact(DateStr, "dd/MM/yyyy", CultureInfo.InvariantCulture);

                    PickerTroncon.SelectedItem = PickerRapportJ.SelectedItem;

                    PickerTroncon.SelectedIndex = PickerRapportJ.SelectedIndex;

                    RapportView.MarqueModeleImmatriculationPicker = ItemVehicule.MarqueModeleImmatriculation;

                    return true;
                }
            }

            return false;
        }
        #endregion

        #region Permet de sélectionner le véhicule filtré après avoir cliqué sur le lien représentant le jour de la semaine
        /// <summary>
        /// Same matching as DaySelected, but only the vehicle is copied and the date picker is left
        /// alone.
        /// </summary>
        public bool CarWithoutDaySelected(Picker PickerRapportJ)
        {
            foreach (Vehicule ItemVehicule in RapportView.SauvegardeVehicules)
            {
                if (ItemVehicule.Sid == ((Vehicule)PickerRapportJ.SelectedItem).Sid)
                {
                    PickerTroncon.SelectedItem = PickerRapportJ.SelectedItem;

                    PickerTroncon.SelectedIndex = PickerRapportJ.SelectedIndex;

                    RapportView.MarqueModeleImmatriculationPicker = ItemVehicule.MarqueModeleImmatriculation;

                    return true;
                }
            }

            return false;
        }
        #endregion

        #region Permet de se rendre sur la carte d'un tronçon après avoir cliquer dessus 
        /// <summary>
        /// The sender's BindingContext is the Troncon of the tapped row. TramPage is pushed
        /// normally on iOS and modally on Android, each inside its own NavigationPage; on any other
        /// platform nothing happens. Exceptions are only written to the console.
        /// </summary>
        private async void TapGestureRecognizer_TappedCarteRapport(object sender, EventArgs e)
        {
            Troncon troncon = (Troncon)((BindableObject)sender).BindingContext;

            System.Console.WriteLine("TapGestureRecognizer_TappedCarteRapport --------------> BEFORE");

            try
            {
                System.Console.WriteLine("TapGestureRecognizer_TappedCarteRapport --------------> AFTER");

                //Si la valeur du troncon n'est pas à null et que le Sid du véhicule n'est pas à null
                if (troncon != null && this.PickerTroncon != null && this.PickerTroncon.SelectedItem != null && ((Vehicule)PickerTroncon.SelectedItem).Sid != null)
                {
                    System.Console.WriteLine("TapGestureRecognizer_TappedCarteRapport --------------> AFTER IF");

                    switch (Device.RuntimePlatform)
                    {
                        case Device.iOS:
                            await Navigation.PushAsync(new NavigationPage(new TramPage(troncon, ((Vehicule)PickerTroncon.SelectedItem).Sid)));
                            break;
                        case Device.Android:
                            await Navigation.PushModalAsync(new NavigationPage(new TramPage(troncon, ((Vehicule)PickerTroncon.SelectedItem).Sid)));
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine("\nMessage ---\n{0}", exception.Message);
                Console.WriteLine("\nHelpLink ---\n{0}", exception.HelpLink);
                Console.WriteLine("\nSource    ---\n{0}", exception.Source);
                Console.WriteLine("\nStackTrace ---\n{0}", exception.StackTrace);
                Console.WriteLine("\nTargetSite  ---\n{0}", exception.TargetSite);
            }
        }
        #endregion

        #region Permet de se rendre sur la carte d'un tronçon après avoir cliquer dessus 
        /// <summary>
        /// Opens TramPage for the selected vehicle with a new, empty Troncon rather than a tapped
        /// one. There is no null check here, so a missing selection ends in the catch block.
        /// </summary>
        private async void TapGestureRecognizer_TappedCarteRapport_Tram_Day(object sender, EventArgs e)
        {
            try
            {
                Troncon troncon = new Troncon();

                switch (Device.RuntimePlatform)
                {
                    #region Boutons pour afficher le tramé d'un véhicule pour une journée donnée
                    case Device.iOS:
                        await Navigation.PushAsync(new NavigationPage(new TramPage(troncon, ((Vehicule)PickerTroncon.SelectedItem).Sid)));
                        break;
                    case Device.Android:
                        await Navigation.PushModalAsync(new NavigationPage(new TramPage(troncon, ((Vehicule)PickerTroncon.SelectedItem).Sid)));
                        break;
                    #endregion
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine("\nMessage       ---\n{0}", exception.Message);
                Console.WriteLine("\nHelpLink      ---\n{0}", exception.HelpLink);
                Console.WriteLine("\nSource        ---\n{0}", exception.Source);
                Console.WriteLine("\nStackTrace    ---\n{0}", exception.StackTrace);
                Console.WriteLine("\nTargetSite    ---\n{0}", exception.TargetSite);
            }
        }
        #endregion

        #region Permet d'initialiser la liste des tronçons filtrés à l'aide du picker
        //Permet de détecter la sélection du véhicule sur le Picker 
        private void OnVehiculesSelected(object sender, EventArgs e)
        {
            // Skips the reload when no vehicle with a Sid is selected.
            if (this.PickerTroncon != null && this.PickerTroncon.SelectedItem != null && ((Vehicule)PickerTroncon.SelectedItem).Sid != null)
            {
                this.RapportView.MarqueModeleImmatriculationPicker = ((Vehicule)PickerTroncon.SelectedItem).MarqueModeleImmatriculation;

                //Permet de rafraichir la ListeView des tronçons en passant par la méthode OnSelectionnerVehicule (RapportViewModel)
                this.RapportView.LoadTronconCommand.Execute(null);
            }
        }
        #endregion

        #region Permet d'initialiser la liste des tronçons filtrés à l'aide du picker(jour journée)
        //Permet de détecter la sélection de la date sur le Picker
        private void OnDateSelected(object sender, EventArgs e)
        {
            if (this.PickerDate != null)
            {
                // The date is stored before the command runs, so the reload filters on the new
                // day.
                this.RapportView.DatePiker = this.PickerDate.Date;

                //Permet de rafraichir la ListeView des tronçons en passant par la méthode OnSelectionnerVehicule (RapportViewModel)
                this.RapportView.LoadTronconCommand.Execute(null);
            }
        }
        #endregion

        #region Permet de revenir sur la page d'info lorsqu'on appuie sur le bouton retour de votre téléphone en fonction de la navigation stack
        /// <summary>
        /// Returning true consumes the hardware back press, so navigation is left entirely to
        /// PagePeriode on the parent. If that call throws, the error is logged and the page stays.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                MainPageRapports.PagePeriode();
            }
            catch (Exception exception)
            {
                Console.WriteLine("\nMessage     Rapport J page---\n{0}", exception.Message);
                Console.WriteLine("\nHelpLink    Rapport J page---\n{0}", exception.HelpLink);
                Console.WriteLine("\nSource      Rapport J page---\n{0}", exception.Source);
                Console.WriteLine("\nStackTrace  Rapport J page ---\n{0}", exception.StackTrace);
                Console.WriteLine("\nTargetSite  Rapport J page---\n{0}", exception.TargetSite);
            }

            return true;
        }
        #endregion

        #region Permet de se rendre sur la carte d'un tronçon après avoir cliquer dessus 
        /// <summary>
        /// Builds a summary Troncon from the loaded list, then opens TramPage with the whole
        /// TronconsListe and the selected vehicle's Sid, using the same platform split as the tap
        /// handlers.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {

                Troncon troncon = new Troncon();
                
                if (RapportView.TronconsListe != null && troncon != null)
                {
                    // The start date and address come from the first entry and the end date and
                    // address from the last. With one entry both come from it; with an empty list
                    // the summary keeps its defaults.
                    for (int i = 0; i < RapportView.TronconsListe.Count; i++)
                    {
                        if (i == 0)
                        {
                            troncon.DateDebut = RapportView.TronconsListe[i].DateDebut;
                            troncon.AdresseDepart = RapportView.TronconsListe[i].AdresseDepart;
                        }
                        
                        if (i == RapportView.TronconsListe.Count - 1)
                        {
                            troncon.DateFin = RapportView.TronconsListe[i].DateFin;
                            troncon.AdresseFinale = RapportView.TronconsListe[i].AdresseFinale;
                        }    
                    }
                }

                // TramPage is only opened when a list is loaded, even if it is empty.
                if (RapportView != null && RapportView.TronconsListe != null)
                {
                    switch (Device.RuntimePlatform)
                    {
                        case Device.iOS:
                            await Navigation.PushAsync(new NavigationPage(new TramPage(RapportView.TronconsListe, ((Vehicule)PickerTroncon.SelectedItem).Sid)));
                            break;
                        case Device.Android:
                            await Navigation.PushModalAsync(new NavigationPage(new TramPage(RapportView.TronconsListe, ((Vehicule)PickerTroncon.SelectedItem).Sid)));
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine("\nMessage ---\n{0}", exception.Message);
                Console.WriteLine("\nHelpLink ---\n{0}", exception.HelpLink);
                Console.WriteLine("\nSource    ---\n{0}", exception.Source);
                Console.WriteLine("\nStackTrace ---\n{0}", exception.StackTrace);
                Console.WriteLine("\nTargetSite  ---\n{0}", exception.TargetSite);
            }
        }
        #endregion
    }
}
