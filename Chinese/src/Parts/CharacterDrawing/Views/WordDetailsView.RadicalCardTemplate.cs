/*
 * Builds the radical card view in code as a two-row grid. The first row is a header with a bound
 * caption and a show-more/less button, and the second row holds large character text with an
 * overlay that is shown when IsVisibleLockedFeature is true. Local factory functions create fresh
 * controls, and the method assembles separate iOS and Android trees before wrapping them in
 * OnPlatform. Content, visibility and colours come from bindings against the inherited binding
 * context and from dynamic resources, while clicks and context changes are routed to the page's
 * handlers.
 */
using Chinese.Parts.Classes;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing.Views
{
    public partial class WordDetailsView : MainContentPage
    {
        private object LoadRadicalComponentTemplate()
        {
            // Looks in the page's own dictionary first and falls back to the application
            // dictionary, so a page-level key overrides an app-wide one. The lookup happens once,
            // so unlike SetDynamicResource, later changes to the resource are not picked up.
            object FindTemplateResource(string key)
            {
                if (Resources != null && Resources.TryGetValue(key, out var value))
                    return value;
                return Application.Current.Resources[key];
            }

            // Row 0 is fixed at 50.5 to match the header's HeightRequest, and row 1 sizes to its
            // content. Clipping keeps the header button's negative margin from drawing outside the
            // card.
            Grid CreatePlatformGrid()
            {
                var platformGrid = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    IsClippedToBounds = true
                };
                platformGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50.5) });
                platformGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                return platformGrid;
            }

            // Each call returns new controls because a view can have only one parent, and the iOS
            // and Android trees each need their own header.
            Grid CreateRadicalHeader()
            {
                var header = new Grid
                {
                    HeightRequest = 50.5,
                    RowSpacing = 0
                };
                Grid.SetRow(header, 0);
                header.SetBinding(VisualElement.BackgroundColorProperty, "ModalBackgroundColor");

                var headerLabel = new SmallCapsLabel
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.End,
                    Margin = new Thickness(20, 0, 0, 0),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 13
                };
                headerLabel.SetBinding(Label.TextProperty, "RadicalComponentLabel");
                headerLabel.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
                header.Children.Add(headerLabel);

                // The bottom margin of -13 lets the button extend 13 units below the header's
                // bottom edge, so it sits on the boundary between the header and the card.
                var showMoreLessButton = new Button
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.End,
                    Margin = new Thickness(0, 0, 8, -13),
                    Padding = new Thickness(0),
                    FontAttributes = FontAttributes.Bold,
                    BackgroundColor = Color.Transparent
                };
                showMoreLessButton.SetDynamicResource(Button.TextColorProperty, "accentTextColor");
                showMoreLessButton.SetBinding(Button.TextProperty, "RadicalComponentButton");
                // Binding to "." gives the button the same object as the template's context, so
                // the click handler can reach the item through the button.
                showMoreLessButton.SetBinding(BindableObject.BindingContextProperty, ".");
                showMoreLessButton.Clicked += ShowMoreLessHandle_Clicked;
                showMoreLessButton.SetBinding(VisualElement.IsVisibleProperty, "RadicalComponentButtonVisible");
                header.Children.Add(showMoreLessButton);

                return header;
            }

            CustomLabel CreateRadicalText()
            {
                var radicalText = new CustomLabel
                {
                    FontFamily = (string)FindTemplateResource("chineseFont"),
                    FontSize = 35,
                    Margin = new Thickness(3, 8, 3, 8)
                };
                radicalText.SetBinding(Label.TextProperty, "RadicalComponentText");
                radicalText.SetDynamicResource(Label.TextColorProperty, "accentTextColor");
                radicalText.SetBinding(BindableObject.BindingContextProperty, ".");
                // This fires whenever the label receives a new context, so per-item state is
                // re-evaluated when the template is bound to another item.
                radicalText.BindingContextChanged += ShowMoreLess_OnBindingContextChanged;
                radicalText.VerticalOptions = LayoutOptions.Fill;
                radicalText.Characters = true;
                radicalText.HorizontalTextAlignment = TextAlignment.Center;
                radicalText.HorizontalOptions = LayoutOptions.Center;
                return radicalText;
            }

            Label CreateLockIcon()
            {
                var lockIcon = new Label
                {
                    Text = "\uF023",
                    TextColor = Color.DarkOrange,
                    FontSize = 20,
                    Margin = new Thickness(10),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                lockIcon.SetDynamicResource(Label.FontFamilyProperty, "fontSolid");
                return lockIcon;
            }

            // Both the content card and the overlay use this factory on iOS, so they get identical
            // margins and occupy the same area of row 1.
            Frame CreateCardFrame()
            {
                var cardFrame = new Frame
                {
                    Margin = new Thickness(2, 11, 2, 2),
                    HasShadow = false,
                    Padding = new Thickness(0),
                    IsClippedToBounds = false
                };
                Grid.SetRow(cardFrame, 1);
                cardFrame.SetDynamicResource(Frame.CornerRadiusProperty, "groupCornerRadius");
                cardFrame.SetBinding(Frame.BorderColorProperty, "FrameBorderColor");
                cardFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
                return cardFrame;
            }

            var templateGrid = new Grid { Margin = new Thickness(0) };
            templateGrid.SetBinding(VisualElement.BackgroundColorProperty, "ModalBackgroundColor");

            // iOS layout
            var iosGrid = CreatePlatformGrid();
            iosGrid.Children.Add(CreateRadicalHeader());

            var outerFrame = CreateCardFrame();
            // The inner frame clips the text to the rounded corners, and groupInnerMargin controls
            // how far it is inset from the outer frame's border.
            var innerFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                IsClippedToBounds = true
            };
            innerFrame.SetDynamicResource(Frame.CornerRadiusProperty, "groupCornerRadius");
            innerFrame.SetDynamicResource(View.MarginProperty, "groupInnerMargin");
            innerFrame.SetBinding(Frame.BorderColorProperty, "FrameBorderColor");
            innerFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
            innerFrame.Content = CreateRadicalText();
            outerFrame.Content = innerFrame;
            iosGrid.Children.Add(outerFrame);

            // The overlay is added after the card in the same row, so it is drawn on top of it. An
            // opacity of 0.97 lets the card show through faintly while it is visible.
            var lockFrame = CreateCardFrame();
            lockFrame.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleLockedFeature");
            lockFrame.Opacity = 0.97;
            lockFrame.Content = CreateLockIcon();
            iosGrid.Children.Add(lockFrame);

            // Android layout
            var androidGrid = CreatePlatformGrid();
            androidGrid.Children.Add(CreateRadicalHeader());

            // The body grid declares no rows, so every child placed in row 0 shares the same
            // single cell and overlaps the others in the order they are added.
            var bodyGrid = new Grid
            {
                Margin = new Thickness(0, 11, 0, 2),
                Padding = new Thickness(0),
                IsClippedToBounds = false
            };
            Grid.SetRow(bodyGrid, 1);
            bodyGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
            bodyGrid.Children.Add(CreateRadicalText());

            // The overlay is added after the text, so when IsVisibleLockedFeature is true its
            // background covers the character.
            var lockGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                IsClippedToBounds = false
            };
            Grid.SetRow(lockGrid, 0);
            lockGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
            lockGrid.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleLockedFeature");
            lockGrid.Children.Add(CreateLockIcon());
            bodyGrid.Children.Add(lockGrid);

            // The top and bottom separators are always shown, drawing horizontal rules at the
            // edges of the body.
            var topSeparator = new SeparatorView { VerticalOptions = LayoutOptions.Start };
            Grid.SetRow(topSeparator, 0);
            bodyGrid.Children.Add(topSeparator);

            var bottomSeparator = new SeparatorView { VerticalOptions = LayoutOptions.End };
            Grid.SetRow(bottomSeparator, 0);
            bodyGrid.Children.Add(bottomSeparator);

            var leftSeparator = new VerticalSeparatorView { HorizontalOptions = LayoutOptions.Start };
            Grid.SetRow(leftSeparator, 0);
            // The side separators appear only when IsTablet is true.
            leftSeparator.SetBinding(VisualElement.IsVisibleProperty, "IsTablet");
            bodyGrid.Children.Add(leftSeparator);

            var rightSeparator = new VerticalSeparatorView { HorizontalOptions = LayoutOptions.End };
            Grid.SetRow(rightSeparator, 0);
            rightSeparator.SetBinding(VisualElement.IsVisibleProperty, "IsTablet");
            bodyGrid.Children.Add(rightSeparator);

            androidGrid.Children.Add(bodyGrid);

            // OnPlatform converts to the value whose platform name matches the current runtime
            // platform, so only one of the two trees is attached. Both trees are still fully built
            // and bound on every call.
            var platformView = new OnPlatform<View>();
            platformView.Platforms.Add(new On { Platform = new[] { "iOS" }, Value = iosGrid });
            platformView.Platforms.Add(new On { Platform = new[] { "Android" }, Value = androidGrid });
            templateGrid.Children.Add(platformView);

            // Every binding here resolves by property name against whatever context the template
            // is given.
            return templateGrid;
        }
    }
}
