// Stand-in for TintedImage (Plugin.CrossPlatformTintedImage.Abstractions), which no registry here
// serves: a Xamarin.Forms Image with a TintColor.
using Xamarin.Forms;

namespace Plugin.CrossPlatformTintedImage.Abstractions
{
    public class TintedImage : Image
    {
        public static readonly BindableProperty TintColorProperty = BindableProperty.Create(
            nameof(TintColor), typeof(Color), typeof(TintedImage), Color.Transparent);

        /// <summary>
        /// Colour the image's opaque pixels are painted with (Transparent: none).
        /// </summary>
        public Color TintColor
        {
            get { return (Color)GetValue(TintColorProperty); }
            set { SetValue(TintColorProperty, value); }
        }
    }
}
