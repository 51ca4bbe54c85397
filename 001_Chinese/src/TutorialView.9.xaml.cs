using Xamarin.Forms;

namespace Chinese
{
	public partial class TutorialView : CustomContentView
	{
	}
}
