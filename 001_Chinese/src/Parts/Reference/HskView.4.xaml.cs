using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Chinese.Parts.Classes;

namespace Chinese.Parts.Reference
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HskView : CustomContentView
    {
        public HskView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the item template in code: one Grid root that holds the platform-specific card
        /// chosen by OnPlatform. The iOS card is a clipped rounded frame, and the Android card is a
        /// flat grid with separators.
        /// </summary>
        private sealed class EntryTemplate
        {
            internal object LoadDataTemplate()
            {
                var root = new Grid();
                root.SetDynamicResource(VisualElement.BackgroundColorProperty, "backgroundColor");

                var iosFrame = new CustomListViewItemFrame
                {
                    IsClippedToBounds = true,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0, 0, 0, 8)
                };
                // The corner radius comes from a dynamic resource, so a theme change reshapes
                // existing cards. IsClippedToBounds keeps the child backgrounds inside the rounded
                // corners.
                iosFrame.SetDynamicResource(Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, "groupCornerRadius");

                var iosGrid = CreateItemGrid();
                // The iOS and Android cards each get their own entry grid, because one view cannot
                // be the child of two parents.
                iosGrid.Children.Add(CreateEntryGrid());
                iosFrame.Content = iosGrid;

                var androidGrid = CreateItemGrid();
                androidGrid.Children.Add(CreateEntryGrid());
                // On Android this bottom separator stands in for the spacing that the iOS frame
                // gets from its bottom margin of 8.
                androidGrid.Children.Add(new SeparatorView { VerticalOptions = LayoutOptions.End });
                // These side separators sit only in row 0 and show only where the bound item's
                // IsTablet is true.
                androidGrid.Children.Add(CreateTabletSeparator(LayoutOptions.Start));
                androidGrid.Children.Add(CreateTabletSeparator(LayoutOptions.End));

                var platformView = new OnPlatform<View>();
                platformView.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = iosFrame });
                platformView.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = androidGrid });

                root.Children.Add(platformView);
                return root;
            }

            private static Grid CreateItemGrid()
            {
                var grid = new Grid
                {
                    RowSpacing = 0,
                    IsClippedToBounds = true
                };
                grid.SetDynamicResource(VisualElement.BackgroundProperty, "listViewItemBackgroundColor");
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                return grid;
            }

            private static Grid CreateEntryGrid()
            {
                var grid = new Grid
                {
                    RowSpacing = 0,
                    IsClippedToBounds = true
                };
                // The entry's background is bound to the item, and it draws over the item grid's
                // themed background.
                grid.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var titleBackground = new BoxView();
                Grid.SetRow(titleBackground, 0);
                titleBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");
                grid.Children.Add(titleBackground);

                // The title label shares row 0 with the title background BoxView, so it must be
                // added after it to draw on top.
                grid.Children.Add(CreateSpansLabel(0, "GrammarSpans"));
                grid.Children.Add(CreateSpansLabel(1, "ExampleCompleteSpans"));
                return grid;
            }

            private static Label CreateSpansLabel(int row, string path)
            {
                var label = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Margin = new Thickness(10, 10, 5, 10),
                    LineHeight = 1.1
                };
                Grid.SetRow(label, row);
                // The binding is OneTime, so the formatted spans are read once and later changes
                // to the item are not shown.
                label.SetBinding(Label.FormattedTextProperty, path, BindingMode.OneTime);
                label.SetDynamicResource(Label.TextColorProperty, "defaultTextColor");
                return label;
            }

            private static VerticalSeparatorView CreateTabletSeparator(LayoutOptions horizontalOptions)
            {
                var separator = new VerticalSeparatorView { HorizontalOptions = horizontalOptions };
                Grid.SetRow(separator, 0);
                separator.SetBinding(VisualElement.IsVisibleProperty, "IsTablet");
                return separator;
            }
        }
    }
}
