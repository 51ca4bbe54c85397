// Stand-in for Syncfusion's SfRangeSlider (Syncfusion.SfRangeSlider.XForms), which no registry
// here serves: a slider that keeps its value within Minimum..Maximum (snapped to steps when asked)
// and its looks; DragTo is a finger's drag of the thumb and raises DragCompleted.
using System;
using Xamarin.Forms;

namespace Syncfusion.SfRangeSlider.XForms
{
    public enum Orientation
    {
        Horizontal,
        Vertical
    }

    public enum TickPlacement
    {
        None,
        TopLeft,
        BottomRight,
        Inline,
        Outside
    }

    public enum ToolTipPlacement
    {
        None,
        TopLeft,
        BottomRight
    }

    public enum SnapsTo
    {
        None,
        Ticks,
        StepValues
    }

    public enum ValueChangeMode
    {
        Default,
        OnSnap
    }

    public class DragThumbEventArgs : EventArgs
    {
    }

    public class SfRangeSlider : View
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(SfRangeSlider), 0d, BindingMode.TwoWay,
            coerceValue: (b, v) => ((SfRangeSlider)b).Clamp((double)v));

        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(double), typeof(SfRangeSlider), 0d,
            propertyChanged: (b, o, n) => b.CoerceValue(ValueProperty));

        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(nameof(Maximum), typeof(double), typeof(SfRangeSlider), 100d,
            propertyChanged: (b, o, n) => b.CoerceValue(ValueProperty));

        public static readonly BindableProperty StepFrequencyProperty = BindableProperty.Create(nameof(StepFrequency), typeof(double), typeof(SfRangeSlider), 1d);

        public static readonly BindableProperty SnapsToProperty = BindableProperty.Create(nameof(SnapsTo), typeof(SnapsTo), typeof(SfRangeSlider), SnapsTo.None);

        /// <summary>
        /// Stored but read by nothing here. In Syncfusion's slider, OnSnap makes the value change
        /// only when the thumb reaches a snap point.
        /// </summary>
        public static readonly BindableProperty ValueChangeModeProperty = BindableProperty.Create(nameof(ValueChangeMode), typeof(ValueChangeMode), typeof(SfRangeSlider), ValueChangeMode.Default);

        public static readonly BindableProperty TickFrequencyProperty = BindableProperty.Create(nameof(TickFrequency), typeof(double), typeof(SfRangeSlider), 1d);

        public static readonly BindableProperty TickPlacementProperty = BindableProperty.Create(nameof(TickPlacement), typeof(TickPlacement), typeof(SfRangeSlider), TickPlacement.BottomRight);

        public static readonly BindableProperty ToolTipPlacementProperty = BindableProperty.Create(nameof(ToolTipPlacement), typeof(ToolTipPlacement), typeof(SfRangeSlider), ToolTipPlacement.None);

        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(Orientation), typeof(SfRangeSlider), Orientation.Horizontal);

        public static readonly BindableProperty ShowRangeProperty = BindableProperty.Create(nameof(ShowRange), typeof(bool), typeof(SfRangeSlider), true);

        public static readonly BindableProperty ShowValueLabelProperty = BindableProperty.Create(nameof(ShowValueLabel), typeof(bool), typeof(SfRangeSlider), true);

        public static readonly BindableProperty TrackColorProperty = BindableProperty.Create(nameof(TrackColor), typeof(Color), typeof(SfRangeSlider), Color.Default);

        public static readonly BindableProperty TrackSelectionColorProperty = BindableProperty.Create(nameof(TrackSelectionColor), typeof(Color), typeof(SfRangeSlider), Color.Default);

        public static readonly BindableProperty TickColorProperty = BindableProperty.Create(nameof(TickColor), typeof(Color), typeof(SfRangeSlider), Color.Default);

        public static readonly BindableProperty KnobColorProperty = BindableProperty.Create(nameof(KnobColor), typeof(Color), typeof(SfRangeSlider), Color.Default);

        public SfRangeSlider()
        {
        }

        /// <summary>Raised when the finger lets go of the thumb.</summary>
        public event EventHandler<DragThumbEventArgs> DragCompleted;

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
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

        /// <summary>Step between the values a drag can reach when SnapsTo is StepValues.</summary>
        public double StepFrequency
        {
            get => (double)GetValue(StepFrequencyProperty);
            set => SetValue(StepFrequencyProperty, value);
        }

        public SnapsTo SnapsTo
        {
            get => (SnapsTo)GetValue(SnapsToProperty);
            set => SetValue(SnapsToProperty, value);
        }

        public ValueChangeMode ValueChangeMode
        {
            get => (ValueChangeMode)GetValue(ValueChangeModeProperty);
            set => SetValue(ValueChangeModeProperty, value);
        }

        public double TickFrequency
        {
            get => (double)GetValue(TickFrequencyProperty);
            set => SetValue(TickFrequencyProperty, value);
        }

        public TickPlacement TickPlacement
        {
            get => (TickPlacement)GetValue(TickPlacementProperty);
            set => SetValue(TickPlacementProperty, value);
        }

        public ToolTipPlacement ToolTipPlacement
        {
            get => (ToolTipPlacement)GetValue(ToolTipPlacementProperty);
            set => SetValue(ToolTipPlacementProperty, value);
        }

        public Orientation Orientation
        {
            get => (Orientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        public bool ShowRange
        {
            get => (bool)GetValue(ShowRangeProperty);
            set => SetValue(ShowRangeProperty, value);
        }

        public bool ShowValueLabel
        {
            get => (bool)GetValue(ShowValueLabelProperty);
            set => SetValue(ShowValueLabelProperty, value);
        }

        public Color TrackColor
        {
            get => (Color)GetValue(TrackColorProperty);
            set => SetValue(TrackColorProperty, value);
        }

        public Color TrackSelectionColor
        {
            get => (Color)GetValue(TrackSelectionColorProperty);
            set => SetValue(TrackSelectionColorProperty, value);
        }

        public Color TickColor
        {
            get => (Color)GetValue(TickColorProperty);
            set => SetValue(TickColorProperty, value);
        }

        public Color KnobColor
        {
            get => (Color)GetValue(KnobColorProperty);
            set => SetValue(KnobColorProperty, value);
        }

        /// <summary>A finger drags the thumb to value and lets go.</summary>
        public void DragTo(double value)
        {
            // DragTo has no counterpart in Syncfusion's slider; it stands for one whole drag. The
            // value snaps to the nearest step or tick counted from Minimum, the Value setter then
            // clamps it, and only DragCompleted is raised. Math.Round sends halves to the even
            // number: with Minimum 0 and StepFrequency 10, DragTo(25) gives 2.5, which rounds to
            // 2, so Value becomes 20.
            if (SnapsTo == SnapsTo.StepValues && StepFrequency > 0)
            {
                value = Minimum + Math.Round((value - Minimum) / StepFrequency) * StepFrequency;
            }
            else if (SnapsTo == SnapsTo.Ticks && TickFrequency > 0)
            {
                value = Minimum + Math.Round((value - Minimum) / TickFrequency) * TickFrequency;
            }
            Value = value;
            DragCompleted?.Invoke(this, new DragThumbEventArgs());
        }

        private double Clamp(double value)
        {
            return Math.Min(Maximum, Math.Max(Minimum, value));
        }
    }
}
