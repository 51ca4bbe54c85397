/*
 * Android image renderer that recolours the shown bitmap with the custom image's TintColor. It
 * reapplies the tint after the element is set and after every property change, so a newly loaded
 * source is tinted too.
 */
using System.ComponentModel;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content.Res;
using Android.Text;
using Android.Widget;
using Color = Xamarin.Forms.Color;
using Android.Graphics;

namespace Chinese.Droid {
    public class CustomImageRenderer : ImageRenderer {
        public CustomImageRenderer(Context context) : base(context) {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e) {
            base.OnElementChanged(e);
            SetTint();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) {
            base.OnElementPropertyChanged(sender, e);
            SetTint();
        }

        void SetTint() {
            // With no drawable there is nothing to tint yet; a later property change tries again.
            if (Control?.Drawable == null || Element == null)
                return;
            try {
                // Transparent means no tint. SrcIn keeps the image's alpha shape and fills it with
                // the colour. API 29 and later use the BlendMode filter, older versions the
                // PorterDuff overload, and any failure is swallowed.
                if (((CustomImage)Element).TintColor != Color.Transparent) {
                    if ((int)Android.OS.Build.VERSION.SdkInt >= 29) {
                        Control.Drawable.SetColorFilter(new BlendModeColorFilter(((CustomImage)Element).TintColor.ToAndroid(), Android.Graphics.BlendMode.SrcIn));
                    } else {
                        Control.Drawable.SetColorFilter(((CustomImage)Element).TintColor.ToAndroid(), Android.Graphics.PorterDuff.Mode.SrcIn);
                    }
                }
            } catch {
            }
        }
    }
}
