/*
 * Styles a Syncfusion segmented control once, in its constructor, from shared application
 * resources and the current theme. On iOS it gets a bordered, rounded look with a rounded
 * selection indicator. Every other platform gets a flat, borderless look with the indicator drawn
 * at the bottom. A bindable Tag lets callers attach any object to the control.
 */
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace Chinese
{
    public class CustomSegmentedControl : SfSegmentedControl
    {
        public static readonly BindableProperty TagProperty = BindableProperty.Create("Tag", typeof(object), typeof(CustomSegmentedControl), default(object));

        public CustomSegmentedControl()
        {
            // Height and padding are the same on every platform; only colors, corners and borders
            // differ below.
            SegmentHeight = 35;
            SegmentPadding = 0;
            // The platform is compared to the literal "iOS", so Android and any other value take
            // the flat branch.
            if (Device.RuntimePlatform == "iOS")
            {
                FontColor = (Color)Application.Current.Resources["accentTextColor"];
                FontIconFontColor = (Color)Application.Current.Resources["accentTextColor"];
                FontAttributes = FontAttributes.Bold;
                BackgroundColor = (Color)Application.Current.Resources["segmentBackgroundColor"];
                SelectionTextColor = (Color)Application.Current.Resources["defaultTextColor"];
                BorderColor = (Color)Application.Current.Resources["segmentBackgroundColor"];
                // The resource is turned into text and parsed, so "8" gives a radius of 8, while a
                // value such as "8.5" makes int.Parse throw and the constructor fail.
                CornerRadius = int.Parse(Application.Current.Resources["groupCornerRadius"].ToString());
                BorderThickness = 2;
                // The theme is read only here, so switching theme later does not recolor a control
                // that already exists.
                if (App.IsDarkTheme)
                {
                    // Dark theme uses a fixed hex color for the indicator instead of a resource.
                    SelectionIndicatorSettings = new Syncfusion.XForms.Buttons.SelectionIndicatorSettings { StrokeThickness = 4, Color = Color.FromHex("#5B5B60"), CornerRadius = int.Parse(Application.Current.Resources["groupCornerRadius"].ToString()) };
                }
                else
                {
                    SelectionIndicatorSettings = new Syncfusion.XForms.Buttons.SelectionIndicatorSettings { StrokeThickness = 4, Color = (Color)Application.Current.Resources["listViewItemBackgroundColor"], CornerRadius = int.Parse(Application.Current.Resources["groupCornerRadius"].ToString()) };
                }
            }
            else
            {
                // Dark theme takes the shared default text color, and light theme takes a fixed
                // hex color.
                FontColor = App.IsDarkTheme ? (Color)Application.Current.Resources["defaultTextColor"] : Color.FromHex("#666666");
                FontIconFontColor = App.IsDarkTheme ? (Color)Application.Current.Resources["defaultTextColor"] : Color.FromHex("#666666");
                FontAttributes = FontAttributes.Bold;
                SelectionTextColor = (Color)Application.Current.Resources["accentTextColor"];
                BackgroundColor = (Color)Application.Current.Resources["groupTitleBackgroundColor"];
                BorderColor = (Color)Application.Current.Resources["groupTitleBackgroundColor"];
                // Zero corner radius and border keep the flat style square-edged.
                CornerRadius = 0;
                BorderThickness = 0;
                if (App.IsDarkTheme)
                {
                    SelectionIndicatorSettings = new Syncfusion.XForms.Buttons.SelectionIndicatorSettings { StrokeThickness = 4, Position = SelectionIndicatorPosition.Bottom, Color = (Color)Application.Current.Resources["accentTextColor"], CornerRadius = 0 };
                }
                else
                {
                    SelectionIndicatorSettings = new Syncfusion.XForms.Buttons.SelectionIndicatorSettings { StrokeThickness = 4, Position = SelectionIndicatorPosition.Bottom, Color = (Color)Application.Current.Resources["accentTextColor"], CornerRadius = 0 };
                }
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Stored through TagProperty so it can be bound, with a default of null.
        /// </summary>
        public object Tag
        {
            get => GetValue(TagProperty);
            set => SetValue(TagProperty, value);
        }
    }
}
