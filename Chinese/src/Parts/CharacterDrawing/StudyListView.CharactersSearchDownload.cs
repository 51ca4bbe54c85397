/*
 * Builds and shows the merged per-character view of a study list, and handles the list screen's
 * interactions. These include progress bars, taps, debounced search, downloading or updating a
 * list, tab switching, the study switch, and saving or reverting word inclusions. The methods
 * share several pieces of state: the `currentUuid` token that lets stale loads drop out, the
 * `words`/`wordsView` and `characters`/`charactersView` collections, the inclusion backups and
 * `headerData`, which drives the header. `TabViewSelectionChanged` calls `LoadCharacters` only
 * when `characters` is empty. `AddDrawingList` clears `characters`, so the next switch to the
 * characters tab rebuilds them.
 */
using Chinese.Classes;
using Chinese.Parts.Classes;
using Chinese.Parts.CharacterDrawing.Views;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SkiaSharp;
using SQLite;
using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;
using Syncfusion.ListView.XForms.Control.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class StudyListView : CustomContentView
    {
        /// <summary>
        /// Fills `characters` and `charactersView` and binds them to the characters list. With
        /// `onlyCharacters` it copies `words` as they are; otherwise it rebuilds them from the
        /// database in the background. The `uuid` token is compared with `currentUuid` at each
        /// stage, so a newer load supersedes this one.
        /// </summary>
        public async Task LoadCharacters(bool onlyCharacters = false, string uuid = null)
        {
            if (uuid == null)
            {
                // Without a token the call adopts the current one, so it is abandoned only if
                // another load changes `currentUuid` while it runs.
                uuid = currentUuid;
            }
            // Every exit path below, early or normal, turns the indicator off and re-enables the
            // grid.
            ActivityIndicator2.IsVisible = true;
            GridMain.IsEnabled = false;
            if (!onlyCharacters)
            {
                // Building and sorting run off the UI thread. UI properties touched in here are
                // set through the main thread.
                await Task.Run(() =>
                {
                    try
                    {
                        // Every check re-reads currentUuid, so a superseded load returns before it
                        // overwrites characters. Each early return first restores the indicator
                        // and the grid on the main thread, otherwise the screen would stay disabled.
                        if (uuid != currentUuid) { Device.BeginInvokeOnMainThread(() => { ActivityIndicator2.IsVisible = false; GridMain.IsEnabled = true; }); return; }
                        // The database can return several rows for the same `Word`; the dictionary
                        // below folds them into one entry per character.
                        List<DrawingStudy> list = App.ADO.GetDrawingStudies(DrawingList, true, charactersOnly: true);
                        if (uuid != currentUuid) { Device.BeginInvokeOnMainThread(() => { ActivityIndicator2.IsVisible = false; GridMain.IsEnabled = true; }); return; }
                        // Groups rows by `Word` and keeps database order within a group. For
                        // example, two rows for one character with different readings end up under
                        // a single key as a two-item list.
                        Dictionary<string, List<DrawingStudy>> dictionary = new Dictionary<string, List<DrawingStudy>>();
                        foreach (DrawingStudy drawingStudy in list)
                        {
                            if (dictionary.TryGetValue(drawingStudy.Word, out List<DrawingStudy> studies))
                            {
                                studies.Add(drawingStudy);
                            }
                            else
                            {
                                dictionary.Add(drawingStudy.Word, new List<DrawingStudy>() { drawingStudy });
                            }
                        }
                        characters = new List<DrawingStudy>();
                        if (uuid != currentUuid) { Device.BeginInvokeOnMainThread(() => { ActivityIndicator2.IsVisible = false; GridMain.IsEnabled = true; }); return; }
                        foreach (string word in dictionary.Keys)
                        {
                            // Uses a culture-sensitive compare on `PINYIN2`, so the row with the
                            // lowest `PINYIN2` becomes the merged entry.
                            dictionary[word].Sort((x, y) => String.Compare(x.PINYIN2, y.PINYIN2));
                            // The first row is changed in place and stands for the whole group.
                            // The other rows only contribute translations and pinyin to it.
                            DrawingStudy drawingStudy = dictionary[word][0];
                            // The loop includes the first row itself. `JoinTranslations` then adds
                            // that row's own translation only if the entry does not already
                            // contain it.
                            dictionary[word].ForEach(ds => {
                                JoinTranslations(drawingStudy, ds);
                                JoinPinyin(drawingStudy, ds);
                            });
                            // The other language is considered only when no translation in the
                            // current language was gathered for the group.
                            if (string.IsNullOrEmpty(drawingStudy.Translations))
                            {
                                if (App.Language == Languages.French)
                                {
                                    if (!string.IsNullOrEmpty(drawingStudy.ENGLISH))
                                    {
                                        if (!drawingStudy.Translations.ToLower().Contains(drawingStudy.ENGLISH?.ToLower()))
                                        {
                                            drawingStudy.Translations += (string.IsNullOrEmpty(drawingStudy.Translations) ? "" : " ; ") + drawingStudy.ENGLISH;
                                        }
                                    }
                                }
                                else if (App.Language == Languages.English && !string.IsNullOrEmpty(drawingStudy.FRENCH))
                                {
                                    if (!drawingStudy.Translations.ToLower().Contains(drawingStudy.FRENCH?.ToLower()))
                                    {
                                        drawingStudy.Translations += (string.IsNullOrEmpty(drawingStudy.Translations) ? "" : " ; ") + " " + drawingStudy.FRENCH;
                                    }
                                }
                            }
                            // Only the merged first row of each group is added, so `characters`
                            // holds one entry per distinct `Word`.
                            characters.Add(drawingStudy);
                            if (uuid != currentUuid) { Device.BeginInvokeOnMainThread(() => { ActivityIndicator2.IsVisible = false; GridMain.IsEnabled = true; }); return; }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception here is only logged. The sort and view creation below still
                        // run on whatever `characters` holds.
                        Console.WriteLine(ex);
                    }

                    // This sort runs after the try block, so it still runs after a caught
                    // exception. The early returns above exit the whole lambda and skip it.
                    if (App.Settings.SortCharactersByPinyin)
                    {
                        characters.Sort((x, y) => String.Compare(x.PINYIN2, y.PINYIN2));
                    }
                    // The observable collection is created off the UI thread but is only bound to
                    // the list after the await, on the caller's context.
                    charactersView = new ObservableCollection<DrawingStudy>(characters);
                });
            }
            else
            {
                // A new list is built from `words`, so clearing `characters` later does not empty
                // `words`.
                characters = new List<DrawingStudy>(words);
                charactersView = new ObservableCollection<DrawingStudy>(characters);
            }
            // This is a last check after the await. It runs on the caller's context, so the UI is
            // reset directly instead of through `BeginInvokeOnMainThread`.
            if (uuid != currentUuid) { ActivityIndicator2.IsVisible = false; GridMain.IsEnabled = true; return; }
            listViewCharacters.ItemsSource = charactersView;

            LabelCharacterCount.Text = characters.Count.ToString();
            LabelCharacterCount2.Text = characters.Count.ToString();

            // The count frames are made visible only when running on Android.
            if (Device.RuntimePlatform == "Android")
            {
                FrameCharacterCount.IsVisible = true;
                FrameCharacterCount2.IsVisible = true;
            }

            headerData.SwitchToggled = DrawingList.STUDY;
            // The study switch is offered only for local lists of type `List` or `Favorites`.
            headerData.SwitchVisible = (DrawingList.ListType == DrawingListType.List || DrawingList.ListType == DrawingListType.Favorites) && DrawingList.IsLocalList;
            headerData.ShowButtons = DrawingList.IsLocalList && DrawingList.STUDY;

            ActivityIndicator2.IsVisible = false;
            GridMain.IsEnabled = true;
            Overlay2.IsVisible = false;
        }

        /// <summary>
        /// Recomputes the two header progress bars from the included words. The denominator counts
        /// every word, included or not, at 10 levels each.
        /// </summary>
        /// <summary>
        /// Adds the translation of a row, in the current language, to the merged entry, unless the
        /// entry already holds it.
        /// </summary>
        private void JoinTranslations(DrawingStudy study, DrawingStudy ds)
        {
            // French uses the `FRENCH` column and every other language uses `ENGLISH`. The value
            // is trimmed and may be null.
            string translation = (App.Language == Languages.French ? ds.FRENCH : ds.ENGLISH)?.Trim();
            // The test is a case-insensitive substring check. For example, with the entry "to walk
            // ; row", a candidate "walk" is skipped because it already appears inside the entry.
            if (!string.IsNullOrEmpty(translation) && !study.Translations.ToLower().Contains(translation.ToLower()))
            {
                // The " ; " separator is added only when the entry already has text, so the first
                // translation starts without one.
                study.Translations += (!string.IsNullOrEmpty(study.Translations) ? " ; " : "") + translation;
            }
        }

        private void JoinPinyin(DrawingStudy study, DrawingStudy ds)
        {
            // When `ds.PINYIN1` is set and both sides agree on holding a ";"-separated list, the
            // longer accented pinyin wins. Otherwise the entry's pinyin is filled only if it is
            // empty. For example, "xíng" against "háng" has equal length, so nothing changes. If
            // `ds.PINYIN1` has ";" but the entry's pinyin does not, the entry is replaced only
            // when it is blank.
            if (!string.IsNullOrEmpty(ds.PINYIN1) && (!ds.PINYIN1.Contains(";") || study.PinyinAccents.Contains(";"))
                && (!study.PinyinAccents.Contains(";") || ds.PinyinAccents.Contains(";"))
                ? ds.PinyinAccents.Length > study.PinyinAccents.Length : string.IsNullOrEmpty(study.PinyinAccents))
            {
                study.SetPinyin(ds.PinyinAccents);
            }
        }

        /// <summary>
        /// With both `CombineProgression` and `LearnTone` on, bar 1 adds pinyin levels to drawing
        /// levels and the per-word weight doubles to 20. Example with combination off: three words,
        /// two included, drawing levels 5 and 10 and pinyin levels 4 and 6. Bar 1 is 15/30 = 50%
        /// and bar 2 is 10/30 = 33%. With combination on, bar 1 is 25/60 = 41.67%.
        /// </summary>
        public void UpdateCounts()
        {
            try
            {
                int weight = 10;
                if (App.Settings.CombineProgression && App.Settings.LearnTone)
                {
                    weight *= 2;
                }
                long count = 0;
                long count2 = 0;
                foreach (DrawingStudy drawingStudy in words)
                {
                    if (drawingStudy.INCLUDED)
                    {
                        count += drawingStudy.DRAWING_LEVEL;
                        if (App.Settings.CombineProgression && App.Settings.LearnTone)
                        {
                            count += drawingStudy.PINYIN_LEVEL;
                        }
                        count2 += drawingStudy.PINYIN_LEVEL;
                    }
                }
                // The clamp raises a negative sum to 0. The upper bound never limits it.
                count = Math.Clamp(count, 0, long.MaxValue);
                count2 = Math.Clamp(count2, 0, long.MaxValue);
                headerData.Progress1 = (double)count / ((double)words.Count * weight) * 100;
                // The label truncates and clamps, so 41.67 shows "41%" and anything above 100
                // shows "100%". `Progress1` itself is not clamped.
                headerData.ProgressLabel1 = Math.Clamp((int)headerData.Progress1, 0, 100) + "%";
                headerData.Progress2 = (double)count2 / ((double)words.Count * weight) * 100;
                headerData.ProgressLabel2 = Math.Clamp((int)headerData.Progress2, 0, 100) + "%";
            } catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        private void Handle_SelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Placeholder rows flagged `IsEmpty` ignore taps. Outside editing mode a tap opens the
        /// details. In editing mode it toggles inclusion.
        /// </summary>
        private async void ListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            if (e.ItemData is DrawingStudy selection)
            {
                if (selection.IsEmpty)
                {
                    return;
                }
                if (!ParentContentPage.IsEditing)
                {
                    await ShowWordDetails(selection);
                }
                else
                {
                    // The toggle is written to the database at once on its own connection (null is
                    // passed). It marks the row modified and enables the done button, so the edit
                    // can be confirmed later.
                    selection.INCLUDED = !selection.INCLUDED;
                    UpdateCounts();
                    ButtonCheckDoneExclusions.IsEnabled = true;
                    selection.Modified = true;
                    App.ADO.IncludeWord(selection, null);
                }
            }
        }

        /// <summary>
        /// `isWordDetailsViewOpened` stops repeated taps from pushing several detail pages. It is
        /// cleared only when the page raises `Disappearing`.
        /// </summary>
        async Task ShowWordDetails(DrawingStudy selection)
        {
            if (!isWordDetailsViewOpened)
            {
                isWordDetailsViewOpened = true;
                Analytics.TrackEvent(Localization.Language[Languages.French].Study + " : Traductions de l'élément");
                WordDetailsView wdv = new WordDetailsView(ParentNavigationPage, selection, true, true, false, false)
                {
                    IsFormSheet = true,
                    SeparatorVisibility = SeparatorVisibility.None,
                    ContentPageType = ContentPageTypes.Definition,
                };
                wdv.Disappearing += (s, e) => { isWordDetailsViewOpened = false; };
                // The push is animated only on iOS, and the page is flagged modal only on tablets.
                await Navigation.PushModalAsync(new CustomNavigationPage(wdv, false, true) { RemoveSeparator = true, IsFormSheet = true, IsModal = Utils.IsTablet() }, Device.RuntimePlatform == "iOS");
            }
        }

        void Handle_Unfocused(object sender, FocusEventArgs e)
        {
            // The cancel button is hidden only when the search text is empty, so a search that is
            // still active keeps it.
            if (String.IsNullOrEmpty(searchBar.Text))
            {
                searchBar.HideCancelButton?.Invoke();
            }
        }

        private void Handle_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Any exception thrown while scheduling the search is swallowed, so typing never
                // fails.
                Search();
            }
            catch { }
        }

        /// <summary>
        /// Holds the pending wait, shared by all `DebounceAsync` calls. Each new call replaces it.
        /// </summary>
        private System.Threading.CancellationTokenSource debounce;

        /// <summary>
        /// Runs the action once no other call has come for 300 ms.
        /// </summary>
        private async Task DebounceAsync(Action action)
        {
            // Cancelling makes the previous call's `Task.Delay` throw `TaskCanceledException`, so
            // that call returns without acting. For example, keystrokes at 0, 100 and 250 ms run
            // the action once, at about 550 ms.
            debounce?.Cancel();
            debounce = new System.Threading.CancellationTokenSource();
            try
            {
                await Task.Delay(300, debounce.Token);
            }
            catch (TaskCanceledException)
            {
                return;
            }
            // The action runs after the await on the captured context, which is the UI thread when
            // it was started from a UI event.
            action();
        }

        private void Search()
        {
            // The target list is chosen when the key is typed, not when the debounce fires. Index
            // 0 means the words list only when more than one tab is visible.
            SfListView sfListView = (TabView.SelectedIndex == 0 && TabView.VisibleSegmentsCount > 1) ? listViewWords : listViewCharacters;
            _ = DebounceAsync(() =>
            {
                // The search text is trimmed, lowercased and stripped of accents. Of the fields
                // below, only `Translations` is also stripped of accents.
                string strSearch = searchBar.Text?.Trim().ToLower().RemoveAccents();
                if (!String.IsNullOrEmpty(strSearch))
                {
                    // The fields are tested in order, and the first match keeps the item. Items
                    // that are not `DrawingStudy` are always hidden.
                    sfListView.DataSource.Filter = w =>
                    {
                        if (w is DrawingStudy drawingStudy)
                        {
                            if (drawingStudy.WORD?.Trim().ToLower().Contains(strSearch) ?? false)
                            {
                                return true;
                            }
                            if (drawingStudy.Pinyin?.Trim().ToLower().Contains(strSearch) ?? false)
                            {
                                return true;
                            }
                            if (drawingStudy.PINYIN1?.Trim().ToLower().Contains(strSearch) ?? false)
                            {
                                return true;
                            }
                            if (drawingStudy.PINYIN2?.Trim().ToLower().Contains(strSearch) ?? false)
                            {
                                return true;
                            }
                            if (drawingStudy.PINYIN3?.Trim().ToLower().Contains(strSearch) ?? false)
                            {
                                return true;
                            }
                            if (drawingStudy.Translations?.Trim().ToLower().RemoveAccents().Contains(strSearch) ?? false)
                            {
                                return true;
                            }
                        }
                        return false;
                    };
                }
                else
                {
                    // Empty or whitespace-only text removes the filter and shows every row again.
                    sfListView.DataSource.Filter = null;
                }
                // Assigning or clearing `Filter` does not reapply it by itself, so the refresh
                // call is needed.
                sfListView.DataSource.RefreshFilter();
            });
        }
        private async void HandleUpdate_Clicked(object sender, EventArgs e)
        {
            // Users on the free subscription get the subscription message instead of the update.
            if (App.Settings.Subscription != Subscriptions.Free)
            {
                Analytics.TrackEvent(Localization.Language[Languages.French].Study + " : Mise à jour d'une liste");
                await UpdateList();
            } else
            {
                App.SubscriptionManager.ShowMessage(true, false, false);
            }
        }
        /// <summary>
        /// Opens a popup offering an editable or read-only copy of the list, or an update of it.
        /// `editionView` being non-null means the popup is already open, and a second one is not
        /// created. All three callbacks hide the bubble and reset `editionView`.
        /// </summary>
        async Task DownloadDrawingList()
        {
            if (editionView == null)
            {
                // `bubble` is declared before the view so the callbacks can capture it. It is
                // assigned only after the view is built, which is why each callback checks it for
                // null.
                Forms9Patch.BubblePopup bubble = null;
                editionView = new DownloadStudyListView(DrawingList,
                    async (editable) => {
                        Analytics.TrackEvent(Localization.Language[Languages.French].Study + " : Ajout d'une liste téléchargeable" + (editable ? " éditable" : ""));
                        await AddDrawingList(editable: editable);
                        if (bubble != null) { bubble.IsVisible = false; }
                        editionView = null;
                    },
                    async (dl) => {
                        // The `downloading` flag makes a second update request return while one is
                        // in progress.
                        if(downloading == false) {
                            Analytics.TrackEvent(Localization.Language[Languages.French].Study + " : Mise à jour d'une liste");
                            downloading = true;
                            await AddDrawingList(dl);
                            if (bubble != null) { bubble.IsVisible = false; }
                            editionView = null;
                        }
                        downloading = false;
                    },
                    () => {
                        if (bubble != null) { bubble.IsVisible = false; }
                        editionView = null;
                    });
                bubble = new Forms9Patch.BubblePopup(ParentContentPage)
                {
                    Padding = new Thickness(0),
                    HasShadow = true,
                    OutlineWidth = 1,
                    OutlineRadius = (float)Application.Current.Resources["groupCornerRadius"],
                    OutlineColor = (Color)Application.Current.Resources["bubbleBorderColor"],
                    BackgroundColor = Utils.BackgroundTintColor,
                    IsAnimationEnabled = true,
                    Content = new GroupView()
                    {
                        Icon = "serverlists",
                        Title = Localization.Language[App.Language].DownloadAudio,
                        NoMargin = true,
                        InnerMargin = new Thickness(1),
                        View = editionView,
                    },
                    IsVisible = true,
                    CloseWhenBackgroundIsClicked = false,
                };
            }
        }
        /// <summary>
        /// With `dl` set, this updates that list from the server copy: metadata is refreshed and
        /// its study rows are replaced. With `dl` null, it inserts the current list as a new local
        /// study list, editable if requested. Both paths then add the rows from `words`.
        /// </summary>
        async Task AddDrawingList(DrawingList dl = null, bool editable = false)
        {
            try
            {
                // The post is fire-and-forget and not awaited, so it never delays the copy. Only
                // exceptions thrown while starting it are caught here.
                Utils.Forget(App.Connection.PostAsync("downloaddrawinglist", new JObject()
                {
                    new JProperty("uuid", Utils.XORDecrypt("com.torbenix.chinese")),
                    new JProperty("list", new JObject()
                    {
                        new JProperty("title", DrawingList.NAME),
                        new JProperty("group", DrawingList.GROUP_NAME)
                    })
                }, "chinese"));
            } catch { }
            await Task.Run(() =>
            {
                if (dl != null)
                {
                    // The update date is taken from `DrawingList.NEW_DATE`, and the list stops
                    // showing an available update.
                    dl.DATE_UPDATE = DrawingList.NEW_DATE;
                    dl.UpdateAvailable = false;
                    DrawingList.DESCRIPTION = dl.DESCRIPTION;
                    if (!String.IsNullOrEmpty(DrawingList.DESCRIPTION?.Trim()))
                    {
                        headerData.Label2 = DrawingList.DESCRIPTION.Trim();
                        headerData.Label2Visible = true;
                    }
                    else
                    {
                        headerData.Label2Visible = false;
                    }
                    // The metadata is saved first, then the list's study rows are cleared. The
                    // loop below rebuilds them from `words`.
                    App.ADO.UpdateDrawingLists(dl);
                    App.ADO.ClearDrawingStudy(dl.LIST_ID);
                    if (dl?.IsLocalList != true)
                    {
                        headerData.Button2Label = Localization.Language[App.Language].DownloadAudio;
                    }
                }
                else
                {
                    dl = DrawingList;
                    // For an editable copy the UUID is blanked during the insert, so the new row
                    // is stored without it. It is restored afterwards on the same object, because
                    // `dl` and `DrawingList` are one instance here.
                    string uuid = dl.UUID;
                    if (editable)
                    {
                        dl.UUID = "";
                        DrawingList.IsEditable = true;
                    }
                    dl.STUDY = true;
                    // The new row id becomes `LIST_ID`, which `AddDrawingStudy` uses below.
                    dl.LIST_ID = App.ADO.InsertDrawingLists(dl, false);
                    dl.UUID = uuid;
                }
                SQLiteConnection connection = ADO.GetConnection(false);
                Dictionary<string, string> indices = new Dictionary<string, string>();
                // Duplicate study ids are dropped and the first `SECTION` seen wins. For example,
                // ids A, B, A give two inserts, and A keeps its first section.
                words?.ForEach(x => indices.TryAdd(x.STUDY_ID, x.SECTION));
                // All inserts share one connection and one transaction, so they are committed
                // together.
                connection.BeginTransaction();
                foreach (string studyId in indices.Keys)
                {
                    App.ADO.AddDrawingStudy(dl.LIST_ID, studyId, indices[studyId], connection);
                }
                connection.Commit();
                if (connection != null) { Utils.CloseConnection(connection); }
            });
            headerData.Button3Visible = false;
            headerData.Button3Enabled = false;
            listViewWords.RefreshView();
            // The home drawing view reloads its lists, then updates, then selects this list's
            // entry, in that order.
            await HomePage.DrawView.LoadLists();
            await HomePage.DrawView.UpdateAll(false);
            await HomePage.DrawView.SetListViewEntry(false, dl, true);
            if (DrawingList.IsLocalList)
            {
                TabView.SelectedIndex = 0;
                // Clearing `characters` makes the next switch to the characters tab rebuild them
                // from the new rows.
                characters?.Clear();
                await LoadWords();
            }
        }
        private async void TabView_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            await TabViewSelectionChanged();
        }

        /// <summary>
        /// Passes `uuid` to `LoadCharacters` so a newer load can supersede this one.
        /// </summary>
        private async Task TabViewSelectionChanged(string uuid = null)
        {
            Color countColorSelected = (Color)Application.Current.Resources["defaultTextColor"];
            Color countColor = (Color)Application.Current.Resources["grayTextColor"];
            LabelWordCount.TextColor = countColor;
            LabelCharacterCount.TextColor = countColor;
            LabelCharacterCount2.TextColor = countColor;
            // All count labels are first set to gray, then the labels for the visible tab are set
            // to the selected color. The separator is hidden only on iOS.
            TabViewSeparator1.IsVisible = Device.RuntimePlatform != "iOS";
            if (TabView.SelectedIndex == 0 && TabView.VisibleSegmentsCount > 1)
            {
                GridCharacters.IsVisible = false;
                GridWords.IsVisible = true;
                LabelWordCount.TextColor = countColorSelected;
                // For character-only lists, the second character count is also highlighted on the
                // words tab.
                if (IsCharactersOnly)
                {
                    LabelCharacterCount2.TextColor = countColorSelected;
                }
                // Reapplies scroll-dependent header state for the list now shown.
                HandleScroll(listViewWords.GetScrollView().ScrollY);
            }
            else
            {
                if (DrawingList.IsLocalList)
                {
                    // Local lists build characters once and reuse them while `characters` is
                    // non-empty. Server lists are reloaded from `serverWordList` on every switch.
                    if ((characters?.Count ?? 0) == 0)
                    {
                        Device.BeginInvokeOnMainThread(() => { ActivityIndicator1.IsVisible = true; });
                        await LoadCharacters(uuid: uuid);
                        Device.BeginInvokeOnMainThread(() => { ActivityIndicator1.IsVisible = false; });
                    }
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() => { ActivityIndicator1.IsVisible = true; });
                    await LoadServerCharacters(serverWordList);
                    Device.BeginInvokeOnMainThread(() => { ActivityIndicator1.IsVisible = false; });
                }
                GridWords.IsVisible = false;
                GridCharacters.IsVisible = true;
                LabelCharacterCount.TextColor = countColorSelected;
                LabelCharacterCount2.TextColor = countColorSelected;
                HandleScroll(listViewCharacters.GetScrollView().ScrollY);
            }
            // Reruns the search so the newly visible list gets the current filter. `Search` picks
            // its target from the tab just selected.
            if (!String.IsNullOrEmpty(searchBar.Text?.Trim()) || listViewWords.DataSource.Filter != null || listViewCharacters.DataSource.Filter != null)
            {
                Search();
            }
        }
        private void Handle_ScrollStateChanged(object sender, ScrollStateChangedEventArgs e)
        {
            if (e.ScrollState == ScrollState.Dragging)
            {
                // Starting a drag takes focus away from the search bar, which lets the
                // `Handle_Unfocused` logic run.
                searchBar.Unfocus();
            }
        }
        /// <summary>
        /// Shows the tabs and sets up the header and page title for the list's study state and
        /// type.
        /// </summary>
        public void SetReady()
        {
            GridTabView.IsVisible = true;

            if (DrawingList.STUDY || DrawingList.ListType != DrawingListType.List)
            {
                if (wordsView != null)
                {
                    // The header button is enabled only when at least one word is included.
                    headerData.ButtonEnabled = wordsView.Count(x => x.INCLUDED) > 0;
                }
            }
            else
            {
                // A plain list that is not studied gets no forced navigation button. `TitleAction`
                // applies the title change.
                ParentContentPage.ForceNavigationButton = false;
                ParentContentPage.CustomTitle = " ";
                ParentContentPage.TitleAction?.Invoke();
            }

            if (DrawingList.ListType == DrawingListType.List || DrawingList.ListType == DrawingListType.Favorites)
            {
                if (DrawingList.IsLocalList)
                {
                    // The switch is visible only for local lists of type `List` or `Favorites`.
                    headerData.SwitchVisible = true;
                }
                else
                {
                    headerData.SwitchVisible = false;
                }
            }
            else
            {
                headerData.SwitchVisible = false;
            }
            headerData.ShowButtons = DrawingList.IsLocalList && DrawingList.STUDY;
        }
        /// <summary>
        /// Turns study mode for the list on or off, persists it and refreshes dependent views.
        /// Exceptions are swallowed.
        /// </summary>
        async Task UpdateSwitch(bool value, bool updateDrawView = true)
        {
            try
            {
                if (value)
                {
                    headerData.ButtonEnabled = true;
                    ParentContentPage.ForceNavigationButton = true;
                    // The on and off states set different title strings, and `TitleAction` below
                    // applies the one chosen.
                    ParentContentPage.CustomTitle = "";
                }
                else
                {
                    headerData.ButtonEnabled = false;
                    ParentContentPage.ForceNavigationButton = false;
                    ParentContentPage.CustomTitle = " ";;
                }
                ParentContentPage.TitleAction?.Invoke();
                if (DrawingList.ListType == DrawingListType.List || DrawingList.ListType == DrawingListType.Favorites)
                {
                    // `changed` is computed before `STUDY` is overwritten; otherwise it would
                    // always be false.
                    bool changed = DrawingList.STUDY != value;
                    DrawingList.STUDY = value;
                    // The favorites list stores its study flag in settings, while other lists save
                    // it to the database.
                    if (DrawingList.ListType != DrawingListType.Favorites)
                    {
                        App.ADO.UpdateDrawingLists(DrawingList);
                    }
                    else
                    {
                        App.Settings.StudyFavoriteList = DrawingList.STUDY;
                        await App.Settings.Save();
                    }
                    if (changed)
                    {
                        headerData.SwitchToggled = value;
                        // The home drawing and dictionary views are refreshed only on a real
                        // change, and only when the caller asks for it.
                        if (updateDrawView)
                        {
                            if (HomePage.DrawView != null)
                            {
                                await HomePage.DrawView.UpdateAll(false);
                            }
                            if (HomePage.DictionaryView != null)
                            {
                                await HomePage.DictionaryView.UpdateSearch();
                            }
                        }
                    }
                }
                else
                {
                    // List types other than `List` and `Favorites` are always studied and shown as
                    // toggled, whatever `value` is.
                    DrawingList.STUDY = true;
                    DrawingList.IsToggled = true;
                }
                headerData.ShowButtons = DrawingList.IsLocalList && DrawingList.STUDY;
                if (DrawingList.STUDY || DrawingList.ListType != DrawingListType.List)
                {
                    headerData.ButtonEnabled = wordsView.Count(x => x.INCLUDED) > 0;
                }
                listViewWords.RefreshView();
            }
            catch { }
        }

        /// <summary>
        /// Reverts each word and character whose `INCLUDED` differs from its backup and writes only
        /// those rows, all on one shared connection. Live data shaping is off during the run so the
        /// lists do not re-sort as items change, and it is turned back on afterwards. The done
        /// button stays disabled.
        /// </summary>
        private async Task CancelExclusions()
        {
            ButtonCheckDoneExclusions.IsEnabled = false;
            ButtonSortExclusions.IsEnabled = false;
            ButtonCheckAllExclusions.IsEnabled = false;
            ButtonUncheckAllExclusions.IsEnabled = false;
            listViewWords.IsEnabled = false;
            listViewCharacters.IsEnabled = false;
            listViewWords.DataSource.LiveDataUpdateMode = LiveDataUpdateMode.Default;
            listViewCharacters.DataSource.LiveDataUpdateMode = LiveDataUpdateMode.Default;
            ActivityIndicator1.IsVisible = true;
            ActivityIndicator2.IsVisible = true;
            await Task.Run(() =>
            {
                SQLiteConnection connection = ADO.GetConnection(false);
                try
                {
                    foreach (DrawingStudy study in wordsView)
                    {
                        // A row missing from the backup dictionary throws here. The catch stops
                        // the loop, and the connection is still closed after it.
                        if (wordsBackup[study] != study.INCLUDED)
                        {
                            study.INCLUDED = wordsBackup[study];
                            App.ADO.IncludeWord(study, connection);
                        }
                    }
                    foreach (DrawingStudy study in charactersView)
                    {
                        if (charactersBackup[study] != study.INCLUDED)
                        {
                            study.INCLUDED = charactersBackup[study];
                            App.ADO.IncludeWord(study, connection);
                        }
                    }
                }
                catch { }
                Utils.CloseConnection(connection);
            });
            ActivityIndicator1.IsVisible = false;
            ActivityIndicator2.IsVisible = false;
            ButtonSortExclusions.IsEnabled = true;
            ButtonCheckAllExclusions.IsEnabled = true;
            ButtonUncheckAllExclusions.IsEnabled = true;
            listViewWords.IsEnabled = true;
            listViewCharacters.IsEnabled = true;
            listViewWords.DataSource.LiveDataUpdateMode = LiveDataUpdateMode.AllowDataShaping;
            listViewCharacters.DataSource.LiveDataUpdateMode = LiveDataUpdateMode.AllowDataShaping;
        }
        /// <summary>
        /// Writes the inclusion state of every word and character, changed or not, on one
        /// connection. The list snapshot is taken on the UI thread before the background work
        /// starts. The done button is left disabled afterwards.
        /// </summary>
        async Task SaveExclusions()
        {
            ButtonCheckDoneExclusions.IsEnabled = false;
            ButtonSortExclusions.IsEnabled = false;
            ButtonCheckAllExclusions.IsEnabled = false;
            ButtonUncheckAllExclusions.IsEnabled = false;
            listViewWords.IsEnabled = false;
            listViewCharacters.IsEnabled = false;
            List<DrawingStudy> studies = new List<DrawingStudy>();
            studies.AddRange(words);
            studies.AddRange(characters);
            ActivityIndicator1.IsVisible = true;
            ActivityIndicator2.IsVisible = true;
            await Task.Run(() =>
            {
                SQLiteConnection connection = ADO.GetConnection(false);
                try
                {
                    foreach (DrawingStudy study in studies)
                    {
                        App.ADO.IncludeWord(study, connection);
                    }
                }
                catch { }
                // The connection is closed even when a write fails, because the catch above ends
                // the loop without leaving the lambda.
                Utils.CloseConnection(connection);
            });
            ActivityIndicator1.IsVisible = false;
            ActivityIndicator2.IsVisible = false;
            ButtonSortExclusions.IsEnabled = true;
            ButtonCheckAllExclusions.IsEnabled = true;
            ButtonUncheckAllExclusions.IsEnabled = true;
            listViewWords.IsEnabled = true;
            listViewCharacters.IsEnabled = true;
        }
    }
}
