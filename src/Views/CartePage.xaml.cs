/*
 * Builds the vehicle map screen in code: a search bar stacked above a grid that overlays the map
 * with a menu button, a loading indicator, a vehicle details frame, a map settings frame and a
 * recentre button. Bindings and most handlers work through MainPage.CarteView, which is both the
 * BindingContext and the shared state. The page writes its flags, frames, search bar and search
 * text there, and calls its loading and recentring methods. Each search runs in a fixed order: set
 * CarteView.search, await SearchBarChanged_fromViewModel, await LoadAddressAllVehicules, then call
 * Recentrer. The handlers rely on objects the constructor stores on CarteView, such as the search
 * bar and the replacement settings frame.
 */
using System;
using BelriNo.ViewModels;
using BelriNo.ViewMenu;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

namespace BelriNo.Views
{
        [XamlCompilation(XamlCompilationOptions.Compile)]

        public partial class CartePage : ContentPage
        {
                /// <summary>
                /// The owning page. Its CarteView holds the map, frames, flags and search state
                /// that most handlers here read or write, and its PageDeLaListe is called when the
                /// back button is pressed.
                /// </summary>
                public MainPage MainPage { get; set; }
                /// <summary>
                /// These two buttons are kept as properties because IsStreetMode_Clicked and
                /// IsTraficMode_Clicked swap their icons to show the current mode.
                /// </summary>
                public ImageButton StreetModeButton { get; set; }
                public ImageButton TraficModeButton { get; set; }
                public ImageButton MenuBtn { get; set; }


                /// <summary>
                /// Labels of the vehicle details frame. Each one is created and bound in the
                /// constructor after InitializeComponent, so it is null until the constructor has
                /// reached it.
                /// </summary>
                public Label LbNom { get; set; }
                public Label LbImmatriculation { get; set; }
                public Label LbVitesse { get; set; }
                public Label LbDate { get; set; }
                public Label LbAdresse { get; set; }
                /// <summary>
                /// Opens the reports screen through BtnRapport_Clicked.
                /// </summary>
                public Button BtnRapport { get; set; }



