/*
 * Builds in code the list template for one word card on the word details page, with a different
 * card layout for iOS and for Android. LoadDataTemplate wraps the card chosen for the running
 * platform in an outer Grid. On iOS the card sits inside two rounded frames and has a separator
 * band. On Android it is a flat grid with a bottom separator and left and right separators shown
 * only on tablets. Both variants fill the same three-row grid from CreateEntryGrid using shared
 * factory methods that differ only in left margin, and both wire taps to the root page's handler.
 */
using System.Collections.Generic;
using Syncfusion.XForms.ProgressBar;
using Xamarin.Forms;

namespace Chinese.Parts.CharacterDrawing.Views
{
	public partial class WordDetailsView : MainContentPage
	{
        private sealed partial class WordTemplate
        {
            // The page whose handlers the cards use
            internal WordDetailsView root;

            /// <summary>
            /// The object return type matches the Func&lt;object&gt; loader that a Xamarin.Forms
            /// DataTemplate accepts, so this can be called once for each card the list creates.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // template layout
                var layout = new Grid();
                // The explicit cast resolves the OnPlatform value for the running platform. iOS
                // cards get 2 on each side and 8 below so the framed cards stand apart; Android
                // cards touch and rely on their drawn separators instead.
                layout.Margin = (Thickness)new OnPlatform<Thickness>
                {
                    // Value = CreateIosView() and Value = CreateAndroidView() are both evaluated
                    // while this initializer runs, so each call builds both card variants; the
                    // cast where the content is added keeps only the current platform's view.
                    Platforms =
                    {
                        new On { Platform = new List<string> { Device.iOS }, Value = new Thickness(2, 0, 2, 8) },
                        new On { Platform = new List<string> { Device.Android }, Value = new Thickness(0, 0, 0, 0) }
                    }
                };

                // platform specific content
                var content = new OnPlatform<View>
                {
                    Platforms =
                    {
                        new On { Platform = new List<string> { Device.iOS }, Value = CreateIosView() },
                        new On { Platform = new List<string> { Device.Android }, Value = CreateAndroidView() }
                    }
                };
                layout.Children.Add((View)content);

                return layout;
            }

            private View CreateIosView()
            {
                // word section
                var entryGrid = CreateEntryGrid();
                // iOS uses a 20 left margin on the text rows, where Android uses 10, to clear the
                // inner frame's rounded corners.
                entryGrid.Children.Add(CreateTitleLabel(20));
                entryGrid.Children.Add(CreateDefinitionLabel(20));
                // The level and pinyin circles share row 0, column 1 and overlap. The level ring
                // spans radius 0.8 to 1 and the pinyin ring spans 0.5 to 0.7, so the pinyin ring
                // draws inside the level ring as a concentric pair.
                entryGrid.Children.Add(CreateLevelProgressCircle());
                entryGrid.Children.Add(CreatePinyinProgressCircle());

                // border section
                var separator = new BoxView
                {
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalOptions = LayoutOptions.Fill
                };
                // The separator fills all of row 2 across both columns, the same cell as the lists
                // label, so it forms a colored band behind that label rather than a thin line.
                Grid.SetRow(separator, 2);
                Grid.SetColumn(separator, 0);
                Grid.SetColumnSpan(separator, 2);
                separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");
                // The band shows only while the item's IsCharacterVisible is true; otherwise the
                // lists label sits on the card background.
                separator.SetBinding(VisualElement.IsVisibleProperty, "IsCharacterVisible");
                entryGrid.Children.Add(separator);

                // Added after the separator because grid children draw in insertion order; adding
                // it first would hide the label under the band.
                entryGrid.Children.Add(CreateListsLabel(20));

                // card content
                var cardGrid = new Grid();
                cardGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
                // Binding BindingContext to "." sets the grid's context explicitly to the
                // inherited list item, the same object the tap gesture's sender carries.
                cardGrid.SetBinding(BindableObject.BindingContextProperty, ".");
                cardGrid.GestureRecognizers.Add(CreateTapGesture());
                cardGrid.Children.Add(entryGrid);
                // cardGrid has a single cell, so the favorite icon overlays the entry grid.
                // Because it is added last, it draws on top at the top-left corner.
                cardGrid.Children.Add(CreateFavoriteIcon());

                // inner frame
                var innerFrame = new Frame
                {
                    HasShadow = false,
                    BorderColor = Color.Transparent,
                    Padding = new Thickness(0),
                    IsClippedToBounds = true,
                    Content = cardGrid
                };
                // The inner frame clips its content to these rounded corners, while the outer
                // frame does not clip.
                innerFrame.SetDynamicResource(Frame.CornerRadiusProperty, "groupCornerRadius");
                innerFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");

                // outer frame
                var outerFrame = new Frame
                {
                    HasShadow = false,
                    BorderColor = Color.Transparent,
                    Padding = new Thickness(0),
                    IsClippedToBounds = false,
                    Content = innerFrame
                };
                // Places the card in the first row of the layout grid created in LoadDataTemplate.
                Grid.SetRow(outerFrame, 0);
                outerFrame.SetDynamicResource(Frame.CornerRadiusProperty, "groupCornerRadius");
                outerFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");

                return outerFrame;
            }

