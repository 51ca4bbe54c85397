using Chinese.Parts.Classes;
using Xamarin.Forms;

namespace Chinese.Parts.CharacterDrawing.Views
{
    /// <summary>
    /// The study progress of one word or character: its writing and pinyin levels. Opened from
    /// the word details' menu and from a study list's rows.
    /// </summary>
    public class ItemInformationView : CustomContentView
    {
        public DrawingStudy DrawingStudy { get; }

        public ItemInformationView(CustomNavigationPage np, MainContentPage cp, DrawingStudy drawingStudy)
        {
            ParentNavigationPage = np;
            ParentContentPage = cp;
            DrawingStudy = drawingStudy;

            var language = Localization.Language[App.Language];
            Content = new StackLayout
            {
                Padding = new Thickness(20),
                Children =
                {
                    new Label { Text = drawingStudy.WORD, FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)) },
                    new Label { Text = drawingStudy.Pinyin },
                    new Label { Text = language.Writing + " : " + drawingStudy.DRAWING_LEVEL * 10 + " %" },
                    new Label { Text = language.Pinyin + " : " + drawingStudy.PINYIN_LEVEL * 10 + " %" }
                }
            };
        }
    }
}
