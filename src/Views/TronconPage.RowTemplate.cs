/*
 * Builds in code the layout for one entry of a trip list on TronconPage. The layout is a Grid of
 * three columns and two rows: the top row shows a summary whose labels are bound to properties of
 * the entry's BindingContext, and the bottom row holds a stop-duration block that hides itself
 * when the bound stop text is empty. ItemTemplateLoader must have its root field set to the owning
 * page before LoadDataTemplate runs, because the tap handler is read from that page while the tree
 * is built. Each call creates and returns a new tree, and the loader keeps no per-entry state.
 */
using Xamarin.Forms;

namespace BelriNo.Views {

    public partial class TronconPage : ContentPage {

        /// <summary>
        /// Builds the entry layout on request. Its only state is the page that receives taps, so
        /// one loader can serve any number of entries.
        /// </summary>
        private sealed class ItemTemplateLoader {

            /// <summary>
            /// Owning page, read only when the tap handler is attached. If it is null when
            /// LoadDataTemplate runs, that subscription throws a NullReferenceException.
            /// </summary>
            internal TronconPage root;

            /// <summary>
            /// Builds the whole control tree from scratch on each call, so no two entries share
            /// controls. The return type is object, but the value is always the root Grid.
            /// </summary>
            internal object LoadDataTemplate() {
                var template = new Grid();

                // A single tap anywhere on the Grid goes to the page's handler. Because the
                // recognizer sits on the root, taps on the stop block in the second row also reach
                // it.
                var tapGesture = new TapGestureRecognizer();
                tapGesture.NumberOfTapsRequired = 1;
                // The handler is bound to the page instance held in root, so every entry built by
                // this loader reports taps to that same page.
                tapGesture.Tapped += root.TapGestureRecognizer_TappedCarteRapport;
                template.GestureRecognizers.Add(tapGesture);

                // The first row is fixed at 180 units for the summary, and the second row takes
                // the remaining height for the stop block. The columns are a 10-unit colour bar, a
                // star content column and a 20-unit arrow column. For example, on a 360-unit-wide
                // row the content column gets 360 - 10 - 20 = 330 units.
                template.RowDefinitions.Add(new RowDefinition { Height = new GridLength(180) });
                template.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                template.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
                template.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                template.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });

                // Coloured marker on the left of the entry
                var marker = new Label();
                // This is an empty Label used only as a colour bar. It fills column 0 of the first
                // row, so the bar is 10 units wide and 180 units tall.
                marker.HorizontalOptions = LayoutOptions.FillAndExpand;
                marker.BackgroundColor = Color.FromRgb(0, 216, 113);
                Grid.SetRow(marker, 0);
                Grid.SetColumn(marker, 0);
                template.Children.Add(marker);

                // Arrow on the right of the entry
                var arrowLayout = new StackLayout();
                // End alignment pins the arrow to the right edge of its 20-unit column.
                arrowLayout.HorizontalOptions = LayoutOptions.End;
                Grid.SetRow(arrowLayout, 0);
                Grid.SetColumn(arrowLayout, 2);
                var arrowImage = new Image();
                arrowImage.VerticalOptions = LayoutOptions.CenterAndExpand;
                // The arrow is 30 units high, and CenterAndExpand centres it vertically within the
                // 180-unit summary row.
                arrowImage.HeightRequest = 30d;
                arrowImage.Source = ImageSource.FromFile("arrow_rigth_icon.png");
                arrowLayout.Children.Add(arrowImage);
                template.Children.Add(arrowLayout);

                // Main content
                var content = new StackLayout();
                // The left margin of 10 sits on top of the 10-unit bar column, so the text starts
                // 20 units from the entry's left edge.
                content.Margin = new Thickness(10, 0, 0, 0);
                Grid.SetRow(content, 0);
                Grid.SetColumn(content, 1);

