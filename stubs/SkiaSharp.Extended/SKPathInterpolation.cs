// Stand-in for SKPathInterpolation (SkiaSharp.Extended), which no registry here serves: the shapes
// between two paths. Each contour of the "from" path is paired with the contour of the same index
// in the "to" path (the shorter list repeats its last contour); both contours of a pair are
// resampled to the same number of points, evenly spaced along their length and no further apart
// than maxSegmentLength, and Interpolate(t) joins the points lerped between the two. With lists,
// the paths are paired by index and the results are combined into one path.
using System;
using System.Collections.Generic;
using SkiaSharp;

namespace SkiaSharp.Extended
{
    public class SKPathInterpolation
    {
        readonly List<ContourPair> contours = new List<ContourPair>();
        readonly SKPathFillType fillType;

        public SKPathInterpolation(SKPath from, SKPath to, float maxSegmentLength)
            : this(new List<SKPath> { from }, new List<SKPath> { to }, maxSegmentLength)
        {
        }

        /// <summary>
        /// Interpolates from[i] to to[i] for every i (both lists have the same length).
        /// </summary>
        public SKPathInterpolation(List<SKPath> from, List<SKPath> to, float maxSegmentLength)
        {
            if (maxSegmentLength <= 0)
                maxSegmentLength = 1;
            IsDouble = from.Count > 1;
            fillType = to.Count > 0 ? to[0].FillType : SKPathFillType.Winding;

            for (var i = 0; i < Math.Min(from.Count, to.Count); i++)
                AddPair(from[i], to[i], maxSegmentLength);
        }

        /// <summary>
        /// Where the animation is, from 0 (the "from" paths) to 1 (the "to" paths).
        /// </summary>
        public float Progress { get; set; }

        /// <summary>
        /// Whether this interpolates more than one pair of paths.
        /// </summary>
        public bool IsDouble { get; }

        /// <summary>
        /// The path at t (clamped to 0..1) of the way from the "from" paths to the "to" paths.
        /// </summary>
        public SKPath Interpolate(float t)
        {
            t = Math.Clamp(t, 0, 1);
            var path = new SKPath { FillType = fillType };
            foreach (var pair in contours)
            {
                for (var i = 0; i < pair.From.Length; i++)
                {
                    var point = new SKPoint(
                        pair.From[i].X + (pair.To[i].X - pair.From[i].X) * t,
                        pair.From[i].Y + (pair.To[i].Y - pair.From[i].Y) * t);
                    if (i == 0)
                        path.MoveTo(point);
                    else
                        path.LineTo(point);
                }
                if (pair.IsClosed)
                    path.Close();
            }
            return path;
        }

        void AddPair(SKPath from, SKPath to, float maxSegmentLength)
        {
            var fromContours = SplitContours(from);
            var toContours = SplitContours(to);
            if (fromContours.Count == 0)
                fromContours = toContours;
            if (toContours.Count == 0)
                toContours = fromContours;

            var count = Math.Max(fromContours.Count, toContours.Count);
            for (var i = 0; i < count; i++)
            {
                var a = fromContours[Math.Min(i, fromContours.Count - 1)];
                var b = toContours[Math.Min(i, toContours.Count - 1)];
                var closed = a.IsClosed && b.IsClosed;
                var segments = Math.Max(1, (int)Math.Ceiling(Math.Max(a.Length, b.Length) / maxSegmentLength));
                contours.Add(new ContourPair
                {
                    From = Sample(a, segments, closed),
                    To = Sample(b, segments, closed),
                    IsClosed = closed
                });
            }
        }

        // Each contour of the path with a length, as its own path.
        static List<Contour> SplitContours(SKPath path)
        {
            var result = new List<Contour>();
            if (path == null)
                return result;
            using (var measure = new SKPathMeasure(path, false))
            {
                do
                {
                    if (measure.Length <= 0)
                        continue;
                    var segment = new SKPath();
                    measure.GetSegment(0, measure.Length, segment, true);
                    result.Add(new Contour { Path = segment, Length = measure.Length, IsClosed = measure.IsClosed });
                }
                while (measure.NextContour());
            }
            return result;
        }

        // segments + 1 points from start to end of an open contour; segments points around a
        // closed one (the closing segment returns to the first).
        static SKPoint[] Sample(Contour contour, int segments, bool closed)
        {
            var points = new SKPoint[closed ? segments : segments + 1];
            using (var measure = new SKPathMeasure(contour.Path, false))
            {
                for (var i = 0; i < points.Length; i++)
                {
                    measure.GetPosition(contour.Length * i / segments, out points[i]);
                }
            }
            return points;
        }

        class Contour
        {
            public SKPath Path;
            public float Length;
            public bool IsClosed;
        }

        class ContourPair
        {
            public SKPoint[] From;
            public SKPoint[] To;
            public bool IsClosed;
        }
    }
}
