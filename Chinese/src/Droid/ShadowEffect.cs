/*
 * Android effect that gives a text control a drop shadow, using the radius, offsets and colour of
 * the shared ShadowEffect attached to the same element.
 */
using Android.Content;
using Android.Widget;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics;

namespace Chinese.Droid {
    public class ShadowEffect : PlatformEffect {
        protected override void OnAttached() {

            try {

                var effect = Control as TextView;
                // If the control isn't a TextView, effect is null, so the call below throws and
                // the only result is a log line.
                Chinese.ShadowEffect sh = (Chinese.ShadowEffect)Element.Effects.FirstOrDefault(e => e is Chinese.ShadowEffect);
                if (sh != null) {

                    float radius = sh.Radius;
                    float distanceX = sh.DistanceX;
                    float distanceY = sh.DistanceY;
                    Android.Graphics.Color color = sh.Color.ToAndroid();
                    effect.SetShadowLayer(radius, distanceX, distanceY, color);
                }



            } catch (Exception ex) {

                Console.WriteLine("Cannot set property on attached control. Error: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Nothing is undone on detach, so the shadow stays on the view.
        /// </summary>
        protected override void OnDetached() {
        }
    }
}
