/*
 * Routing effect that Xamarin.Forms resolves to a platform-specific implementation at runtime.
 */
using Xamarin.Forms;

namespace Chinese
{
    public class SwitchColorEffect : RoutingEffect
    {
        /// <summary>
        /// This ID must match the platform effect's resolution group and export name, or nothing is
        /// applied.
        /// </summary>
        public SwitchColorEffect() : base("Chinese.SwitchColorEffect")
        {
        }
    }
}