                var headerLayout = new StackLayout();
                headerLayout.Orientation = StackOrientation.Horizontal;
                var driverLabel = new Label();
                driverLabel.HorizontalOptions = LayoutOptions.Center;
                // Binding paths are plain strings resolved at runtime against the entry object. If
                // the property is renamed or misspelt, the label stays empty and no compile error
                // is raised.
                driverLabel.SetBinding(Label.TextProperty, "conducteur");
                driverLabel.FontAttributes = FontAttributes.Bold;
                // The style is looked up as a dynamic resource, so it follows later changes to
                // ListItemTextStyle. FontSize and FontAttributes set directly on the label take
                // precedence over any values the style sets for them.
                driverLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                driverLabel.FontSize = 16;
                headerLayout.Children.Add(driverLabel);
                var tripCountLabel = new Label();
                // EndAndExpand takes the spare width of the horizontal header, pushing the trip
                // count to the right edge, across from the driver name.
                tripCountLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                tripCountLabel.SetBinding(Label.TextProperty, "Nb_trajets");
                tripCountLabel.FontAttributes = FontAttributes.Bold;
                tripCountLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                tripCountLabel.FontSize = 20;
                tripCountLabel.TextColor = Color.FromRgb(51, 136, 255);
                headerLayout.Children.Add(tripCountLabel);
                content.Children.Add(headerLayout);

                var distanceDurationLayout = new StackLayout();
                distanceDurationLayout.Orientation = StackOrientation.Horizontal;
                var distanceLayout = new StackLayout();
                distanceLayout.Orientation = StackOrientation.Horizontal;
                var distanceImage = new Image();
                distanceImage.Source = ImageSource.FromFile("distone.png");
                distanceLayout.Children.Add(distanceImage);
                // This label has no text and no binding; it sits between the distance icon and the
                // bound value.
                var distanceSpacerLabel = new Label();
                distanceSpacerLabel.LineBreakMode = LineBreakMode.NoWrap;
                distanceSpacerLabel.FontAttributes = FontAttributes.Bold;
                distanceSpacerLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                distanceSpacerLabel.FontSize = 16;
                distanceLayout.Children.Add(distanceSpacerLabel);
                var distanceLabel = new Label();
                // NbKms is shown as given, and the fixed km label after it supplies the unit.
                distanceLabel.SetBinding(Label.TextProperty, "NbKms");
                distanceLabel.LineBreakMode = LineBreakMode.NoWrap;
                distanceLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                distanceLabel.FontAttributes = FontAttributes.Bold;
                distanceLabel.FontSize = 14;
                distanceLayout.Children.Add(distanceLabel);
                var kmLabel = new Label();
                kmLabel.Text = "km";
                kmLabel.LineBreakMode = LineBreakMode.NoWrap;
                kmLabel.FontAttributes = FontAttributes.Bold;
                kmLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                kmLabel.FontSize = 14;
                distanceLayout.Children.Add(kmLabel);
                distanceDurationLayout.Children.Add(distanceLayout);
                var durationLabel = new Label();
                durationLabel.SetBinding(Label.TextProperty, "DureeHm");
                // EndAndExpand pushes the duration, and the m label added after it, to the right
                // of the distance group.
                durationLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                durationLabel.FontAttributes = FontAttributes.Bold;
                durationLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                durationLabel.FontSize = 14;
                distanceDurationLayout.Children.Add(durationLabel);
                var minuteLabel = new Label();
                minuteLabel.Text = "m";
                minuteLabel.LineBreakMode = LineBreakMode.NoWrap;
                minuteLabel.FontAttributes = FontAttributes.Bold;
                minuteLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                minuteLabel.FontSize = 14;
                // This trigger hides the m suffix when the length of DureeTrajetStr matches the
                // string "0", which is the case for an empty DureeTrajetStr. The text it follows
                // comes from DureeHm, so hiding the suffix depends on a different property from
                // the one displayed.
                var minuteTrigger = new DataTrigger(typeof(Label));
                minuteTrigger.Binding = new Binding("DureeTrajetStr.Length");
                minuteTrigger.Value = "0";
                minuteTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                minuteLabel.Triggers.Add(minuteTrigger);
                distanceDurationLayout.Children.Add(minuteLabel);
                content.Children.Add(distanceDurationLayout);

                // The start and end time and address lines each use a horizontal StackLayout with
                // one NoWrap label. Long text is cut off instead of wrapping, so the summary keeps
                // to its fixed 180-unit row.
                var startTimeLayout = new StackLayout();
                startTimeLayout.Orientation = StackOrientation.Horizontal;
                var startTimeLabel = new Label();
                startTimeLabel.SetBinding(Label.TextProperty, "HeureDebutStr");
                startTimeLabel.LineBreakMode = LineBreakMode.NoWrap;
                startTimeLabel.FontAttributes = FontAttributes.Bold;
                startTimeLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                startTimeLabel.FontSize = 16;
                startTimeLayout.Children.Add(startTimeLabel);
                content.Children.Add(startTimeLayout);

