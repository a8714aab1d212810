/*
 * Builds the page's view tree in code: a pull-to-refresh view wrapping a list whose header holds
 * date and vehicle rows, a day-trace button, an iOS-only loader and an error banner. Controls bind
 * by name to the BindingContext, which OnAppearing requires to be a RapportViewModel. IsBusy
 * drives both the refresh spinner and the loader.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BelriNo.Models;
using BelriNo.ViewModels;
using iOSSpecific = Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace BelriNo.Views
{
    public partial class TronconPage : ContentPage
    {
        private StackLayout MyStack;
        private RefreshView myRefreshTrocon;
        private CollectionView TroconListView;
        private StackLayout ButtonPicker;
        private StackLayout PickerDateBalise;
        private CustomDatePicker PickerDate;
        private StackLayout PickerTronconBalise;
        private Picker PickerTroncon;
        private StackLayout PickerTronconBaliseTramJ;
        private CustomLoader loader;

        public TronconPage()
        {
            // Calls the code-built InitializeComponent below, which assigns every field.
            InitializeComponent();
        }

        /// <summary>
        /// All controls go into ButtonPicker, set as the list header, so they scroll with the items
        /// inside the refresh view.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundColor = Color.FromHex("#95FFFFFF");

            MyStack = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };

            myRefreshTrocon = new RefreshView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };
            myRefreshTrocon.SetBinding(RefreshView.IsRefreshingProperty, new Binding("IsBusy", BindingMode.TwoWay));
            myRefreshTrocon.SetBinding(RefreshView.CommandProperty, new Binding("LoadTronconCommand"));
            myRefreshTrocon.SetValue(iOSSpecific.VisualElement.CanBecomeFirstResponderProperty, true);

            TroconListView = new CollectionView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };
            TroconListView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("TronconsListe"));

            ButtonPicker = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(10)
            };

            // Date selection
            PickerDateBalise = new StackLayout { Orientation = StackOrientation.Horizontal };

            PickerDate = new CustomDatePicker
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                MinimumDate = new DateTime(2020, 1, 1),
                Format = "dd/MM/yy",
                IsVisible = false,
                HeightRequest = 80
            };
            PickerDate.SetBinding(DatePicker.DateProperty, new Binding("PickerDate.Date", BindingMode.TwoWay));
            PickerDate.DateSelected += OnDateSelected;
            PickerDate.SetValue(iOSSpecific.Picker.UpdateModeProperty, iOSSpecific.UpdateMode.WhenFinished);
            PickerDateBalise.Children.Add(PickerDate);

            var dateGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };

            var dateButton = new Button
            {
                BackgroundColor = Color.FromHex("#2196F3"),
                TextColor = Color.White,
                HeightRequest = 55,
                Padding = new Thickness(10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 15
            };
            dateButton.SetBinding(Button.TextProperty, new Binding("DatePiker", stringFormat: "{0:dd/MM/yyyy}"));
            dateButton.SetBinding(Button.CommandProperty, new Binding("LoadPickerDateCommand"));
            dateGrid.Children.Add(dateButton);
            dateGrid.Children.Add(CreateIconButton("\uF783"));

            PickerDateBalise.Children.Add(dateGrid);
            ButtonPicker.Children.Add(PickerDateBalise);

            // Vehicle selection
            PickerTronconBalise = new StackLayout { Orientation = StackOrientation.Horizontal };

            PickerTroncon = new Picker
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ItemDisplayBinding = new Binding("MarqueModeleImmatriculation"),
                IsVisible = false,
                HeightRequest = 60
            };
            PickerTroncon.SetBinding(Picker.ItemsSourceProperty, new Binding("SauvegardeVehicules"));
            PickerTroncon.SelectedIndexChanged += OnVehiculesSelected;
            PickerTroncon.SetBinding(Picker.SelectedIndexProperty, new Binding("CurrentSelectedIndex"));
            PickerTroncon.SetValue(iOSSpecific.Picker.UpdateModeProperty, iOSSpecific.UpdateMode.WhenFinished);
            PickerTronconBalise.Children.Add(PickerTroncon);

            var vehicleGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };

            var vehicleButton = new Button
            {
                BackgroundColor = Color.FromHex("#2196F3"),
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 55,
                CornerRadius = 15
            };
            vehicleButton.SetBinding(Button.TextProperty, new Binding("MarqueModeleImmatriculationPicker"));
            vehicleButton.SetBinding(Button.CommandProperty, new Binding("LoadPickerTronconCommand"));
            vehicleGrid.Children.Add(vehicleButton);
            vehicleGrid.Children.Add(CreateIconButton("\uF1B9"));

            PickerTronconBalise.Children.Add(vehicleGrid);
            ButtonPicker.Children.Add(PickerTronconBalise);

            // Day trace
            PickerTronconBaliseTramJ = new StackLayout { Orientation = StackOrientation.Horizontal };

            var dayGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };

            var dayButton = new Button
            {
                Text = "Trame du jour",
                BackgroundColor = Color.FromHex("#00D871"),
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 55,
                CornerRadius = 15
            };
            dayButton.Clicked += Button_Clicked;
            dayGrid.Children.Add(dayButton);
            dayGrid.Children.Add(CreateIconButton("\uF4D7"));

            PickerTronconBaliseTramJ.Children.Add(dayGrid);
            ButtonPicker.Children.Add(PickerTronconBaliseTramJ);

            // Loading indicator
            var loaderStack = new StackLayout { IsVisible = Device.RuntimePlatform == Device.iOS };

            loader = new CustomLoader
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = 55,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = CreateFontAwesomeSource("\uF110", Color.Black, 40)
            };
            loader.SetValue(CustomLoader.RotationLengthProperty, 2500);
            loader.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
            loader.SetBinding(CustomLoader.IsRunningProperty, new Binding("IsBusy"));
            loaderStack.Children.Add(loader);
            ButtonPicker.Children.Add(loaderStack);

            // Error message
            var errorGrid = new Grid();
            errorGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            errorGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            errorGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            errorGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var errorMarker = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Red
            };
            Grid.SetRow(errorMarker, 0);
            Grid.SetColumn(errorMarker, 0);
            errorMarker.Triggers.Add(CreateHideWhenNoErrorTrigger());
            errorGrid.Children.Add(errorMarker);

            var errorLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10),
                BackgroundColor = Color.White
            };
            errorLabel.SetBinding(Label.TextProperty, new Binding("ErrorMsgRapport"));
            Grid.SetRow(errorLabel, 0);
            Grid.SetColumn(errorLabel, 1);
            errorLabel.Triggers.Add(CreateHideWhenNoErrorTrigger());
            errorGrid.Children.Add(errorLabel);

            ButtonPicker.Children.Add(errorGrid);

            TroconListView.Header = ButtonPicker;
            TroconListView.ItemTemplate = new DataTemplate(LoadTronconItem);

            myRefreshTrocon.Content = TroconListView;
            MyStack.Children.Add(myRefreshTrocon);
            Content = MyStack;
        }

        /// <summary>
        /// Each icon is a transparent overlay placed in the same grid cell as a coloured button; it
        /// has no command and lets taps through to the button underneath.
        /// </summary>
        private static Button CreateIconButton(string glyph)
        {
            // The icon is 45 wide and start-aligned, so it sits at the left edge of the button
            // sharing its grid cell.
            return new Button
            {
                BackgroundColor = Color.Transparent,
                InputTransparent = true,
                HeightRequest = 55,
                WidthRequest = 45,
                Padding = new Thickness(10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                CornerRadius = 15,
                ImageSource = CreateFontAwesomeSource(glyph, Color.White, 25)
            };
        }

        private static FontImageSource CreateFontAwesomeSource(string glyph, Color color, double size)
        {
            // On other platforms fontFamily stays null and FontImageSource keeps its default font.
            string fontFamily = null;
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
                fontFamily = "FontAwesome";

            return new FontImageSource
            {
                Glyph = glyph,
                Color = color,
                FontFamily = fontFamily,
                Size = size
            };
        }

        private static DataTrigger CreateHideWhenNoErrorTrigger()
        {
            // The bound Length is compared with the string "0", so the label hides only when
            // ErrorMsgRapport is an empty string.
            var trigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("ErrorMsgRapport.Length"),
                Value = "0"
            };
            // Each call builds a new trigger, and both the red marker and the message label get
            // one.
            trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            return trigger;
        }

        /// <summary>
        /// Reloads through the view model on every appearance and needs BindingContext to be a
        /// RapportViewModel; the reload runs before base.OnAppearing.
        /// </summary>
        protected override void OnAppearing()
        {
            ((RapportViewModel)BindingContext).LoadTroncons(Application.Current.MainPage.Width);

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }


        /// <summary>
        /// Each item view comes from ItemTemplateLoader, with this page passed as root.
        /// </summary>
        private object LoadTronconItem()
        {
            return new ItemTemplateLoader { root = this }.LoadDataTemplate();
        }
    }

}
