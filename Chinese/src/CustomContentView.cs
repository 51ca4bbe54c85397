/*
 * A content view that only holds state for other code to set and read: its parent pages, a
 * parameters view, a tab index and four flags.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Chinese.Parts.Parameters.Views;

namespace Chinese
{
	public class CustomContentView : ContentView
	{
		public CustomNavigationPage ParentNavigationPage { get; set; }
		public MainContentPage ParentContentPage { get; set; }
		public GeneralViewParameters ParametersView { get; set; }

		public int TabIndex { get; set; }

		public bool FirstSelectionDone { get; set; }

		public bool CloseOK { get; set; }

		public bool LoadedOnce { get; set; }

		public bool PopupOpened { get; set; }
	}
}