                /// <summary>
                /// The first lines dereference MainPage.CarteView and its InfoWindowFrame_Maps, and
                /// later lines use its MyMap and activityIndicator, so these must already exist
                /// when the page is created.
                /// </summary>
                public CartePage(MainPage MainPage)
                {
                        InitializeComponent();

                        this.MainPage = MainPage;
                        // The settings frame starts closed, so the closing flag is set to match.
                        // The frame hidden on the next line is the one CarteView holds before it
                        // is replaced further down.
                        MainPage.CarteView.ParametresFrameClosing = true;
                        MainPage.CarteView.InfoWindowFrame_Maps.IsVisible = false;
                        // Every string path bound below resolves against CarteView. For example,
                        // "SelectedVehicule.KmH" reads CarteView.SelectedVehicule.KmH, and
                        // "activityIndicator.IsRunning" reads its indicator's state.
                        BindingContext = MainPage.CarteView;

                        #region -- RECHERCHE
                        // KeyboardFlags.None turns off automatic capitalisation, spell checking
                        // and suggestions, which suits plates typed in the format shown by the
                        // placeholder.
                        SearchBar searchBar = new SearchBar
                        {
                                Placeholder = "AA-123-BB",
                                BackgroundColor = Color.FromRgba(255, 255, 255, 0.8),
                                Keyboard = Keyboard.Create(KeyboardFlags.None),
                        };
                        // Typing goes to MyMapSearchBar_TextChanged and the keyboard's search key
                        // goes to MyMapSearchBar_SearchButtonPressed. Which of the two actually
                        // applies a filter depends on the platform and on how many vehicles are
                        // saved.
                        searchBar.TextChanged += MyMapSearchBar_TextChanged;
                        searchBar.SearchButtonPressed += MyMapSearchBar_SearchButtonPressed;
                        searchBar.IsVisible = true;
                        // The bar is stored on CarteView so IsRecherche_Clicked and the search
                        // handlers reach it from there. MySearchBar_fromModel is a separate bar
                        // that the handlers keep holding the same text as this one.
                        MainPage.CarteView.MySearchBar_fromModel_forCarteP = searchBar;
                        #endregion

                        // Au départ la fenêtre des items est inactive
                        MainPage.CarteView.InfoWindowFrame_Maps.IsVisible = false;

                        #region -- BOUTONS INTEGRES A LA CARTE
                        //  BOUTON MENU
                        var MenuBtn = new ImageButton
                        {
                                Source = "carteMenu.png",
                                HeightRequest = 35,
                                WidthRequest = 35,
                                CornerRadius = 20,
                                BackgroundColor = Color.White,
                        };

                        // BOUTON RECENTRER
                        var recentrer = new ImageButton
                        {
                                Source = "centerMaps.png",
                                VerticalOptions = LayoutOptions.End,
                                HorizontalOptions = LayoutOptions.End,
                                HeightRequest = 39,
                                WidthRequest = 39,
                                BackgroundColor = Color.FromRgba(255, 255, 255, 0.5),
                        };
                        recentrer.Clicked += Recentrer_Clicked;

                        // BOUTON RECHERCHE
                        var recherche = new ImageButton
                        {
                                Source = "recherche.png",
                                HeightRequest = 40,
                                WidthRequest = 40,
                                BackgroundColor = Color.FromRgba(255, 255, 255, 0.8)
                        };
                        recherche.Clicked += IsRecherche_Clicked;

                        // BOUTON DU MODE SATELLITE
                        StreetModeButton = new ImageButton
                        {
                                Source = "Satellite.png",
                                HeightRequest = 40,
                                WidthRequest = 40,
                                BackgroundColor = Color.Transparent
                        };
                        StreetModeButton.Clicked += IsStreetMode_Clicked;

                        // BOUTON DU MODE TRAFIC
                        TraficModeButton = new ImageButton
                        {
                                Source = "trafic.png",
                                HeightRequest = 40,
                                WidthRequest = 40,
                                BackgroundColor = Color.Transparent
                        };
                        TraficModeButton.Clicked += IsTraficMode_Clicked;
                        MenuBtn.Clicked += MenuBtn_Clicked;

                        // TOP
                        var top = new StackLayout
                        {
                                Orientation = StackOrientation.Vertical,
                                HorizontalOptions = LayoutOptions.End,
                                VerticalOptions = LayoutOptions.Start,
                                Margin = new Thickness(0, 15, 5, 200),
                                Children = {
                                        MainPage.CarteView.activityIndicator,
                                        MenuBtn
                                }
                        };
                        #endregion

                        #region -- FRAME ZOOM ITEM

                        LbNom = new Label
                        {
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                FontAttributes = FontAttributes.Bold
                        };
                        // Each label is bound by path rather than to a fixed object. When
                        // CarteView.SelectedVehicule is replaced, as FermerWindow_Clicked does,
                        // the labels show the new object's values, provided CarteView raises a
                        // change notification for that property.
                        LbNom.SetBinding(Label.TextProperty, "SelectedVehicule.MarqueModele");

                        LbImmatriculation = new Label
                        {
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                FontAttributes = FontAttributes.Bold
                        };
                        LbImmatriculation.SetBinding(Label.TextProperty, "SelectedVehicule.Immatriculation");

                        LbVitesse = new Label
                        {
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                FontAttributes = FontAttributes.Bold
                        };
                        LbVitesse.SetBinding(Label.TextProperty, "SelectedVehicule.KmH");

                        LbDate = new Label
                        {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                        };
                        LbDate.SetBinding(Label.TextProperty, "SelectedVehicule.DatePositionStr");

                        LbAdresse = new Label
                        {
                                HorizontalOptions = LayoutOptions.Start,
                        };
                        LbAdresse.SetBinding(Label.TextProperty, "SelectedVehicule.Adresse");

                        // -- BOUTON RAPPORTS
                        BtnRapport = new Button
                        {
                                Text = "Rapports",
                                TextColor = Color.White,
                                BackgroundColor = Color.FromHex("#2196F3"),//BleuLin
                                Padding = new Thickness(10, 0, 10, 0),
                                CornerRadius = Device.RuntimePlatform == "Android" ? 30 : 23,
                                BorderWidth = 2,
                                BorderColor = Color.FromHex("#E1F5FE"),//BleuClair
                        };
                        BtnRapport.Clicked += BtnRapport_Clicked;

                        // A 5 by 5 dot placed before the vehicle name. Its colour is bound to
                        // SelectedVehicule.EnMarcheColor, so the colour set here shows only until
                        // the binding supplies a value.
                        BoxView InMarch = new BoxView
                        {
                                BackgroundColor = new Color(25, 10, 25),
                                CornerRadius = 1,
                                HeightRequest = 5,
                                WidthRequest = 5
                        };
                        // BackgroundColorProperty here is the inherited VisualElement property,
                        // the same one BoxView has, so this binding sets the dot's colour and not
                        // the page's.
                        InMarch.SetBinding(BackgroundColorProperty, "SelectedVehicule.EnMarcheColor");

                        // -- BOUTON FERMER WINDOW
                        Button FermerWindow = new Button
                        {
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                Margin = new Thickness(0, -25, 0, 0),
                                HeightRequest = 20,
                                WidthRequest = 30,
                                ImageSource = new FontImageSource
                                {
                                        Glyph = "\uf00d",
                                        FontFamily = "FontAwesome",
                                        Color = Color.Black,
                                        Size = 20
                                },
                                BackgroundColor = new Color(255, 10, 25)
                        };
                        // Closes only the vehicle details frame; FermerWindow_Clicked also clears
                        // the current selection.
                        FermerWindow.Clicked += FermerWindow_Clicked;

                        // -- BOUTON FERMER PARAMETRES CARTE
                        Button FermerParametresCartesFrame = new Button
                        {
                                VerticalOptions = LayoutOptions.Start,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                HeightRequest = 20,
                                WidthRequest = 0,
                                ImageSource = new FontImageSource
                                {
                                        Glyph = "\uf00d",
                                        FontFamily = "FontAwesome",
                                        Color = Color.Red,
                                        Size = 23
                                },
                                BackgroundColor = Color.Transparent
                        };
                        // Closes only the settings frame, setting the same closing flag that
                        // MenuBtn_Clicked sets when it hides that frame.
                        FermerParametresCartesFrame.Clicked += FermerParametresCartes;

                        // This replaces the frame on CarteView. Any reference to
                        // InfoWindowFrame_Maps taken before this line still points at the old
                        // frame. The new one starts hidden, as the lines above intend.
                        MainPage.CarteView.InfoWindowFrame_Maps = new Frame
                        {
                                HorizontalOptions = LayoutOptions.End,
                                VerticalOptions = LayoutOptions.Start,
                                WidthRequest = 25,
                                Margin = new Thickness(0, 100, 15, 0),
                                IsVisible = false,
                                CornerRadius = Device.RuntimePlatform == "Android" ? 60 : 20,
                                Content = new StackLayout
                                {
                                        Children = {
                                                new StackLayout
                                                {
                                                        // Leaves a gap between the close button and the
                                                        // column of map buttons below it.
                                                        Margin = new Thickness(0, 0, 0, 20),
                                                        Children = {
                                                                FermerParametresCartesFrame
                                                        }
                                                },
                                                new StackLayout
                                                {
                                                        Orientation = StackOrientation.Vertical,
                                                        HorizontalOptions = LayoutOptions.Start,
                                                        Children = {
                                                                recherche,
                                                                StreetModeButton,
                                                                TraficModeButton,
                                                        }
                                                },

                                        }
                                }

                        };

                        // A separate layout from top, holding only the recentre button at the
                        // bottom-right.
                        var recentrerLayout = new StackLayout
                        {
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.End,
                                HorizontalOptions = LayoutOptions.End,
                                Margin = Device.RuntimePlatform == "Android" ? new Thickness(50, 60, 11, 100) : new Thickness(0, 0, 10, 10),
                                BackgroundColor = Color.FromRgba(255, 255, 255, 0.5),
                                Children = {
                                        recentrer,
                                }
                        };

                        // The vehicle details frame, centred near the bottom. It starts hidden,
                        // and its labels and running dot follow CarteView.SelectedVehicule. On
                        // Android its side margins are 55 each, so it is narrower there than on
                        // other platforms, where they are 10.
                        MainPage.CarteView.InfoWindowFrame = new Frame
                        {
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.EndAndExpand,
                                BackgroundColor = new Color(255, 255, 255),
                                Margin = Device.RuntimePlatform == "Android" ? new Thickness(55, 0, 55, 10) : new Thickness(10, 0, 10, 10),
                                IsVisible = false,
                                CornerRadius = 5,
                                Content = new StackLayout
                                {
                                        Margin = new Thickness(0, -10, 0, 0),
                                        Padding = new Thickness(0, 30, 0, 0),
                                        Children = {
                                                //Boutton
                                                FermerWindow,
                                                //Enmarche , marque et matricule
                                                new StackLayout
                                                {
                                                        Orientation=StackOrientation.Horizontal,
                                                        Children={
                                                                InMarch,
                                                                LbNom,
                                                                LbImmatriculation,
                                                        }
                                                },
                                                // Vitesse
                                                new StackLayout
                                                {
                                                        Orientation=StackOrientation.Horizontal,
                                                        Children={
                                                                LbVitesse
                                                        }
                                                },
                                                //Adresse
                                                LbAdresse,
                                                LbDate,
                                                new StackLayout
                                                {
                                                        Orientation = StackOrientation.Horizontal,
                                                        HorizontalOptions = LayoutOptions.EndAndExpand,
                                                        Children = {
                                                                BtnRapport
                                                        }
                                                }
                                        }
                                }
                        };

                        //Fond en blanc lors du chargement de la carte
                        var ActiInd = new StackLayout
                        {
                                Orientation = StackOrientation.Horizontal,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.Center,
                                Children = {
                                        MainPage.CarteView.activityIndicator
                                }
                        };
                        // This centred layout is visible only while
                        // CarteView.activityIndicator.IsRunning is true, so it appears over the
                        // map during loading and disappears afterwards.
                        ActiInd.SetBinding(IsVisibleProperty, "activityIndicator.IsRunning");
                        #endregion

                        #region -- La Page Carte
                        // No child sets a row or a column, so all of them share the grid's single
                        // cell and are drawn in this order. The map comes first and sits
                        // underneath, the overlays follow, and recentrerLayout is last and on top.
                        // Each overlay's HorizontalOptions and VerticalOptions place it in a
                        // corner or in the centre of that one cell.
                        Grid myGrid = new Grid
                        {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Children =
                                {
                                        MainPage.CarteView.MyMap,
                                        top,
                                        ActiInd,
                                        MainPage.CarteView.InfoWindowFrame,
                                        MainPage.CarteView.InfoWindowFrame_Maps,
                                        recentrerLayout,
                                }
                        };
                        // With Spacing at 0 the search bar sits directly on top of the map. When
                        // IsRecherche_Clicked hides the bar, the stack gives its height to the
                        // grid.
                        var AllCarte = new StackLayout
                        {
                                Orientation = StackOrientation.Vertical,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Spacing = 0,
                                Children =
                                {
                                        searchBar,
                                        myGrid,

                                }
                        };
                        // The page's Content is set here, so the layout defined in XAML by
                        // InitializeComponent is replaced by the layout built in this constructor.
                        Content = AllCarte;

                        #endregion
                }

