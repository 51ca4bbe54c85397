// Stand-in for Forms9Patch's Color extensions (Forms9Patch), which no registry here serves.
using Xamarin.Forms;

namespace Forms9Patch
{
    public static class ColorExtensions
    {
        /// <summary>
        /// The same colour with the given alpha (0 to 1).
        /// </summary>
        public static Color WithAlpha(this Color color, double alpha)
        {
            return new Color(color.R, color.G, color.B, alpha);
        }
    }
}
