using System;
using System.Collections.Generic;
using System.Linq;
using Chinese.Parts.Reference;
using Chinese.Proxy;
using Syncfusion.ListView.XForms;
using SkiaSharp;
using Xamarin.Forms;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms.Xaml;
using Chinese.Parts.Classes;

namespace Chinese.Parts.Reference
{
	public partial class HskView : CustomContentView
	{
		public event EventHandler BackTapped;

		private SearchBar searchBar;
		private Grid gridSearch;

		private CustomListView listViewGrammar;
		private Grid GridGrammar;
		private Grid GridMain;

		private const string GrammarTemplate = "GrammarTemplate";
		private const string GroupHeaderTemplate = "GroupHeaderTemplate";
		private WaitingIndicator ActivityIndicator;

		public HskView()
		{
			InitializeComponent();

			// The templates are assigned again after InitializeComponent, which already set them
			// from the same resources.
			listViewGrammar.ItemTemplate = (DataTemplate)this.Resources[GrammarTemplate];
			listViewGrammar.GroupHeaderTemplate = (DataTemplate)this.Resources[GroupHeaderTemplate];
			
		}

		private void InitializeComponent()
		{
			Resources = new ResourceDictionary();
			Resources.Add("countConverter", new GroupCountConverter());
			Resources.Add(GrammarTemplate, new DataTemplate(LoadGrammarTemplate));
			Resources.Add(GroupHeaderTemplate, new DataTemplate(LoadGroupHeaderTemplate));

			SetDynamicResource(BackgroundColorProperty, "backgroundColor");
			IsClippedToBounds = true;

			GridMain = new Grid
			{
				ColumnSpacing = 0,
				RowSpacing = 0
			};
			GridMain.SetDynamicResource(BackgroundColorProperty, "backgroundColor");
			GridMain.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			GridMain.RowDefinitions.Add(new RowDefinition());

			GridGrammar = new Grid
			{
				VerticalOptions = LayoutOptions.Fill,
				IsClippedToBounds = false,
				RowSpacing = 0,
				ColumnSpacing = 0,
				BackgroundColor = Color.Transparent,
				Margin = new Thickness(0, 0, 0, 0)
			};
			Grid.SetRow(GridGrammar, 1);

			listViewGrammar = new CustomListView();
			Grid.SetRow(listViewGrammar, 0);
			listViewGrammar.ItemTemplate = (DataTemplate)Resources[GrammarTemplate];
			listViewGrammar.GroupHeaderTemplate = (DataTemplate)Resources[GroupHeaderTemplate];
			listViewGrammar.SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple;
			listViewGrammar.SetValue(Grid.RowSpacingProperty, 0d);
			listViewGrammar.VerticalOptions = LayoutOptions.Fill;
			listViewGrammar.HorizontalOptions = LayoutOptions.FillAndExpand;
			listViewGrammar.AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.Height;
			listViewGrammar.IsStickyGroupHeader = true;
			listViewGrammar.ItemTapped += ListView_ItemTapped;
			listViewGrammar.ItemSpacing = new Thickness(0);
			listViewGrammar.SetDynamicResource(BackgroundColorProperty, "backgroundColor");
			listViewGrammar.Margin = new Thickness(0, 0, 0, 0);
			listViewGrammar.AllowGroupExpandCollapse = true;
			GridGrammar.Children.Add(listViewGrammar);
			GridMain.Children.Add(GridGrammar);

			ActivityIndicator = new WaitingIndicator
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				IsVisible = true
			};
			Grid.SetRow(ActivityIndicator, 0);
			Grid.SetRowSpan(ActivityIndicator, 2);
			Grid.SetColumnSpan(ActivityIndicator, 1);
			ActivityIndicator.SetDynamicResource(WaitingIndicator.ColorProperty, "listViewItemBackgroundColor");
			GridMain.Children.Add(ActivityIndicator);

			gridSearch = new Grid
			{
				Padding = new Thickness(0)
			};
			Grid.SetRow(gridSearch, 0);
			gridSearch.SetDynamicResource(BackgroundColorProperty, "backgroundColor");

