/*
 * Builds in code the swipe template for list items: an accent-coloured strip with a white icon
 * glyph above a bottom separator row. Two near-identical trees are built, one for iOS and one for
 * Android, and both are registered in an OnPlatform<View>, so only the running platform's tree is
 * placed in the returned root grid. Colours, corner radius and separator height come from dynamic
 * resources, so they follow later resource changes. Each tree binds its top element to the list
 * item and hooks Swipe_BindingContextChanged on it.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class DrawView : CustomContentView
    {
        View LoadSwipeTemplate()
        {
            // Walks from this view up the Parent chain and returns the value from the first
            // VisualElement resource dictionary holding the key. Only when no ancestor has it does
            // the lookup fall back to the application resources.
            object StaticResource(string key)
            {
                for (Element element = this; element != null; element = element.Parent)
                {
                    if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out object value))
                        return value;
                }
                return Application.Current.Resources[key];
            }

            // iOS
            var iosGrid = new Grid { IsClippedToBounds = true, RowSpacing = 0d };
            // Row 0 takes the remaining height for the swipe content, and row 1 is sized to the
            // separator.
            iosGrid.RowDefinitions.Add(new RowDefinition());
            iosGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Only the iOS tree wraps the content in this frame, which has a left swipe direction
            // and a themed corner radius.
            var iosFrame = new CustomListViewItemFrame
            {
                Margin = new Thickness(0d, 0d, 0d, 0d),
                Direction = Syncfusion.ListView.XForms.SwipeDirection.Left
            };
            iosFrame.SetDynamicResource(CustomListViewItemFrame.CornerRadiusProperty, "groupCornerRadius");
            iosFrame.IsClippedToBounds = true;
            // The handler is attached before the binding is set, so the context change caused by
            // the binding is not missed.
            iosFrame.BindingContextChanged += Swipe_BindingContextChanged;
            // Binding to "." makes the frame's context the list item itself.
            iosFrame.SetBinding(BindableObject.BindingContextProperty, new Binding("."));

            var iosTitle = new Grid();
            iosTitle.SetDynamicResource(BackgroundColorProperty, "groupTitleBackgroundColor");

            var iosAccent = new Grid();
            iosAccent.SetDynamicResource(BackgroundColorProperty, "accentTextColor");

            var iosIcon = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Text = "\uF044",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Color.White
            };
            // The glyph only renders with the font named by this resource, the app's per-platform
            // font name.
            iosIcon.FontFamily = (string)(OnPlatform<string>)StaticResource("fontSolid");

            iosAccent.Children.Add(iosIcon);
            iosTitle.Children.Add(iosAccent);
            iosFrame.Content = iosTitle;
            iosGrid.Children.Add(iosFrame);

            var iosSeparator = new BoxView { VerticalOptions = LayoutOptions.End };
            // The separator sits in the auto row and is pushed to its bottom edge.
            Grid.SetRow(iosSeparator, 1);
            iosSeparator.SetDynamicResource(HeightRequestProperty, "separatorHeight");
            iosSeparator.SetDynamicResource(BackgroundColorProperty, "listViewItemBackgroundColor");
            // The separator is shown or hidden by the item's IsBottomSeparatorVisible value.
            iosSeparator.SetBinding(IsVisibleProperty, new Binding("IsBottomSeparatorVisible"));
            iosGrid.Children.Add(iosSeparator);

            // Each On entry maps a platform name to its own view tree.
            var platformView = new OnPlatform<View>();
            platformView.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = iosGrid });

            // Android
            var androidGrid = new Grid { IsClippedToBounds = true, RowSpacing = 0d };
            androidGrid.RowDefinitions.Add(new RowDefinition());
            androidGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var androidTitle = new Grid();
            androidTitle.SetDynamicResource(BackgroundColorProperty, "groupTitleBackgroundColor");
            // On Android the handler and item binding sit on the title grid, because this tree has
            // no frame.
            androidTitle.BindingContextChanged += Swipe_BindingContextChanged;
            androidTitle.SetBinding(BindableObject.BindingContextProperty, new Binding("."));

            var androidAccent = new Grid();
            androidAccent.SetDynamicResource(BackgroundColorProperty, "accentTextColor");

            var androidIcon = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Text = "\uF044",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Color.White
            };
            androidIcon.FontFamily = (string)(OnPlatform<string>)StaticResource("fontSolid");

            androidAccent.Children.Add(androidIcon);
            androidTitle.Children.Add(androidAccent);
            androidGrid.Children.Add(androidTitle);

            var androidSeparator = new BoxView { VerticalOptions = LayoutOptions.End };
            Grid.SetRow(androidSeparator, 1);
            androidSeparator.SetDynamicResource(HeightRequestProperty, "separatorHeight");
            androidSeparator.SetDynamicResource(BackgroundColorProperty, "listViewItemBackgroundColor");
            androidSeparator.SetBinding(IsVisibleProperty, new Binding("IsBottomSeparatorVisible"));
            androidGrid.Children.Add(androidSeparator);

            platformView.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = androidGrid });

            var root = new Grid();
            // The implicit conversion from OnPlatform<View> to View picks the entry for the
            // current platform, so only that tree is added.
            root.Children.Add(platformView);
            return root;
        }
    }
}
