/*
 * Builds the data template for grammar entries on the word details page, giving each entry a
 * different shape per platform. The template's factory picks an iOS or Android builder when an
 * item is created, and both builders stack a shared character header above a card that holds the
 * shared grammar label. Every view takes its values from the item's binding context (Character,
 * GrammarSpans, IsVisibleGrammar, FrameBorderColor, IsTablet) and from dynamic resources, so a
 * theme change restyles items that already exist.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Chinese.Parts.Classes;

using Label = Xamarin.Forms.Label;
using Grid = Xamarin.Forms.Grid;


namespace Chinese.Parts.CharacterDrawing.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WordDetailsView : MainContentPage
    {
        public WordDetailsView()
        {
            // Loads the XAML-declared part of the page; the grammar item template is built in code
            // instead.
            InitializeComponent();
        }

        private DataTemplate CreateGrammarItemTemplate()
        {
            // The factory runs for each item the list creates, so every entry gets its own tree of
            // views rather than sharing one instance.
            return new DataTemplate(() =>
            {
                var root = new Grid();

                View platformView = null;
                // On a platform other than iOS or Android neither builder runs, and the item is
                // just an empty grid.
                if (Device.RuntimePlatform == Device.iOS)
                    platformView = CreateIosGrammarItem();
                else if (Device.RuntimePlatform == Device.Android)
                    platformView = CreateAndroidGrammarItem();

                if (platformView != null)
                    root.Children.Add(platformView);

                return root;
            });
        }

        /// <summary>
        /// Two nested frames make the rounded card. The outer frame is unclipped and carries the
        /// 11-unit top gap. The inner frame clips its content to the shared corner radius, so the
        /// background of the content grid can't spill past the corners. Both frames bind their
        /// border to the item's FrameBorderColor.
        /// </summary>
        private static View CreateIosGrammarItem()
        {
            var container = new Grid
            {
                Margin = new Thickness(0, 0, 0, 8),
                RowSpacing = 0
            };
            // Two auto-sized rows: the header stays in the default row 0, and the card is placed
            // in row 1.
            container.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            container.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            container.Children.Add(CreateCharacterHeader());

            var outerFrame = new Frame
            {
                Margin = new Thickness(2, 11, 2, 0),
                HasShadow = false,
                Padding = new Thickness(0),
                IsClippedToBounds = false
            };
            Grid.SetRow(outerFrame, 1);
            outerFrame.SetDynamicResource(Frame.CornerRadiusProperty, "groupCornerRadius");
            outerFrame.SetBinding(Frame.BorderColorProperty, "FrameBorderColor");
            outerFrame.SetDynamicResource(View.BackgroundColorProperty, "listViewItemBackgroundColor");

            var innerFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                IsClippedToBounds = true
            };
            innerFrame.SetDynamicResource(Frame.CornerRadiusProperty, "groupCornerRadius");
            // The inner margin comes from a resource, which insets the inner frame within the
            // outer one.
            innerFrame.SetDynamicResource(View.MarginProperty, "groupInnerMargin");
            innerFrame.SetBinding(Frame.BorderColorProperty, "FrameBorderColor");
            innerFrame.SetDynamicResource(View.BackgroundColorProperty, "listViewItemBackgroundColor");

            var content = new Grid
            {
                Margin = new Thickness(5, 0, 5, 0)
            };
            content.SetDynamicResource(View.BackgroundColorProperty, "listViewItemBackgroundColor");
            content.Children.Add(CreateGrammarLabel());

            innerFrame.Content = content;
            outerFrame.Content = innerFrame;
            container.Children.Add(outerFrame);

            return container;
        }

        /// <summary>
        /// Android uses plain grids instead of frames and draws the card edges with separator
        /// views, so its card has no rounded corners.
        /// </summary>
        private static View CreateAndroidGrammarItem()
        {
            var container = new Grid
            {
                Margin = new Thickness(0, 0, 0, 8),
                RowSpacing = 0
            };
            container.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            container.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            container.Children.Add(CreateCharacterHeader());

            var body = new Grid
            {
                Margin = new Thickness(0, 11, 0, 0),
                Padding = new Thickness(0),
                IsClippedToBounds = false
            };
            Grid.SetRow(body, 1);
            body.SetDynamicResource(View.BackgroundColorProperty, "listViewItemBackgroundColor");

            var content = new Grid
            {
                Margin = new Thickness(0, 0, 0, 0)
            };
            content.SetDynamicResource(View.BackgroundColorProperty, "listViewItemBackgroundColor");

            // The content grid has no row or column definitions, so the label and all four
            // separators share one cell and overlap; each separator's layout options pin it to the
            // top, bottom, left or right edge.
            content.Children.Add(CreateGrammarLabel());
            content.Children.Add(new SeparatorView { VerticalOptions = LayoutOptions.Start });
            content.Children.Add(new SeparatorView { VerticalOptions = LayoutOptions.End });

            var leftSeparator = new VerticalSeparatorView { HorizontalOptions = LayoutOptions.Start };
            Grid.SetRow(leftSeparator, 0);
            // The side separators show only when the item's IsTablet is true; otherwise only the
            // top and bottom lines frame the card.
            leftSeparator.SetBinding(View.IsVisibleProperty, "IsTablet");
            content.Children.Add(leftSeparator);

            var rightSeparator = new VerticalSeparatorView { HorizontalOptions = LayoutOptions.End };
            Grid.SetRow(rightSeparator, 0);
            rightSeparator.SetBinding(View.IsVisibleProperty, "IsTablet");
            content.Children.Add(rightSeparator);

            body.Children.Add(content);
            container.Children.Add(body);

            return container;
        }

        private static View CreateCharacterHeader()
        {
            // The fixed 42.5 height, together with the label's bottom alignment, sets the caption
            // just above the card's top margin.
            var header = new Grid
            {
                HeightRequest = 42.5
            };

            var label = new SmallCapsLabel
            {
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.TailTruncation,
                Margin = new Thickness(20, 0, 0, 0),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetColumn(label, 0);
            // A OneTime binding reads Character when the binding context is set, so later changes
            // to that property on the same item don't update the label.
            label.SetBinding(Label.TextProperty, new Binding("Character", BindingMode.OneTime));
            label.SetDynamicResource(Label.TextColorProperty, "lightTextColor");

            header.Children.Add(label);
            return header;
        }

        /// <summary>
        /// Shared by both layouts, this label shows the formatted GrammarSpans and hides itself
        /// whenever IsVisibleGrammar is false.
        /// </summary>
        private static Label CreateGrammarLabel()
        {
            var label = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(5, 5, 5, 5),
                LineHeight = 1.1
            };
            label.SetBinding(Label.FormattedTextProperty, new Binding("GrammarSpans", BindingMode.OneTime));
            label.SetDynamicResource(Label.TextColorProperty, "defaultTextColor");
            label.SetBinding(View.IsVisibleProperty, "IsVisibleGrammar");
            return label;
        }
    }
}
