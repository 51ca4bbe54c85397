using Chinese.Parts.Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Chinese.Parts.CharacterDrawing
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class StudyListView : CustomContentView
    {
    }
}
