/*
 * Builds, in code, the group header template for the favorites list on the word details page,
 * choosing an iOS or Android layout at run time. Both layouts put a header in the first row of a
 * two-row grid and a bindable separator in the second. The header gets an icon label bound to the
 * item's FavoriteIcon. The layouts differ in where the swipe handler attaches: the rounded item
 * frame on iOS, or the plain title grid on Android.
 */
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Chinese;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WordDetailsView : MainContentPage
    {
        /// <summary>
        /// On any platform other than iOS or Android, the wrapper grid comes back empty, so the
        /// group header renders blank.
        /// </summary>
        private object LoadFavoriteGroupTemplate()
        {
            var root = new Grid();

            if (Device.RuntimePlatform == Device.iOS)
                root.Children.Add(CreateIosFavoriteGroup());
            else if (Device.RuntimePlatform == Device.Android)
                root.Children.Add(CreateAndroidFavoriteGroup());

            return root;
        }

        private View CreateIosFavoriteGroup()
        {
            // Row 0 takes the remaining height for the header and row 1 sizes to the separator.
            // Zero row spacing keeps the two touching.
            var grid = new Grid
            {
                IsClippedToBounds = true,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition(),
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var frame = new CustomListViewItemFrame
            {
                Margin = new Thickness(0, 0, 0, 0),
                Direction = default(Syncfusion.ListView.XForms.SwipeDirection),
                IsClippedToBounds = true
            };
            // A dynamic resource, unlike the one-time lookup in FindStaticResource, follows later
            // changes to "groupCornerRadius".
            frame.SetDynamicResource(Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, "groupCornerRadius");
            // The handler is subscribed before the binding is set, so it also receives the first
            // context change when the "." binding resolves.
            frame.BindingContextChanged += Swipe_BindingContextChanged;
            frame.SetBinding(BindableObject.BindingContextProperty, ".");

            var titleGrid = new Grid();
            titleGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");

            var iconGrid = new Grid();
            iconGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "pinkTextColor");
            iconGrid.Children.Add(CreateFavoriteIconLabel());

            titleGrid.Children.Add(iconGrid);
            frame.Content = titleGrid;

            grid.Children.Add(frame);
            grid.Children.Add(CreateBottomSeparator());

            return grid;
        }

        private View CreateAndroidFavoriteGroup()
        {
            var grid = new Grid
            {
                IsClippedToBounds = true,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition(),
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var titleGrid = new Grid();
            titleGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");
            // Android has no frame, so the title grid carries the swipe hook and the self-binding
            // instead.
            titleGrid.BindingContextChanged += Swipe_BindingContextChanged;
            titleGrid.SetBinding(BindableObject.BindingContextProperty, ".");

            var iconGrid = new Grid();
            iconGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "pinkTextColor");
            iconGrid.Children.Add(CreateFavoriteIconLabel());

            titleGrid.Children.Add(iconGrid);

            grid.Children.Add(titleGrid);
            grid.Children.Add(CreateBottomSeparator());

            return grid;
        }

        private Label CreateFavoriteIconLabel()
        {
            var label = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Color.White,
                FontFamily = (string)FindStaticResource("fontSolid")
            };
            label.SetBinding(Label.TextProperty, "FavoriteIcon");

            return label;
        }

        private BoxView CreateBottomSeparator()
        {
            var separator = new BoxView
            {
                VerticalOptions = LayoutOptions.End
            };
            // Only the separator is placed in row 1; every other child stays in the default row 0.
            Grid.SetRow(separator, 1);
            separator.SetDynamicResource(VisualElement.HeightRequestProperty, "separatorHeight");
            separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
            // Each item decides through IsBottomSeparatorVisible whether its separator line shows.
            separator.SetBinding(VisualElement.IsVisibleProperty, "IsBottomSeparatorVisible");

            return separator;
        }

        private object FindStaticResource(string key)
        {
            // The page's own dictionary is checked first, so a page-level key overrides the
            // application-wide one.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            // The key is read with the indexer rather than TryGetValue, so a key missing from both
            // dictionaries is not caught here.
            return Application.Current.Resources[key];
        }
    }
}