            private View CreateAndroidView()
            {
                // word section
                var entryGrid = CreateEntryGrid();
                entryGrid.Children.Add(CreateTitleLabel(10));
                entryGrid.Children.Add(CreateDefinitionLabel(10));
                entryGrid.Children.Add(CreateLevelProgressCircle());
                entryGrid.Children.Add(CreatePinyinProgressCircle());
                // Android has no separator band, so the lists label sits directly on the card
                // background.
                entryGrid.Children.Add(CreateListsLabel(10));

                // card content
                var cardGrid = new Grid();
                cardGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
                cardGrid.SetBinding(BindableObject.BindingContextProperty, ".");
                cardGrid.GestureRecognizers.Add(CreateTapGesture());
                cardGrid.Children.Add(entryGrid);
                cardGrid.Children.Add(CreateFavoriteIcon());

                // bottom separator
                var bottomSeparator = new SeparatorView
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    VerticalOptions = LayoutOptions.End
                };
                // With End vertical alignment in the single cell, the separator overlays the
                // bottom edge of the card content.
                Grid.SetRow(bottomSeparator, 0);
                // The item decides through IsBottomSeparatorVisible whether this card draws its
                // bottom line.
                bottomSeparator.SetBinding(VisualElement.IsVisibleProperty, "IsBottomSeparatorVisible");
                cardGrid.Children.Add(bottomSeparator);

                // vertical separators
                var leftSeparator = new VerticalSeparatorView
                {
                    HorizontalOptions = LayoutOptions.Start
                };
                Grid.SetRow(leftSeparator, 0);
                // Both vertical separators appear only when the item reports IsTablet, framing the
                // card's left and right edges.
                leftSeparator.SetBinding(VisualElement.IsVisibleProperty, "IsTablet");
                cardGrid.Children.Add(leftSeparator);

                var rightSeparator = new VerticalSeparatorView
                {
                    HorizontalOptions = LayoutOptions.End
                };
                Grid.SetRow(rightSeparator, 0);
                rightSeparator.SetBinding(VisualElement.IsVisibleProperty, "IsTablet");
                cardGrid.Children.Add(rightSeparator);

                return cardGrid;
            }

            private TapGestureRecognizer CreateTapGesture()
            {
                // Each card gets its own recognizer. A single tap is enough to trigger it.
                var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // This reads the root field when the card is built; if root is still null, this
                // line throws a NullReferenceException.
                tapGesture.Tapped += root.CharacterTapGestureRecognizer_OnTapped;
                return tapGesture;
            }

            private static Grid CreateEntryGrid()
            {
                var grid = new Grid
                {
                    Margin = new Thickness(0),
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    BackgroundColor = Color.Transparent,
                    IsClippedToBounds = true
                };
                // The three Auto rows hold the title (0), the definition (1) and the lists label
                // (2). Column 0 takes the remaining width and column 1 sizes to the 20-by-20
                // progress circles.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                return grid;
            }

            private static Label CreateTitleLabel(double leftMargin)
            {
                // character title
                var title = new Label
                {
                    Margin = new Thickness(leftMargin, 5, 5, 5),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontAttributes = FontAttributes.None,
                    FontSize = 26,
                    FontFamily = (string)Application.Current.Resources["chineseFont"],
                    HorizontalTextAlignment = TextAlignment.Start,
                    MaxLines = 1
                };
                Grid.SetRow(title, 0);
                Grid.SetColumn(title, 0);
                // The title spans both columns, so the end-aligned circles in column 1 draw over
                // its right end. One line with tail truncation keeps long titles from pushing the
                // row taller.
                Grid.SetColumnSpan(title, 2);
                // OneTime reads SimplifiedTraditionalSpans once when the binding context is
                // applied, so later changes on the item do not refresh the title.
                title.SetBinding(Label.FormattedTextProperty,
                    new Binding("SimplifiedTraditionalSpans", BindingMode.OneTime));
                title.SetDynamicResource(Label.TextColorProperty, "accentTextColor");
                return title;
            }

