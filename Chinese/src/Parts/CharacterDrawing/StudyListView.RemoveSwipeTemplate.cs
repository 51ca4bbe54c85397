/*
 * Builds the swipe template for the study list: each instance is a right-swipe frame holding a
 * background grid, a red inner grid and a centered white icon label. The icon font comes from
 * FindStaticResource, which searches the view's own resources before the application's.
 */
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing
{
	public partial class StudyListView : CustomContentView
	{
		private DataTemplate CreateSwipeTemplate()
		{
			// This factory runs each time the template is instantiated, so every frame gets its
			// own handler and element tree.
			return new DataTemplate(() =>
			{
				var frame = new CustomListViewItemFrame();
				frame.BindingContextChanged += Swipe_BindingContextChanged;
				frame.Direction = Syncfusion.ListView.XForms.SwipeDirection.Right;

				var outerGrid = new Grid();
				// SetDynamicResource makes the colour follow later changes to this resource key.
				outerGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");

				var innerGrid = new Grid();
				innerGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "redTextColor");

				var iconLabel = new Label
				{
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center,
					Text = "\uF056",
					FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
					TextColor = Color.White,
					FontFamily = (string)(OnPlatform<string>)FindStaticResource("fontSolid")
				};

				innerGrid.Children.Add(iconLabel);
				outerGrid.Children.Add(innerGrid);
				frame.Content = outerGrid;
				return frame;
			});
		}

		private object FindStaticResource(string key)
		{
			// Local resources take precedence over application ones; a key found in neither yields
			// null.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			return null;
		}
	}
}
