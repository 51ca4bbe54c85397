/*
 * Builds the header view for the reference list: a grid holding a search bar, with the grid's
 * background and the bar's placeholder bound through the BindingContext of the element named
 * listViewReference. Typing and losing focus are routed to the owning view's handlers, and a
 * bottom separator line appears only on Android.
 */
using Xamarin.Forms;

namespace Chinese.Parts.Reference {
	public partial class ReferenceView : CustomContentView {
		private sealed partial class SearchHeaderTemplateLoader {
			internal object[] parentValues;
			internal ReferenceView root;

			internal object LoadDataTemplate() {
				object listViewReference = root.FindByName("listViewReference");

				Grid grid = new Grid {
					Padding = new Thickness(0.0)
				};
				// The binding source is the list element itself, so the path must go through its
				// BindingContext to reach the header colour.
				grid.SetBinding(VisualElement.BackgroundColorProperty,
					new Binding("BindingContext.HeaderBackgroundColor", source: listViewReference));

				DoneSearchBar doneSearchBar = new DoneSearchBar();
				Grid.SetColumn(doneSearchBar, 0);
				doneSearchBar.SetBinding(SearchBar.PlaceholderProperty,
					new Binding("BindingContext.Label1", source: listViewReference));
				doneSearchBar.SetDynamicResource(SearchBar.PlaceholderColorProperty, "lightTextColor");
				// Both handlers belong to root, so root must be set before this method runs.
				doneSearchBar.TextChanged += root.Handle_TextChanged;
				doneSearchBar.Unfocused += root.Handle_Unfocused;
				doneSearchBar.SetDynamicResource(DoneSearchBar.TextTintProperty, "searchBarTextColor");
				doneSearchBar.SetDynamicResource(SearchBar.TextColorProperty, "searchBarTextColor");
				doneSearchBar.BackgroundColor = Color.Transparent;
				doneSearchBar.SetDynamicResource(DoneSearchBar.BarTintProperty, "backgroundColor");
				doneSearchBar.Margin = new Thickness(-8.0, 0.0, -8.0, 0.0);
				grid.Children.Add(doneSearchBar);

				SeparatorView separatorView = new SeparatorView();
				// The separator shares row 0 with the search bar and overlays it, and End pins it
				// to the bottom edge.
				Grid.SetRow(separatorView, 0);
				separatorView.VerticalOptions = LayoutOptions.End;
				separatorView.IsVisible = Device.RuntimePlatform == Device.Android;
				grid.Children.Add(separatorView);

				return grid;
			}
		}
	}
}
