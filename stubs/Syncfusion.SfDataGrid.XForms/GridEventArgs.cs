// Stand-in for Syncfusion's SfDataGrid event arguments (Syncfusion.SfDataGrid.XForms), which no
// registry here serves: what QueryRowHeight and GridTapped hand to their handlers.
using System;

namespace Syncfusion.SfDataGrid.XForms
{
    /// <summary>
    /// A cell position: row 0 is the header row, records start at row 1.
    /// </summary>
    public struct RowColumnIndex
    {
        public RowColumnIndex(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
        }

        public int RowIndex { get; set; }

        public int ColumnIndex { get; set; }

        public override string ToString()
        {
            return "{" + RowIndex + ", " + ColumnIndex + "}";
        }
    }

    /// <summary>
    /// Asks for the height of one row; the height given is used only when Handled is set.
    /// </summary>
    public class QueryRowHeightEventArgs : EventArgs
    {
        public QueryRowHeightEventArgs(int rowIndex, double height)
        {
            RowIndex = rowIndex;
            Height = height;
        }

        public int RowIndex { get; }

        public double Height { get; set; }

        public bool Handled { get; set; }
    }

    public class GridTappedEventArgs : EventArgs
    {
        public GridTappedEventArgs(RowColumnIndex rowColumnIndex, object rowData, GridColumn column)
        {
            RowColumnIndex = rowColumnIndex;
            RowData = rowData;
            Column = column;
        }

        public RowColumnIndex RowColumnIndex { get; }

        /// <summary>
        /// The record of the tapped row; null for the header row.
        /// </summary>
        public object RowData { get; }

        public GridColumn Column { get; }
    }
}
