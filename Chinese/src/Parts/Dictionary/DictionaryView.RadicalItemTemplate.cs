/*
 * Builds the item view for one radical in the dictionary's radical list: a grid whose cell shows
 * the bound radical character plus a small orange icon, visible only when the item's NotInDatabase
 * is true. On iOS the cell is wrapped in a rounded frame with a 2-unit margin, while on Android it
 * goes straight into the root. Other platforms get an empty root grid. All bindings resolve
 * against the item's binding context.
 */
using Xamarin.Forms;

using Chinese;

namespace Chinese.Parts.Dictionary
{
    public partial class DictionaryView : CustomContentView
    {
        private View CreateRadicalItemView()
        {
            var root = new Grid();
            root.SetDynamicResource(VisualElement.BackgroundColorProperty, "modalBackgroundColor");

            // Only iOS and Android add children, so any other runtime platform returns a bare,
            // colored grid.
            if (Device.RuntimePlatform == Device.iOS)
            {
                var cell = new Grid { IsClippedToBounds = true };
                cell.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");
                cell.Children.Add(CreateRadicalLabel());
                cell.Children.Add(CreateNotInDatabaseIcon());

                var content = new Grid { RowSpacing = 0, IsClippedToBounds = true };
                content.Children.Add(cell);

                var frame = new CustomListViewItemFrame
                {
                    Padding = new Thickness(0),
                    Margin = new Thickness(2),
                    Content = content
                };
                // The corner radius comes from the "cornerRadius" dynamic resource, so it follows
                // later changes to that resource.
                frame.SetDynamicResource(Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, "cornerRadius");

                root.Children.Add(frame);
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                var cell = new Grid { IsClippedToBounds = true };
                cell.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");
                cell.Children.Add(CreateRadicalLabel());
                cell.Children.Add(CreateNotInDatabaseIcon());

                root.Children.Add(cell);
            }

            return root;
        }

        private Xamarin.Forms.Label CreateRadicalLabel()
        {
            var label = new Xamarin.Forms.Label
            {
                Margin = new Thickness(5),
                LineBreakMode = LineBreakMode.NoWrap,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            // OneTime reads RADICAL once when the binding context is set, so later changes to it
            // are not shown, unlike the color binding below.
            label.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding("RADICAL", BindingMode.OneTime));
            label.SetBinding(Xamarin.Forms.Label.TextColorProperty, "CharacterTraditionalColor");
            label.SetDynamicResource(Xamarin.Forms.Label.FontSizeProperty, "xlargeFont");
            return label;
        }

        private Xamarin.Forms.Label CreateNotInDatabaseIcon()
        {
            var icon = new Xamarin.Forms.Label
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(7),
                Text = "\uF12A",
                TextColor = Color.DarkOrange,
                FontFamily = GetResourceString("fontSolid"),
                Opacity = 0.5
            };
            icon.SetDynamicResource(Xamarin.Forms.Label.FontSizeProperty, "extramicroFont");
            icon.SetBinding(VisualElement.IsVisibleProperty, "NotInDatabase");
            return icon;
        }

        private string GetResourceString(string key)
        {
            // The view's own resources win over the application's; a value that is not a string
            // yields null.
            if (Resources.TryGetValue(key, out object value)
                || (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)))
            {
                return value as string;
            }
            return null;
        }
    }
}
