/*
 * Builds a list template in which each item is a grid holding an add-favorite button and a
 * remove-favorite button, placed over each other in one cell. Both buttons take their text and
 * visibility from the list view's binding context rather than from the item. Their clicks go to
 * handlers on this partial view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing.Views
{
    public partial class DrawingListSelectionView : CustomContentView
    {
        private DataTemplate CreateFavoriteButtonsTemplate()
        {
            // The factory runs for each item the list creates, so every instance gets its own
            // buttons and its own handler subscriptions.
            return new DataTemplate(() =>
            {
                // Clipping is turned off, so the buttons may draw past the grid's edges.
                var grid = new Grid
                {
                    IsClippedToBounds = false
                };

                var buttonAddFavorite = new Button
                {
                    StyleId = "ButtonAddFavorite",
                    ImageSource = "favorite",
                    Margin = new Thickness(20, 20, 20, 0)
                };
                // The source is listViewLists, so the path reads the list view's BindingContext.
                // Every row therefore shows the same label and visibility, not values from its own
                // item.
                buttonAddFavorite.SetBinding(Button.TextProperty, new Binding("BindingContext.Label1", source: listViewLists));
                buttonAddFavorite.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.Button2Visible", source: listViewLists));
                buttonAddFavorite.Clicked += ButtonAddFavorite_OnClicked;
                // These dynamic resources resolve again whenever the named resource entries
                // change.
                buttonAddFavorite.SetDynamicResource(Button.TextColorProperty, "pinkTextColor");
                buttonAddFavorite.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
                buttonAddFavorite.SetDynamicResource(VisualElement.StyleProperty, "CustomButton");
                buttonAddFavorite.FontAttributes = FontAttributes.Bold;
                grid.Children.Add(buttonAddFavorite);

                // No row or column is set, so this button shares cell zero with the add button.
                // Button3Visible decides whether it shows over that cell.
                var buttonRemoveFavorite = new Button
                {
                    StyleId = "ButtonRemoveFavorite",
                    ImageSource = "notfavorite",
                    Margin = new Thickness(20, 20, 20, 0)
                };
                buttonRemoveFavorite.SetBinding(Button.TextProperty, new Binding("BindingContext.Label2", source: listViewLists));
                buttonRemoveFavorite.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.Button3Visible", source: listViewLists));
                buttonRemoveFavorite.Clicked += ButtonRemoveFavorite_OnClicked;
                buttonRemoveFavorite.SetDynamicResource(Button.TextColorProperty, "pinkTextColor");
                buttonRemoveFavorite.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
                buttonRemoveFavorite.SetDynamicResource(VisualElement.StyleProperty, "CustomButton");
                buttonRemoveFavorite.FontAttributes = FontAttributes.Bold;
                grid.Children.Add(buttonRemoveFavorite);

                return grid;
            });
        }
    }
}
