// Stand-in for Syncfusion's check box and radio button (Syncfusion.Buttons.XForms), which no
// registry here serves: they keep their state and looks and raise StateChanged whenever IsChecked
// changes; radio buttons that share a GroupKey uncheck each other. Tap() is a finger's tap.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    /// <summary>
    /// Keeps the state and looks of the check box and radio button as bindable properties. Nothing
    /// here draws the buttons or receives touch, unlike Syncfusion's buttons, so a tap happens only
    /// through Tap(), which calls the subclass's OnTapped when the button is enabled and not
    /// input-transparent. Every change of IsChecked raises StateChanged. When a radio button
    /// becomes checked, whether by code, by a tap or by joining a key while already checked, its
    /// SfRadioGroupKey unchecks the group's other checked buttons, which it holds by weak
    /// reference.
    /// </summary>
    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(bool? isChecked)
        {
            IsChecked = isChecked;
        }

        /// <summary>The new state; null is the indeterminate state.</summary>
        public bool? IsChecked { get; }
    }

    /// <summary>A button with a checked state and a text beside its mark.</summary>
    public abstract class ToggleButton : View
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool?), typeof(ToggleButton), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((ToggleButton)b).OnIsCheckedChanged((bool?)n));

        public static readonly BindableProperty CheckedColorProperty = BindableProperty.Create(nameof(CheckedColor), typeof(Color), typeof(ToggleButton), Color.Default);

        public static readonly BindableProperty UncheckedColorProperty = BindableProperty.Create(nameof(UncheckedColor), typeof(Color), typeof(ToggleButton), Color.Default);

        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ToggleButton), null);

        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ToggleButton), Color.Default);

        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(ToggleButton), 14d);

        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(ToggleButton), null);

        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(ToggleButton), FontAttributes.None);

        public static readonly BindableProperty LineBreakModeProperty = BindableProperty.Create(nameof(LineBreakMode), typeof(LineBreakMode), typeof(ToggleButton), LineBreakMode.NoWrap);

        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(ToggleButton), 0d);

        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(ToggleButton), default(Thickness));

        protected ToggleButton()
        {
        }

        /// <summary>Raised whenever IsChecked changes, by a tap or by code.</summary>
        public event EventHandler<StateChangedEventArgs> StateChanged;

        public bool? IsChecked
        {
            get => (bool?)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public Color CheckedColor
        {
            get => (Color)GetValue(CheckedColorProperty);
            set => SetValue(CheckedColorProperty, value);
        }

        public Color UncheckedColor
        {
            get => (Color)GetValue(UncheckedColorProperty);
            set => SetValue(UncheckedColorProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public string FontFamily
        {
            get => (string)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        public FontAttributes FontAttributes
        {
            get => (FontAttributes)GetValue(FontAttributesProperty);
            set => SetValue(FontAttributesProperty, value);
        }

        public LineBreakMode LineBreakMode
        {
            get => (LineBreakMode)GetValue(LineBreakModeProperty);
            set => SetValue(LineBreakModeProperty, value);
        }

        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }

        /// <summary>A finger's tap: changes the state unless the button is disabled or lets taps through.</summary>
        public void Tap()
        {
            if (IsEnabled && !InputTransparent)
            {
                OnTapped();
            }
        }

        protected abstract void OnTapped();

        protected virtual void OnIsCheckedChanged(bool? isChecked)
        {
            StateChanged?.Invoke(this, new StateChangedEventArgs(isChecked));
        }
    }

    public class SfCheckBox : ToggleButton
    {
        public static readonly BindableProperty TickColorProperty = BindableProperty.Create(nameof(TickColor), typeof(Color), typeof(SfCheckBox), Color.Default);

        public SfCheckBox()
        {
        }

        /// <summary>Colour of the check mark.</summary>
        public Color TickColor
        {
            get => (Color)GetValue(TickColorProperty);
            set => SetValue(TickColorProperty, value);
        }

        protected override void OnTapped()
        {
            // A tap turns false or null into true and true into false, so a tap never leads to the
            // indeterminate state. This stub has no IsThreeState option, unlike Syncfusion's
            // SfCheckBox, where a three-state box passes through the indeterminate state.
            IsChecked = IsChecked != true;
        }
    }

    public class SfRadioButton : ToggleButton
    {
        public static readonly BindableProperty GroupKeyProperty = BindableProperty.Create(nameof(GroupKey), typeof(SfRadioGroupKey), typeof(SfRadioButton), null,
            propertyChanged: (b, o, n) => ((SfRadioButton)b).OnGroupKeyChanged((SfRadioGroupKey)o, (SfRadioGroupKey)n));

        public SfRadioButton()
        {
        }

        /// <summary>Radio buttons with the same key form one group: one of them at most is checked.</summary>
        public SfRadioGroupKey GroupKey
        {
            get => (SfRadioGroupKey)GetValue(GroupKeyProperty);
            set => SetValue(GroupKeyProperty, value);
        }

        protected override void OnTapped()
        {
            IsChecked = true;
        }

        protected override void OnIsCheckedChanged(bool? isChecked)
        {
            if (isChecked == true)
            {
                GroupKey?.Checked(this);
            }
            base.OnIsCheckedChanged(isChecked);
        }

        private void OnGroupKeyChanged(SfRadioGroupKey oldKey, SfRadioGroupKey newKey)
        {
            oldKey?.Remove(this);
            newKey?.Add(this);
            if (IsChecked == true)
            {
                newKey?.Checked(this);
            }
        }
    }

    /// <summary>Ties radio buttons into one group.</summary>
    public class SfRadioGroupKey
    {
        private readonly List<WeakReference<SfRadioButton>> buttons = new List<WeakReference<SfRadioButton>>();

        internal void Add(SfRadioButton button)
        {
            buttons.Add(new WeakReference<SfRadioButton>(button));
        }

        internal void Remove(SfRadioButton button)
        {
            buttons.RemoveAll(x => !x.TryGetTarget(out var target) || target == button);
        }

        /// <summary>Unchecks the other buttons of the group.</summary>
        internal void Checked(SfRadioButton button)
        {
            buttons.RemoveAll(x => !x.TryGetTarget(out _));
            foreach (var reference in buttons.ToArray())
            {
                if (reference.TryGetTarget(out var other) && other != button && other.IsChecked == true)
                {
                    other.IsChecked = false;
                }
            }
        }
    }
}
