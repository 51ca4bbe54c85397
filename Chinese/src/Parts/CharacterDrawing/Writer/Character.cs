using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace Chinese.Parts.CharacterDrawing.Writer
{
    /// <summary>
    /// A character and its strokes, in the glyph space described in Stroke.
    /// </summary>
    public class Character
    {
        /// <summary>
        /// The symbol alone, with no strokes yet (the stroke cache of ADO keeps one per row).
        /// </summary>
        public Character(string symbol)
        {
            Symbol = symbol;
            Strokes = new List<Stroke>();
        }

        /// <summary>
        /// Reads CHARACTERS.DATA: {"strokes": [SVG paths], "medians": [[[x, y], ...], ...],
        /// "radStrokes": [stroke indexes]}. The coordinates are kept as the data has them.
        /// </summary>
        public Character(string symbol, JObject data) : this(symbol)
        {
            var paths = (JArray)data["strokes"];
            var medians = (JArray)data["medians"];
            var radicalStrokes = (data["radStrokes"] as JArray)?.Select(x => (int)x).ToList() ?? new List<int>();

            for (var i = 0; i < paths.Count; i++)
            {
                var points = ((JArray)medians[i]).Select(p => new Point((double)p[0], (double)p[1])).ToList();

                Strokes.Add(new Stroke((string)paths[i], points, i, radicalStrokes.Contains(i)));
            }
        }

        public string Symbol { get; }

        public List<Stroke> Strokes { get; }
    }
}
