/*
 * Defines a Xamarin.Forms view whose layout comes from XAML compiled at build time.
 */
using Chinese;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace Chinese.Parts.Parameters 
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ParametersView:CustomContentView
	{
        public ParametersView ()
		{
            // Builds the children declared in XAML; named elements stay null until this runs.
            InitializeComponent ();
		}
	}
}
