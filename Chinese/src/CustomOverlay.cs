using Xamarin.Forms;

namespace Chinese
{
    public class CustomOverlay : BoxView
    {
        // This bindable property allows CustomOverlay to support a tag property
        public static readonly BindableProperty
        TagProperty = BindableProperty.Create(nameof(Tag), typeof(object), typeof(CustomOverlay),
            default(object),
            BindingMode.OneWay);

        // The Tag property is a general-purpose object designed to be set by the user.
        public object Tag
        {
            get => GetValue(TagProperty);
            set => SetValue(TagProperty, value);
        }
    }
}