                // Bouton pour fermer la fenêtre d'infos véhicule sur la carte
                private void FermerWindow_Clicked(object sender, EventArgs e)
                {
                        // Sets CarteView's closing flag and hides the details frame, then resets
                        // the selection. VehiculeFocus becomes empty, SelectedVehicule becomes a
                        // new Vehicule so the bound labels stop showing the previous vehicle, and
                        // SelectedPin is cleared so no pin stays selected on the map.
                        MainPage.CarteView.WindowFrameClosing = true;
                        MainPage.CarteView.InfoWindowFrame.IsVisible = false;
                        MainPage.CarteView.VehiculeFocus = "";
                        MainPage.CarteView.SelectedVehicule = new Models.Vehicule();
                        MainPage.CarteView.MyMap.SelectedPin = null;
                }

                // Bouton pour fermer la fenêtre des paramètres de la carte
                private void FermerParametresCartes(object sender, EventArgs e)
                {
                        // This acts on the frame created in the constructor, because
                        // CarteView.InfoWindowFrame_Maps was replaced there.
                        MainPage.CarteView.ParametresFrameClosing = true;
                        MainPage.CarteView.InfoWindowFrame_Maps.IsVisible = false;
                }

                // Bouton pour aller Rapports
                private void BtnRapport_Clicked(object sender, EventArgs e)
                {
                        // Replaces the application's root page with a new AppMasterDetailPage
                        // given 1, so this page is left behind instead of having a page pushed
                        // over it. If building that page throws, the error is written to the
                        // console and the map stays on screen.
                        try
                        {
                                Application.Current.MainPage = new AppMasterDetailPage(1);
                        }
                        catch (Exception ex)
                        {
                                Console.WriteLine("\nMessage     MyMap_InfoWindowClicked Carte VM --- \n{0}", ex.ToString());
                        }
                }

