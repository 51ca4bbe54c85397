/*
 * Adds bindable corner radius, border thickness and border color values to a Xamarin.Forms Frame.
 * The class only stores these values and does no drawing itself.
 */
using Xamarin.Forms;

namespace Chinese
{
	public class CustomListViewFrame : Frame
	{
		public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create("CornerRadius", typeof(CornerRadius), typeof(CustomListViewFrame), default(CornerRadius));
		public static readonly BindableProperty BorderThicknessProperty = BindableProperty.Create("BorderThickness", typeof(Thickness), typeof(CustomListViewFrame), default(Thickness));
		/// <summary>
		/// Defaults to transparent, so no border color shows until one is set.
		/// </summary>
		public static readonly BindableProperty BorderColorProperty = BindableProperty.Create("BorderColor", typeof(Color), typeof(CustomListViewFrame), Color.Transparent);

		/// <summary>
		/// Hides Frame's own CornerRadius of the same name, so code that holds the object typed as
		/// a Frame reads the base property, not this one.
		/// </summary>
		public CornerRadius CornerRadius {
			get { return (CornerRadius)GetValue(CornerRadiusProperty); }
			set { SetValue(CornerRadiusProperty, value); }
		}

		public Thickness BorderThickness {
			get { return (Thickness)GetValue(BorderThicknessProperty); }
			set { SetValue(BorderThicknessProperty, value); }
		}

		public Color BorderColor {
			get { return (Color)GetValue(BorderColorProperty); }
			set { SetValue(BorderColorProperty, value); }
		}
	}
}
