// Stand-in for Forms9Patch's AutoFit (Forms9Patch), which no registry here serves: how a Label
// fits its text to its size.
namespace Forms9Patch
{
    public enum AutoFit
    {
        /// <summary>The font size is kept.</summary>
        None,
        /// <summary>The font shrinks so that the text fits the label's width.</summary>
        Width,
        /// <summary>The font shrinks so that the text fits in Lines lines.</summary>
        Lines
    }
}
