// Stand-in for Syncfusion's chart behaviours (Syncfusion.SfChart.XForms), which no registry here
// serves: a zoom/pan behaviour zooms the axes of the chart it belongs to (ZoomToFactor, Reset);
// a trackball behaviour keeps its settings.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public enum ZoomMode
    {
        X,
        Y,
        XY
    }

    public abstract class ChartBehavior : Element
    {
        /// <summary>
        /// The chart whose ChartBehaviors hold this behaviour.
        /// </summary>
        public SfChart Chart => Parent as SfChart;
    }

    /// <summary>
    /// This zoom/pan behaviour handles no pinch, pan or double-tap gestures, and its Enable
    /// properties are only stored, while Syncfusion's zooms and pans the chart in answer to those
    /// gestures.
    /// </summary>
    public class ChartZoomPanBehavior : ChartBehavior
    {
        public static readonly BindableProperty ZoomModeProperty = BindableProperty.Create(nameof(ZoomMode), typeof(ZoomMode), typeof(ChartZoomPanBehavior), ZoomMode.XY);
        public static readonly BindableProperty EnableZoomingProperty = BindableProperty.Create(nameof(EnableZooming), typeof(bool), typeof(ChartZoomPanBehavior), true);
        public static readonly BindableProperty EnablePanningProperty = BindableProperty.Create(nameof(EnablePanning), typeof(bool), typeof(ChartZoomPanBehavior), true);
        public static readonly BindableProperty EnableDoubleTapProperty = BindableProperty.Create(nameof(EnableDoubleTap), typeof(bool), typeof(ChartZoomPanBehavior), true);

        public ZoomMode ZoomMode
        {
            get => (ZoomMode)GetValue(ZoomModeProperty);
            set => SetValue(ZoomModeProperty, value);
        }

        public bool EnableZooming
        {
            get => (bool)GetValue(EnableZoomingProperty);
            set => SetValue(EnableZoomingProperty, value);
        }

        public bool EnablePanning
        {
            get => (bool)GetValue(EnablePanningProperty);
            set => SetValue(EnablePanningProperty, value);
        }

        public bool EnableDoubleTap
        {
            get => (bool)GetValue(EnableDoubleTapProperty);
            set => SetValue(EnableDoubleTapProperty, value);
        }

        /// <summary>
        /// Shows the part of the axis that starts at position (0 to 1) and spans factor (0 to 1).
        /// </summary>
        public void ZoomToFactor(ChartAxis axis, double position, double factor)
        {
            axis.ZoomFactor = Math.Min(Math.Max(factor, 0), 1);
            axis.ZoomPosition = Math.Min(Math.Max(position, 0), 1 - axis.ZoomFactor);
        }

        /// <summary>
        /// Zooms every axis of the chart back out to its whole range.
        /// </summary>
        public void Reset()
        {
            if (Chart == null)
            {
                return;
            }
            foreach (ChartAxis axis in ChartAxes(Chart))
            {
                axis.ZoomFactor = 1;
                axis.ZoomPosition = 0;
            }
        }

        static IEnumerable<ChartAxis> ChartAxes(SfChart chart)
        {
            var axes = new List<ChartAxis> { chart.PrimaryAxis, chart.SecondaryAxis };
            foreach (ChartSeries series in chart.Series)
            {
                if (series is CartesianSeries cartesian)
                {
                    axes.Add(cartesian.XAxis);
                    axes.Add(cartesian.YAxis);
                }
            }
            axes.RemoveAll(a => a == null);
            return axes;
        }
    }

    /// <summary>
    /// ShowLabel and ShowLine are only kept here; no trackball line or label appears when the chart
    /// is touched, as it does with Syncfusion's trackball behaviour.
    /// </summary>
    public class ChartTrackballBehavior : ChartBehavior
    {
        public static readonly BindableProperty ShowLabelProperty = BindableProperty.Create(nameof(ShowLabel), typeof(bool), typeof(ChartTrackballBehavior), true);
        public static readonly BindableProperty ShowLineProperty = BindableProperty.Create(nameof(ShowLine), typeof(bool), typeof(ChartTrackballBehavior), true);

        public bool ShowLabel
        {
            get => (bool)GetValue(ShowLabelProperty);
            set => SetValue(ShowLabelProperty, value);
        }

        public bool ShowLine
        {
            get => (bool)GetValue(ShowLineProperty);
            set => SetValue(ShowLineProperty, value);
        }
    }
}
