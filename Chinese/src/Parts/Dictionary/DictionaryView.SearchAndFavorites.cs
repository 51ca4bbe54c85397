/*
 * Drives the dictionary tab's search and its history and favourite lists. Each text change picks a
 * search mode (0 for Chinese characters, 1 for pinyin, 2 for translation) from what was typed,
 * switches the keyboard to match and saves it in App.Settings. It then starts Search under a fresh
 * id held in currentSearchUuid, so a newer search makes older runs stop and leave the lists alone.
 * Search queries App.ADO on a worker thread and fills the current list view, badges, counts and
 * tablet selection. Swipe handlers on the rows delete drawn characters from the character history,
 * toggle favourites or open a list picker, and UpdateFavorites pushes a favourite change into
 * every list held here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Chinese.Classes;
using Syncfusion.ListView.XForms;
using Syncfusion.ListView.XForms.Control.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Chinese.Parts.Classes;
using Chinese.Parts.CharacterDrawing.Views;
using Chinese.Parts.CharacterDrawing;
using Microsoft.AppCenter.Analytics;
using Syncfusion.Data.Extensions;
using SearchLanguage = Chinese.Classes.ADO.SearchLanguage;

namespace Chinese.Parts.Dictionary
{
	public partial class DictionaryView : CustomContentView
	{
		/// <summary>
		/// Mode changes go through ChangeKeyboardLanguage on iOS and TabViewAndroidKeyboard on
		/// Android, and SelectedSearch always gets the same index, so the keyboard and the saved
		/// mode stay in step.
		/// </summary>
		private async void Handle_TextChanged (object sender, TextChangedEventArgs e)
		{
			// A focused bar, or typing while the history or favourites tab is open, moves to tab 1
			// so the results show in the search tab.
			if (searchBar.IsFocused || TabView.SelectedIndex > 1)
			{
				TabView.SelectedIndex = 1;
			}
			try
			{
				// Text that is empty or only whitespace falls to the else branch and resets mode
				// 0.
				if (!string.IsNullOrEmpty (searchBar?.Text?.Trim ()))
				{
					// A single CJK ideograph anywhere in the text is enough: "ni你" selects mode 0.
					var match = Regex.Match (searchBar.Text, @"\p{IsCJKUnifiedIdeographs}");
					if (match.Success)
					{
						if(Device.RuntimePlatform == "iOS")
						{
							searchBar.ChangeKeyboardLanguage.Invoke(0);
						}
						else
						{
							TabViewAndroidKeyboard.SelectedIndex = 0;
						}
						App.Settings.SelectedSearch = 0;
					}
					else
					{
                        // Tone digits 1 to 5, or any character of Utils.PinyinLetter, select
                        // pinyin without the regex: "ni3" gives mode 1.
                        var digitsArray = new char[] {'1', '2', '3', '4', '5' };
                        var letterArray = Utils.PinyinLetter.ToCharArray();
                        if (searchBar.Text.IndexOfAny(digitsArray) != -1 || searchBar.Text.IndexOfAny(letterArray) != -1)
                        {
                            if (Device.RuntimePlatform == "iOS")
                            {
                                searchBar.ChangeKeyboardLanguage.Invoke(1);
                            }
                            else
                            {
                                TabViewAndroidKeyboard.SelectedIndex = 1;
                            }
                            App.Settings.SelectedSearch = 1;
                        }
                        else
                        {
                            // The whole text must be pinyin syllables (spaces allowed): "nihao"
                            // matches, while "hello" does not and is searched as a translation.
                            var match2 = Regex.Match(searchBar.Text, @"^(?:([mM]iu|[pmPM]ou|[bpmBPM](o|e(i|ng?)?|a(ng?|i|o)?|i(e|ng?|a[no])?|u))|" +
                                @"([fF](ou?|[ae](ng?|i)?|u))|" +
                                @"([dD](e(i|ng?)|i(a[on]?|u))|" +
                                @"[dtDT](a(i|ng?|o)?|e(i|ng)?|i(a[on]?|e|ng|u)?|o(ng?|u)|u(o|i|an?|n)?))|" +
                                @"([nN]eng?|[lnLN](a(i|ng?|o)?|e(i|ng)?|i(ang|a[on]?|e|ng?|u)?|o(ng?|u)|u(o|i|an?|n)?|ve?))|" +
                                @"([ghkGHK](a(i|ng?|o)?|e(i|ng?)?|o(u|ng)|u(a(i|ng?)?|i|n|o)?))|" +
                                @"([zZ]h?ei|[czCZ]h?(e(ng?)?|o(ng?|u)?|ao|u?a(i|ng?)?|u?(o|i|n)?))|" +
                                @"([sS]ong|[sS]hua(i|ng?)?|[sS]hei|[sS][h]?(a(i|ng?|o)?|en?g?|ou|u(a?n|o|i)?|i))|" +
                                @"([rR]([ae]ng?|i|e|ao|ou|ong|u[oin]|ua?n?))|" +
                                @"([jqxJQX](i(a(o|ng?)?|[eu]|ong|ng?)?|u(e|a?n)?))|" +
                                @"(([aA](i|o|ng?)?|[oO]u?|[eE](i|ng?|r)?))|" +
                                @"([wW](a(i|ng?)?|o|e(i|ng?)?|u))|" + 
                                @"[yY](a(o|ng?)?|e|in?g?|o(u|ng)?|u(e|a?n)?)|\s)+$");
                            if (match2.Success)
                            {
                                // Once mode 2 is set, text that also reads as pinyin keeps mode 2.
                                // The English "an" matches the a(i|o|ng?) branch but is still
                                // searched as a translation.
                                if (App.Settings.SelectedSearch != 2)
                                {
                                    if (Device.RuntimePlatform == "iOS")
                                    {
                                        searchBar.ChangeKeyboardLanguage.Invoke(1);
                                    }
                                    else
                                    {
                                        TabViewAndroidKeyboard.SelectedIndex = 1;
                                    }
                                    App.Settings.SelectedSearch = 1;
                                }
                            }
                            else
                            {
                                if (Device.RuntimePlatform == "iOS")
                                {
                                    searchBar.ChangeKeyboardLanguage.Invoke(2);
                                }
                                else
                                {
                                    TabViewAndroidKeyboard.SelectedIndex = 2;
                                }
                                App.Settings.SelectedSearch = 2;
                            }
                        }
					}
				}
				else
				{
					if (Device.RuntimePlatform == "iOS")
					{
						searchBar.ChangeKeyboardLanguage.Invoke(0);
					}
					else
					{
						TabViewAndroidKeyboard.SelectedIndex = 0;
					}
					App.Settings.SelectedSearch = 0;
				}
				// The mode is saved before searching. Any exception in the branches above is only
				// logged, and the search below still runs.
				await App.Settings.Save ();
			}
			catch(Exception e2)
			{
				Console.WriteLine("------------------------" + e2.ToString());
			}
			// Modes 0 and 1 always search. Mode 2 needs more than one character unless tab 0 is
			// open, so a single typed letter runs no translation search. Null text gives a null
			// length, which fails the test.
			if (App.Settings.SelectedSearch < 2 || searchBar.Text?.Length > 1 || TabView.SelectedIndex == 0)
			{
				// Search returns early or drops its results when this id has changed, so only the
				// newest keystroke updates the lists.
				currentSearchUuid = Guid.NewGuid ().ToString ();
				// On tab 0 select is false, so Search neither auto-selects the first row nor hides
				// the result indicator.
				await Search (searchBar.Text ?? "", currentSearchUuid, false, TabView.SelectedIndex != 0);
			}
		}

		void Handle_Unfocused (object sender, FocusEventArgs e)
		{
			// The cancel button is hidden only when nothing was typed, and on the main thread
			// because the handler may be raised elsewhere.
			if (string.IsNullOrEmpty (searchBar.Text))
			{
				Device.BeginInvokeOnMainThread (() =>
				{
					searchBar.HideCancelButton?.Invoke ();
				});
			}
		}

		void Handle_Focused (object sender, FocusEventArgs e)
		{
			// On iOS the tab switch happens in Handle_TextChanged instead, and only while the bar
			// is focused.
			if (Device.RuntimePlatform == "Android")
			{
				TabView.SelectedIndex = 1;
			}
		}

		/// <summary>
		/// Reruns the search for the current text under a new id. Blank text searches "" with the
		/// default select of true.
		/// </summary>
		public async Task UpdateSearch()
		{
			if (string.IsNullOrEmpty (searchBar.Text?.Trim ()))
			{
				currentSearchUuid = Guid.NewGuid ().ToString ();
				await Search ("", currentSearchUuid);
			}
			else
			{
				currentSearchUuid = Guid.NewGuid ().ToString ();
				await Search (searchBar.Text ?? "", currentSearchUuid, false, TabView.SelectedIndex != 0);
			}
		}

		/// <summary>
		/// Search runs in passes. It gets rows from App.ADO.GetEntries, drops them if a newer id
		/// appeared, retries once in each mode when nothing was found, then styles rows, sets
		/// grouping and badges, binds currentView and, on tablets, selects the first row. each is
		/// passed to GetEntries. select decides tablet auto-selection and the empty-result message.
		/// </summary>
		async Task Search(string search, string uuid, bool each = false, bool select = true)
		{
			// A search overtaken before it started does nothing, not even resetting the busy
			// state.
			if (uuid != currentSearchUuid)
			{
				return;
			}
			var list = new List<DictionaryEntry>();
			SearchLanguage sl = SearchLanguage.None;
			bool ok = false;
			// On history and favourites, the busy state shows only if the query is still running
			// after one second (ok is false), the id is unchanged and the home page is still on
			// this tab. Fast queries never flash it.
			if (TabView.SelectedIndex > 1)
			{
				Utils.Forget(Task.Run (async () =>
				{
					await Task.Delay (1000).ConfigureAwait (false);
					if ((currentSearchUuid == null || currentSearchUuid == uuid) && !ok)
					{
						if (HomePage.Instance.Index == TabIndex)
						{
							Device.BeginInvokeOnMainThread(SetListViewBusy);
						}
					}

				}));
			}
			bool returnOk = false;
			// Segment 0 also chooses SIMPLIFIED over TRADITIONAL elsewhere in this class.
			bool merge = ParentContentPage.SelectedSegment == 0;
			// Tab 2 lists the history and tab 3 the favourites
			DictionaryListType dictionaryListType = TabView.SelectedIndex == 2 ? DictionaryListType.History : TabView.SelectedIndex == 3 ? DictionaryListType.Favorites : DictionaryListType.None;
			// The history or favourites ordering is set before the query reads those lists.
			SortHistoryAndFavorites (dictionaryListType);
			await Task.Run (() =>
			{
				// sl comes back as the language GetEntries detected. It stays None when no
				// language was recognised.
				var result = App.ADO.GetEntries (search, out sl, each, merge, dictionaryListType);
				if (result != null)
				{
					if (result.Count > 0)
					{
						foreach (var row in result)
						{
							// Checked per row so a long result list stops as soon as a newer
							// search begins. returnOk tells the code after the Task.Run to discard
							// the partial list.
							if (currentSearchUuid != null && currentSearchUuid != uuid)
							{
								returnOk = true;
								break;
							}
							// Rows whose SIMPLIFIED is null, or normalises to null, are skipped.
							if (row?.SIMPLIFIED?.NormalizeStudyId () == null)
							{
								continue;
							}
							list.Add (row);
						}
					}
				}
			});
			// Stale results are dropped, but the list is re-enabled and the indicator hidden so
			// the view is not left busy.
			if ((currentSearchUuid != null && currentSearchUuid != uuid) || returnOk)
			{
				SetListViewReady();
				return;
			}
			// The retry with each set to true happens at most once, since the second call skips
			// this branch. It only runs on tabs 0 and 1 when no language was detected and nothing
			// was found. The retry uses the default select of true.
			if ((TabView.SelectedIndex == 0 || TabView.SelectedIndex == 1) && sl == SearchLanguage.None && list.Count == 0 && !each)
			{
				await Search (search, uuid, true);
				return;
			}
			if (currentSearchUuid != null && currentSearchUuid != uuid)
			{
				SetListViewReady();
				return; 
			}
			// Padding follows STUDY_ID length outside history: 1 or 2 characters give
			// Thickness(10, 12), 3 give (10, 8), longer ones give 10 all round. Only tabs 0 and 1
			// make rows selectable. Favourites rows keep their own style.
			if (TabView.SelectedIndex < 3)
			{
				list.ForEach (x =>
				{
					if (TabView.SelectedIndex != 2 && x.STUDY_ID != null)
					{
						if (x.STUDY_ID.Length == 1 || x.STUDY_ID.Length == 2)
						{
							x.STYLE = new Thickness (10, 12);
						}
						else if (x.STUDY_ID.Length == 3)
						{
							x.STYLE = new Thickness (10, 8);
						}
						else
						{
							x.STYLE = new Thickness (10);
						}
					}
					else
					{
						x.STYLE = new Thickness (10);
					}
					x.SELECTABLE = TabView.SelectedIndex < 2; 
				});
			}
			// Setting ok stops the delayed busy indicator above if it has not fired yet.
			ok = true;
			if (!string.IsNullOrEmpty (search))
			{
				// Rows are grouped by GroupName only on a first pass that found pinyin or no
				// language. The descriptor is added only if none exists, so repeated searches
				// never stack groups.
				if ((sl == SearchLanguage.None || sl == SearchLanguage.Pinyin) && !each)
				{
					if (listViewDictionary.DataSource.GroupDescriptors.Count == 0)
					{
						listViewDictionary.DataSource.GroupDescriptors.Add (new Syncfusion.DataSource.GroupDescriptor ("GroupName"));
					}
				}
				else
				{
					listViewDictionary.DataSource.GroupDescriptors.Clear ();
				}
				listViewDictionary.BackgroundColor = (Color)Application.Current.Resources["backgroundColor"];
				if (TabView.SelectedIndex == 1)
				{
					Separator2.IsVisible = false;
				}
				// Only the badge of tab 1 shows the result count. Index 3 keeps its previous
				// badge, when the old list had one.
				HomePage.Instance.Badges = new List<string> { null, list.Count.ToString (), null, HomePage.Instance?.Badges?.Count > 3 ? HomePage.Instance.Badges [3] : null }; 
				// Action is invoked after each Badges assignment.
				HomePage.Instance.Action?.Invoke ();
			}
			else
			{
				// An empty search clears the tab 1 result badge and keeps index 3 the same way as
				// above.
				HomePage.Instance.Badges = new List<string> { null, null, null, HomePage.Instance?.Badges?.Count > 3 ? HomePage.Instance.Badges [3] : null };
				HomePage.Instance.Action?.Invoke ();
				// The history keeps its grouping; the other lists are shown flat.
				if (dictionaryListType != DictionaryListType.History)
				{
					currentListView.DataSource.GroupDescriptors.Clear ();
				}
				currentListView.BackgroundColor = Utils.BackgroundTintColor;
				Separator2.IsVisible = false;
			}
			SetListViewReady ();
			// currentList is a copy and currentView a new collection, so the list view never
			// shares a list with a running query.
			currentList = new List<DictionaryEntry> (list);
			currentView = new ObservableCollection<DictionaryEntry> (currentList);
			currentLabelCount.Text = currentView.Count.ToString ();
			// On Android the count frame is revealed only for the dictionary count label.
			if (Device.RuntimePlatform == "Android" && currentLabelCount == LabelDictionaryCount)
			{
				FrameDictionaryCount.IsVisible = true;
			}
			currentListView.ItemsSource = currentView;
			// When nothing was found, or select is false, tab 0 shows the "no words found" text
			// and the keyboard switch label. Tabs above 1 hide the indicator. Tab 1 hides both
			// labels but leaves the indicator visible.
			Device.BeginInvokeOnMainThread (() =>
			{
				if (currentView.Count == 0 || select == false)
				{
					currentActivityIndicatorResult.IsVisible = true;
					if (TabView.SelectedIndex == 0)
					{
						LabelKeyboardSwitch.IsVisible = true;
						LabelActivityIndicatorResultText.Text = Localization.Language [App.Language].NoWordsFound + "...";
						LabelActivityIndicatorResultText.IsVisible = true;
					}
					else if (TabView.SelectedIndex > 1)
					{
						currentActivityIndicatorResult.IsVisible = false;
					}
					else
					{
						LabelKeyboardSwitch.IsVisible = false;
						LabelActivityIndicatorResultText.IsVisible = false;
					}
				}
				else
				{
					currentActivityIndicatorResult.IsVisible = false;
				}
			});
			// On tablets the first displayed row is opened in the details pane. On tab 0 this
			// happens only until FirstSelectionDone is set, so later typing there does not keep
			// replacing the details.
			if (Utils.IsTablet () && HomePage.Instance.Index == TabIndex && currentView.Count > 0 & select)
			{
				if (TabView.SelectedIndex != 0 || !FirstSelectionDone)
				{
					handleKeyboard = false;
					var wordDetails = currentListView.DataSource.DisplayItems[0] as DictionaryEntry;
					if (wordDetails != null)
					{
						wordDetails.BackgroundColor = Utils.SelectionColor;
						currentListView.SelectedItem = wordDetails;
						currentListView.CustomItemTapped(wordDetails);
						await SetListViewEntry (false);
						FirstSelectionDone = true;
					}
				}
			}
			// LastSearch is saved only for searches that reached this point, not for overtaken
			// ones.
			App.Settings.LastSearch = search;
			await App.Settings.Save ();
			// Scroll-dependent state is refreshed from the current offset and the tab grid
			// re-enabled after the new items are bound.
			HandleScroll (currentListView, currentListView.GetScrollView ().ScrollY);
			GridTabView.IsEnabled = true;
			Device.BeginInvokeOnMainThread (UpdateProgress);
		}

		/// <summary>
		/// Ends the busy state that SetListViewBusy or an overtaken search left on the current
		/// list.
		/// </summary>
		void SetListViewReady()
		{
			currentActivityIndicator.IsVisible = false;
			currentListView.IsEnabled = true; 
		}

		void Handle_ScrollStateChanged (object sender, Syncfusion.ListView.XForms.ScrollStateChangedEventArgs e)
		{
				// A user drag takes focus from the search bar, which closes the keyboard while
				// scrolling results.
				if (e.ScrollState == Syncfusion.ListView.XForms.ScrollState.Dragging && e.ScrollState != Syncfusion.ListView.XForms.ScrollState.Programmatic)
				{
					searchBar.Unfocus ();
				}
		}

		void SetReady()
		{
			GridCanvas.IsEnabled = true;
			GridWriting.IsEnabled = true;
			GridCharacter.IsVisible = true;
			GridHistory.IsVisible = true;
			GridFavorites.IsVisible = true;
		}

		/// <summary>
		/// Each char of LastCharacters becomes one row, so "你好" gives two rows in that order. A
		/// null setting leaves the list as it was.
		/// </summary>
		void UpdateCharacterHistory()
		{
			if (App.Settings.LastCharacters != null)
			{
				var list = new List<CharacterStrokes> ();
				foreach (var t in App.Settings.LastCharacters)
				{
					list.Add (new CharacterStrokes () {CHARACTER = t.ToString ()});
				}
				listViewCharacters.ItemsSource = new ObservableCollection<CharacterStrokes> (list);
				LabelCharactersCount.Text = ""; 
				if (!writingLayoutUpdated)
				{
					writingLayoutUpdated = true;
				}
			}
		}

        public void HighlightSelection()
        {
            if (Utils.IsTablet())
            {
				// Only on tablets, and only when the selected item is a MenuItem, is the row
				// recoloured and re-tapped to show its details.
				var wordDetails = listViewDictionary.SelectedItem as MenuItem;
                if (wordDetails != null)
                {
                    wordDetails.BackgroundColor = Utils.SelectionColor;
					listViewDictionary.CustomItemTapped(wordDetails);
                }
            }
        }

		/// <summary>
		/// Tapping a character candidate adds its first character to the search text in character
		/// mode. Free subscriptions get the subscription message instead, and the drawing is
		/// cleared.
		/// </summary>
		async void ListViewCharacters_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
		{
			var item = e.ItemData as CharacterStrokes;
			if (item != null)
			{
				if (item.CHARACTER?.Length > 0)
				{
					if (App.Settings.Subscription != Subscriptions.Free)
					{
						var cc = item.CHARACTER [0];
						if (!string.IsNullOrEmpty (cc.ToString ().Trim ()))
						{
							// With a drawing on the canvas the character moves to the front of
							// LastCharacters without duplicates: tapping 你 with "好你" gives "你好".
							if (completePaths?.Count > 0) // char from drawing
							{
								App.Settings.LastCharacters = App.Settings.LastCharacters?.Replace (cc.ToString (), "") ?? "";
								App.Settings.LastCharacters = cc + App.Settings.LastCharacters;
								await App.Settings.Save ();
							}
							searchBar.SetSelectedLanguage.Invoke (0);
							searchBar.Text += cc;
							// handleHistory is false only while ButtonClearHandle_Clicked runs and
							// is set back to true right after.
							handleHistory = false;
							ButtonClearHandle_Clicked (ButtonClear, null);
							handleHistory = true;
							Analytics.TrackEvent (Localization.Language [Languages.French].Dictionary + " : Recherche par tracé");
						}
					}
					else
					{
						App.SubscriptionManager.ShowMessage(true);
						inProgressPaths.Clear ();
						inProgressMedians.Clear ();
						completePaths.Clear ();
						canvasFingerView.InvalidateSurface ();
					}
				}
			}
		}

		/// <summary>
		/// characterSwipeIndex must be set by the swipe start first. After removing the row,
		/// LastCharacters is rebuilt from the remaining rows so the setting matches the list.
		/// </summary>
		async Task DeleteCharacter()
		{
			int index = characterSwipeIndex;
			if (((ObservableCollection<CharacterStrokes>)listViewCharacters.ItemsSource).Count > index)
			{
				((ObservableCollection<CharacterStrokes>)listViewCharacters.ItemsSource).RemoveAt (index);
				App.Settings.LastCharacters = string.Join ("", ((ObservableCollection<CharacterStrokes>)listViewCharacters.ItemsSource).Select (x => x.CHARACTER));
				await App.Settings.Save ();
			}
		}

		void ListViewCharacters_OnSwipeStarted(object sender, Syncfusion.ListView.XForms.SwipeStartedEventArgs e)
		{
			characterSwipeIndex = e.ItemIndex;
		}

		async void ListViewCharacters_OnSwipeEnded (object sender, Syncfusion.ListView.XForms.SwipeEndedEventArgs e)
		{
			try
			{
				// Swipes of 50 or less only spring back. The index is reset to -1 and the swipe
				// cleared either way. Exceptions are swallowed.
				if (e.SwipeOffset > 50)
				{
					await DeleteCharacter();
				}
				characterSwipeIndex = -1;
				e.SwipeOffset = 0;
				listViewCharacters.ResetSwipe (false);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Lets every row in the search, history and favourites collections refresh its own
		/// progress. Null or empty collections are skipped.
		/// </summary>
		public void UpdateProgress()
		{
			if (entriesView?.Count > 0)
			{
				foreach (var element in entriesView)
				{
					element.UpdateProgress();
				}
			}

			if (historiesView?.Count > 0)
			{
				foreach (var element in historiesView)
				{
					element.UpdateProgress();
				}
			}

			if (favoritesView?.Count > 0)
			{
				foreach (var element in favoritesView)
				{
					element.UpdateProgress();
				}
			}
		}

		void ListViewDictionary_OnSwipeStarted(object sender, Syncfusion.ListView.XForms.SwipeStartedEventArgs e)
		{
			try
			{
				// Only DictionaryEntry rows can be swiped. Any other item has its swipe cancelled
				// at once.
				if (!(e.ItemData is DictionaryEntry))
				{
					currentListView.ResetSwipe (false);
					e.Cancel = true;
				}
			}
			catch
			{
			}
		}

		async void ListViewDictionary_OnSwipeEnded (object sender, Syncfusion.ListView.XForms.SwipeEndedEventArgs e)
		{
			try
			{
				// At 100 or more the row is reset first. A right swipe toggles the favourite and a
				// left swipe opens the list picker.
				if (e.SwipeOffset >= 100)
				{
					e.SwipeOffset = 0;
					currentListView.ResetSwipe (false);

					var dictionaryEntry = e.ItemData as DictionaryEntry;
					if(dictionaryEntry != null)
					{
						if (e.SwipeDirection == Syncfusion.ListView.XForms.SwipeDirection.Right)
						{
							await ShowDrawingListSelectionView (dictionaryEntry, true);
						}
						else
						{
							await ShowDrawingListSelectionView (dictionaryEntry, false);
						}
					}
				}
			}
			catch
			{
			}
		}

		void Swipe_BindingContextChanged(object sender, EventArgs e)
		{
			// On iOS the swipe frame takes the rounding of the bound item's side it slides under
			// (left corners for a left swipe, right corners otherwise) and the item's bottom
			// margin, so it lines up with the row.
			if (Device.RuntimePlatform == "iOS")
			{
				var frame = sender as CustomListViewItemFrame;
				if (frame != null)
				{
					var menuItem = frame.BindingContext as MenuItem;
					if (menuItem != null)
					{
						if (frame.Direction == Syncfusion.ListView.XForms.SwipeDirection.Left)
						{
							frame.CornerRadius = new CornerRadius (menuItem.CornerRadius.TopLeft, 0, menuItem.CornerRadius.BottomLeft, 0);
						}
						else
						{
							frame.CornerRadius = new CornerRadius (0, menuItem.CornerRadius.TopRight, 0, menuItem.CornerRadius.BottomRight);
						}
						frame.Margin = new Thickness (0, 0, 0, menuItem.ItemMargin.Bottom);
					}
				}
			}
		}

		/// <summary>
		/// The word comes from SIMPLIFIED or TRADITIONAL by segment. With favorite true the flag is
		/// flipped, stored, counted and pushed to the drawing lists, study list, this view and the
		/// details view. Otherwise a modal list-selection sheet opens for the word.
		/// </summary>
		async Task ShowDrawingListSelectionView(DictionaryEntry dictionaryEntry, bool favorite)
		{
			if(dictionaryEntry != null)
			{
				DrawingStudy drawingStudy = new DrawingStudy ()
				{
					WORD = ParentContentPage.SelectedSegment == 0 ? dictionaryEntry.SIMPLIFIED : dictionaryEntry.TRADITIONAL,
					FAVORITE = dictionaryEntry.FAVORITE
				};
				if (favorite)
				{
					Analytics.TrackEvent (Localization.Language [Languages.French].Dictionary + " : Favoris");
					dictionaryEntry.FAVORITE = !dictionaryEntry.FAVORITE;
					drawingStudy.FAVORITE = dictionaryEntry.FAVORITE;
					App.ADO.SetFavorite (drawingStudy);
					App.Settings.FavoriteElementsCount = App.ADO.GetFavoriteCount ();
					await App.Settings.Save ();
					if (HomePage.DrawView != null)
					{
						await HomePage.DrawView.UpdateCustomDrawingLists (false);
					}
					if (StudyListView.CurrentStudyListView?.DrawingList?.ListType == DrawingListType.Favorites)
					{
						StudyListView.CurrentStudyListView?.LoadWords (null);
					}
					else
					{
						StudyListView.CurrentStudyListView?.UpdateFavorites (drawingStudy);
					}
					// Unfavouriting on the favourites tab removes the row at once.
					if (!dictionaryEntry.FAVORITE && TabView.SelectedIndex == 3)
					{
						favoritesView.Remove (dictionaryEntry);
					}
					UpdateFavorites (drawingStudy.WORD, dictionaryEntry.FAVORITE);
					CurrentWordDetailsView?.UpdateAllFavorites (drawingStudy);
				}
				else
				{
					MainContentPage mainContentPage = new MainContentPage (true, AppTab.None)
					{
						SeparatorVisibility = SeparatorVisibility.None,
						Title = Localization.Language [App.Language].MyLists + " (" + drawingStudy.WORD + ")"
					};
					CustomNavigationPage listSelectionPage = new CustomNavigationPage (mainContentPage, false, true)
					{
						IsSmall = true,
						IsFormSheet = true,
						RemoveSeparator = true,
						IsModal = true
					};
					mainContentPage.Content = new DrawingListSelectionView (listSelectionPage, mainContentPage, drawingStudy);
					await Application.Current.MainPage.Navigation.PushModalAsync (listSelectionPage);
				}
			}
		}

		/// <summary>
		/// Rows are matched by the word of the current segment, so a change made in traditional
		/// mode only matches rows whose TRADITIONAL equals the word.
		/// </summary>
		public async void UpdateFavorites(string word, bool favorite)
		{
			if (entriesView != null)
			{
				foreach (var entry in entriesView)
				{
					var w = ParentContentPage.SelectedSegment == 0 ? entry.SIMPLIFIED : entry.TRADITIONAL;
					if (w == word)
					{
						entry.FAVORITE = favorite;
					}
				}
			}
			if (historiesView != null)
			{
				foreach (var entry in historiesView)
				{
					var w = ParentContentPage.SelectedSegment == 0 ? entry.SIMPLIFIED : entry.TRADITIONAL;
					if (w == word)
					{
						entry.FAVORITE = favorite;
					}
				}
			}
			// On the favourites tab a removal drops the row whose STUDY_ID equals the word. An
			// addition rebuilds the whole list with an empty search and select false, so nothing
			// is auto-selected.
			if (TabView.SelectedIndex == 3)
			{
				if (!favorite)
				{
					favoritesView.Remove (favorites.FirstOrDefault (x => x.STUDY_ID == word));
					listViewFavorites.UpdateView ();
				}
				else
				{
					currentSearchUuid = Guid.NewGuid ().ToString ();
					await Search ("", currentSearchUuid, false, false);
				}
			}
			await UpdateCounts ();
		}

		public async Task UpdateCounts ()
		{
			// Both counts are read from the database, not from the bound collections.
			var (histories, favs) = App.ADO.GetHistoryFavoriteCount ();
			LabelHistoryCount.Text = histories.ToString ();
			LabelFavoritesCount.Text = favs.ToString ();
			if (Device.RuntimePlatform == "Android")
			{
				FrameHistoryCount.IsVisible = true;
				FrameFavoriteCount.IsVisible = true;
			}
		}

		/// <summary>
		/// The details view is dropped and every row in the five lists gets the default background
		/// back, clearing any selection highlight.
		/// </summary>
		public void SplitViewChanged()
		{
			CurrentWordDetailsView = null;
			entriesView?.ForEach (x => x.BackgroundColor = (Color) Application.Current.Resources ["listViewItemBackgroundColor"]);
			favoritesView?.ForEach (x => x.BackgroundColor = (Color) Application.Current.Resources ["listViewItemBackgroundColor"]);
			historiesView?.ForEach (x => x.BackgroundColor = (Color) Application.Current.Resources ["listViewItemBackgroundColor"]);
			radicalsView?.ForEach (x => x.BackgroundColor = (Color) Application.Current.Resources ["listViewItemBackgroundColor"]);
			radicalCharactersView?.ForEach (x => x.BackgroundColor = (Color) Application.Current.Resources ["listViewItemBackgroundColor"]);
		}
	}
}
