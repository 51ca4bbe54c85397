/*
 * Builds the list template for one example entry, showing the bound item's Chinese text, pinyin
 * and English as three stacked labels. CreateEntryTemplate places a fresh grid from
 * CreateEntryGrid in a platform-specific container. On iOS that container is a rounded, clipped
 * card. On Android it is a flat row with a bottom separator and tablet-only side separators.
 * Colors, fonts and the corner radius come from dynamic resources, so they follow resource changes
 * at run time, while the text is bound once from the item.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;










namespace Chinese.Parts.Reference
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExampleView : CustomContentView
    {
        private static DataTemplate CreateEntryTemplate()
        {
            // The factory lambda runs each time the template creates content, so each cell gets
            // its own view tree rather than sharing one.
            return new DataTemplate(() =>
            {
                var root = new Grid();
                root.SetDynamicResource(VisualElement.BackgroundColorProperty, "backgroundColor");

                // iOS: rounded card around the entry
                var iosFrame = new CustomListViewItemFrame
                {
                    IsClippedToBounds = true,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0, 0, 0, 8)
                };
                // The frame takes PancakeView's corner radius property, and IsClippedToBounds
                // trims the content to those rounded corners.
                iosFrame.SetDynamicResource(Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, "groupCornerRadius");

                var iosGrid = new Grid
                {
                    RowSpacing = 0,
                    IsClippedToBounds = true
                };
                iosGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
                iosGrid.RowDefinitions.Add(new RowDefinition());
                iosGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // No row is set, so the entry grid lands in the first, star-sized row. Each
                // platform branch builds its own instance because a view can have only one parent.
                iosGrid.Children.Add(CreateEntryGrid());
                iosFrame.Content = iosGrid;

                // Android: flat row with separators
                var androidGrid = new Grid
                {
                    RowSpacing = 0,
                    IsClippedToBounds = true
                };
                androidGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
                androidGrid.RowDefinitions.Add(new RowDefinition());
                androidGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                androidGrid.Children.Add(CreateEntryGrid());
                // The separator is also in row 0 and aligned to the end, so it overlays the bottom
                // edge of the entry.
                androidGrid.Children.Add(new SeparatorView { VerticalOptions = LayoutOptions.End });

                var leftSeparator = new VerticalSeparatorView { HorizontalOptions = LayoutOptions.Start };
                Grid.SetRow(leftSeparator, 0);
                // The binding resolves against the item's binding context, so the side separators
                // appear only when that item's IsTablet is true.
                leftSeparator.SetBinding(VisualElement.IsVisibleProperty, "IsTablet");
                androidGrid.Children.Add(leftSeparator);

                var rightSeparator = new VerticalSeparatorView { HorizontalOptions = LayoutOptions.End };
                Grid.SetRow(rightSeparator, 0);
                rightSeparator.SetBinding(VisualElement.IsVisibleProperty, "IsTablet");
                androidGrid.Children.Add(rightSeparator);

                var platformItem = new OnPlatform<View>();
                platformItem.Platforms.Add(new On { Platform = new List<string> { Device.iOS }, Value = iosFrame });
                platformItem.Platforms.Add(new On { Platform = new List<string> { Device.Android }, Value = androidGrid });
                // OnPlatform converts implicitly to the View registered for the running platform,
                // so only one of the two trees built above is attached.
                root.Children.Add(platformItem);

                return root;
            });
        }

        private static Grid CreateEntryGrid()
        {
            var grid = new Grid
            {
                RowSpacing = 0,
                IsClippedToBounds = true,
                Margin = new Thickness(0)
            };
            // Row 0 sizes to the title label, and rows 1 and 2 split the remaining height evenly.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition());

            // Sitting in row 0 behind the Chinese label, this gives the whole title row its own
            // background color.
            var titleBackground = new BoxView();
            Grid.SetRow(titleBackground, 0);
            titleBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");
            grid.Children.Add(titleBackground);

            var chineseLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                Margin = new Thickness(7, 7, 7, 2),
                LineBreakMode = LineBreakMode.WordWrap,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(chineseLabel, 0);
            // OneTime reads CHINESE once when the binding context is set, so later changes on the
            // item are not shown.
            chineseLabel.SetBinding(Label.TextProperty, new Binding("CHINESE", BindingMode.OneTime));
            chineseLabel.SetDynamicResource(Label.TextColorProperty, "accentTextColor");
            chineseLabel.SetDynamicResource(Label.FontFamilyProperty, "chineseFont");
            grid.Children.Add(chineseLabel);

            // Margins are 7 on the outer edges and 2 between labels, so the stack gets 7 at top
            // and bottom and 4 between neighbouring labels.
            var pinyinLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                Margin = new Thickness(7, 2, 7, 2),
                LineBreakMode = LineBreakMode.WordWrap
            };
            Grid.SetRow(pinyinLabel, 1);
            // Binding to FormattedText rather than Text means PINYIN is consumed as formatted
            // spans. ENGLISH below is bound the same way.
            pinyinLabel.SetBinding(Label.FormattedTextProperty, new Binding("PINYIN", BindingMode.OneTime));
            pinyinLabel.SetDynamicResource(Label.TextColorProperty, "defaultTextColor");
            grid.Children.Add(pinyinLabel);

            var englishLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                Margin = new Thickness(7, 2, 7, 7),
                LineBreakMode = LineBreakMode.WordWrap
            };
            Grid.SetRow(englishLabel, 2);
            englishLabel.SetBinding(Label.FormattedTextProperty, new Binding("ENGLISH", BindingMode.OneTime));
            englishLabel.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
            grid.Children.Add(englishLabel);

            return grid;
        }
    }
}
