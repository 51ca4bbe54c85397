/*
 * Builds a group header view for a right-swipe list item, nesting a white icon label in an
 * accent-colored grid, then a title grid, a rounded swipe frame and a clipped root grid handed to
 * a GroupView. Colors and corner radius are dynamic resources, so they follow later theme changes;
 * the font is looked up once.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Chinese.Parts.Dictionary
{
    public partial class DictionaryView : CustomContentView
    {
        private GroupView CreateGroupView()
        {
            // The font family resolves per platform through the OnPlatform cast, and the lookup
            // prefers this view's resources.
            var icon = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Text = "\uF1AB",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Color.White,
                FontFamily = (OnPlatform<string>)FindStaticResource("fontSolid")
            };

            var iconContainer = new Grid();
            iconContainer.SetDynamicResource(VisualElement.BackgroundColorProperty, "accentTextColor");
            iconContainer.Children.Add(icon);

            var titleGrid = new Grid();
            titleGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");
            titleGrid.Children.Add(iconContainer);

            var frame = new CustomListViewItemFrame
            {
                Direction = Syncfusion.ListView.XForms.SwipeDirection.Right
            };
            frame.SetDynamicResource(Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, "groupCornerRadius");
            // Clipping keeps the title grid inside the frame's rounded corners.
            frame.IsClippedToBounds = true;
            frame.Content = titleGrid;

            var rootGrid = new Grid
            {
                IsClippedToBounds = true
            };
            rootGrid.Children.Add(frame);

            var groupView = new GroupView
            {
                Margin = new Thickness(2, 0, 0, 0)
            };
            groupView.SetValue(GroupView.ViewProperty, rootGrid);
            return groupView;
        }

        /// <summary>
        /// Returns this view's own resource for the key if present, otherwise the application-wide
        /// entry with the same key.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
