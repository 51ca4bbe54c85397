// Stand-in for Syncfusion's progress bars (Syncfusion.SfProgressBar.XForms), which no registry
// here serves: linear and circular bars that keep their progress (clamped to Minimum..Maximum)
// and their looks.
using Xamarin.Forms;

namespace Syncfusion.XForms.ProgressBar
{
    public abstract class ProgressBarBase : View
    {
        public static readonly BindableProperty ProgressProperty = BindableProperty.Create(nameof(Progress), typeof(double), typeof(ProgressBarBase), 0d,
            coerceValue: (b, v) => ((ProgressBarBase)b).Clamp((double)v));

        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(double), typeof(ProgressBarBase), 0d,
            propertyChanged: (b, o, n) => b.CoerceValue(ProgressProperty));

        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(nameof(Maximum), typeof(double), typeof(ProgressBarBase), 100d,
            propertyChanged: (b, o, n) => b.CoerceValue(ProgressProperty));

        public static readonly BindableProperty ProgressColorProperty = BindableProperty.Create(nameof(ProgressColor), typeof(Color), typeof(ProgressBarBase), Color.Default);

        public static readonly BindableProperty TrackColorProperty = BindableProperty.Create(nameof(TrackColor), typeof(Color), typeof(ProgressBarBase), Color.Default);

        /// <summary>
        /// Only stored here, so a new Progress takes effect at once. Syncfusion's bars animate a
        /// change of progress over this many milliseconds.
        /// </summary>
        public static readonly BindableProperty AnimationDurationProperty = BindableProperty.Create(nameof(AnimationDuration), typeof(double), typeof(ProgressBarBase), 1500d);

        /// <summary>
        /// Only stored here, so nothing moves. In Syncfusion's bars, true runs a continuous
        /// animation that shows no value.
        /// </summary>
        public static readonly BindableProperty IsIndeterminateProperty = BindableProperty.Create(nameof(IsIndeterminate), typeof(bool), typeof(ProgressBarBase), false);

        protected ProgressBarBase()
        {
        }

        /// <summary>The value shown, between Minimum and Maximum.</summary>
        public double Progress
        {
            get => (double)GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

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

        public Color ProgressColor
        {
            get => (Color)GetValue(ProgressColorProperty);
            set => SetValue(ProgressColorProperty, value);
        }

        public Color TrackColor
        {
            get => (Color)GetValue(TrackColorProperty);
            set => SetValue(TrackColorProperty, value);
        }

        /// <summary>Milliseconds the bar takes to reach a new progress.</summary>
        public double AnimationDuration
        {
            get => (double)GetValue(AnimationDurationProperty);
            set => SetValue(AnimationDurationProperty, value);
        }

        /// <summary>When true, the bar shows activity without a value.</summary>
        public bool IsIndeterminate
        {
            get => (bool)GetValue(IsIndeterminateProperty);
            set => SetValue(IsIndeterminateProperty, value);
        }

        private double Clamp(double value)
        {
            if (value < Minimum)
            {
                return Minimum;
            }
            return value > Maximum ? Maximum : value;
        }
    }

    public class SfLinearProgressBar : ProgressBarBase
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(SfLinearProgressBar), 0d);

        public static readonly BindableProperty TrackHeightProperty = BindableProperty.Create(nameof(TrackHeight), typeof(double), typeof(SfLinearProgressBar), 5d);

        public SfLinearProgressBar()
        {
        }

        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public double TrackHeight
        {
            get => (double)GetValue(TrackHeightProperty);
            set => SetValue(TrackHeightProperty, value);
        }
    }

    public class SfCircularProgressBar : ProgressBarBase
    {
        public static readonly BindableProperty ShowProgressValueProperty = BindableProperty.Create(nameof(ShowProgressValue), typeof(bool), typeof(SfCircularProgressBar), true);

        public static readonly BindableProperty IndicatorInnerRadiusProperty = BindableProperty.Create(nameof(IndicatorInnerRadius), typeof(double), typeof(SfCircularProgressBar), 0.7);

        public static readonly BindableProperty IndicatorOuterRadiusProperty = BindableProperty.Create(nameof(IndicatorOuterRadius), typeof(double), typeof(SfCircularProgressBar), 0.8);

        public static readonly BindableProperty TrackInnerRadiusProperty = BindableProperty.Create(nameof(TrackInnerRadius), typeof(double), typeof(SfCircularProgressBar), 0.7);

        public static readonly BindableProperty TrackOuterRadiusProperty = BindableProperty.Create(nameof(TrackOuterRadius), typeof(double), typeof(SfCircularProgressBar), 0.8);

        public SfCircularProgressBar()
        {
        }

        /// <summary>When true, the progress is written in the middle of the ring.</summary>
        public bool ShowProgressValue
        {
            get => (bool)GetValue(ShowProgressValueProperty);
            set => SetValue(ShowProgressValueProperty, value);
        }

        /// <summary>Radii are fractions (0..1) of half the bar's size.</summary>
        public double IndicatorInnerRadius
        {
            get => (double)GetValue(IndicatorInnerRadiusProperty);
            set => SetValue(IndicatorInnerRadiusProperty, value);
        }

        public double IndicatorOuterRadius
        {
            get => (double)GetValue(IndicatorOuterRadiusProperty);
            set => SetValue(IndicatorOuterRadiusProperty, value);
        }

        public double TrackInnerRadius
        {
            get => (double)GetValue(TrackInnerRadiusProperty);
            set => SetValue(TrackInnerRadiusProperty, value);
        }

        public double TrackOuterRadius
        {
            get => (double)GetValue(TrackOuterRadiusProperty);
            set => SetValue(TrackOuterRadiusProperty, value);
        }
    }
}
