// Stand-in for Syncfusion's PdfGrid (Syncfusion.Pdf.Grid), which no registry here serves: a table
// of rows and columns drawn on a page, each cell with its text, font, brush, borders, padding and
// format; rows that don't fit go on the next page (added when needed), and BeginCellLayout lets
// the caller draw in each cell before its text.
using System;
using System.Collections.Generic;
using Syncfusion.Drawing;
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.Pdf.Grid
{
    public class PdfGrid
    {
        public PdfGrid()
        {
            Columns = new PdfGridColumnCollection();
            Rows = new PdfGridRowCollection(this);
        }

        public event EventHandler<PdfGridBeginCellLayoutEventArgs> BeginCellLayout;

        public PdfGridColumnCollection Columns { get; }

        public PdfGridRowCollection Rows { get; }

        /// <summary>
        /// Kept as given; rows are never split here, a row that doesn't fit moves whole.
        /// </summary>
        public bool AllowRowBreakAcrossPages { get; set; } = true;

        /// <summary>
        /// Lays the rows out from location down, continuing on the following pages (added to the
        /// document as needed); returns the last page used and the bounds drawn on it.
        /// </summary>
        public PdfGridLayoutResult Draw(PdfPage page, PointF location)
        {
            float clientHeight = page.GetClientSize().Height;
            float[] widths = ColumnWidths(page.GetClientSize().Width - location.X);
            float pageTop = location.Y;
            float y = location.Y;

            for (int r = 0; r < Rows.Count; r++)
            {
                PdfGridRow row = Rows[r];
                float height = RowHeight(row, widths);
                if (y + height > clientHeight && y > pageTop)
                {
                    page = NextPage(page);
                    clientHeight = page.GetClientSize().Height;
                    pageTop = 0;
                    y = 0;
                }

                float x = location.X;
                for (int c = 0; c < widths.Length; c++)
                {
                    var bounds = new RectangleF(x, y, widths[c], height);
                    BeginCellLayout?.Invoke(this, new PdfGridBeginCellLayoutEventArgs(page.Graphics, r, c, bounds));
                    DrawCell(page.Graphics, row.Cells[c], bounds);
                    x += widths[c];
                }
                y += height;
            }

            float totalWidth = 0;
            foreach (float width in widths)
            {
                totalWidth += width;
            }
            return new PdfGridLayoutResult(page, new RectangleF(location.X, pageTop, totalWidth, y - pageTop));
        }

        static PdfPage NextPage(PdfPage page)
        {
            PdfDocumentPageCollection pages = page.Document.Pages;
            int index = pages.IndexOf(page);
            return index + 1 < pages.Count ? pages[index + 1] : pages.Add();
        }

        /// <summary>
        /// Columns with a width keep it; the others share what is left equally.
        /// </summary>
        float[] ColumnWidths(float available)
        {
            var widths = new float[Columns.Count];
            float fixedWidth = 0;
            int free = 0;
            for (int c = 0; c < Columns.Count; c++)
            {
                if (Columns[c].Width > 0)
                {
                    widths[c] = Columns[c].Width;
                    fixedWidth += widths[c];
                }
                else
                {
                    free++;
                }
            }
            for (int c = 0; c < Columns.Count; c++)
            {
                if (Columns[c].Width <= 0)
                {
                    widths[c] = Math.Max(available - fixedWidth, 0) / free;
                }
            }
            return widths;
        }

        /// <summary>
        /// The row's Height when set, else the height of its tallest cell text plus padding.
        /// </summary>
        static float RowHeight(PdfGridRow row, float[] widths)
        {
            if (row.Height > 0)
            {
                return row.Height;
            }
            float height = 0;
            for (int c = 0; c < widths.Length; c++)
            {
                PdfGridCell cell = row.Cells[c];
                PdfPaddings padding = cell.Style.CellPadding ?? PdfPaddings.Default;
                PdfFont font = cell.Style.Font ?? PdfDefaultFont.Instance;
                string text = cell.Value?.ToString() ?? "";
                float textHeight = PdfText.Wrap(font, text, widths[c] - padding.Left - padding.Right).Count * PdfText.LineHeight(font, text);
                height = Math.Max(height, textHeight + padding.Top + padding.Bottom);
            }
            return height;
        }

        static void DrawCell(PdfGraphics graphics, PdfGridCell cell, RectangleF bounds)
        {
            PdfGridCellStyle style = cell.Style;
            string text = cell.Value?.ToString();
            if (!string.IsNullOrEmpty(text))
            {
                PdfPaddings padding = style.CellPadding ?? PdfPaddings.Default;
                var textBounds = new RectangleF(bounds.X + padding.Left, bounds.Y + padding.Top, bounds.Width - padding.Left - padding.Right, bounds.Height - padding.Top - padding.Bottom);
                graphics.DrawString(text, style.Font ?? PdfDefaultFont.Instance, style.TextBrush ?? PdfBrushes.Black, textBounds, style.StringFormat ?? new PdfStringFormat());
            }

            PdfBorders borders = style.Borders ?? new PdfBorders();
            graphics.DrawLine(borders.Top, bounds.X, bounds.Y, bounds.X + bounds.Width, bounds.Y);
            graphics.DrawLine(borders.Bottom, bounds.X, bounds.Y + bounds.Height, bounds.X + bounds.Width, bounds.Y + bounds.Height);
            graphics.DrawLine(borders.Left, bounds.X, bounds.Y, bounds.X, bounds.Y + bounds.Height);
            graphics.DrawLine(borders.Right, bounds.X + bounds.Width, bounds.Y, bounds.X + bounds.Width, bounds.Y + bounds.Height);
        }
    }

    public class PdfGridLayoutResult
    {
        internal PdfGridLayoutResult(PdfPage page, RectangleF bounds)
        {
            Page = page;
            Bounds = bounds;
        }

        public PdfPage Page { get; }

        public RectangleF Bounds { get; }
    }

    public class PdfGridBeginCellLayoutEventArgs : EventArgs
    {
        internal PdfGridBeginCellLayoutEventArgs(PdfGraphics graphics, int rowIndex, int cellIndex, RectangleF bounds)
        {
            Graphics = graphics;
            RowIndex = rowIndex;
            CellIndex = cellIndex;
            Bounds = bounds;
        }

        /// <summary>
        /// The graphics of the page the cell is on.
        /// </summary>
        public PdfGraphics Graphics { get; }

        public int RowIndex { get; }

        public int CellIndex { get; }

        public RectangleF Bounds { get; }
    }

    public class PdfGridColumn
    {
        /// <summary>
        /// 0 (the default) shares the width left by the other columns.
        /// </summary>
        public float Width { get; set; }
    }

    public class PdfGridColumnCollection
    {
        readonly List<PdfGridColumn> columns = new List<PdfGridColumn>();

        public int Count => columns.Count;

        public PdfGridColumn this[int index] => columns[index];

        public void Add(int count)
        {
            for (int i = 0; i < count; i++)
            {
                columns.Add(new PdfGridColumn());
            }
        }
    }

    public class PdfGridRowCollection
    {
        readonly PdfGrid grid;
        readonly List<PdfGridRow> rows = new List<PdfGridRow>();

        internal PdfGridRowCollection(PdfGrid grid)
        {
            this.grid = grid;
        }

        public int Count => rows.Count;

        public PdfGridRow this[int index] => rows[index];

        public PdfGridRow Add()
        {
            var row = new PdfGridRow(grid);
            rows.Add(row);
            return row;
        }
    }

    public class PdfGridRow
    {
        internal PdfGridRow(PdfGrid grid)
        {
            Cells = new PdfGridCellCollection(grid);
        }

        /// <summary>
        /// One cell per column of the grid.
        /// </summary>
        public PdfGridCellCollection Cells { get; }

        /// <summary>
        /// 0 (the default) fits the row to its cells.
        /// </summary>
        public float Height { get; set; }
    }

    public class PdfGridCellCollection
    {
        readonly PdfGrid grid;
        readonly List<PdfGridCell> cells = new List<PdfGridCell>();

        internal PdfGridCellCollection(PdfGrid grid)
        {
            this.grid = grid;
        }

        public int Count => grid.Columns.Count;

        public PdfGridCell this[int index]
        {
            get
            {
                while (cells.Count < grid.Columns.Count)
                {
                    cells.Add(new PdfGridCell());
                }
                return cells[index];
            }
        }
    }

    public class PdfGridCell
    {
        public object Value { get; set; }

        public PdfGridCellStyle Style { get; set; } = new PdfGridCellStyle();
    }

    /// <summary>
    /// What is not set falls back to the grid's defaults: 8-point default font, black text, thin
    /// black borders, 2-point padding, text at the top left.
    /// </summary>
    public class PdfGridCellStyle
    {
        public PdfFont Font { get; set; }

        public PdfBrush TextBrush { get; set; }

        public PdfBorders Borders { get; set; }

        public PdfPaddings CellPadding { get; set; }

        public PdfStringFormat StringFormat { get; set; }
    }

    public class PdfBorders
    {
        public PdfPen Left { get; set; } = new PdfPen(PdfBrushes.Black, 1);

        public PdfPen Right { get; set; } = new PdfPen(PdfBrushes.Black, 1);

        public PdfPen Top { get; set; } = new PdfPen(PdfBrushes.Black, 1);

        public PdfPen Bottom { get; set; } = new PdfPen(PdfBrushes.Black, 1);

        /// <summary>
        /// Sets the four sides to one pen.
        /// </summary>
        public PdfPen All
        {
            set
            {
                Left = value;
                Right = value;
                Top = value;
                Bottom = value;
            }
        }
    }

    public class PdfPaddings
    {
        internal static readonly PdfPaddings Default = new PdfPaddings(2, 2, 2, 2);

        public PdfPaddings(float left, float right, float top, float bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public float Left { get; set; }

        public float Right { get; set; }

        public float Top { get; set; }

        public float Bottom { get; set; }
    }
}
