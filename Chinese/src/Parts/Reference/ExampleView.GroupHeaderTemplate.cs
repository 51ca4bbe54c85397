/*
 * Builds the group header's view tree in code and returns its root grid. The shadow frame or a
 * zero-height grid, the 50-unit banner and the separator all go into row 0 of the root, so they
 * overlap in the order added. Colors and shadow settings use dynamic resources, so they follow
 * resource changes at runtime. The two labels bind to Key and Count on the header's binding
 * context.
 */
using Xamarin.Forms;

namespace Chinese.Parts.Reference
{
    public partial class ExampleView : CustomContentView
    {
		private sealed partial class GroupHeaderTemplate
		{
			internal object LoadDataTemplate()
			{
				var grid3 = new Grid();
				grid3.RowSpacing = 0d;
				grid3.ColumnSpacing = 0d;
				grid3.Padding = new Thickness(0d);
				grid3.Margin = new Thickness(0d);
				grid3.IsClippedToBounds = false;
				grid3.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");
				// All children share this one Auto-height row because no other row is set.
				// Bottom-aligned children such as the shadow and separator sit along the lower
				// edge.
				grid3.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

				var shadowFrame = new ShadowFrame();
				Grid.SetRow(shadowFrame, 0);
				shadowFrame.HasShadow = true;
				shadowFrame.CornerRadius = 0f;
				shadowFrame.Padding = new Thickness(0d);
				shadowFrame.HeightRequest = 20d;
				shadowFrame.Margin = new Thickness(0d, 0d, 0d, 0d);
				shadowFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");
				shadowFrame.IsVisible = true;
				shadowFrame.VerticalOptions = LayoutOptions.End;
				shadowFrame.HorizontalOptions = LayoutOptions.Fill;
				shadowFrame.SetDynamicResource(ShadowFrame.ShadowRadiusProperty, "groupShadowRadius");
				shadowFrame.SetDynamicResource(ShadowFrame.ShadowColorProperty, "groupShadowColor");
				shadowFrame.SetDynamicResource(ShadowFrame.ShadowOpacityProperty, "groupShadowOpacity");

				var grid = new Grid();
				grid.HeightRequest = 0d;
				grid.VerticalOptions = LayoutOptions.End;

				// On iOS the shadow frame is used. On Android a zero-height grid is used instead,
				// which adds nothing visible.
				View platformView = null;
				if (Device.RuntimePlatform == Device.iOS)
					platformView = shadowFrame;
				else if (Device.RuntimePlatform == Device.Android)
					platformView = grid;
				grid3.Children.Add(platformView);

				var grid2 = new Grid();
				grid2.RowSpacing = 0d;
				grid2.ColumnSpacing = 0d;
				grid2.HorizontalOptions = LayoutOptions.Fill;
				grid2.IsClippedToBounds = true;
				grid2.Margin = new Thickness(0d, 0d, 0d, 0d);
				grid2.HeightRequest = 50d;
				grid2.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");

				var grid1 = new Grid();
				grid1.RowSpacing = 0d;
				grid1.ColumnSpacing = 0d;
				grid1.HorizontalOptions = LayoutOptions.Start;
				grid1.IsClippedToBounds = true;
				grid1.Margin = new Thickness(20d, 0d, 0d, 0d);
				grid1.HeightRequest = 50d;
				grid1.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");
				// The star-width first column holds the key label, which truncates at its tail.
				// The two Auto columns size to their content.
				grid1.ColumnDefinitions.Add(new ColumnDefinition());
				grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				var smallCapsLabel = new SmallCapsLabel();
				Grid.SetColumn(smallCapsLabel, 0);
				smallCapsLabel.SetBinding(Label.TextProperty, "Key");
				// Font size is the platform's Small named size, looked up for this label's type.
				smallCapsLabel.FontSize = Device.GetNamedSize(NamedSize.Small, smallCapsLabel);
				smallCapsLabel.FontAttributes = FontAttributes.Bold;
				smallCapsLabel.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
				smallCapsLabel.LineBreakMode = LineBreakMode.TailTruncation;
				smallCapsLabel.Margin = new Thickness(0d, 10d, 0d, 10d);
				smallCapsLabel.VerticalOptions = LayoutOptions.End;
				grid1.Children.Add(smallCapsLabel);

				var label = new Label();
				Grid.SetColumn(label, 1);
				// The format wraps the count in parentheses, so a Count of 12 shows "(12)". The
				// label starts hidden, so the count is not displayed.
				label.SetBinding(Label.TextProperty, new Binding("Count", stringFormat: "({0})"));
				label.VerticalOptions = LayoutOptions.End;
				label.HorizontalTextAlignment = TextAlignment.Center;
				label.FontSize = Device.GetNamedSize(NamedSize.Small, label);
				label.FontAttributes = FontAttributes.None;
				label.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
				label.Margin = new Thickness(2d, 10d, 0d, 10d);
				label.LineBreakMode = LineBreakMode.NoWrap;
				label.IsVisible = false;
				grid1.Children.Add(label);

				grid2.Children.Add(grid1);
				grid3.Children.Add(grid2);

				var separatorView = new SeparatorView();
				separatorView.VerticalOptions = LayoutOptions.End;
				// The separator is visible only on Android. IsLight is true only on iOS, where the
				// separator is hidden.
				separatorView.IsVisible = Device.RuntimePlatform == Device.Android;
				separatorView.SetValue(SeparatorView.IsLightProperty, Device.RuntimePlatform == Device.iOS);
				grid3.Children.Add(separatorView);
				return grid3;
			}
		}
    }
}
