/*
 * Builds, in code, the visual tree for one group header of StudyListView's grouped list. The
 * header shows the group's name, its item count and a check-all/uncheck-all button pair over a
 * themed background, with a platform-specific shadow and separator lines. Colors and shadow
 * settings come from dynamic resources, so they follow later changes to those keys. Converters and
 * the button style are looked up first in the owning view's resources and then in the
 * application's. Both buttons route their clicks to the owning view's ExclusionButtonPressed
 * handler.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace Chinese.Parts.CharacterDrawing
{
	public partial class StudyListView : CustomContentView
	{
		private sealed partial class GroupHeaderCheckTemplateLoader
		{
			/// <summary>
			/// Owning view; it supplies the click handler and the first resource dictionary
			/// searched, so it must be assigned before LoadDataTemplate runs.
			/// </summary>
			internal StudyListView root;

			internal object LoadDataTemplate()
			{
				// Only one row is defined and no child is given a column, so every child stacks in
				// the same cell; VerticalOptions Start or End pins the separators and shadow to
				// the top or bottom edge.
				var headerGrid = new Grid
				{
					RowSpacing = 0d,
					ColumnSpacing = 0d,
					Padding = new Thickness(0d),
					Margin = new Thickness(0d),
					IsClippedToBounds = false
				};
				headerGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");
				headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

				var shadowFrame = new ShadowFrame
				{
					HasShadow = true,
					CornerRadius = 0f,
					Padding = new Thickness(0d),
					HeightRequest = 20d,
					Margin = new Thickness(0d, 0d, 0d, 0d),
					IsVisible = true,
					VerticalOptions = LayoutOptions.End
				};
				Grid.SetRow(shadowFrame, 0);
				shadowFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");
				shadowFrame.SetDynamicResource(ShadowFrame.ShadowRadiusProperty, "groupShadowRadius");
				shadowFrame.SetDynamicResource(ShadowFrame.ShadowColorProperty, "groupShadowColor");
				shadowFrame.SetDynamicResource(ShadowFrame.ShadowOpacityProperty, "groupShadowOpacity");

				// On iOS the shadow frame is shown; on Android an empty grid takes its slot and
				// the top separator stands in for the shadow.
				var androidPlaceholder = new Grid();
				View platformView = null;
				if (Device.RuntimePlatform == Device.iOS)
					platformView = shadowFrame;
				else if (Device.RuntimePlatform == Device.Android)
					platformView = androidPlaceholder;
				headerGrid.Children.Add(platformView);

				var contentGrid = new Grid
				{
					RowSpacing = 0d,
					ColumnSpacing = 0d,
					HorizontalOptions = LayoutOptions.Fill,
					IsClippedToBounds = true,
					Margin = new Thickness(0d, 0d, 0d, 0d),
					HeightRequest = 50d
				};
				contentGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");

				// The 20-unit left margin indents the text from the header's edge.
				var innerGrid = new Grid
				{
					RowSpacing = 0d,
					ColumnSpacing = 0d,
					HorizontalOptions = LayoutOptions.Fill,
					IsClippedToBounds = true,
					Margin = new Thickness(20d, 0d, 0d, 0d),
					HeightRequest = 50d
				};
				innerGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupBackgroundColor");
				// Columns are name, count, a star column that absorbs the spare width, and the
				// buttons; the star column pushes the buttons to the right edge.
				innerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				innerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				innerGrid.ColumnDefinitions.Add(new ColumnDefinition());
				innerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				var groupLabel = new SmallCapsLabel();
				Grid.SetColumn(groupLabel, 0);
				// The group's Key is passed through the converter to produce the displayed name.
				groupLabel.SetBinding(Label.TextProperty, new Binding("Key", converter: (IValueConverter)FindResource("drawingStudyGroupConverter")));
				groupLabel.FontSize = Device.GetNamedSize(NamedSize.Small, groupLabel);
				groupLabel.FontAttributes = FontAttributes.Bold;
				groupLabel.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
				groupLabel.LineBreakMode = LineBreakMode.TailTruncation;
				groupLabel.Margin = new Thickness(0d, 10d, 0d, 10d);
				groupLabel.VerticalOptions = LayoutOptions.End;
				innerGrid.Children.Add(groupLabel);

				var countLabel = new Label();
				Grid.SetColumn(countLabel, 1);
				// A group count of 12 displays as "(12)".
				countLabel.SetBinding(Label.TextProperty, new Binding("Count", stringFormat: "({0})"));
				countLabel.VerticalOptions = LayoutOptions.End;
				countLabel.HorizontalTextAlignment = TextAlignment.Center;
				countLabel.FontSize = Device.GetNamedSize(NamedSize.Small, countLabel);
				countLabel.FontAttributes = FontAttributes.None;
				countLabel.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
				countLabel.Margin = new Thickness(2d, 10d, 0d, 10d);
				countLabel.LineBreakMode = LineBreakMode.NoWrap;
				// Visibility is bound to the whole group, so the converter decides from the group
				// itself whether the count is shown.
				countLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: (IValueConverter)FindResource("countConverter")));
				innerGrid.Children.Add(countLabel);

				var buttonStack = new StackLayout { Orientation = StackOrientation.Horizontal };
				// Column 3 is the last Auto column, after the star column.
				Grid.SetColumn(buttonStack, 3);

				var checkAllButton = new Button
				{
					ClassId = "ButtonCheckAllExclusionsHeader",
					HorizontalOptions = LayoutOptions.Fill,
					Margin = new Thickness(8d, 8d, 8d, 0d),
					ImageSource = "checkall.png",
					IsEnabled = true,
					IsVisible = true
				};
				checkAllButton.Clicked += root.ExclusionButtonPressed;
				checkAllButton.Style = (Style)FindResource("CustomButton");
				// Each button's binding context is the group, which lets the shared
				// ExclusionButtonPressed tell which group was clicked; the ClassId values tell check
				// from uncheck.
				checkAllButton.SetBinding(BindableObject.BindingContextProperty, new Binding("."));
				buttonStack.Children.Add(checkAllButton);

				var uncheckAllButton = new Button
				{
					ClassId = "ButtonUncheckAllExclusionsHeader",
					HorizontalOptions = LayoutOptions.Fill,
					Margin = new Thickness(4d, 8d, 12d, 0d),
					ImageSource = "uncheckall.png",
					IsEnabled = true,
					IsVisible = true
				};
				uncheckAllButton.Clicked += root.ExclusionButtonPressed;
				uncheckAllButton.Style = (Style)FindResource("CustomButton");
				// Same context as the check-all button, so the handler gets the same group from
				// either one.
				uncheckAllButton.SetBinding(BindableObject.BindingContextProperty, new Binding("."));
				buttonStack.Children.Add(uncheckAllButton);

				innerGrid.Children.Add(buttonStack);
				contentGrid.Children.Add(innerGrid);
				headerGrid.Children.Add(contentGrid);

				var bottomSeparator = new SeparatorView { VerticalOptions = LayoutOptions.End };
				// Drawn along the bottom edge on every platform.
				headerGrid.Children.Add(bottomSeparator);

				// Shown only on Android, at the top edge.
				var topSeparator = new SeparatorView
				{
					VerticalOptions = LayoutOptions.Start,
					IsVisible = Device.RuntimePlatform == Device.Android
				};
				headerGrid.Children.Add(topSeparator);

				return headerGrid;
			}

			/// <summary>
			/// Searches the owning view's resources, then the application's, and returns null when
			/// neither has the key; a key defined only at application level is found by the second
			/// check.
			/// </summary>
			private object FindResource(string key)
			{
				object value;
				if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out value))
					return value;
				if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
					return value;
				return null;
			}
		}
	}
}
