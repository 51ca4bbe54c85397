/*
 * Builds the item view for the word details swipe list: a centred white glyph on an
 * accent-coloured grid, nested in a title-background grid. On iOS that nest sits in a
 * right-swiping rounded frame hosted by a GroupView; on Android it sits in a plain clipping grid.
 * Both variants are built every time, and an OnPlatform selector picks one for the running
 * platform before it goes into an outer grid. FindFontResource supplies the glyph's font family
 * from page resources first, then application resources.
 */
using System.Collections.Generic;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;

namespace Chinese.Parts.CharacterDrawing.Views
{
    public partial class WordDetailsView : MainContentPage
    {
        private object LoadDataTemplate()
        {
            // The glyph is drawn in the solid font resolved by FindFontResource; a missing key
            // leaves FontFamily null.
            var iosLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Text = "\uf0ae",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Xamarin.Forms.Color.White,
                FontFamily = FindFontResource("fontSolid")
            };

            var iosAccentGrid = new Grid
            {
                IsClippedToBounds = true,
                Children =
                {
                    iosLabel
                }
            };
            // Dynamic resources keep tracking the key, so a later resource change recolours
            // existing items without rebuilding the template.
            iosAccentGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "accentTextColor");

            var iosTitleGrid = new Grid
            {
                IsClippedToBounds = true,
                Children =
                {
                    iosAccentGrid
                }
            };
            iosTitleGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");

            // Direction is fixed to Right, so this frame is only set up for right swipes.
            var frame = new CustomListViewItemFrame
            {
                Direction = SwipeDirection.Right,
                IsClippedToBounds = true,
                Content = iosTitleGrid
            };
            frame.SetDynamicResource(CustomListViewItemFrame.CornerRadiusProperty, "groupCornerRadius");

            var grid = new Grid();
            grid.SetValue(Layout.IsClippedToBoundsProperty, true);
            grid.Children.Add(frame);

            var view = new GroupView();
            // Both platform roots subscribe to the same handler, so binding updates reach it
            // whichever variant is shown.
            view.BindingContextChanged += SwipeDetails_BindingContextChanged;
            view.SetValue(GroupView.ViewProperty, grid);

            // The Android tree repeats the iOS one as separate instances because a view can belong
            // to only one parent.
            var androidLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Text = "\uf0ae",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Xamarin.Forms.Color.White,
                FontFamily = FindFontResource("fontSolid")
            };

            var androidAccentGrid = new Grid
            {
                IsClippedToBounds = true,
                Children =
                {
                    androidLabel
                }
            };
            androidAccentGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "accentTextColor");

            var androidTitleGrid = new Grid
            {
                IsClippedToBounds = true,
                Children =
                {
                    androidAccentGrid
                }
            };
            androidTitleGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");

            var androidGrid = new Grid
            {
                IsClippedToBounds = true,
                Children =
                {
                    androidTitleGrid
                }
            };
            androidGrid.BindingContextChanged += SwipeDetails_BindingContextChanged;

            // The implicit cast below resolves to the Value whose Platform list contains
            // Device.RuntimePlatform; for example, on Android it yields androidGrid.
            var iOs = new Xamarin.Forms.OnPlatform<View>
            {
                Platforms =
                {
                    new On
                    {
                        Platform = new List<string> { "iOS" },
                        Value = view
                    },

                    new On
                    {
                        Platform = new List<string> { "Android" },
                        Value = androidGrid
                    }
                }
            };

            var bigGrid = new Grid
            {
                Children =
                {
                    (View)iOs
                }
            };

            return bigGrid;
        }

        private string FindFontResource(string key)
        {
            object value = null;
            // Page resources take priority; the application dictionary is consulted only when the
            // page has no dictionary or lacks the key.
            if (Resources == null || !Resources.TryGetValue(key, out value))
            {
                // If Application.Current or its Resources is null, value stays null and the method
                // returns null.
                Application.Current?.Resources?.TryGetValue(key, out value);
            }

            if (value is OnPlatform<string> platformValue)
            {
                // OnPlatform<string> converts implicitly to the string set for the current
                // platform, so per-platform font names resolve here.
                return platformValue;
            }

            return value as string;
        }
    }
}
