// Stand-in for Syncfusion's SfDataGrid (Syncfusion.SfDataGrid.XForms), which no registry here
// serves: a grid view that keeps its columns and its items, lays out a header row plus one row of
// cells per record (asking QueryRowHeight for each row, as the real control does whenever it lays
// out its rows), and raises GridTapped from Tap, the call a user's tap on a cell comes through.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    public enum ScrollingMode
    {
        PixelLine,
        Line,
        Pixel
    }

    public enum VerticalOverScrollMode
    {
        Bounce,
        None
    }

    /// <summary>
    /// One laid-out row: its index (0 = header row), its height and its top.
    /// </summary>
    public class VisibleLineInfo
    {
        internal VisibleLineInfo(int lineIndex, double origin, double size)
        {
            LineIndex = lineIndex;
            Origin = origin;
            Size = size;
        }

        public int LineIndex { get; }

        public double Origin { get; }

        public double Size { get; }
    }

    public class SfDataGrid : View
    {
        const double DefaultColumnWidth = 100;

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(SfDataGrid), null, propertyChanged: OnItemsSourceChanged);
        public static readonly BindableProperty GridStyleProperty = BindableProperty.Create(nameof(GridStyle), typeof(DataGridStyle), typeof(SfDataGrid), null, propertyChanged: OnLayoutPropertyChanged);
        public static readonly BindableProperty AutoGenerateColumnsProperty = BindableProperty.Create(nameof(AutoGenerateColumns), typeof(bool), typeof(SfDataGrid), true);
        public static readonly BindableProperty HeaderRowHeightProperty = BindableProperty.Create(nameof(HeaderRowHeight), typeof(double), typeof(SfDataGrid), 40d, propertyChanged: OnLayoutPropertyChanged);
        public static readonly BindableProperty RowHeightProperty = BindableProperty.Create(nameof(RowHeight), typeof(double), typeof(SfDataGrid), 50d, propertyChanged: OnLayoutPropertyChanged);
        /// <summary>
        /// FrozenColumnsCount, FrozenRowsCount, ScrollingMode and VerticalOverScrollMode are only
        /// stored in this stub, which neither scrolls nor freezes anything. SfDataGrid keeps the
        /// first FrozenColumnsCount columns and FrozenRowsCount rows in place while the rest
        /// scroll.
        /// </summary>
        public static readonly BindableProperty FrozenColumnsCountProperty = BindableProperty.Create(nameof(FrozenColumnsCount), typeof(int), typeof(SfDataGrid), 0);
        public static readonly BindableProperty FrozenRowsCountProperty = BindableProperty.Create(nameof(FrozenRowsCount), typeof(int), typeof(SfDataGrid), 0);
        public static readonly BindableProperty ScrollingModeProperty = BindableProperty.Create(nameof(ScrollingMode), typeof(ScrollingMode), typeof(SfDataGrid), ScrollingMode.PixelLine);
        public static readonly BindableProperty VerticalOverScrollModeProperty = BindableProperty.Create(nameof(VerticalOverScrollMode), typeof(VerticalOverScrollMode), typeof(SfDataGrid), VerticalOverScrollMode.Bounce);

        // rows[i][j] is the cell view of row i (0 = header row) and column j.
        readonly List<View[]> rows = new List<View[]>();
        double[] columnWidths = new double[0];
        IReadOnlyList<VisibleLineInfo> visibleLines = new List<VisibleLineInfo>();

        public SfDataGrid()
        {
            Columns = new GridColumnCollection();
            Columns.CollectionChanged += ColumnsCollectionChanged;
        }

        public event EventHandler<QueryRowHeightEventArgs> QueryRowHeight;

        public event EventHandler<GridTappedEventArgs> GridTapped;

        public GridColumnCollection Columns { get; }

        /// <summary>
        /// The records shown (filtered); null while there is no ItemsSource.
        /// </summary>
        public GridCollectionView View { get; private set; }

        /// <summary>
        /// The rows as last laid out, header row first.
        /// </summary>
        public IReadOnlyList<VisibleLineInfo> VisibleLines
        {
            // In this stub every row is listed here, however many there are. In SfDataGrid the
            // visible lines are only the rows in its viewport.
            get => visibleLines;
        }

        public object ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataGridStyle GridStyle
        {
            get => (DataGridStyle)GetValue(GridStyleProperty);
            set => SetValue(GridStyleProperty, value);
        }

        public bool AutoGenerateColumns
        {
            get => (bool)GetValue(AutoGenerateColumnsProperty);
            set => SetValue(AutoGenerateColumnsProperty, value);
        }

        public double HeaderRowHeight
        {
            get => (double)GetValue(HeaderRowHeightProperty);
            set => SetValue(HeaderRowHeightProperty, value);
        }

        public double RowHeight
        {
            get => (double)GetValue(RowHeightProperty);
            set => SetValue(RowHeightProperty, value);
        }

        public int FrozenColumnsCount
        {
            get => (int)GetValue(FrozenColumnsCountProperty);
            set => SetValue(FrozenColumnsCountProperty, value);
        }

        public int FrozenRowsCount
        {
            get => (int)GetValue(FrozenRowsCountProperty);
            set => SetValue(FrozenRowsCountProperty, value);
        }

        public ScrollingMode ScrollingMode
        {
            get => (ScrollingMode)GetValue(ScrollingModeProperty);
            set => SetValue(ScrollingModeProperty, value);
        }

        public VerticalOverScrollMode VerticalOverScrollMode
        {
            get => (VerticalOverScrollMode)GetValue(VerticalOverScrollModeProperty);
            set => SetValue(VerticalOverScrollModeProperty, value);
        }

        /// <summary>
        /// The height that fits the content of a row's cells at their column widths (auto-fit).
        /// Falls back to RowHeight when nothing can be measured.
        /// </summary>
        public double GetRowHeight(int rowIndex)
        {
            double height = 0;
            if (rowIndex >= 0 && rowIndex < rows.Count)
            {
                View[] cells = rows[rowIndex];
                for (int j = 0; j < cells.Length; j++)
                {
                    if (cells[j] != null)
                    {
                        double width = columnWidths[j] > 0 ? columnWidths[j] : double.PositiveInfinity;
                        height = Math.Max(height, cells[j].Measure(width, double.PositiveInfinity, MeasureFlags.IncludeMargins).Request.Height);
                    }
                }
            }
            return height > 0 ? height : RowHeight;
        }

        /// <summary>
        /// A tap on the cell at rowIndex (0 = header row) and columnIndex (index in Columns):
        /// raises GridTapped with the row's record. Taps outside the laid-out cells or on a hidden
        /// column do nothing.
        /// </summary>
        public void Tap(int rowIndex, int columnIndex)
        {
            if (rowIndex < 0 || rowIndex >= rows.Count || columnIndex < 0 || columnIndex >= Columns.Count || Columns[columnIndex].IsHidden)
            {
                return;
            }

            object rowData = rowIndex == 0 ? null : View.Records[rowIndex - 1];
            GridTapped?.Invoke(this, new GridTappedEventArgs(new RowColumnIndex(rowIndex, columnIndex), rowData, Columns[columnIndex]));
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            double oldWidth = Width;
            base.OnSizeAllocated(width, height);
            if (View != null && width != oldWidth)
            {
                LayoutRows();
            }
        }

        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var grid = (SfDataGrid)bindable;
            grid.View?.Detach();
            grid.View = null;

            if (newValue is IEnumerable items)
            {
                grid.View = new GridCollectionView(items, grid.LayoutRows);
                if (grid.AutoGenerateColumns && grid.Columns.Count == 0)
                {
                    grid.GenerateColumns();
                }
            }
            grid.OnPropertyChanged(nameof(View));
            grid.LayoutRows();
        }

        static void OnLayoutPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var grid = (SfDataGrid)bindable;
            if (grid.View != null)
            {
                grid.LayoutRows();
            }
        }

        void ColumnsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (GridColumn column in e.OldItems)
                {
                    column.PropertyChanged -= ColumnPropertyChanged;
                }
            }
            if (e.NewItems != null)
            {
                foreach (GridColumn column in e.NewItems)
                {
                    column.PropertyChanged += ColumnPropertyChanged;
                }
            }
            if (View != null)
            {
                LayoutRows();
            }
        }

        void ColumnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (View != null)
            {
                LayoutRows();
            }
        }

        /// <summary>
        /// One text column per public property of the first record.
        /// </summary>
        void GenerateColumns()
        {
            object first = View.Records.FirstOrDefault();
            if (first == null)
            {
                return;
            }
            foreach (var property in first.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                Columns.Add(new GridTextColumn { MappingName = property.Name, HeaderText = property.Name });
            }
        }

        /// <summary>
        /// Rebuilds the cells of every row, sizes the columns, then asks QueryRowHeight for the
        /// height of each row, header row first.
        /// </summary>
        void LayoutRows()
        {
            foreach (View[] cells in rows)
            {
                foreach (View cell in cells.Where(c => c != null))
                {
                    OnChildRemoved(cell, 0);
                }
            }
            rows.Clear();

            var lines = new List<VisibleLineInfo>();
            if (View != null)
            {
                DataGridStyle style = GridStyle;
                rows.Add(CreateRow(column => column.CreateHeaderCell(style)));
                foreach (object record in View.Records)
                {
                    rows.Add(CreateRow(column => column.CreateCell(record, style)));
                }
                columnWidths = ComputeColumnWidths();

                double origin = 0;
                for (int i = 0; i < rows.Count; i++)
                {
                    var args = new QueryRowHeightEventArgs(i, i == 0 ? HeaderRowHeight : RowHeight);
                    QueryRowHeight?.Invoke(this, args);
                    double height = args.Handled ? args.Height : (i == 0 ? HeaderRowHeight : RowHeight);
                    lines.Add(new VisibleLineInfo(i, origin, height));
                    origin += height;
                }
            }
            visibleLines = lines;
            OnPropertyChanged(nameof(VisibleLines));
        }

        View[] CreateRow(Func<GridColumn, View> createCell)
        {
            var cells = new View[Columns.Count];
            for (int j = 0; j < Columns.Count; j++)
            {
                if (!Columns[j].IsHidden)
                {
                    cells[j] = createCell(Columns[j]);
                    // Cells are measured like the grid: only once a platform is behind it.
                    cells[j].IsPlatformEnabled = IsPlatformEnabled;
                    OnChildAdded(cells[j]);
                }
            }
            return cells;
        }

        /// <summary>
        /// An explicit Width wins; otherwise ColumnSizer decides: Auto/SizeToCells/SizeToHeader
        /// measure the cells, Star columns share what is left of the grid's width (the last column
        /// takes it with LastColumnFill), None gives the default width.
        /// </summary>
        double[] ComputeColumnWidths()
        {
            var widths = new double[Columns.Count];
            var starColumns = new List<int>();
            for (int j = 0; j < Columns.Count; j++)
            {
                GridColumn column = Columns[j];
                if (column.IsHidden)
                {
                    widths[j] = 0;
                }
                else if (!double.IsNaN(column.Width) && column.Width >= 0)
                {
                    widths[j] = column.Width;
                }
                else if (column.ColumnSizer == ColumnSizer.Star || (column.ColumnSizer == ColumnSizer.LastColumnFill && j == Columns.Count - 1))
                {
                    starColumns.Add(j);
                }
                else if (column.ColumnSizer == ColumnSizer.Auto)
                {
                    widths[j] = MeasureColumn(j, 0, rows.Count);
                }
                else if (column.ColumnSizer == ColumnSizer.SizeToCells)
                {
                    widths[j] = MeasureColumn(j, 1, rows.Count);
                }
                else if (column.ColumnSizer == ColumnSizer.SizeToHeader)
                {
                    widths[j] = MeasureColumn(j, 0, 1);
                }
                else
                {
                    widths[j] = DefaultColumnWidth;
                }
            }

            if (starColumns.Count > 0)
            {
                double left = Width > 0 ? Width - widths.Sum() : DefaultColumnWidth * starColumns.Count;
                foreach (int j in starColumns)
                {
                    widths[j] = Math.Max(left / starColumns.Count, 0);
                }
            }
            return widths;
        }

        double MeasureColumn(int column, int firstRow, int endRow)
        {
            double width = 0;
            for (int i = firstRow; i < endRow; i++)
            {
                View cell = rows[i][column];
                if (cell != null)
                {
                    width = Math.Max(width, cell.Measure(double.PositiveInfinity, double.PositiveInfinity, MeasureFlags.IncludeMargins).Request.Width);
                }
            }
            return width > 0 ? width : DefaultColumnWidth;
        }
    }
}
