/*
 * Builds in code the row template for a history list in the dictionary view, as a Grid that holds
 * an OnPlatform<View> with one iOS row and one Android row. Each row binds its labels, two
 * concentric progress rings, a tap icon, a date label and a separator to properties of the item's
 * binding context. Theme colors come from dynamic resources and follow later resource changes.
 * Fonts are resolved once, at build time, by FindStaticResource, which searches parentValues
 * before the application's resources, so parentValues needs to be filled before LoadDataTemplate
 * runs.
 */
using System.Collections.Generic;
using Chinese.Parts.Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.ProgressBar;

namespace Chinese.Parts.Dictionary
{
    public partial class DictionaryView : CustomContentView
    {
        private sealed partial class HistoryItemTemplateLoader
        {
            // Resource holders searched before the application's resources
            internal object[] parentValues = new object[0];

            /// <summary>
            /// Returns a new root Grid on each call, so every row gets its own view tree. Both
            /// platform rows are built on every call, but only the one for the running platform is
            /// added to the root.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var root = new Grid();
                // A dynamic resource, so the root keeps tracking the "backgroundColor" entry if
                // the resource dictionary changes after the row exists.
                root.SetDynamicResource(VisualElement.BackgroundColorProperty, "backgroundColor");

                // No Default is set, so only "iOS" and "Android" resolve to a row when this is
                // converted to a View at the end.
                var platformView = new OnPlatform<View>();

                // iOS row
                var iosFrame = new CustomListViewItemFrame();
                // One-way from the item's CornerRadius. IsClippedToBounds and zero padding make
                // the inner grid fill the frame and be cut by the rounded corners.
                iosFrame.SetBinding(Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, new Binding("CornerRadius", BindingMode.OneWay));
                iosFrame.IsClippedToBounds = true;
                iosFrame.Padding = new Thickness(0);
                // The per-item margin lives on the iOS frame only; the Android row has no frame
                // and no margin binding.
                iosFrame.SetBinding(View.MarginProperty, new Binding("ItemMargin"));

                var iosContainer = new Grid
                {
                    RowSpacing = 0,
                    IsClippedToBounds = true
                };
                // Row 0 is star-sized for the content grid, and row 1 is auto-sized so it
                // collapses when the separator views in it are hidden.
                iosContainer.RowDefinitions.Add(new RowDefinition());
                iosContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var iosLayout = new Grid
                {
                    Padding = new Thickness(0, 0, 0, 0),
                    Margin = new Thickness(0, 0, 0, 0),
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    IsClippedToBounds = true,
                    MinimumHeightRequest = 60
                };
                // Background comes from the item, not a theme resource, so each entry can be
                // colored on its own.
                iosLayout.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BackgroundColor"));
                // Three rows: auto for the word, star for the definition, and auto for the date.
                iosLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                iosLayout.RowDefinitions.Add(new RowDefinition());
                iosLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Three columns: a star text column, then two auto columns for the progress rings
                // (column 1) and the tap icon (column 2).
                iosLayout.ColumnDefinitions.Add(new ColumnDefinition());
                iosLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                iosLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var iosFavorite = new Label
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, -1, 0, 0),
                    Text = "\uF02E"
                };
                // Spanning 2 rows and 3 columns with Start alignment pins the glyph to the
                // top-left corner, over the word and definition. The -1 top margin pushes it
                // against the top edge.
                Grid.SetRowSpan(iosFavorite, 2);
                Grid.SetColumnSpan(iosFavorite, 3);
                iosFavorite.SetDynamicResource(Label.FontSizeProperty, "mediumFont");
                iosFavorite.SetDynamicResource(Label.TextColorProperty, "pinkTextColor");
                // The resource must be an OnPlatform<string>, or this cast throws. The implicit
                // conversion to string then picks the font for the running platform.
                iosFavorite.FontFamily = (OnPlatform<string>)FindStaticResource("fontSolid");
                // Shown only while the item's FAVORITE is true.
                iosFavorite.SetBinding(VisualElement.IsVisibleProperty, new Binding("FAVORITE"));
                // Only the iOS glyph takes its opacity from a resource; the Android glyph keeps
                // full opacity.
                iosFavorite.SetDynamicResource(VisualElement.OpacityProperty, "favoriteOpacity");
                iosLayout.Children.Add(iosFavorite);

