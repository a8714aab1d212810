/*
 * Builds the page's layout in code: a list whose header holds date and vehicle buttons over hidden
 * pickers, plus an error row that hides when its bound message is empty.
 */
using System;
using Xamarin.Forms;
using iOSSpecific = Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace BelriNo.Views
{
    public partial class RapportJPage : ContentPage
    {
        private StackLayout MyStackRj;
        private CollectionView RjListView;
        private StackLayout ButtonPickerRj;
        private StackLayout PickerDateWith2;
        private StackLayout PickerDateOne1;
        private CustomDatePicker PickerDateOne2;
        private StackLayout PickerDateTwo1;
        private CustomDatePicker PickerDateTwo2;
        private Picker PickerRapportJ;

        /// <summary>
        /// Registers every field under its own name in the page's name scope, so lookups by name
        /// find these built elements.
        /// </summary>
        private void InitializeComponent()
        {
            var buttonColor = Color.FromHex("#2196F3");
            var minimumDate = new DateTime(2020, 1, 1);
            string iconFont = Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android
                ? "FontAwesome"
                : null;

            Button CreateIconButton(string glyph)
            {
                return new Button
                {
                    BackgroundColor = Color.Transparent,
                    InputTransparent = true,
                    HeightRequest = 55.0,
                    WidthRequest = 45.0,
                    Padding = new Thickness(10.0, 0.0, 0.0, 0.0),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    CornerRadius = 15,
                    ImageSource = new FontImageSource
                    {
                        Glyph = glyph,
                        Color = Color.White,
                        FontFamily = iconFont,
                        Size = 25.0
                    }
                };
            }

            DataTrigger CreateHideWhenNoErrorTrigger()
            {
                return new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("ErrorMsgRapport.Length"),
                    Value = "0",
                    Setters =
                    {
                        new Setter { Property = VisualElement.IsVisibleProperty, Value = false }
                    }
                };
            }

            MyStackRj = new StackLayout();
            RjListView = new CollectionView();
            ButtonPickerRj = new StackLayout();
            PickerDateWith2 = new StackLayout();
            PickerDateOne1 = new StackLayout();
            PickerDateOne2 = new CustomDatePicker();
            PickerDateTwo1 = new StackLayout();
            PickerDateTwo2 = new CustomDatePicker();
            PickerRapportJ = new Picker();

            var nameScope = Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);

            void RegisterName(string name, Element element)
            {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null)
                    element.StyleId = name;
            }

            RegisterName("MyStackRj", MyStackRj);
            RegisterName("RjListView", RjListView);
            RegisterName("ButtonPickerRj", ButtonPickerRj);
            RegisterName("PickerDateWith2", PickerDateWith2);
            RegisterName("PickerDateOne1", PickerDateOne1);
            RegisterName("PickerDateOne2", PickerDateOne2);
            RegisterName("PickerDateTwo1", PickerDateTwo1);
            RegisterName("PickerDateTwo2", PickerDateTwo2);
            RegisterName("PickerRapportJ", PickerRapportJ);

            BackgroundColor = Color.FromHex("#95FFFFFF");

            MyStackRj.VerticalOptions = LayoutOptions.FillAndExpand;

            RjListView.VerticalOptions = LayoutOptions.FillAndExpand;
            RjListView.BackgroundColor = Color.White;
            RjListView.SetBinding(ItemsView.ItemsSourceProperty, "RapportJListe");

            ButtonPickerRj.BackgroundColor = Color.White;
            ButtonPickerRj.Padding = new Thickness(10.0);

            PickerDateWith2.Orientation = StackOrientation.Horizontal;
            PickerDateWith2.HorizontalOptions = LayoutOptions.Center;

            // Start date
            PickerDateOne1.Orientation = StackOrientation.Horizontal;

            PickerDateOne2.HorizontalOptions = LayoutOptions.End;
            PickerDateOne2.MinimumDate = minimumDate;
            PickerDateOne2.SetBinding(DatePicker.DateProperty, "PickerDateStart", BindingMode.TwoWay);
            PickerDateOne2.Format = "dd/MM/yy";
            PickerDateOne2.IsVisible = false;
            PickerDateOne2.DateSelected += OnDateSelected;
            PickerDateOne2.SetValue(iOSSpecific.Picker.UpdateModeProperty, iOSSpecific.UpdateMode.WhenFinished);
            PickerDateOne2.HeightRequest = 20.0;
            PickerDateOne1.Children.Add(PickerDateOne2);

            var startDateGrid = new Grid { HorizontalOptions = LayoutOptions.Start };
            var startDateButton = new Button
            {
                BackgroundColor = buttonColor,
                TextColor = Color.White,
                HeightRequest = 55.0,
                WidthRequest = 500.0,
                Padding = new Thickness(10.0, 0.0, 0.0, 0.0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 15
            };
            startDateButton.SetBinding(Button.TextProperty, "DateStart", stringFormat: "{0:dd/MM/yyyy}");
            startDateButton.SetBinding(Button.CommandProperty, "LoadPickerDateStartCommand");
            startDateGrid.Children.Add(startDateButton);
            startDateGrid.Children.Add(CreateIconButton("\uF272"));
            PickerDateOne1.Children.Add(startDateGrid);
            PickerDateWith2.Children.Add(PickerDateOne1);

            // End date
            PickerDateTwo1.Orientation = StackOrientation.Horizontal;
            PickerDateTwo1.HorizontalOptions = LayoutOptions.End;

            PickerDateTwo2.HorizontalOptions = LayoutOptions.FillAndExpand;
            PickerDateTwo2.MinimumDate = minimumDate;
            PickerDateTwo2.SetBinding(DatePicker.DateProperty, "PickerDateTwo2.Date", BindingMode.TwoWay);
            PickerDateTwo2.DateSelected += OnDateSelected2;
            PickerDateTwo2.Format = "dd/MM/yy";
            PickerDateTwo2.IsVisible = false;
            PickerDateTwo2.SetValue(iOSSpecific.Picker.UpdateModeProperty, iOSSpecific.UpdateMode.WhenFinished);
            PickerDateTwo2.HeightRequest = 80.0;
            PickerDateTwo1.Children.Add(PickerDateTwo2);

            var endDateGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
            var endDateButton = new Button
            {
                BackgroundColor = buttonColor,
                TextColor = Color.White,
                HeightRequest = 55.0,
                WidthRequest = 500.0,
                Padding = new Thickness(10.0, 0.0, 0.0, 0.0),
                HorizontalOptions = LayoutOptions.Start,
                CornerRadius = 15
            };
            endDateButton.SetBinding(Button.TextProperty, "DateEnd", stringFormat: "{0:dd/MM/yyyy}");
            endDateButton.SetBinding(Button.CommandProperty, "LoadPickerDateEndCommand");
            endDateGrid.Children.Add(endDateButton);
            endDateGrid.Children.Add(CreateIconButton("\uF271"));
            PickerDateTwo1.Children.Add(endDateGrid);
            PickerDateWith2.Children.Add(PickerDateTwo1);

            ButtonPickerRj.Children.Add(PickerDateWith2);

            // Vehicle
            var vehicleStack = new StackLayout { Orientation = StackOrientation.Horizontal };

            PickerRapportJ.HorizontalOptions = LayoutOptions.FillAndExpand;
            PickerRapportJ.ItemDisplayBinding = new Binding("MarqueModeleImmatriculation");
            PickerRapportJ.SetBinding(Picker.ItemsSourceProperty, "SauvegardeVehicules");
            PickerRapportJ.SelectedIndexChanged += OnVehiculesSelected;
            PickerRapportJ.SetBinding(Picker.SelectedIndexProperty, "CurrentSelectedIndex");
            PickerRapportJ.IsVisible = false;
            PickerRapportJ.SetValue(iOSSpecific.Picker.UpdateModeProperty, iOSSpecific.UpdateMode.WhenFinished);
            PickerRapportJ.HeightRequest = 60.0;
            vehicleStack.Children.Add(PickerRapportJ);

            var vehicleGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
            var vehicleButton = new Button
            {
                BackgroundColor = buttonColor,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 80.0,
                CornerRadius = 15
            };
            vehicleButton.SetBinding(Button.TextProperty, "MarqueModeleImmatriculationPicker");
            vehicleButton.SetBinding(Button.CommandProperty, "LoadPickerRapportJCommand");
            vehicleGrid.Children.Add(vehicleButton);
            vehicleGrid.Children.Add(CreateIconButton("\uF1B9"));
            vehicleStack.Children.Add(vehicleGrid);

            ButtonPickerRj.Children.Add(vehicleStack);

            // Error message
            var errorGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(10) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };

            var errorLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10.0),
                BackgroundColor = Color.White
            };
            errorLabel.SetBinding(Label.TextProperty, "ErrorMsgRapport");
            Grid.SetRow(errorLabel, 0);
            Grid.SetColumn(errorLabel, 1);
            errorLabel.Triggers.Add(CreateHideWhenNoErrorTrigger());
            errorGrid.Children.Add(errorLabel);

            var errorMarker = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Red
            };
            Grid.SetRow(errorMarker, 0);
            Grid.SetColumn(errorMarker, 0);
            errorMarker.Triggers.Add(CreateHideWhenNoErrorTrigger());
            errorGrid.Children.Add(errorMarker);

            var errorLabelOverlay = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10.0),
                BackgroundColor = Color.White
            };
            errorLabelOverlay.SetBinding(Label.TextProperty, "ErrorMsgRapport");
            Grid.SetRow(errorLabelOverlay, 0);
            Grid.SetColumn(errorLabelOverlay, 1);
            errorLabelOverlay.Triggers.Add(CreateHideWhenNoErrorTrigger());
            errorGrid.Children.Add(errorLabelOverlay);

            ButtonPickerRj.Children.Add(errorGrid);

            RjListView.Header = ButtonPickerRj;

            RjListView.ItemTemplate = new DataTemplate(new ItemTemplateLoader { root = this }.LoadDataTemplate);

            MyStackRj.Children.Add(RjListView);
            Content = MyStackRj;
        }
    }
}
