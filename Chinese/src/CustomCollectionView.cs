/*
 * CollectionView subclass that adds a bindable TopMargin, which defaults to 0.0, and an assignable
 * UpdateContentInset action for other code to invoke.
 */
using System;
using Xamarin.Forms;

namespace Chinese
{
    public class CustomCollectionView : CollectionView
    {
        /// <summary>
        /// The binding mode defaults to TwoWay, so a plain binding also writes changes made on the
        /// view back to its source.
        /// </summary>
        public static readonly BindableProperty TopMarginProperty =
        BindableProperty.Create(
            propertyName: "TopMargin",
            returnType: typeof(double),
            declaringType: typeof(CustomCollectionView),
            defaultValue: 0.0,
            defaultBindingMode: BindingMode.TwoWay);

        public double TopMargin {
            get { return (double)GetValue(TopMarginProperty); }
            set { SetValue(TopMarginProperty, value); }
        }

        public Action UpdateContentInset { get; set; }

        public CustomCollectionView() {
        }
    }
}
