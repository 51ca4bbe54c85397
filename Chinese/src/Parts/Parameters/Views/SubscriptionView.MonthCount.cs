/*
 * Holds a month count as part of the partial SubscriptionView class.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Parameters.Views
{
	public partial class SubscriptionView : CustomContentView
    {
        #region Attributes
        /// <summary>
        /// Defaults to 12 for each new view instance.
        /// </summary>
        int nbMonths = 12;
        #endregion
    }
}