                var startAddressLayout = new StackLayout();
                startAddressLayout.Orientation = StackOrientation.Horizontal;
                var startAddressLabel = new Label();
                startAddressLabel.SetBinding(Label.TextProperty, "AdresseDepart");
                startAddressLabel.LineBreakMode = LineBreakMode.NoWrap;
                startAddressLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                startAddressLabel.FontSize = 13;
                startAddressLayout.Children.Add(startAddressLabel);
                content.Children.Add(startAddressLayout);

                var endTimeLayout = new StackLayout();
                endTimeLayout.Orientation = StackOrientation.Horizontal;
                var endTimeLabel = new Label();
                endTimeLabel.SetBinding(Label.TextProperty, "HeureFinStr");
                endTimeLabel.FontAttributes = FontAttributes.Bold;
                endTimeLabel.LineBreakMode = LineBreakMode.NoWrap;
                endTimeLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                endTimeLabel.FontSize = 16;
                endTimeLayout.Children.Add(endTimeLabel);
                content.Children.Add(endTimeLayout);

                var endAddressLayout = new StackLayout();
                endAddressLayout.Orientation = StackOrientation.Horizontal;
                var endAddressLabel = new Label();
                endAddressLabel.SetBinding(Label.TextProperty, "AdresseFinale");
                endAddressLabel.LineBreakMode = LineBreakMode.NoWrap;
                endAddressLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                endAddressLabel.FontSize = 13;
                endAddressLayout.Children.Add(endAddressLabel);
                content.Children.Add(endAddressLayout);

                var speedLayout = new StackLayout();
                speedLayout.Orientation = StackOrientation.Horizontal;
                var speedImage = new Image();
                speedImage.Source = ImageSource.FromFile("speed5.png");
                speedLayout.Children.Add(speedImage);
                var speedSpacerLabel = new Label();
                speedSpacerLabel.LineBreakMode = LineBreakMode.NoWrap;
                speedSpacerLabel.FontAttributes = FontAttributes.Bold;
                speedSpacerLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                speedSpacerLabel.FontSize = 13;
                speedLayout.Children.Add(speedSpacerLabel);
                var averageCaptionLabel = new Label();
                // The captions and units are fixed text with trailing spaces for separation. The
                // "km/h  - " label separates the average-speed group from the maximum-speed group
                // on the same line.
                averageCaptionLabel.Text = "Moy : ";
                averageCaptionLabel.LineBreakMode = LineBreakMode.NoWrap;
                averageCaptionLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                averageCaptionLabel.FontSize = 12;
                speedLayout.Children.Add(averageCaptionLabel);
                var averageSpeedLabel = new Label();
                averageSpeedLabel.SetBinding(Label.TextProperty, "VitesseMoyenne");
                averageSpeedLabel.LineBreakMode = LineBreakMode.NoWrap;
                averageSpeedLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                averageSpeedLabel.FontSize = 12;
                speedLayout.Children.Add(averageSpeedLabel);
                var averageUnitLabel = new Label();
                averageUnitLabel.Text = "km/h  - ";
                averageUnitLabel.LineBreakMode = LineBreakMode.NoWrap;
                averageUnitLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                averageUnitLabel.FontSize = 12;
                speedLayout.Children.Add(averageUnitLabel);
                var maxCaptionLabel = new Label();
                maxCaptionLabel.Text = "Max : ";
                maxCaptionLabel.LineBreakMode = LineBreakMode.NoWrap;
                maxCaptionLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                maxCaptionLabel.FontSize = 12;
                speedLayout.Children.Add(maxCaptionLabel);
                var maxSpeedLabel = new Label();
                maxSpeedLabel.SetBinding(Label.TextProperty, "VitesseMaxi");
                maxSpeedLabel.LineBreakMode = LineBreakMode.NoWrap;
                maxSpeedLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                maxSpeedLabel.FontSize = 12;
                speedLayout.Children.Add(maxSpeedLabel);
                var maxUnitLabel = new Label();
                maxUnitLabel.Text = "km/h";
                maxUnitLabel.LineBreakMode = LineBreakMode.NoWrap;
                maxUnitLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                maxUnitLabel.FontSize = 12;
                speedLayout.Children.Add(maxUnitLabel);
                content.Children.Add(speedLayout);

