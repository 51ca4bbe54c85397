using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing.Views
{
    [Xamarin.Forms.Xaml.XamlFilePathAttribute("Parts/CharacterDrawing/Views/DrawingListSelectionView.xaml")]
    public partial class DrawingListSelectionView : CustomContentView
    {
    }
}