                //Boutton position PLAN ou SATELITE
                private void IsStreetMode_Clicked(object sender, EventArgs e)
                {
                        // Switches between two map types: Satellite goes to Street, and any other
                        // type goes to Satellite. The icon is Satellite.png while the map is in
                        // Street and SatelliteNot.png while it is in Satellite.
                        try
                        {
                                if (MainPage.CarteView.MyMap.MapType == MapType.Satellite)
                                {
                                        MainPage.CarteView.MyMap.MapType = MapType.Street;
                                        StreetModeButton.Source = "Satellite.png";
                                }
                                else
                                {
                                        MainPage.CarteView.MyMap.MapType = MapType.Satellite;
                                        StreetModeButton.Source = "SatelliteNot.png";
                                }

                        }
                        catch (Exception ex)
                        {
                                // Failures are written to the console one field at a time and are
                                // not rethrown, so a failed toggle leaves the page running.
                                Console.WriteLine("\nMessage     Rapport J page---\n{0}", ex.Message);
                                Console.WriteLine("\nHelpLink    Rapport J page---\n{0}", ex.HelpLink);
                                Console.WriteLine("\nSource      Rapport J page---\n{0}", ex.Source);
                                Console.WriteLine("\nStackTrace  Rapport J page ---\n{0}", ex.StackTrace);
                                Console.WriteLine("\nTargetSite  Rapport J page---\n{0}", ex.TargetSite);
                        }
                }

