/*
 * Builds the item template for a Syncfusion list view. Each item is a clipped two-row grid. The
 * first row holds a left-swipe frame whose content is a coloured grid with a centred glyph label.
 * The second row holds a bottom separator whose visibility follows the item's
 * IsBottomSeparatorVisible. Colours, corner radius and separator height come from dynamic
 * resources, so resource changes restyle items that already exist.
 */
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace Chinese.Parts.CharacterDrawing.Views
{
	public partial class DrawingListSelectionView : CustomContentView
	{
        private DataTemplate CreateDrawingItemTemplate()
        {
            // The factory lambda runs for each item view the list creates, so every item gets its
            // own controls and its own event subscription.
            return new DataTemplate(() =>
            {
                var itemGrid = new Grid
                {
                    IsClippedToBounds = true,
                    RowSpacing = 0
                };
                // Row 0 takes the remaining height, and row 1 sizes to the separator.
                itemGrid.RowDefinitions.Add(new RowDefinition());
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var swipeFrame = new CustomListViewItemFrame
                {
                    Margin = new Thickness(0),
                    Direction = Syncfusion.ListView.XForms.SwipeDirection.Left
                };
                swipeFrame.SetDynamicResource(PancakeView.CornerRadiusProperty, "groupCornerRadius");
                swipeFrame.IsClippedToBounds = true;
                // The handler is attached before the binding is set, so a context change raised by
                // the binding reaches it.
                swipeFrame.BindingContextChanged += Swipe_BindingContextChanged;
                swipeFrame.SetBinding(BindableObject.BindingContextProperty, ".");

                var titleGrid = new Grid();
                titleGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");

                var iconGrid = new Grid();
                iconGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "accentTextColor");

                // The view's own resources are searched first, then the application's. If neither
                // has the key, or the value is not a string, FontFamily ends up null.
                if (!Resources.TryGetValue("fontSolid", out var fontSolid) && Application.Current != null)
                    Application.Current.Resources.TryGetValue("fontSolid", out fontSolid);

                var iconLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Text = "\uF044",
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    TextColor = Color.White,
                    FontFamily = fontSolid as string
                };

                iconGrid.Children.Add(iconLabel);
                titleGrid.Children.Add(iconGrid);
                swipeFrame.Content = titleGrid;
                itemGrid.Children.Add(swipeFrame);

                var separator = new BoxView
                {
                    VerticalOptions = LayoutOptions.End
                };
                // Row 1 plus End alignment keeps the separator at the item's bottom edge.
                Grid.SetRow(separator, 1);
                separator.SetDynamicResource(VisualElement.HeightRequestProperty, "separatorHeight");
                separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
                separator.SetBinding(VisualElement.IsVisibleProperty, "IsBottomSeparatorVisible");
                itemGrid.Children.Add(separator);

                return itemGrid;
            });
        }
	}
}
