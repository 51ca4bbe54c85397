/*
 * Sizes this view's two grids to match its allocated size, scales the whole view to 2x from its
 * top-left corner or back to 1x, and builds the data template for swipe items in a list. The
 * template picks a platform-specific layout: on iOS the content sits in a frame with rounded
 * corners and a right swipe direction, while on Android it is a plain grid. Both layouts hook
 * Swipe_BindingContextChanged and bind their context to the row item. Each layout has a filling
 * content row above an auto-height row for a bottom separator.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrawView : CustomContentView
    {
        #region View stuff

        // ----- OnSizeAllocated -----

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Non-positive sizes are ignored, so the grids keep their last valid size request.
            if (width <= 0 || height <= 0) return;

            // Both grids get the same size as this view, so they overlay each other at full size.
            main_grid.WidthRequest = width;
            main_grid.HeightRequest = height;

            test_grid.WidthRequest = width;
            test_grid.HeightRequest = height;
        }

        // ----- ManageZoom -----

        bool zoomIsInProgress;

        private void ManageZoom(bool zoomIn)
        {
            // The flag is raised before either animation starts and is cleared only after the
            // zoom-out animation completes.
            zoomIsInProgress = true;

            if (zoomIn)
            {
                // With the anchor at (0,0) the view grows rightward and downward, so a 300x300
                // view covers 600x600 from the same corner.
                this.AnchorX = 0;
                this.AnchorY = 0;
                this.ScaleTo(2);
            }
            else
            {
                // The anchor is left at (0,0), but scaling back to 1 restores the original bounds
                // regardless.
                this.ScaleTo(1).ContinueWith(t => { zoomIsInProgress = false; });
            }
        }

        #endregion

        #region Swipe template

        // ----- CreateSwipeTemplate -----

        private DataTemplate CreateSwipeTemplate()
        {
            // The factory runs once per row, so no two rows share view instances.
            return new DataTemplate(() =>
            {
                // Both platform items are built on every call, and the OnPlatform entry whose
                // Platform list matches the running platform supplies the child view.
                var platformView = new OnPlatform<View>();
                platformView.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = CreateIosSwipeItem() });
                platformView.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = CreateAndroidSwipeItem() });

                var root = new Grid();
                root.Children.Add(platformView);
                return root;
            });
        }

        // ----- CreateIosSwipeItem -----

        private View CreateIosSwipeItem()
        {
            var grid = CreateSwipeGrid();

            var content = new Grid();
            content.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");
            content.Children.Add(CreateDeleteIcon());

            var frame = new CustomListViewItemFrame
            {
                Margin = new Thickness(0),
                Direction = Syncfusion.ListView.XForms.SwipeDirection.Right,
                IsClippedToBounds = true,
                Content = content
            };
            frame.SetDynamicResource(CustomListViewItemFrame.CornerRadiusProperty, "groupCornerRadius");
            // The handler is attached before the binding is set, so the initial binding to the
            // item also raises BindingContextChanged.
            frame.BindingContextChanged += Swipe_BindingContextChanged;
            frame.SetBinding(BindingContextProperty, ".");

            grid.Children.Add(frame);
            grid.Children.Add(CreateBottomSeparator());
            return grid;
        }

        // ----- CreateAndroidSwipeItem -----

        private View CreateAndroidSwipeItem()
        {
            var grid = CreateSwipeGrid();

            var content = new Grid();
            content.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");
            // The handler is attached before the binding, as on iOS, but here it sits on the
            // content grid instead of a frame.
            content.BindingContextChanged += Swipe_BindingContextChanged;
            content.SetBinding(BindingContextProperty, ".");
            content.Children.Add(CreateDeleteIcon());

            grid.Children.Add(content);
            grid.Children.Add(CreateBottomSeparator());
            return grid;
        }

        // ----- CreateSwipeGrid -----

        private Grid CreateSwipeGrid()
        {
            var grid = new Grid
            {
                IsClippedToBounds = true,
                RowSpacing = 0
            };
            // Row 0 takes the remaining height, and row 1 sizes itself to the separator.
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            return grid;
        }

        // ----- CreateDeleteIcon -----

        private View CreateDeleteIcon()
        {
            var label = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Text = "\uF2ED",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Color.White,
                FontFamily = (string)FindStaticResource("fontSolid")
            };

            var background = new Grid();
            background.SetDynamicResource(VisualElement.BackgroundColorProperty, "redTextColor");
            background.Children.Add(label);
            return background;
        }

        // ----- CreateBottomSeparator -----

        private View CreateBottomSeparator()
        {
            var separator = new SeparatorView { VerticalOptions = LayoutOptions.End };
            // Row 1 is the Auto row from CreateSwipeGrid, and End alignment keeps the separator at
            // the bottom edge.
            Grid.SetRow(separator, 1);
            // The row item's IsBottomSeparatorVisible property decides whether the line shows.
            separator.SetBinding(VisualElement.IsVisibleProperty, "IsBottomSeparatorVisible");
            return separator;
        }

        // ----- FindStaticResource -----

        private object FindStaticResource(string key)
        {
            // The view's own dictionary is checked first; if the key is absent there too, the
            // application-level indexer throws KeyNotFoundException.
            if (Resources != null && Resources.TryGetValue(key, out var value)) return value;
            return Application.Current.Resources[key];
        }

        #endregion

    }
}
