/*
 * Extends the Xamarin.Forms Frame with five shadow settings: radius, color, horizontal and
 * vertical distance, and opacity. Each setting is backed by a static BindableProperty, so it can
 * be set in XAML, styled or bound. The CLR properties below only forward to GetValue and SetValue.
 */
using Xamarin.Forms;

namespace Chinese
{
    public class ShadowFrame : Frame
    {
        /// <summary>
        /// Each default must match the declared type, as 10.0f does for float, because a double
        /// literal would fail the type check when the property is created; OneWay lets a binding
        /// push values from its source into the frame only.
        /// </summary>
        public static readonly BindableProperty ShadowRadiusProperty =
            BindableProperty.Create(nameof(ShadowRadius), typeof(float), typeof(ShadowFrame), 10.0f, BindingMode.OneWay);

        public static readonly BindableProperty ShadowColorProperty =
            BindableProperty.Create(nameof(ShadowColor), typeof(Color), typeof(ShadowFrame), Color.Gray, BindingMode.OneWay);

        public static readonly BindableProperty ShadowDistanceXProperty =
            BindableProperty.Create(nameof(ShadowDistanceX), typeof(float), typeof(ShadowFrame), 0.0f, BindingMode.OneWay);

        public static readonly BindableProperty ShadowDistanceYProperty =
            BindableProperty.Create(nameof(ShadowDistanceY), typeof(float), typeof(ShadowFrame), 5.0f, BindingMode.OneWay);

        public static readonly BindableProperty ShadowOpacityProperty =
            BindableProperty.Create(nameof(ShadowOpacity), typeof(float), typeof(ShadowFrame), 0.5f, BindingMode.OneWay);

        /// <summary>
        /// Reading and writing through GetValue and SetValue keeps bindings, styles and change
        /// notification in step, which a plain backing field would bypass.
        /// </summary>
        public float ShadowRadius
        {
            get { return (float)GetValue(ShadowRadiusProperty); }
            set { SetValue(ShadowRadiusProperty, value); }
        }

        public Color ShadowColor
        {
            get { return (Color)GetValue(ShadowColorProperty); }
            set { SetValue(ShadowColorProperty, value); }
        }

        public float ShadowDistanceX
        {
            get { return (float)GetValue(ShadowDistanceXProperty); }
            set { SetValue(ShadowDistanceXProperty, value); }
        }

        /// <summary>
        /// With the defaults of 0 across and 5 down, the shadow sits straight below the frame.
        /// </summary>
        public float ShadowDistanceY
        {
            get { return (float)GetValue(ShadowDistanceYProperty); }
            set { SetValue(ShadowDistanceYProperty, value); }
        }

        public float ShadowOpacity
        {
            get { return (float)GetValue(ShadowOpacityProperty); }
            set { SetValue(ShadowOpacityProperty, value); }
        }
    }

}
