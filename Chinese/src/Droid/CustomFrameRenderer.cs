/*
 * Android frame renderer that gives custom frames a card elevation and a Z height of 30 each time
 * the renderer is attached to an element.
 */
using System;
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
    public class CustomFrameRenderer : Xamarin.Forms.Platform.Android.AppCompat.FrameRenderer {
        public CustomFrameRenderer(Context context) : base(context) {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e) {
            base.OnElementChanged(e);
            try {

                // The cast throws for a Frame that isn't a CustomFrame, and the catch passes that
                // on. A null element, as when detaching, skips the settings.
                var frame = (CustomFrame)Element;
                if (frame != null) {
                    CardElevation = 30f;
                    TranslationZ = 0;
                    SetZ(30);
                }
            } catch (Exception) {
                throw;
            }
        }

    }
}
