using System;
using Chinese.Parts.Classes;
using Xamarin.Forms;

namespace Chinese.Parts.CharacterDrawing.Views
{
    /// <summary>
    /// Information on one entry of a study list (the list page's left swipe): the word, its pinyin
    /// and translation, and its writing and tone results.
    /// </summary>
    public class ItemInformationView : CustomContentView
    {
        public DrawingStudy DrawingStudy { get; }

        public ItemInformationView(CustomNavigationPage np, MainContentPage cp, DrawingStudy study)
        {
            ParentNavigationPage = np;
            ParentContentPage = cp;
            DrawingStudy = study;

            cp.Title = study.WORD;
            cp.ToolbarItems.Add(new ToolbarItem(Localization.Language[App.Language].Close, Device.RuntimePlatform == Device.iOS ? null : "close", async () => await Navigation.PopModalAsync(true)));

            var layout = new StackLayout { Padding = new Thickness(20), Spacing = 8 };
            layout.Children.Add(new Label { Text = study.WORD, FontSize = 40, HorizontalTextAlignment = TextAlignment.Center });
            layout.Children.Add(new Label { Text = study.PinyinAccents, HorizontalTextAlignment = TextAlignment.Center });
            layout.Children.Add(new Label { Text = string.IsNullOrEmpty(study.Translations) ? study.Translation : study.Translations, HorizontalTextAlignment = TextAlignment.Center });
            layout.Children.Add(new Label { Text = $"{Localization.Language[App.Language].Write} : {study.DRAWING_LEVEL}/10 ({study.DRAWN_RIGHT} ✓ / {study.DRAWN_WRONG} ✗)" });
            layout.Children.Add(new Label { Text = $"{Localization.Language[App.Language].Tones} : {study.PINYIN_LEVEL}/10 ({study.PINYIN_RIGHT} ✓ / {study.PINYIN_WRONG} ✗)" });
            if (study.LAST_DRAWN > 0)
            {
                layout.Children.Add(new Label { Text = $"{Localization.Language[App.Language].LastWritten} : {new DateTime(study.LAST_DRAWN).ToShortDateString()}" });
            }
            Content = new ScrollView { Content = layout };
        }
    }
}