                var iosWord = new Label
                {
                    Margin = new Thickness(20, 5, 5, 5),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontAttributes = FontAttributes.None,
                    FontSize = 26,
                    MaxLines = 1
                };
                // Spans columns 0 and 1, so the word can run under the progress rings in column 1.
                // MaxLines 1 and tail truncation keep it to one line.
                Grid.SetRow(iosWord, 0);
                Grid.SetColumn(iosWord, 0);
                Grid.SetColumnSpan(iosWord, 2);
                // OneTime still re-evaluates when the binding context changes, as on a recycled
                // row. It does not follow later changes to the property on the same item.
                iosWord.SetBinding(Label.FormattedTextProperty, new Binding("SimplifiedTraditionalSpans", BindingMode.OneTime));
                iosWord.SetDynamicResource(Label.TextColorProperty, "accentTextColor");
                // Unlike fontSolid, chineseFont must resolve to a plain string, or this cast
                // throws.
                iosWord.FontFamily = (string)FindStaticResource("chineseFont");
                iosLayout.Children.Add(iosWord);

                // A Forms9Patch label is used so that HtmlDefinition is rendered as HTML markup
                // rather than plain text.
                var iosDefinition = new Forms9Patch.Label();
                Grid.SetRow(iosDefinition, 1);
                Grid.SetColumn(iosDefinition, 0);
                Grid.SetColumnSpan(iosDefinition, 2);
                iosDefinition.SetBinding(Forms9Patch.Label.HtmlTextProperty, new Binding("HtmlDefinition", BindingMode.OneTime));
                // The 20-unit left inset matches the word label, so the text of both lines starts
                // at the same x.
                iosDefinition.SetValue(View.MarginProperty, new Thickness(20, 5, 5, 5));
                // One line, no auto-fit shrinking, and tail truncation: a long definition is cut
                // with an ellipsis rather than wrapped or scaled down.
                iosDefinition.SetValue(Forms9Patch.Label.LinesProperty, 1);
                iosDefinition.SetValue(Forms9Patch.Label.AutoFitProperty, Forms9Patch.AutoFit.None);
                iosDefinition.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
                iosLayout.Children.Add(iosDefinition);

