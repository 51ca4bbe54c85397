/*
 * Supplies a data template for a delete-style group row: a centered white icon label in a red
 * grid, inside a grid tinted with the group title color, wrapped in a semi-transparent GroupView.
 */
using Xamarin.Forms;

namespace Chinese.Parts.Dictionary
{
    public partial class DictionaryView : CustomContentView
    {
        private DataTemplate CreateDeleteGroupTemplate()
        {
            // The factory runs per realized item, so each group gets its own label and grids.
            return new DataTemplate(() =>
            {
                var deleteLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Text = "\uF2ED",
                    TextColor = Color.White,
                    FontFamily = (string)FindStaticResource("fontSolid")
                };
                // Dynamic resources follow theme changes; the font family is read once, when the
                // label is built.
                deleteLabel.SetDynamicResource(Label.FontSizeProperty, "largeFont");

                var deleteGrid = new Grid();
                deleteGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "redTextColor");
                deleteGrid.Children.Add(deleteLabel);

                var titleGrid = new Grid();
                titleGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");
                titleGrid.Children.Add(deleteGrid);

                return new GroupView
                {
                    Opacity = 0.8,
                    View = titleGrid
                };
            });
        }

        /// <summary>
        /// Searches this view's resources first, then the application's; a missing key yields null,
        /// leaving the default font.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
