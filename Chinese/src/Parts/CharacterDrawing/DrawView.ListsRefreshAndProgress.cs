/*
 * Keeps the writing tab's list panel in step with stored data: it decides which built-in lists are
 * shown and with what counts, recomputes the study progress percentages, hands a JSON summary to a
 * widget callback, drives which list the detail pane shows on tablets, and sets up the toolbar and
 * search bar. Two collections are involved: the field `lists`, a plain List of DrawingList, and
 * `listsView`, the ObservableCollection bound to listViewLists. LoadLists(selection) is the full
 * path: it loads the stored lists, binds a copy of them as `listsView`, refreshes the built-in
 * lists, then messages and progress, selects an item on tablets and finally refreshes the server
 * lists. UpdateAll runs LoadCurrentElements, UpdateCustomDrawingLists, UpdateMessages and
 * UpdateProgress in that order, with the header buttons disabled until it finishes.
 */
using Chinese.Controls;
using Chinese.Parts.Classes;
using Newtonsoft.Json.Linq;
using P42.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using static Chinese.Utils;
using Label = Xamarin.Forms.Label;
using Setter = Xamarin.Forms.Setter;
using Device = Xamarin.Forms.Device;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class DrawView : CustomContentView
    {
        /// <summary>
        /// Works in two modes. With loadingList true, the built-in lists are put at the front of
        /// the `lists` field, each chosen by the counts saved in App.Settings. With loadingList
        /// false, each built-in list is added to or removed from the bound `listsView`, based on
        /// fresh database counts. In both modes the displayed counts are then overwritten from
        /// App.Settings at the end.
        /// </summary>
        public async Task UpdateCustomDrawingLists(bool loadingList = false)
        {
            // Nothing is done until the stored lists have been loaded.
            if (lists is null)
                return;

            // Awaited before any counts are read, so the Today figures below reflect its result.
            await CheckTodayElements();

            // Collects the built-in lists that are not yet present, so they can be added in one
            // call rather than one insert per list.
            List<DrawingList> newElements = new List<DrawingList>();

            // Inside this branch the name `lists` is a local tuple returned by GetDrawingLists and
            // shadows the field; it holds the studies of each built-in category, not DrawingList
            // objects.
            if (!loadingList)
            {
                (List<DrawingStudy> All, List<DrawingStudy> Known, List<DrawingStudy> Difficult, List<DrawingStudy> Errors, List<DrawingStudy> Today, List<DrawingStudy> Favorites) lists = await GetDrawingLists(DrawingListType.None);

                // When currentElements is null the whole add/remove pass is skipped and only the
                // count update at the end runs.
                if (currentElements != null)
                {
                    // Today
                    if (lists.Today.Count > 0)
                    {
                        // The same rule is applied to each built-in list: with a non-zero count it
                        // is queued for adding if it is missing from the view; with zero it is
                        // removed from the view and its count is set to 0.
                        todayElements.ENTRY_COUNT = lists.Today.Count;
                        if (!listsView.Contains(todayElements))
                            newElements.Add(todayElements);
                    }
                    else
                    {
                        listsView.Remove(todayElements);
                        todayElements.ENTRY_COUNT = 0;
                    }

                    // Known
                    if (lists.Known.Count > 0)
                    {
                        knownElements.ENTRY_COUNT = lists.Known.Count;
                        if (!listsView.Contains(knownElements))
                            newElements.Add(knownElements);
                    }
                    else
                    {
                        listsView.Remove(knownElements);
                        knownElements.ENTRY_COUNT = 0;
                    }

					// Difficult
					if (lists.Difficult.Count > 0)
                    {
                        difficultElements.ENTRY_COUNT = lists.Difficult.Count;
                        if (!listsView.Contains(difficultElements))
                            newElements.Add(difficultElements);
                    }
                    else
                    {
                        listsView.Remove(difficultElements);
                        difficultElements.ENTRY_COUNT = 0;
                    }

					// Last Errors
					if (lists.Errors.Count > 0)
                    {
                        lastErrors.ENTRY_COUNT = lists.Errors.Count;
                        if (!listsView.Contains(lastErrors))
                            newElements.Add(lastErrors);
                    }
                    else
                    {
                        listsView.Remove(lastErrors);
                        lastErrors.ENTRY_COUNT = 0;
                    }

					// Favorites
					if (lists.Favorites.Count > 0)
                    {
                        favoriteElements.ENTRY_COUNT = lists.Favorites.Count;
                        // Favorites carry a second figure: how many of the favorite studies have
                        // ADDED set, alongside the total.
                        favoriteElements.ADDED_COUNT = lists.Favorites.Count(x => x.ADDED);
                        if (!listsView.Contains(favoriteElements))
                            newElements.Add(favoriteElements);
                    }
                    else
                    {
                        listsView.Remove(favoriteElements);
                        favoriteElements.ENTRY_COUNT = 0;
                    }

					// Update
					if (newElements.Count > 0)
                    {
                        // New lists are appended after the existing items. The ItemsSource is
                        // reassigned and the view refreshed only when at least one list was added;
                        // removals rely on the observable collection alone.
                        listsView.AddRange(newElements);
                        listViewLists.ItemsSource = listsView;
                        listViewLists.UpdateView();
                    }
                }
            }
            else if (lists?.Count > 0)
            {
                // Membership is checked against the `lists` field here, while removals go to
                // `listsView`, which may not exist yet on the first load; hence the
                // null-conditional calls below.
                if (!lists.Contains(allElements))
                    newElements.Add(allElements);

                if (!lists.Contains(currentElements))
                    newElements.Add(currentElements);

                // Each optional built-in list is included only when its saved count is above zero.
                // All and Current are always queued when missing.
                if (App.Settings.TodayElementsCount > 0)
                {
                    if (!lists.Contains(todayElements))
                        newElements.Add(todayElements);
                }
                else
                    listsView?.Remove(todayElements);

                if (App.Settings.KnownElementsCount > 0)
                {
                    if (!lists.Contains(knownElements))
                        newElements.Add(knownElements);
                }
                else
                    listsView?.Remove(knownElements);

                // The difficult list is governed by UnknownElementsCount.
                if (App.Settings.UnknownElementsCount > 0)
                {
                    if (!lists.Contains(difficultElements))
                        newElements.Add(difficultElements);
                }
                else
                    listsView?.Remove(difficultElements);

                if (App.Settings.ErrorElementsCount > 0)
                {
                    if (!lists.Contains(lastErrors))
                        newElements.Add(lastErrors);
                }
                else
                    listsView?.Remove(lastErrors);

                if (App.Settings.FavoriteElementsCount > 0)
                {
                    if (!lists.Contains(favoriteElements))
                        newElements.Add(favoriteElements);
                }
                else
                    listsView?.Remove(favoriteElements);

                // Inserting at index 0 keeps the queued order All, Current, Today, Known,
                // Difficult, Errors, Favorites ahead of the user's own lists.
                lists.InsertRange(0, newElements);
            }

            // Update list counts
            allElements.ENTRY_COUNT = App.Settings.AllElementsCount;
            // Unlike the other built-in lists, currentElements can be null here, so it is guarded.
            if (currentElements != null)
                currentElements.ENTRY_COUNT = App.ADO.CurrentElements.Count;
            knownElements.ENTRY_COUNT = App.Settings.KnownElementsCount;
            difficultElements.ENTRY_COUNT = App.Settings.UnknownElementsCount;
            lastErrors.ENTRY_COUNT = App.Settings.ErrorElementsCount;
            todayElements.ENTRY_COUNT = App.Settings.TodayElementsCount;

            // Favorites keep both their total and their added count in step with the settings.
            favoriteElements.ENTRY_COUNT = App.Settings.FavoriteElementsCount;
            favoriteElements.ADDED_COUNT = App.Settings.FavoriteElementsAddedCount;

            // The header's Today and Current shortcuts are shown only when those lists have
            // entries.
            listsHeaderData.TodayTapVisible = App.Settings.TodayElementsCount > 0;
            listsHeaderData.CurrentTapVisible = App.ADO.CurrentElements.Count > 0;

            // The final refresh runs on every path that gets past the null check, including the
            // loadingList path, which does not rebind the view.
            listViewLists.UpdateView();
        }

        /// <summary>
        /// The force flag is passed on as loadingList, so UpdateAll(true) re-inserts the built-in
        /// lists into `lists` instead of updating `listsView`.
        /// </summary>
        public async Task UpdateAll(bool force = false)
        {
            if (listsHeaderData != null)
            {
                if (lists is not null)
                {
                    // handleDrawingListToggled is held false only while each list's IsToggled is
                    // reset to match its STUDY flag, and is set back to true right after the loop.
                    handleDrawingListToggled = false;
                    foreach (DrawingList list in lists)
                        list.IsToggled = list.STUDY;
                    handleDrawingListToggled = true;
                }

                // All four header buttons stay disabled for the whole refresh sequence below.
                listsHeaderData.ButtonEnabled = false;
                listsHeaderData.Button2Enabled = false;
                listsHeaderData.Button3Enabled = false;
                listsHeaderData.Button4Enabled = false;
            }

            await LoadCurrentElements();
            // The order matters: the current elements are loaded before the list counts that use
            // them, and progress is computed last, from the lists marked for study.
            await UpdateCustomDrawingLists(force);
            await UpdateMessages();
            await UpdateProgress();

            if (listsHeaderData != null)
            {
                // The buttons are re-enabled only if at least one user list or the favorites list
                // is marked for study; otherwise they remain disabled.
                if (lists?.Exists(x => (x.ListType == DrawingListType.List || x.ListType == DrawingListType.Favorites) && x.STUDY) == true)
                {
                    listsHeaderData.ButtonEnabled = true;
                    listsHeaderData.Button2Enabled = true;
                    listsHeaderData.Button3Enabled = true;
                    listsHeaderData.Button4Enabled = true;
                }
            }
        }

        /// <summary>
        /// Reloads the whole panel; it does nothing until loadedOnce is set. The list view is
        /// dimmed to 0.8 opacity and disabled while loading, then restored.
        /// </summary>
        public async Task LoadLists(DrawingList selection = null)
        {
            if (!loadedOnce)
                return;

            ActivityIndicator.IsVisible = true;
            listsHeaderData.ButtonEnabled = false;
            listsHeaderData.Button2Enabled = false;
            listsHeaderData.Button3Enabled = false;
            listsHeaderData.Button4Enabled = false;
            listViewLists.IsEnabled = false;
            listViewLists.Opacity = 0.8;
            // The stored lists are read with the built-in lists in front of them. The view is
            // rebound afterwards.
            await LoadLists(true);
            // The ObservableCollection constructor copies the items, so later inserts into `lists`
            // do not show in the view unless they are added to `listsView` as well.
            listsView = new ObservableCollection<DrawingList>(lists);
            listViewLists.ItemsSource = listsView;
            listViewLists.UpdateView();
            // The built-in lists' counts are worked out from the database; until then they show
            // the counts saved by the last run.
            await UpdateCustomDrawingLists(false);

            // Only the first header button is decided here, and only user lists of type List count
            // toward it, not Favorites.
            if (!lists.Exists(x => x.ListType == DrawingListType.List && x.STUDY))
                listsHeaderData.ButtonEnabled = false;
            else
                listsHeaderData.ButtonEnabled = true;

            SetProgressBars(false);
            await UpdateMessages();
            await UpdateProgress();

            listViewLists.IsEnabled = true;
            listViewLists.Opacity = 1;

            // Tablets show a detail pane next to the lists, so one list is selected and opened
            // there.
            if (Utils.IsTablet())
            {
                if (selection != null)
                {
                    // The selection may belong to an earlier load, so it is matched again by
                    // LIST_ID; if no list has that id, nothing is selected.
                    selection = lists.FirstOrDefault(x => x.LIST_ID == selection.LIST_ID);
                    if (selection != null)
                    {
                        selection.BackgroundColor = SelectionColor;
                        listViewLists.SelectedItem = selection;
                        listViewLists.CustomItemTapped(selection);
                        await ShowList(selection);
                        listViewLists.ScrollTo(selection, Syncfusion.ListView.XForms.ScrollToPosition.MakeVisible, true);
                    }
                }
                else if (lists.Count > 0 && ParentContentPage.SelectedSegment == 0)
                {
                    // Opens Current when it is in the view and the saved current count is above
                    // zero, and All otherwise. This happens only when the first segment is
                    // showing.
                    DrawingList list = listsView.Contains(currentElements) && App.Settings.CurrentElementsCount > 0 ? currentElements : allElements;
                    if (list != null)
                    {
                        list.BackgroundColor = SelectionColor;
                        listViewLists.SelectedItem = list;
                        listViewLists.CustomItemTapped(list);
                        await ShowList(list);
                    }
                }
            }

            // SetReady runs before the server lists are refreshed, so the local panel becomes
            // usable without waiting for UpdateServerLists.
            SetReady();

            await UpdateServerLists(false);
        }

        /// <summary>
        /// Progress counts only studies from user lists marked for study. Each word can reach a
        /// drawing level of 10, or 20 when combined with the pinyin level.
        /// </summary>
        public async Task UpdateProgress()
        {
            if (lists is null)
                return;

            long totalProgress = 0;
            long pinyinProgress = 0;
            long totalWidget = 0;
            List<DrawingStudy> words = new List<DrawingStudy>();
            List<DrawingStudy> wordsByLists = new List<DrawingStudy>();

            await Task.Run(() =>
            {
                // Builds an SQL-style id list, for example "(3,7)" for studied lists 3 and 7, or
                // "()" when none is studied.
                string ids = "(";
                foreach (DrawingList list in lists.Where(x => x.ListType == DrawingListType.List && x.STUDY))
                    ids += (ids == "(" ? "" : ",") + list.LIST_ID;
                ids += ")";

                // Keeps included studies only. Favorites count only when StudyFavoriteList is set
                // or when they have a SECTION.
                wordsByLists = App.ADO.GetDrawingStudies(null, false, null, ids, false).Where(x => x.INCLUDED && (App.Settings.StudyFavoriteList || ((!x.FAVORITE) || (x.FAVORITE && x.SECTION != null)))).ToList();
                foreach (DrawingStudy wordByLists in wordsByLists)
                {
                    words.Add(wordByLists);
                    totalProgress += wordByLists.DRAWING_LEVEL;
                    totalWidget += wordByLists.DRAWING_LEVEL;
                    // The header figure adds pinyin only when both CombineProgression and
                    // LearnTone are on. The widget figure adds it whenever LearnTone is on.
                    if (App.Settings.CombineProgression && App.Settings.LearnTone)
                        totalProgress += wordByLists.PINYIN_LEVEL;
                    if (App.Settings.LearnTone)
                        totalWidget += wordByLists.PINYIN_LEVEL;
                    pinyinProgress += wordByLists.PINYIN_LEVEL;
                }
            });

            double totalWidgetProgress = 0;
            int denominator = 10;
            // Example with 4 words, drawing levels summing to 30 and pinyin levels to 20. When
            // combined, the denominator is 80, so Progress1 is 50/80 = 62.5 and Progress2 is 20/80
            // = 25. Otherwise the denominator is 40, giving 75 and 50.
            if (App.Settings.CombineProgression && App.Settings.LearnTone)
                denominator = 20;
            // The widget uses its own denominator, 20 per word with LearnTone and 10 without,
            // independent of CombineProgression. With no words every figure is 0, which avoids
            // dividing by zero.
            totalWidgetProgress = words.Count == 0 ? 0 : totalWidget * 1.0 / (words.Count * (App.Settings.LearnTone ? 20 : 10)) * 100;

            listsHeaderData.Progress1 = words.Count == 0 ? 0 : (double)totalProgress / (words.Count * denominator) * 100;
            // The label truncates to an int and clamps it to 0..100, for example 62.5 becomes
            // "62%". The Progress value itself is not clamped.
            listsHeaderData.ProgressLabel1 = ((int)listsHeaderData.Progress1).Clamp(0, 100).ToString() + "%";
            listsHeaderData.Progress2 = words.Count == 0 ? 0 : (double)pinyinProgress / (words.Count * denominator) * 100;
            listsHeaderData.ProgressLabel2 = ((int)listsHeaderData.Progress2).Clamp(0, 100).ToString() + "%";

            // Save progress and words in app widget
            if (App.Instance.SaveWidgetData != null)
            {
                // Started without being awaited, and only when a widget callback is registered. It
                // reads listsHeaderData values that have already been set above.
                Utils.Forget(Task.Run(() =>
                {
                    // Get last 15 words
                    JArray words = new JArray();
                    // The inner `words` is a new JArray, separate from the list of studies above.
                    // It holds the 15 most recently drawn studies, newest first, and skips those
                    // never drawn.
                    foreach (DrawingStudy study in wordsByLists.Where(x => x.LAST_DRAWN > 0).Distinct().OrderByDescending(x => x.LAST_DRAWN).Take(15))
                    {
                        // "url" is the URL-encoded word with every '%' replaced by '_', so "%XX"
                        // becomes "_XX". "wrong" is set when the last wrong attempt is later than
                        // the last right one, for either drawing or pinyin.
                        words.Add(new JObject
                        {
                            new JProperty("word", study.WORD),
                            new JProperty("url", WebUtility.UrlEncode(study.WORD)?.Replace("%", "_") ?? ""),
                            new JProperty("wrong", study.LAST_DRAWN_WRONG > study.LAST_DRAWN_RIGHT || study.LAST_PINYIN_WRONG > study.LAST_PINYIN_RIGHT)
                        });
                    }

                    // The settings store elapsed time in ticks. Only the Hours, Minutes and
                    // Seconds components are formatted, so 1 day and 2 hours shows as "02:00:00".
                    TimeSpan tsToday = new TimeSpan(App.Settings.ElapsedTime);
                    string timeToday = $"{tsToday.Hours:00}:{tsToday.Minutes:00}:{tsToday.Seconds:00}";
                    TimeSpan tsTotal = new TimeSpan(App.Settings.ElapsedTimeTotal);
                    string timeTotal = $"{tsTotal.Hours:00}:{tsTotal.Minutes:00}:{tsTotal.Seconds:00}";

                    JObject widgetData = new JObject
                    {
                        new JProperty("currentTitle", " " + listsHeaderData.CurrentTitle + " "),
                        new JProperty("current", App.Settings.CurrentElementsCount),
                        new JProperty("todayTitle", " " + listsHeaderData.TodayTitle + " "),
                        new JProperty("today", App.Settings.TodayElementsCount),
                        new JProperty("writingTitle", " " + Localization.Label.Write + " "),
                        new JProperty("writing", (int)listsHeaderData.Progress1),
                        new JProperty("tonesTitle", " " + Localization.Label.Tones + " "),
                        new JProperty("tones", (int)listsHeaderData.Progress2),
                        new JProperty("hasTones", App.Settings.LearnTone),
                        new JProperty("progressTitle", " " + Localization.Label.Progress + " "),
                        new JProperty("combineProgress", App.Settings.CombineProgression),
                        new JProperty("progress", (int)totalWidgetProgress),
                        new JProperty("lastItems", words),
                        new JProperty("timeTitle", " " + Localization.Label.TimeElapsed + " "),
                        new JProperty("timeToday", timeToday),
                        new JProperty("timeTotal", timeTotal),
                        new JProperty("lastSession", listsHeaderData.Label1),
                        new JProperty("fontFamily", App.Settings.ChineseFont),
                        new JProperty("isDark", App.Settings.IsDarkTheme)
                    };
                    // The widget receives the whole payload as one JSON string; the titles are
                    // padded with a space on each side.
                    App.Instance.SaveWidgetData.Invoke(widgetData.ToString());
                }));
            }
        }

        /// <summary>
        /// Only on tablets, and only while this tab is the active one on the home page. It works on
        /// the local lists in segment 0 and on the server lists otherwise.
        /// </summary>
        public async Task SetListViewEntry(bool selectFirst = false, DrawingList selection = null, bool forceRefresh = false)
        {
            if (!Utils.IsTablet() || HomePage.Instance.Index != TabIndex)
                return;

            // Nothing happens if the chosen view or its item list is not built yet.
            CustomListView listView = ParentContentPage.SelectedSegment == 0 ? listViewLists : listViewServerLists;
            List<DrawingList> items = ParentContentPage.SelectedSegment == 0 ? lists : listsServer;
            if (listView is null || items is null)
                return;

            if (selection != null)
            {
                if (listView.SelectedItem != selection || forceRefresh)
                {
                    // When the given object is not in the list, an item with the same LIST_ID is
                    // used in its place; if none exists, nothing is shown.
                    if (!items.Exists(x => x == selection))
                        selection = items.FirstOrDefault(x => x.LIST_ID == selection.LIST_ID);
                    if (selection != null)
                    {
                        listView.SelectedItem = selection;
                        await ShowList(selection);
                    }
                }
            }
            else if (selectFirst && items.Count > 0)
            {
                // Item 0 is shown only if it is not already selected, which avoids rebuilding the
                // same detail page.
                if (listView.SelectedItem != items[0])
                {
                    listView.SelectedItem = items[0];
                    await ShowList(items[0]);
                }
            }
            else
            {
                // With no selection request, the current selection is shown again, if there is
                // one.
                if (listView.SelectedItem != null)
                    await ShowList(listView.SelectedItem as DrawingList);
            }
        }

        /// <summary>
        /// Puts a blank page into this tab's detail area, wrapped in a navigation page with the
        /// separator removed.
        /// </summary>
        public void SetEmptyDetail()
        {
            CustomNavigationPage emptyPage = new CustomNavigationPage(new EmptyContentPage(), false, false) { RemoveSeparator = true };
            App.Instance.GetDetailMDP(TabIndex).Detail = emptyPage;
        }

        /// <summary>
        /// Rebuilds the toolbar from scratch. With close false it shows the normal list buttons;
        /// with close true it shows only the settings drawer's title and close button.
        /// </summary>
        private void SetToolBarButtons(bool close = false, bool updateTitle = true)
        {
            // Clearing first stops repeated calls from stacking duplicate buttons.
            ParentContentPage.ToolbarItems.Clear();

            if (!close)
            {
                ParentContentPage.ForceNavigationButton = true;
                ParentContentPage.CustomTitle = "";

                // On phones without a notch that are not Android, search is a toolbar button.
                // Elsewhere the search bar stays visible inline, at full opacity and its natural
                // height.
                if (!Utils.IsTablet() && !Utils.HasNotch() && Device.RuntimePlatform != Device.Android)
                {
                    // Search
                    ToolbarItem searchButton = new ToolbarItem(Utils.Device.OnPlatform<string>("parameters", "search", "Search", null), Utils.Device.OS == Utils.TargetPlatform.iOS ? null : "search", async () => await ToggleSearch());
                    ParentContentPage.ToolbarItems.Add(searchButton);
                }
                else
                {
                    searchBar.Opacity = 1;
                    searchBar.ClearValue(HeightRequestProperty);
                    if (Device.RuntimePlatform == Device.Android)
                        SearchBarSeparator.IsVisible = true;
                }

                // Settings
                ToolbarItem settingsButton = new ToolbarItem("menu", Device.RuntimePlatform == Device.iOS ? null : "menu", async () => await ParentContentPage.OpenNavigationDrawer(AppTab.Writing));
                ParentContentPage.ToolbarItems.Add(settingsButton);

                // Add
                if (ParentContentPage.SelectedSegment == 0)
                {
                    // The add button opens the editor only while the view is enabled, so taps
                    // during a load are ignored.
                    ToolbarItem addButton = new ToolbarItem(Utils.Device.OnPlatform<string>("add", "add", "add", null), Utils.Device.OS == Utils.TargetPlatform.iOS ? null : "add", async () => { if (IsEnabled) await ShowEditionView(); });
                    ParentContentPage.ToolbarItems.Add(addButton);
                }
                else
                {
                    // On the server segment the second button forces a refresh of the server lists
                    // instead of adding a list.
                    ToolbarItem updateButton = new ToolbarItem(Utils.Device.OnPlatform<string>("restart", "restart", "restart", null), Utils.Device.OS == Utils.TargetPlatform.iOS ? null : "restart", async () => await UpdateServerLists(true));
                    ParentContentPage.ToolbarItems.Add(updateButton);
                }
            }
            else
            {
                // In the drawer state the title becomes the localized Parameters text, and the
                // forced navigation button is turned off.
                ParentContentPage.ForceNavigationButton = false;
                ParentContentPage.CustomTitle = Localization.Language[App.Language].Parameters;

                ToolbarItem settingsCloseButton = new ToolbarItem(Localization.Language[App.Language].Close, Utils.Device.OS == Utils.TargetPlatform.iOS ? null : "close", async () => await ParentContentPage.CloseNavigationDrawer(false));
                ParentContentPage.ToolbarItems.Add(settingsCloseButton);
            }

            // The title callback runs only when asked for; the general Action callback runs every
            // time.
            if (updateTitle)
                ParentContentPage.TitleAction?.Invoke();
            ParentContentPage.Action?.Invoke();
        }

        /// <summary>
        /// Shows or hides the search bar by animating its HeightRequest over 250 ms, between 0 and
        /// its measured height.
        /// </summary>
        private async Task ToggleSearch()
        {
            // The open height is taken once from DummySearchBar, the first time it is needed; 0
            // means not yet measured.
            if (searchBarHeight == 0)
                searchBarHeight = DummySearchBar.Height;

            // Stops any show or hide animation still running, so a fast second tap does not leave
            // two animations setting the height.
            this.CancelAnimations();

            if (!searchOpen)
            {
                searchOpen = true;
                Utils.Forget(searchBar.FadeTo(1));
                Animation animation = new Animation((d) =>
                {
                    searchBar.HeightRequest = d;
                }, searchBar.Height, searchBarHeight);
                // Focus is requested at once and again when the animation finishes, once the bar
                // has reached its full height.
                animation.Commit(this, "searchshow", length: 250, easing: Easing.Linear, finished: (d, b) =>
                {
                    searchBar.Focus();
                });

                if (Device.RuntimePlatform == Device.Android)
                    SearchBarSeparator.IsVisible = true;

                searchBar.Focus();
            }
            else
            {
                // On close the text is cleared and focus dropped before the height animates back
                // to 0.
                searchOpen = false;

                if (Device.RuntimePlatform == Device.Android)
                    SearchBarSeparator.IsVisible = false;
                Utils.Forget(searchBar.FadeTo(0));
                // Clearing the text removes any search the user typed when the bar closes.
                searchBar.Text = "";
                searchBar.Unfocus();
                Animation animation = new Animation((d) =>
                {
                    searchBar.HeightRequest = d;
                }, searchBar.Height, 0);
                animation.Commit(this, "searchhide", length: 250, easing: Easing.Linear);
            }
        }
    }
}
