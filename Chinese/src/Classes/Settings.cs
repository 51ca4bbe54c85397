/*
 * Keeps the app's preferences, study counters and session statistics in one object and persists
 * them as key/value pairs in the Xamarin.Forms Application.Current.Properties dictionary. The
 * constructor runs Load. For each key, Load either seeds the store when the key is absent, or
 * copies the stored value back into the property with a cast that needs the exact stored type; it
 * then starts a write of the store. Save goes the other way: it writes the persisted properties
 * under the same keys, with enums as ints, and awaits the write. SaveCloudSettings copies most
 * values from another Settings instance onto the shared App.Settings object and saves that.
 * Application.Current must exist before any of these run, since every step goes through its
 * Properties.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Chinese.Classes
{
    /// <summary>
    /// Each `new Settings()` loads from the shared store on its own. The instance reached through
    /// App.Settings is the one SaveCloudSettings writes to. Property initializers are the in-memory
    /// values for any key that is missing, and for every key after the point where Load stops
    /// early.
    /// </summary>
    public class Settings
    {
        #region Settings

        /// <summary>
        /// SelectedTab and LearnCharacters have no key in Load or Save, so their values last only
        /// as long as the instance. SaveCloudSettings still copies both onto App.Settings.
        /// </summary>
        public int SelectedTab { get; set; }
        public bool LearnCharacters { get; set; }
        /// <summary>
        /// For most keys the initializer is also the first-run value. When the key is absent, Load
        /// stores the property's current value, so changing an initializer like this one changes
        /// what a fresh store gets.
        /// </summary>
        public bool AddNewWordAutomatically { get; set; } = true;
        /// <summary>
        /// Like the other int properties, this must be stored as a boxed int. Load unboxes it with
        /// (int), and a boxed long or double under this key would throw InvalidCastException.
        /// </summary>
        public int DailyNewWordCount { get; set; } = 10;
        public bool ShowPinyin { get; set; }
        public bool HearPinyin { get; set; } = true;
        public bool LearnTone { get; set; } = true;
        public bool HearTone { get; set; } = true;
        public bool ShowWriting { get; set; }
        public bool ShowWritingEnd { get; set; }
        /// <summary>
        /// A double. When the key is missing or holds a value that cannot be unboxed as a double,
        /// Load stores 15.0 rather than this initializer. On such a run the in-memory value stays
        /// 30 while the store holds 15.0, until Save writes the property.
        /// </summary>
        public double WritingWidth { get; set; } = 30;
        public bool ShowProgressionInWriting { get; set; } = true;
        public bool ShowHint { get; set; }
        public bool FullScreen { get; set; }
        public bool CorrectPosition { get; set; } = true;
        /// <summary>
        /// Stored and read back as a boxed double. The literal 1 is held as 1.0, and Load writes it
        /// with an explicit (double) so the later (double) unbox matches.
        /// </summary>
        public double NextCharacterDelay { get; set; } = 1;
        public bool CombineProgression { get; set; }
        public bool SortWordsByPinyin { get; set; } = true;
        public bool SortCharactersByPinyin { get; set; } = true;
        public bool SortByDate { get; set; } = true;
        public bool CharactersInActiveList { get; set; }
        /// <summary>
        /// Has no initializer, so it starts at the enum's zero value. Load seeds a missing key with
        /// the int 2 without assigning the property. Save writes (int)ExclusionSorting, so the
        /// stored form stays an int.
        /// </summary>
        public ExclusionSorting ExclusionSorting { get; set; }
        public bool DecompositionExpanded { get; set; } = true;
        public bool ReadPinyinDefinition { get; set; } = true;
        public bool ShowOutline { get; set; } = true;
        /// <summary>
        /// An int, persisted and restored as-is. Load and Save apply no range check to it.
        /// </summary>
        public int StrokeSpeed { get; set; } = 600;
        /// <summary>
        /// Load and Save move these element counters one-for-one; nothing in this class computes or
        /// adjusts them. Initial values are 150 for AllElementsCount, 15 for CurrentElementsCount
        /// and 0 for the rest.
        /// </summary>
        public int AllElementsCount { get; set; } = 150;
        public int CurrentElementsCount { get; set; } = 15;
        public int KnownElementsCount { get; set; }
        public int UnknownElementsCount { get; set; }
        public int ErrorElementsCount { get; set; }
        public int TodayElementsCount { get; set; }
        public int FavoriteElementsCount { get; set; }
        public int FavoriteElementsAddedCount { get; set; }
        /// <summary>
        /// The theme and logo flags are persisted separately, and no code here relates one to
        /// another. SaveCloudSettings does not copy any of them, so applying another instance keeps
        /// the local choices.
        /// </summary>
        public bool SystemTheme { get; set; } = true;
        public bool IsDarkTheme { get; set; } = false;
        public bool DarkLogo { get; set; } = false;
        public bool LightLogo { get; set; } = false;
        public bool ClassicLogo { get; set; } = true;
        public int LastReferenceIndex { get; set; }
        /// <summary>
        /// TodayWritten and TodayDate travel together in SaveCloudSettings. TodayDate has no
        /// initializer; Load seeds an empty string for it and maps a stored null to an empty
        /// string.
        /// </summary>
        public int TodayWritten { get; set; }
        public string TodayDate { get; set; }
        /// <summary>
        /// The card delays are doubles and round-trip as boxed doubles. AutomaticCardChangingDelay
        /// is seeded from its initializer, 3.
        /// </summary>
        public double ShowCardTranslationDelay { get; set; } = 3;
        public bool AutomaticCardChanging { get; set; } = true;
        public double AutomaticCardChangingDelay { get; set; } = 3;
        public int DetailExampleCount { get; set; } = 1;
        public bool ShowHskGrammaticalPoints { get; set; } = true;
        public bool ShowGrammarExamples { get; set; } = true;
        /// <summary>
        /// Persisted by Load and Save but not copied by SaveCloudSettings, so cloud-related text
        /// stays as it is on this device when another instance is applied.
        /// </summary>
        public string CloudInformation { get; set; }
        public string CloudLastSaveInformation { get; set; }
        /// <summary>
        /// Starts as an empty string. Load also turns a stored null into an empty string, but
        /// SaveCloudSettings can still assign null from the other instance.
        /// </summary>
        public string UserEmail { get; set; } = "";
        /// <summary>
        /// The initial value comes from Utils.Device.OnPlatform with three candidate names. Load
        /// seeds a missing key with "KaiTi" rather than this value, and uses "KaiTi" when the
        /// stored value is null.
        /// </summary>
        public string ChineseFont { get; set; } = Utils.Device.OnPlatform("Kaiti", "simkai.ttf#Kaiti", "Kaiti");
        public bool HearStrokePinyin { get; set; } = true;
        public bool ShowDictionaryOtherCharacter { get; set; } = true;
        public bool ShowDictionaryPinyin { get; set; } = true;
        public bool ShowDictionaryTranslation { get; set; } = true;
        public bool SortDictionaryByPinyin { get; set; } = true;
        public bool ShowListPinyin { get; set; } = true;
        public bool ShowListTranslation { get; set; } = true;
        public bool SortFavoritesByDate { get; set; } = true;
        public bool SortHistoryByDate { get; set; } = true;
        public int SearchViewIndex { get; set; }
        public bool StudyFavoriteList { get; set; } = true;
        public bool TranscriptionZhuyin { get; set; }
        public bool ShowZhuyin { get; set; } = true;
        /// <summary>
        /// Last-session statistics are ints, two strings and a long. The long must stay a boxed
        /// long in the store, which is why Load seeds LastSessionTimeElapsed with 0L.
        /// </summary>
        public int LastSessionTotalWritingRight { get; set; }
        public int LastSessionTotalWritingWrong { get; set; }
        public int LastSessionTotalPinyinRight { get; set; }
        public int LastSessionTotalPinyinWrong { get; set; }
        public string LastSessionIncorrectElements { get; set; }
        public string LastSessionToneElements { get; set; }
        public long LastSessionTimeElapsed { get; set; }
        /// <summary>
        /// Running totals over all sessions, laid out like the last-session group: ints, two
        /// strings and a long seeded with 0L.
        /// </summary>
        public int SessionsCount { get; set; }
        public int SessionsTotalWritingRight { get; set; }
        public int SessionsTotalWritingWrong { get; set; }
        public int SessionsTotalPinyinRight { get; set; }
        public int SessionsTotalPinyinWrong { get; set; }
        public string SessionsIncorrectElements { get; set; }
        public string SessionsToneElements { get; set; }
        public long SessionsTimeElapsed { get; set; }
        /// <summary>
        /// AddedDate and AddedWords start null. Load seeds AddedDate with today's short date string
        /// without assigning the property, so it stays null on the seeding run and reads the stored
        /// date from the next Load on.
        /// </summary>
        public string AddedDate { get; set; }
        public string AddedWords { get; set; }
        public int SelectedSearch { get; set; }
        /// <summary>
        /// ElapsedTimeDate and ElapsedTime form a per-day counter: Load zeroes ElapsedTime whenever
        /// the stored date string differs from today's. ElapsedTimeTotal is never reset here.
        /// </summary>
        public string ElapsedTimeDate { get; set; }
        public long ElapsedTime { get; set; }
        public long ElapsedTimeTotal { get; set; }
        public int HomePageSelectedIndex { get; set; }
        public int DictionaryForm { get; set; }
        /// <summary>
        /// Both start null. The fixed default string Load seeds for each is only assigned to the
        /// property by a later Load.
        /// </summary>
        public string LastSearch { get; set; }
        public string LastCharacters { get; set; }
        /// <summary>
        /// Nullable. Save stores either null or a boxed DateTime, which matches Load's null check
        /// followed by a (DateTime) unbox.
        /// </summary>
        public DateTime? LastStudyDate { get; set; }
        /// <summary>
        /// Starts null. Load seeds the store with a fixed voice identifier and CurrentVoiceSpeed
        /// with 1, and assigns neither property on that run.
        /// </summary>
        public string CurrentVoice { get; set; }
        public int CurrentVoiceSpeed { get; set; }
        public bool SpeechRecognitionApproved { get; set; }
        public bool NotificationsEnabled { get; set; } = true;
        public bool BadgeEnabled { get; set; } = true;
        /// <summary>
        /// Save writes it as (int)CurrentLanguage, and Load converts an int back to Languages.
        /// SaveCloudSettings does not copy it.
        /// </summary>
        public Languages CurrentLanguage { get; set; } = Languages.Automatic;
        public int PinyinTableSelectedIndex { get; set; } = 0;
        public bool IsGroupingDrawingStudies { get; set; } = true;
        public int SelectedSessionInformation { get; set; } = 0;
        /// <summary>
        /// Not used by Load, Save or SaveCloudSettings, so its value exists only in this object.
        /// </summary>
        public string LastItems { get; set; }
        /// <summary>
        /// Export options. Load seeds missing keys with literal true, and with 1 for
        /// ExportSheetGrid; these equal the initializers, so memory and store agree on the first
        /// run.
        /// </summary>
        public bool ExportHorizontalLines { get; set; } = true;
        public bool ExportVerticalLines { get; set; } = true;
        public bool ExportBorders { get; set; } = true;
        public bool ExportCSV { get; set; } = true;
        public bool ExportPDF { get; set; } = true;
        public bool ExportChinese { get; set; } = true;
        public bool ExportPinyin { get; set; } = true;
        public bool ExportTranslation { get; set; } = true;
        public bool ExportSheetPinyin { get; set; } = true;
        public bool ExportSheetFirstLine { get; set; } = true;
        public int ExportSheetGrid { get; set; } = 1;
        public bool ExportPages { get; set; } = true;
        public bool ExportHeader { get; set; } = true;
        /// <summary>
        /// The tutorial flags start false and are seeded with false. Once one is set true and Save
        /// runs, later Loads restore it as true.
        /// </summary>
        public bool TutorialWelcome { get; set; }
        public bool TutorialDrawView { get; set; }
        public bool TutorialStudyListView { get; set; }
        public bool TutorialDrawCharacterView { get; set; }
        public bool TutorialStudyCharacterView { get; set; }
        public bool TutorialDictionaryView { get; set; }
        public bool TutorialWordDetailView { get; set; }
        public bool TutorialReferenceView { get; set; }
        /// <summary>
        /// Has no initializer, so it holds the enum's zero value until Load reads a stored int.
        /// Load seeds a missing key with Subscriptions.Free, Save writes the value as int, and
        /// SaveCloudSettings leaves it untouched.
        /// </summary>
        public Subscriptions Subscription { get; set; }
        /// <summary>
        /// FreeWriting and FreeWritingDate are stored as separate keys. Unlike ElapsedTime, no code
        /// here resets FreeWriting when the date changes.
        /// </summary>
        public int FreeWriting { get; set; }
        public string FreeWritingDate { get; set; }
        public bool TooltipTutorialShown { get; set; }
        /// <summary>
        /// These counters and ExceptionNotification are loaded and saved, but SaveCloudSettings
        /// does not copy them.
        /// </summary>
        public int StudySessions { get; set; }
        public int ReminderAppRating { get; set; }
        public int ReminderCloudSaving { get; set; }
        public bool ExceptionNotification { get; set; } = true;

        #endregion

        #region LoadSettings

        /// <summary>
        /// Any exception from Load is swallowed. Load works key by key, so a throw partway through
        /// (Application.Current being null, or a stored value of an unexpected type) leaves earlier
        /// properties loaded and later ones at their initializers. Later missing keys are not
        /// seeded, and the final SavePropertiesAsync is never started.
        /// </summary>
        public Settings()
        {
            try
            {
                Load();
            }
            catch { }
        }

        /// <summary>
        /// Runs one block per key in a fixed order. If a key is absent, a value (usually the
        /// property's current one) is added to the store and the property is left as is. If it is
        /// present, the value is cast into the property. Casts to value types need the exact boxed
        /// type, and only the WritingWidth and ExclusionSorting blocks catch a failed cast; any
        /// other throw leaves Load. Calling Load again re-reads present keys and adds nothing
        /// twice.
        /// </summary>
        public void Load()
        {
            // Add is reached only when ContainsKey is false. Add on an existing key throws
            // ArgumentException, so the check must come first.
            if (!Application.Current.Properties.ContainsKey("AddNewWordAutomatically"))
            {
                Application.Current.Properties.Add("AddNewWordAutomatically", AddNewWordAutomatically);
            }
            else
            {
                // Unboxing to bool: a stored boxed bool succeeds, a stored null throws
                // NullReferenceException, and any other type throws InvalidCastException. Either
                // exception ends Load.
                AddNewWordAutomatically = (bool)Application.Current.Properties["AddNewWordAutomatically"];
            }

            if (!Application.Current.Properties.ContainsKey("DailyNewWordCount"))
            {
                Application.Current.Properties.Add("DailyNewWordCount", DailyNewWordCount);
            }
            else
            {
                // Example: a stored boxed int 20 sets DailyNewWordCount to 20, but a stored 20L
                // would throw InvalidCastException here even though the number fits.
                DailyNewWordCount = (int)Application.Current.Properties["DailyNewWordCount"];
            }

            if (!Application.Current.Properties.ContainsKey("ShowPinyin"))
            {
                Application.Current.Properties.Add("ShowPinyin", ShowPinyin);
            }
            else
            {
                ShowPinyin = (bool)Application.Current.Properties["ShowPinyin"];
            }

            // The audio flags HearPinyin, LearnTone and HearTone are seeded from their true
            // initializers on the first run.
            if (!Application.Current.Properties.ContainsKey("HearPinyin"))
            {
                Application.Current.Properties.Add("HearPinyin", HearPinyin);
            }
            else
            {
                HearPinyin = (bool)Application.Current.Properties["HearPinyin"];
            }

            if (!Application.Current.Properties.ContainsKey("LearnTone"))
            {
                Application.Current.Properties.Add("LearnTone", LearnTone);
            }
            else
            {
                LearnTone = (bool)Application.Current.Properties["LearnTone"];
            }

            if (!Application.Current.Properties.ContainsKey("HearTone"))
            {
                Application.Current.Properties.Add("HearTone", HearTone);
            }
            else
            {
                HearTone = (bool)Application.Current.Properties["HearTone"];
            }

            // ShowWriting and ShowWritingEnd have no initializer, so a fresh store gets false for
            // both.
            if (!Application.Current.Properties.ContainsKey("ShowWriting"))
            {
                Application.Current.Properties.Add("ShowWriting", ShowWriting);
            }
            else
            {
                ShowWriting = (bool)Application.Current.Properties["ShowWriting"];
            }

            if (!Application.Current.Properties.ContainsKey("ShowWritingEnd"))
            {
                Application.Current.Properties.Add("ShowWritingEnd", ShowWritingEnd);
            }
            else
            {
                ShowWritingEnd = (bool)Application.Current.Properties["ShowWritingEnd"];
            }

            // This block has its own try so that a WritingWidth stored as some other type, such as
            // a boxed int 15, does not end Load. The catch replaces the stored entry instead.
            try
            {
                if (!Application.Current.Properties.ContainsKey("WritingWidth"))
                {
                    // Seeds 15.0, not the property value. WritingWidth itself keeps its
                    // initializer for the rest of this run.
                    Application.Current.Properties.Add("WritingWidth", 15.0);
                }
                else
                {
                    WritingWidth = (double)Application.Current.Properties["WritingWidth"];
                }
            }
            catch
            {
                // Remove must come before Add, because Add on a key that still exists throws.
                // Afterwards the store holds 15.0 while the property keeps whatever it had before
                // the failed cast.
                Application.Current.Properties.Remove("WritingWidth");
                Application.Current.Properties.Add("WritingWidth", 15.0);
            }

            // ShowProgressionInWriting follows the plain bool pattern and is seeded from its
            // initializer.
            if (!Application.Current.Properties.ContainsKey("ShowProgressionInWriting"))
            {
                Application.Current.Properties.Add("ShowProgressionInWriting", ShowProgressionInWriting);
            }
            else
            {
                ShowProgressionInWriting = (bool)Application.Current.Properties["ShowProgressionInWriting"];
            }

            if (!Application.Current.Properties.ContainsKey("ShowHint"))
            {
                Application.Current.Properties.Add("ShowHint", ShowHint);
            }
            else
            {
                ShowHint = (bool)Application.Current.Properties["ShowHint"];
            }

            if (!Application.Current.Properties.ContainsKey("CorrectPosition"))
            {
                Application.Current.Properties.Add("CorrectPosition", CorrectPosition);
            }
            else
            {
                CorrectPosition = (bool)Application.Current.Properties["CorrectPosition"];
            }

            if (!Application.Current.Properties.ContainsKey("NextCharacterDelay"))
            {
                // The explicit (double) fixes the boxed type, so the (double) unbox in the else
                // branch matches on later runs.
                Application.Current.Properties.Add("NextCharacterDelay", (double)NextCharacterDelay);
            }
            else
            {
                NextCharacterDelay = (double)Application.Current.Properties["NextCharacterDelay"];
            }

            // FullScreen has no initializer, so a fresh store gets false.
            if (!Application.Current.Properties.ContainsKey("FullScreen"))
            {
                Application.Current.Properties.Add("FullScreen", FullScreen);
            }
            else
            {
                FullScreen = (bool)Application.Current.Properties["FullScreen"];
            }

            if (!Application.Current.Properties.ContainsKey("CombineProgression"))
            {
                Application.Current.Properties.Add("CombineProgression", CombineProgression);
            }
            else
            {
                CombineProgression = (bool)Application.Current.Properties["CombineProgression"];
            }

            // The sort flags are independent bools; nothing here prevents SortByDate and a
            // by-pinyin flag from both being true.
            if (!Application.Current.Properties.ContainsKey("SortWordsByPinyin"))
            {
                Application.Current.Properties.Add("SortWordsByPinyin", SortWordsByPinyin);
            }
            else
            {
                SortWordsByPinyin = (bool)Application.Current.Properties["SortWordsByPinyin"];
            }

            if (!Application.Current.Properties.ContainsKey("SortCharactersByPinyin"))
            {
                Application.Current.Properties.Add("SortCharactersByPinyin", SortCharactersByPinyin);
            }
            else
            {
                SortCharactersByPinyin = (bool)Application.Current.Properties["SortCharactersByPinyin"];
            }

            if (!Application.Current.Properties.ContainsKey("SortByDate"))
            {
                Application.Current.Properties.Add("SortByDate", SortByDate);
            }
            else
            {
                SortByDate = (bool)Application.Current.Properties["SortByDate"];
            }

            if (!Application.Current.Properties.ContainsKey("ExclusionSorting"))
            {
                // Seeds the int 2 without setting ExclusionSorting, so on this run the property
                // keeps the enum's zero value.
                Application.Current.Properties.Add("ExclusionSorting", 2);
            }
            else
            {
                // If the stored value is not a boxed int, or is null, the catch falls back to
                // Alphabetically. The stored value stays in place until Save overwrites it with
                // (int)ExclusionSorting.
                try
                {
                    // The int-to-enum cast does no range check. Any stored int is accepted, even
                    // one that matches no named member.
                    ExclusionSorting = (ExclusionSorting)((int)Application.Current.Properties["ExclusionSorting"]);
                }
                catch
                {
                    ExclusionSorting = ExclusionSorting.Alphabetically;
                }
            }

            // CharactersInActiveList is persisted here, but SaveCloudSettings does not copy it.
            if (!Application.Current.Properties.ContainsKey("CharactersInActiveList"))
            {
                Application.Current.Properties.Add("CharactersInActiveList", CharactersInActiveList);
            }
            else
            {
                CharactersInActiveList = (bool)Application.Current.Properties["CharactersInActiveList"];
            }

            if (!Application.Current.Properties.ContainsKey("DecompositionExpanded"))
            {
                Application.Current.Properties.Add("DecompositionExpanded", DecompositionExpanded);
            }
            else
            {
                DecompositionExpanded = (bool)Application.Current.Properties["DecompositionExpanded"];
            }

            if (!Application.Current.Properties.ContainsKey("ReadPinyinDefinition"))
            {
                Application.Current.Properties.Add("ReadPinyinDefinition", ReadPinyinDefinition);
            }
            else
            {
                ReadPinyinDefinition = (bool)Application.Current.Properties["ReadPinyinDefinition"];
            }

            // ShowOutline and StrokeSpeed feed stroke display settings. Both are seeded from their
            // initializers, true and 600.
            if (!Application.Current.Properties.ContainsKey("ShowOutline"))
            {
                Application.Current.Properties.Add("ShowOutline", ShowOutline);
            }
            else
            {
                ShowOutline = (bool)Application.Current.Properties["ShowOutline"];
            }

            if (!Application.Current.Properties.ContainsKey("StrokeSpeed"))
            {
                Application.Current.Properties.Add("StrokeSpeed", StrokeSpeed);
            }
            else
            {
                StrokeSpeed = (int)Application.Current.Properties["StrokeSpeed"];
            }

            // The count blocks all use the int pattern. A missing key stores the initializer: 150,
            // 15, then 0 for the known, unknown, error, today and favorite counts.
            if (!Application.Current.Properties.ContainsKey("AllElementsCount"))
            {
                Application.Current.Properties.Add("AllElementsCount", AllElementsCount);
            }
            else
            {
                AllElementsCount = (int)Application.Current.Properties["AllElementsCount"];
            }

            if (!Application.Current.Properties.ContainsKey("CurrentElementsCount"))
            {
                Application.Current.Properties.Add("CurrentElementsCount", CurrentElementsCount);
            }
            else
            {
                CurrentElementsCount = (int)Application.Current.Properties["CurrentElementsCount"];
            }

            if (!Application.Current.Properties.ContainsKey("KnownElementsCount"))
            {
                Application.Current.Properties.Add("KnownElementsCount", KnownElementsCount);
            }
            else
            {
                KnownElementsCount = (int)Application.Current.Properties["KnownElementsCount"];
            }

            if (!Application.Current.Properties.ContainsKey("UnknownElementsCount"))
            {
                Application.Current.Properties.Add("UnknownElementsCount", UnknownElementsCount);
            }
            else
            {
                UnknownElementsCount = (int)Application.Current.Properties["UnknownElementsCount"];
            }

            if (!Application.Current.Properties.ContainsKey("ErrorElementsCount"))
            {
                Application.Current.Properties.Add("ErrorElementsCount", ErrorElementsCount);
            }
            else
            {
                ErrorElementsCount = (int)Application.Current.Properties["ErrorElementsCount"];
            }

            if (!Application.Current.Properties.ContainsKey("TodayElementsCount"))
            {
                Application.Current.Properties.Add("TodayElementsCount", TodayElementsCount);
            }
            else
            {
                TodayElementsCount = (int)Application.Current.Properties["TodayElementsCount"];
            }

            if (!Application.Current.Properties.ContainsKey("FavoriteElementsCount"))
            {
                Application.Current.Properties.Add("FavoriteElementsCount", FavoriteElementsCount);
            }
            else
            {
                FavoriteElementsCount = (int)Application.Current.Properties["FavoriteElementsCount"];
            }

            if (!Application.Current.Properties.ContainsKey("FavoriteElementsAddedCount"))
            {
                Application.Current.Properties.Add("FavoriteElementsAddedCount", FavoriteElementsAddedCount);
            }
            else
            {
                FavoriteElementsAddedCount = (int)Application.Current.Properties["FavoriteElementsAddedCount"];
            }

            // The theme flags are seeded from their initializers: SystemTheme true, IsDarkTheme
            // false.
            if (!Application.Current.Properties.ContainsKey("SystemTheme"))
            {
                Application.Current.Properties.Add("SystemTheme", SystemTheme);
            }
            else
            {
                SystemTheme = (bool)Application.Current.Properties["SystemTheme"];
            }

            if (!Application.Current.Properties.ContainsKey("IsDarkTheme"))
            {
                Application.Current.Properties.Add("IsDarkTheme", IsDarkTheme);
            }
            else
            {
                IsDarkTheme = (bool)Application.Current.Properties["IsDarkTheme"];
            }

            // The three logo flags are seeded false, false and true, in the same order as their
            // initializers.
            if (!Application.Current.Properties.ContainsKey("DarkLogo"))
            {
                Application.Current.Properties.Add("DarkLogo", DarkLogo);
            }
            else
            {
                DarkLogo = (bool)Application.Current.Properties["DarkLogo"];
            }

            if (!Application.Current.Properties.ContainsKey("LightLogo"))
            {
                Application.Current.Properties.Add("LightLogo", LightLogo);
            }
            else
            {
                LightLogo = (bool)Application.Current.Properties["LightLogo"];
            }

            if (!Application.Current.Properties.ContainsKey("ClassicLogo"))
            {
                Application.Current.Properties.Add("ClassicLogo", ClassicLogo);
            }
            else
            {
                ClassicLogo = (bool)Application.Current.Properties["ClassicLogo"];
            }

            // LastReferenceIndex is an int starting at 0; Load does not check it against any list
            // length.
            if (!Application.Current.Properties.ContainsKey("LastReferenceIndex"))
            {
                Application.Current.Properties.Add("LastReferenceIndex", LastReferenceIndex);
            }
            else
            {
                LastReferenceIndex = (int)Application.Current.Properties["LastReferenceIndex"];
            }

            // Stored and read as a double; the explicit (double) matches the unbox in the else
            // branch.
            if (!Application.Current.Properties.ContainsKey("ShowCardTranslationDelay"))
            {
                Application.Current.Properties.Add("ShowCardTranslationDelay", (double)ShowCardTranslationDelay);
            }
            else
            {
                ShowCardTranslationDelay = (double)Application.Current.Properties["ShowCardTranslationDelay"];
            }

            if (!Application.Current.Properties.ContainsKey("DetailExampleCount"))
            {
                // Seeds 2 rather than the initializer 1, and leaves the property at 1 for this
                // run.
                Application.Current.Properties.Add("DetailExampleCount", 2);
            }
            else
            {
                DetailExampleCount = (int)Application.Current.Properties["DetailExampleCount"];
            }

            if (!Application.Current.Properties.ContainsKey("UserEmail"))
            {
                Application.Current.Properties.Add("UserEmail", UserEmail);
            }
            else
            {
                // Unlike the casting blocks, ?.ToString() ?? "" accepts any stored type by turning
                // it into text, and maps a stored null to an empty string.
                UserEmail = (Application.Current.Properties["UserEmail"]?.ToString() ?? "");
            }

            if (!Application.Current.Properties.ContainsKey("ChineseFont"))
            {
                // Seeds "KaiTi" instead of the platform-chosen initializer; the property keeps
                // that initializer on this run.
                Application.Current.Properties.Add("ChineseFont", "KaiTi");
            }
            else
            {
                // A stored null falls back to "KaiTi"; any other stored object is converted with
                // ToString.
                ChineseFont = (Application.Current.Properties["ChineseFont"]?.ToString() ?? "KaiTi");
            }

            // TodayWritten is an int starting at 0. Load does not reset it when TodayDate differs
            // from today.
            if (!Application.Current.Properties.ContainsKey("TodayWritten"))
            {
                Application.Current.Properties.Add("TodayWritten", TodayWritten);
            }
            else
            {
                TodayWritten = (int)Application.Current.Properties["TodayWritten"];
            }

            if (!Application.Current.Properties.ContainsKey("TodayDate"))
            {
                // TodayDate has no initializer, so on the seeding run it stays null while the
                // store gets an empty string. From the next Load on it reads as a string.
                Application.Current.Properties.Add("TodayDate", "");
            }
            else
            {
                TodayDate = (Application.Current.Properties["TodayDate"]?.ToString() ?? "");
            }

            if (!Application.Current.Properties.ContainsKey("ShowHskGrammaticalPoints"))
            {
                Application.Current.Properties.Add("ShowHskGrammaticalPoints", ShowHskGrammaticalPoints);
            }
            else
            {
                ShowHskGrammaticalPoints = (bool)Application.Current.Properties["ShowHskGrammaticalPoints"];
            }

            if (!Application.Current.Properties.ContainsKey("ShowGrammarExamples"))
            {
                Application.Current.Properties.Add("ShowGrammarExamples", ShowGrammarExamples);
            }
            else
            {
                ShowGrammarExamples = (bool)Application.Current.Properties["ShowGrammarExamples"];
            }

            // Both cloud strings are seeded with an empty string, and a stored null is read back
            // as an empty string.
            if (!Application.Current.Properties.ContainsKey("CloudInformation"))
            {
                Application.Current.Properties.Add("CloudInformation", "");
            }
            else
            {
                CloudInformation = (Application.Current.Properties["CloudInformation"]?.ToString() ?? "");
            }

            if (!Application.Current.Properties.ContainsKey("CloudLastSaveInformation"))
            {
                Application.Current.Properties.Add("CloudLastSaveInformation", "");
            }
            else
            {
                CloudLastSaveInformation = (Application.Current.Properties["CloudLastSaveInformation"]?.ToString() ?? "");
            }

            // The dictionary and list display flags that follow are plain bools seeded from their
            // true initializers.
            if (!Application.Current.Properties.ContainsKey("HearStrokePinyin"))
            {
                Application.Current.Properties.Add("HearStrokePinyin", HearStrokePinyin);
            }
            else
            {
                HearStrokePinyin = (bool)Application.Current.Properties["HearStrokePinyin"];
            }

            if (!Application.Current.Properties.ContainsKey("ShowDictionaryOtherCharacter"))
            {
                Application.Current.Properties.Add("ShowDictionaryOtherCharacter", ShowDictionaryOtherCharacter);
            }
            else
            {
                ShowDictionaryOtherCharacter = (bool)Application.Current.Properties["ShowDictionaryOtherCharacter"];
            }

            if (!Application.Current.Properties.ContainsKey("ShowDictionaryPinyin"))
            {
                Application.Current.Properties.Add("ShowDictionaryPinyin", ShowDictionaryPinyin);
            }
            else
            {
                ShowDictionaryPinyin = (bool)Application.Current.Properties["ShowDictionaryPinyin"];
            }

            if (!Application.Current.Properties.ContainsKey("ShowDictionaryTranslation"))
            {
                Application.Current.Properties.Add("ShowDictionaryTranslation", ShowDictionaryTranslation);
            }
            else
            {
                ShowDictionaryTranslation = (bool)Application.Current.Properties["ShowDictionaryTranslation"];
            }

            if (!Application.Current.Properties.ContainsKey("SortDictionaryByPinyin"))
            {
                Application.Current.Properties.Add("SortDictionaryByPinyin", SortDictionaryByPinyin);
            }
            else
            {
                SortDictionaryByPinyin = (bool)Application.Current.Properties["SortDictionaryByPinyin"];
            }

            if (!Application.Current.Properties.ContainsKey("ShowListPinyin"))
            {
                Application.Current.Properties.Add("ShowListPinyin", ShowListPinyin);
            }
            else
            {
                ShowListPinyin = (bool)Application.Current.Properties["ShowListPinyin"];
            }

            if (!Application.Current.Properties.ContainsKey("ShowListTranslation"))
            {
                Application.Current.Properties.Add("ShowListTranslation", ShowListTranslation);
            }
            else
            {
                ShowListTranslation = (bool)Application.Current.Properties["ShowListTranslation"];
            }

            if (!Application.Current.Properties.ContainsKey("SortFavoritesByDate"))
            {
                Application.Current.Properties.Add("SortFavoritesByDate", SortFavoritesByDate);
            }
            else
            {
                SortFavoritesByDate = (bool)Application.Current.Properties["SortFavoritesByDate"];
            }

            if (!Application.Current.Properties.ContainsKey("SortHistoryByDate"))
            {
                Application.Current.Properties.Add("SortHistoryByDate", SortHistoryByDate);
            }
            else
            {
                SortHistoryByDate = (bool)Application.Current.Properties["SortHistoryByDate"];
            }

            // SearchViewIndex is persisted, but SaveCloudSettings does not copy it. It is distinct
            // from SelectedSearch, which is copied.
            if (!Application.Current.Properties.ContainsKey("SearchViewIndex"))
            {
                Application.Current.Properties.Add("SearchViewIndex", SearchViewIndex);
            }
            else
            {
                SearchViewIndex = (int)Application.Current.Properties["SearchViewIndex"];
            }

            if (!Application.Current.Properties.ContainsKey("StudyFavoriteList"))
            {
                Application.Current.Properties.Add("StudyFavoriteList", StudyFavoriteList);
            }
            else
            {
                StudyFavoriteList = (bool)Application.Current.Properties["StudyFavoriteList"];
            }

            // TranscriptionZhuyin starts false and ShowZhuyin starts true; both are seeded from
            // those initializers.
            if (!Application.Current.Properties.ContainsKey("TranscriptionZhuyin"))
            {
                Application.Current.Properties.Add("TranscriptionZhuyin", TranscriptionZhuyin);
            }
            else
            {
                TranscriptionZhuyin = (bool)Application.Current.Properties["TranscriptionZhuyin"];
            }

            if (!Application.Current.Properties.ContainsKey("ShowZhuyin"))
            {
                Application.Current.Properties.Add("ShowZhuyin", ShowZhuyin);
            }
            else
            {
                ShowZhuyin = (bool)Application.Current.Properties["ShowZhuyin"];
            }

            // The last-session counters start at 0 and are seeded from their initializers.
            if (!Application.Current.Properties.ContainsKey("LastSessionTotalWritingRight"))
            {
                Application.Current.Properties.Add("LastSessionTotalWritingRight", LastSessionTotalWritingRight);
            }
            else
            {
                LastSessionTotalWritingRight = (int)Application.Current.Properties["LastSessionTotalWritingRight"];
            }

            if (!Application.Current.Properties.ContainsKey("LastSessionTotalWritingWrong"))
            {
                Application.Current.Properties.Add("LastSessionTotalWritingWrong", LastSessionTotalWritingWrong);
            }
            else
            {
                LastSessionTotalWritingWrong = (int)Application.Current.Properties["LastSessionTotalWritingWrong"];
            }

            if (!Application.Current.Properties.ContainsKey("LastSessionTotalPinyinRight"))
            {
                Application.Current.Properties.Add("LastSessionTotalPinyinRight", LastSessionTotalPinyinRight);
            }
            else
            {
                LastSessionTotalPinyinRight = (int)Application.Current.Properties["LastSessionTotalPinyinRight"];
            }

            if (!Application.Current.Properties.ContainsKey("LastSessionTotalPinyinWrong"))
            {
                Application.Current.Properties.Add("LastSessionTotalPinyinWrong", LastSessionTotalPinyinWrong);
            }
            else
            {
                LastSessionTotalPinyinWrong = (int)Application.Current.Properties["LastSessionTotalPinyinWrong"];
            }

            if (!Application.Current.Properties.ContainsKey("LastSessionIncorrectElements"))
            {
                // Seeds an empty string. The read uses a direct (string) cast, so a stored null
                // stays null instead of becoming empty, and a non-string value throws.
                Application.Current.Properties.Add("LastSessionIncorrectElements", "");
            }
            else
            {
                LastSessionIncorrectElements = (string)Application.Current.Properties["LastSessionIncorrectElements"];
            }

            if (!Application.Current.Properties.ContainsKey("LastSessionToneElements"))
            {
                Application.Current.Properties.Add("LastSessionToneElements", "");
            }
            else
            {
                LastSessionToneElements = (string)Application.Current.Properties["LastSessionToneElements"];
            }

            if (!Application.Current.Properties.ContainsKey("LastSessionTimeElapsed"))
            {
                // 0L, not 0: a boxed int here would make the (long) unbox below throw
                // InvalidCastException on every later Load.
                Application.Current.Properties.Add("LastSessionTimeElapsed", 0L);
            }
            else
            {
                LastSessionTimeElapsed = (long)Application.Current.Properties["LastSessionTimeElapsed"];
            }

            // The session-total blocks repeat the last-session pattern: int counters, two strings
            // seeded empty, and a long seeded with 0L.
            if (!Application.Current.Properties.ContainsKey("SessionsCount"))
            {
                Application.Current.Properties.Add("SessionsCount", SessionsCount);
            }
            else
            {
                SessionsCount = (int)Application.Current.Properties["SessionsCount"];
            }

            if (!Application.Current.Properties.ContainsKey("SessionsTotalWritingRight"))
            {
                Application.Current.Properties.Add("SessionsTotalWritingRight", SessionsTotalWritingRight);
            }
            else
            {
                SessionsTotalWritingRight = (int)Application.Current.Properties["SessionsTotalWritingRight"];
            }

            if (!Application.Current.Properties.ContainsKey("SessionsTotalWritingWrong"))
            {
                Application.Current.Properties.Add("SessionsTotalWritingWrong", SessionsTotalWritingWrong);
            }
            else
            {
                SessionsTotalWritingWrong = (int)Application.Current.Properties["SessionsTotalWritingWrong"];
            }

            if (!Application.Current.Properties.ContainsKey("SessionsTotalPinyinRight"))
            {
                Application.Current.Properties.Add("SessionsTotalPinyinRight", SessionsTotalPinyinRight);
            }
            else
            {
                SessionsTotalPinyinRight = (int)Application.Current.Properties["SessionsTotalPinyinRight"];
            }

            if (!Application.Current.Properties.ContainsKey("SessionsTotalPinyinWrong"))
            {
                Application.Current.Properties.Add("SessionsTotalPinyinWrong", SessionsTotalPinyinWrong);
            }
            else
            {
                SessionsTotalPinyinWrong = (int)Application.Current.Properties["SessionsTotalPinyinWrong"];
            }

            if (!Application.Current.Properties.ContainsKey("SessionsIncorrectElements"))
            {
                Application.Current.Properties.Add("SessionsIncorrectElements", "");
            }
            else
            {
                SessionsIncorrectElements = (string)Application.Current.Properties["SessionsIncorrectElements"];
            }

            if (!Application.Current.Properties.ContainsKey("SessionsToneElements"))
            {
                Application.Current.Properties.Add("SessionsToneElements", "");
            }
            else
            {
                SessionsToneElements = (string)Application.Current.Properties["SessionsToneElements"];
            }

            if (!Application.Current.Properties.ContainsKey("SessionsTimeElapsed"))
            {
                // Again a long literal, so the stored type matches the (long) unbox.
                Application.Current.Properties.Add("SessionsTimeElapsed", 0L);
            }
            else
            {
                SessionsTimeElapsed = (long)Application.Current.Properties["SessionsTimeElapsed"];
            }

            if (!Application.Current.Properties.ContainsKey("AddedDate"))
            {
                // Seeds today's date from ToShortDateString, which follows the current culture's
                // format. AddedDate itself stays null on this run.
                Application.Current.Properties.Add("AddedDate", DateTime.Today.ToShortDateString());
            }
            else
            {
                AddedDate = (string)Application.Current.Properties["AddedDate"];
            }

            // AddedWords is seeded with an empty string; a stored null is read back as null
            // through the direct cast.
            if (!Application.Current.Properties.ContainsKey("AddedWords"))
            {
                Application.Current.Properties.Add("AddedWords", "");
            }
            else
            {
                AddedWords = (string)Application.Current.Properties["AddedWords"];
            }

            if (!Application.Current.Properties.ContainsKey("SelectedSearch"))
            {
                Application.Current.Properties.Add("SelectedSearch", SelectedSearch);
            }
            else
            {
                SelectedSearch = (int)Application.Current.Properties["SelectedSearch"];
            }

            if (!Application.Current.Properties.ContainsKey("ElapsedTimeDate"))
            {
                // Seeds today's short date string but does not assign ElapsedTimeDate, which is
                // why the rollover check below also fires on the seeding run.
                Application.Current.Properties.Add("ElapsedTimeDate", DateTime.Today.ToShortDateString());
            }
            else
            {
                ElapsedTimeDate = (string)Application.Current.Properties["ElapsedTimeDate"];
            }

            if (!Application.Current.Properties.ContainsKey("ElapsedTime"))
            {
                // ElapsedTime must be read before the rollover check so that the reset below can
                // override it.
                Application.Current.Properties.Add("ElapsedTime", 0L);
            }
            else
            {
                ElapsedTime = (long)Application.Current.Properties["ElapsedTime"];
            }

            // Daily rollover. Today's date string, in the same culture format, is compared with
            // the stored one. Example: a stored date for yesterday with ElapsedTime 5400 leaves
            // ElapsedTimeDate set to today and ElapsedTime at 0. A change of culture between runs
            // alters the format and also triggers a reset. The reset lives only in memory until
            // Save writes it.
            if (ElapsedTimeDate != DateTime.Today.ToShortDateString())
            {
                ElapsedTimeDate = DateTime.Today.ToShortDateString();
                ElapsedTime = 0;
            }

            // ElapsedTimeTotal is loaded after the rollover check and is not reset with the daily
            // value.
            if (!Application.Current.Properties.ContainsKey("ElapsedTimeTotal"))
            {
                Application.Current.Properties.Add("ElapsedTimeTotal", 0L);
            }
            else
            {
                ElapsedTimeTotal = (long)Application.Current.Properties["ElapsedTimeTotal"];
            }

            // HomePageSelectedIndex and DictionaryForm are ints starting at 0, restored without
            // range checks.
            if (!Application.Current.Properties.ContainsKey("HomePageSelectedIndex"))
            {
                Application.Current.Properties.Add("HomePageSelectedIndex", HomePageSelectedIndex);
            }
            else
            {
                HomePageSelectedIndex = (int)Application.Current.Properties["HomePageSelectedIndex"];
            }

            if (!Application.Current.Properties.ContainsKey("DictionaryForm"))
            {
                Application.Current.Properties.Add("DictionaryForm", DictionaryForm);
            }
            else
            {
                DictionaryForm = (int)Application.Current.Properties["DictionaryForm"];
            }

            if (!Application.Current.Properties.ContainsKey("LastSearch"))
            {
                // Seeds a fixed default string; LastSearch stays null on this run and picks up the
                // stored text from the next Load.
                Application.Current.Properties.Add("LastSearch", "欢迎");
            }
            else
            {
                LastSearch = (string)Application.Current.Properties["LastSearch"];
            }

            if (!Application.Current.Properties.ContainsKey("LastCharacters"))
            {
                Application.Current.Properties.Add("LastCharacters", "欢迎");
            }
            else
            {
                LastCharacters = (string)Application.Current.Properties["LastCharacters"];
            }

            if (!Application.Current.Properties.ContainsKey("LastStudyDate"))
            {
                // Seeds null, so the key exists with a null value. The else-if below skips it,
                // leaving LastStudyDate null.
                Application.Current.Properties.Add("LastStudyDate", null);
            }
            else if (Application.Current.Properties["LastStudyDate"] != null)
            {
                // Reached only for a non-null stored value; anything other than a boxed DateTime
                // throws here.
                LastStudyDate = (DateTime)Application.Current.Properties["LastStudyDate"];
            }

            if (!Application.Current.Properties.ContainsKey("CurrentVoice"))
            {
                // Seeds a fixed voice identifier; CurrentVoice stays null on this run.
                Application.Current.Properties.Add("CurrentVoice", "com.apple.ttsbundle.Ting-Ting-compact");
            }
            else
            {
                CurrentVoice = (string)Application.Current.Properties["CurrentVoice"];
            }

            if (!Application.Current.Properties.ContainsKey("CurrentVoiceSpeed"))
            {
                // Seeds 1 while CurrentVoiceSpeed keeps its default 0 on this run.
                Application.Current.Properties.Add("CurrentVoiceSpeed", 1);
            }
            else
            {
                CurrentVoiceSpeed = (int)Application.Current.Properties["CurrentVoiceSpeed"];
            }

            // SpeechRecognitionApproved is seeded false and is not copied by SaveCloudSettings.
            if (!Application.Current.Properties.ContainsKey("SpeechRecognitionApproved"))
            {
                Application.Current.Properties.Add("SpeechRecognitionApproved", false);
            }
            else
            {
                SpeechRecognitionApproved = (bool)Application.Current.Properties["SpeechRecognitionApproved"];
            }

            // The notification and badge flags are seeded from their true initializers.
            if (!Application.Current.Properties.ContainsKey("NotificationsEnabled"))
            {
                Application.Current.Properties.Add("NotificationsEnabled", NotificationsEnabled);
            }
            else
            {
                NotificationsEnabled = (bool)Application.Current.Properties["NotificationsEnabled"];
            }

            if (!Application.Current.Properties.ContainsKey("BadgeEnabled"))
            {
                Application.Current.Properties.Add("BadgeEnabled", BadgeEnabled);
            }
            else
            {
                BadgeEnabled = (bool)Application.Current.Properties["BadgeEnabled"];
            }

            if (!Application.Current.Properties.ContainsKey("CurrentLanguage"))
            {
                Application.Current.Properties.Add("CurrentLanguage", CurrentLanguage);
            }
            else
            {
                // The int-to-Languages cast does no range check. Save writes (int)CurrentLanguage,
                // which this read expects.
                CurrentLanguage = (Languages)((int)Application.Current.Properties["CurrentLanguage"]);
            }

            if (!Application.Current.Properties.ContainsKey("AutomaticCardChanging"))
            {
                Application.Current.Properties.Add("AutomaticCardChanging", AutomaticCardChanging);
            }
            else
            {
                AutomaticCardChanging = (bool)Application.Current.Properties["AutomaticCardChanging"];
            }

            // Seeded from the double initializer 3, so the store holds a boxed double that matches
            // the (double) read.
            if (!Application.Current.Properties.ContainsKey("AutomaticCardChangingDelay"))
            {
                Application.Current.Properties.Add("AutomaticCardChangingDelay", AutomaticCardChangingDelay);
            }
            else
            {
                AutomaticCardChangingDelay = (double)Application.Current.Properties["AutomaticCardChangingDelay"];
            }

            if (!Application.Current.Properties.ContainsKey("PinyinTableSelectedIndex"))
            {
                // The remaining int and bool study settings seed literals equal to their
                // initializers: 0, true and 0.
                Application.Current.Properties.Add("PinyinTableSelectedIndex", 0);
            }
            else
            {
                PinyinTableSelectedIndex = (int)Application.Current.Properties["PinyinTableSelectedIndex"];
            }

            if (!Application.Current.Properties.ContainsKey("IsGroupingDrawingStudies"))
            {
                Application.Current.Properties.Add("IsGroupingDrawingStudies", true);
            }
            else
            {
                IsGroupingDrawingStudies = (bool)Application.Current.Properties["IsGroupingDrawingStudies"];
            }

            if (!Application.Current.Properties.ContainsKey("SelectedSessionInformation"))
            {
                Application.Current.Properties.Add("SelectedSessionInformation", 0);
            }
            else
            {
                SelectedSessionInformation = (int)Application.Current.Properties["SelectedSessionInformation"];
            }

            if (!Application.Current.Properties.ContainsKey("ExportChinese"))
            {
                // The export blocks seed literal true, the same as the initializers, so memory and
                // store agree on the first run.
                Application.Current.Properties.Add("ExportChinese", true);
            }
            else
            {
                ExportChinese = (bool)Application.Current.Properties["ExportChinese"];
            }

            if (!Application.Current.Properties.ContainsKey("ExportPinyin"))
            {
                Application.Current.Properties.Add("ExportPinyin", true);
            }
            else
            {
                ExportPinyin = (bool)Application.Current.Properties["ExportPinyin"];
            }

            if (!Application.Current.Properties.ContainsKey("ExportTranslation"))
            {
                Application.Current.Properties.Add("ExportTranslation", true);
            }
            else
            {
                ExportTranslation = (bool)Application.Current.Properties["ExportTranslation"];
            }

            if (!Application.Current.Properties.ContainsKey("ExportHorizontalLines"))
            {
                Application.Current.Properties.Add("ExportHorizontalLines", true);
            }
            else
            {
                ExportHorizontalLines = (bool)Application.Current.Properties["ExportHorizontalLines"];
            }

            if (!Application.Current.Properties.ContainsKey("ExportVerticalLines"))
            {
                Application.Current.Properties.Add("ExportVerticalLines", true);
            }
            else
            {
                ExportVerticalLines = (bool)Application.Current.Properties["ExportVerticalLines"];
            }

            if (!Application.Current.Properties.ContainsKey("ExportBorders"))
            {
                Application.Current.Properties.Add("ExportBorders", true);
            }
            else
            {
                ExportBorders = (bool)Application.Current.Properties["ExportBorders"];
            }

            if (!Application.Current.Properties.ContainsKey("ExportPDF"))
            {
                Application.Current.Properties.Add("ExportPDF", true);
            }
            else
            {
                ExportPDF = (bool)Application.Current.Properties["ExportPDF"];
            }

            if (!Application.Current.Properties.ContainsKey("ExportCSV"))
            {
                Application.Current.Properties.Add("ExportCSV", true);
            }
            else
            {
                ExportCSV = (bool)Application.Current.Properties["ExportCSV"];
            }

            if (!Application.Current.Properties.ContainsKey("ExportSheetPinyin"))
            {
                Application.Current.Properties.Add("ExportSheetPinyin", true);
            }
            else
            {
                ExportSheetPinyin = (bool)Application.Current.Properties["ExportSheetPinyin"];
            }

            if (!Application.Current.Properties.ContainsKey("ExportSheetFirstLine"))
            {
                Application.Current.Properties.Add("ExportSheetFirstLine", true);
            }
            else
            {
                ExportSheetFirstLine = (bool)Application.Current.Properties["ExportSheetFirstLine"];
            }

            if (!Application.Current.Properties.ContainsKey("ExportSheetGrid"))
            {
                // ExportSheetGrid is the one int among the export settings; it is seeded with 1
                // and read with (int).
                Application.Current.Properties.Add("ExportSheetGrid", 1);
            }
            else
            {
                ExportSheetGrid = (int)Application.Current.Properties["ExportSheetGrid"];
            }

            if (!Application.Current.Properties.ContainsKey("ExportPages"))
            {
                Application.Current.Properties.Add("ExportPages", true);
            }
            else
            {
                ExportPages = (bool)Application.Current.Properties["ExportPages"];
            }

            if (!Application.Current.Properties.ContainsKey("ExportHeader"))
            {
                Application.Current.Properties.Add("ExportHeader", true);
            }
            else
            {
                ExportHeader = (bool)Application.Current.Properties["ExportHeader"];
            }

            if (!Application.Current.Properties.ContainsKey("TutorialWelcome"))
            {
                // Each tutorial key is seeded false. The order of these blocks differs from the
                // field order, which has no effect because every key is independent.
                Application.Current.Properties.Add("TutorialWelcome", false);
            }
            else
            {
                TutorialWelcome = (bool)Application.Current.Properties["TutorialWelcome"];
            }

            if (!Application.Current.Properties.ContainsKey("TutorialDrawView"))
            {
                Application.Current.Properties.Add("TutorialDrawView", false);
            }
            else
            {
                TutorialDrawView = (bool)Application.Current.Properties["TutorialDrawView"];
            }

            if (!Application.Current.Properties.ContainsKey("TutorialStudyListView"))
            {
                Application.Current.Properties.Add("TutorialStudyListView", false);
            }
            else
            {
                TutorialStudyListView = (bool)Application.Current.Properties["TutorialStudyListView"];
            }

            if (!Application.Current.Properties.ContainsKey("TutorialDictionaryView"))
            {
                Application.Current.Properties.Add("TutorialDictionaryView", false);
            }
            else
            {
                TutorialDictionaryView = (bool)Application.Current.Properties["TutorialDictionaryView"];
            }

            if (!Application.Current.Properties.ContainsKey("TutorialWordDetailView"))
            {
                Application.Current.Properties.Add("TutorialWordDetailView", false);
            }
            else
            {
                TutorialWordDetailView = (bool)Application.Current.Properties["TutorialWordDetailView"];
            }

            if (!Application.Current.Properties.ContainsKey("TutorialDrawCharacterView"))
            {
                Application.Current.Properties.Add("TutorialDrawCharacterView", false);
            }
            else
            {
                TutorialDrawCharacterView = (bool)Application.Current.Properties["TutorialDrawCharacterView"];
            }

            if (!Application.Current.Properties.ContainsKey("TutorialStudyCharacterView"))
            {
                Application.Current.Properties.Add("TutorialStudyCharacterView", false);
            }
            else
            {
                TutorialStudyCharacterView = (bool)Application.Current.Properties["TutorialStudyCharacterView"];
            }

            if (!Application.Current.Properties.ContainsKey("TutorialReferenceView"))
            {
                Application.Current.Properties.Add("TutorialReferenceView", false);
            }
            else
            {
                TutorialReferenceView = (bool)Application.Current.Properties["TutorialReferenceView"];
            }

            if (!Application.Current.Properties.ContainsKey("Subscription"))
            {
                // Seeds the enum value Subscriptions.Free, while Subscription itself keeps its
                // zero value on this run.
                Application.Current.Properties.Add("Subscription", Subscriptions.Free);
            }
            else
            {
                // The int-to-enum cast does no range check; Save writes (int)Subscription for this
                // read.
                Subscription = (Subscriptions)((int)Application.Current.Properties["Subscription"]);
            }

            if (!Application.Current.Properties.ContainsKey("FreeWriting"))
            {
                // Seeds 0, matching FreeWriting's default.
                Application.Current.Properties.Add("FreeWriting", 0);
            }
            else
            {
                FreeWriting = (int)Application.Current.Properties["FreeWriting"];
            }

            if (!Application.Current.Properties.ContainsKey("FreeWritingDate"))
            {
                // Seeds today's short date string and leaves FreeWritingDate null on this run. A
                // stored null is skipped by the else-if.
                Application.Current.Properties.Add("FreeWritingDate", DateTime.Today.ToShortDateString());
            }
            else if (Application.Current.Properties["FreeWritingDate"] != null)
            {
                FreeWritingDate = (string)Application.Current.Properties["FreeWritingDate"];
            }

            if (!Application.Current.Properties.ContainsKey("TooltipTutorialShown"))
            {
                Application.Current.Properties.Add("TooltipTutorialShown", false);
            }
            else
            {
                TooltipTutorialShown = (bool)Application.Current.Properties["TooltipTutorialShown"];
            }

            // StudySessions and the two reminder counters are ints seeded with 0.
            if (!Application.Current.Properties.ContainsKey("StudySessions"))
            {
                Application.Current.Properties.Add("StudySessions", 0);
            }
            else
            {
                StudySessions = (int)Application.Current.Properties["StudySessions"];
            }

            if (!Application.Current.Properties.ContainsKey("ReminderAppRating"))
            {
                Application.Current.Properties.Add("ReminderAppRating", 0);
            }
            else
            {
                ReminderAppRating = (int)Application.Current.Properties["ReminderAppRating"];
            }

            if (!Application.Current.Properties.ContainsKey("ReminderCloudSaving"))
            {
                Application.Current.Properties.Add("ReminderCloudSaving", 0);
            }
            else
            {
                ReminderCloudSaving = (int)Application.Current.Properties["ReminderCloudSaving"];
            }

            if (!Application.Current.Properties.ContainsKey("ExceptionNotification"))
            {
                // Seeded true, matching the initializer.
                Application.Current.Properties.Add("ExceptionNotification", true);
            }
            else
            {
                ExceptionNotification = (bool)Application.Current.Properties["ExceptionNotification"];
            }

            // Not awaited, since Load is synchronous. The write of any keys seeded above starts
            // here and Load returns before it finishes. Keys that were only read are already in
            // the store and need no write.
            Application.Current.SavePropertiesAsync();
        }

        #endregion

        #region SaveSettings

        /// <summary>
        /// Indexer assignment adds or replaces each key, so Save works whether or not Load ran
        /// first. Enums are written as ints, longs and doubles keep their own types, and strings
        /// are written as-is, null included, matching the casts Load uses. SelectedTab,
        /// LearnCharacters and LastItems are not written. The awaited SavePropertiesAsync then
        /// persists the dictionary, including entries seeded earlier.
        /// </summary>
        public async Task Save()
        {
            Application.Current.Properties["AddNewWordAutomatically"] = AddNewWordAutomatically;
            Application.Current.Properties["DailyNewWordCount"] = DailyNewWordCount;
            Application.Current.Properties["ShowPinyin"] = ShowPinyin;
            Application.Current.Properties["HearPinyin"] = HearPinyin;
            Application.Current.Properties["LearnTone"] = LearnTone;
            Application.Current.Properties["HearTone"] = HearTone;
            Application.Current.Properties["ShowWriting"] = ShowWriting;
            Application.Current.Properties["ShowWritingEnd"] = ShowWritingEnd;
            // Written as a double, so the next Load's (double) unbox succeeds and its catch path
            // is not taken.
            Application.Current.Properties["WritingWidth"] = WritingWidth;
            Application.Current.Properties["ShowProgressionInWriting"] = ShowProgressionInWriting;
            Application.Current.Properties["ShowHint"] = ShowHint;
            Application.Current.Properties["CorrectPosition"] = CorrectPosition;
            Application.Current.Properties["NextCharacterDelay"] = NextCharacterDelay;
            Application.Current.Properties["FullScreen"] = FullScreen;
            Application.Current.Properties["CombineProgression"] = CombineProgression;
            Application.Current.Properties["SortWordsByPinyin"] = SortWordsByPinyin;
            Application.Current.Properties["SortCharactersByPinyin"] = SortCharactersByPinyin;
            Application.Current.Properties["SortByDate"] = SortByDate;
            // Written as int to match Load's (int) unbox and its conversion back to the enum.
            Application.Current.Properties["ExclusionSorting"] = (int)ExclusionSorting;
            Application.Current.Properties["CharactersInActiveList"] = CharactersInActiveList;
            Application.Current.Properties["DecompositionExpanded"] = DecompositionExpanded;
            Application.Current.Properties["ReadPinyinDefinition"] = ReadPinyinDefinition;
            Application.Current.Properties["ShowOutline"] = ShowOutline;
            Application.Current.Properties["StrokeSpeed"] = StrokeSpeed;
            Application.Current.Properties["AllElementsCount"] = AllElementsCount;
            Application.Current.Properties["CurrentElementsCount"] = CurrentElementsCount;
            Application.Current.Properties["KnownElementsCount"] = KnownElementsCount;
            Application.Current.Properties["UnknownElementsCount"] = UnknownElementsCount;
            Application.Current.Properties["ErrorElementsCount"] = ErrorElementsCount;
            Application.Current.Properties["TodayElementsCount"] = TodayElementsCount;
            Application.Current.Properties["FavoriteElementsCount"] = FavoriteElementsCount;
            Application.Current.Properties["FavoriteElementsAddedCount"] = FavoriteElementsAddedCount;
            Application.Current.Properties["SystemTheme"] = SystemTheme;
            Application.Current.Properties["IsDarkTheme"] = IsDarkTheme;
            Application.Current.Properties["DarkLogo"] = DarkLogo;
            Application.Current.Properties["LightLogo"] = LightLogo;
            Application.Current.Properties["ClassicLogo"] = ClassicLogo;
            Application.Current.Properties["LastReferenceIndex"] = LastReferenceIndex;
            Application.Current.Properties["ShowCardTranslationDelay"] = ShowCardTranslationDelay;
            Application.Current.Properties["DetailExampleCount"] = DetailExampleCount;
            // A null UserEmail, which SaveCloudSettings can copy in, is stored as null; the next
            // Load turns it into an empty string.
            Application.Current.Properties["UserEmail"] = UserEmail;
            // Writes the in-memory font. After a seeding run this replaces the stored "KaiTi" with
            // the platform-chosen initializer.
            Application.Current.Properties["ChineseFont"] = ChineseFont;
            Application.Current.Properties["TodayDate"] = TodayDate;
            Application.Current.Properties["TodayWritten"] = TodayWritten;
            Application.Current.Properties["ShowHskGrammaticalPoints"] = ShowHskGrammaticalPoints;
            Application.Current.Properties["ShowGrammarExamples"] = ShowGrammarExamples;
            Application.Current.Properties["CloudInformation"] = CloudInformation;
            Application.Current.Properties["CloudLastSaveInformation"] = CloudLastSaveInformation;
            Application.Current.Properties["HearStrokePinyin"] = HearStrokePinyin;
            Application.Current.Properties["ShowDictionaryOtherCharacter"] = ShowDictionaryOtherCharacter;
            Application.Current.Properties["ShowDictionaryPinyin"] = ShowDictionaryPinyin;
            Application.Current.Properties["ShowDictionaryTranslation"] = ShowDictionaryTranslation;
            Application.Current.Properties["SortDictionaryByPinyin"] = SortDictionaryByPinyin;
            Application.Current.Properties["ShowListPinyin"] = ShowListPinyin;
            Application.Current.Properties["ShowListTranslation"] = ShowListTranslation;
            Application.Current.Properties["SortFavoritesByDate"] = SortFavoritesByDate;
            Application.Current.Properties["SortHistoryByDate"] = SortHistoryByDate;
            Application.Current.Properties["SearchViewIndex"] = SearchViewIndex;
            Application.Current.Properties["StudyFavoriteList"] = StudyFavoriteList;
            Application.Current.Properties["TranscriptionZhuyin"] = TranscriptionZhuyin;
            Application.Current.Properties["ShowZhuyin"] = ShowZhuyin;
            Application.Current.Properties["LastSessionTotalWritingRight"] = LastSessionTotalWritingRight;
            Application.Current.Properties["LastSessionTotalWritingWrong"] = LastSessionTotalWritingWrong;
            Application.Current.Properties["LastSessionTotalPinyinRight"] = LastSessionTotalPinyinRight;
            Application.Current.Properties["LastSessionTotalPinyinWrong"] = LastSessionTotalPinyinWrong;
            // A null string is written as null, and Load's direct (string) cast returns it as
            // null.
            Application.Current.Properties["LastSessionIncorrectElements"] = LastSessionIncorrectElements;
            Application.Current.Properties["LastSessionToneElements"] = LastSessionToneElements;
            // Longs stay boxed longs, which keeps Load's (long) unbox valid.
            Application.Current.Properties["LastSessionTimeElapsed"] = LastSessionTimeElapsed;
            Application.Current.Properties["SessionsCount"] = SessionsCount;
            Application.Current.Properties["SessionsTotalWritingRight"] = SessionsTotalWritingRight;
            Application.Current.Properties["SessionsTotalWritingWrong"] = SessionsTotalWritingWrong;
            Application.Current.Properties["SessionsTotalPinyinRight"] = SessionsTotalPinyinRight;
            Application.Current.Properties["SessionsTotalPinyinWrong"] = SessionsTotalPinyinWrong;
            Application.Current.Properties["SessionsIncorrectElements"] = SessionsIncorrectElements;
            Application.Current.Properties["SessionsToneElements"] = SessionsToneElements;
            Application.Current.Properties["SessionsTimeElapsed"] = SessionsTimeElapsed;
            Application.Current.Properties["AddedDate"] = AddedDate;
            Application.Current.Properties["AddedWords"] = AddedWords;
            Application.Current.Properties["SelectedSearch"] = SelectedSearch;
            // Writes the date that Load's rollover check may have updated, together with the
            // zeroed ElapsedTime, which makes the daily reset persistent.
            Application.Current.Properties["ElapsedTimeDate"] = ElapsedTimeDate;
            Application.Current.Properties["ElapsedTime"] = ElapsedTime;
            Application.Current.Properties["ElapsedTimeTotal"] = ElapsedTimeTotal;
            Application.Current.Properties["HomePageSelectedIndex"] = HomePageSelectedIndex;
            Application.Current.Properties["DictionaryForm"] = DictionaryForm;
            Application.Current.Properties["LastSearch"] = LastSearch;
            Application.Current.Properties["LastCharacters"] = LastCharacters;
            // Boxing a DateTime? gives null when it has no value and a boxed DateTime otherwise,
            // which is what Load's null check and (DateTime) unbox expect.
            Application.Current.Properties["LastStudyDate"] = LastStudyDate;
            Application.Current.Properties["CurrentVoice"] = CurrentVoice;
            Application.Current.Properties["CurrentVoiceSpeed"] = CurrentVoiceSpeed;
            Application.Current.Properties["SpeechRecognitionApproved"] = SpeechRecognitionApproved;
            Application.Current.Properties["BadgeEnabled"] = BadgeEnabled;
            Application.Current.Properties["NotificationsEnabled"] = NotificationsEnabled;
            // Written as int so the next Load's (int) cast and enum conversion succeed.
            Application.Current.Properties["CurrentLanguage"] = (int)CurrentLanguage;
            Application.Current.Properties["AutomaticCardChanging"] = AutomaticCardChanging;
            Application.Current.Properties["AutomaticCardChangingDelay"] = AutomaticCardChangingDelay;
            Application.Current.Properties["PinyinTableSelectedIndex"] = PinyinTableSelectedIndex;
            Application.Current.Properties["IsGroupingDrawingStudies"] = IsGroupingDrawingStudies;
            Application.Current.Properties["SelectedSessionInformation"] = SelectedSessionInformation;
            Application.Current.Properties["ExportHorizontalLines"] = ExportHorizontalLines;
            Application.Current.Properties["ExportVerticalLines"] = ExportVerticalLines;
            Application.Current.Properties["ExportBorders"] = ExportBorders;
            Application.Current.Properties["ExportPDF"] = ExportPDF;
            Application.Current.Properties["ExportCSV"] = ExportCSV;
            Application.Current.Properties["ExportChinese"] = ExportChinese;
            Application.Current.Properties["ExportPinyin"] = ExportPinyin;
            Application.Current.Properties["ExportTranslation"] = ExportTranslation;
            Application.Current.Properties["ExportSheetPinyin"] = ExportSheetPinyin;
            Application.Current.Properties["ExportSheetFirstLine"] = ExportSheetFirstLine;
            // An int, matching Load's (int) read for this key.
            Application.Current.Properties["ExportSheetGrid"] = ExportSheetGrid;
            Application.Current.Properties["ExportPages"] = ExportPages;
            Application.Current.Properties["ExportHeader"] = ExportHeader;
            Application.Current.Properties["TutorialWelcome"] = TutorialWelcome;
            Application.Current.Properties["TutorialDictionaryView"] = TutorialDictionaryView;
            Application.Current.Properties["TutorialDrawView"] = TutorialDrawView;
            Application.Current.Properties["TutorialReferenceView"] = TutorialReferenceView;
            Application.Current.Properties["TutorialDrawCharacterView"] = TutorialDrawCharacterView;
            Application.Current.Properties["TutorialStudyCharacterView"] = TutorialStudyCharacterView;
            Application.Current.Properties["TutorialStudyListView"] = TutorialStudyListView;
            Application.Current.Properties["TutorialWordDetailView"] = TutorialWordDetailView;
            // Written as int, while a fresh store holds the enum value seeded by Load; after this
            // line the key holds an int.
            Application.Current.Properties["Subscription"] = (int)Subscription;
            Application.Current.Properties["FreeWriting"] = FreeWriting;
            Application.Current.Properties["FreeWritingDate"] = FreeWritingDate;
            Application.Current.Properties["TooltipTutorialShown"] = TooltipTutorialShown;
            Application.Current.Properties["StudySessions"] = StudySessions;
            Application.Current.Properties["ReminderAppRating"] = ReminderAppRating;
            Application.Current.Properties["ReminderCloudSaving"] = ReminderCloudSaving;
            Application.Current.Properties["ExceptionNotification"] = ExceptionNotification;

            // Awaited, so callers, SaveCloudSettings included, continue only after the store write
            // completes. An exception from the write reaches the awaiting caller.
            await Application.Current.SavePropertiesAsync();
        }

        /// <summary>
        /// Copies values from the given instance onto App.Settings, not onto this instance, then
        /// saves App.Settings, so the copied values become both the in-memory and the persisted
        /// state. A null settings throws NullReferenceException on the first read, before anything
        /// is copied. Properties left out keep App.Settings' current values and are saved as they
        /// are. These include the theme and logo flags, ChineseFont, CurrentLanguage, Subscription,
        /// the cloud strings, SearchViewIndex, SpeechRecognitionApproved, CharactersInActiveList,
        /// StudySessions, the reminders, ExceptionNotification and LastItems.
        /// </summary>
        public async Task SaveCloudSettings(Settings settings)
        {
            // App.Settings is reached through the App type. If it is the same object as settings,
            // every assignment below writes a value onto itself and only the final Save has an
            // effect.
            App.Settings.SelectedTab = settings.SelectedTab;
            App.Settings.LearnCharacters = settings.LearnCharacters;
            App.Settings.AddNewWordAutomatically = settings.AddNewWordAutomatically;
            App.Settings.DailyNewWordCount = settings.DailyNewWordCount;
            App.Settings.ShowPinyin = settings.ShowPinyin;
            App.Settings.HearPinyin = settings.HearPinyin;
            App.Settings.LearnTone = settings.LearnTone;
            App.Settings.HearTone = settings.HearTone;
            App.Settings.ShowWriting = settings.ShowWriting;
            App.Settings.ShowWritingEnd = settings.ShowWritingEnd;
            // Copied as-is; WritingWidth and the delays from the other instance get no range check
            // here or in Save.
            App.Settings.WritingWidth = settings.WritingWidth;
            App.Settings.ShowProgressionInWriting = settings.ShowProgressionInWriting;
            App.Settings.ShowHint = settings.ShowHint;
            App.Settings.CorrectPosition = settings.CorrectPosition;
            App.Settings.NextCharacterDelay = settings.NextCharacterDelay;
            App.Settings.FullScreen = settings.FullScreen;
            App.Settings.CombineProgression = settings.CombineProgression;
            App.Settings.SortWordsByPinyin = settings.SortWordsByPinyin;
            App.Settings.SortCharactersByPinyin = settings.SortCharactersByPinyin;
            // The enum is copied as a value; Save then stores it as int.
            App.Settings.ExclusionSorting = settings.ExclusionSorting;
            App.Settings.ShowListPinyin = settings.ShowListPinyin;
            App.Settings.ShowListTranslation = settings.ShowListTranslation;
            App.Settings.SortDictionaryByPinyin = settings.SortDictionaryByPinyin;
            App.Settings.ShowDictionaryTranslation = settings.ShowDictionaryTranslation;
            App.Settings.ShowDictionaryPinyin = settings.ShowDictionaryPinyin;
            App.Settings.ShowDictionaryOtherCharacter = settings.ShowDictionaryOtherCharacter;
            App.Settings.HearStrokePinyin = settings.HearStrokePinyin;
            App.Settings.ShowHskGrammaticalPoints = settings.ShowHskGrammaticalPoints;
            App.Settings.ShowGrammarExamples = settings.ShowGrammarExamples;
            // A null UserEmail from settings is copied and saved as null, and the next Load maps
            // it to an empty string.
            App.Settings.UserEmail = settings.UserEmail;
            App.Settings.DetailExampleCount = settings.DetailExampleCount;
            App.Settings.ShowCardTranslationDelay = settings.ShowCardTranslationDelay;
            App.Settings.LastReferenceIndex = settings.LastReferenceIndex;
            App.Settings.StrokeSpeed = settings.StrokeSpeed;
            App.Settings.ReadPinyinDefinition = settings.ReadPinyinDefinition;
            App.Settings.DecompositionExpanded = settings.DecompositionExpanded;
            App.Settings.SortByDate = settings.SortByDate;
            App.Settings.ShowOutline = settings.ShowOutline;
            // The counters replace the local ones outright; there is no merging or summing of the
            // two instances' counts.
            App.Settings.AllElementsCount = settings.AllElementsCount;
            App.Settings.CurrentElementsCount = settings.CurrentElementsCount;
            App.Settings.KnownElementsCount = settings.KnownElementsCount;
            App.Settings.UnknownElementsCount = settings.UnknownElementsCount;
            App.Settings.ErrorElementsCount = settings.ErrorElementsCount;
            App.Settings.TodayElementsCount = settings.TodayElementsCount;
            App.Settings.FavoriteElementsCount = settings.FavoriteElementsCount;
            App.Settings.FavoriteElementsAddedCount = settings.FavoriteElementsAddedCount;
            // TodayDate and TodayWritten are copied together, so the written count stays paired
            // with its date.
            App.Settings.TodayDate = settings.TodayDate;
            App.Settings.TodayWritten = settings.TodayWritten;
            App.Settings.SortFavoritesByDate = settings.SortFavoritesByDate;
            App.Settings.SortHistoryByDate = settings.SortHistoryByDate;
            App.Settings.StudyFavoriteList = settings.StudyFavoriteList;
            App.Settings.TranscriptionZhuyin = settings.TranscriptionZhuyin;
            App.Settings.ShowZhuyin = settings.ShowZhuyin;
            // The last-session and all-session statistics are copied as whole values, strings
            // included, replacing the local history.
            App.Settings.LastSessionIncorrectElements = settings.LastSessionIncorrectElements;
            App.Settings.LastSessionToneElements = settings.LastSessionToneElements;
            App.Settings.LastSessionTotalWritingRight = settings.LastSessionTotalWritingRight;
            App.Settings.LastSessionTotalWritingWrong = settings.LastSessionTotalWritingWrong;
            App.Settings.LastSessionTotalPinyinRight = settings.LastSessionTotalPinyinRight;
            App.Settings.LastSessionTotalPinyinWrong = settings.LastSessionTotalPinyinWrong;
            App.Settings.LastSessionTimeElapsed = settings.LastSessionTimeElapsed;
            App.Settings.SessionsCount = settings.SessionsCount;
            App.Settings.SessionsIncorrectElements = settings.SessionsIncorrectElements;
            App.Settings.SessionsToneElements = settings.SessionsToneElements;
            App.Settings.SessionsTotalWritingRight = settings.SessionsTotalWritingRight;
            App.Settings.SessionsTotalWritingWrong = settings.SessionsTotalWritingWrong;
            App.Settings.SessionsTotalPinyinRight = settings.SessionsTotalPinyinRight;
            App.Settings.SessionsTotalPinyinWrong = settings.SessionsTotalPinyinWrong;
            App.Settings.SessionsTimeElapsed = settings.SessionsTimeElapsed;
            App.Settings.AddedDate = settings.AddedDate;
            App.Settings.AddedWords = settings.AddedWords;
            App.Settings.SelectedSearch = settings.SelectedSearch;
            // Copied without the day-rollover check that Load applies, so an older date and its
            // ElapsedTime are saved as they are. The next Load then zeroes ElapsedTime if that
            // date is not today's.
            App.Settings.ElapsedTimeDate = settings.ElapsedTimeDate;
            App.Settings.ElapsedTime = settings.ElapsedTime;
            App.Settings.ElapsedTimeTotal = settings.ElapsedTimeTotal;
            App.Settings.HomePageSelectedIndex = settings.HomePageSelectedIndex;
            App.Settings.DictionaryForm = settings.DictionaryForm;
            App.Settings.LastSearch = settings.LastSearch;
            App.Settings.LastCharacters = settings.LastCharacters;
            // Copied as a nullable; a null here is saved as null and left null by the next Load.
            App.Settings.LastStudyDate = settings.LastStudyDate;
            App.Settings.CurrentVoice = settings.CurrentVoice;
            App.Settings.CurrentVoiceSpeed = settings.CurrentVoiceSpeed;
            App.Settings.NotificationsEnabled = settings.NotificationsEnabled;
            App.Settings.BadgeEnabled = settings.BadgeEnabled;
            App.Settings.AutomaticCardChanging = settings.AutomaticCardChanging;
            App.Settings.AutomaticCardChangingDelay = settings.AutomaticCardChangingDelay;
            App.Settings.PinyinTableSelectedIndex = settings.PinyinTableSelectedIndex;
            App.Settings.IsGroupingDrawingStudies = settings.IsGroupingDrawingStudies;
            App.Settings.SelectedSessionInformation = settings.SelectedSessionInformation;
            App.Settings.ExportHorizontalLines = settings.ExportHorizontalLines;
            App.Settings.ExportVerticalLines = settings.ExportVerticalLines;
            App.Settings.ExportBorders = settings.ExportBorders;
            App.Settings.ExportPDF = settings.ExportPDF;
            App.Settings.ExportCSV = settings.ExportCSV;
            App.Settings.ExportChinese = settings.ExportChinese;
            App.Settings.ExportPinyin = settings.ExportPinyin;
            App.Settings.ExportTranslation = settings.ExportTranslation;
            App.Settings.ExportSheetPinyin = settings.ExportSheetPinyin;
            App.Settings.ExportSheetFirstLine = settings.ExportSheetFirstLine;
            App.Settings.ExportSheetGrid = settings.ExportSheetGrid;
            App.Settings.ExportPages = settings.ExportPages;
            App.Settings.ExportHeader = settings.ExportHeader;
            App.Settings.TutorialWelcome = settings.TutorialWelcome;
            App.Settings.TutorialDictionaryView = settings.TutorialDictionaryView;
            App.Settings.TutorialDrawView = settings.TutorialDrawView;
            App.Settings.TutorialReferenceView = settings.TutorialReferenceView;
            App.Settings.TutorialDrawCharacterView = settings.TutorialDrawCharacterView;
            App.Settings.TutorialStudyCharacterView = settings.TutorialStudyCharacterView;
            App.Settings.TutorialStudyListView = settings.TutorialStudyListView;
            App.Settings.TutorialWordDetailView = settings.TutorialWordDetailView;
            // FreeWriting and FreeWritingDate are copied together, so the counter keeps the date
            // it belongs to.
            App.Settings.FreeWriting = settings.FreeWriting;
            App.Settings.FreeWritingDate = settings.FreeWritingDate;
            App.Settings.TooltipTutorialShown = settings.TooltipTutorialShown;

            // Save writes every persisted property of App.Settings, including the ones not copied
            // above, and awaits the store write before this method completes.
            await App.Settings.Save();
        }

        #endregion
    }
}
