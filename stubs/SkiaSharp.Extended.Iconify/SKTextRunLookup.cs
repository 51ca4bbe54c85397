// Stand-in for SKTextRunLookup (SkiaSharp.Extended.Iconify), which no registry here serves: the
// icon fonts registered by name, which SKGlyphIcon draws with.
using System.Collections.Generic;
using SkiaSharp;

namespace SkiaSharp.Extended.Iconify
{
    public class SKTextRunLookup
    {
        readonly Dictionary<string, SKTypeface> typefaces = new Dictionary<string, SKTypeface>();

        public static SKTextRunLookup Instance { get; } = new SKTextRunLookup();

        /// <summary>
        /// Registers (or replaces) the typeface drawn for a font family name.
        /// </summary>
        public void AddTypeface(string fontFamily, SKTypeface typeface)
        {
            lock (typefaces)
            {
                typefaces[fontFamily] = typeface;
            }
        }

        /// <summary>
        /// The typeface registered for a font family name, or null.
        /// </summary>
        public SKTypeface GetTypeface(string fontFamily)
        {
            lock (typefaces)
            {
                return fontFamily != null && typefaces.TryGetValue(fontFamily, out var typeface) ? typeface : null;
            }
        }
    }
}
