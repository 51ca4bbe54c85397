/*
 * Image subclass holding two bindable values: a TintColor that defaults to Transparent, and an
 * Item of type MenuItem.
 */
using System.IO;
using Xamarin.Forms;

namespace Chinese
{
    public class CustomImage : Image
    {
        public static readonly BindableProperty TintColorProperty =
           BindableProperty.Create(propertyName: "TintColor", returnType: typeof(Color), typeof(Color),
               defaultValue: Color.Transparent, propertyChanged: OnTintColorChanged);

        static void OnTintColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }

        /// <summary>
        /// Item binds two-way by default, so a value set on the image is written back to the bound
        /// source without the binding asking for TwoWay. Its default is null.
        /// </summary>
        public static readonly BindableProperty ItemProperty =
            BindableProperty.Create("Item", typeof(MenuItem), typeof(CustomImage),
                defaultValue: default(MenuItem), defaultBindingMode: BindingMode.TwoWay);

        public MenuItem Item
        {
            get { return (MenuItem)GetValue(ItemProperty); }
            set { SetValue(ItemProperty, value); }
        }
    }
}
