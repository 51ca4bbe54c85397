/*
 * Builds, in code, the header view for each group of a grouped list: a one-row grid whose children
 * all sit in row 0 and overlap there. They are a platform-chosen element at the bottom, a 50-high
 * header showing the group key and a bracketed count, and a separator. Colors and shadow settings
 * come from dynamic resources, so they follow later changes to those resources. The count label's
 * visibility depends on a converter that FindResource looks up, searching parentValues before the
 * current application.
 */
using Xamarin.Forms;

namespace Chinese.Parts.Reference {
	public partial class HskView : global::Chinese.CustomContentView {
		private sealed partial class GroupHeaderTemplateLoader {
			/// <summary>
			/// Elements and applications that FindResource searches in array order; may be null, in
			/// which case only Application.Current is searched.
			/// </summary>
			internal object[] parentValues;

			internal object LoadDataTemplate()
			{
				var root = new Grid
				{
					RowSpacing = 0,
					ColumnSpacing = 0,
					Padding = new Thickness(0),
					Margin = new Thickness(0),
					IsClippedToBounds = false
				};
				// A dynamic resource rather than a fixed color, so the background updates if
				// "groupBackgroundColor" is replaced at runtime.
				root.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");
				root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

				var shadowFrame = new ShadowFrame
				{
					HasShadow = true,
					CornerRadius = 0,
					Padding = new Thickness(0),
					HeightRequest = 20,
					Margin = new Thickness(0, 0, 0, 0),
					IsVisible = true,
					VerticalOptions = LayoutOptions.End,
					HorizontalOptions = LayoutOptions.Fill
				};
				Grid.SetRow(shadowFrame, 0);
				shadowFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");
				shadowFrame.SetDynamicResource(ShadowFrame.ShadowRadiusProperty, "groupShadowRadius");
				shadowFrame.SetDynamicResource(ShadowFrame.ShadowColorProperty, "groupShadowColor");
				shadowFrame.SetDynamicResource(ShadowFrame.ShadowOpacityProperty, "groupShadowOpacity");

				var spacer = new Grid
				{
					HeightRequest = 0,
					VerticalOptions = LayoutOptions.End
				};

				// On iOS the shadow frame is added, on Android the zero-height spacer; any other
				// platform gets neither.
				View platformView = Device.RuntimePlatform == Device.iOS
					? shadowFrame
					: Device.RuntimePlatform == Device.Android ? spacer : null;
				root.Children.Add(platformView);

				var header = new Grid
				{
					RowSpacing = 0,
					ColumnSpacing = 0,
					HorizontalOptions = LayoutOptions.Fill,
					IsClippedToBounds = true,
					Margin = new Thickness(0, 0, 0, 0),
					HeightRequest = 50
				};
				header.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");

				var titleRow = new Grid
				{
					RowSpacing = 0,
					ColumnSpacing = 0,
					HorizontalOptions = LayoutOptions.Start,
					IsClippedToBounds = true,
					Margin = new Thickness(20, 0, 0, 0),
					HeightRequest = 50
				};
				titleRow.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");
				// The key takes the star column, the count takes the first auto column, and
				// nothing is placed in the third.
				titleRow.ColumnDefinitions.Add(new ColumnDefinition());
				titleRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				titleRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				var keyLabel = new SmallCapsLabel
				{
					FontAttributes = FontAttributes.Bold,
					LineBreakMode = LineBreakMode.TailTruncation,
					Margin = new Thickness(0, 10, 0, 10),
					VerticalOptions = LayoutOptions.End
				};
				Grid.SetColumn(keyLabel, 0);
				keyLabel.SetBinding(Label.TextProperty, "Key");
				// The named size is resolved once, when the template is built.
				keyLabel.FontSize = Device.GetNamedSize(NamedSize.Small, keyLabel);
				keyLabel.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
				titleRow.Children.Add(keyLabel);

				var countLabel = new Label
				{
					VerticalOptions = LayoutOptions.End,
					HorizontalTextAlignment = TextAlignment.Center,
					FontAttributes = FontAttributes.None,
					Margin = new Thickness(2, 10, 0, 10),
					LineBreakMode = LineBreakMode.NoWrap
				};
				Grid.SetColumn(countLabel, 1);
				// A count of 12 is shown as "(12)".
				countLabel.SetBinding(Label.TextProperty, new Binding("Count", stringFormat: "({0})"));
				countLabel.FontSize = Device.GetNamedSize(NamedSize.Small, countLabel);
				countLabel.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
				// Binding to "." hands the whole group object to the converter, which decides
				// whether the count shows; if the resource is missing or is not an
				// IValueConverter, the binding gets no converter.
				countLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: FindResource("countConverter") as IValueConverter));
				titleRow.Children.Add(countLabel);

				header.Children.Add(titleRow);
				root.Children.Add(header);

				var separator = new SeparatorView
				{
					VerticalOptions = LayoutOptions.End,
					IsVisible = Device.RuntimePlatform == Device.Android
				};
				separator.SetValue(SeparatorView.IsLightProperty, Device.RuntimePlatform == Device.iOS);
				root.Children.Add(separator);

				return root;
			}

			/// <summary>
			/// Returns the first match from a VisualElement's or Application's resources in
			/// parentValues order, then falls back to Application.Current; returns null when
			/// nothing holds the key.
			/// </summary>
			private object FindResource(string key)
			{
				if (parentValues != null)
				{
					foreach (var parent in parentValues)
					{
						if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
							return value;
						if (parent is Application application && application.Resources != null && application.Resources.TryGetValue(key, out var applicationValue))
							return applicationValue;
					}
				}
				if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var currentValue))
					return currentValue;
				return null;
			}
		}
	}
}
