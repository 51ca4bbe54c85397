/*
 * Builds, in code, the view tree for a "show more" tile used as a data template. An outer grid
 * takes its background from the bound item and hands taps to the page's character tap handler.
 * Inside it, a themed frame and inner grid hold one bold, centered label bound to the item's
 * message. The root field must be set before LoadDataTemplate runs, because subscribing the tap
 * handler reads it.
 */
using Xamarin.Forms;
using Chinese.Parts.Classes;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace Chinese.Parts.CharacterDrawing.Views
{
    public partial class WordDetailsView : MainContentPage
    {
        private sealed partial class ShowMoreTemplateLoader
        {
            // The page whose handlers the tile uses
            internal WordDetailsView root;

            /// <summary>
            /// Each call builds a fresh tree with its own tap recognizer, so tiles never share
            /// views or handlers.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var outerGrid = new Grid
                {
                    RowSpacing = 0d,
                    ColumnSpacing = 0d,
                    Padding = new Thickness(0d),
                    Margin = new Thickness(2d, 4d, 2d, 8d),
                    IsClippedToBounds = true
                };
                // A binding, not a resource, so the color follows the item's ModalBackgroundColor
                // and can differ per tile.
                outerGrid.SetBinding(VisualElement.BackgroundColorProperty, "ModalBackgroundColor");

                var tapGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // The page handler receives this outer grid as sender, wherever inside the tile
                // the tap lands.
                tapGestureRecognizer.Tapped += root.CharacterTapGestureRecognizer_OnTapped;
                outerGrid.GestureRecognizers.Add(tapGestureRecognizer);

                var frame = new Frame
                {
                    HasShadow = false,
                    BorderColor = Color.Transparent,
                    Padding = new Thickness(0d),
                    IsClippedToBounds = true
                };
                // Dynamic resources update the tile when the resource dictionary changes, such as
                // on a theme switch.
                frame.SetDynamicResource(Frame.CornerRadiusProperty, "groupCornerRadius");
                frame.SetDynamicResource(View.MarginProperty, "groupInnerMargin");
                frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");

                var innerGrid = new Grid
                {
                    RowSpacing = 0d,
                    ColumnSpacing = 0d,
                    VerticalOptions = LayoutOptions.Center,
                    IsClippedToBounds = true,
                    Margin = new Thickness(0d, 0d, 0d, 0d)
                };
                innerGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");

                var showMoreLabel = new Label();
                Grid.SetColumn(showMoreLabel, 0);
                showMoreLabel.SetBinding(Label.TextProperty, "ShowMoreMessage");
                showMoreLabel.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
                showMoreLabel.FontAttributes = FontAttributes.Bold;
                showMoreLabel.SetDynamicResource(Label.TextColorProperty, "accentTextColor");
                // Long messages stay on one line and end in an ellipsis.
                showMoreLabel.LineBreakMode = LineBreakMode.TailTruncation;
                // The 20-unit top and bottom margins set the tile's height around the text.
                showMoreLabel.Margin = new Thickness(0d, 20d, 0d, 20d);
                showMoreLabel.HorizontalTextAlignment = TextAlignment.Center;
                showMoreLabel.VerticalOptions = LayoutOptions.Center;

                innerGrid.Children.Add(showMoreLabel);
                frame.Content = innerGrid;
                outerGrid.Children.Add(frame);
                return outerGrid;
            }
        }
    }
}