                template.Children.Add(content);

                // Stop marker, hidden when there is no stop duration
                var stopMarker = new StackLayout();
                stopMarker.HorizontalOptions = LayoutOptions.FillAndExpand;
                stopMarker.BackgroundColor = Color.Red;
                stopMarker.Margin = new Thickness(0, 10, 0, 10);
                Grid.SetRowSpan(stopMarker, 1);
                Grid.SetRow(stopMarker, 1);
                Grid.SetColumn(stopMarker, 0);
                var stopMarkerTrigger = new DataTrigger(typeof(StackLayout));
                // This trigger uses the same condition as the one on stopLayout, so the bar and
                // the details hide together when DureeArret is empty. If only one of the two
                // conditions is changed, the red bar and the stop text can be shown or hidden
                // separately.
                stopMarkerTrigger.Binding = new Binding("DureeArret.Length");
                stopMarkerTrigger.Value = "0";
                stopMarkerTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                stopMarker.Triggers.Add(stopMarkerTrigger);
                template.Children.Add(stopMarker);

                // Stop details, hidden when there is no stop duration
                var stopLayout = new StackLayout();
                stopLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
                stopLayout.Padding = new Thickness(10, 10, 10, 10);
                Grid.SetRowSpan(stopLayout, 1);
                Grid.SetRow(stopLayout, 1);
                Grid.SetColumn(stopLayout, 1);
                var stopLayoutTrigger = new DataTrigger(typeof(StackLayout));
                stopLayoutTrigger.Binding = new Binding("DureeArret.Length");
                stopLayoutTrigger.Value = "0";
                stopLayoutTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                stopLayout.Triggers.Add(stopLayoutTrigger);

                // This thin light bar marks the top of the stop block; an identical bar follows
                // the duration line as its bottom edge.
                var topSeparator = new BoxView();
                topSeparator.Margin = new Thickness(0, 0, 0, 0);
                topSeparator.HeightRequest = 3d;
                topSeparator.BackgroundColor = Color.FromRgb(236, 239, 241);
                Grid.SetColumnSpan(topSeparator, 2);
                topSeparator.VerticalOptions = LayoutOptions.End;
                stopLayout.Children.Add(topSeparator);

                var stopDurationLayout = new StackLayout();
                // CenterAndExpand centres the caption and the value as one pair within the details
                // column.
                stopDurationLayout.HorizontalOptions = LayoutOptions.CenterAndExpand;
                stopDurationLayout.Orientation = StackOrientation.Horizontal;
                var stopCaptionLabel = new Label();
                stopCaptionLabel.Text = "Durée arrêt : ";
                stopCaptionLabel.Padding = new Thickness(3, 3, 3, 3);
                stopCaptionLabel.LineBreakMode = LineBreakMode.NoWrap;
                stopCaptionLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                stopCaptionLabel.FontSize = 16;
                stopDurationLayout.Children.Add(stopCaptionLabel);
                var stopDurationLabel = new Label();
                // DureeArret supplies both the displayed stop duration and, through its Length,
                // the hide condition. Any non-empty value therefore shows the block, and an empty
                // one hides the bar and the details.
                stopDurationLabel.SetBinding(Label.TextProperty, "DureeArret");
                stopDurationLabel.Padding = new Thickness(3, 3, 3, 3);
                stopDurationLabel.LineBreakMode = LineBreakMode.NoWrap;
                stopDurationLabel.FontAttributes = FontAttributes.Bold;
                stopDurationLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                stopDurationLabel.FontSize = 16;
                stopDurationLayout.Children.Add(stopDurationLabel);
                stopLayout.Children.Add(stopDurationLayout);

                var bottomSeparator = new BoxView();
                bottomSeparator.Margin = new Thickness(0, 0, 0, 0);
                bottomSeparator.HeightRequest = 3d;
                bottomSeparator.BackgroundColor = Color.FromRgb(236, 239, 241);
                Grid.SetColumnSpan(bottomSeparator, 2);
                bottomSeparator.VerticalOptions = LayoutOptions.End;
                stopLayout.Children.Add(bottomSeparator);

                template.Children.Add(stopLayout);

                // The returned Grid carries the tap recognizer and every binding. Bound values
                // appear only after an entry object is set as its BindingContext; until then the
                // bound labels stay empty and both stop triggers stay inactive.
                return template;
            }
        }
    }
}
