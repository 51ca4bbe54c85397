using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Parameters.Views
{
    public partial class SubscriptionView : CustomContentView
    {
    }
}
