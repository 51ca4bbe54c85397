/*
 * Gives the view a parameterless constructor that calls InitializeComponent to set up its
 * components when it is created.
 */
using Xamarin.Forms;

namespace Chinese.Parts.Parameters
{
    public partial class ParametersView : CustomContentView
    {
        #region Constructors

        public ParametersView()
        {
            this.InitializeComponent();
        }

        #endregion
    }
}
