/*
 * Builds the visual tree for one character cell of the dictionary view, choosing a layout by
 * runtime platform. The result is always an outer Grid whose background comes from a
 * platform-specific static resource. On iOS the character label sits inside a rounded, clipped
 * frame; on Android the label is added directly; on other platforms the grid stays empty. Label
 * text is bound once to the item's CHARACTER value, while colours and font size follow dynamic
 * resources.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using SkiaSharp;
using Xamarin.Forms.Xaml;
using Chinese.Parts.Classes;

namespace Chinese.Parts.Dictionary
{
    public partial class DictionaryView : CustomContentView
    {
        private object LoadCharacterItemTemplate()
        {
            var container = new Grid();

            // Stays null on platforms other than iOS and Android. The pattern check below then
            // leaves the grid's default background, as it does for any resource value that is not
            // a Color.
            object background = null;
            if (Device.RuntimePlatform == Device.iOS)
                background = FindStaticResource("modalBackgroundColor");
            else if (Device.RuntimePlatform == Device.Android)
                background = FindStaticResource("backgroundColor");
            if (background is Color backgroundColor)
                container.BackgroundColor = backgroundColor;

            View content;
            if (Device.RuntimePlatform == Device.iOS)
            {
                var characterLabel = new Label
                {
                    Margin = new Thickness(5),
                    LineBreakMode = LineBreakMode.NoWrap,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                // OneTime reads CHARACTER only when the binding context is applied, so later
                // changes to that value do not refresh the label.
                characterLabel.SetBinding(Label.TextProperty, new Binding("CHARACTER", BindingMode.OneTime));
                characterLabel.SetDynamicResource(Label.TextColorProperty, "accentTextColor");
                characterLabel.SetDynamicResource(Label.FontSizeProperty, "xlargeFont");

                var itemGrid = new Grid
                {
                    IsClippedToBounds = true
                };
                itemGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
                itemGrid.Children.Add(characterLabel);

                var outerGrid = new Grid
                {
                    RowSpacing = 0,
                    IsClippedToBounds = true
                };
                outerGrid.Children.Add(itemGrid);

                var frame = new CustomListViewItemFrame();
                // The corner radius tracks the "cornerRadius" resource. Clipping with zero padding
                // keeps the inner grids' background inside the rounded corners.
                frame.SetDynamicResource(Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, "cornerRadius");
                frame.IsClippedToBounds = true;
                frame.Padding = new Thickness(0);
                frame.Margin = new Thickness(2);
                frame.Content = outerGrid;

                content = frame;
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
                characterLabel.SetDynamicResource(Label.FontSizeProperty, "xlargeFont");

                // Android uses the bare label with no frame, so its only background is the
                // container's.
                content = characterLabel;
            }
            else
            {
                content = null;
            }

            // Skipping null content means other platforms get an empty grid rather than a null
            // child.
            if (content != null)
                container.Children.Add(content);

            return container;
        }
    }
}
