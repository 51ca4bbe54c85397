/*
 * Applies a toggle from any of the parameter checkboxes to the matching App.Settings property,
 * turns dependent controls on or off, saves the settings, then refreshes the drawing and
 * dictionary views. The sender is matched by reference against the named checkbox fields. The
 * handleSwitch flag lets the handler change a checkbox from code without that change being handled
 * as a user toggle. During the refresh the dictionary view is disabled and the waiting indicator
 * shown, and the finally block restores both even when a step throws.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Syncfusion.XForms.Buttons;

using static Chinese.Classes.Settings;

namespace Chinese.Parts.Parameters.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeneralViewParameters : ContentView
    {
		private async void SwitchChanged (object sender, StateChangedEventArgs e)
		{
			// While handleSwitch is false, as it is during the programmatic IsChecked updates
			// further down, a change is ignored completely: no setting is written, nothing is
			// saved and nothing is refreshed.
			if(handleSwitch)
			{
				SfCheckBox switchBox = sender as SfCheckBox;
				// IsChecked is nullable, so an indeterminate state carries no true or false value
				// and is skipped.
				if (switchBox != null && e.IsChecked != null)
				{
					if(switchBox == switchAddNewWords)
					{
                        App.Settings.AddNewWordAutomatically = e.IsChecked.Value;
						
                        // The new-words count can only be edited while automatic adding of new
                        // words is on.
                        if(! e.IsChecked.Value)
						{
                            nudNewWordsNumber.IsEnabled = false;
                        }
                        else nudNewWordsNumber.IsEnabled = true;
						
					}else if (switchBox == switchShowPinyin)
					{
						App.Settings.ShowPinyin = e.IsChecked.Value;
					} else if (switchBox == switchHearPinyin)
					{
						App.Settings.HearPinyin = e.IsChecked.Value;					
					} else if (switchBox == switchLearnTone)
					{
						App.Settings.LearnTone = e.IsChecked.Value;
                        // Hearing tones and combining progression depend on tone learning, so both
                        // switches are disabled while it is off.
                        if (!e.IsChecked.Value)
                        {
                            switchHearTone.IsEnabled = false;
							switchCombineProgression.IsEnabled = false;
                        }
						else
                        {
                            switchHearTone.IsEnabled = true;
							switchCombineProgression.IsEnabled = true;
						}
					}
					else if (switchBox == switchHearTone)
					{
						App.Settings.HearTone = e.IsChecked.Value;					
					}
					else if (switchBox == switchShowWriting)
					{
						App.Settings.ShowWriting = e.IsChecked.Value;
                        // This dependency is inverted: showing the writing disables the
                        // show-writing-end switch, and hiding the writing enables it.
                        if (e.IsChecked.Value) switchShowWritingEnd.IsEnabled = false;
						else
                        {
                            switchShowWritingEnd.IsEnabled = true;
                        }
					}
					else if (switchBox == switchShowWritingEnd)
					{
						App.Settings.ShowWritingEnd = e.IsChecked.Value;
					}
					else if (switchBox == switchShowHint)
					{
						App.Settings.ShowHint = e.IsChecked.Value;
					} else if (switchBox == switchShowProgress)
					{
						App.Settings.ShowProgressionInWriting = e.IsChecked.Value;
					} else if (switchBox == switchCombineProgression)
					{
						App.Settings.CombineProgression = e.IsChecked.Value;
					} else if (switchBox == switchSortWordsByPinyin)
					{
						App.Settings.SortWordsByPinyin = e.IsChecked.Value;
					}else if (switchBox == switchSortCharactersByPinyin)
					{
						App.Settings.SortCharactersByPinyin = e.IsChecked.Value;
					}else if (switchBox == switchDecompositionExpanded)
					{
						App.Settings.DecompositionExpanded = e.IsChecked.Value;
					}else if (switchBox == switchReadPinyin)
					{
						App.Settings.ReadPinyinDefinition = e.IsChecked.Value;
					}else if (switchBox == switchShowHskGrammaticalPoints)
					{
						App.Settings.ShowHskGrammaticalPoints = e.IsChecked.Value;
					}else if (switchBox == switchShowHskGrammaticalExamples)
					{
						App.Settings.ShowGrammarExamples = e.IsChecked.Value;
					}else if (switchBox == switchHearStrokePinyin)
					{
						App.Settings.HearStrokePinyin = e.IsChecked.Value;
					}else if (switchBox == switchSortByDate)
					{
						App.Settings.SortByDate = e.IsChecked.Value;
					}else if (switchBox == switchShowOtherCharacter)
					{
						App.Settings.ShowDictionaryOtherCharacter = e.IsChecked.Value;
					}else if (switchBox == switchShowDictionaryPinyin)
					{
                        // The same switch drives the dictionary pinyin setting on the Dictionary
                        // tab and the list pinyin setting on any other tab.
                        if (appTab is AppTab.Dictionary)
                        {
                            App.Settings.ShowDictionaryPinyin = e.IsChecked.Value;
                            
							// Turning dictionary pinyin off forces translation on, so pinyin and
							// translation are never both hidden. For example, unchecking pinyin
							// sets ShowDictionaryTranslation to true and checks the translation
							// box. handleSwitch is cleared around that assignment so the box's own
							// change event returns at the guard instead of running this handler
							// again.
							if (!e.IsChecked.Value)
                            {
                                App.Settings.ShowDictionaryTranslation = ! e.IsChecked.Value;
                                handleSwitch = false;
                                switchShowTranslation.IsChecked = App.Settings.ShowDictionaryTranslation;
                                handleSwitch = true;
                            }
                        }
                        else App.Settings.ShowListPinyin = e.IsChecked.Value;
					}
					else if (switchBox == switchShowTranslation)
					{
                        if (appTab is AppTab.Dictionary)
                        {
                            App.Settings.ShowDictionaryTranslation = e.IsChecked.Value;
                            
							// This mirrors the pinyin case: hiding the translation forces
							// dictionary pinyin back on.
							if (!e.IsChecked.Value)
                            {
                                App.Settings.ShowDictionaryPinyin = ! e.IsChecked.Value;
							    handleSwitch = false;
							    switchShowDictionaryPinyin.IsChecked = App.Settings.ShowDictionaryPinyin;
                                handleSwitch = true;
                            }
                        }
                        else App.Settings.ShowListTranslation = e.IsChecked.Value;
					}else if (switchBox == switchSortDictionaryByPinyin)
					{
						App.Settings.SortDictionaryByPinyin = e.IsChecked.Value;
					}else if (switchBox == switchSortFavoritesByDate)
					{
						App.Settings.SortFavoritesByDate = e.IsChecked.Value;
					}else if (switchBox == switchSortHistoryByDate)
					{
						App.Settings.SortHistoryByDate = e.IsChecked.Value;
					}else if (switchBox == switchTranscriptionZhuyin)
					{
						App.Settings.TranscriptionZhuyin = e.IsChecked.Value;
					}else if (switchBox == switchAutomaticCardChanging)
					{
						App.Settings.AutomaticCardChanging = e.IsChecked.Value;
                        if(! e.IsChecked.Value)
						{
                            nudSAutomaticCardChangingDelay.IsEnabled = false;
                        }
                        else nudSAutomaticCardChangingDelay.IsEnabled = true;
					}

					// Settings are saved after every handled toggle, even when the sender matched
					// none of the branches above.
					await App.Settings.Save();
					
					HomePage.DictionaryView.IsEnabled = false;
					WaitingIndicator.IsVisible = true;
					
					try {
						// The progression-related switches require the progress bars to be
						// recomputed in the drawing view, in the current study list on tablets,
						// and in the dictionary view.
						if(switchBox == switchCombineProgression 
						|| switchBox == switchLearnTone
						)
						{
							HomePage.DrawView?.SetProgressBars();
							if (HomePage.DrawView != null) await HomePage.DrawView.UpdateProgress();
							if (Utils.IsTablet()) Chinese.Parts.CharacterDrawing.StudyListView.CurrentStudyListView?.SetProgressBars();						
                            
							HomePage.DictionaryView.UpdateProgress();
						} else if(switchBox == switchSortCharactersByPinyin
							|| switchBox == switchSortWordsByPinyin
							|| switchBox == switchSortByDate
							|| switchBox == switchShowDictionaryPinyin
							|| switchBox == switchShowTranslation
							|| switchBox == switchSortFavoritesByDate
							|| switchBox == switchTranscriptionZhuyin
							)
						{
							// Sorting, transcription and display switches change how list entries
							// look or are ordered, so the drawing view rebuilds its list entries.
							if (HomePage.DrawView != null) await HomePage.DrawView.SetListViewEntry();
						}

						if(appTab == AppTab.Dictionary)
						{
                            // The two pinyin-audio switches do not change search results, so the
                            // dictionary search is not run again for them.
                            if (switchBox != switchHearStrokePinyin && switchBox != switchReadPinyin)
                            {
                                if (HomePage.DictionaryView != null)
                                {
                                    await HomePage.DictionaryView.UpdateSearch();
                                }

                                // The parameters panel in the drawing view is reset so that it
                                // reflects the setting just changed from the dictionary side.
                                HomePage.DrawView?.ParametersView?.ResetSettings();
                            }
                        } else if(appTab == AppTab.Writing)
						{
                            // On the Writing tab the dictionary's parameters panel is reset
                            // instead.
                            HomePage.DictionaryView?.ParametersView?.ResetSettings();
                        }
					}
					catch(Exception ex)
					{
						// A failed refresh is only written to the console. The finally block below
						// still re-enables the dictionary view and hides the indicator.
						Console.WriteLine("------------------------------ " + ex);
					}
					finally
					{
						HomePage.DictionaryView.IsEnabled = true;
						WaitingIndicator.IsVisible = false;
					}
				}
			}
		}
	}
}
