/*
 * Builds in code the view for a swipe row in the word details page: an icon cell on a themed
 * background, with a bottom separator under it that can be hidden. Separate element trees are made
 * for iOS and Android. On iOS the content sits in a CustomListViewItemFrame set to right swipe,
 * with rounded corners; on Android it sits in a plain grid. In both trees the element bound to the
 * row item raises Swipe_BindingContextChanged. OnPlatform picks the tree for the running platform,
 * and the method returns it inside an outer Grid.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing.Views
{
    public partial class WordDetailsView : MainContentPage
    {
        /// <summary>
        /// Both platform trees are built on every call, but only the one matching the running
        /// platform is shown.
        /// </summary>
        private object LoadDataTemplate()
        {
            #region iOS
            var iosIconGrid = new Grid
            {
                Children = {
                    new Label{
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center,
                        Text = "\uF0AE",
                        FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                        TextColor = Color.White,
                        FontFamily = (OnPlatform<string>)App.Current.Resources["fontSolid"]
                    }
                }
            };
            // A dynamic resource, unlike a one-time lookup, updates the colour when
            // "accentTextColor" is replaced at runtime, for example on a theme change.
            iosIconGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "accentTextColor");

            var iosTitleGrid = new Grid
            {
                Children =
                {
                    iosIconGrid
                }
            };
            iosTitleGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");

            var iosFrame = new CustomListViewItemFrame()
            {
                Margin = new Thickness(0,0,0,0),
                Direction = Syncfusion.ListView.XForms.SwipeDirection.Right,
                IsClippedToBounds = true,
                Content = iosTitleGrid
            };
            // The corner radius comes from a resource, and IsClippedToBounds keeps the child grids
            // inside the rounded corners.
            iosFrame.SetDynamicResource(Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, "groupCornerRadius");
            // The handler is attached before the binding, so it also sees the context change that
            // applying the binding causes.
            iosFrame.BindingContextChanged += Swipe_BindingContextChanged;
            // The binding path "." ties the frame's context to the row item itself.
            iosFrame.SetBinding(BindableObject.BindingContextProperty, ".");

            var iosSeparator = new SeparatorView
            {
                VerticalOptions = LayoutOptions.End,
            };
            // The separator goes in row 1, which is sized Auto. Row 0 keeps the default star
            // height and takes the rest of the row.
            Grid.SetRow(iosSeparator, 1);
            // When the item's IsBottomSeparatorVisible is false, the separator is hidden and the
            // Auto row adds no height.
            iosSeparator.SetBinding(VisualElement.IsVisibleProperty, "IsBottomSeparatorVisible");

            var iosGrid = new Grid{
                IsClippedToBounds = true,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition(),
                    new RowDefinition()
                    {
                        Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto"),
                    }
                },
                Children =
                {
                    iosFrame,
                    iosSeparator
                }
            };
            #endregion

            #region Android
            var androidIconGrid = new Grid
            {
                Children = {
                    new Label{
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center,
                        Text = "\uF0AE",
                        FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                        TextColor = Color.White,
                        FontFamily = (OnPlatform<string>)App.Current.Resources["fontSolid"]
                    }
                }
            };
            androidIconGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "accentTextColor");

            var androidTitleGrid = new Grid{
                Children = {
                    androidIconGrid
                }
            };
            androidTitleGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");
            // On Android the handler and "." binding sit on the title grid, since no frame wraps
            // it. No corner radius or swipe direction is set in this tree.
            androidTitleGrid.BindingContextChanged += Swipe_BindingContextChanged;
            androidTitleGrid.SetBinding(BindableObject.BindingContextProperty, ".");

            var androidSeparator = new SeparatorView
            {
                VerticalOptions = LayoutOptions.End,
            };
            Grid.SetRow(androidSeparator, 1);
            androidSeparator.SetBinding(VisualElement.IsVisibleProperty, "IsBottomSeparatorVisible");

            var androidGrid = new Grid{
                IsClippedToBounds = true,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition(),
                    new RowDefinition()
                    {
                        Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto"),
                    }
                },
                Children =
                {
                    androidTitleGrid,
                    androidSeparator
                }
            };
            #endregion

            // OnPlatform matches each entry's platform list against the platform the app runs on.
            var platformView = new OnPlatform<View>
            {
                Platforms = {
                    new On
                    {
                        Platform = new List<string> { Device.iOS },
                        Value = iosGrid
                    },
                    new On
                    {
                        Platform = new List<string> { Device.Android },
                        Value = androidGrid
                    }
                }
            };

            // The cast to View calls OnPlatform's implicit conversion, which resolves the
            // platform-specific grid placed in the outer Grid.
            return new Grid
            {
                Children =
                {
                    (View)platformView
                }
            };
        }
    }

}