                // Word progress ring, 20×20, end-aligned in row 0, column 1. It shares that cell
                // with the pinyin ring below.
                var iosWordProgress = new SfCircularProgressBar
                {
                    HorizontalOptions = LayoutOptions.End,
                    Margin = new Thickness(0, 5, 5, 0),
                    HeightRequest = 20,
                    WidthRequest = 20,
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetRow(iosWordProgress, 0);
                Grid.SetColumn(iosWordProgress, 1);
                iosWordProgress.SetBinding(ProgressBarBase.ProgressProperty, new Binding("Level"));
                iosWordProgress.SetValue(SfCircularProgressBar.ShowProgressValueProperty, false);
                iosWordProgress.SetBinding(ProgressBarBase.ProgressColorProperty, new Binding("ProgressColor"));
                iosWordProgress.SetDynamicResource(ProgressBarBase.TrackColorProperty, "titleBackgroundColor");
                // Zero duration makes the ring show its bound Level at once instead of animating
                // from a previous value when the row is rebound.
                iosWordProgress.SetValue(ProgressBarBase.AnimationDurationProperty, 0);
                // On iOS the ring is dimmed through opacity; the Android copy toggles IsVisible
                // instead.
                iosWordProgress.SetBinding(VisualElement.OpacityProperty, new Binding("WordProgressOpacity"));
                // Radii 0.8 to 1.0 draw this ring at the outer edge of the 20×20 box. The pinyin
                // ring uses 0.5 to 0.7, so both fit in the same cell as concentric rings without
                // touching.
                iosWordProgress.SetValue(SfCircularProgressBar.IndicatorInnerRadiusProperty, 0.8);
                iosWordProgress.SetValue(SfCircularProgressBar.IndicatorOuterRadiusProperty, 1d);
                iosWordProgress.SetValue(SfCircularProgressBar.TrackInnerRadiusProperty, 0.8);
                iosWordProgress.SetValue(SfCircularProgressBar.TrackOuterRadiusProperty, 1d);
                iosLayout.Children.Add(iosWordProgress);

                // Second ring, placed in the same row and column as the word ring, and drawn after
                // it so it is on top.
                var iosPinyinProgress = new SfCircularProgressBar
                {
                    HorizontalOptions = LayoutOptions.End,
                    Margin = new Thickness(0, 5, 5, 0),
                    HeightRequest = 20,
                    WidthRequest = 20,
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetRow(iosPinyinProgress, 0);
                Grid.SetColumn(iosPinyinProgress, 1);
                iosPinyinProgress.SetBinding(ProgressBarBase.ProgressProperty, new Binding("PinyinLevel"));
                iosPinyinProgress.SetValue(SfCircularProgressBar.ShowProgressValueProperty, false);
                // The progress color comes from a theme resource here, while the word ring's color
                // is bound per item.
                iosPinyinProgress.SetDynamicResource(ProgressBarBase.ProgressColorProperty, "pinyinColor");
                // A transparent track means only the pinyin progress arc is painted. The outer
                // ring alone shows a visible track.
                iosPinyinProgress.SetValue(ProgressBarBase.TrackColorProperty, Color.Transparent);
                iosPinyinProgress.SetValue(ProgressBarBase.AnimationDurationProperty, 0);
                iosPinyinProgress.SetBinding(VisualElement.OpacityProperty, new Binding("PinyinProgressOpacity"));
                iosPinyinProgress.SetValue(SfCircularProgressBar.IndicatorInnerRadiusProperty, 0.5);
                iosPinyinProgress.SetValue(SfCircularProgressBar.IndicatorOuterRadiusProperty, 0.7);
                iosPinyinProgress.SetValue(SfCircularProgressBar.TrackInnerRadiusProperty, 0.5);
                iosPinyinProgress.SetValue(SfCircularProgressBar.TrackOuterRadiusProperty, 0.7);
                iosLayout.Children.Add(iosPinyinProgress);

                // The tap icon sits alone in column 2. The 10-unit top margin roughly centers it
                // against the 20-unit rings, which have a 5-unit top margin.
                var iosTapIcon = new CustomImage
                {
                    Source = "cantap",
                    VerticalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, 10, 8, 0),
                    HeightRequest = 10,
                    WidthRequest = 10
                };
                Grid.SetRow(iosTapIcon, 0);
                Grid.SetColumn(iosTapIcon, 2);
                iosTapIcon.SetDynamicResource(CustomImage.TintColorProperty, "tapButtonColor");
                // Visibility is bound per item, and the icon is tinted from the tapButtonColor
                // resource.
                iosTapIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsTapIconVisible"));
                iosLayout.Children.Add(iosTapIcon);

                // The date uses the platform's Micro named size, fixed when the row is built.
                var iosHistoryDate = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(20, 0, 5, 2),
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
                };
                Grid.SetRow(iosHistoryDate, 2);
                Grid.SetColumn(iosHistoryDate, 0);
                // Spans all three columns, so a long date can use the full width of the bottom
                // row.
                Grid.SetColumnSpan(iosHistoryDate, 3);
                iosHistoryDate.SetBinding(Label.TextProperty, new Binding("HistoryDate"));
                iosHistoryDate.SetDynamicResource(Label.TextColorProperty, "grayTextColor");
                iosLayout.Children.Add(iosHistoryDate);

                iosContainer.Children.Add(iosLayout);

                // A 1-unit strip painted with the list item background across the full width of
                // row 1. The separator drawn over it is inset 20 units, so that inset shows this
                // color rather than whatever lies behind the frame.
                var iosSeparatorBackground = new BoxView
                {
                    HeightRequest = 1
                };
                Grid.SetRow(iosSeparatorBackground, 1);
                iosSeparatorBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
                // Both the strip and the separator follow IsBottomSeparatorVisible. When both are
                // hidden, the auto row collapses and no gap is left.
                iosSeparatorBackground.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBottomSeparatorVisible"));
                iosContainer.Children.Add(iosSeparatorBackground);

                var iosSeparator = new SeparatorView();
                Grid.SetRow(iosSeparator, 1);
                iosSeparator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBottomSeparatorVisible"));
                iosSeparator.Margin = new Thickness(20, 0, 0, 0);
                iosContainer.Children.Add(iosSeparator);

                // The "iOS" key matches the value of Device.RuntimePlatform on iOS, which the
                // OnPlatform conversion compares against.
                iosFrame.Content = iosContainer;
                platformView.Platforms.Add(new On
                {
                    Platform = new List<string> { "iOS" },
                    Value = iosFrame
                });

