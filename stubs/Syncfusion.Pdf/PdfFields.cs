// Stand-in for Syncfusion's PDF automatic fields (Syncfusion.Pdf.Graphics, in Syncfusion.Pdf),
// which no registry here serves: text worked out for each page as the document is written, such
// as "2/5" from a composite of the page number and the page count.
using Syncfusion.Drawing;

namespace Syncfusion.Pdf.Graphics
{
    public abstract class PdfAutomaticField
    {
        protected PdfAutomaticField(PdfFont font, PdfBrush brush)
        {
            Font = font;
            Brush = brush;
        }

        public PdfFont Font { get; set; }

        public PdfBrush Brush { get; set; }

        /// <summary>
        /// Where the text goes, relative to the location given to Draw; an empty rectangle puts
        /// the text's top-left corner there.
        /// </summary>
        public RectangleF Bounds { get; set; }

        public PdfStringFormat StringFormat { get; set; }

        public void Draw(PdfGraphics graphics, PointF location)
        {
            RectangleF bounds = new RectangleF(Bounds.X + location.X, Bounds.Y + location.Y, Bounds.Width, Bounds.Height);
            graphics.Add((canvas, context) => PdfText.Draw(canvas, GetValue(context), Font, Brush, bounds, StringFormat));
        }

        internal abstract string GetValue(PdfRenderContext context);
    }

    public class PdfPageNumberField : PdfAutomaticField
    {
        public PdfPageNumberField(PdfFont font, PdfBrush brush)
            : base(font, brush)
        {
        }

        internal override string GetValue(PdfRenderContext context)
        {
            return context.PageNumber.ToString();
        }
    }

    public class PdfPageCountField : PdfAutomaticField
    {
        public PdfPageCountField(PdfFont font, PdfBrush brush)
            : base(font, brush)
        {
        }

        internal override string GetValue(PdfRenderContext context)
        {
            return context.PageCount.ToString();
        }
    }

    /// <summary>
    /// Text with {0}, {1}... replaced by the values of the fields given.
    /// </summary>
    public class PdfCompositeField : PdfAutomaticField
    {
        public PdfCompositeField(PdfFont font, PdfBrush brush, string text, params PdfAutomaticField[] list)
            : base(font, brush)
        {
            Text = text;
            AutomaticFields = list;
        }

        public string Text { get; set; }

        public PdfAutomaticField[] AutomaticFields { get; set; }

        internal override string GetValue(PdfRenderContext context)
        {
            var values = new object[AutomaticFields.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = AutomaticFields[i].GetValue(context);
            }
            return string.Format(Text, values);
        }
    }
}
