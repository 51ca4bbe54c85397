// Stand-in for Syncfusion's PdfDocument and pages (Syncfusion.Pdf), which no registry here serves:
// A4 pages with 40-point margins, a header and footer template repeated on every page, written as
// a real PDF through SkiaSharp's SKDocument.CreatePdf.
using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;
using Syncfusion.Drawing;
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.Pdf
{
    public class PdfDocument : IDisposable
    {
        internal const float PageWidth = 595;
        internal const float PageHeight = 842;
        internal const float Margin = 40;

        public PdfDocument()
        {
            Pages = new PdfDocumentPageCollection(this);
            Template = new PdfDocumentTemplate();
        }

        public PdfDocumentPageCollection Pages { get; }

        public int PageCount => Pages.Count;

        /// <summary>
        /// The header (Top) and footer (Bottom) drawn on every page.
        /// </summary>
        public PdfDocumentTemplate Template { get; set; }

        /// <summary>
        /// Writes the document as PDF into the stream, which stays open.
        /// </summary>
        public void Save(Stream stream)
        {
            using (var skDocument = SKDocument.CreatePdf(stream))
            {
                float top = Template.Top?.Bounds.Height ?? 0;
                float bottom = Template.Bottom?.Bounds.Height ?? 0;
                for (int i = 0; i < Pages.Count; i++)
                {
                    var context = new PdfRenderContext(i + 1, Pages.Count);
                    SKCanvas canvas = skDocument.BeginPage(PageWidth, PageHeight);
                    RenderAt(canvas, Template.Top?.Graphics, Margin, Margin, context);
                    RenderAt(canvas, Pages[i].Graphics, Margin, Margin + top, context);
                    RenderAt(canvas, Template.Bottom?.Graphics, Margin, PageHeight - Margin - bottom, context);
                    skDocument.EndPage();
                }
                skDocument.Close();
            }
        }

        /// <summary>
        /// Nothing to release: the pages are only drawing records until Save.
        /// </summary>
        public void Dispose()
        {
        }

        static void RenderAt(SKCanvas canvas, PdfGraphics graphics, float x, float y, PdfRenderContext context)
        {
            if (graphics == null)
            {
                return;
            }
            canvas.Save();
            canvas.Translate(x, y);
            graphics.Render(canvas, context);
            canvas.Restore();
        }
    }

    public class PdfDocumentPageCollection
    {
        readonly PdfDocument document;
        readonly List<PdfPage> pages = new List<PdfPage>();

        internal PdfDocumentPageCollection(PdfDocument document)
        {
            this.document = document;
        }

        public int Count => pages.Count;

        public PdfPage this[int index] => pages[index];

        public PdfPage Add()
        {
            var page = new PdfPage(document);
            pages.Add(page);
            return page;
        }

        internal int IndexOf(PdfPage page)
        {
            return pages.IndexOf(page);
        }
    }

    public class PdfPage
    {
        internal PdfPage(PdfDocument document)
        {
            Document = document;
            Graphics = new PdfGraphics();
        }

        /// <summary>
        /// Draws in the client area: (0, 0) is its top-left corner, below the header template.
        /// </summary>
        public PdfGraphics Graphics { get; }

        internal PdfDocument Document { get; }

        /// <summary>
        /// The page less its margins and the header and footer templates.
        /// </summary>
        public SizeF GetClientSize()
        {
            float top = Document.Template.Top?.Bounds.Height ?? 0;
            float bottom = Document.Template.Bottom?.Bounds.Height ?? 0;
            return new SizeF(PdfDocument.PageWidth - 2 * PdfDocument.Margin, PdfDocument.PageHeight - 2 * PdfDocument.Margin - top - bottom);
        }
    }

    public class PdfDocumentTemplate
    {
        public PdfPageTemplateElement Top { get; set; }

        public PdfPageTemplateElement Bottom { get; set; }
    }

    /// <summary>
    /// A band drawn on every page; its height is taken from the page's client area.
    /// </summary>
    public class PdfPageTemplateElement
    {
        public PdfPageTemplateElement(RectangleF bounds)
        {
            Bounds = bounds;
            Graphics = new PdfGraphics();
        }

        public RectangleF Bounds { get; set; }

        public PdfGraphics Graphics { get; }
    }
}
