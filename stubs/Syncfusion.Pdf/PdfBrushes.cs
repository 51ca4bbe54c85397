// Stand-in for Syncfusion's PDF colours, brushes and pens (Syncfusion.Pdf.Graphics, in
// Syncfusion.Pdf), which no registry here serves: what text and lines are drawn with.
using SkiaSharp;
using Color = Syncfusion.Drawing.Color;

namespace Syncfusion.Pdf.Graphics
{
    /// <summary>
    /// Colours, solid brushes and pens that the PDF drawing code turns into SkiaSharp paint: an
    /// empty PdfColor maps to transparent, and CreatePaint builds a stroke whose dash lengths scale
    /// with the pen width (at least 0.5), so a 2-point Dash pen draws 6 on, 2 off.
    /// </summary>
    public struct PdfColor
    {
        readonly bool notEmpty;
        readonly Color color;

        public PdfColor(Color color)
        {
            this.color = color;
            notEmpty = true;
        }

        /// <summary>
        /// No colour: nothing is drawn with it.
        /// </summary>
        public static PdfColor Empty => new PdfColor();

        public bool IsEmpty => !notEmpty;

        public static implicit operator PdfColor(Color color)
        {
            return new PdfColor(color);
        }

        internal SKColor ToSKColor()
        {
            return IsEmpty ? SKColors.Transparent : new SKColor(color.R, color.G, color.B, color.A);
        }
    }

    public abstract class PdfBrush
    {
        internal abstract PdfColor BrushColor { get; }
    }

    public class PdfSolidBrush : PdfBrush
    {
        public PdfSolidBrush(PdfColor color)
        {
            Color = color;
        }

        public PdfColor Color { get; set; }

        internal override PdfColor BrushColor => Color;
    }

    public static class PdfBrushes
    {
        public static PdfBrush Black => new PdfSolidBrush(Color.Black);

        public static PdfBrush DarkGray => new PdfSolidBrush(Color.FromArgb(169, 169, 169));

        public static PdfBrush LightGray => new PdfSolidBrush(Color.LightGray);
    }

    public enum PdfDashStyle
    {
        Solid,
        Dash,
        Dot,
        DashDot,
        DashDotDot
    }

    public class PdfPen
    {
        public PdfPen(PdfColor color, float width)
        {
            Color = color;
            Width = width;
        }

        public PdfPen(PdfBrush brush, float width)
            : this(brush.BrushColor, width)
        {
        }

        public PdfColor Color { get; set; }

        public float Width { get; set; }

        public PdfDashStyle DashStyle { get; set; }

        /// <summary>
        /// Whether the pen draws anything.
        /// </summary>
        internal bool IsVisible => Width > 0 && !Color.IsEmpty;

        internal SKPaint CreatePaint()
        {
            var paint = new SKPaint
            {
                Color = Color.ToSKColor(),
                StrokeWidth = Width,
                Style = SKPaintStyle.Stroke,
                IsAntialias = true
            };
            float unit = System.Math.Max(Width, 0.5f);
            if (DashStyle == PdfDashStyle.Dot)
            {
                paint.PathEffect = SKPathEffect.CreateDash(new[] { unit, unit }, 0);
            }
            else if (DashStyle == PdfDashStyle.Dash)
            {
                paint.PathEffect = SKPathEffect.CreateDash(new[] { 3 * unit, unit }, 0);
            }
            else if (DashStyle == PdfDashStyle.DashDot)
            {
                paint.PathEffect = SKPathEffect.CreateDash(new[] { 3 * unit, unit, unit, unit }, 0);
            }
            else if (DashStyle == PdfDashStyle.DashDotDot)
            {
                paint.PathEffect = SKPathEffect.CreateDash(new[] { 3 * unit, unit, unit, unit, unit, unit }, 0);
            }
            return paint;
        }
    }
}
