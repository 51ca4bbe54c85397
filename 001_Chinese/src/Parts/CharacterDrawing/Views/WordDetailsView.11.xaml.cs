using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing.Views
{
	public partial class WordDetailsView : MainContentPage
	{
	}
}
