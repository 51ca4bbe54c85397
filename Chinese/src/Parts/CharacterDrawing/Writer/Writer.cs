using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Chinese.Parts.CharacterDrawing.Writer
{
    /// <summary>
    /// Checks a learner's stroke against a character's strokes, as hanzi-writer does: the stroke
    /// must stay near the reference median, start and end near its ends, lie nearer to it than to
    /// any stroke still to come, run the same way, have a similar shape and not be much shorter.
    /// Spaces: the character's strokes are in glyph space (see Stroke). The learner's points come
    /// in box space, as DrawCharacterView makes them from its canvas (x / scale, (height - y) /
    /// scale): glyph units measured up from the bottom of the em box, so box y = glyph y + 124,
    /// the same 124 that the caller's deltaY takes off. (That holds exactly when the canvas is
    /// 1224/1024 times as tall as it is wide; on a square canvas the em box bottom sits 104 units
    /// up, well within the thresholds.) The points are moved into glyph space before comparing.
    /// </summary>
    public static class Writer
    {
        // Glyph y of the em box bottom is -124.
        const double EmBoxBottom = -124;

        // In glyph units (the em box is 1024 wide).
        const double AverageDistanceThreshold = 350;
        const double EndPointThreshold = 250;

        // Both curves are scaled to unit length before their shapes are compared.
        const double ShapeThreshold = 0.4;
        const int ShapePoints = 16;

        const double MinLengthRatio = 0.35;

        /// <summary>
        /// Returns 1 when userStroke matches stroke strokeNum of character, else 0. With
        /// twoStrokes, returns 2 when the one gesture covers strokes strokeNum and strokeNum + 1,
        /// else 0. Thresholds are multiplied by leniency (1 is the usual, lower is stricter). With
        /// isOutlineVisible the learner can trace the outline, so the stroke must stay twice as
        /// close to the median. With acceptBackwards a stroke drawn from its end to its start
        /// matches too.
        /// </summary>
        public static int StrokeMatches(Stroke userStroke, Character character, int strokeNum, double leniency, bool isOutlineVisible, bool twoStrokes, bool acceptBackwards)
        {
            var count = twoStrokes ? 2 : 1;

            if (userStroke.Points.Count < 2 || strokeNum + count > character.Strokes.Count)
                return 0;

            var user = userStroke.Points.Select(p => new Point(p.X, p.Y + EmBoxBottom)).ToList();

            // Two strokes drawn in one movement follow the first median, then the second.
            var median = character.Strokes.Skip(strokeNum).Take(count).SelectMany(s => s.Points).ToList();
            var later = character.Strokes.Skip(strokeNum + count).Select(s => s.Points).ToList();

            var distanceLeniency = leniency * (isOutlineVisible ? 0.5 : 1);

            if (Matches(user, median, later, leniency, distanceLeniency))
                return count;

            if (acceptBackwards && Matches(user, Enumerable.Reverse(median).ToList(), later, leniency, distanceLeniency))
                return count;

            return 0;
        }

        static bool Matches(List<Point> user, List<Point> median, List<List<Point>> later, double leniency, double distanceLeniency)
        {
            var distance = AverageDistance(user, median);

            if (distance > AverageDistanceThreshold * distanceLeniency)
                return false;

            if (!EndsNear(user, median, leniency))
                return false;

            // A stroke still to come that lies nearer, end to end, is the one drawn (out of order).
            if (later.Any(points => EndsNear(user, points, leniency) && AverageDistance(user, points) < distance))
                return false;

            if (Direction(user, median) <= 0)
                return false;

            if (Length(user) < Length(median) * MinLengthRatio / leniency)
                return false;

            return Frechet(Normalise(user), Normalise(median)) <= ShapeThreshold * leniency;
        }

        static bool EndsNear(List<Point> user, List<Point> median, double leniency)
        {
            return user[0].Distance(median[0]) <= EndPointThreshold * leniency && user[user.Count - 1].Distance(median[median.Count - 1]) <= EndPointThreshold * leniency;
        }

        /// <summary>
        /// Mean distance from the points to the polyline.
        /// </summary>
        static double AverageDistance(List<Point> points, List<Point> line)
        {
            return points.Average(p => DistanceToLine(p, line));
        }

        static double DistanceToLine(Point p, List<Point> line)
        {
            if (line.Count == 1)
                return p.Distance(line[0]);

            var best = double.MaxValue;

            for (var i = 0; i < line.Count - 1; i++)
                best = Math.Min(best, DistanceToSegment(p, line[i], line[i + 1]));

            return best;
        }

        static double DistanceToSegment(Point p, Point a, Point b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            var lengthSquared = dx * dx + dy * dy;
            var t = lengthSquared == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / lengthSquared));

            return p.Distance(new Point(a.X + t * dx, a.Y + t * dy));
        }

        /// <summary>
        /// How much the stroke runs along the median: each user segment is projected on the
        /// direction of the median segment nearest to it, and the sum is divided by the length
        /// drawn. 1 along the median, -1 against it; a finger's jitter cancels out.
        /// </summary>
        static double Direction(List<Point> user, List<Point> median)
        {
            var segments = Enumerable.Range(0, median.Count - 1).Where(j => median[j].Distance(median[j + 1]) > 0).ToList();

            if (segments.Count == 0)
                return 1;

            double along = 0, drawn = 0;

            for (var i = 0; i < user.Count - 1; i++)
            {
                var middle = new Point((user[i].X + user[i + 1].X) / 2, (user[i].Y + user[i + 1].Y) / 2);
                var j = segments.OrderBy(k => DistanceToSegment(middle, median[k], median[k + 1])).First();
                var a = median[j];
                var b = median[j + 1];

                along += ((user[i + 1].X - user[i].X) * (b.X - a.X) + (user[i + 1].Y - user[i].Y) * (b.Y - a.Y)) / a.Distance(b);
                drawn += user[i].Distance(user[i + 1]);
            }

            return drawn == 0 ? 0 : along / drawn;
        }

        static double Length(List<Point> points)
        {
            var length = 0d;

            for (var i = 0; i < points.Count - 1; i++)
                length += points[i].Distance(points[i + 1]);

            return length;
        }

        /// <summary>
        /// ShapePoints points evenly spaced along the curve, centred on their mean and scaled so
        /// that the curve is one unit long.
        /// </summary>
        static List<Point> Normalise(List<Point> points)
        {
            var length = Length(points);
            var resampled = new List<Point>();

            for (var k = 0; k < ShapePoints; k++)
                resampled.Add(PointAt(points, length * k / (ShapePoints - 1)));

            var cx = resampled.Average(p => p.X);
            var cy = resampled.Average(p => p.Y);
            var scale = length == 0 ? 1 : length;

            return resampled.Select(p => new Point((p.X - cx) / scale, (p.Y - cy) / scale)).ToList();
        }

        /// <summary>
        /// The point at the given distance along the curve.
        /// </summary>
        static Point PointAt(List<Point> points, double distance)
        {
            for (var i = 0; i < points.Count - 1; i++)
            {
                var segment = points[i].Distance(points[i + 1]);

                if (distance <= segment && segment > 0)
                {
                    var t = distance / segment;

                    return new Point(points[i].X + t * (points[i + 1].X - points[i].X), points[i].Y + t * (points[i + 1].Y - points[i].Y));
                }

                distance -= segment;
            }

            return points[points.Count - 1];
        }

        /// <summary>
        /// Discrete Fréchet distance: the shortest leash that lets one walker go along each curve,
        /// neither going back.
        /// </summary>
        static double Frechet(List<Point> p, List<Point> q)
        {
            var d = new double[p.Count, q.Count];

            for (var i = 0; i < p.Count; i++)
            {
                for (var j = 0; j < q.Count; j++)
                {
                    var cost = p[i].Distance(q[j]);

                    if (i == 0 && j == 0)
                        d[i, j] = cost;
                    else if (i == 0)
                        d[i, j] = Math.Max(d[i, j - 1], cost);
                    else if (j == 0)
                        d[i, j] = Math.Max(d[i - 1, j], cost);
                    else
                        d[i, j] = Math.Max(Math.Min(Math.Min(d[i - 1, j], d[i - 1, j - 1]), d[i, j - 1]), cost);
                }
            }

            return d[p.Count - 1, q.Count - 1];
        }
    }
}
