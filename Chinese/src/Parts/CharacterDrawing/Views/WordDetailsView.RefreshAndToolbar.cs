/*
 * Drives the word details page: the first load, switching to a newly selected word, the toolbar,
 * and the actions in the overflow sheet. Refresh clears the per-word state (loaded flags, list
 * sources, stroke data) and then calls LoadPage. LoadPage opens a connection, runs LoadWord,
 * closes the connection, and on success may play audio and record history. After loading, Refresh
 * re-runs the segment handler and rebuilds the examples grouping so the visible segment fills with
 * the new word. Toolbar buttons and sheet entries push modal pages, toggle and save settings
 * before reloading the word, or hand off to other apps, email and the clipboard. ShowChinese and
 * ShowOtherCharacter open a copy of the current study with its traditional flag flipped, using a
 * picker popup when there are several candidates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using SQLite;

using Microsoft.AppCenter.Analytics;
using Syncfusion.DataSource;

using Chinese.Classes;
using Chinese.Interfaces;
using Chinese.Parts.Classes;

namespace Chinese.Parts.CharacterDrawing.Views
{
    public partial class WordDetailsView : MainContentPage
    {
        #region Load once
        /// <summary>
        /// The full load runs only the first time. Later calls only refresh the writing view, and
        /// only when the stroke-order segment (2) is showing and writing was already set up.
        /// </summary>
        async Task Load()
        {
            if (!loadedOnce)
            {
                // The flag is set before the await, so a second call made while LoadPage is still
                // running takes the else branch instead of starting another load.
                loadedOnce = true;
                GridExamples.IsVisible = false;
                await LoadPage();
            }
            else if (SelectedSegment == 2 && writingDone)
            {
                SetWriting();
            }
        }
        #endregion

        #region Refresh
        /// <summary>
        /// Switches the page to a new selection. The Android toolbar is rebuilt on every refresh.
        /// If the activity indicator is still running for the same word, the method returns early,
        /// so a repeated selection does not start a second load.
        /// </summary>
        public async Task Refresh(DrawingStudy selection)
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                SetToolbarItems();
                if (ActivityIndicator.IsRunning && selection.WORD == drawingStudy.WORD)
                {
                    return;
                }
            }

            // Every per-word flag is reset before LoadPage. This lets the segment handler and
            // SetWriting treat lists, examples and writing as not yet loaded for the new word.
            oldWidth = 0;
            loadingOk = true;
            drawingStudy = selection;
            word = selection.WORD;
            pinyin = selection.Pinyin;
            loadedListEntries = false;
            loadedExamples = false;
            writingDone = false;

            if (Device.RuntimePlatform == Device.iOS && Utils.IsTablet())
            {
                ScrollViewDetails.ForceLayout();
            }

            // Setting the item sources to null matters. ParentContentPageOnSelectedSegmentChanged
            // checks for null sources to decide whether to log the first viewing of references or
            // examples.
            listViewListEntries.ItemsSource=null;
            listViewExamples.ItemsSource=null;

            viewDetails?.Clear();
            viewExamples?.Clear();
            viewListEntries?.Clear();

            // Stroke data from the previous word is dropped so the stroke-order segment cannot
            // show it for the new one.
            strokes = null;
            strokeViews?.Clear();

            // The strokes grid is shown only for single-character words. A two-character word such
            // as one of length 2 hides it.
            if (selection.WORD.Length == 1)
            {
                GridStrokes.IsVisible = true;
            }
            else
            {
                GridStrokes.IsVisible = false;
            }

            // The order matters. LoadPage must fill the word data first, then the segment handler,
            // the examples grouping and the tab selection handler work on the new word.
            await LoadPage();

            // Called directly with a null sender and the current segment, so the visible segment
            // reloads as if the user had just selected it.
            ParentContentPageOnSelectedSegmentChanged(null, SelectedSegment);

            SetExamplesListView();

            TabView_SelectionChanged(TabViewExamples, null);
        }

        /// <summary>
        /// Loads the current word from the database and then applies post-load effects. On Android
        /// the activity indicator is started first; Refresh checks it to ignore repeated
        /// selections.
        /// </summary>
        async Task LoadPage()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                ActivityIndicator.IsRunning = true;
            }

            // A new GUID is generated on each call, so every load gets its own identifier.
            currentUuid = Guid.NewGuid().ToString();
            // The connection is closed in the finally block even if LoadWord throws. The null
            // check covers GetConnection returning no connection.
            var connection = ADO.GetConnection(false);
            try
            {
                await LoadWord(connection);
            }
            finally
            {
                if (connection != null)
                {
                    Utils.CloseConnection(connection);
                }
            }

            // loadingOk gates the side effects. Refresh sets it to true before loading, so these
            // steps run only when it is still true after LoadWord.
            if (loadingOk)
            {
                if (App.Settings.ReadPinyinDefinition && showPractice)
                {
                    // Audio plays automatically only when the read-aloud setting is on and
                    // showPractice is set.
                    PlayAudio();
                }

                // History and dictionary counts are updated only when the tab view is not on index
                // 2.
                if (TabView.SelectedIndex != 2)
                {
                    // The history write runs on a thread-pool task and is awaited, so the UI
                    // thread stays free while the database updates.
                    await Task.Run(() => { App.ADO.UpdateHistory(drawingStudy); });

                    if (HomePage.DictionaryView != null)
                    {
                        await HomePage.DictionaryView?.UpdateCounts();
                    }
                }
            }
        }
        #endregion

        #region Handling tabs & listviews
        /// <summary>
        /// Rebuilds the grouping and sorting of the examples list. The descriptor collections are
        /// cleared first, so repeated calls from Refresh and the segment handler do not stack
        /// duplicate groups.
        /// </summary>
        void SetExamplesListView()
        {
            listViewExamples.DataSource.GroupDescriptors.Clear();
            listViewExamples.DataSource.SortDescriptors.Clear();

            GroupDescriptor groupDescriptor = new GroupDescriptor()
            {
                PropertyName = "GroupName",
                KeySelector = (object obj) =>
                {
                    // Items that are not a DictionaryEntry, or that have a null GroupName, fall
                    // through to the empty group key.
                    string group = (obj as DictionaryEntry)?.GroupName;
                    // For a piped group name the last segment becomes the key. For example,
                    // "A|B|C" splits into three parts and groups under "C"; a name without a pipe
                    // is used as is.
                    if (group?.Contains("|") == true)
                    {
                        string[] split = group.Split('|');
                        return split[split.Length - 1];
                    }

                    return group ?? "";
                }
            };
            listViewExamples.DataSource.GroupDescriptors.Add(groupDescriptor);
            // Groups are ordered by ascending GroupIndex, independent of how the group keys
            // compare as text.
            listViewExamples.DataSource.SortDescriptors.Add(new SortDescriptor("GroupIndex", Syncfusion.DataSource.ListSortDirection.Ascending));
        }

        /// <summary>
        /// Called when the segment changes and directly from Refresh. SetGridVisibility shows the
        /// segment's grid: 0 the details, 1 the lists holding the word and the examples, 2 the
        /// stroke order.
        /// </summary>
        async void ParentContentPageOnSelectedSegmentChanged(object sender, int e)
        {
            // SetGridVisibility runs first so the right grid is visible before any list work below
            // starts.
            SetGridVisibility();
            if (SelectedSegment == 1)
            {
                // An examples view is logged only while the examples source is still null, meaning
                // it has not been filled since the last Refresh. Switching back and forth later
                // does not log again.
                if (TabViewExamples.SelectedIndex == 1 && listViewExamples.ItemsSource == null)
                {
                    // Analytics attribute keys and event names come from the French strings
                    // whatever the app language is, so events stay comparable across languages.
                    Dictionary<string, string> attribs = new Dictionary<string, string>
                    {
                        { Localization.Language[Languages.French].Element_study, word },
                    };
                    Analytics.TrackEvent(Localization.Language[Languages.French].Study + " : " + Localization.Language[Languages.French].See_examples, attribs);
                }
                if (TabViewExamples.SelectedIndex == 0 && listViewListEntries.ItemsSource == null)
                {
                    Dictionary<string, string> attribs = new Dictionary<string, string>
                    {
                        { Localization.Language[Languages.French].Element_study, word },
                    };
                    Analytics.TrackEvent(Localization.Language[Languages.French].Study + " : " + Localization.Language[Languages.French].ViewReferences, attribs);
                }
                // loadedExamples makes this segment set up the grouping once per word; Refresh
                // resets it to false.
                if (!loadedExamples)
                {
                    loadedExamples = true;
                    SetExamplesListView();
                }
                // The current inner tab is re-applied so its list is filled for the current word.
                TabView_SelectionChanged(TabViewExamples, null);
            }
            else
            {
                if (SelectedSegment == 2)
                {
                    Analytics.TrackEvent(Localization.Language[Languages.French].Study + " : " + Localization.Language[Languages.French].Alone_character_drawing);
                }
            }
        }

        #endregion

        /// <summary>
        /// Controls the main separator from the scroll offset. In segment 0 it shows once the
        /// content has scrolled below the top; at the top it shows on every platform except iOS.
        /// Segment 1 always uses the platform rule, and other segments leave it unchanged.
        /// </summary>
        void HandleScroll(double scrollY)
        {
            if (SelectedSegment == 0)
            {
                if (scrollY > 0)
                {
                    MainSeparator.IsVisible = true;
                }
                else
                {
                    MainSeparator.IsVisible = Device.RuntimePlatform != Device.iOS;
                }
            }
            else
            {
                if (SelectedSegment == 1)
                {
                    MainSeparator.IsVisible = Device.RuntimePlatform != Device.iOS;
                }
            }
        }
        /// <summary>
        /// Rebuilds the toolbar from scratch. Android places every button in CustomToolbarItems,
        /// including tasks, progress and audio, which other platforms do not get. Other platforms
        /// get only the menu and close buttons in ToolbarItems. Any exception is caught and
        /// ignored, which leaves whatever items were already added.
        /// </summary>
        public void SetToolbarItems()
        {
            try
            {
                ToolbarItems.Clear();
                ToolbarItem share = null;
                if (Device.RuntimePlatform == Device.Android)
                {
                    CustomToolbarItems.Clear();

                    // Every platform gets the same icon name. The second argument is null on iOS
                    // and the icon name elsewhere.
                    ToolbarItem tasks = new ToolbarItem(Utils.Device.OnPlatform("tasks", "tasks", "tasks"), Utils.Device.OS == Utils.TargetPlatform.iOS ? null : "tasks", async () => { await ShowDrawingListSelectionView(mainEntry, false); });
                    CustomToolbarItems.Add(tasks);

                    ToolbarItem period = new ToolbarItem(Utils.Device.OnPlatform("progress", "progress", "progress"), Utils.Device.OS == Utils.TargetPlatform.iOS ? null : "progress", async () => { await ShowInformationView(); });
                    CustomToolbarItems.Add(period);

                    ToolbarItem play = new ToolbarItem(Utils.Device.OnPlatform("audio", "audio", "audio"), Utils.Device.OS == Utils.TargetPlatform.iOS ? null : "audio", PlayAudio);
                    CustomToolbarItems.Add(play);
                }

                // The menu button is created for every platform and opens the action sheet in
                // ShareButtonPressed.
                share = new ToolbarItem(Utils.Device.OnPlatform("dotsmenu", "dotsmenu", "dotsmenu"), Utils.Device.OS == Utils.TargetPlatform.iOS ? null : "dotsmenu", ShareButtonPressed);
                if (Device.RuntimePlatform == Device.Android)
                {
                    CustomToolbarItems.Add(share);
                }
                else
                {
                    ToolbarItems.Add(share);
                }

                // When showClose is set and the page is at the root of its navigation stack (one
                // page or fewer), a close button is added. On phones the bottom separator is shown
                // only on devices with a notch; otherwise both the safe-area grid and the
                // separator are hidden.
                if (showClose && Navigation.NavigationStack.Count <= 1)
                {
                    ToolbarItem close = new ToolbarItem(Utils.Device.OnPlatform("close", "close", "close"), Utils.Device.OS == Utils.TargetPlatform.iOS ? null : "close", async () => { await Close(); });
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        CustomToolbarItems.Add(close);
                    }
                    else
                    {
                        ToolbarItems.Add(close);
                    }

                    if (!Utils.IsTablet())
                    {
                        if (DependencyService.Get<IPlatformSpecific>().HasNotch())
                        {
                            BottomSeparator.IsVisible = true;
                        }
                        else
                        {
                            GridSafeArea.IsVisible = false;
                            BottomSeparator.IsVisible = false;
                        }
                    }
                }
                else
                {
                    BottomSeparator.IsVisible = false;
                    // In the other case, a right-side close button is added unless the page was
                    // opened from the dictionary.
                    if (!fromDictionary)
                    {
                        ToolbarItem close = new ToolbarItem(Utils.Device.OnPlatform("close_right", "close_right", "close_right"), Utils.Device.OS == Utils.TargetPlatform.iOS ? null : "close_right", async () => { await Close(); });
                        if (Device.RuntimePlatform == Device.Android)
                        {
                            CustomToolbarItems.Add(close);
                        }
                        else
                        {
                            ToolbarItems.Add(close);
                        }
                    }
                }

                if (Device.RuntimePlatform == Device.Android)
                {
                    // TitleAction runs only on Android, then Action runs on every platform, once
                    // the items are in place.
                    TitleAction?.Invoke();
                }

                Action?.Invoke();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds and handles the overflow action sheet. PopupOpened blocks a second sheet while
        /// one is open and is reset after the chosen action finishes.
        /// </summary>
        async void ShareButtonPressed()
        {
            if (PopupOpened)
            {
                return;
            }

            PopupOpened = true;

            // All labels are computed before the sheet opens. The choice is identified by
            // comparing the returned string with these same values, so a label and its branch
            // below must stay in step.
            string actionWrite = Localization.Language[App.Language].Write;
            string actionHear = Localization.Language[App.Language].HearPinyin;
            string actionCopy = Localization.Language[App.Language].Copy;
            string actionProgress = Localization.Language[App.Language].Progress;
            // Toggle entries get the check mark prefix while their setting is on. For example,
            // with DecompositionExpanded on, the label is the check mark, a space, then the
            // component label plus "s".
            string actionComponents = (App.Settings.DecompositionExpanded ? Utils.Check + " " : "") + Localization.Language[App.Language].Component + "s";
            string actionGrammar = (App.Settings.ShowHskGrammaticalPoints ? Utils.Check + " " : "") + Localization.Language[App.Language].ShowHskGrammaticalPoints;
            string actionGrammarExample = (App.Settings.ShowGrammarExamples ? Utils.Check + " " : "") + Localization.Language[App.Language].ShowGammarExample;
            string actionActiveLists = (App.Settings.CharactersInActiveList ? Utils.Check + " " : "") + Localization.Language[App.Language].CharactersInActiveList;
            string actionDrawingLists = Localization.Label.ManageLists;
            string actionPleco = Localization.Language[App.Language].OpenInPleco;
            string actionWrongTranslation = Localization.Language[App.Language].WrongTranslation;

            // The three lists are parallel. Every entry adds one color, one icon and one action at
            // the same position, so they must always grow together.
            List<Color> colors = new List<Color>();
            List<string> icons = new List<string>();
            List<string> actions = new List<string>();

            // Write, hear, copy, progress and list management are added only on iOS. On Android,
            // hearing, progress and list management are reached from the toolbar buttons built in
            // SetToolbarItems.
            if (Device.RuntimePlatform == Device.iOS)
            {
                actions.Add(actionWrite);
                colors.Add(Color.Transparent);
                icons.Add(((char)0xF1FC).ToString());

                actions.Add(actionHear);
                colors.Add(Color.Transparent);
                icons.Add(((char)0xF6A8).ToString());

                actions.Add(actionCopy);
                colors.Add(Color.Transparent);
                icons.Add(((char)0xF0C5).ToString());

                // Progress is offered only for studies marked as added.
                if (drawingStudy.ADDED)
                {
                    actions.Add(actionProgress);
                    colors.Add(Color.Transparent);
                    icons.Add(((char)0xF201).ToString());
                }

                actions.Add(actionDrawingLists);
                colors.Add(Color.Transparent);
                icons.Add(((char)0xF0AE).ToString());
            }

            // The external dictionary entry appears only when its app is installed. iOS checks by
            // a callback URL that contains the URL-encoded word, while Android checks by package
            // name.
            if (DependencyService.Get<IPlatformSpecific>().CheckAppExists(Device.RuntimePlatform == Device.iOS ? "plecoapi://x-callback-url/s?q=" + WebUtility.UrlEncode(word) : "com.pleco.chinesesystem"))
            {
                actions.Add(actionPleco);
                colors.Add(Color.Transparent);
                icons.Add("魚");
            }

            // On the details segment, components are offered only for single-character words. The
            // grammar-example toggle appears only while grammar points are shown, and both require
            // hasGrammar.
            if (SelectedSegment == 0)
            {
                if (word.Length == 1)
                {
                    actions.Add(actionComponents);
                    colors.Add(Color.Transparent);
                    icons.Add(((char)0xF126).ToString()); //code-fork
                }

                if (hasGrammar)
                {
                    actions.Add(actionGrammar);
                    colors.Add(Color.Transparent);
                    icons.Add(((char)0xF02D).ToString()); //book

                    if (App.Settings.ShowHskGrammaticalPoints)
                    {
                        actions.Add(actionGrammarExample);
                        colors.Add(Color.Transparent);
                        icons.Add(((char)0xF518).ToString());
                    }
                }
            }

            // The active-list filter is offered only on the first examples tab, the list of
            // entries holding the word.
            if (SelectedSegment == 1)
            {
                if (TabViewExamples.SelectedIndex == 0)
                {
                    actions.Add(actionActiveLists);
                    colors.Add(Color.Transparent);
                    icons.Add(((char)0xF022).ToString());
                }
            }

            // Reporting a wrong translation is always the last entry and the only one with a
            // non-transparent color.
            actions.Add(actionWrongTranslation);
            colors.Add(Color.DarkOrange);
            icons.Add(((char)0xF071).ToString()); //exclamation-triangle

            // Cancel or dismissal returns a value that matches none of the labels, so no branch
            // runs and only the flag is reset.
            string action = await Utils.DisplayCustomActionSheet(this, word, Localization.Language[App.Language].Cancel, null, colors, icons, actions.ToArray());
            if (action == actionWrite)
            {
                await ShowDrawCharacterView();
            }
            else if (action == actionHear)
            {
                PlayAudio();
            }
            else if (action == actionCopy)
            {
                try
                {
                    await Clipboard.SetTextAsync(LabelWord.Text);
                }
                catch { }
            }
            else if (action == actionComponents || action == actionGrammar || action == actionGrammarExample)
            {
                // Each display toggle is flipped and saved, then the word is reloaded on a new
                // connection so the details reflect the new setting. The connection is closed in
                // the finally block as in LoadPage.
                if (action == actionComponents)
                {
                    App.Settings.DecompositionExpanded = !App.Settings.DecompositionExpanded;
                }
                else if (action == actionGrammar)
                {
                    App.Settings.ShowHskGrammaticalPoints = !App.Settings.ShowHskGrammaticalPoints;
                }
                else if (action == actionGrammarExample)
                {
                    App.Settings.ShowGrammarExamples = !App.Settings.ShowGrammarExamples;
                }
                await App.Settings.Save();

                var connection = ADO.GetConnection(false);
                try
                {
                    await LoadWord(connection);
                }
                finally
                {
                    if (connection != null)
                    {
                        Utils.CloseConnection(connection);
                    }
                }
            }
            else if (action == actionActiveLists)
            {
                // The active-list setting only refilters the existing lists and does not reload
                // the word.
                App.Settings.CharactersInActiveList = !App.Settings.CharactersInActiveList;
                await App.Settings.Save();
                FilterAllLists();
            }
            else if (action == actionProgress)
            {
                await ShowInformationView();
            }
            else if (action == actionWrongTranslation)
            {
                await SignalWrongTranslation();
            }
            else if (action == actionDrawingLists)
            {
                await ShowDrawingListSelectionView(mainEntry, false);
            }
            else if (action == actionPleco)
            {
                ShowPleco();
            }
            PopupOpened = false;
        }

        /// <summary>
        /// Logs the event, then opens the external dictionary's search callback with the
        /// URL-encoded word, so spaces and non-ASCII characters survive in the query.
        /// </summary>
        void ShowPleco()
        {
            string event1 = Localization.Language[Languages.French].Dictionary + " - Ouvrir dans Pleco";
            Analytics.TrackEvent(event1, new Dictionary<string, string> { { "élément", word } });
            DependencyService.Get<IPlatformSpecific>().OpenApp("plecoapi://x-callback-url/s?q=" + WebUtility.UrlEncode(word));
        }
        /// <summary>
        /// Logs the report and opens a mail draft whose subject ends with the current word. Any
        /// exception, such as having no mail client, ends in an alert instead of a crash.
        /// </summary>
        async Task SignalWrongTranslation()
        {
            try
            {
                string event1 = Localization.Language[Languages.French].Dictionary + " - Mauvaise traduction";
                Analytics.TrackEvent(event1, new Dictionary<string, string> { { "élément", word } });
                EmailMessage message = new EmailMessage
                {
                    To = new List<string>() { "contact@support.example" },
                    Subject = "Chinese Guru / " + Localization.Label.WrongTranslation + " : " + word
                };
                await Email.ComposeAsync(message);
            }
            catch (Exception)
            {
                await DisplayAlert("", Localization.Language[App.Language].NoMailClient, "OK");
            }
        }

        /// <summary>
        /// Opens the item information page as a small modal form sheet. Before that,
        /// drawingStudy.Pinyin is overwritten with the distinct audio keys of the main entry,
        /// joined by semicolons; for example, keys "hǎo" and "hào" give "hǎo;hào". This changes the
        /// shared study that Refresh assigned.
        /// </summary>
        async Task ShowInformationView()
        {
            MainContentPage cp = new MainContentPage(true, AppTab.None) { SeparatorVisibility = SeparatorVisibility.None };
            Analytics.TrackEvent(Localization.Language[Languages.French].Study + " : Informations sur l'élément", null);

            drawingStudy.Pinyin = string.Join(";", mainEntry.ListAudio.Keys.Distinct());

            ItemInformationView view = new ItemInformationView(ParentNavigationPage, cp, drawingStudy);
            cp.Content = view;

            await Navigation.PushModalAsync(new CustomNavigationPage(cp, false, true) { RemoveSeparator = true, IsFormSheet = true, IsModal = true, IsSmall = true });
        }

        /// <summary>
        /// Opens a full-screen drawing page for this word. Its content is set when it appears and
        /// dropped when it disappears, and inBackground stops the writing tab from drawing while it
        /// is open.
        /// </summary>
        async Task ShowDrawCharacterView()
        {
            // The drawing page gets a one-item suggestion list with only the current study, and
            // blocks swipe gestures.
            MainContentPage cp = new MainContentPage(false, AppTab.None) { SeparatorVisibility = SeparatorVisibility.None, BlockSwipeGesture = true, IsFormSheet = false };
            List<DrawingStudy> suggestions = new List<DrawingStudy>() { drawingStudy };

            DrawCharacterView view = new DrawCharacterView(ParentNavigationPage, cp, suggestions, false, this, StudyElement.All);
            view.ParentContentPage = cp;

            cp.Appearing += (s, ev) =>
            {
                cp.Content = view;
                view.ResetToolbarItems();
            };
            // On disappearing the content is released, and the writing view is updated only if the
            // stroke-order segment is still the selected one.
            cp.Disappearing += (s, ev) =>
            {
                cp.Content = null;
                inBackground = false;
                if (SelectedSegment == 2)
                {
                    UpdateWriting(false);
                }
            };

            // Set before the push, so the writing tab is already paused while the modal page
            // animates in.
            inBackground = true;

            if (Device.Idiom == TargetIdiom.Tablet && (!App.IsSplitView || App.IsWideSplitView))
            {
                await Navigation.PushModalAsync(new CustomNavigationPage(cp, false, false) { IsFormSheet = false, RemoveSeparator = true });
            }
            else
            {
                await Navigation.PushModalAsync(new CustomNavigationPage(cp, false, false) { IsFormSheet = false, RemoveSeparator = true });
            }
        }
        /// <summary>
        /// Plays the word's audio on a thread-pool thread so the caller does not wait. The distinct
        /// audio values of the main entry are joined by commas. Any exception, including a null
        /// main entry, is swallowed inside the work item.
        /// </summary>
        void PlayAudio()
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    DictionaryEntry entry = mainEntry;
                    Utils.PlayAudio(string.Join(",", mainEntry.ListAudio.Values.Distinct()), entry.WORD, true);
                }
                catch { }
            });
        }
        /// <summary>
        /// Dismisses the modal page hosting this view; any exception from the pop is ignored.
        /// </summary>
        async Task Close()
        {
            try
            {
                await Navigation.PopModalAsync();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Opens the other script's form taken from the translation text. Every match of
        /// Utils.ChineseRegex is removed from CompleteTranslationText and what remains is treated
        /// as the candidate words. Nothing happens if the text is empty before or after removal.
        /// </summary>
        void ShowChinese()
        {
            if (string.IsNullOrEmpty(mainEntry.CompleteTranslationText))
            {
                return;
            }

            string simplified = mainEntry.CompleteTranslationText;
            simplified = new Regex(Utils.ChineseRegex).Replace(simplified, string.Empty);
            if (string.IsNullOrEmpty(simplified))
            {
                return;
            }

            // The new study copies the current one with IS_TRADITIONAL flipped and PINYIN1/PINYIN2
            // emptied. WORD is replaced before the study is shown.
            DrawingStudy ds = new DrawingStudy
            {
                IS_TRADITIONAL = !drawingStudy.IS_TRADITIONAL,
                STUDY_ID = drawingStudy.STUDY_ID,
                WORD = simplified,
                Pinyin = drawingStudy.Pinyin,
                PINYIN_LEVEL = drawingStudy.PINYIN_LEVEL,
                DRAWING_LEVEL = drawingStudy.DRAWING_LEVEL,
                LAST_DRAWN = drawingStudy.LAST_DRAWN,
                LAST_DRAWN_DATE = drawingStudy.LAST_DRAWN_DATE,
                LAST_PINYIN = drawingStudy.LAST_PINYIN,
                ADDED_DATE = drawingStudy.ADDED_DATE,
                PINYIN1 = "",
                PINYIN2 = "",
                List = drawingStudy.List
            };

            // If the remainder holds any separator, it is split into candidates. For example,
            // "A/B" becomes "A" and "B". The 〔 and 〕 brackets are stripped first, and empty pieces
            // and duplicates are dropped.
            if (simplified.Contains("/") || simplified.Contains(";") || simplified.Contains(",") || simplified.Contains(" ") || simplified.Contains("、") || simplified.Contains("(") || simplified.Contains(")"))
            {
                List<string> words = simplified.Replace("〔", "").Replace("〕", "").Split(new[] { "/", ";", ",", " ", "、", "(", ")" }, StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();

                List<MenuItem> menuItems = new List<MenuItem>();
                foreach (string item in words)
                {
                    // Only candidates that exist as drawing studies become menu items. Each item
                    // is colored by the first match's traditional flag and described by its pinyin
                    // and translation.
                    List<DrawingStudy> l = App.ADO.GetDrawingStudiesFromId(item);
                    if (l.Count > 0)
                    {
                        // Only the first candidate's switch starts toggled.
                        MenuItem menu = new MenuItem("", item, "character", false, "")
                        {
                            IsIconVisible = false,
                            IsInteractive = false,
                            IsSwitchVisible = true,
                            IsToggled = item == words[0],
                            IsEnabled = true,
                            TextColor = l[0].IS_TRADITIONAL ? (Color)Application.Current.Resources["traditionalColor"] : Utils.TintColor,
                            ShowTapIcon = true,
                            ForceShowTap = true,
                            Description = l[0].PINYIN1,
                            Description2 = l[0].Translation
                        };
                        menuItems.Add(menu);
                    }
                }

                Forms9Patch.BubblePopup bubble = null;
                
                // With two or more matches a popup picker appears, limited to half the screen
                // height when it has more than five. With exactly one match that word opens
                // directly, and with none nothing opens.
                if (menuItems.Count > 1)
                {
                    bubble = new Forms9Patch.BubblePopup(HomePage.Instance)
                    {
                        Padding = new Thickness(0.0),
                        HasShadow = true,
                        OutlineWidth = 1.0f,
                        OutlineRadius = (float)Application.Current.Resources["groupCornerRadius"],
                        OutlineColor = (Color)Application.Current.Resources["bubbleBorderColor"],
                        BackgroundColor = Utils.BackgroundTintColor,
                        IsAnimationEnabled = true,
                        Content = new GroupView { Title = null, NoMargin = true, InnerMargin = new Thickness(1.0), View =
                            new MenuItemPickerView(menuItems, (MenuItem menuItem) =>
                            {
                                // Every pick reuses the same study object and overwrites its WORD
                                // before opening the details.
                                ds.WORD = menuItem.Title;
                                Utils.Forget(ShowWordDetails(ds));
                            },
                            () =>
                            {
                                // The dismiss callback reads the bubble variable declared above.
                                // The null check covers a call made before the assignment
                                // completes.
                                if (bubble != null)
                                {
                                    bubble.IsVisible = false;
                                }
                            }, true, true)
                        },
                        IsVisible = true,
                        CloseWhenBackgroundIsClicked = true
                    };

                    if (menuItems.Count > 5)
                    {
                        bubble.HeightRequest = App.ScreenHeight / 2;
                    }
                }
                else if (menuItems.Count > 0)
                {
                    ds.WORD = menuItems[0].Title;
                    Utils.Forget(ShowWordDetails(ds));
                }
            }
            else
            {
                // Without separators the whole remainder is opened directly, without checking the
                // database for a matching study.
                ds.WORD = simplified;
                Utils.Forget(ShowWordDetails(ds));
            }
        }
        /// <summary>
        /// Opens the counterpart from SimplifiedTraditional, using the same copied study with its
        /// traditional flag flipped as ShowChinese.
        /// </summary>
        void ShowOtherCharacter()
        {
            DrawingStudy ds = new DrawingStudy
            {
                IS_TRADITIONAL = !drawingStudy.IS_TRADITIONAL,
                STUDY_ID = drawingStudy.STUDY_ID,
                WORD = drawingStudy.WORD,
                Pinyin = drawingStudy.Pinyin,
                PINYIN_LEVEL = drawingStudy.PINYIN_LEVEL,
                DRAWING_LEVEL = drawingStudy.DRAWING_LEVEL,
                LAST_DRAWN = drawingStudy.LAST_DRAWN,
                LAST_DRAWN_DATE = drawingStudy.LAST_DRAWN_DATE,
                LAST_PINYIN = drawingStudy.LAST_PINYIN,
                ADDED_DATE = drawingStudy.ADDED_DATE,
                PINYIN1 = "",
                PINYIN2 = "",
                List = drawingStudy.List
            };

            // With a slash, the bracket-stripped value is split into candidates and a picker popup
            // is shown however many of them matched. The method then returns.
            if (mainEntry.SimplifiedTraditional.Contains("/"))
            {
                var simplified = mainEntry.SimplifiedTraditional.Replace("〔", "").Replace("〕", "").Split('/');
                List<MenuItem> menuItems = new List<MenuItem>();
                foreach (string item in simplified)
                {
                    // Only candidates with a drawing study in the database are listed; the first
                    // split value starts toggled.
                    List<DrawingStudy> l = App.ADO.GetDrawingStudiesFromId(item);
                    if (l.Count > 0)
                    {
                        MenuItem menu = new MenuItem("", item, "character", false, "")
                        {
                            IsIconVisible = false,
                            IsInteractive = false,
                            IsSwitchVisible = true,
                            IsToggled = item == simplified[0],
                            IsEnabled = true,
                            TextColor = l[0].IS_TRADITIONAL ? (Color)Application.Current.Resources["traditionalColor"] : Utils.TintColor,
                            ShowTapIcon = true,
                            ForceShowTap = true,
                            Description = l[0].PINYIN1,
                            Description2 = l[0].Translation
                        };
                        menuItems.Add(menu);
                    }
                }
                Forms9Patch.BubblePopup bubble = null;

                bubble = new Forms9Patch.BubblePopup(HomePage.Instance)
                {
                    Padding = new Thickness(0.0),
                    HasShadow = true,
                    OutlineWidth = 1.0f,
                    OutlineRadius = (float)Application.Current.Resources["groupCornerRadius"],
                    OutlineColor = (Color)Application.Current.Resources["bubbleBorderColor"],
                    BackgroundColor = Utils.BackgroundTintColor,
                    IsAnimationEnabled = true,
                    Content = new GroupView { Title = null, NoMargin = true, InnerMargin = new Thickness(1.0), View =
                        new MenuItemPickerView(menuItems, (MenuItem menuItem) =>
                        {
                            ds.WORD = menuItem.Title;
                            Utils.Forget(ShowWordDetails(ds));
                        },
                        () =>
                        {
                            if (bubble != null)
                            {
                                bubble.IsVisible = false;
                            }
                        }, true, true)
                    },
                    IsVisible = true,
                    CloseWhenBackgroundIsClicked = true
                };

                return;
            }

            // Without a slash, the value is opened directly as the word.
            ds.WORD = mainEntry.SimplifiedTraditional;
            Utils.Forget(ShowWordDetails(ds));
        }
    }
}
