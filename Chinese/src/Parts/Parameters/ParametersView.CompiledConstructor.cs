/*
 * Constructs the parameters view and loads its build-time compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Parameters
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParametersView : CustomContentView
    {

        #region Constructor

        public ParametersView()
        {
            // Creates the XAML-declared elements, so named elements are set only after this call.
            InitializeComponent();
        }
    }
}
#endregion
