using System.Collections.Generic;
using SkiaSharp;
using Xamarin.Forms;

namespace Chinese.Parts.CharacterDrawing.Writer
{
    /// <summary>
    /// One stroke of a character. A stroke read from CHARACTERS.DATA is in glyph space, the space
    /// of the hanzi-writer data: 1024 units wide, x to the right, y up, baseline at y = 0, the em
    /// box running from y = -124 (bottom) to y = 900 (top). The views draw it as it is, after
    /// canvas.Translate(0, topMargin) and a Scale(width / 1024, -width / 1024).
    /// A stroke that DrawCharacterView builds from a finger gesture holds its points in the box
    /// space described in Writer, and its Path in canvas pixels.
    /// </summary>
    public class Stroke
    {
        SKPath skPath;

        public Stroke(string path, List<Point> points, int strokeNum, bool isInRadical)
        {
            Path = path;
            Points = points;
            StrokeNum = strokeNum;
            IsInRadical = isInRadical;
        }

        /// <summary>
        /// SVG path data of the stroke's outline.
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// The median, from the start of the stroke to its end.
        /// </summary>
        public List<Point> Points { get; }

        /// <summary>
        /// Index of the stroke in the character's stroke order, from 0.
        /// </summary>
        public int StrokeNum { get; }

        /// <summary>
        /// True when the stroke belongs to the character's radical.
        /// </summary>
        public bool IsInRadical { get; }

        /// <summary>
        /// The outline parsed from Path, unscaled. Parsed once; callers copy it before a
        /// Transform.
        /// </summary>
        public SKPath SKPath => skPath ?? (skPath = SKPath.ParseSvgPathData(Path));
    }
}
