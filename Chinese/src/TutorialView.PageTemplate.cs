/*
 * Builds the visual tree for one tutorial page in code and returns it as an object. The tree is a
 * vertical scroll view around a four-row grid: an optional tinted icon badge, a title, an optional
 * Chinese title, and a nested grid of content cards. Almost all text, images, lists, margins and
 * visibility flags come from bindings to named properties of the binding context the tree
 * inherits. Colours, fonts and brushes come from dynamic resources looked up by key, so a resource
 * change updates the view without rebuilding it. Item lists render through BindableLayout with
 * templates from TutorialTemplates, and the parts and swipe lists hand this view to their
 * templates through parentValues.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Chinese;

namespace Chinese
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TutorialView : CustomContentView
    {
        /// <summary>
        /// Each call builds a new, independent tree and returns it as an object, though it is
        /// always a ScrollView. No BindingContext is set here, so every binding resolves against
        /// whatever context the caller's parent supplies.
        /// </summary>
        private object LoadTutorialTemplate()
        {
            var scrollView = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            // iOS gets 15 units of top padding and Android none. Any other platform matches
            // neither case and keeps the ScrollView's default padding.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    scrollView.Padding = new Thickness(15, 15, 15, 0);
                    break;
                case Device.Android:
                    scrollView.Padding = new Thickness(15, 0, 15, 0);
                    break;
            }

            // RowSpacing is zero, so no spacing gaps appear between the header rows. Rows 0 to 2
            // size to their content, and row 3, the star row, takes the remaining height for the
            // content cards.
            var mainGrid = new Grid { RowSpacing = 0 };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition());

            var imageFrame = new Frame
            {
                Padding = new Thickness(4),
                CornerRadius = 12,
                HorizontalOptions = LayoutOptions.Center,
                HasShadow = false
            };
            Grid.SetRow(imageFrame, 0);
            // Background and border both use the accentTextColor key, so the frame draws as a
            // solid rounded badge. It adds 4 units of padding around the 50 by 50 icon.
            imageFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "accentTextColor");
            imageFrame.SetDynamicResource(Frame.BorderColorProperty, "accentTextColor");
            imageFrame.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleImage");

            var image = new CustomImage
            {
                WidthRequest = 50,
                HeightRequest = 50
            };
            image.SetBinding(Image.SourceProperty, "Image");
            // The tint is a fixed white rather than a dynamic resource, so the icon stays white on
            // the accent badge whatever the theme.
            image.SetValue(CustomImage.TintColorProperty, Color.White);
            imageFrame.Content = image;
            mainGrid.Children.Add(imageFrame);

            var titleLabel = new Label
            {
                Margin = new Thickness(10, 15, 10, 5),
                HorizontalOptions = LayoutOptions.Center,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(titleLabel, 1);
            titleLabel.SetBinding(Label.TextProperty, "Title");
            titleLabel.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
            mainGrid.Children.Add(titleLabel);

            var titleChineseLabel = new Label
            {
                Margin = new Thickness(10, 5, 10, 10),
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(titleChineseLabel, 2);
            titleChineseLabel.SetBinding(Label.TextProperty, "TitleChinese");
            titleChineseLabel.SetDynamicResource(Label.FontSizeProperty, "xlargeFont");
            titleChineseLabel.SetDynamicResource(Label.TextColorProperty, "defaultTextColor");
            titleChineseLabel.SetDynamicResource(Label.FontFamilyProperty, "chineseFont");
            titleChineseLabel.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleChinese");
            mainGrid.Children.Add(titleChineseLabel);

            // Cards go in rows 0, 1, 3 and 5. Row 2 is a fixed 10-unit gap between the big parts
            // list and the parts card.
            var contentGrid = new Grid { Padding = new Thickness(0, 10, 0, 0) };
            Grid.SetRow(contentGrid, 3);
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Descriptions card
            var descriptionsGroup = new GroupView { Margin = new Thickness(0, 0, 0, 0) };
            Grid.SetRow(descriptionsGroup, 0);
            Grid.SetColumn(descriptionsGroup, 0);
            descriptionsGroup.SetDynamicResource(GroupView.BrushProperty, "cardTopBrush2");
            descriptionsGroup.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleDescriptions");

            var descriptionsLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(10)
            };
            Grid.SetRow(descriptionsLayout, 0);
            descriptionsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Descriptions");
            // Description items use the template returned by CreatePartTemplate. The other lists
            // build their DataTemplate from a TutorialTemplates loader method.
            BindableLayout.SetItemTemplate(descriptionsLayout, CreatePartTemplate());
            descriptionsGroup.SetValue(GroupView.ViewProperty, descriptionsLayout);
            contentGrid.Children.Add(descriptionsGroup);

            // Big parts
            var bigPartsLayout = new StackLayout { Orientation = StackOrientation.Vertical };
            Grid.SetRow(bigPartsLayout, 1);
            bigPartsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "BigParts");
            // The margin comes from the bound BigPartsMargin property, so the binding context
            // controls the spacing around this list.
            bigPartsLayout.SetBinding(View.MarginProperty, "BigPartsMargin");
            bigPartsLayout.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleBigParts");
            // The DataTemplate wraps a method group. LoadDataTemplate on this single
            // BigPartTemplate instance runs each time an item view is created, so that one
            // instance is shared by all big part items.
            BindableLayout.SetItemTemplate(bigPartsLayout, new DataTemplate(new TutorialTemplates.BigPartTemplate().LoadDataTemplate));
            contentGrid.Children.Add(bigPartsLayout);

            // Parts card
            var partsGroup = new GroupView { Margin = new Thickness(0) };
            Grid.SetRow(partsGroup, 3);
            Grid.SetColumn(partsGroup, 0);
            partsGroup.SetDynamicResource(GroupView.BrushProperty, "cardTopBrush2");
            partsGroup.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleParts");

            var partsLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(5)
            };
            partsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Parts");
            // parentValues passes this TutorialView into the template. Each list gets its own
            // PartTemplate instance.
            BindableLayout.SetItemTemplate(partsLayout, new DataTemplate(new TutorialTemplates.PartTemplate { parentValues = new object[] { this } }.LoadDataTemplate));
            partsGroup.SetValue(GroupView.ViewProperty, partsLayout);
            contentGrid.Children.Add(partsGroup);

            // Swipe card
            var swipeGroup = new GroupView { Margin = new Thickness(0) };
            Grid.SetRow(swipeGroup, 5);
            Grid.SetColumn(swipeGroup, 0);
            swipeGroup.SetDynamicResource(GroupView.BrushProperty, "cardTopBrush2");
            swipeGroup.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleSwipe");

            var swipeGrid = new Grid { Margin = new Thickness(5) };
            swipeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Row 1 has a fixed height of zero and holds no child, so the header in row 0 and the
            // list in row 2 are separated only by the grid's row spacing.
            swipeGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0) });
            swipeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // This grid stacks the swipe icon above its label and centres both horizontally inside
            // the card.
            var swipeHeaderGrid = new Grid { HorizontalOptions = LayoutOptions.Center };
            Grid.SetRow(swipeHeaderGrid, 0);
            swipeHeaderGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            swipeHeaderGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var swipeImage = new CustomImage
            {
                Source = "swipe",
                Margin = new Thickness(5),
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(swipeImage, 0);
            // Unlike the white top icon, this tint follows the defaultTextColor key, the same key
            // as the label below it.
            swipeImage.SetDynamicResource(CustomImage.TintColorProperty, "defaultTextColor");
            swipeHeaderGrid.Children.Add(swipeImage);

            var swipeLabel = new Label
            {
                Margin = new Thickness(5),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(swipeLabel, 1);
            swipeLabel.SetBinding(Label.TextProperty, "SwipeLabel");
            swipeLabel.SetDynamicResource(Label.TextColorProperty, "defaultTextColor");
            swipeHeaderGrid.Children.Add(swipeLabel);
            swipeGrid.Children.Add(swipeHeaderGrid);

            var swipePartsLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0)
            };
            Grid.SetRow(swipePartsLayout, 2);
            swipePartsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "SwipeParts");
            // The list binds the same IsVisibleSwipe flag as the card that contains it.
            swipePartsLayout.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleSwipe");
            BindableLayout.SetItemTemplate(swipePartsLayout, new DataTemplate(new TutorialTemplates.PartTemplate { parentValues = new object[] { this } }.LoadDataTemplate));
            swipeGrid.Children.Add(swipePartsLayout);

            // As with the other cards, the GroupView takes its content through ViewProperty
            // instead of a Content property.
            swipeGroup.SetValue(GroupView.ViewProperty, swipeGrid);
            contentGrid.Children.Add(swipeGroup);

            // contentGrid was assigned to row 3 earlier, so it fills the star row under the
            // header.
            mainGrid.Children.Add(contentGrid);
            scrollView.Content = mainGrid;
            return scrollView;
        }
    }
}
