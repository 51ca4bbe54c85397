using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Chinese.Parts.CharacterDrawing.Writer
{
    /// <summary>
    /// Handwriting recognition: ranks the known characters by how well their medians match the
    /// strokes drawn so far.
    /// Medians holds what ADO.LoadMedians decodes from the embedded HanziWriter.medians.bin. Each
    /// record there is the code point (two bytes, low byte first), the stroke count (one byte),
    /// then for each stroke a value count byte followed by that many values x0, y0, x1, y1, ...
    /// The values put the 1024-unit em box on 0..255: x = glyph x * 255 / 1024 to the right,
    /// y = (900 - glyph y) * 255 / 1024 downward from the top of the em box, like screen
    /// coordinates.
    /// The drawn strokes are lists of [x, y] points in any screen-like space (DictionaryView gives
    /// canvas pixels, y down). Both sides are brought into the unit square the same way before
    /// comparing, so neither the canvas size nor the size of the writing matters.
    /// </summary>
    public static class Matcher
    {
        // Points per stroke once resampled.
        const int StrokePoints = 10;

        // Added per stroke the candidate has beyond those drawn, so that a character drawn in
        // full comes before the ones it starts.
        const double ExtraStrokePenalty = 0.01;

        public static List<Median> Medians { get; set; } = new List<Median>();

        /// <summary>
        /// The n characters whose first strokes come nearest to the drawn strokes, best first. A
        /// character with fewer strokes than were drawn is left out.
        /// </summary>
        public static List<Median> Match(List<List<List<double>>> strokes, int n)
        {
            if (strokes.Count == 0)
                return new List<Median>();

            var drawn = Normalise(strokes.Select(s => s.Select(p => new Point(p[0], p[1])).ToList()).ToList());
            var scores = new List<(Median median, double score)>();

            foreach (var median in Medians)
            {
                if (median.Medians.Count < drawn.Count)
                    continue;

                // Only the first strokes count, brought into the unit square on their own box as
                // the drawn ones are.
                var reference = Normalise(median.Medians.Take(drawn.Count).Select(ToPoints).ToList());
                var distance = 0d;

                for (var i = 0; i < drawn.Count; i++)
                    distance += StrokeDistance(drawn[i], reference[i]);

                scores.Add((median, distance / drawn.Count + ExtraStrokePenalty * (median.Medians.Count - drawn.Count)));
            }

            return scores.OrderBy(x => x.score).Take(n).Select(x => x.median).ToList();
        }

        static List<Point> ToPoints(List<double> values)
        {
            var points = new List<Point>();

            for (var i = 0; i + 1 < values.Count; i += 2)
                points.Add(new Point(values[i], values[i + 1]));

            return points;
        }

        /// <summary>
        /// Centres the strokes' common box in the unit square, scaled by its longer side so the
        /// proportions stay, and resamples each stroke to StrokePoints evenly spaced points.
        /// </summary>
        static List<List<Point>> Normalise(List<List<Point>> strokes)
        {
            var all = strokes.SelectMany(s => s).ToList();
            double minX = all.Min(p => p.X), maxX = all.Max(p => p.X);
            double minY = all.Min(p => p.Y), maxY = all.Max(p => p.Y);
            var scale = Math.Max(maxX - minX, maxY - minY);

            if (scale == 0)
                scale = 1;

            double cx = (minX + maxX) / 2, cy = (minY + maxY) / 2;

            return strokes.Select(s => Resample(s.Select(p => new Point((p.X - cx) / scale + 0.5, (p.Y - cy) / scale + 0.5)).ToList())).ToList();
        }

        static List<Point> Resample(List<Point> points)
        {
            var length = 0d;

            for (var i = 0; i < points.Count - 1; i++)
                length += points[i].Distance(points[i + 1]);

            var resampled = new List<Point>();

            for (var k = 0; k < StrokePoints; k++)
            {
                var distance = length * k / (StrokePoints - 1);
                var point = points[points.Count - 1];

                for (var i = 0; i < points.Count - 1; i++)
                {
                    var segment = points[i].Distance(points[i + 1]);

                    if (distance <= segment && segment > 0)
                    {
                        var t = distance / segment;
                        point = new Point(points[i].X + t * (points[i + 1].X - points[i].X), points[i].Y + t * (points[i + 1].Y - points[i].Y));
                        break;
                    }

                    distance -= segment;
                }

                resampled.Add(point);
            }

            return resampled;
        }

        /// <summary>
        /// Mean distance between matching points of two resampled strokes.
        /// </summary>
        static double StrokeDistance(List<Point> a, List<Point> b)
        {
            var sum = 0d;

            for (var i = 0; i < StrokePoints; i++)
                sum += a[i].Distance(b[i]);

            return sum / StrokePoints;
        }
    }
}
