// Stand-in for the FontAwesome registration of SkiaSharp.Extended.Iconify, which no registry here
// serves. The font file is not shipped here, so the typeface is the system's match for the family
// name "FontAwesome" (the default typeface when there is none).
using SkiaSharp;

namespace SkiaSharp.Extended.Iconify
{
    public static class SKTextRunLookupExtensions
    {
        const string FontAwesomeFamily = "FontAwesome";

        public static void AddFontAwesome(this SKTextRunLookup lookup)
        {
            lookup.AddTypeface(FontAwesomeFamily, SKTypeface.FromFamilyName(FontAwesomeFamily));
        }
    }
}
