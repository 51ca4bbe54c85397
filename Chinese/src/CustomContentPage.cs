/*
 * Blocks back navigation while IsEditing is true, because returning true marks the back press as
 * handled.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Chinese
{
    public class CustomContentPage : ContentPage
	{
		public bool IsEditing { get; set; }

		protected override bool OnBackButtonPressed()
		{
            return IsEditing;
        }
	}
}