            /// <summary>
            /// A Forms9Patch label is used so the definition can be bound as HTML through
            /// HtmlTextProperty, limited to one truncated line.
            /// </summary>
            private static Forms9Patch.Label CreateDefinitionLabel(double leftMargin)
            {
                // Html Definition
                var definition = new Forms9Patch.Label
                {
                    Margin = new Thickness(leftMargin, 5, 5, 5),
                    Lines = 1
                };
                Grid.SetRow(definition, 1);
                Grid.SetColumnSpan(definition, 2);
                definition.SetBinding(Forms9Patch.Label.HtmlTextProperty,
                    new Binding("HtmlDefinition", BindingMode.OneTime));
                definition.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
                return definition;
            }

            private static SfCircularProgressBar CreateLevelProgressCircle()
            {
                // word progress circle
                var progressCircle = new SfCircularProgressBar
                {
                    HorizontalOptions = LayoutOptions.End,
                    Margin = new Thickness(0, 5, 5, 0),
                    HeightRequest = 20,
                    WidthRequest = 20,
                    ShowProgressValue = false,
                    AnimationDuration = 0,
                    VerticalOptions = LayoutOptions.Start,
                    Opacity = 0.6,
                    IndicatorInnerRadius = 0.8,
                    IndicatorOuterRadius = 1,
                    TrackInnerRadius = 0.8,
                    TrackOuterRadius = 1
                };
                Grid.SetRow(progressCircle, 0);
                Grid.SetColumn(progressCircle, 1);
                // The level ring's fill and color come from the item's Level and ProgressColor.
                // Its track color comes from a theme resource so it follows theme changes.
                progressCircle.SetBinding(ProgressBarBase.ProgressProperty, "Level");
                progressCircle.SetBinding(ProgressBarBase.ProgressColorProperty, "ProgressColor");
                progressCircle.SetDynamicResource(ProgressBarBase.TrackColorProperty, "titleBackgroundColor");
                // The level ring is visible only while the item's IsWordVisible is true.
                progressCircle.SetBinding(VisualElement.IsVisibleProperty, "IsWordVisible");
                return progressCircle;
            }

            private static SfCircularProgressBar CreatePinyinProgressCircle()
            {
                // pinyin progress circle
                var progressCircle = new SfCircularProgressBar
                {
                    HorizontalOptions = LayoutOptions.End,
                    Margin = new Thickness(0, 5, 5, 0),
                    HeightRequest = 20,
                    WidthRequest = 20,
                    ShowProgressValue = false,
                    TrackColor = Color.Transparent,
                    AnimationDuration = 0,
                    VerticalOptions = LayoutOptions.Start,
                    Opacity = 0.6,
                    IndicatorInnerRadius = 0.5,
                    IndicatorOuterRadius = 0.7,
                    TrackInnerRadius = 0.5,
                    TrackOuterRadius = 0.7
                };
                Grid.SetRow(progressCircle, 0);
                Grid.SetColumn(progressCircle, 1);
                progressCircle.SetBinding(ProgressBarBase.ProgressProperty, "PinyinLevel");
                // Unlike the level ring, the pinyin color is a fixed theme resource rather than a
                // per-item binding.
                progressCircle.SetDynamicResource(ProgressBarBase.ProgressColorProperty, "pinyinColor");
                progressCircle.SetBinding(VisualElement.IsVisibleProperty, "IsPinyinProgressVisible");
                return progressCircle;
            }

            private static Label CreateListsLabel(double leftMargin)
            {
                // Lists label
                var lists = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Fill,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    Margin = new Thickness(leftMargin, 3, 0, 3),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                Grid.SetRow(lists, 2);
                Grid.SetColumn(lists, 0);
                Grid.SetColumnSpan(lists, 2);
                // Shows the item's LISTS text once, through a OneTime binding.
                lists.SetBinding(Label.TextProperty, new Binding("LISTS", BindingMode.OneTime));
                lists.SetDynamicResource(Label.TextColorProperty, "groupTextColor");
                return lists;
            }

            private static Label CreateFavoriteIcon()
            {
                // Favorite Icon
                var favoriteIcon = new Label
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, -1, 0, 0),
                    Text = "\uF02E",
                    FontFamily = (OnPlatform<string>)Application.Current.Resources["fontSolid"]
                };
                Grid.SetRowSpan(favoriteIcon, 1);
                favoriteIcon.SetDynamicResource(Label.FontSizeProperty, "mediumFont");
                favoriteIcon.SetDynamicResource(Label.TextColorProperty, "pinkTextColor");
                // The icon is shown only when the item's FAVORITE value is true. Its size, color
                // and opacity follow theme resources.
                favoriteIcon.SetBinding(VisualElement.IsVisibleProperty, "FAVORITE");
                favoriteIcon.SetDynamicResource(VisualElement.OpacityProperty, "favoriteOpacity");
                return favoriteIcon;
            }
        }
    }
}
