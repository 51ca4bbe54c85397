/*
 * Extends the Syncfusion list view so that MenuItem rows draw as rounded cards and give selection
 * feedback. UpdateView takes the groups, their subgroups, or the flat display items when there are
 * no groups, and resets each MenuItem's corners, separators and margin. It then rounds each
 * block's outer corners and hides its bottom-edge separators on platforms other than Android,
 * laying items out in rows of Columns. CustomSelectionChanged and CustomItemTapped act only when
 * Type is MenuItem. On a tablet in full or wide split view they give non-popup items a lasting
 * highlight and record it in oldSelection. Otherwise they pass the item to Select or
 * TappedAnimation, which color it for delay milliseconds, restore its color, and for popup items
 * on a tablet set SelectedItem back to oldSelection.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Windows.Input;
using Syncfusion.ListView.XForms;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Syncfusion.DataSource.Extensions;
using Xamarin.Forms.Internals;
using Chinese;
using Chinese.Interfaces;
using Syncfusion.Data.Extensions;
using Xamarin.Forms.Xaml;

namespace Chinese
{
	/// <summary>
	/// Custom base list view.
	/// </summary>
	public class CustomListView : SfListView, INotifyPropertyChanged
	{

		/// <summary>
		/// Row holding the lasting tablet highlight. Select leaves it Transparent during a popup
		/// flash, and Select and TappedAnimation both make it SelectedItem again afterwards.
		/// </summary>
		object oldSelection;

		/// <summary>
		/// Because the class lists INotifyPropertyChanged again, subscribers that go through the
		/// interface receive this event rather than the one inherited from the base view.
		/// </summary>
		public new event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Gets or sets the type.
		/// </summary>
		/// <value>The type.</value>
		public Type Type { get; set; }
		/// <summary>
		/// Corner radius used for every rounded outer corner in UpdateView, read once at
		/// construction.
		/// </summary>
		readonly int radius;

		private View headerView;

		/// <summary>
		/// Gets the header view.
		/// </summary>
		/// <value>The header view.</value>
		public View HeaderView
		{
			get
			{
				return headerView;
			}
			set
			{
				headerView = value;
				// Raised on every set, even when the same view is assigned again.
				NotifyPropertyChanged(nameof(HeaderView));
			}
		}

		/// <summary>
		/// Gets or sets the columns.
		/// </summary>
		/// <value>The columns.</value>
		public int Columns { get; set; } = 1;

		/// <summary>
		/// The delay.
		/// </summary>
		readonly int delay = 1000;

		/// <summary>
		/// Initializes a new instance of the <see cref="Chinese.CustomListView"/> class.
		/// </summary>
		public CustomListView()
		{
			SelectionBackgroundColor = Utils.SelectionColor;
			// Parses the resource's string form, so construction throws if groupCornerRadius is
			// absent or is not a whole number.
			radius = int.Parse(Application.Current.Resources["groupCornerRadius"].ToString());
		}

		/// <summary>
		/// Updates the view.
		/// </summary>
		public void UpdateView()
		{
			// Blocks to style are the top-level groups. If any group has subgroups, the subgroups
			// of all groups are flattened one level and used instead.
			var lastGroup = DataSource.Groups;
			if (lastGroup.Exists(x => x.SubGroups?.Any() ?? false))
			{
				lastGroup = new List<GroupResult>();
				var list = DataSource.Groups;
				foreach (var item in list)
				{
					lastGroup.AddRange(item.SubGroups);
				}
			}

			// Single column: each block is one vertical card, rounded at the top of its first item
			// and the bottom of its last.
			if (Columns == 1)
			{
				if (lastGroup.Count > 0)
				{
					foreach (var item in lastGroup)
					{
						var items = item.Items?.ToList<MenuItem>().ToList();
						if (items?.Count > 0)
						{
							// Resets every item first, so a style left from an earlier layout does
							// not linger, such as the corners of a former last item.
							items.ForEach(x =>
							{
								x.CornerRadius = new CornerRadius();
								x.IsBottomSeparatorVisible = true;
								x.IsRightSeparatorVisible = false;
								x.ItemMargin = new Thickness();
							});
							// A lone item is rounded on all four corners; on Android corners stay
							// square and the bottom separator stays shown.
							if (items.Count == 1)
							{
								if (!Device.RuntimePlatform.Equals("Android"))
								{
									items[0].CornerRadius = new CornerRadius(radius, radius, radius, radius);
								}
								items[0].IsBottomSeparatorVisible = Device.RuntimePlatform == "Android";
							}
							else
							{
								// CornerRadius takes top-left, top-right, bottom-left,
								// bottom-right, so the first item gets the top pair and the last
								// item the bottom pair.
								if (!Device.RuntimePlatform.Equals("Android"))
								{
									items[0].CornerRadius = new CornerRadius(radius, radius, 0, 0);
									items[items.Count - 1].CornerRadius = new CornerRadius(0, 0, radius, radius);
								}
								items[items.Count - 1].IsBottomSeparatorVisible = Device.RuntimePlatform == "Android";
							}
						}
					}
				}
				else
				{
					// Without groups, the whole list is styled as a single card.
					var items = DataSource.DisplayItems?.ToList<MenuItem>().ToList();
					if (items?.Count > 0)
					{
						items.ForEach(x =>
						{
							x.CornerRadius = new CornerRadius();
							x.IsBottomSeparatorVisible = true;
							x.IsRightSeparatorVisible = false;
							x.ItemMargin = new Thickness();
						});
						if (items.Count == 1)
						{
							if (!Device.RuntimePlatform.Equals("Android"))
							{
								items[0].CornerRadius = new CornerRadius(radius, radius, radius, radius);
							}
							items[0].IsBottomSeparatorVisible = Device.RuntimePlatform == "Android";
						}
						else
						{
							if (!Device.RuntimePlatform.Equals("Android"))
							{
								items[0].CornerRadius = new CornerRadius(radius, radius, 0, 0);
								items[items.Count - 1].CornerRadius = new CornerRadius(0, 0, radius, radius);
							}
							items[items.Count - 1].IsBottomSeparatorVisible = Device.RuntimePlatform == "Android";
							items[items.Count - 1].ItemMargin = new Thickness(0, 0, 0, 8);
						}
					}
				}
			}
			else
			{
				// Grid: items fill rows of Columns from left to right, so the outer corners fall
				// on the first item, item Columns-1, the first item of the last row and the last
				// item.
				if (lastGroup.Count > 0)
				{
					foreach (var item in lastGroup)
					{
						var items = item.Items?.ToList<MenuItem>().ToList();
						if (items?.Count > 0)
						{
							var index = 0;
							items.ForEach(x =>
							{
								index++;
								x.CornerRadius = new CornerRadius();
								x.IsBottomSeparatorVisible = true;
								// Uses 1-based positions, so the last cell of each row loses its
								// right separator; with Columns 3, positions 3, 6 and 9 do.
								x.IsRightSeparatorVisible = (index % Columns != 0);
								x.ItemMargin = new Thickness();
							});
							if (items.Count == 1)
							{
								if (!Device.RuntimePlatform.Equals("Android"))
								{
									// A single item rounds only its left side, top-left and
									// bottom-left.
									items[0].CornerRadius = new CornerRadius(radius, 0, radius, 0);
								}
								items[0].IsBottomSeparatorVisible = Device.RuntimePlatform == "Android";
							}
							else if (items.Count > Columns)
							{
								if (!Device.RuntimePlatform.Equals("Android"))
								{
									// More than one row: the first item takes the top-left corner
									// and item Columns-1, the end of the first row, the top-right
									// corner.
									items[0].CornerRadius = new CornerRadius(radius, 0, 0, 0);
									items[Columns - 1].CornerRadius = new CornerRadius(0, radius, 0, (items.Count == Columns ? radius : 0));
								}
								// Last row is full. With Columns 3 and Count 6, the last row is
								// items 3 to 5: item 5 gets bottom-right and item Count-Columns,
								// 3, gets bottom-left.
								if (items.Count % Columns == 0)
								{
									if (!Device.RuntimePlatform.Equals("Android"))
									{
										items[items.Count - 1].CornerRadius = new CornerRadius(0, 0, 0, radius);
									}
									items[items.Count - 1].IsBottomSeparatorVisible = Device.RuntimePlatform == "Android";
									if (!Device.RuntimePlatform.Equals("Android"))
									{
										items[items.Count - Columns].CornerRadius = new CornerRadius(0, 0, radius, 0);
									}
									items[items.Count - Columns].IsBottomSeparatorVisible = Device.RuntimePlatform == "Android";
									// Walks back from i = Count setting items[i-1]. The i <
									// Count-1 test skips the break check for the first two steps,
									// then the loop stops at the next multiple of Columns. With
									// Columns 3 and Count 6, i = 6, 5, 4 set items 5, 4, 3 and i =
									// 3 stops.
									for (int i = items.Count; i > -1; i--)
									{
										if (i < items.Count - 1)
										{
											if (i % Columns == 0)
											{
												break;
											}
										}
										items[i - 1].IsBottomSeparatorVisible = Device.RuntimePlatform == "Android";
									}
								}
								else
								{
									// Last row is partly filled. The row is collected from its end
									// back to the previous multiple of Columns, so collection ends
									// with the row's first item, which takes bottom-left. With
									// Columns 3 and Count 8, i = 8, 7 add items 7 and 6 and i = 6
									// stops.
									var collection = new List<MenuItem>();
									for (int i = items.Count; i > -1; i--)
									{
										if (i % Columns == 0)
										{
											break;
										}
										items[i - 1].IsBottomSeparatorVisible = Device.RuntimePlatform == "Android";
										collection.Add(items[i - 1]);
									}
									if (collection.Count > 0)
									{
										if (!Device.RuntimePlatform.Equals("Android"))
										{
											collection.Last().CornerRadius = new CornerRadius(0, 0, radius, 0);
										}
									}
								}
							}
							else
							{
								// A single row of up to Columns items: the first item rounds its
								// left side, and only a full row also rounds the right side of its
								// last item.
								if (!Device.RuntimePlatform.Equals("Android"))
								{
									items[0].CornerRadius = new CornerRadius(radius, 0, radius, 0);
								}
								items[0].IsBottomSeparatorVisible = Device.RuntimePlatform == "Android";
								if (items.Count == Columns)
								{
									if (!Device.RuntimePlatform.Equals("Android"))
									{
										items[items.Count - 1].CornerRadius = new CornerRadius(0, radius, 0, radius);
									}
									items[items.Count - 1].IsBottomSeparatorVisible = Device.RuntimePlatform == "Android";
								}
							}
						}
					}
				}
				else
				{
					// Same grid scheme as above, applied to the ungrouped display items as one
					// block.
					var items = DataSource.DisplayItems?.ToList<MenuItem>().ToList();
					if (items?.Count > 0)
					{
						var index = 0;
						items.ForEach(x =>
						{
							index++;
							x.CornerRadius = new CornerRadius();
							x.IsBottomSeparatorVisible = true;
							x.IsRightSeparatorVisible = (index % Columns != 0);
							x.ItemMargin = new Thickness();
						});
						if (items.Count == 1)
						{
							if (!Device.RuntimePlatform.Equals("Android"))
							{
								items[0].CornerRadius = new CornerRadius(radius, 0, radius, 0);
							}
							items[0].IsBottomSeparatorVisible = Device.RuntimePlatform == "Android";
						}
						else if (items.Count > Columns)
						{
							if (!Device.RuntimePlatform.Equals("Android"))
							{
								items[0].CornerRadius = new CornerRadius(radius, 0, 1, 0);
								items[Columns - 1].CornerRadius = new CornerRadius(0, radius, 0, (items.Count == Columns ? radius : 0));
							}
							if (items.Count % Columns == 0)
							{
								if (!Device.RuntimePlatform.Equals("Android"))
								{
									items[items.Count - 1].CornerRadius = new CornerRadius(0, 0, 0, radius);
								}
								items[items.Count - 1].IsBottomSeparatorVisible = false;
								if (!Device.RuntimePlatform.Equals("Android"))
								{
									items[items.Count - Columns].CornerRadius = new CornerRadius(0, 0, radius, 0);
								}
								items[items.Count - Columns].IsBottomSeparatorVisible = Device.RuntimePlatform == "Android";
								for (int i = items.Count; i > -1; i--)
								{
									if (i < items.Count - 1)
									{
										if (i % Columns == 0)
										{
											break;
										}
									}
									items[i - 1].IsBottomSeparatorVisible = Device.RuntimePlatform == "Android";
								}
							}
							else
							{
								var collection = new List<MenuItem>();
								for (int i = items.Count; i > -1; i--)
								{
									if (i % Columns == 0)
									{
										break;
									}
									items[i - 1].IsBottomSeparatorVisible = Device.RuntimePlatform == "Android";
									collection.Add(items[i - 1]);
								}
								if (collection.Count > 0)
								{
									if (!Device.RuntimePlatform.Equals("Android"))
									{
										collection.Last().CornerRadius = new CornerRadius(0, 0, radius, 0);
									}
								}
							}
						}
						else
						{
							if (!Device.RuntimePlatform.Equals("Android"))
							{
								items[0].CornerRadius = new CornerRadius(radius, 0, radius, 0);
							}
							items[0].IsBottomSeparatorVisible = Device.RuntimePlatform == "Android";
							if (items.Count == Columns)
							{
								if (!Device.RuntimePlatform.Equals("Android"))
								{
									items[items.Count - 1].CornerRadius = new CornerRadius(0, radius, 0, radius);
								}
								items[items.Count - 1].IsBottomSeparatorVisible = Device.RuntimePlatform == "Android";
							}
						}
					}
				}
			}
			// Runs after every layout: the final displayed entry gets an 8-unit bottom margin for
			// space below the list, and is skipped if it is not a MenuItem.
			if (DataSource?.DisplayItems?.Count > 0)
			{
				if (DataSource.DisplayItems[DataSource.DisplayItems.Count - 1] is MenuItem lastItem)
				{
					lastItem.ItemMargin = new Thickness(0, 0, 0, 8);
				}
			}
		}

		/// <summary>
		/// Customs the selection changed.
		/// </summary>
		/// <param name="item">Item.</param>
		/// <param name="removedItem">Removed item.</param>
		public void CustomSelectionChanged(object item, object removedItem)
		{
			// Type 정보가 없거나 일치하지 않을 경우에는 무시
			if (Type == typeof(MenuItem))
			{
				// Falls back to removedItem when item is null.
				var selection = (item ?? removedItem) as MenuItem;
				// 비우기 항목이거나, 잘못된 항목일 경우 선택되지 않도록 처리
				if ((selection?.IsEmpty ?? false) || (selection?.IsHeader ?? false))
				{
					// 이전 항목으로 선택되도록 처리
					if (removedItem is MenuItem previous && !previous.IsEmpty && !previous.IsHeader)
					{
						// Empty and header rows cannot stay selected, so the previous item is
						// restored if it was a real row; otherwise the selection is left
						// unchanged.
						SelectedItem = previous;
					}
				}
				else
				{
					// 태블릿이고 Popup 항목이 아닐 경우, 배경색을 표시되도록 처리
					if (selection != null && Device.Idiom == TargetIdiom.Tablet)
					{
						// A lasting highlight applies only on a tablet outside narrow split view
						// and only to non-popup items; every other case falls through to the timed
						// flash in Select.
						if (!App.IsSplitView || App.IsWideSplitView)
						{
							if (!selection.IsPopup)
							{
								foreach (var menu in DataSource.Items)
								{
									if (menu is MenuItem item1 && item1.IsInteractive && item1.IsEnabled)
									{
										if (ReferenceEquals(item1, selection))
										{
											item1.BackgroundColor = Utils.SelectionColor;
										}
										else
										{
											// Other rows are reset only when the new selection is
											// interactive and enabled, so picking an inactive row
											// leaves the current highlight in place.
											if (selection.IsInteractive && selection.IsEnabled)
											{
												if (!item1.HasCustomColor)
												{
													item1.BackgroundColor = (Color)Application.Current.Resources["listViewItemBackgroundColor"];
												}
												else
												{
													item1.BackgroundColor = item1.CustomBackgroundColor;
												}
											}
										}
									}
								}
								// 대화상자 표시 중 대화상자가 아닌 다른 메뉴를 누를 경우
								if (!selection.IsInteractive || !selection.IsEnabled)
								{
									// Picking an inactive or disabled row hands the selection back
									// to the previous row if that one is active.
									if (removedItem is MenuItem previous && previous.IsInteractive && previous.IsEnabled)
									{
										SelectedItem = previous;
									}
								}
								// 대화상자를 표시 중 일 경우에는 처리하지 않음
								if (!selection.IsInteractive || !selection.IsEnabled)
								{
									return;
								}
								// Stores the current SelectedItem as the row that Select returns
								// to after a popup flash.
								oldSelection = SelectedItem;
								return;
							}
						}
					}
					// Select is async void, so this method returns before the selection color is
					// restored.
					Select(selection);
				}
			}
		}

		/// <summary>
		/// Customs the item tapped.
		/// </summary>
		/// <param name="item">Item.</param>
		public void CustomItemTapped(object item)
		{
			// Type 정보가 없거나 일치하지 않을 경우에는 무시
			if (Type == typeof(MenuItem))
			{
				// 선택된 항목을 처리될 수 있도록 형식화
				if (!(item is IMenuItem mi))
				{
					// Non-menu taps are ignored.
					return;
				}
				// 비우기 항목이거나, 잘못된 항목일 경우 무시
				if (mi.IsEmpty || mi.IsHeader)
				{
					return;
				}
				// 선택되었다면 1초 동안 배경색이 표시되도록 처리
				if (mi.IsInteractive && mi.IsEnabled)
				{
					// 태블릿이고 Popup 항목이 아닐 경우, 배경색을 표시되도록 처리, 1초가 지나면 이전 배경색으로 변경
					if (Device.Idiom == TargetIdiom.Tablet)
					{
						if (!App.IsSplitView || App.IsWideSplitView)
						{
							if (!mi.IsPopup)
							{
								foreach (var menu in DataSource.Items)
								{
									if (menu is MenuItem item1 && item1.IsInteractive && item1.IsEnabled)
									{
										// Highlights both the current SelectedItem, matched by
										// reference, and the tapped item, matched by Equals, and
										// resets every other active row.
										if (ReferenceEquals(item1, SelectedItem) || Equals(item1, mi))
										{
											item1.BackgroundColor = Utils.SelectionColor;
										}
										else
										{
											if (!item1.HasCustomColor)
											{
												item1.BackgroundColor = (Color)Application.Current.Resources["listViewItemBackgroundColor"];
											}
											else
											{
												item1.BackgroundColor = item1.CustomBackgroundColor;
											}
										}
									}
								}
								// 대화상자를 표시 중 일 경우에는 처리하지 않음
								if (!mi.IsInteractive || !mi.IsEnabled)
								{
									return;
								}
								// The tapped item itself becomes oldSelection, unlike
								// CustomSelectionChanged, which stores SelectedItem.
								oldSelection = mi;
								return;
							}
						}
					}
					// Async void call that returns at once; the color reset happens after the
					// delay.
					TappedAnimation(mi);
				}
			}
		}

		/// <summary>
		/// Notifies the property changed.
		/// </summary>
		/// <param name="info">Info.</param>
		private void NotifyPropertyChanged(string info)
		{
			// Raises the redeclared event, not the base view's one.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
		}

		/// <summary>
		/// Tapped the animation.
		/// </summary>
		/// <param name="selection">Selection.</param>
		private async void Select(MenuItem selection)
		{
			// For a popup on a tablet outside narrow split view, every active row except
			// oldSelection is reset, and oldSelection is made Transparent for the length of the
			// flash.
			if (Device.Idiom == TargetIdiom.Tablet)
			{
				if (!App.IsSplitView || App.IsWideSplitView)
				{
					if (selection.IsPopup)
					{
						foreach (var menu in DataSource.Items)
						{
							if (menu is MenuItem item1 && item1.IsInteractive && item1.IsEnabled)
							{
								if (!ReferenceEquals(item1, oldSelection))
								{
									if (!item1.HasCustomColor)
									{
										item1.BackgroundColor = (Color)Application.Current.Resources["listViewItemBackgroundColor"];
									}
									else
									{
										item1.BackgroundColor = item1.CustomBackgroundColor;
									}
								}
								else
								{
									item1.BackgroundColor = Color.Transparent;
								}
							}
						}
					}
				}
			}
			if (selection.IsInteractive && selection.IsEnabled)
			{
				selection.BackgroundColor = Utils.SelectionColor;
			}
			// Waits delay (1000 ms) without blocking. The idiom and split-view flags are read
			// again afterwards, so they can differ from before the wait.
			await Task.Delay(delay);
			// Restores the row's own color: its custom background if it has one, otherwise the
			// list item resource color.
			if (!selection.HasCustomColor)
			{
				selection.BackgroundColor = (Color)Application.Current.Resources["listViewItemBackgroundColor"];
			}
			else
			{
				selection.BackgroundColor = selection.CustomBackgroundColor;
			}
			if (Device.Idiom == TargetIdiom.Tablet)
			{
				if (!App.IsSplitView || App.IsWideSplitView)
				{
					// Moves SelectedItem from the popup back to the row with the lasting
					// highlight.
					if (selection.IsPopup && oldSelection != null && Device.Idiom == TargetIdiom.Tablet)
					{
						SelectedItem = oldSelection;
					}
				}
			}
		}

		/// <summary>
		/// Changes the background color.
		/// </summary>
		/// <param name="mi">Mi.</param>
		private async void TappedAnimation(IMenuItem mi)
		{
			// Same as in Select, except the tapped item, matched by Equals, is the row made
			// Transparent before it receives the selection color.
			if (Device.Idiom == TargetIdiom.Tablet)
			{
				if (!App.IsSplitView || App.IsWideSplitView)
				{
					if (mi.IsPopup)
					{
						foreach (var menu in DataSource.Items)
						{
							if (menu is MenuItem item1 && item1.IsInteractive && item1.IsEnabled)
							{
								if (!Equals(item1, mi))
								{
									if (!item1.HasCustomColor)
									{
										item1.BackgroundColor = (Color)Application.Current.Resources["listViewItemBackgroundColor"];
									}
									else
									{
										item1.BackgroundColor = item1.CustomBackgroundColor;
									}
								}
								else
								{
									item1.BackgroundColor = Color.Transparent;
								}
							}
						}
					}
				}
			}
			if (mi.IsInteractive && mi.IsEnabled)
			{
				mi.BackgroundColor = Utils.SelectionColor;
			}
			// One-second flash, then the color and, for a popup, the selection are restored as in
			// Select.
			await Task.Delay(delay);
			if (!mi.HasCustomColor)
			{
				mi.BackgroundColor = (Color)Application.Current.Resources["listViewItemBackgroundColor"];
			}
			else
			{
				mi.BackgroundColor = mi.CustomBackgroundColor;
			}
			if (Device.Idiom == TargetIdiom.Tablet)
			{
				if (!App.IsSplitView || App.IsWideSplitView)
				{
					if (mi.IsPopup && oldSelection != null && Device.Idiom == TargetIdiom.Tablet)
					{
						SelectedItem = oldSelection;
					}
				}
			}
		}
	}
}
