// Stand-in for Forms9Patch's FontAwesome glyph names (Forms9Patch), which no registry here serves:
// the code points of the glyphs the app names.
namespace Forms9Patch
{
    public static class FontAwesome
    {
        public const string Circle = "\uf111";
    }
}
