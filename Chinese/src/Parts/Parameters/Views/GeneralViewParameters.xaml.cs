/*
 * Builds the general options panel for one app tab. The constructor loads the XAML controls,
 * stores the tab and calls BuildUI once. BuildUI sizes controls for the platform, fills every
 * label from the localization table for App.Language, copies App.Settings into the numeric boxes
 * and switches, and only then subscribes all switches to one shared Handle_StateChanged. It then
 * enables or disables the dependent controls from the current settings. Last, it queues the
 * tab-specific show and hide rules on the main thread, so they run after construction returns.
 */
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Parameters.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeneralViewParameters : ContentView
    {
        // The tab whose drawer shows this panel: it decides which options are shown and which
        // settings the shared switches write.
        readonly AppTab appTab;

        // False while the switches are filled from the settings, so their events are not saved.
        bool handleSwitch;

        public GeneralViewParameters(AppTab appTab)
        {
            // InitializeComponent must come first, because it creates every named control that
            // BuildUI touches; calling BuildUI before it would dereference controls that do not
            // exist yet.
            InitializeComponent();
            // The tab is stored before BuildUI runs, because BuildUI reads it in three places: the
            // header icon, which settings feed the shared pinyin and translation switches, and the
            // queued visibility rules.
            this.appTab = appTab;
            BuildUI();
        }

        /// <summary>
        /// Runs once per panel instance, from the constructor. The work is done in order: platform
        /// layout, texts, numeric values, switch states, handler subscription, enabled states and
        /// queued visibility. The key order is that switch states are set before the handler is
        /// attached.
        /// </summary>
        private void BuildUI()
        {
            ScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Default;

            // The platform is compared as a string against the Android name. Android gets a
            // narrower close-button margin and a fixed 60 wide close button, an "add" icon for the
            // new-words group, and an explicit 120 by 40 size for each of the six numeric boxes.
            // The five option groups also get NoMargin. Every other platform only gets a different
            // close-button margin.
            if (Device.RuntimePlatform == "Android")
            {
                ButtonClose.Margin = new Thickness(0, 12, 11, 0);
                ButtonClose.WidthRequest = 60;

                GridNewWords.Icon = "add";
                
                nudNewWordsNumber.WidthRequest = 120;
                nudNewWordsNumber.HeightRequest = 40;
                
                nudWritingWidth.WidthRequest = 120;
                nudWritingWidth.HeightRequest = 40;
                
                nudDetailExampleCount.WidthRequest = 120;
                nudDetailExampleCount.HeightRequest = 40;
                
                nudNextCharacterDelay.WidthRequest = 120;
                nudNextCharacterDelay.HeightRequest = 40;
                
                nudShowCardTranslationDelay.WidthRequest = 120;
                nudShowCardTranslationDelay.HeightRequest = 40;
                
                nudSAutomaticCardChangingDelay.WidthRequest = 120;
                nudSAutomaticCardChangingDelay.HeightRequest = 40;
                
                GridNewWords.NoMargin = true;
                GridDefinition.NoMargin = true;
                GridDisplay.NoMargin = true;
                GridLearning.NoMargin = true;
                GridRevise.NoMargin = true;
            }
            else
            {
                ButtonClose.Margin = new Thickness(15, 11, 12, 0);
            }

            // Only the Dictionary and Writing tabs set a header icon here. On iOS the "big" image
            // variant is chosen; any other platform gets the plain name. For example, Writing on
            // iOS gives "studybig" and Writing on Android gives "study". Any other tab leaves the
            // icon as the XAML defines it.
            if (appTab == AppTab.Dictionary)
            {
                IconImage.Source = Device.RuntimePlatform == "iOS" ? "searchbig" : "search";
            }
            else if (appTab == AppTab.Writing)
            {
                IconImage.Source = Device.RuntimePlatform == "iOS" ? "studybig" : "study";
            }

            // These two button captions come from Localization.Label. Every other text below is
            // looked up through Localization.Language indexed by App.Language, so the current
            // language must be a valid key of that table.
            ButtonHelp.Text = Localization.Label.TutorialShowHelp;
            ButtonStatistics.Text = Localization.Label.Statistics;

            // The group titles are set for all five groups, even the three that the queued step
            // hides on the Dictionary tab.
            GridNewWords.Title = Localization.Language[App.Language].NewItems;
            GridLearning.Title = Localization.Language[App.Language].Learning;
            GridRevise.Title = Localization.Language[App.Language].Revision;
            GridDisplay.Title = Localization.Language[App.Language].Display;
            GridDefinition.Title = Localization.Language[App.Language].Definitions;
            

            tbAddNewWords.Text = Localization.Language[App.Language].AddNewWordAutomatically;
            tbAddNewWordsComment.Text = Localization.Language[App.Language].AddNewWordAutomaticallyComment;
            tbNewWordsNumber.Text = Localization.Language[App.Language].DailyNewWordCount;
            tbNewWordsNumberComment.Text = Localization.Language[App.Language].DailyNewWordCountComment;
            
            tbShowPinyin.Text = Localization.Language[App.Language].ShowPinyin;
            tbShowPinyinComment.Text = Localization.Language[App.Language].ShowPinyinComment;
            tbLearnTone.Text = Localization.Language[App.Language].LearnTone;
            tbLearnToneComment.Text = Localization.Language[App.Language].LearnToneComment;
            tbHearTone.Text = Localization.Language[App.Language].HearTone;
            tbHearToneComment.Text = Localization.Language[App.Language].HearToneComment;
            tbShowWriting.Text = Localization.Language[App.Language].ShowWriting;
            tbShowWritingComment.Text = Localization.Language[App.Language].ShowWritingComment;
            tbShowWritingEnd.Text = Localization.Language[App.Language].ShowWritingEnd;
            tbShowWritingEndComment.Text = Localization.Language[App.Language].ShowWritingEndComment;

            tbWritingWidth.Text = Localization.Language[App.Language].StrokeThickness;
            tbWritingWidthComment.Text = Localization.Language[App.Language].StrokeThicknessComment;
            tbShowHint.Text = Localization.Language[App.Language].ShowHint;
            tbShowHintComment.Text = Localization.Language[App.Language].ShowHintComment;
            tbHearPinyin.Text = Localization.Language[App.Language].HearPinyin;
            tbHearPinyinComment.Text = Localization.Language[App.Language].HearPinyinComment;
            tbNextCharacterDelay.Text = Localization.Language[App.Language].NextCharacterDelay;
            tbNextCharacterDelayComment.Text = Localization.Language[App.Language].NextCharacterDelayComment;

            tbShowCardTranslationDelay.Text = Localization.Language[App.Language].ShowCardTranslationDelay;
            tbAutomaticCardChanging.Text = Localization.Language[App.Language].AutomaticCardChanging;
            tbAutomaticCardChangingDelay.Text = Localization.Language[App.Language].AutomaticCardChangingDelay;
            
            tbShowProgress.Text = Localization.Language[App.Language].ShowProgressionInWriting;
            tbShowProgressComment.Text = Localization.Language[App.Language].ShowProgressionInWritingComment;
            tbCombineProgression.Text = Localization.Language[App.Language].CombineProgression;
            tbCombineProgressionComment.Text = Localization.Language[App.Language].CombineProgressionComment;
            tbSortWordsByPinyin.Text = Localization.Language[App.Language].SortWordsByPinyin;
            // The dictionary sort row reuses the SortWordsByPinyin text. Only one of the two sort
            // rows stays visible per tab, so the label text can be shared.
            tbSortDictionaryByPinyin.Text = Localization.Language[App.Language].SortWordsByPinyin;
            tbSortWordsByPinyinComment.Text = Localization.Language[App.Language].SortWordsByPinyinComment;
            tbSortCharactersByPinyin.Text = Localization.Language[App.Language].SortCharactersByPinyin;
            tbSortCharactersByPinyinComment.Text = Localization.Language[App.Language].SortCharactersByPinyinComment;
            tbSortByDate.Text = Localization.Language[App.Language].SortByDate;
            tbShowOtherCharacter.Text = Localization.Language[App.Language].ShowOtherCharacter;
            tbShowDictionaryPinyin.Text = Localization.Language[App.Language].ShowDictionaryPinyin;
            tbShowTranslation.Text = Localization.Language[App.Language].ShowTranslation;
            tbReadPinyin.Text = Localization.Language[App.Language].ReadPinyin;
            tbReadPinyinComment.Text = Localization.Language[App.Language].ReadPinyinComment;
            tbShowHskGrammaticalPoints.Text = Localization.Language[App.Language].ShowHskGrammaticalPoints;
            tbShowHskGrammaticalExamples.Text = Localization.Language[App.Language].ShowGammarExample;
            tbDecompositionExpanded.Text = Localization.Language[App.Language].DecompositionExpanded;
            tbDecompositionExpandedComment.Text = Localization.Language[App.Language].DecompositionExpandedComment;
            tbDetailExampleCount.Text = Localization.Language[App.Language].DetailExampleCount;
            tbHearStrokePinyin.Text = Localization.Language[App.Language].HearStrokePinyin;
            tbSortFavoritesByDate.Text = Localization.Language[App.Language].SortFavoritesByDate;
            tbSortHistoryByDate.Text = Localization.Language[App.Language].SortHistoryByDate;

            // The six numeric boxes take their starting values straight from App.Settings. No
            // change handlers are attached to them in this method.
            nudNewWordsNumber.Value = App.Settings.DailyNewWordCount;

            nudNextCharacterDelay.Value = App.Settings.NextCharacterDelay;
            nudWritingWidth.Value = App.Settings.WritingWidth;
            nudShowCardTranslationDelay.Value = App.Settings.ShowCardTranslationDelay;
            nudDetailExampleCount.Value = App.Settings.DetailExampleCount;
            nudSAutomaticCardChangingDelay.Value = App.Settings.AutomaticCardChangingDelay;
            tbTranscriptionZhuyin.Text = Localization.Language[App.Language].TranscriptionZhuyin;

            // The switch states are copied from App.Settings before any StateChanged handler is
            // attached, so these assignments cannot reach Handle_StateChanged through the
            // subscriptions made below.
            switchAddNewWords.IsChecked = App.Settings.AddNewWordAutomatically;
            switchShowPinyin.IsChecked = App.Settings.ShowPinyin;
            switchHearPinyin.IsChecked = App.Settings.HearPinyin;
            switchLearnTone.IsChecked = App.Settings.LearnTone;
            switchHearTone.IsChecked = App.Settings.HearTone;
            switchShowWriting.IsChecked = App.Settings.ShowWriting;
            switchShowWritingEnd.IsChecked = App.Settings.ShowWritingEnd;
            
            switchShowHint.IsChecked = App.Settings.ShowHint;

            switchShowProgress.IsChecked = App.Settings.ShowProgressionInWriting;
            switchCombineProgression.IsChecked = App.Settings.CombineProgression;
            switchSortWordsByPinyin.IsChecked = App.Settings.SortWordsByPinyin;
            switchSortCharactersByPinyin.IsChecked = App.Settings.SortCharactersByPinyin;
            switchSortByDate.IsChecked = App.Settings.SortByDate;
            
            // The pinyin and translation switches are shared between tabs, and the tab decides
            // which settings fill them. Dictionary reads the ShowDictionary* values, and any other
            // tab reads the ShowList* values. The other-character switch is filled only on the
            // Dictionary tab.
            if (appTab == AppTab.Dictionary)
            {
                switchShowOtherCharacter.IsChecked = App.Settings.ShowDictionaryOtherCharacter;
                switchShowDictionaryPinyin.IsChecked = App.Settings.ShowDictionaryPinyin;
                switchShowTranslation.IsChecked = App.Settings.ShowDictionaryTranslation;
            }
            else
            {
                switchShowDictionaryPinyin.IsChecked = App.Settings.ShowListPinyin;
                switchShowTranslation.IsChecked = App.Settings.ShowListTranslation;
            }

            switchDecompositionExpanded.IsChecked = App.Settings.DecompositionExpanded;
            switchReadPinyin.IsChecked = App.Settings.ReadPinyinDefinition;
            switchShowHskGrammaticalPoints.IsChecked = App.Settings.ShowHskGrammaticalPoints;
            switchShowHskGrammaticalExamples.IsChecked = App.Settings.ShowGrammarExamples;

            switchHearStrokePinyin.IsChecked = App.Settings.HearStrokePinyin;
            switchSortDictionaryByPinyin.IsChecked = App.Settings.SortDictionaryByPinyin;
            
            switchSortFavoritesByDate.IsChecked = App.Settings.SortFavoritesByDate;
            switchSortHistoryByDate.IsChecked = App.Settings.SortHistoryByDate;

            switchTranscriptionZhuyin.IsChecked = App.Settings.TranscriptionZhuyin;
            switchAutomaticCardChanging.IsChecked = App.Settings.AutomaticCardChanging;

            
            // All 26 switches share one handler, which must tell them apart by the sender.
            // Attaching the handler after the initial states are set keeps the loading step from
            // being handled as user changes.
            switchAddNewWords.StateChanged += Handle_StateChanged;
            switchShowPinyin.StateChanged += Handle_StateChanged;
            switchHearPinyin.StateChanged += Handle_StateChanged;
            switchLearnTone.StateChanged += Handle_StateChanged;
            switchHearTone.StateChanged += Handle_StateChanged;
            switchShowWriting.StateChanged += Handle_StateChanged;
            switchShowWritingEnd.StateChanged += Handle_StateChanged;
            switchShowHint.StateChanged += Handle_StateChanged;
            switchShowProgress.StateChanged += Handle_StateChanged;
            switchCombineProgression.StateChanged += Handle_StateChanged;
            switchSortWordsByPinyin.StateChanged += Handle_StateChanged;
            switchSortCharactersByPinyin.StateChanged += Handle_StateChanged;
            switchSortByDate.StateChanged += Handle_StateChanged;
            switchShowOtherCharacter.StateChanged += Handle_StateChanged;
            switchShowDictionaryPinyin.StateChanged += Handle_StateChanged;
            switchShowTranslation.StateChanged += Handle_StateChanged;
            switchDecompositionExpanded.StateChanged += Handle_StateChanged;
            switchReadPinyin.StateChanged += Handle_StateChanged;
            switchShowHskGrammaticalPoints.StateChanged += Handle_StateChanged;
            switchShowHskGrammaticalExamples.StateChanged += Handle_StateChanged;
            switchHearStrokePinyin.StateChanged += Handle_StateChanged;
            switchSortDictionaryByPinyin.StateChanged += Handle_StateChanged;
            switchSortFavoritesByDate.StateChanged += Handle_StateChanged;
            switchSortHistoryByDate.StateChanged += Handle_StateChanged;
            switchTranscriptionZhuyin.StateChanged += Handle_StateChanged;
            switchAutomaticCardChanging.StateChanged += Handle_StateChanged;


            // The daily new-word count can only be edited while automatic adding is on. For
            // example, if AddNewWordAutomatically is false, nudNewWordsNumber starts disabled.
            if (App.Settings.AddNewWordAutomatically)
            {
                nudNewWordsNumber.IsEnabled = true;
            }
            else
            {
                nudNewWordsNumber.IsEnabled = false;
            }
            
            // HearTone and CombineProgression depend on LearnTone. Both are enabled when LearnTone
            // is true and disabled together when it is false.
            if (App.Settings.LearnTone)
            {
                switchHearTone.IsEnabled = true;
                switchCombineProgression.IsEnabled = true;
            }
            else
            {
                switchHearTone.IsEnabled = false;
                switchCombineProgression.IsEnabled = false;
            }
            
            // When ShowWriting is true, the end-of-writing switch is disabled.
            if (App.Settings.ShowWriting)
            {
                switchShowWritingEnd.IsEnabled = false;
            }
            
            // The automatic card-change delay is editable only while automatic card changing is
            // on, mirroring the new-word count rule above.
            if (!App.Settings.AutomaticCardChanging)
            {
                nudSAutomaticCardChangingDelay.IsEnabled = false;
            }
            else
            {
                nudSAutomaticCardChangingDelay.IsEnabled = true;
            }
            
            
            // The visibility rules are posted to the main thread rather than applied inline, so
            // they take effect after the constructor has returned. Until then, each row keeps the
            // visibility given in the XAML.
            Device.BeginInvokeOnMainThread(() =>
            {
                // On the Dictionary tab the new-words, learning and revision groups are hidden.
                // The separate word, character and date sort rows are replaced by the single
                // dictionary sort row.
                if (appTab == AppTab.Dictionary)
                {
                    GridNewWords.IsVisible = false;
                    GridLearning.IsVisible = false;
                    GridRevise.IsVisible = false;
                    tbSortDictionaryByPinyin.IsVisible = true;
                    switchSortDictionaryByPinyin.IsVisible = true;
                    tbSortWordsByPinyin.IsVisible = false;
                    tbSortWordsByPinyinComment.IsVisible = false;
                    switchSortWordsByPinyin.IsVisible = false;
                    tbSortCharactersByPinyin.IsVisible = false;
                    tbSortCharactersByPinyinComment.IsVisible = false;
                    switchSortCharactersByPinyin.IsVisible = false;
                    tbSortByDate.IsVisible = false;
                    switchSortByDate.IsVisible = false;
                }
                else
                {
                    // On any other tab, the dictionary-only rows are hidden: the other-character
                    // row, the dictionary sort row and the history sort row.
                    tbShowOtherCharacter.IsVisible = false;
                    switchShowOtherCharacter.IsVisible = false;
                    tbSortDictionaryByPinyin.IsVisible = false;
                    switchSortDictionaryByPinyin.IsVisible = false;
                    tbSortHistoryByDate.IsVisible = false;
                    switchSortHistoryByDate.IsVisible = false;
                }
                tbShowOtherCharacter.IsVisible = false;
                switchShowOtherCharacter.IsVisible = false;
            });
        }
    }
}
