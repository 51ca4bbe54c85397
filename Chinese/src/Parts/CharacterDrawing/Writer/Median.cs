using System.Collections.Generic;

namespace Chinese.Parts.CharacterDrawing.Writer
{
    /// <summary>
    /// A character's medians as Matcher keeps them: one list per stroke of values x0, y0, x1,
    /// y1, ... on the 0..255 scale described in Matcher.
    /// </summary>
    public class Median
    {
        public string Character { get; set; }

        public List<List<double>> Medians { get; set; }
    }
}
