using Chinese.Updates;
using P42.Utils;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Parameters.Views
{
    public partial class SubscriptionView : CustomContentView
    {
    }
}
