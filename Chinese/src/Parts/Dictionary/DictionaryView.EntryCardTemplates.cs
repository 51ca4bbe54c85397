/*
 * Builds two DataTemplates that turn a DictionaryEntry-shaped binding context into a list item: a
 * rounded card and a plainer compact row. Each template's factory creates a fresh set of controls
 * per item and binds them by property name, so colours, margins, visibility and progress all come
 * from the bound entry rather than from code here. Both share one layout: a horizontal row of
 * favourite checkbox, characters and tap icon, followed by the HTML definition, the word and
 * pinyin progress bars and the separators. They differ in their container and in how an unused
 * progress bar is hidden.
 */
using Chinese.Parts.Classes;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace Chinese.Parts.Dictionary
{
    public partial class DictionaryView : CustomContentView
    {
        /// <summary>
        /// Returns the card-style template; the bound entry supplies the corner radius and margin,
        /// so a single template can draw differently shaped cards depending on each entry's values.
        /// </summary>
        private static DataTemplate CreateEntryTemplate()
        {
            // The lambda runs once per created item view, so no control is shared between items;
            // the binding context set on the returned root is inherited by every child control.
            return new DataTemplate(() =>
            {
                var card = new PancakeView();
                card.SetBinding(PancakeView.CornerRadiusProperty, nameof(DictionaryEntry.CornerRadius));
                card.SetBinding(View.MarginProperty, nameof(DictionaryEntry.ItemMargin), BindingMode.TwoWay);
                card.SetBinding(VisualElement.BackgroundColorProperty, nameof(DictionaryEntry.BackgroundColor), BindingMode.TwoWay);

                var favorite = new CheckBox();
                // Two-way, so ticking the box writes back into the entry's FAVORITE property
                // instead of only displaying it.
                favorite.SetBinding(CheckBox.IsCheckedProperty, nameof(DictionaryEntry.FAVORITE), BindingMode.TwoWay);

                var characters = new Label();
                characters.SetBinding(Label.FormattedTextProperty, nameof(DictionaryEntry.SimplifiedTraditionalSpans));

                // The Html text type makes the label interpret HtmlDefinition as markup rather
                // than showing its tags literally.
                var definition = new Label { TextType = TextType.Html };
                definition.SetBinding(Label.TextProperty, nameof(DictionaryEntry.HtmlDefinition));

                var wordProgress = new ProgressBar();
                // ProgressBar keeps Progress within 0 to 1, so a Level of 0.5 fills half the bar.
                wordProgress.SetBinding(ProgressBar.ProgressProperty, nameof(DictionaryEntry.Level));
                wordProgress.SetBinding(ProgressBar.ProgressColorProperty, nameof(DictionaryEntry.ProgressColor));
                // Hidden through opacity rather than visibility: at opacity 0 the bar still
                // occupies its space, so cards keep the same height whether or not the bar shows.
                wordProgress.SetBinding(VisualElement.OpacityProperty, nameof(DictionaryEntry.WordProgressOpacity));

                var pinyinProgress = new ProgressBar();
                pinyinProgress.SetBinding(ProgressBar.ProgressProperty, nameof(DictionaryEntry.PinyinLevel));
                pinyinProgress.SetBinding(VisualElement.OpacityProperty, nameof(DictionaryEntry.PinyinProgressOpacity));

                var tapIcon = new Image();
                tapIcon.SetBinding(VisualElement.IsVisibleProperty, nameof(DictionaryEntry.IsTapIconVisible));

                var separator = new BoxView { HeightRequest = 1 };
                separator.SetBinding(VisualElement.IsVisibleProperty, nameof(DictionaryEntry.IsBottomSeparatorVisible), BindingMode.TwoWay);

                var bottomSeparator = new BoxView { HeightRequest = 1 };
                bottomSeparator.SetBinding(VisualElement.IsVisibleProperty, nameof(DictionaryEntry.IsBottomSeparatorVisible), BindingMode.TwoWay);

                // The order of children is the vertical order on screen, with the header row first
                // and the separators last.
                card.Content = new StackLayout
                {
                    Children =
                    {
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { favorite, characters, tapIcon }
                        },
                        definition,
                        wordProgress,
                        pinyinProgress,
                        separator,
                        bottomSeparator
                    }
                };

                return card;
            });
        }

        /// <summary>
        /// Returns the compact template: a plain ContentView with no corner radius or margin
        /// bindings and a single separator.
        /// </summary>
        private static DataTemplate CreateCompactEntryTemplate()
        {
            return new DataTemplate(() =>
            {
                var item = new ContentView();
                item.SetBinding(VisualElement.BackgroundColorProperty, nameof(DictionaryEntry.BackgroundColor), BindingMode.TwoWay);

                var favorite = new CheckBox();
                favorite.SetBinding(CheckBox.IsCheckedProperty, nameof(DictionaryEntry.FAVORITE), BindingMode.TwoWay);

                var characters = new Label();
                characters.SetBinding(Label.FormattedTextProperty, nameof(DictionaryEntry.SimplifiedTraditionalSpans));

                var definition = new Label { TextType = TextType.Html };
                definition.SetBinding(Label.TextProperty, nameof(DictionaryEntry.HtmlDefinition));

                var wordProgress = new ProgressBar();
                wordProgress.SetBinding(ProgressBar.ProgressProperty, nameof(DictionaryEntry.Level));
                wordProgress.SetBinding(ProgressBar.ProgressColorProperty, nameof(DictionaryEntry.ProgressColor));
                // Unlike the card, the compact row toggles IsVisible, so a hidden bar is taken out
                // of the layout and the row shrinks; here the word bar follows IsWordVisible.
                wordProgress.SetBinding(VisualElement.IsVisibleProperty, nameof(DictionaryEntry.IsWordVisible));

                var pinyinProgress = new ProgressBar();
                pinyinProgress.SetBinding(ProgressBar.ProgressProperty, nameof(DictionaryEntry.PinyinLevel));
                pinyinProgress.SetBinding(VisualElement.IsVisibleProperty, nameof(DictionaryEntry.IsPinyinProgressVisible));

                var tapIcon = new Image();
                tapIcon.SetBinding(VisualElement.IsVisibleProperty, nameof(DictionaryEntry.IsTapIconVisible));

                var separator = new BoxView { HeightRequest = 1 };
                separator.SetBinding(VisualElement.IsVisibleProperty, nameof(DictionaryEntry.IsBottomSeparatorVisible), BindingMode.TwoWay);

                item.Content = new StackLayout
                {
                    Children =
                    {
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { favorite, characters, tapIcon }
                        },
                        definition,
                        wordProgress,
                        pinyinProgress,
                        separator
                    }
                };

                return item;
            });
        }
    }
}
