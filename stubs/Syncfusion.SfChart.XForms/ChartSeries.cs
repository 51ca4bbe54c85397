// Stand-in for Syncfusion's chart series (Syncfusion.SfChart.XForms), which no registry here
// serves: a series keeps its ItemsSource and turns each item into a point, x from XBindingPath and
// y from YBindingPath, rebuilt whenever the source, a path or an observable source changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class ChartDataPoint
    {
        public ChartDataPoint(object xValue, double yValue)
        {
            XValue = xValue;
            YValue = yValue;
        }

        public object XValue { get; set; }

        public double YValue { get; set; }
    }

    public abstract class ChartSeries : Element
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ChartSeries), null, propertyChanged: OnItemsSourceChanged);
        public static readonly BindableProperty XBindingPathProperty = BindableProperty.Create(nameof(XBindingPath), typeof(string), typeof(ChartSeries), null, propertyChanged: OnPathChanged);
        public static readonly BindableProperty YBindingPathProperty = BindableProperty.Create(nameof(YBindingPath), typeof(string), typeof(ChartSeries), null, propertyChanged: OnPathChanged);
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(ChartSeries), null);
        /// <summary>
        /// Color, IsVisible and EnableTooltip are only stored in this stub and change nothing.
        /// Syncfusion draws a series in its Color, leaves it out of the plot while IsVisible is
        /// false, and shows tooltips for its data points when EnableTooltip is true.
        /// </summary>
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(ChartSeries), Color.Default);
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(ChartSeries), true);
        public static readonly BindableProperty EnableTooltipProperty = BindableProperty.Create(nameof(EnableTooltip), typeof(bool), typeof(ChartSeries), false);

        List<ChartDataPoint> points = new List<ChartDataPoint>();

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public string XBindingPath
        {
            get => (string)GetValue(XBindingPathProperty);
            set => SetValue(XBindingPathProperty, value);
        }

        public string YBindingPath
        {
            get => (string)GetValue(YBindingPathProperty);
            set => SetValue(YBindingPathProperty, value);
        }

        /// <summary>
        /// The series' name in the legend.
        /// </summary>
        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        public bool EnableTooltip
        {
            get => (bool)GetValue(EnableTooltipProperty);
            set => SetValue(EnableTooltipProperty, value);
        }

        /// <summary>
        /// The points made from ItemsSource, in its order.
        /// </summary>
        public IReadOnlyList<ChartDataPoint> Points => points;

        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var series = (ChartSeries)bindable;
            if (oldValue is INotifyCollectionChanged oldSource)
            {
                oldSource.CollectionChanged -= series.SourceCollectionChanged;
            }
            if (newValue is INotifyCollectionChanged newSource)
            {
                newSource.CollectionChanged += series.SourceCollectionChanged;
            }
            series.BuildPoints();
        }

        static void OnPathChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((ChartSeries)bindable).BuildPoints();
        }

        void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            BuildPoints();
        }

        void BuildPoints()
        {
            var list = new List<ChartDataPoint>();
            if (ItemsSource != null)
            {
                foreach (object item in ItemsSource)
                {
                    if (item is ChartDataPoint point && XBindingPath == null && YBindingPath == null)
                    {
                        list.Add(point);
                    }
                    else
                    {
                        list.Add(new ChartDataPoint(Read(item, XBindingPath), ToDouble(Read(item, YBindingPath))));
                    }
                }
            }
            points = list;
            OnPropertyChanged(nameof(Points));
        }

        static object Read(object item, string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            object value = item;
            foreach (string name in path.Split('.'))
            {
                if (value == null)
                {
                    return null;
                }
                value = value.GetType().GetProperty(name)?.GetValue(value);
            }
            return value;
        }

        static double ToDouble(object value)
        {
            if (value == null)
            {
                return double.NaN;
            }
            if (value is DateTime date)
            {
                return date.ToOADate();
            }
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }
    }

    public abstract class CartesianSeries : ChartSeries
    {
        public static readonly BindableProperty XAxisProperty = BindableProperty.Create(nameof(XAxis), typeof(ChartAxis), typeof(CartesianSeries), null);
        public static readonly BindableProperty YAxisProperty = BindableProperty.Create(nameof(YAxis), typeof(ChartAxis), typeof(CartesianSeries), null);

        /// <summary>
        /// An x axis of its own; null uses the chart's PrimaryAxis.
        /// </summary>
        public ChartAxis XAxis
        {
            get => (ChartAxis)GetValue(XAxisProperty);
            set => SetValue(XAxisProperty, value);
        }

        /// <summary>
        /// A y axis of its own; null uses the chart's SecondaryAxis.
        /// </summary>
        public ChartAxis YAxis
        {
            get => (ChartAxis)GetValue(YAxisProperty);
            set => SetValue(YAxisProperty, value);
        }
    }

    public abstract class XyDataSeries : CartesianSeries
    {
    }

    /// <summary>
    /// ColumnSeries, StackingColumnSeries, LineSeries and SplineSeries add nothing to XyDataSeries
    /// in this stub, so nothing is drawn and nothing is stacked; Syncfusion draws them as columns,
    /// as columns stacked on one another for each x value, as a polyline and as a smooth spline.
    /// </summary>
    public class ColumnSeries : XyDataSeries
    {
    }

    /// <summary>
    /// Columns of the series sharing an x value are stacked.
    /// </summary>
    public class StackingColumnSeries : XyDataSeries
    {
    }

    public class LineSeries : XyDataSeries
    {
    }

    public class SplineSeries : XyDataSeries
    {
    }
}
