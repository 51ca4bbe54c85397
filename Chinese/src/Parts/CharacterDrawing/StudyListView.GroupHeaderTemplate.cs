/*
 * Builds in code the group header used by the study list. All parts share one grid cell. A 50-unit
 * band holds the group's Key, run through a converter, and its Count in parentheses. On iOS a
 * shadow frame sits behind it, and a separator runs along the top and bottom edges. The two
 * converters are read from this view's Resources when the header is built, so both keys must be
 * present before the call. Colours and shadow settings use dynamic resources, so they follow later
 * changes to those resource keys.
 */
using Chinese.Parts.Classes;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Chinese.Parts.CharacterDrawing
{
    public partial class StudyListView : CustomContentView
    {
        /// <summary>
        /// Because of `new`, this hides the base class's LoadDataTemplate rather than overriding
        /// it, so a call made through a CustomContentView reference runs the base version.
        /// </summary>
        public new Grid LoadDataTemplate()
        {
            var shadowFrame = new ShadowFrame
            {
                HasShadow = true,
                CornerRadius = 0,
                Padding = 0,
                HeightRequest = 20,
                Margin = new Thickness(0, 0, 0, 0),
                IsVisible = true,
                VerticalOptions = LayoutOptions.End
            };
            // Row 0 is the outer grid's only row, so this frame overlaps the band, and
            // VerticalOptions End pins its 20-unit height to the bottom.
            Grid.SetRow(shadowFrame, 0);
            shadowFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");
            shadowFrame.SetDynamicResource(ShadowFrame.ShadowRadiusProperty, "groupShadowRadius");
            shadowFrame.SetDynamicResource(ShadowFrame.ShadowColorProperty, "groupShadowColor");
            shadowFrame.SetDynamicResource(ShadowFrame.ShadowOpacityProperty, "groupShadowOpacity");

            // Only iOS gets the shadow frame. Android gets an empty Grid and relies on the top
            // separator instead.
            var platformHeader = new OnPlatform<View>
            {
                Platforms =
                {
                    new On { Platform = new[] { Device.iOS }, Value = shadowFrame },
                    new On { Platform = new[] { Device.Android }, Value = new Grid() }
                }
            };

            var groupLabel = new SmallCapsLabel
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(SmallCapsLabel)),
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.TailTruncation,
                Margin = new Thickness(0, 10, 0, 10),
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetColumn(groupLabel, 0);
            // The binding reads the group object's Key and passes it through the converter before
            // it becomes the label text.
            groupLabel.SetBinding(Label.TextProperty, new Binding
            {
                Converter = (IValueConverter)Resources["drawingStudyGroupConverter"],
                Path = "Key"
            });
            groupLabel.SetDynamicResource(Label.TextColorProperty, "lightTextColor");

            var countLabel = new Label
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.None,
                Margin = new Thickness(2, 10, 0, 10),
                LineBreakMode = LineBreakMode.NoWrap
            };
            Grid.SetColumn(countLabel, 1);
            // With StringFormat, a Count of 7 is shown as "(7)".
            countLabel.SetBinding(Label.TextProperty, new Binding
            {
                StringFormat = "({0})",
                Path = "Count"
            });
            countLabel.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
            // Path "." binds the whole group object, so the converter receives the group itself
            // and not only its Count when it decides visibility.
            countLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding { Path = ".", Converter = (IValueConverter)Resources["countConverter"] });

            // Column 0 is star-sized and columns 1 and 2 are Auto. Nothing is placed in column 2.
            // With HorizontalOptions Start, the grid shrinks to its content, and the 20-unit left
            // margin indents the title.
            var titleGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.Start,
                IsClippedToBounds = true,
                Margin = new Thickness(20, 0, 0, 0),
                HeightRequest = 50,
                ColumnDefinitions =
                {
                    new ColumnDefinition(),
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Children =
                {
                    groupLabel,
                    countLabel
                }
            };
            titleGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");

            // The band fills the full width with the background colour while the title grid inside
            // it stays left-aligned and indented.
            var bandGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                IsClippedToBounds = true,
                Margin = new Thickness(0, 0, 0, 0),
                HeightRequest = 50,
                Children =
                {
                    titleGrid
                }
            };
            bandGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");

            var bottomSeparator = new SeparatorView { VerticalOptions = LayoutOptions.End };

            // The top separator is shown only on Android, the platform without the shadow frame.
            var topSeparator = new SeparatorView
            {
                VerticalOptions = LayoutOptions.Start,
                IsVisible = new OnPlatform<bool>
                {
                    Platforms =
                    {
                        new On { Platform = new[] { Device.iOS }, Value = false },
                        new On { Platform = new[] { Device.Android }, Value = true }
                    }
                }
            };

            // The single Auto row makes every child share one cell, and each child's
            // VerticalOptions decides whether it sits at the top or the bottom.
            var grid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                Padding = 0,
                Margin = 0,
                IsClippedToBounds = false,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");
            // Children added later draw over earlier ones in the shared cell, so the separators
            // sit above the band and the shadow element sits beneath it.
            grid.Children.Add((View)platformHeader);
            grid.Children.Add(bandGrid);
            grid.Children.Add(bottomSeparator);
            grid.Children.Add(topSeparator);

            return grid;
        }
    }
}
