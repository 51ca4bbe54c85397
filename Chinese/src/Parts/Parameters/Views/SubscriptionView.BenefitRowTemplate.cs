/*
 * Builds in code the view tree for one list row: a rounded colour badge holding an icon in a
 * narrow left column, with a bold title, a description and an optional separator beside it. Every
 * visual value comes either from bindings by property name to the row's binding context
 * (ImageColor, Image, TextIcon, Title, Description, SeparatorVisible) or from app resources. The
 * loader therefore keeps no state, and each call yields a fresh tree.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Parameters.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubscriptionView : CustomContentView
    {
        public SubscriptionView()
        {
            // Loads the companion XAML markup; it must run before any element declared there is
            // used.
            InitializeComponent();
        }

        /// <summary>
        /// The method returns object, the shape a DataTemplate load function takes. Each call
        /// creates new controls, so rows never share views.
        /// </summary>
        private sealed class TutorialTemplateLoader
        {
            internal object LoadDataTemplate()
            {
                var root = new Grid();
                // The auto column fits the badge: 22 wide plus a 5 margin on each side gives 32
                // units. The star column after it takes the remaining width, so long text wraps
                // there instead of pushing the badge aside.
                root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                root.ColumnDefinitions.Add(new ColumnDefinition());

                var badge = new Frame
                {
                    Margin = new Thickness(5),
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    Padding = new Thickness(5),
                    HasShadow = false,
                    IsClippedToBounds = true,
                    CornerRadius = 8f,
                    HeightRequest = 22,
                    WidthRequest = 22
                };
                badge.SetBinding(VisualElement.BackgroundColorProperty, "ImageColor");
                // Unlike a one-time lookup, a dynamic resource keeps the border colour following
                // the resource when it is replaced at run time.
                badge.SetDynamicResource(Frame.BorderColorProperty, "separatorColor");

                // The image and the icon label share this grid's single cell, so they overlay each
                // other. Both are white, so whichever of Image or TextIcon the item supplies shows
                // on the ImageColor background.
                var badgeContent = new Grid();

                var image = new CustomImage
                {
                    Margin = new Thickness(0),
                    HeightRequest = 16,
                    WidthRequest = 16
                };
                Grid.SetColumn(image, 0);
                image.SetBinding(Image.SourceProperty, "Image");
                image.SetValue(CustomImage.TintColorProperty, Color.White);
                badgeContent.Children.Add(image);

                var iconLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0),
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    TextColor = Color.White
                };
                iconLabel.SetBinding(Label.TextProperty, "TextIcon");
                // Throws if the "fontSolid" resource is absent; the TextIcon glyph only renders
                // with that font family, which the resource gives per platform.
                iconLabel.FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["fontSolid"];
                badgeContent.Children.Add(iconLabel);

                badge.Content = badgeContent;
                root.Children.Add(badge);

                var texts = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(5, 10, 10, 10)
                };
                Grid.SetColumn(texts, 1);

                var titleLabel = new Label
                {
                    Margin = new Thickness(3),
                    HorizontalOptions = LayoutOptions.Start,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    VerticalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Bold
                };
                titleLabel.SetBinding(Label.TextProperty, "Title");
                // Title and description colours track defaultTextColor, so both labels change
                // together when that resource changes.
                titleLabel.SetDynamicResource(Label.TextColorProperty, "defaultTextColor");
                texts.Children.Add(titleLabel);

                var descriptionLabel = new Label
                {
                    Margin = new Thickness(3),
                    HorizontalOptions = LayoutOptions.Start,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    VerticalOptions = LayoutOptions.Center
                };
                descriptionLabel.SetBinding(Label.TextProperty, "Description");
                descriptionLabel.SetDynamicResource(Label.TextColorProperty, "defaultTextColor");
                texts.Children.Add(descriptionLabel);

                root.Children.Add(texts);

                var separator = new SeparatorView
                {
                    VerticalOptions = LayoutOptions.End,
                    Margin = new Thickness(0, 0, 0, 0)
                };
                // Because it sits only in the text column, the separator starts after the badge.
                // End alignment pins it to the bottom of the row, beneath the texts that share
                // this cell.
                Grid.SetColumn(separator, 1);
                // The line shows or hides per item through the bound SeparatorVisible value.
                separator.SetBinding(VisualElement.IsVisibleProperty, "SeparatorVisible");
                root.Children.Add(separator);

                return root;
            }
        }
    }
}
