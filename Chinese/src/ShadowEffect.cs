/*
 * Routing effect resolved to the platform effect registered as "Chinese.ShadowEffect"; its
 * properties carry the shadow settings, and Opacity defaults to 1.
 */
using Xamarin.Forms;

namespace Chinese
{
    public class ShadowEffect : RoutingEffect
    {
        public ShadowEffect() : base("Chinese.ShadowEffect") {
        }

        public float Radius { get; set; }
        public Color Color { get; set; }
        public float DistanceX { get; set; }
        public float DistanceY { get; set; }
        public float Opacity { get; set; } = 1;
    }
}