                /// <summary>
                /// The menu button toggles the settings frame, which holds the search, satellite
                /// and traffic buttons.
                /// </summary>
                private void MenuBtn_Clicked(object sender, EventArgs e)
                {

                        // Opening the map-settings frame sets no flag. Closing it sets
                        // ParametresFrameClosing, the same as the frame's own close button.
                        if (MainPage.CarteView.InfoWindowFrame_Maps.IsVisible == false)
                        {
                                MainPage.CarteView.InfoWindowFrame_Maps.IsVisible = true;
                        }
                        else
                        {
                                MainPage.CarteView.ParametresFrameClosing = true;
                                MainPage.CarteView.InfoWindowFrame_Maps.IsVisible = false;
                        }
                }
                /// <summary>
                /// Toggles the traffic layer. The icon is trafic.png while traffic is off and
                /// traficnot.png while it is on.
                /// </summary>
                private void IsTraficMode_Clicked(object sender, EventArgs e)
                {
                        try
                        {
                                if (MainPage.CarteView.MyMap.IsTrafficEnabled == true)
                                {
                                        MainPage.CarteView.MyMap.IsTrafficEnabled = false;
                                        TraficModeButton.Source = "trafic.png";
                                }
                                else
                                {
                                        MainPage.CarteView.MyMap.IsTrafficEnabled = true;
                                        TraficModeButton.Source = "traficnot.png";
                                }
                        }
                        catch (Exception ex)
                        {
                                // Logs the same exception fields as the other handlers, plus the
                                // full ToString output, and then carries on.
                                Console.WriteLine("\n1 Message      ---\n{0}", ex.Message);
                                Console.WriteLine("\n1 HelpLink     ---\n{0}", ex.HelpLink);
                                Console.WriteLine("\n1 Source       ---\n{0}", ex.Source);
                                Console.WriteLine("\n1 StackTrace   ---\n{0}", ex.StackTrace);
                                Console.WriteLine("\n1 TargetSite   ---\n{0}", ex.TargetSite);
                                Console.WriteLine("\nMessage         --- \n{0}", ex.ToString());
                        }
                }
                /// <summary>
                /// A visible bar is hidden only when its text is empty or whitespace, so a bar that
                /// holds an active filter stays on screen. A hidden bar is always shown. For
                /// example, with "AA" typed, pressing the icon does nothing.
                /// </summary>
                public void IsRecherche_Clicked(object sender, EventArgs e)
                {
                        if (MainPage.CarteView.MySearchBar_fromModel_forCarteP.IsVisible)
                        {
                                if (string.IsNullOrWhiteSpace(MainPage.CarteView.MySearchBar_fromModel_forCarteP.Text))
                                {
                                        MainPage.CarteView.MySearchBar_fromModel_forCarteP.IsVisible = false;
                                }
                        }
                        else
                        {
                                MainPage.CarteView.MySearchBar_fromModel_forCarteP.IsVisible = true;
                        }
                }
                #region -- Recherches
                /// <summary>
                /// Runs on every text change. Android filters as the user types. iOS resets only
                /// when the list is currently filtered, and filters live only while fewer than
                /// NbMaxVehiculeForAutoSearch vehicles are saved; otherwise the search key has to
                /// be pressed.
                /// </summary>
                private async void MyMapSearchBar_TextChanged(object sender, TextChangedEventArgs e)
                {
                        // Returns when MySearchBar_fromModel already holds this text, so the same
                        // text arriving a second time does not rerun the search. Otherwise the
                        // text is copied there before any search is done.
                        if (MainPage.CarteView.MySearchBar_fromModel.Text == e.NewTextValue) { return; }
                        MainPage.CarteView.MySearchBar_fromModel.Text = e.NewTextValue;
                        // The first branch resets the filter when the text is empty or whitespace.
                        // It always runs on Android, but on iOS only when SauvegardeVehicules and
                        // Vehicules differ in count. Example: on iOS with 40 saved and 3 shown,
                        // clearing the bar runs the unfiltered search; with 40 saved and 40 shown
                        // it moves on to the next branch.
                        if ((Device.RuntimePlatform == Device.Android // ANDOID  
                        || (Device.RuntimePlatform == Device.iOS // OU BIEN 
                                && MainPage.CarteView.SauvegardeVehicules.Count != MainPage.CarteView.Vehicules.Count)) // IOS ET AI APPUYER SUR RECHERCHE
                                && string.IsNullOrWhiteSpace(e.NewTextValue))// POUR CONTINUER FAUT QUE LA CHAMPS SOIT VIDE 
                        {

                                // The empty filter is assigned before the awaited calls, so the
                                // search, the address loading and the recentring all run without a
                                // filter.
                                MainPage.CarteView.search = "";
                                await MainPage.CarteView.SearchBarChanged_fromViewModel(); // GET TOUT LE TEMPS SUR LE PLAN D'ensemble 
                                await MainPage.CarteView.LoadAddressAllVehicules(); // RECUPERATION DES ADRESSE
                                MainPage.CarteView.Recentrer();

                        }
                        else if ((Device.RuntimePlatform == Device.Android// ANDOID  
                                || (Device.RuntimePlatform == Device.iOS // OU BIEN 
                                && MainPage.CarteView.SauvegardeVehicules.Count < MainPage.CarteView.NbMaxVehiculeForAutoSearch)))// IOS POUR LA LIMITANTE
                        {
                                // The second branch handles any text on Android, or on iOS when
                                // fewer than NbMaxVehiculeForAutoSearch vehicles are saved.
                                // Example: with a limit of 100, an iOS list of 250 saved vehicles
                                // matches neither branch for non-empty text, so typing changes
                                // nothing.
                                if (!MainPage.CarteView.MySearchBar_fromModel_forCarteP.IsVisible)
                                {
                                        MainPage.CarteView.MySearchBar_fromModel_forCarteP.IsVisible = true;
                                }
                                // The new text is stored untrimmed as the filter. Recentrer runs
                                // only after both awaits have finished, so it works on the result
                                // of this search and not the previous one.
                                MainPage.CarteView.search = e.NewTextValue;
                                await MainPage.CarteView.SearchBarChanged_fromViewModel();
                                await MainPage.CarteView.LoadAddressAllVehicules();// RECUPERATION DES ADRESSE
                                MainPage.CarteView.Recentrer();

                        }
                }

