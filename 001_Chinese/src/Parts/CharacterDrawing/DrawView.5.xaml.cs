using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Chinese.Parts.Classes;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class DrawView : CustomContentView
    {   
    }
}
