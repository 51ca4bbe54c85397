/*
 * Builds in code the visual tree for one row of the menu item picker, as the content a data
 * template creates for each bound item. The loader keeps the owning view in root, and
 * LoadDataTemplate nests an outer grid, a clipped frame, a two-row content grid holding a text
 * stack with a tap icon, and a bottom separator. Text, title styling, corner radius and visibility
 * are bound to properties of the item. Backgrounds and the description colours follow theme
 * resources by key. A tap on the outer grid goes to the owning view's handler.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese
{
    public partial class MenuItemPickerView : ContentView
    {
        private sealed partial class TapTemplateLoader
        {
            internal object[] parentValues;
            /// <summary>
            /// Must be assigned before LoadDataTemplate runs, because the tap handler is subscribed
            /// through it and a null root throws there.
            /// </summary>
            internal MenuItemPickerView root;

            /// <summary>
            /// Returns the outer grid as an object, with bindings left unresolved until a binding
            /// context, normally the item, flows down to it.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var itemGrid = new Grid();
                // A dynamic resource re-applies when the resource under this key changes, so rows
                // follow theme switches without being rebuilt.
                itemGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "modalBackgroundColor");
                itemGrid.HorizontalOptions = LayoutOptions.FillAndExpand;

                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += root.TapGestureRecognizer_OnTapped;
                // Binding to "." gives the recognizer the inherited item as its own binding
                // context, so the item can be read from the sender inside the shared handler.
                tapGestureRecognizer.SetBinding(BindableObject.BindingContextProperty, new Binding("."));
                itemGrid.GestureRecognizers.Add(tapGestureRecognizer);

                var itemFrame = new CustomListViewItemFrame();
                itemFrame.IsClippedToBounds = true;
                itemFrame.Padding = new Thickness(0d);
                // Corner radius comes from the item, so each row can round its corners
                // differently.
                itemFrame.SetBinding(global::Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, new Binding("CornerRadius", BindingMode.TwoWay));
                itemFrame.HorizontalOptions = LayoutOptions.FillAndExpand;

                var contentGrid = new Grid();
                contentGrid.RowSpacing = 0d;
                contentGrid.IsClippedToBounds = true;
                contentGrid.RowDefinitions.Add(new RowDefinition());
                // Row 0 uses the default star height and takes the remaining space. Row 1 is Auto,
                // so it takes only the separator's height, or none when the separator is hidden.
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var rowGrid = new Grid();
                rowGrid.Padding = new Thickness(0d, 0d, 0d, 0d);
                rowGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "modalBackgroundColor");
                rowGrid.RowSpacing = 0d;
                rowGrid.ColumnSpacing = 0d;
                rowGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
                rowGrid.Margin = new Thickness(0d, 5d, 0d, 5d);

                var textStack = new StackLayout();
                Grid.SetColumn(textStack, 0);
                textStack.Spacing = 0d;
                textStack.VerticalOptions = LayoutOptions.Center;

                var titleLabel = new Label();
                titleLabel.Padding = new Thickness(0d);
                titleLabel.VerticalOptions = LayoutOptions.Center;
                titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
                titleLabel.Margin = new Thickness(8d, 0d, 0d, 3d);
                // Only the title takes colour, size and font family from the item. The two
                // description labels use theme colours and the platform's default named size.
                titleLabel.SetBinding(Label.TextColorProperty, new Binding("TextColor"));
                titleLabel.SetBinding(Label.FontSizeProperty, new Binding("FontSize"));
                titleLabel.SetBinding(Label.FontFamilyProperty, new Binding("FontFamily"));
                titleLabel.LineBreakMode = LineBreakMode.TailTruncation;
                textStack.Children.Add(titleLabel);

                var descriptionLabel = new Label();
                descriptionLabel.Padding = new Thickness(0d);
                descriptionLabel.VerticalOptions = LayoutOptions.Center;
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
                descriptionLabel.Margin = new Thickness(8d, 0d, 0d, 3d);
                descriptionLabel.SetDynamicResource(Label.TextColorProperty, "defaultTextColor");
                descriptionLabel.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
                descriptionLabel.LineBreakMode = LineBreakMode.TailTruncation;
                // Bold text and a 3-unit bottom margin set the first description apart from the
                // second, which has no bottom margin.
                descriptionLabel.FontAttributes = FontAttributes.Bold;
                textStack.Children.Add(descriptionLabel);

                var secondDescriptionLabel = new Label();
                secondDescriptionLabel.Padding = new Thickness(0d);
                secondDescriptionLabel.VerticalOptions = LayoutOptions.Center;
                secondDescriptionLabel.SetBinding(Label.TextProperty, new Binding("Description2"));
                secondDescriptionLabel.Margin = new Thickness(8d, 0d, 0d, 0d);
                secondDescriptionLabel.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
                secondDescriptionLabel.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
                secondDescriptionLabel.LineBreakMode = LineBreakMode.TailTruncation;
                textStack.Children.Add(secondDescriptionLabel);

                rowGrid.Children.Add(textStack);

                var tapIcon = new CustomImage();
                // rowGrid defines no columns, so the icon shares the single cell with the text
                // stack. End alignment pins it to the right edge, where it can overlap long text.
                Grid.SetRow(tapIcon, 0);
                tapIcon.SetValue(Image.SourceProperty, ImageSource.FromFile("cantap"));
                tapIcon.VerticalOptions = LayoutOptions.Center;
                tapIcon.HorizontalOptions = LayoutOptions.End;
                tapIcon.Margin = new Thickness(4d, 0d, 0d, 0d);
                tapIcon.SetDynamicResource(CustomImage.TintColorProperty, "tapButtonColor");
                tapIcon.HeightRequest = 10d;
                tapIcon.WidthRequest = 10d;
                tapIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsTapIconVisible"));
                rowGrid.Children.Add(tapIcon);

                contentGrid.Children.Add(rowGrid);

                var separator = new SeparatorView();
                Grid.SetRow(separator, 1);
                // Lets the item hide its bottom separator, for example on the last row.
                separator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBottomSeparatorVisible"));
                contentGrid.Children.Add(separator);

                itemFrame.Content = contentGrid;
                itemGrid.Children.Add(itemFrame);
                return itemGrid;
            }
        }
    }
}
