// Stand-in for Syncfusion's PDF fonts and string formats (Syncfusion.Pdf.Graphics, in
// Syncfusion.Pdf), which no registry here serves: a TrueType font read from a stream becomes a
// SkiaSharp typeface (the default typeface when the stream holds no usable font); text it lacks
// glyphs for (Chinese, say) is drawn with a typeface the system font manager matches.
using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;
using Syncfusion.Drawing;

namespace Syncfusion.Pdf.Graphics
{
    [Flags]
    public enum PdfFontStyle
    {
        Regular = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        Strikeout = 8
    }

    public enum PdfTextAlignment
    {
        Left,
        Center,
        Right,
        Justify
    }

    public enum PdfVerticalAlignment
    {
        Top,
        Middle,
        Bottom
    }

    public class PdfStringFormat
    {
        public PdfStringFormat()
        {
        }

        public PdfStringFormat(PdfTextAlignment alignment)
        {
            Alignment = alignment;
        }

        public PdfTextAlignment Alignment { get; set; }

        public PdfVerticalAlignment LineAlignment { get; set; }
    }

    public abstract class PdfFont
    {
        internal PdfFont(SKTypeface typeface, float size, PdfFontStyle style)
        {
            Typeface = typeface;
            Size = size;
            Style = style;
        }

        public float Size { get; }

        public PdfFontStyle Style { get; }

        internal SKTypeface Typeface { get; }

        /// <summary>
        /// Width of the widest line and height of all lines of the text.
        /// </summary>
        public SizeF MeasureString(string text)
        {
            List<string> lines = PdfText.Wrap(this, text, 0);
            float width = 0;
            foreach (string line in lines)
            {
                width = Math.Max(width, PdfText.Width(this, line));
            }
            return new SizeF(width, lines.Count * PdfText.LineHeight(this, text));
        }
    }

    public class PdfTrueTypeFont : PdfFont, IDisposable
    {
        public PdfTrueTypeFont(Stream fontStream, float size)
            : this(fontStream, size, PdfFontStyle.Regular)
        {
        }

        public PdfTrueTypeFont(Stream fontStream, float size, PdfFontStyle style)
            : base(ReadTypeface(fontStream), size, style)
        {
        }

        public void Dispose()
        {
            if (Typeface != SKTypeface.Default)
            {
                Typeface.Dispose();
            }
        }

        static SKTypeface ReadTypeface(Stream stream)
        {
            if (stream == null)
            {
                return SKTypeface.Default;
            }
            using (SKData data = SKData.Create(stream))
            {
                return (data == null ? null : SKTypeface.FromData(data)) ?? SKTypeface.Default;
            }
        }
    }

    /// <summary>
    /// The font used where none is given (grid cells).
    /// </summary>
    internal sealed class PdfDefaultFont : PdfFont
    {
        internal static readonly PdfDefaultFont Instance = new PdfDefaultFont();

        PdfDefaultFont()
            : base(SKTypeface.Default, 8, PdfFontStyle.Regular)
        {
        }
    }

    /// <summary>
    /// Measures, wraps and draws text for the PDF classes.
    /// </summary>
    internal static class PdfText
    {
        static readonly Dictionary<string, SKTypeface> fallbacks = new Dictionary<string, SKTypeface>();

        /// <summary>
        /// The font's typeface, or, when it lacks a glyph of the text, the typeface the system
        /// font manager matches for the first such character.
        /// </summary>
        internal static SKTypeface Resolve(SKTypeface typeface, string text)
        {
            for (int i = 0; i < text.Length; i++)
            {
                if (char.IsWhiteSpace(text[i]) || char.IsControl(text[i]))
                {
                    continue;
                }
                int codepoint = char.IsSurrogatePair(text, i) ? char.ConvertToUtf32(text, i++) : text[i];
                if (!typeface.ContainsGlyph(codepoint))
                {
                    SKTypeface match = SKFontManager.Default.MatchCharacter(codepoint);
                    if (match == null)
                    {
                        return typeface;
                    }
                    lock (fallbacks)
                    {
                        if (fallbacks.TryGetValue(match.FamilyName, out SKTypeface known))
                        {
                            match.Dispose();
                            return known;
                        }
                        fallbacks[match.FamilyName] = match;
                        return match;
                    }
                }
            }
            return typeface;
        }

