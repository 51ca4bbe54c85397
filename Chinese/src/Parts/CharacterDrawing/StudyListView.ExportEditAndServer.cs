/*
 * Drives a drawing-study list screen: exporting, grouping, search, edit mode, and loading a server
 * list's words. Server loading flows from LoadServerList, which resets the word collections, to
 * GetDrawings, which posts to the server and stores the returned words in serverWordList.
 * LoadServerWords then turns those words into DrawingStudy entries in words and wordsView and
 * binds them to listViewWords. SetCharactersOnly then decides whether the list holds only single
 * characters. Loads compare currentUuid with the uuid they were started for and stop when they
 * differ, so a load started for an earlier list does not overwrite a newer one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Chinese.Parts.CharacterDrawing.Views;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Chinese.Parts.CharacterDrawing
{
    public partial class StudyListView : CustomContentView
    {
        /// <summary>
        /// Shows an action sheet of export choices. The choice sets the ExportType and picks which
        /// list view's displayed items are exported. Mail is composed here directly, while every
        /// other choice opens an ExportView in a modal page.
        /// </summary>
        async Task ExportButtonPressed()
        {
            string actionExportMail = Localization.Language[App.Language].ExportMail;
            string actionExportItems = Localization.Language[App.Language].ExportItems;
            string actionExportCharacters = Localization.Language[App.Language].ExportCharacters;
            string actionExportWritingSheet = Localization.Language[App.Language].ExportWritingSheet;

            // The Characters option is offered only when the character-info grid is hidden. It is
            // inserted at index 2 so the order becomes Mail, Items, Characters, Writing sheet.
            // With the grid visible only three options appear.
            List<string> operations = new List<string> { actionExportMail, actionExportItems, actionExportWritingSheet };
            if (GridCharactersInfo.IsVisible == false)
            {
                operations.Insert(2, actionExportCharacters);
            }
            // The result is the text of the tapped button and is matched against the localized
            // labels below. Cancel or any other result matches none of them, so export stays None
            // and nothing opens.
            string action = await ParentContentPage.DisplayCustomActionSheet(Localization.Language[App.Language].Export, Localization.Language[App.Language].Cancel, null, operations.ToArray());


            ExportType export = ExportType.None;

            List<Classes.DrawingStudy> studies = null;

            if (action == actionExportMail)
            {
                export = ExportType.Items;
                // Mail sends characters when the list is characters-only or the second tab is
                // selected. On the second tab the characters list view is read; otherwise the
                // words list view is read, which already holds single characters in
                // characters-only mode.
                if (GridCharactersInfo.IsVisible || TabView.SelectedIndex == 1)
                {
                    export = ExportType.Characters;
                    if (TabView.SelectedIndex == 1)
                    {
                        studies = listViewCharacters.DataSource.DisplayItems.OfType<Classes.DrawingStudy>().ToList();
                    }
                    else
                    {
                        studies = listViewWords.DataSource.DisplayItems.OfType<Classes.DrawingStudy>().ToList();
                    }
                }
                else
                {
                    studies = listViewWords.DataSource.DisplayItems.OfType<Classes.DrawingStudy>().ToList();
                }

                try
                {
                    // The analytics event name is always built from the French strings, whatever
                    // the current language.
                    Analytics.TrackEvent(Localization.Language[Languages.French].Study + " : " + Localization.Language[Languages.French].SendMail);
                    // The body is the list name and the kind label, then each study's WORD on its
                    // own CRLF line. For example, a list named "HSK" with 你 and 好 gives "HSK -
                    // Items \r\n\r\n你\r\n好" when the kind is Items.
                    string studyList = DrawingList.NAME + " - " + (export == ExportType.Items ? Localization.Label.Items : Localization.Label.Characters) + " \r\n";
                    foreach (var study in studies)
                    {
                        studyList += "\r\n" + study.WORD;
                    }

                    await Email.ComposeAsync(new EmailMessage
                    {
                        Subject = "Chinese Guru - " + (export == ExportType.Items ? Localization.Label.Items : Localization.Label.Characters),
                        Body = studyList,
                    });
                }
                catch (Exception)
                {
                    // Email is not supported on this device
                    await ParentContentPage.DisplayAlert("", Localization.Language[App.Language].NoMailClient, "OK");
                }


                // Reset so the export-page block at the end of the method is skipped after
                // mailing.
                export = ExportType.None;
            }
            else if (action == actionExportItems)
            {
                // Items are read from the words list view, but a characters-only list is labelled
                // as a Characters export.
                export = ExportType.Items;
                studies = listViewWords.DataSource.DisplayItems.OfType<Classes.DrawingStudy>().ToList();
                if (GridCharactersInfo.IsVisible)
                {
                    export = ExportType.Characters;
                }
            }
            else if (action == actionExportCharacters)
            {
                export = ExportType.Characters;
                // The characters list may not have been built yet if its tab was never opened, so
                // it is loaded first. The activity indicator is shown meanwhile, and its toggles
                // are posted to the main thread.
                if ((characters?.Count ?? 0) == 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ActivityIndicator1.IsVisible = true;
                    });
                    await LoadCharacters();
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ActivityIndicator1.IsVisible = false;
                    });
                }
                // DisplayItems is the data source's current view, so the export follows whatever
                // filtering and sorting the list shows.
                studies = listViewCharacters.DataSource.DisplayItems.OfType<Classes.DrawingStudy>().ToList();
            }
            else if (action == actionExportWritingSheet)
            {
                export = ExportType.WritingSheet;
                // A writing sheet of a normal list uses its distinct characters, loading them if
                // needed. A characters-only list uses its words list view directly.
                if (GridCharactersInfo.IsVisible == false)
                {
                    if ((characters?.Count ?? 0) == 0)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            ActivityIndicator1.IsVisible = true;
                        });
                        await LoadCharacters();
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            ActivityIndicator1.IsVisible = false;
                        });
                    }
                    studies = listViewCharacters.DataSource.DisplayItems.OfType<Classes.DrawingStudy>().ToList();
                }
                else
                {
                    studies = listViewWords.DataSource.DisplayItems.OfType<Classes.DrawingStudy>().ToList();
                }
            }

            if (export != ExportType.None)
            {
                Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + " : Exports");

                MainContentPage page = new MainContentPage(true)
                {
                    Title = Localization.Language[App.Language].Export,
                    SeparatorVisibility = SeparatorVisibility.None
                };
                // studies.ToList() hands ExportView its own list object, so later changes to the
                // local variable do not affect it.
                ExportView content = new ExportView(ParentNavigationPage, page, export, studies.ToList(), DrawingList);
                page.Content = content;


                await Navigation.PushModalAsync(new CustomNavigationPage(page, false, true) { RemoveSeparator = true, IsFormSheet = true, IsModal = true });
            }
        }

        /// <summary>
        /// With toggle true, grouping is switched: removed if present, added if absent. With toggle
        /// false, the current state is kept but rebuilt: an ungrouped list stays ungrouped, and a
        /// grouped one gets fresh descriptors for its list type. SetEditionView relies on this when
        /// leaving edit mode.
        /// </summary>
        async Task ToggleGrouping(bool toggle = true)
        {

            if ((toggle == true && listViewWords.DataSource.GroupDescriptors.Count > 0) || (toggle == false && listViewWords.DataSource.GroupDescriptors.Count == 0))
            {
                listViewWords.DataSource.GroupDescriptors.Clear();
                listViewWords.DataSource.SortDescriptors.Clear();
                headerData.IsBottomSeparatorVisible = true;
                App.Settings.IsGroupingDrawingStudies = false;
            }
            else
            {
                listViewWords.DataSource.GroupDescriptors.Clear();
                listViewWords.DataSource.SortDescriptors.Clear();
                // Lists of type List are grouped by SECTION, and other list types by
                // GroupNameError. A sort descriptor on the same property orders the groups.
                if (DrawingList.ListType == DrawingListType.List)
                {
                    listViewWords.DataSource.GroupDescriptors.Add(new GroupDescriptor() { PropertyName = "SECTION" });
                    listViewWords.DataSource.SortDescriptors.Add(new SortDescriptor() { PropertyName = "SECTION" });
                }
                else
                {
                    listViewWords.DataSource.GroupDescriptors.Add(new GroupDescriptor() { PropertyName = "GroupNameError" });
                    listViewWords.DataSource.SortDescriptors.Add(new SortDescriptor() { PropertyName = "GroupNameError" });
                }
                headerData.IsBottomSeparatorVisible = false;
                App.Settings.IsGroupingDrawingStudies = true;
            }
            // The grouping choice is persisted in App.Settings, and in edit mode the exclusions
            // are re-sorted to match the new grouping.
            await App.Settings.Save();
            if (ParentContentPage.IsEditing)
            {
                SortExclusions();
            }
        }

        async Task ToggleSearch()
        {
            // The full search-bar height is measured once, from DummySearchBar, the first time
            // search is toggled, and then reused for every show animation.
            if (searchBarHeight == 0)
            {
                searchBarHeight = DummySearchBar.Height;
            }
            // Stops any running show or hide animation on this view so the two height animations
            // never run at once.
            this.CancelAnimations();

            if (searchOpen == false)
            {
                searchOpen = true;
                Utils.Forget(searchBar.FadeTo(1));
                // Opening animates HeightRequest from the bar's current height to the measured
                // height over 250 ms. It focuses the bar immediately and again when the animation
                // ends.
                new Animation((double d) => { searchBar.HeightRequest = d; },
                    searchBar.Height, searchBarHeight)
                .Commit(this, "searchshow", length: 250, easing: Easing.Linear, finished: (d, b) =>
                {
                    searchBar.Focus();
                });
                searchBar.Focus();
                if (Device.RuntimePlatform == Device.Android)
                {
                    SearchBarSeparator.IsVisible = true;
                }
            }
            else
            {
                searchOpen = false;
                if (Device.RuntimePlatform == Device.Android)
                {
                    SearchBarSeparator.IsVisible = false;
                }
                Utils.Forget(searchBar.FadeTo(0));
                searchBar.Text = "";
                searchBar.Unfocus();
                // Closing clears the query text before shrinking the bar to height 0.
                new Animation((double d) => { searchBar.HeightRequest = d; },
                    searchBar.Height, 0)
                .Commit(this, "searchhide", length: 250, easing: Easing.Linear);
            }
        }

        /// <summary>
        /// The parameter works inverted: true disables the surrounding UI and false restores it. On
        /// tablets the drawing view and its pages are disabled and dimmed to 0.6 opacity; on phones
        /// only the back button changes. The tab bar callback receives the parameter as is.
        /// UpdateList calls this with true before its work and with false in its finally block.
        /// </summary>
        private void EnableDisable(bool enable)
        {
            if (enable == false)
            {
                if (Utils.IsTablet())
                {
                    HomePage.DrawView.IsEnabled = true;
                    HomePage.DrawView.ParentNavigationPage.IsEnabled = true;
                    HomePage.DrawView.ParentContentPage.IsEnabled = true;
                    HomePage.DrawView.Opacity = 1;
                    HomePage.DrawView.ParentNavigationPage.Opacity = 1;
                    HomePage.DrawView.ParentContentPage.Opacity = 1;
                }
                else
                {
                    ParentContentPage.EnableDisableBackButton(true);
                }
                HomePage.Instance.DisableTabBar?.Invoke(false);
            }
            else
            {
                if (Utils.IsTablet())
                {
                    HomePage.DrawView.IsEnabled = false;
                    HomePage.DrawView.ParentNavigationPage.IsEnabled = false;
                    HomePage.DrawView.ParentContentPage.IsEnabled = false;
                    HomePage.DrawView.Opacity = 0.6;
                    HomePage.DrawView.ParentNavigationPage.Opacity = 0.6;
                    HomePage.DrawView.ParentContentPage.Opacity = 0.6;
                }
                else
                {
                    ParentContentPage.EnableDisableBackButton(false);
                }
                HomePage.Instance.DisableTabBar?.Invoke(true);
            }
        }

        public async Task ToggleList(bool toggled, bool updateDrawView) => await UpdateSwitch(toggled, updateDrawView);

        private void OnScrolled(object sender, ScrolledEventArgs e)
        {
            HandleScroll(e.ScrollY);
        }

        /// <summary>
        /// Outside edit mode, separator 1 appears once scrolled more than 4 units. In edit mode,
        /// separator 2 appears on any scroll. At the top, each separator is hidden only on iOS.
        /// </summary>
        private void HandleScroll(double scrollY)
        {
            if (ParentContentPage.IsEditing == false)
            {
                if (scrollY - 4 > 0)
                {
                    TabViewSeparator1.IsVisible = true;
                }
                else
                {
                    TabViewSeparator1.IsVisible = Device.RuntimePlatform != Device.iOS;
                }
            }
            else
            {
                if (scrollY > 0)
                {
                    TabViewSeparator2.IsVisible = true;
                }
                else
                {
                    TabViewSeparator2.IsVisible = Device.RuntimePlatform != Device.iOS;
                }
            }
        }

        /// <summary>
        /// Switches the layout between normal and edit mode according to
        /// ParentContentPage.IsEditing. In both modes it then refreshes both data sources and the
        /// toolbar, and it snapshots each word's INCLUDED flag into wordsBackup.
        /// </summary>
        private async void SetEditionView()
        {
            if (ParentContentPage.IsEditing == false)
            {
                // Leaving edit mode clears the filters and moves both grids back to span rows 2
                // and 3. It pushes the exclusions grid behind them and restores the normal group
                // header. ToggleGrouping(false) then rebuilds grouping without changing whether it
                // is on.
                TabView.IsEnabled = true;
                headerData.HeaderVisible = true;
                GridExclusions.IsVisible = false;

                TabViewSeparator1.IsVisible = true;
                TabViewSeparator2.IsVisible = false;
                listViewWords.DataSource.Filter = null;
                listViewCharacters.DataSource.Filter = null;
                listViewWords.DataSource.LiveDataUpdateMode = LiveDataUpdateMode.Default;
                Grid.SetRow(GridWords, 2); Grid.SetRowSpan(GridWords, 2);
                Grid.SetRow(GridCharacters, 2); Grid.SetRowSpan(GridCharacters, 2);
                GridMain.LowerChild(GridExclusions); GridMain.LowerChild(GridExclusions); GridMain.LowerChild(GridExclusions); GridMain.LowerChild(GridExclusions);
                wordsBackup?.Clear();

                listViewWords.GroupHeaderTemplate = (DataTemplate)Resources["GroupHeaderTemplate"];
                await ToggleGrouping(false);
            }
            else
            {
                // Entering edit mode forces the first tab and locks tab switching. It moves both
                // grids to row 3 under the exclusions grid. AllowDataShaping lets edited items
                // re-sort and re-filter live, and every word's Modified flag is reset before the
                // exclusions are sorted.
                TabView.SelectedIndex = 0;
                TabView.IsEnabled = false;
                headerData.HeaderVisible = false;
                GridExclusions.IsVisible = true;

                TabViewSeparator1.IsVisible = Device.RuntimePlatform == Device.Android;
                TabViewSeparator2.IsVisible = false;
                listViewWords.DataSource.LiveDataUpdateMode = LiveDataUpdateMode.AllowDataShaping;
                words.ForEach(x => x.Modified = false);
                SortExclusions();

                Grid.SetRow(GridWords, 3); Grid.SetRowSpan(GridWords, 1);
                Grid.SetRow(GridCharacters, 3); Grid.SetRowSpan(GridCharacters, 1);
                GridMain.RaiseChild(GridExclusions); GridMain.RaiseChild(GridExclusions); GridMain.RaiseChild(GridExclusions); GridMain.RaiseChild(GridExclusions);
                listViewWords.GroupHeaderTemplate = (DataTemplate)Resources["GroupHeaderCheckTemplate"];
            }
            ButtonCheckDoneExclusions.IsEnabled = false;
            listViewWords.DataSource.Refresh();
            listViewCharacters.DataSource.Refresh();
            SetToolbarItemsButtons(ParentContentPage.IsEditing);
            foreach (var study in wordsView)
            {
                study.IsEditing = ParentContentPage.IsEditing;
            }
            if (words != null)
            {
                // The ContainsKey check skips a DrawingStudy already added, since Dictionary.Add
                // throws on a duplicate key.
                wordsBackup = new Dictionary<Classes.DrawingStudy, bool>();
                foreach (var word in words)
                {
                    if (wordsBackup.ContainsKey(word) == false)
                    {
                        wordsBackup.Add(word, word.INCLUDED);
                    }
                }
            }
            // Runs the tab-change handler directly with null event args so tab-specific state is
            // reapplied, then restores the selected tab.
            var index = TabView.SelectedIndex;
            TabView_SelectionChanged(TabView, null);
            TabView.SelectedIndex = index;
        }

        /// <summary>
        /// Copies the list name and description into the header. The description is shown only when
        /// it is not blank after trimming. With reload set, all word collections are cleared and
        /// refilled from local storage or the server for currentUuid before SetReady.
        /// </summary>
        public async Task SetDrawingListInformations(bool reload = false)
        {
            headerData.Label1 = DrawingList.NAME;
            if (string.IsNullOrEmpty(DrawingList.DESCRIPTION?.Trim()) == false)
            {
                headerData.Label2 = DrawingList.DESCRIPTION.Trim();
                headerData.Label2Visible = true;
            }
            else
            {
                headerData.Label2Visible = false;
            }

            if (reload == true)
            {
                words?.Clear();
                characters?.Clear();
                serverWordList?.Clear();
                if (DrawingList.IsLocalList)
                {
                    await LoadWords(currentUuid);
                }
                else
                {
                    await LoadServerList(currentUuid);
                }
            }
            SetReady();
        }


        async Task UpdateList()
        {
            string action = Localization.Language[App.Language].UpdateConfirmation;
            // The confirmation text is passed as the sheet's destructive button, so only tapping
            // that button starts the update.
            if (await ParentContentPage.DisplayCustomActionSheet(Localization.Language[App.Language].Update2, Localization.Language[App.Language].Cancel, action, "\uF56D") == action)
            {
                EnableDisable(true);
                listViewWords.IsEnabled = false;
                listViewCharacters.IsEnabled = false;
                try
                {
                    // Called with a null uuid, the word-building step returns early at its
                    // currentUuid check unless currentUuid is also null. This call therefore
                    // mainly refreshes serverWordList, the update date and the description. The
                    // next call fills words with loadOnly, leaving the UI bindings untouched.
                    await LoadServerList(null);
                    await LoadServerWords(currentUuid, true);
                    await AddDrawingList(DrawingList, false);
                }
                finally
                {
                    // The finally block restores the surrounding UI and both list views and hides
                    // both indicators, even when a load step throws.
                    EnableDisable(false);
                    listViewWords.IsEnabled = true;
                    listViewCharacters.IsEnabled = true;
                    ActivityIndicator1.IsVisible = false;
                    ActivityIndicator2.IsVisible = false;
                }

            }
        }

        /// <summary>
        /// Uses 3 columns on a tablet that is not split, or is in a wide split view, and 2 columns
        /// otherwise. Layouts are replaced only when the words list's span differs, so repeated
        /// calls leave an existing layout in place.
        /// </summary>
        void SetListViewColumns()
        {
            try
            {
                if (Device.Idiom == TargetIdiom.Tablet && (App.IsSplitView == false || App.IsWideSplitView))
                {
                    if ((listViewWords.LayoutManager as GridLayout)?.SpanCount != 3)
                    {
                        listViewWords.LayoutManager = new GridLayout() { SpanCount = 3 };
                        listViewCharacters.LayoutManager = new GridLayout() { SpanCount = 3 };
                        listViewWords.Columns = 3;
                        listViewCharacters.Columns = 3;
                    }
                }
                else
                {
                    if ((listViewWords.LayoutManager as GridLayout)?.SpanCount != 2)
                    {
                        listViewWords.LayoutManager = new GridLayout() { SpanCount = 2 };
                        listViewCharacters.LayoutManager = new GridLayout() { SpanCount = 2 };
                        listViewWords.Columns = 2;
                        listViewCharacters.Columns = 2;
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Counts the distinct characters across all words and shows the count in both labels. It
        /// returns true, switching to character templates and the character-info grid, when the
        /// list is characters-only. For example, words 你好 and 好人 give 你好人, a count of 3.
        /// </summary>
        bool SetCharactersOnly()
        {
            if (Device.RuntimePlatform == Device.iOS && App.IsDarkTheme == false)
            {
                TabViewSeparator1.IsVisible = false;
            }
            bool value = false;
            string characters = "";
            foreach (Classes.DrawingStudy study in words)
            {
                var wordCharacters = string.Join("", study.WORD.Distinct());
                for (int i = 0; i < wordCharacters.Length; i++)
                {
                    char c = wordCharacters[i];
                    if (characters.Contains(c) == false)
                    {
                        characters += c;
                    }
                }
            }
            int count = characters.Length;
            LabelCharacterCount.Text = count.ToString();
            LabelCharacterCount2.Text = count.ToString();
            if (Device.RuntimePlatform == Device.Android)
            {
                FrameCharacterCount.IsVisible = true;
                FrameCharacterCount2.IsVisible = true;
            }
            // The list is characters-only when it has at least one entry and no entry's trimmed
            // Word is longer than one character. An empty or null list is never characters-only.
            if (words?.Count > 0 && words.Exists(x => x.Word?.Trim().Length > 1) == false)
            {
                IsCharactersOnly = true;
                TabView.SelectedIndex = 0;
                GridCharactersInfo.IsVisible = true;
                value = true;

                listViewWords.ItemTemplate = (DataTemplate)Resources[Device.RuntimePlatform == Device.Android ? "AndroidCharacterTemplate" : "iOSCharacterTemplate"];
            }
            else
            {
                IsCharactersOnly = false;
                TabView.IsVisible = true;
                GridCharactersInfo.IsVisible = false;
                value = false;
                headerData.ShowCharactersProgressionButtons = false;

                listViewWords.ItemTemplate = (DataTemplate)Resources[Device.RuntimePlatform == Device.Android ? "AndroidWordTemplate" : "iOSWordTemplate"];
            }

            // Progression buttons are shown only for the List, All and Favorites list types.
            if (DrawingList.ListType == DrawingListType.List || DrawingList.ListType == DrawingListType.All || DrawingList.ListType == DrawingListType.Favorites)
            {
                headerData.ShowProgressionButtons = true;  // Learning mod buttons
            }
            else
            {
                headerData.ShowProgressionButtons = false;  // Learning mod buttons
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                listViewWords.RefreshView();
            }
            return value;
        }

        /// <summary>
        /// Fetches a server list's words (GetDrawings) into new word collections.
        /// </summary>
        async Task LoadServerList(string uuid)
        {
            // Fresh collections are created before fetching, so words from a previously shown list
            // never mix with the new ones.
            words = new List<Classes.DrawingStudy>();
            wordsView = new ObservableCollection<Classes.DrawingStudy>();
            await GetDrawings(uuid);
        }

        /// <summary>
        /// Without a connection it only shows an alert and loads nothing. Otherwise it posts
        /// getdrawinglist and expects a non-empty list.words array. Each element becomes a string
        /// in serverWordList, and date_maj and description update the DrawingList. A response with
        /// no words shows an error, a null response shows nothing, and any exception shows a
        /// network error.
        /// </summary>
        async Task GetDrawings(string uuid)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                await ParentContentPage.DisplayAlert(Localization.Language[App.Language].NetworkConnection, Localization.Language[App.Language].NetworkNoConnection, "OK");
            }
            else
            {
                try
                {
                    headerData.SwitchVisible = false;

                    var j = await App.Connection.PostAsync("getdrawinglist", new JObject(
                                                    new JProperty("uuid", Utils.XORDecrypt("com.example.chinese")),
                                                    new JProperty("list_uuid", Utils.XORDecrypt(DrawingList.UUID)))
                                                    , "chinese");

                    if (j?["list"]?["words"] != null && j?["list"]?["words"].Children().Count() > 0)
                    {
                        try
                        {
                            serverWordList = j["list"]["words"]
                                            .Children()
                                            .Select(x => x.ToString())
                                            .ToList();

                            DrawingList.NEW_DATE = j["list"].Value<long>("date_maj");
                            DrawingList.DESCRIPTION = j["list"].Value<string>("description");

                            await LoadServerWords(uuid);
                        }
                        catch(Exception e)
                        {
                            await ParentContentPage.DisplayAlert("ERREUR", Localization.Language[App.Language].NetworkError, "OK");
                        }
                    }
                    else if(j != null)
                    {
                        await ParentContentPage.DisplayAlert("ERREUR", Localization.Language[App.Language].NetworkError, "OK");
                    }
                }
                catch (Exception e)
                {
                    await ParentContentPage.DisplayAlert("ERREUR", Localization.Language[App.Language].NetworkError, "OK");
                }
            }
        }

        async Task LoadServerWords(string uuid, bool loadOnly = false)
        {
            try
            {
                ActivityIndicator1.IsVisible = true;
                bool cancel = false;

                Dictionary<string, string> sections = new Dictionary<string, string>();
                if (DrawingList.Words == null)
                {
                    // When DrawingList has no Words, entries are built from serverWordList on a
                    // background thread. Each line's rank, starting from 1, becomes its Index, and
                    // the Exists check skips an index already present in words.
                    await Task.Run(() =>
                    {
                        // The server sends the words alone: a line's index is its rank, from 1, and it
                        // has no section or group.
                        foreach (var line in serverWordList.Select((word, i) => new { Index = (i + 1).ToString(), Word = word, Section = "", GroupName = "" }))
                        {
                            // Checked on every line: if another list was opened meanwhile,
                            // building stops. The check after Task.Run then ends the whole method.
                            if (currentUuid != uuid)
                            {
                                cancel = true;
                                return;
                            }

                            if (int.TryParse(line.Index, out int index) && index > 0)
                            {
                                if (loadOnly == false)
                                {
                                    if (words.Exists(x => x.Index == index) == false)
                                    {
                                        // words and wordsView each get their own DrawingStudy
                                        // instance for the same entry.
                                        words.Add(new Classes.DrawingStudy(index, line.Word, line.Section, line.GroupName));
                                        wordsView.Add(new Classes.DrawingStudy(index, line.Word, line.Section, line.GroupName));
                                    }
                                }
                                else
                                {
                                    if (words.Exists(x => x.Index == index) == false)
                                    {
                                        words.Add(new Classes.DrawingStudy(index, line.Word, line.Section, line.GroupName));
                                    }
                                }
                            }
                        }
                    });
                }
                else
                {
                    // A list that already carries its Words reuses that list as words, and
                    // wordsView gets a new collection over it.
                    words = DrawingList.Words;
                    if (loadOnly == false)
                    {
                        wordsView = new ObservableCollection<Classes.DrawingStudy>(DrawingList.Words);
                    }
                }
                if (currentUuid != uuid)
                {
                    cancel = true;
                    return;
                }
                // With loadOnly set, only words is filled and the view, counts and header are left
                // as they were.
                if (loadOnly == false)
                {
                    listViewWords.DataSource.GroupDescriptors.Clear();
                    listViewWords.DataSource.SortDescriptors.Clear();
                    // Grouping by GroupName is added only when some word has a non-blank
                    // GroupName. Words built from serverWordList all have an empty one, so such
                    // lists stay ungrouped.
                    if (words.Exists(x => string.IsNullOrEmpty(x.GroupName?.Trim()) == false))
                    {
                        listViewWords.DataSource.GroupDescriptors.Add(new GroupDescriptor() { PropertyName = "GroupName" });
                        listViewWords.DataSource.SortDescriptors.Add(new SortDescriptor() { PropertyName = "GroupName" });
                    }
                    listViewWords.ItemsSource = wordsView;

                    LabelWordCount.Text = words.Count.ToString();
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        FrameWordCount.IsVisible = true;
                    }

                    if (!SetCharactersOnly())
                    {
                        headerData.ShowCharactersProgressionButtons = false;
                    }
                    else
                    {
                        headerData.ShowCharactersProgressionButtons = true;  // Learning mod buttons
                    }

                    ParentContentPage.Title = Utils.IsTablet() ? DrawingList.NAME : "";
                    ActivityIndicator1.IsVisible = false;
                    Overlay1.IsVisible = false;
                    headerData.Button2Enabled = true;
                    SetReady();
                    UpdateCounts();
                    headerData.SwitchVisible = false;
                    headerData.ShowButtons = false;
                    GridTabView.IsEnabled = true;
                    // The header's bottom separator is shown only when the list is ungrouped,
                    // since group headers supply their own.
                    if (listViewWords.DataSource.GroupDescriptors.Count == 0)
                    {
                        headerData.IsBottomSeparatorVisible = true;
                    }
                    else
                    {
                        headerData.IsBottomSeparatorVisible = false;
                    }
                }


            }
            catch (Exception e)
            {

                // Any failure while loading shows the full exception text in an alert.
                await ParentContentPage.DisplayAlert("ERREUR", e.ToString(), "OK");
            }
        }
    }
}
