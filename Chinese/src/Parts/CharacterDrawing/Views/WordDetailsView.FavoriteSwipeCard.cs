/*
 * Builds the row template shown when a list item is swiped, with a favorite band that displays the
 * item's FavoriteIcon text. On iOS the band sits in a left-swiping CustomListViewItemFrame, which
 * is wrapped in a GroupView. On Android a clipped grid holds a second band directly. Both
 * containers subscribe to SwipeDetails_BindingContextChanged. Colors and corner radius come from
 * dynamic resources, and the icon font is looked up in the page resources before the application
 * resources.
 */
using System.Collections.Generic;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using SwipeDirection = Syncfusion.ListView.XForms.SwipeDirection;

namespace Chinese.Parts.CharacterDrawing.Views
{
    public partial class WordDetailsView : MainContentPage
    {
        private DataTemplate CreateFavoriteSwipeTemplate()
        {
            // The factory runs once for each templated view, so every view gets its own tree.
            // CreateFavoriteBand is called separately for each platform branch because one view
            // cannot have two parents.
            return new DataTemplate(() =>
            {
                CustomListViewItemFrame frame = new CustomListViewItemFrame
                {
                    Direction = SwipeDirection.Left,
                    IsClippedToBounds = true,
                    Content = CreateFavoriteBand()
                };
                // A dynamic resource keeps the corner radius in step if the groupCornerRadius
                // resource changes at runtime.
                frame.SetDynamicResource(CustomListViewItemFrame.CornerRadiusProperty, "groupCornerRadius");

                Grid iosContainer = new Grid { IsClippedToBounds = true };
                iosContainer.Children.Add(frame);

                GroupView group = new GroupView();
                group.BindingContextChanged += SwipeDetails_BindingContextChanged;
                group.SetValue(GroupView.ViewProperty, iosContainer);

                Grid androidContainer = new Grid { IsClippedToBounds = true };
                androidContainer.BindingContextChanged += SwipeDetails_BindingContextChanged;
                androidContainer.Children.Add(CreateFavoriteBand());

                // Both containers are built, but OnPlatform hands back only the one that matches
                // the running platform.
                View platformView = new OnPlatform<View>
                {
                    Platforms =
                    {
                        new On { Platform = new List<string> { Device.iOS }, Value = group },
                        new On { Platform = new List<string> { Device.Android }, Value = androidContainer }
                    }
                };

                Grid templateRoot = new Grid();
                templateRoot.Children.Add(platformView);
                return templateRoot;
            });
        }

        /// <summary>
        /// A pink inner grid sits inside an outer grid that uses the group title background color.
        /// </summary>
        private Grid CreateFavoriteBand()
        {
            Grid inner = new Grid { IsClippedToBounds = true };
            inner.SetDynamicResource(VisualElement.BackgroundColorProperty, "pinkTextColor");
            inner.Children.Add(CreateFavoriteIconLabel());

            Grid outer = new Grid { IsClippedToBounds = true };
            outer.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");
            outer.Children.Add(inner);
            return outer;
        }

        private Label CreateFavoriteIconLabel()
        {
            Label label = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Color.White,
                FontFamily = (OnPlatform<string>)FindStaticResource("fontSolid")
            };
            label.SetBinding(Label.TextProperty, "FavoriteIcon");
            return label;
        }

        private object FindStaticResource(string key)
        {
            // The page dictionary wins; otherwise the application indexer is used, which throws if
            // the key is absent there too.
            return Resources.TryGetValue(key, out object value) ? value : Application.Current.Resources[key];
        }
    }
}
