/*
 * A thin separator box whose colour and width come from the application's resource dictionary,
 * with an option to halve the width. Both bindable properties lead into SetUI, which re-reads the
 * resources each time, so constructing the view or changing either property reapplies the current
 * resource values.
 */
using Xamarin.Forms;

namespace Chinese
{
	public class VerticalSeparatorView : BoxView
	{
		public static readonly BindableProperty OrientationProperty =
		BindableProperty.Create("Orientation", typeof(StackOrientation), typeof(VerticalSeparatorView), StackOrientation.Horizontal, propertyChanged: OrientationChanged, defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// SetUI never reads Orientation, so a change here only reapplies the same colour and
		/// width.
		/// </summary>
		static void OrientationChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (bindable is VerticalSeparatorView subpart)
				subpart.SetUI();

		}
		public StackOrientation Orientation
		{
			get { return (StackOrientation)GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}

		public static readonly BindableProperty HalfWidthProperty =
		BindableProperty.Create("HalfWidth", typeof(bool), typeof(VerticalSeparatorView), false, propertyChanged: HalfWidthChanged, defaultBindingMode: BindingMode.OneWay);

		static void HalfWidthChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (bindable is VerticalSeparatorView subpart)
				subpart.SetUI();

		}
		public bool HalfWidth
		{
			get { return (bool)GetValue(HalfWidthProperty); }
			set { SetValue(HalfWidthProperty, value); }
		}


		public VerticalSeparatorView()
		{
			this.SetUI();
		}



		/// <summary>
		/// A set of either property reaches SetUI both through its static callback and through this
		/// override, so SetUI runs more than once per change.
		/// </summary>
		protected override void OnPropertyChanged(string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);
			if (propertyName == OrientationProperty.PropertyName)
				SetUI();
			if (propertyName == HalfWidthProperty.PropertyName)
				SetUI();
		}

		void SetUI()
		{
			// These direct casts throw if a key is missing or holds another type, such as an int
			// under separatorHeight.
			this.BackgroundColor = (Color)Application.Current.Resources["separatorColor"];
			var width = (double)Application.Current.Resources["separatorHeight"];

			// Example: a separatorHeight of 1.0 gives a WidthRequest of 0.5 when HalfWidth is
			// true.
			if (this.HalfWidth)
				width = width / 2;
			this.WidthRequest = width;
		}
	}
}
