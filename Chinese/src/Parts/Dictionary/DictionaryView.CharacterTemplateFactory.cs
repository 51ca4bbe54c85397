/*
 * Builds the data template for single-character dictionary items. A lookup helper reads resources
 * once, from the view and then from the application. The template builds a fresh visual tree for
 * each item, showing the item's "CHARACTER" value. On iOS the label sits in clipped grids inside a
 * rounded frame; on Android it is a bare label in the root grid.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin;

namespace Chinese.Parts.Dictionary
{
    public partial class DictionaryView : CustomContentView
    {
        /// <summary>
        /// Checks the view's own resources first, so a key defined there hides the application-wide
        /// one. Returns null when neither has the key or there is no current application.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        private DataTemplate CreateCharacterItemTemplate()
        {
            // The factory delegate runs once for each item the template creates, so no view
            // instance is shared between items.
            return new DataTemplate(() =>
            {
                var rootGrid = new Grid();
                // The background is read once through the lookup helper and does not follow later
                // resource changes. On platforms other than iOS and Android it stays unset.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    if (FindStaticResource("modalBackgroundColor") is Color modalBackgroundColor)
                        rootGrid.BackgroundColor = modalBackgroundColor;
                }
                else if (Device.RuntimePlatform == Device.Android)
                {
                    if (FindStaticResource("backgroundColor") is Color backgroundColor)
                        rootGrid.BackgroundColor = backgroundColor;
                }

                View itemView = null;
                if (Device.RuntimePlatform == Device.iOS)
                {
                    var characterLabel = new Label
                    {
                        Margin = new Thickness(5),
                        LineBreakMode = LineBreakMode.NoWrap,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center
                    };
                    // OneTime reads CHARACTER once, when the binding context is first set.
                    characterLabel.SetBinding(Label.TextProperty, new Binding("CHARACTER", BindingMode.OneTime));
                    characterLabel.SetDynamicResource(Label.TextColorProperty, "accentTextColor");
                    characterLabel.SetDynamicResource(Label.FontSizeProperty, "xxlargeFont");

                    var innerGrid = new Grid
                    {
                        IsClippedToBounds = true
                    };
                    innerGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
                    innerGrid.Children.Add(characterLabel);

                    var contentGrid = new Grid
                    {
                        RowSpacing = 0,
                        IsClippedToBounds = true
                    };
                    contentGrid.Children.Add(innerGrid);

                    var frame = new CustomListViewItemFrame();
                    // Corner radius follows the "cornerRadius" resource. Clipping with zero
                    // padding keeps the inner grids inside the rounded outline, and the 2-unit
                    // margin leaves a gap between neighbouring items.
                    frame.SetDynamicResource(Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, "cornerRadius");
                    frame.SetValue(Layout.IsClippedToBoundsProperty, true);
                    frame.SetValue(Layout.PaddingProperty, new Thickness(0));
                    frame.SetValue(View.MarginProperty, new Thickness(2));
                    frame.SetValue(ContentView.ContentProperty, contentGrid);

                    itemView = frame;
                }
                else if (Device.RuntimePlatform == Device.Android)
                {
                    var characterLabel = new Label
                    {
                        Margin = new Thickness(5),
                        LineBreakMode = LineBreakMode.NoWrap,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center
                    };
                    characterLabel.SetBinding(Label.TextProperty, new Binding("CHARACTER", BindingMode.OneTime));
                    characterLabel.SetDynamicResource(Label.TextColorProperty, "accentTextColor");
                    // Android uses a smaller font resource than iOS and no frame.
                    characterLabel.SetDynamicResource(Label.FontSizeProperty, "xlargeFont");

                    itemView = characterLabel;
                }

                // On other platforms itemView stays null, so the item is an empty grid.
                if (itemView != null)
                    rootGrid.Children.Add(itemView);

                return rootGrid;
            });
        }
    }
}
