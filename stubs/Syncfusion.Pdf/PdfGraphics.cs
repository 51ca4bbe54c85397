// Stand-in for Syncfusion's PDF graphics and images (Syncfusion.Pdf.Graphics, in Syncfusion.Pdf),
// which no registry here serves: the drawing surface of a page or page template. It records what is
// drawn; PdfDocument.Save plays it back on SkiaSharp's PDF canvas.
using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;
using Syncfusion.Drawing;

namespace Syncfusion.Pdf.Graphics
{
    /// <summary>
    /// What a page is being drawn with: its number and the document's page count (read by the
    /// page-number fields).
    /// </summary>
    internal sealed class PdfRenderContext
    {
        internal PdfRenderContext(int pageNumber, int pageCount)
        {
            PageNumber = pageNumber;
            PageCount = pageCount;
        }

        internal int PageNumber { get; }

        internal int PageCount { get; }
    }

    public class PdfGraphics
    {
        readonly List<Action<SKCanvas, PdfRenderContext>> operations = new List<Action<SKCanvas, PdfRenderContext>>();

        internal PdfGraphics()
        {
        }

        /// <summary>
        /// Draws the text with its top-left corner at (x, y).
        /// </summary>
        public void DrawString(string s, PdfFont font, PdfBrush brush, float x, float y)
        {
            var bounds = new RectangleF(x, y, 0, 0);
            operations.Add((canvas, context) => PdfText.Draw(canvas, s, font, brush, bounds, null));
        }

        /// <summary>
        /// Draws the text wrapped in the rectangle and aligned as the format says.
        /// </summary>
        public void DrawString(string s, PdfFont font, PdfBrush brush, RectangleF layoutRectangle, PdfStringFormat format)
        {
            operations.Add((canvas, context) => PdfText.Draw(canvas, s, font, brush, layoutRectangle, format));
        }

        public void DrawLine(PdfPen pen, float x1, float y1, float x2, float y2)
        {
            if (!pen.IsVisible)
            {
                return;
            }
            operations.Add((canvas, context) =>
            {
                using (SKPaint paint = pen.CreatePaint())
                {
                    canvas.DrawLine(x1, y1, x2, y2, paint);
                }
            });
        }

        public void DrawImage(PdfImage image, PointF point, SizeF size)
        {
            operations.Add((canvas, context) => canvas.DrawBitmap(image.Bitmap, SKRect.Create(point.X, point.Y, size.Width, size.Height)));
        }

        internal void Add(Action<SKCanvas, PdfRenderContext> operation)
        {
            operations.Add(operation);
        }

        internal void Render(SKCanvas canvas, PdfRenderContext context)
        {
            foreach (Action<SKCanvas, PdfRenderContext> operation in operations)
            {
                operation(canvas, context);
            }
        }
    }

    public abstract class PdfImage
    {
        internal SKBitmap Bitmap { get; set; }
    }

    public class PdfBitmap : PdfImage
    {
        /// <summary>
        /// Reads a PNG, JPEG, ... image.
        /// </summary>
        public PdfBitmap(Stream stream)
        {
            Bitmap = SKBitmap.Decode(stream) ?? throw new ArgumentException("The stream holds no image it can read.", nameof(stream));
        }
    }
}
