/*
 * Builds the view tree for one favorite row of the dictionary list, with a separate tree for iOS
 * and for Android. LoadDataTemplate builds both trees on every call and wraps them in an
 * OnPlatform value, so only the running platform's tree is shown. Each variant hooks
 * root.Swipe_BindingContextChanged and binds its context to the row item. Each also adds a pink
 * favorite icon cell and a bottom separator. The root field must be set before LoadDataTemplate
 * runs, because building the items reads its handler and resources.
 */
using System.Collections.Generic;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using SwipeDirection = Syncfusion.ListView.XForms.SwipeDirection;

namespace Chinese.Parts.Dictionary
{
    public partial class DictionaryView : CustomContentView
    {
        private sealed partial class FavoriteSwipeTemplateLoader
        {
            // The view whose handlers and resources the rows use
            internal DictionaryView root;

            internal object LoadDataTemplate()
            {
                var content = new Grid();

                var platformView = new OnPlatform<View>();
                platformView.Platforms.Add(new On
                {
                    Platform = new List<string> { "iOS" },
                    Value = CreateIosItem()
                });
                platformView.Platforms.Add(new On
                {
                    Platform = new List<string> { "Android" },
                    Value = CreateAndroidItem()
                });

                // Adding the OnPlatform value here converts it implicitly to the View for the
                // current platform. Any other platform therefore gets a null child.
                content.Children.Add(platformView);
                return content;
            }

            private Grid CreateIosItem()
            {
                var itemGrid = CreateItemGrid();

                // Only iOS wraps the row in the custom frame. Its zero margin and default
                // Direction are fixed here, and the corner radius is taken from the theme.
                var swipeFrame = new CustomListViewItemFrame
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    Direction = default(SwipeDirection)
                };
                swipeFrame.SetDynamicResource(Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, "groupCornerRadius");
                // Clipping keeps the title grid's background inside the frame's rounded corners.
                swipeFrame.IsClippedToBounds = true;
                swipeFrame.BindingContextChanged += root.Swipe_BindingContextChanged;
                // Binding the context to "." makes it follow the row item, so the handler on the
                // line above fires each time the item changes.
                swipeFrame.SetBinding(BindableObject.BindingContextProperty, ".");

                var titleGrid = new Grid();
                titleGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");
                titleGrid.Children.Add(CreateFavoriteGrid());

                swipeFrame.Content = titleGrid;
                itemGrid.Children.Add(swipeFrame);
                itemGrid.Children.Add(CreateSeparator());
                return itemGrid;
            }

            private Grid CreateAndroidItem()
            {
                var itemGrid = CreateItemGrid();

                var titleGrid = new Grid();
                titleGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");
                // On Android there is no frame, so the title grid itself carries the context
                // binding and the handler.
                titleGrid.BindingContextChanged += root.Swipe_BindingContextChanged;
                titleGrid.SetBinding(BindableObject.BindingContextProperty, ".");
                titleGrid.Children.Add(CreateFavoriteGrid());

                itemGrid.Children.Add(titleGrid);
                itemGrid.Children.Add(CreateSeparator());
                return itemGrid;
            }

            private static Grid CreateItemGrid()
            {
                var grid = new Grid
                {
                    IsClippedToBounds = true,
                    RowSpacing = 0d
                };
                // Row 0 keeps the default star height and holds the content. Row 1 is sized by its
                // content and holds only the separator.
                grid.RowDefinitions.Add(new RowDefinition());
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                return grid;
            }

            private Grid CreateFavoriteGrid()
            {
                var favoriteGrid = new Grid();
                favoriteGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "pinkTextColor");

                var favoriteLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                // The icon text comes from the item's FavoriteIcon property, shown in the solid
                // icon font at the Large named size.
                favoriteLabel.SetBinding(Label.TextProperty, "FavoriteIcon");
                favoriteLabel.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
                favoriteLabel.TextColor = Color.White;
                // The resource is read once at build time, not tracked like the dynamic resources.
                // It is cast to OnPlatform<string> and then converted to the current platform's
                // font name.
                favoriteLabel.FontFamily = (OnPlatform<string>)FindStaticResource("fontSolid");

                favoriteGrid.Children.Add(favoriteLabel);
                return favoriteGrid;
            }

            private static BoxView CreateSeparator()
            {
                var separator = new BoxView();
                Grid.SetRow(separator, 1);
                separator.VerticalOptions = LayoutOptions.End;
                separator.SetDynamicResource(VisualElement.HeightRequestProperty, "separatorHeight");
                separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
                // The item's IsBottomSeparatorVisible property decides per row whether the line is
                // drawn.
                separator.SetBinding(VisualElement.IsVisibleProperty, "IsBottomSeparatorVisible");
                return separator;
            }

            private object FindStaticResource(string key)
            {
                // The view's own dictionary is searched first. If the key is missing there, the
                // application dictionary is used, and its indexer throws when the key is missing
                // in both.
                if (root.Resources != null && root.Resources.TryGetValue(key, out var value))
                    return value;
                return Application.Current.Resources[key];
            }
        }
    }
}