                /// <summary>
                /// Applies the bar's text when the keyboard's search key is pressed. On iOS, once
                /// the saved list reaches NbMaxVehiculeForAutoSearch, this is the only path that
                /// applies a non-empty filter.
                /// </summary>
                private async void MyMapSearchBar_SearchButtonPressed(object sender, EventArgs e)
                {
                        // There is nothing to do when this text is already the applied filter. A
                        // null Text does not equal an empty search, so it carries on into the
                        // reset branch, which reruns the unfiltered search.
                        if (MainPage.CarteView.search == MainPage.CarteView.MySearchBar_fromModel_forCarteP.Text)
                        {
                                return;
                        }
                        else
                        {
                                // The text is copied to MySearchBar_fromModel before searching, so
                                // both bars hold the text being applied.
                                MainPage.CarteView.MySearchBar_fromModel.Text = MainPage.CarteView.MySearchBar_fromModel_forCarteP.Text;
                                if (string.IsNullOrWhiteSpace(MainPage.CarteView.MySearchBar_fromModel_forCarteP.Text) == true)
                                {
                                        MainPage.CarteView.search = "";
                                        await MainPage.CarteView.SearchBarChanged_fromViewModel();
                                        await MainPage.CarteView.LoadAddressAllVehicules();
                                        MainPage.CarteView.Recentrer();
                                }
                                else
                                {
                                        // As in MyMapSearchBar_TextChanged, the bar is shown
                                        // before a non-empty filter is applied, so the active
                                        // filter stays visible.
                                        if (!MainPage.CarteView.MySearchBar_fromModel_forCarteP.IsVisible)
                                        {
                                                MainPage.CarteView.MySearchBar_fromModel_forCarteP.IsVisible = true;
                                        }
                                        MainPage.CarteView.search = MainPage.CarteView.MySearchBar_fromModel_forCarteP.Text;
                                        await MainPage.CarteView.SearchBarChanged_fromViewModel();
                                        await MainPage.CarteView.LoadAddressAllVehicules();
                                        MainPage.CarteView.Recentrer();

                                }
                        }
                }
                #endregion

