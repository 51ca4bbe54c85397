/*
 * Android label renderer that hooks a touch listener to the native text view, so a tap on a custom
 * label reports the tapped word or character.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Content.Res;
using Android.Views;
using Android.Text;
using Android.Widget;
using ImageSource = Xamarin.Forms.ImageSource;
using NativeColor = Android.Graphics.Color;

namespace Chinese.Droid {
    public class CustomLabelRenderer : LabelRenderer {
        public CustomLabelRenderer(Context context) : base(context) {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Label> e) {
            base.OnElementChanged(e);
            // This runs only on the first attach, so the listener is installed once per native
            // view.
            if (e.OldElement == null) {
                Control.SetOnTouchListener(new CustomTouchListener(Control, Element as CustomLabel));
            }
        }
    }
}
