/*
 * A loading indicator whose look depends on the platform. On iOS it is a rounded, shadowed card
 * with a spinner beside a caption, and elsewhere it is a bare spinner. The caption follows the
 * Text property through both the static change callback and the OnPropertyChanged override, and
 * both skip the update when no label was built. Styling is read from the application's resources
 * once, in the constructor.
 */
using Xamarin.Forms;

namespace Chinese
{
	public class WaitingIndicator : ContentView
	{
		/// <summary>
		/// This default is read once, when the type's static fields initialize, so
		/// Application.Current and its resources must exist before the type is first used.
		/// </summary>
		public static readonly BindableProperty ColorProperty =
		BindableProperty.Create("Color", typeof(Color), typeof(WaitingIndicator), (Color)Application.Current.Resources["listViewItemBackgroundColor"], propertyChanged: null, defaultBindingMode: BindingMode.OneWay);
		public Color Color
		{
			get { return (Color)GetValue(ColorProperty); }
			set { SetValue(ColorProperty, value); }
		}


		/// <summary>
		/// The default caption is the localized loading text for App.Language at type
		/// initialization, and a later language switch does not change this default.
		/// </summary>
		public static readonly BindableProperty TextProperty =
		BindableProperty.Create("Text", typeof(string), typeof(WaitingIndicator), Localization.Language[App.Language].Loading2, propertyChanged: TextPropertyChanged, defaultBindingMode: BindingMode.OneWay);

		static void TextPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
		{
			// label is null off iOS, so nothing is updated there, and a null value shows as an
			// empty caption.
			if (bindable is WaitingIndicator paint && paint.label != null)
				paint.label.Text = newvalue?.ToString() ?? "";
		}
		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}
		/// <summary>
		/// Assigned only in the iOS branch and null otherwise.
		/// </summary>
		readonly Label label;
		public WaitingIndicator()
		{


			if (Device.RuntimePlatform == Device.iOS)
			{
				// Text still holds the property's default here, the localized loading string,
				// until a setter or binding changes it.
				this.label = new Label()
				{
					Text = Text,
					HorizontalOptions = LayoutOptions.Center,
					Margin = new Thickness(10, 5, 10, 10),
					TextColor = (Color)Application.Current.Resources["defaultTextColor"]
				};


				Content = new ShadowFrame()
				{
					CornerRadius = (float)Application.Current.Resources["groupCornerRadius"],
					BackgroundColor = (Color)Application.Current.Resources["listViewItemBackgroundColor"],
					BorderColor = (Color)Application.Current.Resources["separatorColor"],
					ShadowColor = (Color)Application.Current.Resources["groupShadowColor"],
					ShadowOpacity = (float)Application.Current.Resources["groupShadowOpacity"],
					ShadowRadius = (float)Application.Current.Resources["groupShadowRadius"],
					HasShadow = Device.RuntimePlatform == Device.iOS,
					Content = new StackLayout()
					{
						Orientation = StackOrientation.Horizontal,
						Children =
					{
						new ActivityIndicator()
						{
							IsRunning=true,
							HorizontalOptions = LayoutOptions.Center,
							Margin=new Thickness(10,10,10,5),
							Color=(Color)Application.Current.Resources["defaultTextColor"]
						} ,
						this.label
					}
					}
				};
			}
			else
			{
				Content = new ActivityIndicator()
				{
					IsRunning = true,
					HorizontalOptions = LayoutOptions.Center,
					Margin = new Thickness(10, 10, 10, 5),
					Color = (Color)Application.Current.Resources["defaultTextColor"]
				};
			}
		}

		protected override void OnPropertyChanged(string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);
			// This uses the same null guard as the static callback, because no label exists on
			// other platforms.
			if (propertyName == TextProperty.PropertyName && this.label != null)
				this.label.Text = Text;
		}
	}
}
