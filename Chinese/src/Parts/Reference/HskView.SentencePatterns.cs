/*
 * Shows a searchable list of sentence patterns and opens a popup for whatever the user taps. The
 * constructor sets the item and group-header templates. Text changes and losing focus both rerun
 * FilteredList. That method picks between two sources: a flat list of patterns whose service,
 * chinese, pinyin_cn, tag or note fields match the search text, or the grouped Static.类型群組結構 with
 * sticky headers.
 */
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


		public HskView()
		{
			InitializeComponent();

			// Both templates come from this view's resources by key, so a missing key fails here
			// at construction.
			listViewGrammar.ItemTemplate = (DataTemplate)this.Resources[GrammarTemplate];
			listViewGrammar.GroupHeaderTemplate = (DataTemplate)this.Resources[GroupHeaderTemplate];
			
		}

		private void ListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
		{
			object selectedItem = e.ItemData;
			// The popup takes a list, so a single tapped pattern is wrapped in a one-item list.
			if (selectedItem is 句型模式 pattern)
			{
				var innerlist = new List<句型模式>();
				innerlist.Add(pattern);
				Navigation.PushPopupAsync(new 句型Popup(innerlist, false));

			}
			else if (selectedItem is List<句型模式> group)
			{
				// A tapped group's list of patterns is shown whole; the copy keeps the popup from
				// sharing the group's list.
				var innerList = group.ToList();
				Navigation.PushPopupAsync(new 句型Popup(innerList, false));
			}
		}



		void Handle_Unfocused(object sender, FocusEventArgs e)
		{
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
				var filter = Static.句型結構 != null ? Static.句型結構.Values.Where(结构 => 结构.service.ContainsIgnoreCase(localSearchBar) || 结构.chinese.ContainsIgnoreCase(localSearchBar)
				|| 结构.pinyin_cn.ContainsIgnoreCase(localSearchBar) || 结构.tag.ContainsIgnoreCase(localSearchBar) || 结构.note.ContainsIgnoreCase(localSearchBar)).ToList() : null;
				// Matches show only for queries of two or more characters: "ba" shows its matches,
				// while "b" falls back to the grouped list. The grouped list is also shown
				// whenever Static.句型結構 is null.
				if (filter != null && localSearchBar.Length >= 2)
				{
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
