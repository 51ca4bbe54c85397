/*
 * Builds the group-header template for a grouped list: each header stacks a bold small-caps label
 * bound to the group's Key and a bottom separator in one grid. Header height comes from a
 * converter found by resource key, and iOS and Android get different margins, alignment and
 * separator visibility.
 */
using Xamarin.Forms;

namespace Chinese.Parts.Reference
{
	public partial class ReferenceView : CustomContentView
	{
		private DataTemplate CreateKeyHeaderTemplate()
		{
			return new DataTemplate(() =>
			{
				bool isIOS = Device.RuntimePlatform == Device.iOS;
				bool isAndroid = Device.RuntimePlatform == Device.Android;

				var container = new Grid();

				var headerGrid = new Grid
				{
					RowSpacing = 0d,
					ColumnSpacing = 0d,
					Margin = isIOS || isAndroid ? new Thickness(0, 15, 0, 0) : default(Thickness),
					HorizontalOptions = isIOS ? LayoutOptions.Start : isAndroid ? LayoutOptions.Fill : default(LayoutOptions)
				};
				// Binding to "." hands the whole group object to the converter.
				headerGrid.SetBinding(VisualElement.HeightRequestProperty, new Binding(".", converter: FindConverter("heightConverter")));

				var keyLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					VerticalOptions = LayoutOptions.Center,
					Spacing = 0d,
					Margin = isIOS ? new Thickness(20, 0, 0, 0) : isAndroid ? new Thickness(10, 0, 0, 0) : default(Thickness)
				};

				var keyLabel = new SmallCapsLabel();
				keyLabel.SetBinding(Label.TextProperty, new Binding("Key"));
				keyLabel.FontSize = Device.GetNamedSize(NamedSize.Small, keyLabel);
				keyLabel.FontAttributes = FontAttributes.Bold;
				keyLabel.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
				keyLabel.LineBreakMode = LineBreakMode.NoWrap;
				keyLabel.VerticalOptions = LayoutOptions.Center;

				keyLayout.Children.Add(keyLabel);
				headerGrid.Children.Add(keyLayout);
				container.Children.Add(headerGrid);

				// Shown only on Android, where End alignment in the shared container grid pins it
				// to the header's bottom edge.
				var separator = new SeparatorView
				{
					VerticalOptions = LayoutOptions.End,
					IsVisible = !isIOS && isAndroid
				};
				container.Children.Add(separator);

				return container;
			});
		}

		/// <summary>
		/// Checks the view's own resources before application resources, and returns null when
		/// neither holds the key or the value isn't an IValueConverter.
		/// </summary>
		private IValueConverter FindConverter(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out object value))
				return value as IValueConverter;
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value as IValueConverter;
			return null;
		}
	}
}
