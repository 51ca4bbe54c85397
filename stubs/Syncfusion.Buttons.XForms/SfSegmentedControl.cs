// Stand-in for Syncfusion's SfSegmentedControl (Syncfusion.Buttons.XForms), which no registry here
// serves: a row of segments that keeps its items, looks and SelectedIndex, and raises
// SelectionChanged whenever the selected segment changes (a tap on a segment sets SelectedIndex).
using System;
using System.Collections;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    /// <summary>
    /// Keeps the segmented control's items, looks and selected index as bindable properties and
    /// does nothing else with them. Nothing here draws the segments or handles touch, unlike
    /// Syncfusion's control, which renders them and selects one on a tap, so SelectedIndex changes
    /// only when code or a binding sets it. Each change of SelectedIndex raises SelectionChanged
    /// with the new index and the item at that position in ItemsSource, found by walking the items
    /// from the start. An index below zero or past the last item, or a null ItemsSource, gives a
    /// null Value.
    /// </summary>
    public enum SegmentDisplayMode
    {
        Text,
        Image,
        ImageWithText
    }

    public enum SelectionIndicatorPosition
    {
        Top,
        Bottom,
        Fill,
        Border
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(int index, object value)
        {
            Index = index;
            Value = value;
        }

        /// <summary>Index of the newly selected segment.</summary>
        public int Index { get; }

        /// <summary>The item of ItemsSource at Index.</summary>
        public object Value { get; }
    }

    /// <summary>How the selected segment is marked.</summary>
    public class SelectionIndicatorSettings : BindableObject
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(SelectionIndicatorSettings), Color.Default);

        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(SelectionIndicatorPosition), typeof(SelectionIndicatorSettings), SelectionIndicatorPosition.Fill);

        public static readonly BindableProperty StrokeThicknessProperty = BindableProperty.Create(nameof(StrokeThickness), typeof(double), typeof(SelectionIndicatorSettings), 0d);

        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(SelectionIndicatorSettings), 0d);

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public SelectionIndicatorPosition Position
        {
            get => (SelectionIndicatorPosition)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public double StrokeThickness
        {
            get => (double)GetValue(StrokeThicknessProperty);
            set => SetValue(StrokeThicknessProperty, value);
        }

        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
    }

    public class SfSegmentedControl : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfSegmentedControl), null);

        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfSegmentedControl), 0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfSegmentedControl)b).OnSelectedIndexChanged((int)n));

        public static readonly BindableProperty VisibleSegmentsCountProperty = BindableProperty.Create(nameof(VisibleSegmentsCount), typeof(int), typeof(SfSegmentedControl), 0);

        public static readonly BindableProperty DisplayModeProperty = BindableProperty.Create(nameof(DisplayMode), typeof(SegmentDisplayMode), typeof(SfSegmentedControl), SegmentDisplayMode.Text);

        public static readonly BindableProperty SelectionIndicatorSettingsProperty = BindableProperty.Create(nameof(SelectionIndicatorSettings), typeof(SelectionIndicatorSettings), typeof(SfSegmentedControl), null);

        public static readonly BindableProperty SegmentHeightProperty = BindableProperty.Create(nameof(SegmentHeight), typeof(double), typeof(SfSegmentedControl), 40d);

        public static readonly BindableProperty SegmentWidthProperty = BindableProperty.Create(nameof(SegmentWidth), typeof(double), typeof(SfSegmentedControl), 0d);

        public static readonly BindableProperty SegmentPaddingProperty = BindableProperty.Create(nameof(SegmentPadding), typeof(double), typeof(SfSegmentedControl), 0d);

        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(SfSegmentedControl), 0d);

        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(SfSegmentedControl), Color.Default);

        public static readonly BindableProperty BorderThicknessProperty = BindableProperty.Create(nameof(BorderThickness), typeof(double), typeof(SfSegmentedControl), 0d);

        public static readonly BindableProperty FontColorProperty = BindableProperty.Create(nameof(FontColor), typeof(Color), typeof(SfSegmentedControl), Color.Default);

        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SfSegmentedControl), 14d);

        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(SfSegmentedControl), FontAttributes.None);

        public static readonly BindableProperty FontIconFontColorProperty = BindableProperty.Create(nameof(FontIconFontColor), typeof(Color), typeof(SfSegmentedControl), Color.Default);

        public static readonly BindableProperty FontIconFontFamilyProperty = BindableProperty.Create(nameof(FontIconFontFamily), typeof(string), typeof(SfSegmentedControl), null);

        public static readonly BindableProperty SelectionTextColorProperty = BindableProperty.Create(nameof(SelectionTextColor), typeof(Color), typeof(SfSegmentedControl), Color.Default);

        public static readonly BindableProperty AutoScrollSelectedItemProperty = BindableProperty.Create(nameof(AutoScrollSelectedItem), typeof(bool), typeof(SfSegmentedControl), false);

        public SfSegmentedControl()
        {
        }

        /// <summary>Raised when SelectedIndex changes, by a tap or by code.</summary>
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        /// <summary>The segments: SfSegmentItem objects or plain values shown as text.</summary>
        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>Index of the selected segment; the first one (0) from the start.</summary>
        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        /// <summary>How many segments share the control's width.</summary>
        public int VisibleSegmentsCount
        {
            get => (int)GetValue(VisibleSegmentsCountProperty);
            set => SetValue(VisibleSegmentsCountProperty, value);
        }

        public SegmentDisplayMode DisplayMode
        {
            get => (SegmentDisplayMode)GetValue(DisplayModeProperty);
            set => SetValue(DisplayModeProperty, value);
        }

        public SelectionIndicatorSettings SelectionIndicatorSettings
        {
            get => (SelectionIndicatorSettings)GetValue(SelectionIndicatorSettingsProperty);
            set => SetValue(SelectionIndicatorSettingsProperty, value);
        }

        public double SegmentHeight
        {
            get => (double)GetValue(SegmentHeightProperty);
            set => SetValue(SegmentHeightProperty, value);
        }

        public double SegmentWidth
        {
            get => (double)GetValue(SegmentWidthProperty);
            set => SetValue(SegmentWidthProperty, value);
        }

        public double SegmentPadding
        {
            get => (double)GetValue(SegmentPaddingProperty);
            set => SetValue(SegmentPaddingProperty, value);
        }

        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public double BorderThickness
        {
            get => (double)GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }

        public Color FontColor
        {
            get => (Color)GetValue(FontColorProperty);
            set => SetValue(FontColorProperty, value);
        }

        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public FontAttributes FontAttributes
        {
            get => (FontAttributes)GetValue(FontAttributesProperty);
            set => SetValue(FontAttributesProperty, value);
        }

        public Color FontIconFontColor
        {
            get => (Color)GetValue(FontIconFontColorProperty);
            set => SetValue(FontIconFontColorProperty, value);
        }

        public string FontIconFontFamily
        {
            get => (string)GetValue(FontIconFontFamilyProperty);
            set => SetValue(FontIconFontFamilyProperty, value);
        }

        public Color SelectionTextColor
        {
            get => (Color)GetValue(SelectionTextColorProperty);
            set => SetValue(SelectionTextColorProperty, value);
        }

        /// <summary>Scrolls the selected segment into view when not all segments fit.</summary>
        public bool AutoScrollSelectedItem
        {
            get => (bool)GetValue(AutoScrollSelectedItemProperty);
            set => SetValue(AutoScrollSelectedItemProperty, value);
        }

        private void OnSelectedIndexChanged(int index)
        {
            object value = null;
            if (index >= 0 && ItemsSource != null)
            {
                int i = 0;
                foreach (var item in ItemsSource)
                {
                    if (i++ == index)
                    {
                        value = item;
                        break;
                    }
                }
            }
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(index, value));
        }
    }

    /// <summary>One segment of an SfSegmentedControl: a text and/or a font icon.</summary>
    public class SfSegmentItem : BindableObject
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(SfSegmentItem), null);

        public static readonly BindableProperty IconFontProperty = BindableProperty.Create(nameof(IconFont), typeof(string), typeof(SfSegmentItem), null);

        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(SfSegmentItem), FontAttributes.None);

        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SfSegmentItem), 14d);

        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(SfSegmentItem), null);

        public static readonly BindableProperty FontColorProperty = BindableProperty.Create(nameof(FontColor), typeof(Color), typeof(SfSegmentItem), Color.Default);

        public static readonly BindableProperty FontIconFontColorProperty = BindableProperty.Create(nameof(FontIconFontColor), typeof(Color), typeof(SfSegmentItem), Color.Default);

        public static readonly BindableProperty FontIconFontFamilyProperty = BindableProperty.Create(nameof(FontIconFontFamily), typeof(string), typeof(SfSegmentItem), null);

        public static readonly BindableProperty FontIconFontSizeProperty = BindableProperty.Create(nameof(FontIconFontSize), typeof(double), typeof(SfSegmentItem), 14d);

        public static readonly BindableProperty SelectionTextColorProperty = BindableProperty.Create(nameof(SelectionTextColor), typeof(Color), typeof(SfSegmentItem), Color.Default);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>Glyph shown with FontIconFontFamily.</summary>
        public string IconFont
        {
            get => (string)GetValue(IconFontProperty);
            set => SetValue(IconFontProperty, value);
        }

        public FontAttributes FontAttributes
        {
            get => (FontAttributes)GetValue(FontAttributesProperty);
            set => SetValue(FontAttributesProperty, value);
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

        public Color FontColor
        {
            get => (Color)GetValue(FontColorProperty);
            set => SetValue(FontColorProperty, value);
        }

        public Color FontIconFontColor
        {
            get => (Color)GetValue(FontIconFontColorProperty);
            set => SetValue(FontIconFontColorProperty, value);
        }

        public string FontIconFontFamily
        {
            get => (string)GetValue(FontIconFontFamilyProperty);
            set => SetValue(FontIconFontFamilyProperty, value);
        }

        public double FontIconFontSize
        {
            get => (double)GetValue(FontIconFontSizeProperty);
            set => SetValue(FontIconFontSizeProperty, value);
        }

        /// <summary>Text colour of this segment while it is selected.</summary>
        public Color SelectionTextColor
        {
            get => (Color)GetValue(SelectionTextColorProperty);
            set => SetValue(SelectionTextColorProperty, value);
        }
    }
}
