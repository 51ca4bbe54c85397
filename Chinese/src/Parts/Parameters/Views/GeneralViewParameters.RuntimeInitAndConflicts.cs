/*
 * Loads this settings view's markup at runtime, binds each named element to a field, and keeps
 * related settings checkboxes from being checked together. __InitComponentRuntime must run before
 * the handler, because switchChange tells which checkbox fired by comparing the sender with these
 * fields. When a checkbox is turned on, switchChange waits briefly, unchecks any conflicting
 * checkboxes, and may show a one-time help message through _screenHelp. Unchecking a box runs none
 * of the rules, and only the first rule that matches is applied.
 */
using Chinese.Droid;
using Syncfusion.XForms.Buttons;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Parameters.Views
{
    public partial class GeneralViewParameters : ContentView
    {
        /// <summary>
        /// Builds the visual tree from the XAML tied to GeneralViewParameters, then fills the
        /// control fields by name lookup. Each string must match an x:Name in the markup exactly.
        /// If a name is renamed in the XAML but not here, that field ends up holding nothing.
        /// </summary>
        private void __InitComponentRuntime()
        {
            // This must come first, because the names are only registered in the view's name scope
            // once the markup has been loaded. Any FindByName call made before it finds nothing.
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(GeneralViewParameters));
            // Every lookup is cast to a specific control type, so the element's type in the markup
            // must match the type given here.
            this.ScrollViewer = this.FindByName<Xamarin.Forms.ScrollView>("ScrollViewer");
            this.gridMain = this.FindByName<Xamarin.Forms.Grid>("gridMain");
            this.IconImage = this.FindByName<Chinese.Droid.CustomImage>("IconImage");
            this.ButtonStatistics = this.FindByName<Xamarin.Forms.Button>("ButtonStatistics");
            this.ButtonHelp = this.FindByName<Xamarin.Forms.Button>("ButtonHelp");
            // The new-words group follows the pattern used in most groups: a label (tb), a
            // checkbox (switch) or numeric box (nud), and an optional explanatory label ending in
            // Comment.
            this.GridNewWords = this.FindByName<Chinese.Droid.GroupView>("GridNewWords");
            this.GridNewWordsContent = this.FindByName<Xamarin.Forms.Grid>("GridNewWordsContent");
            this.tbAddNewWords = this.FindByName<Xamarin.Forms.Label>("tbAddNewWords");
            this.switchAddNewWords = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchAddNewWords");
            this.tbAddNewWordsComment = this.FindByName<Xamarin.Forms.Label>("tbAddNewWordsComment");
            this.tbNewWordsNumber = this.FindByName<Xamarin.Forms.Label>("tbNewWordsNumber");
            this.nudNewWordsNumber = this.FindByName<Syncfusion.SfNumericUpDown.XForms.SfNumericUpDown>("nudNewWordsNumber");
            this.tbNewWordsNumberComment = this.FindByName<Xamarin.Forms.Label>("tbNewWordsNumberComment");
            // The learning group holds the pinyin, tone and writing checkboxes whose pairwise
            // conflicts are resolved in switchChange.
            this.GridLearning = this.FindByName<Chinese.Droid.GroupView>("GridLearning");
            this.GridLearningContent = this.FindByName<Xamarin.Forms.Grid>("GridLearningContent");
            this.tbShowPinyin = this.FindByName<Xamarin.Forms.Label>("tbShowPinyin");
            this.switchShowPinyin = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchShowPinyin");
            this.tbShowPinyinComment = this.FindByName<Xamarin.Forms.Label>("tbShowPinyinComment");
            this.tbHearPinyin = this.FindByName<Xamarin.Forms.Label>("tbHearPinyin");
            this.switchHearPinyin = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchHearPinyin");
            this.tbHearPinyinComment = this.FindByName<Xamarin.Forms.Label>("tbHearPinyinComment");
            this.tbLearnTone = this.FindByName<Xamarin.Forms.Label>("tbLearnTone");
            this.switchLearnTone = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchLearnTone");
            this.tbLearnToneComment = this.FindByName<Xamarin.Forms.Label>("tbLearnToneComment");
            this.tbHearTone = this.FindByName<Xamarin.Forms.Label>("tbHearTone");
            this.switchHearTone = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchHearTone");
            this.tbHearToneComment = this.FindByName<Xamarin.Forms.Label>("tbHearToneComment");
            this.tbShowWriting = this.FindByName<Xamarin.Forms.Label>("tbShowWriting");
            this.switchShowWriting = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchShowWriting");
            this.tbShowWritingComment = this.FindByName<Xamarin.Forms.Label>("tbShowWritingComment");
            this.tbShowWritingEnd = this.FindByName<Xamarin.Forms.Label>("tbShowWritingEnd");
            this.switchShowWritingEnd = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchShowWritingEnd");
            this.tbShowWritingEndComment = this.FindByName<Xamarin.Forms.Label>("tbShowWritingEndComment");
            this.tbWritingWidth = this.FindByName<Xamarin.Forms.Label>("tbWritingWidth");
            this.nudWritingWidth = this.FindByName<Syncfusion.SfNumericUpDown.XForms.SfNumericUpDown>("nudWritingWidth");
            this.tbWritingWidthComment = this.FindByName<Xamarin.Forms.Label>("tbWritingWidthComment");
            this.tbShowHint = this.FindByName<Xamarin.Forms.Label>("tbShowHint");
            this.switchShowHint = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchShowHint");
            this.tbShowHintComment = this.FindByName<Xamarin.Forms.Label>("tbShowHintComment");
            this.tbShowProgress = this.FindByName<Xamarin.Forms.Label>("tbShowProgress");
            this.switchShowProgress = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchShowProgress");
            this.tbShowProgressComment = this.FindByName<Xamarin.Forms.Label>("tbShowProgressComment");
            this.tbNextCharacterDelay = this.FindByName<Xamarin.Forms.Label>("tbNextCharacterDelay");
            this.nudNextCharacterDelay = this.FindByName<Syncfusion.SfNumericUpDown.XForms.SfNumericUpDown>("nudNextCharacterDelay");
            this.tbNextCharacterDelayComment = this.FindByName<Xamarin.Forms.Label>("tbNextCharacterDelayComment");
            // The revise group's rows have no Comment labels; they pair only a label with a
            // numeric box or checkbox.
            this.GridRevise = this.FindByName<Chinese.Droid.GroupView>("GridRevise");
            this.GridReviseContent = this.FindByName<Xamarin.Forms.Grid>("GridReviseContent");
            this.tbShowCardTranslationDelay = this.FindByName<Xamarin.Forms.Label>("tbShowCardTranslationDelay");
            this.nudShowCardTranslationDelay = this.FindByName<Syncfusion.SfNumericUpDown.XForms.SfNumericUpDown>("nudShowCardTranslationDelay");
            this.tbAutomaticCardChanging = this.FindByName<Xamarin.Forms.Label>("tbAutomaticCardChanging");
            this.switchAutomaticCardChanging = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchAutomaticCardChanging");
            this.tbAutomaticCardChangingDelay = this.FindByName<Xamarin.Forms.Label>("tbAutomaticCardChangingDelay");
            // The string here begins with "nudS", unlike the matching label. The field and the
            // markup name must stay identical for the lookup to work.
            this.nudSAutomaticCardChangingDelay = this.FindByName<Syncfusion.SfNumericUpDown.XForms.SfNumericUpDown>("nudSAutomaticCardChangingDelay");
            this.GridDisplay = this.FindByName<Chinese.Droid.GroupView>("GridDisplay");
            // A RowDefinition is not a view, but it can still be found by name, so its field is
            // filled like the controls.
            this.RowDefinitionList = this.FindByName<Xamarin.Forms.RowDefinition>("RowDefinitionList");
            this.tbCombineProgression = this.FindByName<Xamarin.Forms.Label>("tbCombineProgression");
            this.switchCombineProgression = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchCombineProgression");
            this.tbCombineProgressionComment = this.FindByName<Xamarin.Forms.Label>("tbCombineProgressionComment");
            this.SeparatorViewList = this.FindByName<Chinese.Droid.SeparatorView>("SeparatorViewList");
            this.tbSortDictionaryByPinyin = this.FindByName<Xamarin.Forms.Label>("tbSortDictionaryByPinyin");
            this.switchSortDictionaryByPinyin = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchSortDictionaryByPinyin");
            this.tbSortWordsByPinyin = this.FindByName<Xamarin.Forms.Label>("tbSortWordsByPinyin");
            this.switchSortWordsByPinyin = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchSortWordsByPinyin");
            this.tbSortWordsByPinyinComment = this.FindByName<Xamarin.Forms.Label>("tbSortWordsByPinyinComment");
            this.tbSortCharactersByPinyin = this.FindByName<Xamarin.Forms.Label>("tbSortCharactersByPinyin");
            this.switchSortCharactersByPinyin = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchSortCharactersByPinyin");
            this.tbSortCharactersByPinyinComment = this.FindByName<Xamarin.Forms.Label>("tbSortCharactersByPinyinComment");
            this.tbSortByDate = this.FindByName<Xamarin.Forms.Label>("tbSortByDate");
            this.switchSortByDate = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchSortByDate");
            this.tbSortHistoryByDate = this.FindByName<Xamarin.Forms.Label>("tbSortHistoryByDate");
            this.switchSortHistoryByDate = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchSortHistoryByDate");
            this.tbSortFavoritesByDate = this.FindByName<Xamarin.Forms.Label>("tbSortFavoritesByDate");
            this.switchSortFavoritesByDate = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchSortFavoritesByDate");
            this.tbShowOtherCharacter = this.FindByName<Xamarin.Forms.Label>("tbShowOtherCharacter");
            this.switchShowOtherCharacter = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchShowOtherCharacter");
            this.tbTranscriptionZhuyin = this.FindByName<Xamarin.Forms.Label>("tbTranscriptionZhuyin");
            this.switchTranscriptionZhuyin = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchTranscriptionZhuyin");
            this.tbShowDictionaryPinyin = this.FindByName<Xamarin.Forms.Label>("tbShowDictionaryPinyin");
            this.switchShowDictionaryPinyin = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchShowDictionaryPinyin");
            this.tbShowTranslation = this.FindByName<Xamarin.Forms.Label>("tbShowTranslation");
            this.switchShowTranslation = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchShowTranslation");
            // The definition group's checkboxes take no part in the conflict rules in
            // switchChange.
            this.GridDefinition = this.FindByName<Chinese.Droid.GroupView>("GridDefinition");
            this.tbReadPinyin = this.FindByName<Xamarin.Forms.Label>("tbReadPinyin");
            this.switchReadPinyin = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchReadPinyin");
            this.tbReadPinyinComment = this.FindByName<Xamarin.Forms.Label>("tbReadPinyinComment");
            this.tbDecompositionExpanded = this.FindByName<Xamarin.Forms.Label>("tbDecompositionExpanded");
            this.switchDecompositionExpanded = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchDecompositionExpanded");
            this.tbDecompositionExpandedComment = this.FindByName<Xamarin.Forms.Label>("tbDecompositionExpandedComment");
            this.tbShowHskGrammaticalPoints = this.FindByName<Xamarin.Forms.Label>("tbShowHskGrammaticalPoints");
            this.switchShowHskGrammaticalPoints = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchShowHskGrammaticalPoints");
            this.tbShowHskGrammaticalExamples = this.FindByName<Xamarin.Forms.Label>("tbShowHskGrammaticalExamples");
            this.switchShowHskGrammaticalExamples = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchShowHskGrammaticalExamples");
            this.tbHearStrokePinyin = this.FindByName<Xamarin.Forms.Label>("tbHearStrokePinyin");
            this.switchHearStrokePinyin = this.FindByName<Syncfusion.XForms.Buttons.SfCheckBox>("switchHearStrokePinyin");
            this.tbDetailExampleCount = this.FindByName<Xamarin.Forms.Label>("tbDetailExampleCount");
            this.nudDetailExampleCount = this.FindByName<Syncfusion.SfNumericUpDown.XForms.SfNumericUpDown>("nudDetailExampleCount");
            // The frame, waiting indicator and close button sit outside the setting groups and are
            // looked up last.
            this.InnerFrame = this.FindByName<Xamarin.Forms.Frame>("InnerFrame");
            this.WaitingIndicator = this.FindByName<Chinese.Droid.WaitingIndicator>("WaitingIndicator");
            this.ButtonClose = this.FindByName<Xamarin.Forms.Button>("ButtonClose");
        }
        /// <summary>
        /// Matches the signature of a checkbox StateChanged handler. Because it is async void, no
        /// caller can await it or catch exceptions thrown after the delay. Checking another box
        /// from here raises this handler again for that box. For example, turning on
        /// switchShowPinyin while switchHearPinyin is on sets switchHearPinyin to false. That
        /// triggers a second call with IsChecked false, which matches no branch, so the cascade
        /// stops.
        /// </summary>
        private async void switchChange(object sender, StateChangedEventArgs e)
        {
            SfCheckBox sfCheckBox = sender as SfCheckBox;

            // After this await, e.IsChecked still holds the value from the moment the event fired,
            // while the other checkboxes' IsChecked values are read as they stand 100 ms later. A
            // quick second toggle can therefore be judged against newer states.
            await Task.Delay(100);

            if (sender == switchAddNewWords && e.IsChecked == true)
            {
                // Turning on the add-new-words option also clears sorting history by date, a link
                // that crosses groups. This happens even when that box is already off.
                switchSortHistoryByDate.IsChecked = false;
                _screenHelp?.DisplayOneTimeMessage("help_message50");
            }
            else if (sender == switchShowPinyin && e.IsChecked == true && switchHearPinyin.IsChecked == true)
            {
                // Show-pinyin and hear-pinyin are exclusive. Here the newly checked show option
                // wins, and no help message is shown.
                switchHearPinyin.IsChecked = false;
            }
            else if (sender == switchHearPinyin && e.IsChecked == true && switchShowPinyin.IsChecked == true && !SuppressEvent)
            {
                // This branch is skipped while SuppressEvent is true, so setting hear-pinyin in
                // code under suppression leaves both pinyin boxes checked. The show-pinyin branch
                // above has no such guard.
                switchShowPinyin.IsChecked = false;
                _screenHelp?.DisplayOneTimeMessage("help_message51");
            }
            else if (sender == switchLearnTone && e.IsChecked == true)
            {
                // Unlike the pinyin pair, the tone pair clears the other box without first
                // checking whether it is checked.
                switchHearTone.IsChecked = false;
            }
            else if (sender == switchHearTone && e.IsChecked == true)
            {
                // Turning on hear-tone clears learn-tone and shows the same one-time message used
                // for the other "hear" and "end" options.
                switchLearnTone.IsChecked = false;
                _screenHelp?.DisplayOneTimeMessage("help_message51");
            }
            else if (sender == switchShowWriting && e.IsChecked == true && switchShowWritingEnd.IsChecked == true)
            {
                // Show-writing and show-writing-at-end are exclusive. Whichever box was turned on
                // last stays checked.
                switchShowWritingEnd.IsChecked = false;
            }
            else if (sender == switchShowWritingEnd && e.IsChecked == true && switchShowWriting.IsChecked == true) 
            {
                // Turning on show-writing-at-end while show-writing is checked clears show-writing
                // and shows the shared one-time message.
                switchShowWriting.IsChecked = false;
                _screenHelp?.DisplayOneTimeMessage("help_message51");
            }
            else if (sender == switchShowHint && e.IsChecked == true)
            {
                // The hint and combine-progression options have no conflicts; turning them on only
                // shows a one-time help message.
                _screenHelp?.DisplayOneTimeMessage("help_message52");
            }
            else if (sender == switchCombineProgression && e.IsChecked == true)
            {
                _screenHelp?.DisplayOneTimeMessage("help_message53");
            }
            else if (sender == switchSortDictionaryByPinyin && e.IsChecked == true && switchSortWordsByPinyin.IsChecked == true && switchSortCharactersByPinyin.IsChecked == true)
            {
                // This runs only when both word and character pinyin sorting are checked. If just
                // one of them is on, such as words on and characters off, turning on dictionary
                // sorting leaves it checked alongside the dictionary option.
                switchSortWordsByPinyin.IsChecked = false;
                switchSortCharactersByPinyin.IsChecked = false;
            }
            else if (sender == switchSortWordsByPinyin && e.IsChecked == true && switchSortDictionaryByPinyin.IsChecked == true)
            {
                // Word or character pinyin sorting each exclude dictionary pinyin sorting. Each
                // shows its own message; unchecking the dictionary box fires no further rule.
                switchSortDictionaryByPinyin.IsChecked = false;
                _screenHelp?.DisplayOneTimeMessage("help_message44");
            }
            else if (sender == switchSortCharactersByPinyin && e.IsChecked == true && switchSortDictionaryByPinyin.IsChecked == true)
            {
                // Same rule as the word-sorting branch, but shown with the message specific to
                // characters.
                switchSortDictionaryByPinyin.IsChecked = false;
                _screenHelp?.DisplayOneTimeMessage("help_message45");
            }
            else if (sender == switchSortByDate && e.IsChecked == true && switchSortHistoryByDate.IsChecked == true && switchSortFavoritesByDate.IsChecked == true)
            {
                // Mirrors the dictionary rule: general date sorting clears both history and
                // favorites date sorting only when both are checked, and then shows one message.
                switchSortHistoryByDate.IsChecked = false;
                switchSortFavoritesByDate.IsChecked = false;
                _screenHelp?.DisplayOneTimeMessage("help_message46");
            }
            else if (sender == switchSortHistoryByDate && e.IsChecked == true && switchSortByDate.IsChecked == true)
            {
                // History date sorting excludes general date sorting. This box can also be cleared
                // by the add-new-words rule above.
                switchSortByDate.IsChecked = false;
                _screenHelp?.DisplayOneTimeMessage("help_message47");
            }
            else if (sender == switchSortFavoritesByDate && e.IsChecked == true && switchSortByDate.IsChecked == true)
            {
                // Favorites date sorting excludes general date sorting in the same way; because
                // the chain is else-if, no later rule can apply in the same call.
                switchSortByDate.IsChecked = false;
                _screenHelp?.DisplayOneTimeMessage("help_message48");
            }
        }
    }
}
