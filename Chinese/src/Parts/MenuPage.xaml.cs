/*
 * Builds the menu page from its markup, with no further logic.
 */
using Xamarin.Forms;

namespace Chinese.Parts
{
	public partial class MenuPage : ContentPage
	{
		public MenuPage()
		{
			InitializeComponent();
		}
	}
}
