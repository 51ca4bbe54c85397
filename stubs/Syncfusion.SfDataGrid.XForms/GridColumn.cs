// Stand-in for Syncfusion's SfDataGrid columns (Syncfusion.SfDataGrid.XForms), which no registry
// here serves: a column maps a record property (MappingName) to a cell, a text column shows the
// value as text, a template column builds its cell from CellTemplate.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    /// <summary>
    /// How a column's width is found when Width is not set.
    /// </summary>
    public enum ColumnSizer
    {
        None,
        LastColumnFill,
        Star,
        Auto,
        SizeToCells,
        SizeToHeader
    }

    public abstract class GridColumn : BindableObject
    {
        public static readonly BindableProperty MappingNameProperty = BindableProperty.Create(nameof(MappingName), typeof(string), typeof(GridColumn), null);
        public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(GridColumn), null);
        public static readonly BindableProperty WidthProperty = BindableProperty.Create(nameof(Width), typeof(double), typeof(GridColumn), double.NaN);
        public static readonly BindableProperty ColumnSizerProperty = BindableProperty.Create(nameof(ColumnSizer), typeof(ColumnSizer), typeof(GridColumn), ColumnSizer.None);
        public static readonly BindableProperty IsHiddenProperty = BindableProperty.Create(nameof(IsHidden), typeof(bool), typeof(GridColumn), false);
        public static readonly BindableProperty FontAttributeProperty = BindableProperty.Create(nameof(FontAttribute), typeof(FontAttributes), typeof(GridColumn), FontAttributes.None);
        public static readonly BindableProperty CellTextSizeProperty = BindableProperty.Create(nameof(CellTextSize), typeof(double), typeof(GridColumn), 14d);
        public static readonly BindableProperty HeaderFontAttributeProperty = BindableProperty.Create(nameof(HeaderFontAttribute), typeof(FontAttributes), typeof(GridColumn), FontAttributes.Bold);
        public static readonly BindableProperty HeaderCellTextSizeProperty = BindableProperty.Create(nameof(HeaderCellTextSize), typeof(double), typeof(GridColumn), 14d);

        public string MappingName
        {
            get => (string)GetValue(MappingNameProperty);
            set => SetValue(MappingNameProperty, value);
        }

        public string HeaderText
        {
            get => (string)GetValue(HeaderTextProperty);
            set => SetValue(HeaderTextProperty, value);
        }

        /// <summary>
        /// An explicit width wins over ColumnSizer; NaN (the default) leaves it to ColumnSizer.
        /// </summary>
        public double Width
        {
            get => (double)GetValue(WidthProperty);
            set => SetValue(WidthProperty, value);
        }

        public ColumnSizer ColumnSizer
        {
            get => (ColumnSizer)GetValue(ColumnSizerProperty);
            set => SetValue(ColumnSizerProperty, value);
        }

        public bool IsHidden
        {
            get => (bool)GetValue(IsHiddenProperty);
            set => SetValue(IsHiddenProperty, value);
        }

        public FontAttributes FontAttribute
        {
            get => (FontAttributes)GetValue(FontAttributeProperty);
            set => SetValue(FontAttributeProperty, value);
        }

        public double CellTextSize
        {
            get => (double)GetValue(CellTextSizeProperty);
            set => SetValue(CellTextSizeProperty, value);
        }

        public FontAttributes HeaderFontAttribute
        {
            get => (FontAttributes)GetValue(HeaderFontAttributeProperty);
            set => SetValue(HeaderFontAttributeProperty, value);
        }

        public double HeaderCellTextSize
        {
            get => (double)GetValue(HeaderCellTextSizeProperty);
            set => SetValue(HeaderCellTextSizeProperty, value);
        }

        /// <summary>
        /// Builds the view of this column's cell for one record.
        /// </summary>
        internal abstract View CreateCell(object record, DataGridStyle style);

        /// <summary>
        /// Builds the view of this column's header cell.
        /// </summary>
        internal View CreateHeaderCell(DataGridStyle style)
        {
            var label = new Label
            {
                Text = HeaderText ?? MappingName,
                FontAttributes = HeaderFontAttribute,
                FontSize = HeaderCellTextSize,
                VerticalTextAlignment = TextAlignment.Center
            };
            if (style != null)
            {
                label.TextColor = style.GetHeaderForegroundColor();
                label.BackgroundColor = style.GetHeaderBackgroundColor();
            }
            return label;
        }

        /// <summary>
        /// Reads the mapped property of a record ("A.B" walks nested properties).
        /// </summary>
        internal object ReadValue(object record)
        {
            object value = record;
            if (string.IsNullOrEmpty(MappingName))
            {
                return null;
            }
            foreach (string name in MappingName.Split('.'))
            {
                if (value == null)
                {
                    return null;
                }
                var property = value.GetType().GetProperty(name);
                value = property?.GetValue(value);
            }
            return value;
        }
    }

    /// <summary>
    /// Shows the mapped value as text.
    /// </summary>
    public class GridTextColumn : GridColumn
    {
        internal override View CreateCell(object record, DataGridStyle style)
        {
            var label = new Label
            {
                Text = ReadValue(record)?.ToString(),
                FontAttributes = FontAttribute,
                FontSize = CellTextSize,
                VerticalTextAlignment = TextAlignment.Center
            };
            if (style != null)
            {
                label.TextColor = style.GetRecordForegroundColor();
                label.BackgroundColor = style.GetRecordBackgroundColor();
            }
            return label;
        }
    }

    /// <summary>
    /// Builds each cell from CellTemplate, bound to the record.
    /// </summary>
    public class GridTemplateColumn : GridColumn
    {
        public static readonly BindableProperty CellTemplateProperty = BindableProperty.Create(nameof(CellTemplate), typeof(DataTemplate), typeof(GridTemplateColumn), null);

        public DataTemplate CellTemplate
        {
            get => (DataTemplate)GetValue(CellTemplateProperty);
            set => SetValue(CellTemplateProperty, value);
        }

        internal override View CreateCell(object record, DataGridStyle style)
        {
            DataTemplate template = CellTemplate;
            if (template is DataTemplateSelector selector)
            {
                template = selector.SelectTemplate(record, null);
            }

            object content = template?.CreateContent();
            View view = content is ViewCell cell ? cell.View : content as View;
            if (view == null)
            {
                view = new Label { Text = ReadValue(record)?.ToString() };
            }
            view.BindingContext = record;
            return view;
        }
    }

    public class GridColumnCollection : ObservableCollection<GridColumn>
    {
    }
}