			searchBar = new DoneSearchBar
			{
				Placeholder = "Recherche...",
				BackgroundColor = Color.Transparent,
				Margin = new Thickness(0)
			};
			Grid.SetColumn(searchBar, 0);
			searchBar.SetDynamicResource(SearchBar.PlaceholderColorProperty, "lightTextColor");
			searchBar.TextChanged += Handle_TextChanged;
			searchBar.Unfocused += Handle_Unfocused;
			searchBar.SetDynamicResource(DoneSearchBar.TextTintProperty, "searchBarTextColor");
			searchBar.SetDynamicResource(SearchBar.TextColorProperty, "searchBarTextColor");
			searchBar.SetDynamicResource(DoneSearchBar.BarTintProperty, "backgroundColor");
			gridSearch.Children.Add(searchBar);
			GridMain.Children.Add(gridSearch);

			switch (Device.RuntimePlatform)
			{
				case Device.iOS:
					var shadowFrame = new ShadowFrame
					{
						HasShadow = true,
						HeightRequest = 10,
						Margin = new Thickness(0, 0, 0, -10),
						Padding = new Thickness(0),
						VerticalOptions = LayoutOptions.End,
						HorizontalOptions = LayoutOptions.Fill
					};
					Grid.SetRow(shadowFrame, 1);
					shadowFrame.SetValue(ShadowFrame.ShadowDistanceYProperty, -5f);
					shadowFrame.SetDynamicResource(BackgroundColorProperty, "backgroundColor");
					shadowFrame.SetDynamicResource(ShadowFrame.ShadowOpacityProperty, "groupShadowOpacity");
					shadowFrame.SetDynamicResource(ShadowFrame.ShadowRadiusProperty, "groupShadowRadius");
					shadowFrame.SetDynamicResource(ShadowFrame.ShadowColorProperty, "groupShadowColor");
					GridMain.Children.Add(shadowFrame);
					break;
				case Device.Android:
					GridMain.Children.Add(new Grid
					{
						HeightRequest = 0,
						VerticalOptions = LayoutOptions.End
					});
					break;
			}

			var topSeparator = new SeparatorView
			{
				VerticalOptions = LayoutOptions.Start,
				IsVisible = Device.RuntimePlatform == Device.Android
			};
			Grid.SetRow(topSeparator, 0);
			GridMain.Children.Add(topSeparator);

			var bottomSeparator = new SeparatorView
			{
				VerticalOptions = LayoutOptions.End,
				IsVisible = Device.RuntimePlatform == Device.Android
			};
			Grid.SetRow(bottomSeparator, 0);
			GridMain.Children.Add(bottomSeparator);

			Content = GridMain;
		}

		private void ListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
		{
			object selectedItem = e.ItemData;
			if (selectedItem is 句型模式 pattern)
			{
				var innerlist = new List<句型模式>();
				innerlist.Add(pattern);
				Navigation.PushPopupAsync(new 句型Popup(innerlist, false));

			}
			else
			{
				// Anything tapped that is not a single pattern is taken to be a group's list of
				// patterns; the copy keeps the popup from sharing the group's list.
				var innerList = (selectedItem as List<句型模式>).ToList();
				Navigation.PushPopupAsync(new 句型Popup(innerList, false));
			}
		}



		void Handle_Unfocused(object sender, FocusEventArgs e)
		{
			// Leaving the search box re-runs the filter so the list matches the final text.
			FilteredList();
		}

		void Handle_TextChanged(object sender, TextChangedEventArgs e)
		{
			FilteredList();
		}

		private void FilteredList()
		{
			var localSearchBar = this.searchBar.Text;
			if (localSearchBar != null)
			{
				// The filter runs over every pattern on each call, even with fewer than two
				// characters typed; the result is only used from two characters on, so one-letter
				// input shows the grouped list.
				var filter = Static.句型結構 != null ? Static.句型結構.Values.Where(结构 => 结构.service.ContainsIgnoreCase(localSearchBar) || 结构.chinese.ContainsIgnoreCase(localSearchBar)
				|| 结构.pinyin_cn.ContainsIgnoreCase(localSearchBar) || 结构.tag.ContainsIgnoreCase(localSearchBar) || 结构.note.ContainsIgnoreCase(localSearchBar)).ToList() : null;
				if (filter != null && localSearchBar.Length >= 2)
				{
					// Sticky headers are off while a flat filtered list is shown, since it has no
					// groups to pin.
					listViewGrammar.IsStickyGroupHeader = false;
					listViewGrammar.ItemsSource = filter;
				}
				else
				{
					listViewGrammar.IsStickyGroupHeader = true;
					listViewGrammar.ItemsSource = Static.类型群組結構;
				}
			}
			else
			{
				listViewGrammar.IsStickyGroupHeader = true;
				listViewGrammar.ItemsSource = Static.类型群組結構;
			}
		}
	}
}
