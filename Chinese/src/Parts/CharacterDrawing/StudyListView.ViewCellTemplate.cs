/*
 * Builds the row template for a list of drawing-study items. Each row is a ViewCell whose grid
 * places four things side by side: a favorite check box, a stack of word, pinyin and translation
 * labels, a pair of progress bars and an edit panel. Every control takes its values from bindings,
 * by property name, to the row's item. The two-way check-box bindings write the user's clicks back
 * into that item.
 */
using Chinese.Parts.Classes;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class StudyListView :
        CustomContentView,
        IQueryAttributable
    {
        /// <summary>
        /// Static, so one template can be shared; the lambda runs each time the list creates a
        /// cell, giving every row its own fresh controls.
        /// </summary>
        private static DataTemplate CreateStudyItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var favorite = new CheckBox();
                // TwoWay sends the user's tick back to FAVORITE on the item; a one-way binding
                // would leave the item unchanged when the box is clicked.
                favorite.SetBinding(CheckBox.IsCheckedProperty, nameof(DrawingStudy.FAVORITE), BindingMode.TwoWay);

                var word = new Label();
                word.SetBinding(Label.TextProperty, nameof(DrawingStudy.Word));
                word.SetBinding(Label.TextColorProperty, nameof(DrawingStudy.WordColor));
                word.SetBinding(VisualElement.OpacityProperty, nameof(DrawingStudy.Opacity));

                var pinyin = new Label();
                pinyin.SetBinding(Label.TextProperty, nameof(DrawingStudy.Pinyin));
                pinyin.SetBinding(Label.FontSizeProperty, nameof(DrawingStudy.TranscriptionSize));
                pinyin.SetBinding(VisualElement.OpacityProperty, nameof(DrawingStudy.Opacity));
                pinyin.SetBinding(VisualElement.IsVisibleProperty, nameof(DrawingStudy.ShowPinyin));

                var translations = new Label();
                translations.SetBinding(Label.TextProperty, nameof(DrawingStudy.Translations));
                translations.SetBinding(VisualElement.OpacityProperty, nameof(DrawingStudy.Opacity));
                translations.SetBinding(VisualElement.IsVisibleProperty, nameof(DrawingStudy.ShowTranslation));

                // Opacity set on the container dims both progress bars together, apart from each
                // bar's own visibility.
                var progress = new StackLayout();
                progress.SetBinding(VisualElement.OpacityProperty, nameof(DrawingStudy.StudyStateOpacity));

                var wordProgress = new ProgressBar();
                // ProgressBar keeps Progress between 0 and 1, so Level is shown as a fraction; for
                // example 1.5 fills the bar the same as 1.
                wordProgress.SetBinding(ProgressBar.ProgressProperty, nameof(DrawingStudy.Level));
                wordProgress.SetBinding(ProgressBar.ProgressColorProperty, nameof(DrawingStudy.ProgressColor));
                wordProgress.SetBinding(VisualElement.IsVisibleProperty, nameof(DrawingStudy.IsWordVisible));
                progress.Children.Add(wordProgress);

                var pinyinProgress = new ProgressBar();
                pinyinProgress.SetBinding(ProgressBar.ProgressProperty, nameof(DrawingStudy.PinyinLevel));
                pinyinProgress.SetBinding(VisualElement.IsVisibleProperty, nameof(DrawingStudy.IsPinyinProgressVisible));
                progress.Children.Add(pinyinProgress);

                var editPanel = new StackLayout();
                editPanel.SetBinding(VisualElement.IsVisibleProperty, nameof(DrawingStudy.IsEditing), BindingMode.TwoWay);

                var included = new CheckBox();
                // Repeats the panel's IsEditing binding, so the check box hides and shows together
                // with its panel.
                included.SetBinding(VisualElement.IsVisibleProperty, nameof(DrawingStudy.IsEditing), BindingMode.TwoWay);
                included.SetBinding(CheckBox.IsCheckedProperty, nameof(DrawingStudy.INCLUDED), BindingMode.TwoWay);
                editPanel.Children.Add(included);

                var texts = new StackLayout { Children = { word, pinyin, translations } };

                var grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };
                // Each Add takes the column, then the row, so all four pieces share row 0. Only
                // column 1 is star-sized, so the texts take whatever width the three Auto columns
                // leave.
                grid.Children.Add(favorite, 0, 0);
                grid.Children.Add(texts, 1, 0);
                grid.Children.Add(progress, 2, 0);
                grid.Children.Add(editPanel, 3, 0);

                return new ViewCell { View = grid };
            });
        }
    }
}