        internal static SKPaint CreatePaint(PdfFont font, string text, SKColor color)
        {
            return new SKPaint
            {
                Typeface = Resolve(font.Typeface, text),
                TextSize = font.Size,
                FakeBoldText = (font.Style & PdfFontStyle.Bold) != 0,
                TextSkewX = (font.Style & PdfFontStyle.Italic) != 0 ? -0.25f : 0,
                IsAntialias = true,
                Color = color
            };
        }

        internal static float Width(PdfFont font, string text)
        {
            using (SKPaint paint = CreatePaint(font, text, SKColors.Black))
            {
                return paint.MeasureText(text);
            }
        }

        internal static float LineHeight(PdfFont font, string text)
        {
            using (SKPaint paint = CreatePaint(font, text, SKColors.Black))
            {
                return paint.FontSpacing;
            }
        }

        /// <summary>
        /// Splits the text at its line breaks, then (width > 0) wraps each line at spaces, or
        /// between characters of scripts written without spaces, to fit the width. A word wider
        /// than the width keeps a line of its own.
        /// </summary>
        internal static List<string> Wrap(PdfFont font, string text, float width)
        {
            var lines = new List<string>();
            foreach (string paragraph in (text ?? "").Replace("\r\n", "\n").Replace('\r', '\n').Split('\n'))
            {
                if (width <= 0 || Width(font, paragraph) <= width)
                {
                    lines.Add(paragraph);
                    continue;
                }

                string line = "";
                int start = 0;
                while (start < paragraph.Length)
                {
                    int end = NextBreak(paragraph, start);
                    string word = paragraph.Substring(start, end - start);
                    if (line.Length > 0 && Width(font, (line + word).TrimEnd()) > width)
                    {
                        lines.Add(line.TrimEnd());
                        line = word.TrimStart();
                    }
                    else
                    {
                        line += word;
                    }
                    start = end;
                }
                lines.Add(line.TrimEnd());
            }
            return lines;
        }

        // A word with the spaces after it, or one character of a script written without spaces.
        static int NextBreak(string text, int start)
        {
            if (IsIdeographic(text[start]))
            {
                return start + 1;
            }
            int end = start;
            while (end < text.Length && !char.IsWhiteSpace(text[end]) && !IsIdeographic(text[end]))
            {
                end++;
            }
            while (end < text.Length && char.IsWhiteSpace(text[end]))
            {
                end++;
            }
            return Math.Max(end, start + 1);
        }

        static bool IsIdeographic(char c)
        {
            return c >= '\u2E80' && c <= '\uFFEF';
        }

        /// <summary>
        /// Draws the text in the rectangle: wrapped to its width (when it has one), aligned by the
        /// format; the first line's top is at the rectangle's top when aligned to the top.
        /// </summary>
        internal static void Draw(SKCanvas canvas, string text, PdfFont font, PdfBrush brush, RectangleF bounds, PdfStringFormat format)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            using (SKPaint paint = CreatePaint(font, text, brush.BrushColor.ToSKColor()))
            {
                List<string> lines = Wrap(font, text, bounds.Width);
                float lineHeight = paint.FontSpacing;
                float height = lines.Count * lineHeight;

                float top = bounds.Y;
                if (format != null && bounds.Height > 0)
                {
                    if (format.LineAlignment == PdfVerticalAlignment.Middle)
                    {
                        top += (bounds.Height - height) / 2;
                    }
                    else if (format.LineAlignment == PdfVerticalAlignment.Bottom)
                    {
                        top += bounds.Height - height;
                    }
                }

                foreach (string line in lines)
                {
                    float x = bounds.X;
                    if (format != null && bounds.Width > 0)
                    {
                        float lineWidth = paint.MeasureText(line);
                        if (format.Alignment == PdfTextAlignment.Center)
                        {
                            x += (bounds.Width - lineWidth) / 2;
                        }
                        else if (format.Alignment == PdfTextAlignment.Right)
                        {
                            x += bounds.Width - lineWidth;
                        }
                    }
                    canvas.DrawText(line, x, top - paint.FontMetrics.Ascent, paint);
                    top += lineHeight;
                }
            }
        }
    }
}
