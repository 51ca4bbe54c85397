/*
 * Styles the Android navigation bar for each newly attached NavigationPage. Bar text uses the
 * defaultTextColor resource in dark theme and a fixed hex colour otherwise, and the background
 * uses Utils.BackgroundTintColor. In light theme the current activity's status bar is set to light
 * style, so its icons draw dark.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppCompat;

namespace Chinese.Droid
{
    public class CustomNavigationPageRenderer : NavigationPageRenderer
    {
        public CustomNavigationPageRenderer(Context context) : base(context)
        {
            
        }
        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<NavigationPage> e)
        {
            base.OnElementChanged(e);

            // Returns when an old element is being replaced or no element is set, so styling
            // happens only on a first attach.
            if (e.OldElement != null || this.Element == null)
                return;
            this.Element.BarTextColor = App.IsDarkTheme ? (Color)Xamarin.Forms.Application.Current.Resources["defaultTextColor"] : Color.FromHex("#666666");
            this.Element.BarBackgroundColor = Utils.BackgroundTintColor;

            if (!App.IsDarkTheme)
            {
                // Assigning the flags this way replaces any other system UI visibility flags with
                // LightStatusBar alone.
                Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.Window.DecorView.SystemUiVisibility = (StatusBarVisibility)SystemUiFlags.LightStatusBar;
            }
        }
    }
}
