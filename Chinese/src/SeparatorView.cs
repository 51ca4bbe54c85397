/*
 * A thin box drawn as a separator line, whose color and thickness come from the application
 * resources, laid out horizontally or vertically and optionally dimmed. The constructor applies
 * both settings once; after that, a change to either bindable property reapplies its setting
 * through the property-changed callback and again through the OnPropertyChanged override.
 */
using Xamarin.Forms;

namespace Chinese
{
	public class SeparatorView : BoxView
	{
		public SeparatorView()
		{
			SetUI();
			SetLight();
		}

		public static readonly BindableProperty OrientationProperty = BindableProperty.Create(
			"Orientation", typeof(StackOrientation), typeof(SeparatorView), StackOrientation.Horizontal,
			BindingMode.TwoWay, propertyChanged: OrientationChanged);

		private static void OrientationChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (bindable is SeparatorView page) page.SetUI();
		}

		public StackOrientation Orientation
		{
			get { return (StackOrientation)GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}

		public static readonly BindableProperty IsLightProperty = BindableProperty.Create(
			"IsLight", typeof(bool), typeof(SeparatorView), false,
			BindingMode.TwoWay, propertyChanged: IsLightChanged);

		private static void IsLightChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (bindable is SeparatorView page) page.SetLight();
		}

		public bool IsLight
		{
			get { return (bool)GetValue(IsLightProperty); }
			set { SetValue(IsLightProperty, value); }
		}

		protected override void OnPropertyChanged(string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);
			if (propertyName == OrientationProperty.PropertyName)
			{
				SetUI();
			}
			else if (propertyName == IsLightProperty.PropertyName)
			{
				SetLight();
			}
		}

		private void SetLight()
		{
			// Opacity is 0.5 only when IsLight is set and the app uses the dark theme; every other
			// case gives 1. This runs only at construction and when IsLight changes.
			if (IsLight)
			{
				if (App.IsDarkTheme) Opacity = .5;
				else Opacity = 1;
			}
			else Opacity = 1;
		}

		private void SetUI()
		{
			// Throws if either resource key is missing or holds a value of another type, because
			// the lookups index the dictionary and cast directly.
			BackgroundColor = (Color)Application.Current.Resources["separatorColor"];
			// Only one dimension is requested: a horizontal line gets the resource thickness as
			// its height, a vertical one as its width.
			if (Orientation == StackOrientation.Horizontal) HeightRequest = (double)Application.Current.Resources["separatorHeight"];
			else WidthRequest = (double)Application.Current.Resources["separatorHeight"];
		}
	}
}
