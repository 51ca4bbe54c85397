/*
 * Builds the search header for the parameters list: a grid holding a search bar and, on Android, a
 * separator line along its bottom edge. The search bar's text and focus events go to the owning
 * view's handlers, so `root` must be set before `LoadDataTemplate` runs. Background and
 * placeholder bindings follow whatever binding context the grid later receives.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Collections.Generic;
using Chinese;

namespace Chinese.Parts.Parameters
{
	public partial class ParametersView : CustomContentView
	{
		private sealed partial class HeaderTemplate
		{
		// The view whose search handlers the header uses.
		internal ParametersView root;

		internal object LoadDataTemplate(){

		Grid tableView = new Grid{
		  Padding = 0
		  };

		  // The binding's source is the grid itself, and its path runs through BindingContext, so
		  // the color updates when the grid's context is set or changes.
		  tableView.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BindingContext.HeaderBackgroundColor", source: tableView));


		  // The negative side margins widen the bar 8 units past each edge of the grid.
		  var searchBar = new DoneSearchBar
		  {
			  Margin = new Thickness(-8, 0, -8, 0)
		  };

		  Grid.SetColumn(searchBar, 0);

		  searchBar.SetBinding(SearchBar.PlaceholderProperty, new Binding("BindingContext.Label1", source: tableView));

		  searchBar.SetDynamicResource(SearchBar.PlaceholderColorProperty, "lightTextColor");

		  // If `root` is still null here, this line throws.
		  searchBar.TextChanged += root.Handle_TextChanged;
		  searchBar.Unfocused += root.Handle_Unfocused;

		  searchBar.SetDynamicResource(DoneSearchBar.TextTintProperty, "searchBarTextColor");
		  searchBar.SetDynamicResource(SearchBar.TextColorProperty, "searchBarTextColor");
		  searchBar.BackgroundColor = Color.Transparent;
		  searchBar.SetDynamicResource(DoneSearchBar.BarTintProperty, "backgroundColor");
		  tableView.Children.Add(searchBar);

		  var dictionarySelector = new SeparatorView
		  {
			  VerticalOptions = LayoutOptions.End,
			  IsVisible = new OnPlatform<bool>
			  {
				  Platforms =
				  {
					  new On
					  {
						  // Platforms other than iOS and Android fall back to bool's default,
						  // false, so the separator stays hidden there.
						  Platform = new List<string> {"iOS"},
						  Value = "false"
					  },
					  new On
					  {
						  Platform = new List<string> {"Android"},
						  Value = "true"
					  },
				  }
			  },
		  };

		  // The separator shares row 0 with the search bar, and its End alignment pins it to the
		  // bottom of that cell.
		  Grid.SetRow(dictionarySelector, 0);

		  tableView.Children.Add(dictionarySelector);

		  return tableView;
		}
		}
	}
}
