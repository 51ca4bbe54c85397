/*
 * Builds the picker view and binds its root element to the shared settings object.
 */
using Xamarin.Forms;

namespace Chinese
{
	public partial class MenuItemPickerView : ContentView
	{
		public MenuItemPickerView()
		{
			InitializeComponent();
			// Must follow InitializeComponent, which assigns the named root element.
			root.BindingContext = NSDelegate.settings;
		}
	}
}