                // Android row
                var androidLayout = new Grid
                {
                    Padding = new Thickness(0, 0, 0, 0),
                    Margin = new Thickness(0, 0, 0, 0),
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    IsClippedToBounds = true,
                    MinimumHeightRequest = 60
                };
                // The Android row is a bare grid with the same three rows and three columns as the
                // iOS content grid. It has no frame, no corner radius and no item margin.
                androidLayout.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BackgroundColor"));
                androidLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                androidLayout.RowDefinitions.Add(new RowDefinition());
                androidLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                androidLayout.ColumnDefinitions.Add(new ColumnDefinition());
                androidLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                androidLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                // On Android the glyph size is the platform's Small named size, instead of the
                // mediumFont resource used on iOS.
                var androidFavorite = new Label
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, -1, 0, 0),
                    Text = "\uF02E",
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                };
                Grid.SetRowSpan(androidFavorite, 2);
                Grid.SetColumnSpan(androidFavorite, 3);
                androidFavorite.SetDynamicResource(Label.TextColorProperty, "pinkTextColor");
                androidFavorite.FontFamily = (OnPlatform<string>)FindStaticResource("fontSolid");
                androidFavorite.SetBinding(VisualElement.IsVisibleProperty, new Binding("FAVORITE"));
                androidLayout.Children.Add(androidFavorite);

                // An 8-unit left inset instead of 20. The definition and date labels below use the
                // same inset so all three lines align.
                var androidWord = new Label
                {
                    Margin = new Thickness(8, 5, 5, 5),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontAttributes = FontAttributes.None,
                    FontSize = 26,
                    MaxLines = 1
                };
                Grid.SetRow(androidWord, 0);
                Grid.SetColumn(androidWord, 0);
                Grid.SetColumnSpan(androidWord, 2);
                androidWord.SetBinding(Label.FormattedTextProperty, new Binding("SimplifiedTraditionalSpans", BindingMode.OneTime));
                androidWord.SetDynamicResource(Label.TextColorProperty, "accentTextColor");
                androidWord.FontFamily = (string)FindStaticResource("chineseFont");
                androidLayout.Children.Add(androidWord);

                var androidDefinition = new Forms9Patch.Label();
                Grid.SetRow(androidDefinition, 1);
                Grid.SetColumn(androidDefinition, 0);
                Grid.SetColumnSpan(androidDefinition, 2);
                androidDefinition.SetBinding(Forms9Patch.Label.HtmlTextProperty, new Binding("HtmlDefinition", BindingMode.OneTime));
                androidDefinition.SetValue(View.MarginProperty, new Thickness(8, 5, 5, 5));
                androidDefinition.SetValue(Forms9Patch.Label.LinesProperty, 1);
                androidDefinition.SetValue(Forms9Patch.Label.AutoFitProperty, Forms9Patch.AutoFit.None);
                androidDefinition.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
                androidLayout.Children.Add(androidDefinition);

                var androidWordProgress = new SfCircularProgressBar
                {
                    HorizontalOptions = LayoutOptions.End,
                    Margin = new Thickness(0, 5, 5, 0),
                    HeightRequest = 20,
                    WidthRequest = 20,
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetRow(androidWordProgress, 0);
                Grid.SetColumn(androidWordProgress, 1);
                androidWordProgress.SetBinding(ProgressBarBase.ProgressProperty, new Binding("Level"));
                androidWordProgress.SetValue(SfCircularProgressBar.ShowProgressValueProperty, false);
                androidWordProgress.SetBinding(ProgressBarBase.ProgressColorProperty, new Binding("ProgressColor"));
                androidWordProgress.SetDynamicResource(ProgressBarBase.TrackColorProperty, "titleBackgroundColor");
                androidWordProgress.SetValue(ProgressBarBase.AnimationDurationProperty, 0);
                // On Android the word ring is hidden through IsWordVisible, rather than dimmed
                // through an opacity binding as on iOS.
                androidWordProgress.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsWordVisible"));
                androidWordProgress.SetValue(SfCircularProgressBar.IndicatorInnerRadiusProperty, 0.8);
                androidWordProgress.SetValue(SfCircularProgressBar.IndicatorOuterRadiusProperty, 1d);
                androidWordProgress.SetValue(SfCircularProgressBar.TrackInnerRadiusProperty, 0.8);
                androidWordProgress.SetValue(SfCircularProgressBar.TrackOuterRadiusProperty, 1d);
                androidLayout.Children.Add(androidWordProgress);

                var androidPinyinProgress = new SfCircularProgressBar
                {
                    HorizontalOptions = LayoutOptions.End,
                    Margin = new Thickness(0, 5, 5, 0),
                    HeightRequest = 20,
                    WidthRequest = 20,
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetRow(androidPinyinProgress, 0);
                Grid.SetColumn(androidPinyinProgress, 1);
                androidPinyinProgress.SetBinding(ProgressBarBase.ProgressProperty, new Binding("PinyinLevel"));
                androidPinyinProgress.SetValue(SfCircularProgressBar.ShowProgressValueProperty, false);
                androidPinyinProgress.SetDynamicResource(ProgressBarBase.ProgressColorProperty, "pinyinColor");
                androidPinyinProgress.SetValue(ProgressBarBase.TrackColorProperty, Color.Transparent);
                androidPinyinProgress.SetValue(ProgressBarBase.AnimationDurationProperty, 0);
                // Hidden through IsPinyinProgressVisible, which replaces the PinyinProgressOpacity
                // binding used on iOS.
                androidPinyinProgress.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPinyinProgressVisible"));
                androidPinyinProgress.SetValue(SfCircularProgressBar.IndicatorInnerRadiusProperty, 0.5);
                androidPinyinProgress.SetValue(SfCircularProgressBar.IndicatorOuterRadiusProperty, 0.7);
                androidPinyinProgress.SetValue(SfCircularProgressBar.TrackInnerRadiusProperty, 0.5);
                androidPinyinProgress.SetValue(SfCircularProgressBar.TrackOuterRadiusProperty, 0.7);
                androidLayout.Children.Add(androidPinyinProgress);

                var androidTapIcon = new CustomImage
                {
                    Source = "cantap",
                    VerticalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, 10, 8, 0),
                    HeightRequest = 10,
                    WidthRequest = 10
                };
                Grid.SetRow(androidTapIcon, 0);
                Grid.SetColumn(androidTapIcon, 2);
                androidTapIcon.SetDynamicResource(CustomImage.TintColorProperty, "tapButtonColor");
                androidTapIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsTapIconVisible"));
                androidLayout.Children.Add(androidTapIcon);

                var androidHistoryDate = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(8, 0, 5, 2),
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
                };
                Grid.SetRow(androidHistoryDate, 2);
                Grid.SetColumn(androidHistoryDate, 0);
                Grid.SetColumnSpan(androidHistoryDate, 3);
                androidHistoryDate.SetBinding(Label.TextProperty, new Binding("HistoryDate"));
                androidHistoryDate.SetDynamicResource(Label.TextColorProperty, "grayTextColor");
                androidLayout.Children.Add(androidHistoryDate);

                // On Android the separator is not in a row of its own. It spans all three columns
                // of row 2 and is end-aligned, so it draws along the bottom edge under the date
                // label. Zero margin makes it run the full width.
                var androidSeparator = new SeparatorView();
                Grid.SetRow(androidSeparator, 2);
                Grid.SetColumnSpan(androidSeparator, 3);
                androidSeparator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBottomSeparatorVisible"));
                androidSeparator.Margin = new Thickness(0, 0, 0, 0);
                androidSeparator.VerticalOptions = LayoutOptions.End;
                androidLayout.Children.Add(androidSeparator);

                platformView.Platforms.Add(new On
                {
                    Platform = new List<string> { "Android" },
                    Value = androidLayout
                });

                // The cast uses OnPlatform's implicit conversion, which returns the row whose
                // platform string matches the running platform.
                root.Children.Add((View)platformView);
                return root;
            }

            /// <summary>
            /// Returns the first value found for the key, searching parentValues in array order and
            /// then Application.Current.Resources. For example, if "chineseFont" is defined both on
            /// a parent element and in the application, the parent's value wins. It returns null
            /// when no source has the key.
            /// </summary>
            private object FindStaticResource(string key)
            {
                foreach (var parent in parentValues)
                {
                    // Entries that are not VisualElements, or that have no Resources dictionary,
                    // are skipped rather than treated as an error.
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        return value;
                }
                // Guards against a missing application instance, so lookups before one exists
                // return null instead of throwing here.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                    return applicationValue;
                return null;
            }
        }
    }
}
