/*
 * Gives StudyListView a parameterless constructor that builds the layout declared in its XAML
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing
{
	public partial class StudyListView : CustomContentView
	{
		public StudyListView()
		{
			InitializeComponent();
		}
	}
}
