/*
 * Builds the view with no arguments by loading its compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Parameters.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CloudDataManagementView : CustomContentView
	{
			public CloudDataManagementView ()
			{
					// Fields named in the XAML stay null until this runs.
					InitializeComponent ();
			}
	}
}
