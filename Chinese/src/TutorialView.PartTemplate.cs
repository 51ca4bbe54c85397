/*
 * Builds in code the view for one tutorial row: a two-column Grid with a small framed icon on the
 * left, and a description and bottom separator on the right. Every shown value is bound to a
 * property of the row's binding context, apart from the fixed sizes, the theme text colour and the
 * icon font. The icon font is found by FindResource, which searches the objects in parentValues
 * before Application.Current, so parentValues has to be filled before LoadDataTemplate runs if a
 * parent's resources should take precedence.
 */
using Xamarin.Forms;

namespace Chinese
{
    public partial class TutorialView : CustomContentView
    {
        private sealed partial class TutorialTemplates
        {
            internal sealed partial class PartTemplate
            {
                /// <summary>
                /// Searched in array order by FindResource. It may be null, in which case only
                /// Application.Current is consulted, and entries that are neither a VisualElement
                /// nor an Application are skipped.
                /// </summary>
                internal object[] parentValues;

                /// <summary>
                /// Each call creates a new control tree, so every row gets its own controls, whose
                /// bindings resolve against the BindingContext the host list gives the returned
                /// Grid.
                /// </summary>
                internal object LoadDataTemplate()
                {
                    var root = new Grid();
                    // The Auto column takes the icon frame's width, 24 plus a 5 margin on each
                    // side (34), and the second column fills whatever width is left.
                    root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                    root.ColumnDefinitions.Add(new ColumnDefinition());

                    var iconFrame = new Frame
                    {
                        Margin = new Thickness(5),
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Start,
                        Padding = new Thickness(4),
                        HasShadow = false,
                        IsClippedToBounds = true,
                        CornerRadius = 8f,
                        BackgroundColor = Color.Transparent,
                        BorderColor = Color.Transparent,
                        HeightRequest = 24,
                        WidthRequest = 24
                    };

                    // The image and the glyph label share this grid's single cell and overlap,
                    // both tinted by ImageColor, so an item can show a picture, a font glyph, or
                    // both.
                    var iconGrid = new Grid();

                    var image = new CustomImage
                    {
                        Margin = new Thickness(0),
                        HeightRequest = 18,
                        WidthRequest = 18
                    };
                    Grid.SetColumn(image, 0);
                    image.SetBinding(Image.SourceProperty, "Image");
                    image.SetBinding(CustomImage.TintColorProperty, "ImageColor");
                    iconGrid.Children.Add(image);

                    var iconLabel = new Label
                    {
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center,
                        Margin = new Thickness(0)
                    };
                    iconLabel.SetBinding(Label.TextProperty, "TextIcon");
                    iconLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                    iconLabel.SetBinding(Label.TextColorProperty, "ImageColor");
                    // This font is read once when the template is built, so a later change to
                    // "fontSolid" does not reach existing rows. The resource is the per-platform
                    // value App.xaml declares.
                    iconLabel.FontFamily = (string)(OnPlatform<string>)FindResource("fontSolid");
                    iconGrid.Children.Add(iconLabel);

                    iconFrame.Content = iconGrid;
                    root.Children.Add(iconFrame);

                    var descriptionLabel = new Label();
                    Grid.SetColumn(descriptionLabel, 1);
                    descriptionLabel.SetBinding(Label.TextProperty, "Description");
                    descriptionLabel.Margin = new Thickness(10);
                    descriptionLabel.HorizontalOptions = LayoutOptions.Start;
                    descriptionLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                    // A dynamic resource, unlike the icon font, so the description colour follows
                    // later changes to "defaultTextColor".
                    descriptionLabel.SetDynamicResource(Label.TextColorProperty, "defaultTextColor");
                    descriptionLabel.VerticalOptions = LayoutOptions.Center;
                    descriptionLabel.SetBinding(Label.FontFamilyProperty, "FontFamily");
                    root.Children.Add(descriptionLabel);

                    var separator = new SeparatorView();
                    // Placed only in the description column and aligned to the bottom, so the line
                    // runs under the text but not under the icon.
                    Grid.SetColumn(separator, 1);
                    separator.VerticalOptions = LayoutOptions.End;
                    separator.SetBinding(VisualElement.IsVisibleProperty, "SeparatorVisible");
                    separator.Margin = new Thickness(0, 0, 0, 0);
                    root.Children.Add(separator);

                    return root;
                }

                /// <summary>
                /// Returns the first match for key and null when nothing has it; for example, with
                /// parentValues holding a page and the application, a key the page defines is taken
                /// from the page.
                /// </summary>
                private object FindResource(string key)
                {
                    if (parentValues != null)
                    {
                        foreach (var parent in parentValues)
                        {
                            // Only this object's own Resources are checked; its parents are not
                            // walked.
                            if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                                return value;
                            if (parent is Application application && application.Resources != null && application.Resources.TryGetValue(key, out var appValue))
                                return appValue;
                        }
                    }

                    // Reached when no entry in parentValues holds the key, even if one of them was
                    // the application itself.
                    var current = Application.Current;
                    if (current != null && current.Resources != null && current.Resources.TryGetValue(key, out var currentValue))
                        return currentValue;

                    return null;
                }
            }
        }
    }
}
