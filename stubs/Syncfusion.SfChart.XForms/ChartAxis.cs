// Stand-in for Syncfusion's chart axes (Syncfusion.SfChart.XForms), which no registry here serves:
// an axis keeps its settings and its zoom (factor and position, changed by a zoom behaviour).
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class ChartAxisTitle : Element
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ChartAxisTitle), null);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
    }

    /// <summary>
    /// Axes here only hold their values in bindable properties and draw nothing, unlike
    /// Syncfusion's, whose chart renders each axis with its title, labels and grid lines from these
    /// settings.
    /// </summary>
    public abstract class ChartAxis : Element
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(ChartAxisTitle), typeof(ChartAxis), null);
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(ChartAxis), true);
        public static readonly BindableProperty ShowMajorGridLinesProperty = BindableProperty.Create(nameof(ShowMajorGridLines), typeof(bool), typeof(ChartAxis), true);
        /// <summary>
        /// Setting ZoomFactor or ZoomPosition here only stores the number; in Syncfusion's chart it
        /// also changes the part of the axis range that is drawn.
        /// </summary>
        public static readonly BindableProperty ZoomFactorProperty = BindableProperty.Create(nameof(ZoomFactor), typeof(double), typeof(ChartAxis), 1d);
        public static readonly BindableProperty ZoomPositionProperty = BindableProperty.Create(nameof(ZoomPosition), typeof(double), typeof(ChartAxis), 0d);

        public ChartAxisTitle Title
        {
            get => (ChartAxisTitle)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        public bool ShowMajorGridLines
        {
            get => (bool)GetValue(ShowMajorGridLinesProperty);
            set => SetValue(ShowMajorGridLinesProperty, value);
        }

        /// <summary>
        /// The visible share of the axis range, from 0 to 1 (1 = all of it).
        /// </summary>
        public double ZoomFactor
        {
            get => (double)GetValue(ZoomFactorProperty);
            set => SetValue(ZoomFactorProperty, value);
        }

        /// <summary>
        /// Where the visible part starts, from 0 to 1.
        /// </summary>
        public double ZoomPosition
        {
            get => (double)GetValue(ZoomPositionProperty);
            set => SetValue(ZoomPositionProperty, value);
        }
    }

    /// <summary>
    /// One label per x value, in the order of the points.
    /// </summary>
    public class CategoryAxis : ChartAxis
    {
    }

    public class NumericalAxis : ChartAxis
    {
        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(double), typeof(NumericalAxis), double.NaN);
        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(nameof(Maximum), typeof(double), typeof(NumericalAxis), double.NaN);
        public static readonly BindableProperty IntervalProperty = BindableProperty.Create(nameof(Interval), typeof(double), typeof(NumericalAxis), double.NaN);

        /// <summary>
        /// NaN (the default) lets the data decide.
        /// </summary>
        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public double Interval
        {
            get => (double)GetValue(IntervalProperty);
            set => SetValue(IntervalProperty, value);
        }
    }

    public enum DateTimeIntervalType
    {
        Auto,
        Milliseconds,
        Seconds,
        Minutes,
        Hours,
        Days,
        Months,
        Years
    }

    public class DateTimeAxis : ChartAxis
    {
        public static readonly BindableProperty IntervalProperty = BindableProperty.Create(nameof(Interval), typeof(double), typeof(DateTimeAxis), double.NaN);
        public static readonly BindableProperty IntervalTypeProperty = BindableProperty.Create(nameof(IntervalType), typeof(DateTimeIntervalType), typeof(DateTimeAxis), DateTimeIntervalType.Auto);

        public double Interval
        {
            get => (double)GetValue(IntervalProperty);
            set => SetValue(IntervalProperty, value);
        }

        public DateTimeIntervalType IntervalType
        {
            get => (DateTimeIntervalType)GetValue(IntervalTypeProperty);
            set => SetValue(IntervalTypeProperty, value);
        }
    }
}
