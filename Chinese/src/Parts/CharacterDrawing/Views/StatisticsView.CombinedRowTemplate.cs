/*
 * Builds in code the visual tree for one statistics row: a horizontal stack holding a small label
 * bound to "Key", then a padding-free frame around a bold, centred label bound to "COMBINED". The
 * frame's corner radius and background colour are set as dynamic resources, so they follow
 * resource changes at runtime.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Chinese;

namespace Chinese.Parts.CharacterDrawing.Views
{
    public partial class StatisticsView : CustomContentView
	{
		private sealed partial class CombinedRowTemplateLoader
		{
			/// <summary>
			/// Each call creates new controls, and the bindings resolve against whatever
			/// BindingContext the returned layout later receives.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var keyLabel = new Label
				{
					VerticalOptions = LayoutOptions.Center
				};
				keyLabel.SetBinding(Label.TextProperty, "Key");
				keyLabel.FontSize = Device.GetNamedSize(NamedSize.Small, keyLabel);

				var combinedLabel = new Label
				{
					FontAttributes = FontAttributes.Bold,
					VerticalOptions = LayoutOptions.Center,
					Margin = new Thickness(6.0, 2.0, 6.0, 2.0),
					HorizontalOptions = LayoutOptions.Center,
					HorizontalTextAlignment = TextAlignment.Center
				};
				combinedLabel.SetBinding(Label.TextProperty, "COMBINED");
				combinedLabel.FontSize = Device.GetNamedSize(NamedSize.Small, combinedLabel);

				var frame = new Frame
				{
					HasShadow = false,
					Padding = new Thickness(0d),
					Margin = new Thickness(2.0, 0.0, 0.0, 0.0)
				};
				frame.SetDynamicResource(Frame.CornerRadiusProperty, "groupCornerRadius");
				frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewBackgroundColor");
				frame.Content = combinedLabel;

				var layout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Margin = new Thickness(3d),
					Spacing = 0d
				};
				layout.Children.Add(keyLabel);
				layout.Children.Add(frame);
				return layout;
			}
		}

		private sealed partial class wd
		{
			internal object[] parentValues;
			internal StatisticsView root;
		}
    }
}
