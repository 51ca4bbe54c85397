/*
 * Builds, in code, a header template for the word details view. Each header is an outer grid that
 * takes its background from the bound item and holds an inner three-column grid with a bold
 * small-caps label showing the item's Character.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Newtonsoft.Json;
using SkiaSharp;


namespace Chinese.Parts.CharacterDrawing.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WordDetailsView : MainContentPage
    {
        /// <summary>
        /// A new DataTemplate is made on every read of this property, and its factory builds a
        /// fresh header for each item it is applied to.
        /// </summary>
        private DataTemplate CharacterHeaderTemplate => new DataTemplate(CreateCharacterHeader);

        private static object CreateCharacterHeader()
        {
            var characterLabel = new SmallCapsLabel
            {
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.TailTruncation,
                Margin = new Thickness(20, 0, 0, 0),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.End
            };
            characterLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "Character");
            // A dynamic resource lets the text colour follow later changes to the lightTextColor
            // resource without rebuilding the header.
            characterLabel.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "lightTextColor");
            Grid.SetColumn(characterLabel, 0);
            // Spanning all three columns gives the label the full row width rather than only the
            // auto-sized first column, so tail truncation happens at the grid's edge.
            Grid.SetColumnSpan(characterLabel, 3);

            var headerGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                VerticalOptions = LayoutOptions.End,
                IsClippedToBounds = true,
                Margin = new Thickness(0, 0, 0, 11),
                HeightRequest = 50.5,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition(),
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            headerGrid.Children.Add(characterLabel);

            var container = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                IsClippedToBounds = true,
                HeightRequest = 50.5
            };
            // The colour is bound from each item's ModalBackgroundColor, so headers can differ
            // from one another.
            container.SetBinding(VisualElement.BackgroundColorProperty, "ModalBackgroundColor");
            container.Children.Add(headerGrid);

            return container;
        }
    }
}
