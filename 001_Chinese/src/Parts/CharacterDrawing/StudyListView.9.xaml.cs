using Chinese.Parts.Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Chinese.Parts.CharacterDrawing
{
    public partial class StudyListView : CustomContentView
    {
    }
}
