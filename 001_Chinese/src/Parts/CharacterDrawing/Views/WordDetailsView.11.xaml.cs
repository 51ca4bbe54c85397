using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WordDetailsView : MainContentPage
	{
	}
}
