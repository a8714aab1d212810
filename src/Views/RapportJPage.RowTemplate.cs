using Xamarin.Forms;

namespace BelriNo.Views {

    public partial class RapportJPage : ContentPage {

        private sealed class ItemTemplateLoader {

            internal RapportJPage root;

            /// <summary>
            /// Builds one day of the period report: a grid whose tap opens that day on the daily
            /// tab, with the day's figures bound to the RapportJ the list assigns to the cell.
            /// </summary>
            internal object LoadDataTemplate() {
                var template = new Grid();

                var tapGesture = new TapGestureRecognizer();
                tapGesture.NumberOfTapsRequired = 1;
                tapGesture.Tapped += root.TapGestureRecognizer_Tapped;
                template.GestureRecognizers.Add(tapGesture);

                template.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
                template.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var marker = new Label();
                marker.BackgroundColor = Color.FromRgb(0, 216, 113);
                Grid.SetColumn(marker, 0);
                template.Children.Add(marker);

                var content = new StackLayout();
                content.Padding = new Thickness(10);
                Grid.SetColumn(content, 1);
                content.Children.Add(Line(FontAttributes.Bold, "DateStr", " - ", "NbTrajets", " trajet(s)"));
                content.Children.Add(Line(FontAttributes.None, "NbKmsInt", " km  - ", "DureeTrajetReform", " de trajet"));
                content.Children.Add(Line(FontAttributes.None, "DureeArretReform", " d'arrêt"));
                content.Children.Add(Line(FontAttributes.None, "Moy : ", "VitesseMoyenneInt", " km/h  - Max : ", "VitesseMaxi", " km/h"));
                content.Children.Add(Line(FontAttributes.None, "AdresseDepart"));
                content.Children.Add(Line(FontAttributes.None, "AdresseFinale"));
                template.Children.Add(content);

                return template;
            }

            /// <summary>
            /// One line of labels: a part naming a RapportJ property is bound to it, any other
            /// part is shown as it is.
            /// </summary>
            static StackLayout Line(FontAttributes attributes, params string[] parts) {
                var line = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
                foreach (var part in parts) {
                    var label = new Label { FontAttributes = attributes, FontSize = 14, LineBreakMode = LineBreakMode.NoWrap };
                    if (typeof(BelriNo.Models.RapportJ).GetProperty(part) != null)
                        label.SetBinding(Label.TextProperty, part);
                    else
                        label.Text = part;
                    line.Children.Add(label);
                }
                return line;
            }
        }
    }
}
