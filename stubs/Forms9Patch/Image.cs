// Stand-in for Forms9Patch's Image (Forms9Patch), which no registry here serves: a Xamarin.Forms
// Image with a TintColor.
using Xamarin.Forms;

namespace Forms9Patch
{
    public class Image : Xamarin.Forms.Image
    {
        public static readonly BindableProperty TintColorProperty = BindableProperty.Create(
            nameof(TintColor), typeof(Color), typeof(Image), Color.Default);

        /// <summary>
        /// Colour the image's opaque pixels are painted with (Color.Default: none).
        /// </summary>
        public Color TintColor
        {
            get { return (Color)GetValue(TintColorProperty); }
            set { SetValue(TintColorProperty, value); }
        }
    }
}
