/*
 * Builds, in code, the visual for one entry of a study list and binds each part to properties of
 * the entry's binding context. The result is a root grid holding a rounded frame. Inside the frame
 * is a two-by-two grid: the content sits top-left, a bottom separator fills the lower row and a
 * right separator fills the right column. The content shows the word on the left, and the pinyin
 * and translations to its right. Study-state, progress and editing indicators are stacked in the
 * top-right corner. Fonts come from GetStaticResource and are read once; colours set with
 * SetDynamicResource follow later changes to the application resources.
 */
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ProgressBar;
using Xamarin.Forms;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class StudyListView : CustomContentView
    {
        public StudyListView()
        {
            InitializeComponent();
        }

        // Builds one item of the study list.
        private static View CreateStudyItemView()
        {
            // The background is a dynamic resource, so it follows later changes to
            // "backgroundColor". The font lookups through GetStaticResource are fixed when the
            // item is built.
            var root = new Grid();
            root.SetDynamicResource(VisualElement.BackgroundColorProperty, "backgroundColor");

            var frame = new CustomListViewItemFrame
            {
                IsClippedToBounds = true,
                Padding = new Thickness(0)
            };
            // The corner radius is bound one way from the item's "CornerRadius". Clipping on both
            // the frame and the inner container keeps the content inside the rounded corners.
            frame.SetBinding(Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, new Binding("CornerRadius", BindingMode.OneWay));

            var container = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                IsClippedToBounds = true
            };
            // The star row and star column give all remaining space to the content cell at (0,0).
            // The auto row and auto column size to the bottom and right separators.
            container.RowDefinitions.Add(new RowDefinition());
            container.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            container.ColumnDefinitions.Add(new ColumnDefinition());
            container.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var content = new Grid { RowSpacing = 0 };
            content.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");
            content.RowDefinitions.Add(new RowDefinition());
            content.RowDefinitions.Add(new RowDefinition());
            // Column 0 sizes to the word and column 1 takes the rest of the width. Column 2 is
            // auto-sized and holds nothing on its own; the corner indicators span all three
            // columns.
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            content.ColumnDefinitions.Add(new ColumnDefinition());
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // If "fontSolid" is missing or Application.Current is null, the lookup returns null
            // and the glyph falls back to the default font. A non-string resource under that key
            // would make the cast throw.
            var favoriteLabel = new Label
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 0, 0),
                Text = "\uF02E",
                FontFamily = (string)GetStaticResource("fontSolid")
            };
            // The favorite mark shares column 0 with the word label and is added before it. Grid
            // draws later children on top, so the word is drawn over the mark.
            Grid.SetRowSpan(favoriteLabel, 2);
            favoriteLabel.SetDynamicResource(Label.FontSizeProperty, "microFont");
            favoriteLabel.SetDynamicResource(Label.TextColorProperty, "pinkTextColor");
            favoriteLabel.SetBinding(VisualElement.IsVisibleProperty, "FAVORITE");
            favoriteLabel.SetDynamicResource(VisualElement.OpacityProperty, "favoriteOpacity");
            content.Children.Add(favoriteLabel);

            var wordLabel = new Label
            {
                Margin = new Thickness(5, 5, 0, 5),
                LineBreakMode = LineBreakMode.TailTruncation,
                FontAttributes = FontAttributes.None,
                FontSize = 40,
                FontFamily = (string)GetStaticResource("chineseFont"),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(wordLabel, 0);
            Grid.SetRowSpan(wordLabel, 2);
            Grid.SetColumn(wordLabel, 0);
            // Word, Pinyin and Translations use OneTime bindings, so they are read once when the
            // binding context is set and are not refreshed by later change notifications. The
            // other bindings here use the default mode and do track changes.
            wordLabel.SetBinding(Label.TextProperty, new Binding("Word", BindingMode.OneTime));
            wordLabel.SetBinding(Label.TextColorProperty, "WordColor");
            wordLabel.SetBinding(VisualElement.OpacityProperty, "Opacity");
            content.Children.Add(wordLabel);

            var pinyinLabel = new Label
            {
                Margin = new Thickness(5, 5, 5, 2.5),
                LineBreakMode = LineBreakMode.TailTruncation,
                FontAttributes = FontAttributes.None,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            Grid.SetRow(pinyinLabel, 0);
            Grid.SetColumn(pinyinLabel, 1);
            Grid.SetColumnSpan(pinyinLabel, 2);
            pinyinLabel.SetBinding(Label.TextProperty, new Binding("Pinyin", BindingMode.OneTime));
            pinyinLabel.SetDynamicResource(Label.TextColorProperty, "defaultTextColor");
            pinyinLabel.SetBinding(Label.FontSizeProperty, "TranscriptionSize");
            pinyinLabel.SetBinding(VisualElement.OpacityProperty, "Opacity");
            pinyinLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowPinyin");
            content.Children.Add(pinyinLabel);

            var translationsLabel = new Label
            {
                Margin = new Thickness(5, 2.5, 5, 2),
                LineBreakMode = LineBreakMode.TailTruncation,
                FontAttributes = FontAttributes.None,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            Grid.SetRow(translationsLabel, 1);
            Grid.SetColumn(translationsLabel, 1);
            Grid.SetColumnSpan(translationsLabel, 2);
            translationsLabel.SetBinding(Label.TextProperty, new Binding("Translations", BindingMode.OneTime));
            translationsLabel.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
            translationsLabel.SetBinding(VisualElement.OpacityProperty, "Opacity");
            translationsLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowTranslation");
            content.Children.Add(translationsLabel);

            // A corner radius of half the 20-unit size turns the box into a round dot. Its
            // top-right margin of 5 places its centre 15 units from the right and top edges.
            var studyStateBox = new BoxView
            {
                CornerRadius = new CornerRadius(10),
                HeightRequest = 20,
                WidthRequest = 20,
                Margin = new Thickness(0, 5, 5, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetColumnSpan(studyStateBox, 3);
            Grid.SetRowSpan(studyStateBox, 2);
            // The dot's color is bound to the item's "StudyStateColor", like the other color
            // properties.
            studyStateBox.SetBinding(VisualElement.BackgroundColorProperty, "StudyStateColor");
            studyStateBox.SetBinding(VisualElement.OpacityProperty, "StudyStateOpacity");
            content.Children.Add(studyStateBox);

            // The word ring draws between 0.8 and 1 of the control's radius. The pinyin ring below
            // draws between 0.5 and 0.7, so both fit in the same 20-unit spot as concentric rings
            // without overlapping.
            var wordProgress = new SfCircularProgressBar
            {
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 5, 5, 0),
                HeightRequest = 20,
                WidthRequest = 20,
                ShowProgressValue = false,
                AnimationDuration = 0,
                VerticalOptions = LayoutOptions.Start,
                IndicatorInnerRadius = 0.8,
                IndicatorOuterRadius = 1,
                TrackInnerRadius = 0.8,
                TrackOuterRadius = 1
            };
            Grid.SetColumn(wordProgress, 0);
            Grid.SetColumnSpan(wordProgress, 3);
            Grid.SetRowSpan(wordProgress, 2);
            // With AnimationDuration set to 0, a new "Level" value appears at once rather than
            // sweeping from the old value.
            wordProgress.SetBinding(ProgressBarBase.ProgressProperty, "Level");
            wordProgress.SetBinding(ProgressBarBase.ProgressColorProperty, "ProgressColor");
            wordProgress.SetDynamicResource(ProgressBarBase.TrackColorProperty, "titleBackgroundColor");
            wordProgress.SetBinding(VisualElement.OpacityProperty, "WordProgressOpacity");
            content.Children.Add(wordProgress);

            // The pinyin ring's track is transparent, so only its progress arc shows over the word
            // ring and dot. Its progress colour comes from the theme rather than from the item.
            var pinyinProgress = new SfCircularProgressBar
            {
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 5, 5, 0),
                HeightRequest = 20,
                WidthRequest = 20,
                ShowProgressValue = false,
                TrackColor = Color.Transparent,
                AnimationDuration = 0,
                VerticalOptions = LayoutOptions.Start,
                IndicatorInnerRadius = 0.5,
                IndicatorOuterRadius = 0.7,
                TrackInnerRadius = 0.5,
                TrackOuterRadius = 0.7
            };
            Grid.SetColumn(pinyinProgress, 0);
            Grid.SetColumnSpan(pinyinProgress, 3);
            Grid.SetRowSpan(pinyinProgress, 2);
            pinyinProgress.SetBinding(ProgressBarBase.ProgressProperty, "PinyinLevel");
            pinyinProgress.SetDynamicResource(ProgressBarBase.ProgressColorProperty, "pinyinColor");
            pinyinProgress.SetBinding(VisualElement.OpacityProperty, "PinyinProgressOpacity");
            content.Children.Add(pinyinProgress);

            // This 22-unit circle, placed with a margin of 4, has the same centre as the dot (4 +
            // 11 = 15 from the edges). Being added later, it covers the dot and both rings while
            // "IsEditing" is true.
            var editingBox = new BoxView
            {
                CornerRadius = new CornerRadius(11),
                HeightRequest = 22,
                WidthRequest = 22,
                Margin = new Thickness(0, 4, 4, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetColumnSpan(editingBox, 3);
            Grid.SetRowSpan(editingBox, 2);
            editingBox.SetDynamicResource(VisualElement.BackgroundColorProperty, "buttonBackgroundColor");
            editingBox.SetBinding(VisualElement.IsVisibleProperty, "IsEditing");
            content.Children.Add(editingBox);

            // InputTransparent lets taps pass through to the list item, so the box never toggles
            // itself. The tick shown only reflects the bound "INCLUDED" value. The negative
            // margins pull the larger checkbox over the editing circle.
            var includedCheckBox = new SfCheckBox
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, -2, -4, 0),
                InputTransparent = true
            };
            Grid.SetColumnSpan(includedCheckBox, 3);
            Grid.SetRowSpan(includedCheckBox, 2);
            includedCheckBox.SetBinding(VisualElement.IsVisibleProperty, "IsEditing");
            includedCheckBox.SetBinding(ToggleButton.IsCheckedProperty, "INCLUDED");
            includedCheckBox.SetDynamicResource(ToggleButton.CheckedColorProperty, "accentTextColor");
            includedCheckBox.SetDynamicResource(SfCheckBox.TickColorProperty, "groupBackgroundColor");
            includedCheckBox.SetDynamicResource(ToggleButton.UncheckedColorProperty, "accentTextColor");
            content.Children.Add(includedCheckBox);

            container.Children.Add(content);

            // Each separator's visibility is bound to its own item property, so the item can
            // decide which of its edges show a line.
            var bottomSeparator = new SeparatorView();
            Grid.SetRow(bottomSeparator, 1);
            Grid.SetColumnSpan(bottomSeparator, 2);
            bottomSeparator.SetBinding(VisualElement.IsVisibleProperty, "IsBottomSeparatorVisible");
            container.Children.Add(bottomSeparator);

            var rightSeparator = new VerticalSeparatorView();
            Grid.SetRow(rightSeparator, 0);
            Grid.SetRowSpan(rightSeparator, 2);
            Grid.SetColumn(rightSeparator, 1);
            rightSeparator.SetBinding(VisualElement.IsVisibleProperty, "IsRightSeparatorVisible");
            container.Children.Add(rightSeparator);

            frame.Content = container;
            root.Children.Add(frame);
            return root;
        }

        /// <summary>
        /// Looks up an application-level resource once, returning null when there is no current
        /// application or the key is absent. Unlike SetDynamicResource, the returned value does not
        /// change when the resource is replaced later.
        /// </summary>
        private static object GetStaticResource(string key)
        {
            object value = null;
            // The null-conditional skips the lookup when Application.Current is null, leaving
            // value at null. TryGetValue also sets it to null for a missing key.
            Application.Current?.Resources.TryGetValue(key, out value);
            return value;
        }
    }
}