                //RECENTRER
                private void Recentrer_Clicked(object sender, EventArgs e)
                {
                        try
                        {
                                // Recentres only while the page's IsBusy is false. Any exception
                                // from Recentrer is logged and swallowed.
                                if (!this.IsBusy)
                                {
                                        MainPage.CarteView.Recentrer();
                                }
                        }
                        catch (Exception ex)
                        {
                                Console.WriteLine("\nMessage     Carte  page---\n{0}", ex.Message);
                                Console.WriteLine("\nHelpLink    Carte  page---\n{0}", ex.HelpLink);
                                Console.WriteLine("\nSource      Carte  page---\n{0}", ex.Source);
                                Console.WriteLine("\nStackTrace  Carte  page ---\n{0}", ex.StackTrace);
                                Console.WriteLine("\nTargetSite  Carte  page---\n{0}", ex.TargetSite);
                        }
                }


                /// <summary>
                /// Handles the back button by asking MainPage to show its list page instead of
                /// leaving this one.
                /// </summary>
                protected override bool OnBackButtonPressed()
                {
                        try
                        {
                                MainPage.PageDeLaListe();
                        }
                        catch (Exception ex)
                        {
                                Console.WriteLine("\nMessage     Carte  page---\n{0}", ex.Message);
                                Console.WriteLine("\nHelpLink    Carte  page---\n{0}", ex.HelpLink);
                                Console.WriteLine("\nSource      Carte  page---\n{0}", ex.Source);
                                Console.WriteLine("\nStackTrace  Carte  page ---\n{0}", ex.StackTrace);
                                Console.WriteLine("\nTargetSite  Carte  page---\n{0}", ex.TargetSite);
                        }
                        // Returning true marks the back press as handled, so Xamarin.Forms skips
                        // its default back navigation. This happens even when PageDeLaListe threw.
                        return true;
                }

                /// <summary>
                /// Reloads the data by running CarteView's LoadItemsCommand with a null parameter,
                /// without checking CanExecute first.
                /// </summary>
                public void Actualiser_Clicked(object sender, EventArgs e)
                {
                        MainPage.CarteView.LoadItemsCommand.Execute(null);
                }


        }
}
