/*
 * Registers an Android renderer for CustomScrollView that turns on the over-scroll effect for the
 * native scroll view.
 */
using Android.Content;
using Android.Views;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Chinese.Droid;
using Chinese;

[assembly: ExportRenderer(typeof(CustomScrollView), typeof(CustomScrollViewRenderer))]
namespace Chinese.Droid
{
    public class CustomScrollViewRenderer : ScrollViewRenderer
    {
        public CustomScrollViewRenderer(Context context) : base(context)
        { }

        protected override void OnElementChanged(VisualElementChangedEventArgs e)
        {
            base.OnElementChanged(e);
           
            // This is set after the base call, which sets up the element. The Always mode shows
            // the over-scroll effect even when the content fits.
            this.OverScrollMode = OverScrollMode.Always;
        }
    }
}
