/*
 * Gives the partial word details page a parameterless constructor that only runs
 * InitializeComponent.
 */
using Chinese.Parts.Classes;
using SkiaSharp;

namespace Chinese.Parts.CharacterDrawing.Views
{
    public partial class WordDetailsView : MainContentPage
    {
        public WordDetailsView()
        {
            InitializeComponent();
        }
    }
}
