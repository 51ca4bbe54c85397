/*
 * Builds a study-list screen for drawing practice, showing week-to-date progress counts. The
 * constructor defers setup to the main thread: it binds the list collections, creates a fresh
 * DrawingList and totals this week's studied characters and words. It then hides the tab bar and
 * calls LoadData. LoadData fetches drawings for the list's UUID through GetDrawings, and
 * FinalizeData then fills the count labels and shows or hides the search bar and tabs. The
 * MergeStudyInfo variants fold one entry's translation and transcription into another entry, and
 * the button handlers forward to _checkAll_Clicked with different flags.
 */
using Chinese.Parts.Classes;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StudyListView : CustomContentView
	{
        /// <summary>
        /// Terminate clears this field; the DrawingList member that the constructor assigns and the
        /// rest of the file reads is a separate member.
        /// </summary>
        DrawingList		    drawingList;
        List<DrawingStudy>	words;
		List<DrawingStudy>	characters;
        /// <summary>
        /// These collections become list ItemsSources, so rows added to them appear in the bound
        /// lists. Only charsView and exclusionsView are assigned in this file.
        /// </summary>
        ObservableCollection<DrawingStudy>	wordsView;
        ObservableCollection<DrawingStudy>	charsView;
        ObservableCollection<ExclusionRow>	exclusionsView;
		

        // --------------------------------- CONSTRUCTOR ----------------------------------

        public StudyListView()
        {
            // The try covers InitializeComponent and the queuing of the callback. The body of the
            // async lambda runs later on the main thread, outside this try.
            try
            {
                InitializeComponent();
                App.IdleTimerExtended = false;

                App.PrintMemory(this);

                // The setup runs on the main thread after construction has returned, so the
                // control fields set by InitializeComponent already exist when they are used here.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    exclusionsView = new ObservableCollection<ExclusionRow>();
                    listViewExclusions.ItemsSource = exclusionsView;

                    charsView = new ObservableCollection<DrawingStudy>();
                    // The characters ItemsSource is set in a further main-thread post, so it is
                    // assigned after the rest of this callback has run to its first await.
                    Device.BeginInvokeOnMainThread(() => listViewCharacters.ItemsSource = charsView);

                    DrawingList = new DrawingList();
                    SearchBar.DisableHeightChange = true;
                    DummySearchBar.IsData = true;

                    // An existing value of today is kept; only an unset one gets the current date.
                    if (today == null)
                        today = DateTime.Today;

                    // Weekly totals are computed only when charsDone is unset, so an existing
                    // counter is reused instead of being recounted.
                    if (charsDone == null)
                    {
                        charsDone = new Classes.Counter();
                        wordsDone = new Classes.Counter();

                        // Sums the per-date counts whose key falls inside BeginOfWeek..EndOfWeek,
                        // both ends inclusive. For example, 3 on Monday, 5 on Wednesday and 2 the
                        // previous Sunday give DailyCount 8, so DailyCount holds a week total
                        // here.
                        var charsByDate = App.Settings.StudiedCharactersByDate.Where(b => b.Key >= QueryManager.BeginOfWeek && b.Key <= QueryManager.EndOfWeek);
                        if (charsByDate != null)
                        {
                            foreach (var kvp in charsByDate)
                            {
                                charsDone.DailyCount += kvp.Value;
                            }
                        }
                        var wordsByDate = App.Settings.StudiedWordsByDate.Where(b => b.Key >= QueryManager.BeginOfWeek && b.Key <= QueryManager.EndOfWeek);
                        if (wordsByDate != null)
                        {
                            foreach (var kvp in wordsByDate)
                            {
                                wordsDone.DailyCount += kvp.Value;
                            }
                        }
                    }

                    // The tab bar is collapsed before loading, and FinalizeData later shows it
                    // again or keeps it at height 0.
                    var targetHeight = 65;
                    await TabView.IsVisibleAsync(false, true, 400, targetHeight);
                    await LoadData();
                });
            }
            catch { }
        }

        // --------------------------------- MERGE ----------------------------------

        internal static void MergeStudyInfo(DrawingStudy study, DrawingStudy ds)
        {
            // Appends ds's translation in the current app language to study.Translations, using "
            // ; " as the separator, unless it is already present. The check is a case-insensitive
            // substring test, so "go" is skipped if "good" is already there. For French, an empty
            // FRENCH value is skipped by the inner test; for English, it is skipped by the outer
            // one.
            if (App.Language == Languages.French)
            {
                if (!string.IsNullOrEmpty(ds.FRENCH) && !study.Translations.ToLower().Contains(ds.FRENCH.ToLower()))
                    study.Translations += (!string.IsNullOrEmpty(study.Translations) ? " ; " : "") + ds.FRENCH;
            }
            else if (App.Language == Languages.English && !string.IsNullOrEmpty(ds.ENGLISH))
            {
                if (!study.Translations.ToLower().Contains(ds.ENGLISH.ToLower()))
                    study.Translations += (!string.IsNullOrEmpty(study.Translations) ? " ; " : "") + " " + ds.ENGLISH;
            }

            // The transcription is Zhuyin or PINYIN1, depending on the setting, and is stored
            // lowercased with the same substring test. For example, "ma" is not added if "mao" is
            // present. study.Pinyin and study.Translations must be non-null because ToLower is
            // called on them.
            var transcription = App.Settings.TranscriptionZhuyin ? ds.ZHUYIN : ds.PINYIN1;
            if (!study.Pinyin.ToLower().Contains(transcription.ToLower()))
                study.Pinyin += (!string.IsNullOrEmpty(study.Pinyin) ? " ; " : "") + transcription.ToLower();
        }

        /// <summary>
        /// Has the same body as MergeStudyInfo.
        /// </summary>
        internal static void MergeStudyInfo2(DrawingStudy study, DrawingStudy ds)
        {
            if (App.Language == Languages.French)
            {
                if (!string.IsNullOrEmpty(ds.FRENCH) && !study.Translations.ToLower().Contains(ds.FRENCH.ToLower()))
                    study.Translations += (!string.IsNullOrEmpty(study.Translations) ? " ; " : "") + ds.FRENCH;
            }
            else if (App.Language == Languages.English && !string.IsNullOrEmpty(ds.ENGLISH))
            {
                if (!study.Translations.ToLower().Contains(ds.ENGLISH.ToLower()))
                    study.Translations += (!string.IsNullOrEmpty(study.Translations) ? " ; " : "") + " " + ds.ENGLISH;
            }

            var transcription = App.Settings.TranscriptionZhuyin ? ds.ZHUYIN : ds.PINYIN1;
            if (!study.Pinyin.ToLower().Contains(transcription.ToLower()))
                study.Pinyin += (!string.IsNullOrEmpty(study.Pinyin) ? " ; " : "") + transcription.ToLower();
        }

        /// <summary>
        /// Same translation merge as MergeStudyInfo, but it picks the Zhuyin or pinyin branch
        /// explicitly and reads PINYIN1 with null-conditional access.
        /// </summary>
        internal static void MergeStudyInfo3(DrawingStudy study, DrawingStudy ds)
        {
            if (App.Language == Languages.French)
            {
                if (!string.IsNullOrEmpty(ds.FRENCH) && !study.Translations.ToLower().Contains(ds.FRENCH.ToLower()))
                    study.Translations += (!string.IsNullOrEmpty(study.Translations) ? " ; " : "") + ds.FRENCH;
            }
            else if (App.Language == Languages.English && !string.IsNullOrEmpty(ds.ENGLISH))
            {
                if (!study.Translations.ToLower().Contains(ds.ENGLISH.ToLower()))
                    study.Translations += (!string.IsNullOrEmpty(study.Translations) ? " ; " : "") + " " + ds.ENGLISH;
            }

            if (App.Settings.TranscriptionZhuyin)
            {
                if (!study.Pinyin.ToLower().Contains(ds.ZHUYIN.ToLower()))
                    study.Pinyin += (!string.IsNullOrEmpty(study.Pinyin) ? " ; " : "") + ds.ZHUYIN.ToLower();
            }
            else if (!study.Pinyin.ToLower().Contains(ds.PINYIN1?.ToLower()))
            {
                study.Pinyin += (!string.IsNullOrEmpty(study.Pinyin) ? " ; " : "") + ds.PINYIN1?.ToLower();
            }
        }

        /// <summary>
        /// Has the same body as MergeStudyInfo.
        /// </summary>
        internal static void MergeStudyInfo4(DrawingStudy study, DrawingStudy ds)
        {
            if (App.Language == Languages.French)
            {
                if (!string.IsNullOrEmpty(ds.FRENCH) && !study.Translations.ToLower().Contains(ds.FRENCH.ToLower()))
                    study.Translations += (!string.IsNullOrEmpty(study.Translations) ? " ; " : "") + ds.FRENCH;
            }
            else if (App.Language == Languages.English && !string.IsNullOrEmpty(ds.ENGLISH))
            {
                if (!study.Translations.ToLower().Contains(ds.ENGLISH.ToLower()))
                    study.Translations += (!string.IsNullOrEmpty(study.Translations) ? " ; " : "") + " " + ds.ENGLISH;
            }

            var transcription = App.Settings.TranscriptionZhuyin ? ds.ZHUYIN : ds.PINYIN1;
            if (!study.Pinyin.ToLower().Contains(transcription.ToLower()))
                study.Pinyin += (!string.IsNullOrEmpty(study.Pinyin) ? " ; " : "") + transcription.ToLower();
        }

        // --------------------------------- LOAD DATA ----------------------------------

        async Task LoadData()
        {
            // With an empty UUID nothing is fetched and FinalizeData is not called, so the tab bar
            // stays collapsed from the constructor.
            if (!string.IsNullOrEmpty(DrawingList.UUID))
            {
                var uuid = DrawingList.UUID;
                await GetDrawings(uuid);

                FinalizeData();
            }
        }

        async Task LoadServerWords(string uuid, bool refresh = false)
        {
            // The indicators are created on demand when either one is missing, before both are
            // shown.
            if(activityCHARS == null || activityWORDS == null)
            {
                CreateActivityIndicators();
            }
            activityCHARS.IsVisible = true;
            activityWORDS.IsVisible = true;

            // LoadWords runs on a thread-pool thread, and the indicators are hidden again only
            // after it completes.
            await Task.Run(async () =>
            {
                await LoadWords(uuid);
            });

            activityCHARS.IsVisible = false;
            activityWORDS.IsVisible = false;
        }


        /// <summary>
        /// Drops the loaded lists and resets currentUuid to empty.
        /// </summary>
        public void Terminate()
        {
            drawingList = null;
            serverWordList = null;
            words = null;
            currentUuid = "";
        }

        public void RefreshSizes()
        {
        }

        public bool SaveEdition()
        {
            return true;
        }

        public void FinalizeData()
        {
            try
            {
                btnBack.Source = IconSource.FromResource("Cancel");

                // The tab bar is 65 high by default, or 105 for the two list UUIDs checked below.
                var targetHeight = 65;
                if (DrawingList.UUID == "LIST_UUID_1")
                {
                    targetHeight = 105;
                }
                else if (DrawingList.UUID == "LIST_UUID_2")
                {
                    targetHeight = 105;
                }


                Device.BeginInvokeOnMainThread(async () =>
                {
                    TabView.IndexChanged += OnTabIndexChanged;

                    if (DrawingList.Characters != null)
                    {
                        // Each label reads week-done/list-total; for example, 8 studied this week
                        // out of 40 characters gives "8/40". A null list shows "0".
                        LabelCharacterCount.Text = $"{charsDone.DailyCount}/{DrawingList.Characters.Count}";
                        LabelCharacterCount2.Text = $"{charsDone.DailyCount}/{DrawingList.Characters.Count}";
                    }
                    else
                    {
                        LabelCharacterCount.Text = $"0";
                        LabelCharacterCount2.Text = $"0";
                    }

                    if (DrawingList.Words != null)
                    {
                        LabelWordCount.Text = $"{wordsDone.DailyCount}/{DrawingList.Words.Count}";
                    }
                    else
                    {
                        LabelWordCount.Text = $"0";
                    }

                    // Search and tabs are shown for text or shared lists, or when there is at
                    // least one word. A null Words makes the count test false.
                    if(DrawingList.IS_TEXT || DrawingList.IS_SHARED || DrawingList.Words?.Count > 0)
                    { 
                        SearchBar.IsVisible = true;
                        SeparatorSearch.IsVisible = true;

                        await TabView.IsVisibleAsync(true, true, 400, targetHeight);
                        // GridTabView is set to the page's full width at a fixed height of 65, or
                        // 0 in the other branch, with a zero-length animation.
                        await GridTabView.GoToAsync(new Rectangle(0, 0, ParentContentPage.Width, 65), 0);
                    }
                    else
                    {
                        SearchBar.IsVisible = false;
                        SeparatorSearch.IsVisible = false;

                        await TabView.IsVisibleAsync(false, true, 400, 0);
                        await GridTabView.GoToAsync(new Rectangle(0, 0, ParentContentPage.Width, 0), 0);
                    }
                });
            }
            catch(Exception e)
            {

            }
        }


        /// <summary>
        /// Typing in the dummy bar goes through the same handler as the real search bar.
        /// </summary>
        private void DummySearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            SearchBar_TextChanged(sender, e);
        }

        private void CheckAll_Clicked(object sender, EventArgs e)
        {
            // Runs on a thread-pool thread without awaiting, so the click returns at once.
            Task.Run(async () => await _checkAll_Clicked(false));
        }

        private async void UncheckAll_Clicked(object sender, EventArgs e)
        {
            // Unlike CheckAll_Clicked, this awaits _checkAll_Clicked from the event handler rather
            // than starting it with Task.Run.
            await _checkAll_Clicked(true);
        }

        private void CheckDone_Clicked(object sender, EventArgs e)
        {
            // Passes null as the first argument and true as the second, unlike the check and
            // uncheck buttons.
            Task.Run(async () => await _checkAll_Clicked(null, true));
        }
    }
}
