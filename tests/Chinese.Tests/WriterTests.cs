/*
 * Tests the stroke checker and the character matcher on three glyphs read from a JSON file that
 * sits beside the test assembly. Glyph stroke points become a wobbling finger trace, which is
 * drawn onto a canvas with the view's translate-and-flip and then read back in glyph units, so
 * each gesture Stroke carries both an SVG path and points. The tests expect Writer.StrokeMatches
 * to return 1 for a matching stroke, 0 for none, and 2 when one gesture covers two strokes.
 * Matcher.Match needs its static Medians filled from an embedded binary resource before it is
 * called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Chinese.Parts.CharacterDrawing.Writer;
using Newtonsoft.Json.Linq;
using SkiaSharp;
using Xunit;
using Point = Xamarin.Forms.Point;

namespace Chinese.Tests
{
    public class WriterTests
    {
        // CHARACTERS.DATA of 人, 大 and 中, as hanzi-writer-data has it.
        static readonly JObject Data = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "characters.json")));

        // DrawCharacterView's canvas: the glyph is drawn after Translate(0, topMargin) and
        // Scale(s, -s), s = width / 1024, topMargin = height - height * 124 / 1224.
        const float Width = 360, Height = Width * 1224 / 1024, Scale = Width / 1024, TopMargin = Height - Height * 124 / 1224;

        static Character Load(string symbol) => new Character(symbol, (JObject)Data[symbol]);

        // A finger going along the glyph points with a slight wobble, one point every few units.
        static List<Point> Finger(IEnumerable<Point> points)
        {
            // Copied to a list for indexing; an empty sequence throws at the final Add, since
            // index Count - 1 is -1.
            var list = points.ToList();
            var finger = new List<Point>();

            for (var i = 0; i < list.Count - 1; i++)
            {
                // Each segment gives eight points at t/8 of the way, leaving its end to the next
                // segment; the last glyph point is added once after the loop.
                for (var t = 0; t < 8; t++)
                {
                    var k = finger.Count;
                    // The wobble is a circle of radius 12 glyph units on the running point count
                    // k, e.g. k = 0 shifts the point by (0, 12).
                    finger.Add(new Point(list[i].X + (list[i + 1].X - list[i].X) * t / 8 + 12 * Math.Sin(k), list[i].Y + (list[i + 1].Y - list[i].Y) * t / 8 + 12 * Math.Cos(k)));
                }
            }

            finger.Add(list[list.Count - 1]);
            return finger;
        }

        // The gesture as DrawCharacterView passes it: the finger's canvas path, and its points
        // turned back as (x / s, (height - y) / s).
        static Stroke Gesture(IEnumerable<Point> glyphPoints, double dx = 0, double dy = 0)
        {
            var path = new SKPath();
            foreach (var p in Finger(glyphPoints))
            {
                // With Scale = 0.3515625 and TopMargin = 386.71875, glyph y 900 lands at pixel y
                // 70.3125.
                var pixel = new SKPoint((float)(p.X + dx) * Scale, TopMargin - (float)(p.Y + dy) * Scale);
                if (path.PointCount == 0) path.MoveTo(pixel); else path.LineTo(pixel);
            }

            // Reading back with Height rather than TopMargin raises y by 124 units: pixel 70.3125
            // gives (430.3125 - 70.3125) / 0.3515625 = 1024 for the glyph's 900.
            var l = path.Points.Select(p => new Point(p.X / Scale, (Height - p.Y) / Scale)).ToList();
            return new Stroke(path.ToSvgPathData(), l, 0, false);
        }

        /// <summary>
        /// Fixed at leniency 1 with the two-stroke and backwards options off; other tests pass the
        /// flags directly.
        /// </summary>
        static int Check(Stroke gesture, Character c, int n) => Writer.StrokeMatches(gesture, c, n, 1, true, false, false);

        [Theory]
        [InlineData("人")]
        [InlineData("大")]
        [InlineData("中")]
        public void StrokeDrawnAlongTheMedianMatches(string symbol)
        {
            var c = Load(symbol);

            for (var n = 0; n < c.Strokes.Count; n++)
                Assert.Equal(1, Check(Gesture(c.Strokes[n].Points), c, n));
        }

        [Theory]
        [InlineData("人")]
        [InlineData("大")]
        [InlineData("中")]
        public void StrokeDrawnBackwardsElsewhereOrOutOfOrderDoesNotMatch(string symbol)
        {
            var c = Load(symbol);

            for (var n = 0; n < c.Strokes.Count; n++)
            {
                var points = c.Strokes[n].Points;

                Assert.Equal(0, Check(Gesture(Enumerable.Reverse(points)), c, n));
                // A shift of 250 units right and 250 down keeps the shape but moves it off the
                // stroke.
                Assert.Equal(0, Check(Gesture(points, 250, -250), c, n));
                // The last stroke has no following stroke to try out of order.
                if (n + 1 < c.Strokes.Count)
                    Assert.Equal(0, Check(Gesture(c.Strokes[n + 1].Points), c, n));
            }
        }

        [Fact]
        public void StrokeDrawnBackwardsMatchesWhenAccepted()
        {
            var c = Load("大");

            // The last flag, off in Check, is what lets the reversed stroke pass.
            Assert.Equal(1, Writer.StrokeMatches(Gesture(Enumerable.Reverse(c.Strokes[0].Points)), c, 0, 1, true, false, true));
        }

        [Fact]
        public void OneGestureOverTwoStrokesIsToldWithTheTwoStrokeOption()
        {
            var c = Load("人");
            var both = Gesture(c.Strokes[0].Points.Concat(c.Strokes[1].Points));

            // DrawCharacterView tries the stroke alone first, then the pair at leniency 0.6.
            Assert.Equal(0, Check(both, c, 0));
            Assert.Equal(2, Writer.StrokeMatches(both, c, 0, .6, true, true, false));
            Assert.Equal(0, Writer.StrokeMatches(Gesture(c.Strokes[0].Points), c, 0, .6, true, true, false));
        }

        [Fact]
        public void DrawnCharacterRanksFirstInMatch()
        {
            // Matcher reads this static list, so it must be set before the first Match.
            Matcher.Medians = LoadMedians();

            foreach (var symbol in new[] { "人", "大", "中" })
            {
                // DictionaryView passes its canvas pixels, y down; here a 300 px square em box.
                var strokes = Load(symbol).Strokes
                    .Select(s => Finger(s.Points).Select(p => new List<double> { p.X * 300 / 1024, (900 - p.Y) * 300 / 1024 }).ToList())
                    .ToList();

                Assert.Equal(symbol, Matcher.Match(strokes, 20)[0].Character);
            }
        }

        // The decoding of ADO.LoadMedians/DecodeMedian.
        static List<Median> LoadMedians()
        {
            var medians = new List<Median>();

            using (var stream = typeof(Matcher).Assembly.GetManifestResourceStream("Chinese.Resources.HanziWriter.medians.bin"))
            {
                var buf = new byte[stream.Length];
                stream.ReadExactly(buf);

                for (var m = 0; m < buf.Length;)
                {
                    // Each record opens with a two-byte little-endian code point, then one byte
                    // for the stroke count.
                    var character = char.ConvertFromUtf32(buf[m] + (buf[m + 1] << 8));
                    var strokes = new List<List<double>>();
                    var numStrokes = buf[m + 2];
                    m += 3;

                    for (var s = 0; s < numStrokes; s++)
                    {
                        // A stroke is a length byte followed by that many bytes, each kept as a
                        // double from 0 to 255; m then skips past the whole stroke.
                        var numPoints = buf[m];
                        var list = new List<double>();
                        for (var p = 0; p < numPoints; p++) list.Add(buf[m + (p + 1)]);
                        strokes.Add(list);
                        m += numPoints + 1;
                    }

                    medians.Add(new Median { Character = character, Medians = strokes });
                }
            }

            return medians;
        }
    }
}
