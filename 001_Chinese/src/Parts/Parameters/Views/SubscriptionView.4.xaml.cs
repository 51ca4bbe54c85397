using Android.App;
using Chinese.Updates;
using Plugin.InAppBilling;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Parameters.Views
{
    public partial class SubscriptionView : CustomContentView
    {
    }
}
