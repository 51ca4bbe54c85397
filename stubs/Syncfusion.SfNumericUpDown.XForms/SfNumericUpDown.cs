// Stand-in for Syncfusion's SfNumericUpDown (Syncfusion.SfNumericUpDown.XForms), which no
// registry here serves: a number box that keeps its value within Minimum..Maximum and raises
// ValueChanged whenever the value changes (typing a value sets Value).
using System;
using Xamarin.Forms;

namespace Syncfusion.SfNumericUpDown.XForms
{
    public class ValueEventArgs : EventArgs
    {
        public ValueEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }

    public class SfNumericUpDown : View
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(object), typeof(SfNumericUpDown), 0d, BindingMode.TwoWay,
            coerceValue: (b, v) => ((SfNumericUpDown)b).Clamp(v),
            propertyChanged: (b, o, n) => ((SfNumericUpDown)b).ValueChanged?.Invoke(b, new ValueEventArgs(n)));

        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(double), typeof(SfNumericUpDown), double.MinValue,
            propertyChanged: (b, o, n) => b.CoerceValue(ValueProperty));

        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(nameof(Maximum), typeof(double), typeof(SfNumericUpDown), double.MaxValue,
            propertyChanged: (b, o, n) => b.CoerceValue(ValueProperty));

        public SfNumericUpDown()
        {
        }

        public event EventHandler<ValueEventArgs> ValueChanged;

        /// <summary>The number, kept as a double.</summary>
        public object Value
        {
            get => GetValue(ValueProperty);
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

        private object Clamp(object value)
        {
            var number = value == null ? 0d : Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
            return Math.Min(Maximum, Math.Max(Minimum, number));
        }
    }
}
