/*
 * Keeps the parameters drawer's controls and App.Settings in step in both directions.
 * ResetSettings copies stored values into the numeric fields and switches while their change
 * handlers are detached and the handleSwitch flag is off, then reattaches them. After that, each
 * user toggle goes through Handle_StateChanged and each numeric edit goes through
 * Handle_ValueChanged. Both write the matching setting and save, and the switch handler also
 * records an analytics event. The appTab field decides which settings two shared switches stand
 * for, which tutorials the help button shows, and which page's drawer Close shuts, and the help,
 * statistics and source buttons close that drawer before opening their target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Chinese.Parts.Parameters.Views
{
	public partial class GeneralViewParameters: ContentView
	{
		/// <summary>
		/// Loads the stored values into the drawer's controls without letting those writes count as
		/// user changes. The order matters: it turns off handleSwitch and detaches handlers,
		/// assigns values and enabled states, then reattaches the handlers and turns the flag back
		/// on. Assigning IsChecked while handlers are live would send each value back through
		/// Handle_StateChanged, with an analytics event and a save per switch.
		/// </summary>
		public void ResetSettings()
		{
			// This is a second guard besides detaching: Handle_StateChanged returns at once while
			// this is false, so any StateChanged still raised during the reload is ignored.
			handleSwitch = false;

			// Detaching first and reattaching at the end keeps repeated calls from stacking extra
			// subscriptions, since removing a handler that is not attached is a no-op in C#. Any
			// exception here is only written to the console, and the reload still goes on.
			try
			{
				switchAddNewWords.StateChanged -= Handle_StateChanged;
				switchShowPinyin.StateChanged -= Handle_StateChanged;
				switchHearPinyin.StateChanged -= Handle_StateChanged;
				switchLearnTone.StateChanged -= Handle_StateChanged;
				switchHearTone.StateChanged -= Handle_StateChanged;
				switchShowWriting.StateChanged -= Handle_StateChanged;
				switchShowWritingEnd.StateChanged -= Handle_StateChanged;
				switchShowHint.StateChanged -= Handle_StateChanged;
				switchShowProgress.StateChanged -= Handle_StateChanged;
				switchCombineProgression.StateChanged -= Handle_StateChanged;
				switchSortWordsByPinyin.StateChanged -= Handle_StateChanged;
				switchSortCharactersByPinyin.StateChanged -= Handle_StateChanged;
				switchSortByDate.StateChanged -= Handle_StateChanged;
				switchShowOtherCharacter.StateChanged -= Handle_StateChanged;
				switchShowDictionaryPinyin.StateChanged -= Handle_StateChanged;
				switchShowTranslation.StateChanged -= Handle_StateChanged;
				switchDecompositionExpanded.StateChanged -= Handle_StateChanged;
				switchReadPinyin.StateChanged -= Handle_StateChanged;
				switchShowHskGrammaticalPoints.StateChanged -= Handle_StateChanged;
				switchShowHskGrammaticalExamples.StateChanged -= Handle_StateChanged;
				switchHearStrokePinyin.StateChanged -= Handle_StateChanged;
				switchSortDictionaryByPinyin.StateChanged -= Handle_StateChanged;
				switchSortFavoritesByDate.StateChanged -= Handle_StateChanged;
				switchSortHistoryByDate.StateChanged -= Handle_StateChanged;
				switchTranscriptionZhuyin.StateChanged -= Handle_StateChanged;
				switchAutomaticCardChanging.StateChanged -= Handle_StateChanged;
			}
			catch(Exception ex)
			{
				Console.WriteLine("----------------------------- " + ex);
			}


			// Numeric fields take their stored values directly; Handle_ValueChanged checks no
			// handleSwitch flag, so nothing in this method holds back its event.
			nudNewWordsNumber.Value = App.Settings.DailyNewWordCount;
			nudNextCharacterDelay.Value = App.Settings.NextCharacterDelay;
			nudWritingWidth.Value = App.Settings.WritingWidth;
			nudShowCardTranslationDelay.Value = App.Settings.ShowCardTranslationDelay;
			nudDetailExampleCount.Value = App.Settings.DetailExampleCount;
			nudSAutomaticCardChangingDelay.Value = App.Settings.AutomaticCardChangingDelay;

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

			// Two switches are shared between tabs. On the Dictionary tab they stand for the
			// dictionary pinyin and translation settings, and elsewhere for the list ones. The
			// other-character switch is loaded only on the Dictionary tab. Handle_StateChanged
			// branches on appTab the same way, so both places must change together.
			if (appTab == AppTab.Dictionary)
			{
				switchShowOtherCharacter.IsChecked = App.Settings.ShowDictionaryOtherCharacter;
				switchShowDictionaryPinyin.IsChecked = App.Settings.ShowDictionaryPinyin;
				switchShowTranslation.IsChecked = App.Settings.ShowDictionaryTranslation;
			}
			else
			{
				// Outside the Dictionary tab, the other-character switch keeps whatever state it
				// last held.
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

			// Enabled states follow the same dependencies that Handle_StateChanged applies on
			// toggle. The daily count field works only with automatic word adding, and tone
			// hearing and combined progression work only with tone learning.
			if (App.Settings.AddNewWordAutomatically)
				nudNewWordsNumber.IsEnabled = true;
			else
				nudNewWordsNumber.IsEnabled = false;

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

			// With ShowWriting on, the end-of-writing switch is greyed out, matching the rule in
			// the ShowWriting branch of Handle_StateChanged.
			if (App.Settings.ShowWriting)
				switchShowWritingEnd.IsEnabled = false;

			// The delay field can be edited only while automatic card changing is on.
			if (!App.Settings.AutomaticCardChanging)
				nudSAutomaticCardChangingDelay.IsEnabled = false;
			else
				nudSAutomaticCardChangingDelay.IsEnabled = true;


			// Reattaches the same 26 switches that were detached above, so each one gets back a
			// single subscription from this method.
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

			// From here on, switch changes are treated as user input.
			handleSwitch = true;
		}


		/// <summary>
		/// Writes a numeric field's new value into the setting that belongs to the sender, then
		/// saves. When e.Value holds a fraction, Convert.ToInt32 rounds halves to even, so 2.5
		/// becomes 2 and 3.5 becomes 4. NextCharacterDelay keeps its fraction as a double. A sender
		/// matching no field still triggers a save of the unchanged settings.
		/// </summary>
		private async void Handle_ValueChanged(object sender, Syncfusion.SfNumericUpDown.XForms.ValueEventArgs e)
		{
			if (sender == nudNewWordsNumber)
				App.Settings.DailyNewWordCount = Convert.ToInt32(e.Value);
			else if (sender == nudNextCharacterDelay)
				App.Settings.NextCharacterDelay = Convert.ToDouble(e.Value);
			else if (sender == nudWritingWidth)
				App.Settings.WritingWidth = Convert.ToInt32(e.Value);
			else if (sender == nudShowCardTranslationDelay)
				App.Settings.ShowCardTranslationDelay = Convert.ToInt32(e.Value);
			else if (sender == nudDetailExampleCount)
				App.Settings.DetailExampleCount = Convert.ToInt32(e.Value);
			else if (sender == nudSAutomaticCardChangingDelay)
				App.Settings.AutomaticCardChangingDelay = Convert.ToInt32(e.Value);

			// Settings are saved after every single change with no batching. The handler is async
			// void, so the control raising the event does not wait for the save.
			await App.Settings.Save();
		}


		/// <summary>
		/// Central handler for every switch. It maps the sender to its setting, updates the
		/// controls that depend on it, logs an analytics event and saves. For the two
		/// progress-related switches, it also redraws the Study progress.
		/// </summary>
		private async void Handle_StateChanged(object sender, StateChangedEventArgs e)
        {
			// Ignores changes raised while ResetSettings or ResetScroll is loading values.
			if (!handleSwitch || sender == null)
				return;

			try
			{ 
				// Each branch reads IsChecked as a nullable bool and treats null as false. Each
				// event name is the French Parameters label plus " : " and a description. It
				// carries one property, keyed by that same label, holding the new value's bool
				// string ("True" or "False") passed through CapitalizeFirstCharacter.
				if (sender == switchAddNewWords)
				{
					App.Settings.AddNewWordAutomatically = switchAddNewWords.IsChecked != null && (bool) switchAddNewWords.IsChecked;
					if (App.Settings.AddNewWordAutomatically)
						nudNewWordsNumber.IsEnabled = true;
					else
						nudNewWordsNumber.IsEnabled = false;

					// Analytics always uses the French localization, whatever language the
					// interface shows, so event names do not vary with the user's language.
					Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + @" : Ajout automatique de nouveaux mots", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.AddNewWordAutomatically.ToString())} });
				}
				else if (sender == switchShowPinyin)
				{
					App.Settings.ShowPinyin = switchShowPinyin.IsChecked != null && (bool) switchShowPinyin.IsChecked;
					Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + @" : Afficher le pinyin", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.ShowPinyin.ToString())} });
				}
				else if (sender == switchHearPinyin)
				{
					App.Settings.HearPinyin = switchHearPinyin.IsChecked != null && (bool) switchHearPinyin.IsChecked;
					Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + @" : Prononciation du pinyin", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.HearPinyin.ToString())} });
				}
				else if (sender == switchLearnTone)
				{
					// Tone learning gates two dependent switches. They are disabled rather than
					// unchecked, so their stored values stay as they were.
					App.Settings.LearnTone = switchLearnTone.IsChecked != null && (bool) switchLearnTone.IsChecked;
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

					Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + @" : Afficher le ton", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.LearnTone.ToString() )} });
				}
				else if (sender == switchHearTone)
				{
					App.Settings.HearTone = switchHearTone.IsChecked != null && (bool)switchHearTone.IsChecked;
					Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + @" : Prononciation du ton", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.HearTone.ToString() )} });
				}
				else if (sender == switchShowWriting)
				{
					// The start and end writing displays are tied here. While ShowWriting is on,
					// the end switch is disabled, and its stored value is left unchanged.
					App.Settings.ShowWriting = switchShowWriting.IsChecked != null && (bool) switchShowWriting.IsChecked;

					if (App.Settings.ShowWriting)
						switchShowWritingEnd.IsEnabled = false;
					else
						switchShowWritingEnd.IsEnabled = true;

					Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + @" : Affichage de la prononciation des mots au début", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.ShowWriting.ToString()) } });
				}
				else if (sender == switchShowWritingEnd)
				{
					App.Settings.ShowWritingEnd = switchShowWritingEnd.IsChecked != null && (bool) switchShowWritingEnd.IsChecked;
					Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + @" : Affichage de la prononciation des mots à la fin", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.ShowWritingEnd.ToString()) } });
				}
				else if (sender == switchShowHint)
				{
					App.Settings.ShowHint = switchShowHint.IsChecked != null && (bool) switchShowHint.IsChecked;
					Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + @" : Afficher les indices", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.ShowHint.ToString()) } });
				}
				else if (sender == switchShowProgress)
				{
					App.Settings.ShowProgressionInWriting = switchShowProgress.IsChecked != null && (bool) switchShowProgress.IsChecked;
					Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + @" : Afficher la progression de l'écriture", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.ShowProgressionInWriting.ToString()) } });
				}
				else if (sender == switchCombineProgression)
				{
					App.Settings.CombineProgression = switchCombineProgression.IsChecked != null && (bool) switchCombineProgression.IsChecked;
					Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + @" : Combiner tous les éléments de l'écriture", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.CombineProgression.ToString()) } });
				}
				else if (sender == switchSortWordsByPinyin)
				{
					App.Settings.SortWordsByPinyin = switchSortWordsByPinyin.IsChecked != null && (bool) switchSortWordsByPinyin.IsChecked;
					Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + @" : Ordonner les mots par pinyin dans les listes", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.SortWordsByPinyin.ToString()) } });
				}
				else if (sender == switchSortCharactersByPinyin)
				{
					App.Settings.SortCharactersByPinyin = switchSortCharactersByPinyin.IsChecked != null && (bool) switchSortCharactersByPinyin.IsChecked;
					Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + @" : Ordonner les caractères par pinyin dans les mots", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.SortCharactersByPinyin.ToString()) } });
				}
				else if (sender == switchSortByDate)
				{
					App.Settings.SortByDate = switchSortByDate.IsChecked != null && (bool) switchSortByDate.IsChecked;
					Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + @" : Toujours ordonner les listes par date", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.SortByDate.ToString()) } });
				}
				else if (sender == switchShowOtherCharacter)
				{
					App.Settings.ShowDictionaryOtherCharacter = switchShowOtherCharacter.IsChecked != null && (bool) switchShowOtherCharacter.IsChecked;
					Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + " : Affichage des autres caractères traditionnels", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.ShowDictionaryOtherCharacter.ToString()) } });
				}
				else if (sender == switchShowDictionaryPinyin)
				{
					// This follows the same shared-switch rule as ResetSettings: the active tab
					// picks which setting this switch writes and which event name is logged.
					if (appTab == AppTab.Dictionary)
					{
						App.Settings.ShowDictionaryPinyin = switchShowDictionaryPinyin.IsChecked != null && (bool) switchShowDictionaryPinyin.IsChecked;
						Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + @" : Affichage du pinyin dans le dictionnaire", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.ShowDictionaryPinyin.ToString()) } });
					}
					else
					{
						App.Settings.ShowListPinyin = switchShowDictionaryPinyin.IsChecked != null && (bool) switchShowDictionaryPinyin.IsChecked;
						Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + " : Affichage du pinyin dans les listes", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.ShowListPinyin.ToString()) } });
					}
				}
				else if (sender == switchShowTranslation)
				{
					// The translation switch uses the same tab split: dictionary setting on the
					// Dictionary tab, list setting elsewhere.
					if (appTab == AppTab.Dictionary)
					{
						App.Settings.ShowDictionaryTranslation = switchShowTranslation.IsChecked != null && (bool) switchShowTranslation.IsChecked;
						Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + @" : Affichage de la traduction dans le dictionnaire", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.ShowDictionaryTranslation.ToString()) } });
					}
					else
					{
						App.Settings.ShowListTranslation = switchShowTranslation.IsChecked != null && (bool) switchShowTranslation.IsChecked;
						Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + @" : Affichage de la traduction dans les listes", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.ShowListTranslation.ToString()) } });
					}
				}
				else if (sender == switchDecompositionExpanded)
				{
					App.Settings.DecompositionExpanded = switchDecompositionExpanded.IsChecked != null && (bool) switchDecompositionExpanded.IsChecked;
					Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + @" : Déplier la décomposition du mot", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.DecompositionExpanded.ToString()) } });
				}
				else if (sender == switchReadPinyin)
				{
					App.Settings.ReadPinyinDefinition = switchReadPinyin.IsChecked != null && (bool) switchReadPinyin.IsChecked;
					Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + @" : Lire la pinyin à l'apparition d'une nouvelle carte", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.ReadPinyinDefinition.ToString()) } });
				}
				else if (sender == switchShowHskGrammaticalPoints)
				{
					App.Settings.ShowHskGrammaticalPoints = switchShowHskGrammaticalPoints.IsChecked != null && (bool) switchShowHskGrammaticalPoints.IsChecked;
					Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + @" : Afficher les points de grammaire HSK", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.ShowHskGrammaticalPoints.ToString()) } });
				}
				else if (sender == switchShowHskGrammaticalExamples)
				{
					App.Settings.ShowGrammarExamples = switchShowHskGrammaticalExamples.IsChecked != null && (bool) switchShowHskGrammaticalExamples.IsChecked;
					Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + @" : Afficher les exemples de grammaire HSK", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.ShowGrammarExamples.ToString()) } });
				}
				else if (sender == switchHearStrokePinyin)
				{
					App.Settings.HearStrokePinyin = switchHearStrokePinyin.IsChecked != null && (bool) switchHearStrokePinyin.IsChecked;
					Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + " : Prononcer la pinyin des traits", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.HearStrokePinyin.ToString()) } });
				}
				else if (sender == switchSortDictionaryByPinyin)
				{
					App.Settings.SortDictionaryByPinyin = switchSortDictionaryByPinyin.IsChecked != null && (bool) switchSortDictionaryByPinyin.IsChecked;
					Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + @" : Ordonner les mots par pinyin dans le dictionnaire", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.SortDictionaryByPinyin.ToString()) } });
				}
				else if (sender == switchSortFavoritesByDate)
				{
					App.Settings.SortFavoritesByDate = switchSortFavoritesByDate.IsChecked != null && (bool) switchSortFavoritesByDate.IsChecked;
					Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + " : Ordonner les favoris par date", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.SortFavoritesByDate.ToString()) } });
				}
				else if (sender == switchSortHistoryByDate)
				{
					App.Settings.SortHistoryByDate = switchSortHistoryByDate.IsChecked != null && (bool) switchSortHistoryByDate.IsChecked;
					Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + @" : Ordonner l'historique par date", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.SortHistoryByDate.ToString() )} });
				}
				else if (sender == switchTranscriptionZhuyin)
				{
					App.Settings.TranscriptionZhuyin = switchTranscriptionZhuyin.IsChecked != null && (bool) switchTranscriptionZhuyin.IsChecked;
					Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + @" : Transcrire uniquement en bopomofo", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.TranscriptionZhuyin.ToString()) } });
				}
				else if (sender == switchAutomaticCardChanging)
				{
					// Also toggles the delay field, so it can be edited only while automatic
					// changing is on.
					App.Settings.AutomaticCardChanging = switchAutomaticCardChanging.IsChecked != null && (bool) switchAutomaticCardChanging.IsChecked;
					if (!App.Settings.AutomaticCardChanging)
						nudSAutomaticCardChangingDelay.IsEnabled = false;
					else
						nudSAutomaticCardChangingDelay.IsEnabled = true;
					Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + @" : Changement de carte automatique", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(App.Settings.AutomaticCardChanging.ToString()) } });
				}

				// Runs after any branch, including when the sender matched none of the switches.
				await App.Settings.Save();

				// Tones and combined progression change how the Study home draws its progress.
				if (sender == switchLearnTone || sender == switchCombineProgression)
				{
					// Both calls are skipped when DrawView is null. UpdateProgress is awaited, so
					// any failure in it lands in the catch below.
					HomePage.DrawView?.SetProgressBars();
					if (HomePage.DrawView != null) await HomePage.DrawView.UpdateProgress();
				}
			}
			catch (Exception ex)
			{
				// The handler is async void, so no caller can catch a failure. Errors from
				// settings, analytics, saving or the progress redraw are reported as an analytics
				// event carrying the exception text instead of being rethrown.
				Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + " : Erreur lors du changement d'état du paramètre", new Dictionary<string, string> { { Localization.Language[Languages.French].Parameters, Localization.CapitalizeFirstCharacter(ex.ToString()) } });
			}
		}

        /// <summary>
        /// Refreshes only the grammar points, grammar examples and decomposition switches from the
        /// stored settings. Unlike ResetSettings, it leaves the handlers attached and relies only
        /// on handleSwitch being false, so any StateChanged raised meanwhile returns early in
        /// Handle_StateChanged.
        /// </summary>
        public void ResetScroll()
        {
			handleSwitch = false;

			switchShowHskGrammaticalPoints.IsChecked = App.Settings.ShowHskGrammaticalPoints;
			switchShowHskGrammaticalExamples.IsChecked = App.Settings.ShowGrammarExamples;
			switchDecompositionExpanded.IsChecked = App.Settings.DecompositionExpanded;

			handleSwitch = true;
		}


		private async void ButtonHelp_OnClicked(object sender, EventArgs e)
		{
			await ShowTutorial();
		}

		/// <summary>
		/// Builds a modal tutorial page for the current tab. The drawer close is started but not
		/// awaited, so the modal push does not wait for it. The Writing tab gets three tutorials,
		/// Dictionary gets one, and any other tab gets an empty list.
		/// </summary>
		private async Task ShowTutorial()
		{
			_ = Close();

			var mainContentPage = new MainContentPage(true);

			mainContentPage.SeparatorVisibility = SeparatorVisibility.None;
			Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + " : Afficher l'aide");
				
			var tutorials = new List<Tutorial>();

			if (appTab == AppTab.Writing)
				tutorials = new List<Tutorial> { Tutorial.Tutorials[TutorialParts.IntroductionWriting], Tutorial.Tutorials[TutorialParts.StudyLists], Tutorial.Tutorials[TutorialParts.StudyListView] };
			else if (appTab == AppTab.Dictionary)
				tutorials = new List<Tutorial> { Tutorial.Tutorials[TutorialParts.DictionarySearch]};

			// The tutorial view receives the Study home's parent navigation page, whichever tab is
			// current.
			var tutorialView = new TutorialView(HomePage.DrawView.ParentNavigationPage, mainContentPage, tutorials);
				
			mainContentPage.Content = tutorialView;

			// Shows the tutorial as a small form-sheet modal with separators removed.
			await Navigation.PushModalAsync(new CustomNavigationPage(mainContentPage, false, true) { RemoveSeparator = true, IsFormSheet = true, IsModal = true, IsSmall = true } as Page);
		}
		
		/// <summary>
		/// Waits for the drawer to finish closing before opening statistics on the Study home view.
		/// </summary>
		private async void ButtonStatistics_OnClicked(object sender, EventArgs e)
		{
			await Close();

			await HomePage.DrawView.ShowStatistics();
		}

		/// <summary>
		/// Opens the address carried in the button's own text. The drawer closes without animation,
		/// then there is a 250 ms pause before the browser launch.
		/// </summary>
		private async void ButtonSource_OnClicked(object sender, EventArgs e)
		{
			await Close(true);

			await Task.Delay(250);

			// The button text holds a label, a newline and the address, and everything after the
			// first newline is trimmed and opened. For text "Source\n  abc " the opened string is
			// "abc". Text with no newline opens nothing.
			if (sender is Button button && !string.IsNullOrEmpty(button.Text) && button.Text.Contains("\n"))
			{
                try
                {
					// SystemPreferred lets Xamarin.Essentials use an in-app browser where the
					// platform offers one. Failures are only written to the console.
					await Browser.OpenAsync(button.Text.Substring(button.Text.IndexOf("\n", StringComparison.Ordinal) + 1).Trim(), BrowserLaunchMode.SystemPreferred);

				}
                catch (Exception e2)
                {
                    Console.WriteLine("---------------------- " + e2);
                }
			}
		}

		private async void ButtonClose_OnClicked(object sender, EventArgs e)
		{
			await Close();
		}

		/// <summary>
		/// Closes the navigation drawer of the page that hosts this view: the Study home for
		/// Writing and the dictionary view for Dictionary. On any other tab it does nothing and
		/// completes at once. noAnimation is passed straight to CloseNavigationDrawer.
		/// </summary>
		private async Task Close(bool noAnimation = false)
        {
			if (appTab == AppTab.Writing)
				await HomePage.DrawView.ParentContentPage.CloseNavigationDrawer(noAnimation);
			else if (appTab == AppTab.Dictionary)
				await HomePage.DictionaryView.ParentContentPage.CloseNavigationDrawer(noAnimation);
        }
	}
}
