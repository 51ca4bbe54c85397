/*
 * Handles every button in the exclusion panel with one async handler, which tells the buttons
 * apart by reference or by ClassId. The sort button shows an action sheet, saves the chosen mode
 * in App.Settings and re-sorts the lists. The check-all and uncheck-all buttons, both global and
 * per section, flip INCLUDED on matching items, mark the changed items Modified, refresh the
 * counts and save. Any other click either studies the list, downloads it or subscribes, or adds or
 * removes it, depending on whether the list is local and on the user's subscription.
 */
using Chinese.Parts.Classes;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing
{
    /// <summary>
    /// CustomContentView that displays the full list of Study events, with options to sort, select, or change them.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudyListView : CustomContentView
    {

        /// <summary>
        /// Handles the sorting, check/uncheck, study and list buttons of the exclusion view
        /// </summary>
        public async void ExclusionButtonPressed(object sender, EventArgs e)
        {
            // Open the sort popup
            if (sender == ButtonSortExclusions)
            {
                // PopupOpened stops a second action sheet from opening while one is still being
                // awaited; it is cleared once the sheet has closed.
                if (PopupOpened) return;
                PopupOpened = true;
                // The active sort mode gets a check-mark prefix. The result is compared with these
                // same prefixed strings, so a marked option still matches.
                String sortTitleName = (App.Settings.ExclusionSorting == ExclusionSorting.ExcludedFirst ? Utils.Check + " " : "");
                String AlertOptions1 = sortTitleName + Localization.Language[App.Language].SortExclusionFirst;
                String sortDateAdded = (App.Settings.ExclusionSorting == ExclusionSorting.ExcludedLast ? Utils.Check + " " : "");
                String AlertOptions2 = sortDateAdded + Localization.Language[App.Language].SortExclusionLast;
                String sortDifficulty = (App.Settings.ExclusionSorting == ExclusionSorting.Alphabetically ? Utils.Check + " " : "");
                String AlertOptions3 = sortDifficulty + Localization.Language[App.Language].SortExclusionAlphabetically;

                // If the result matches none of the three options, for example on cancel, modified
                // stays false and nothing is saved or re-sorted.
                var result = await Utils.DisplayCustomActionSheet(ParentContentPage, Localization.Language[App.Language].Sorting, Localization.Language[App.Language].Cancel, destruction: null, AlertOptions1, AlertOptions2, AlertOptions3);
                // Picking the mode that is already active also leaves modified false, which avoids
                // a needless save and re-sort.
                bool modified = false;
                if (result == AlertOptions1)
                {
                    if(App.Settings.ExclusionSorting != ExclusionSorting.ExcludedFirst)
                    {
                        App.Settings.ExclusionSorting = ExclusionSorting.ExcludedFirst;
                        modified = true;
                    }
                }
                else if(result == AlertOptions2)
                {
                    if (App.Settings.ExclusionSorting != ExclusionSorting.ExcludedLast)
                    {
                        App.Settings.ExclusionSorting = ExclusionSorting.ExcludedLast;
                        modified = true;
                    }
                }
                else if (result == AlertOptions3)
                {
                    if (App.Settings.ExclusionSorting != ExclusionSorting.Alphabetically)
                    {
                        App.Settings.ExclusionSorting = ExclusionSorting.Alphabetically;
                        modified = true;
                    }
                }
                if(modified)
                {
                    // The new mode is saved before SortExclusions runs.
                    await App.Settings.Save();
                    SortExclusions();
                }
                PopupOpened = false;
            }
            // Cancel re-ordering and revert to normal state
            else if (sender == ButtonCheckDoneExclusions)
            {
                await CancelExclusions();
            }
            else if (sender == ButtonCheckAllExclusions || sender == ButtonUncheckAllExclusions)
            {
                // Every control is disabled during the bulk change, so no click or list edit can
                // interleave with the awaited save.
                ButtonCheckDoneExclusions.IsEnabled = false;
                ButtonSortExclusions.IsEnabled = false;
                ButtonCheckAllExclusions.IsEnabled = false;
                ButtonUncheckAllExclusions.IsEnabled = false;
                listViewWords.IsEnabled = false;
                listViewCharacters.IsEnabled = false;
                // Live data shaping is off while the items change and is turned back on after the
                // save completes.
                listViewWords.DataSource.LiveDataUpdateMode = Syncfusion.DataSource.LiveDataUpdateMode.Default;
                listViewCharacters.DataSource.LiveDataUpdateMode = Syncfusion.DataSource.LiveDataUpdateMode.Default;

                // Only items whose state actually changes are marked Modified. For example, with
                // INCLUDED values true, false, true and Check All, only the second item changes.
                foreach(DrawingStudy d in wordsView)
                {
                    if(sender == ButtonCheckAllExclusions)
                    {
                        if(!d.INCLUDED)
                        {
                            d.INCLUDED = true;
                            d.Modified = true;
                        }
                    }
                    else
                    {
                        if (d.INCLUDED)
                        {
                            d.INCLUDED = false;
                            d.Modified = true;
                        }
                    }
                }
                UpdateCounts();
                await SaveExclusions();
                // The done button is enabled only if some word or character still has Modified set
                // after the save.
                ButtonCheckDoneExclusions.IsEnabled = words.Exists(x => x.Modified) || characters.Exists(x => x.Modified);
                ButtonSortExclusions.IsEnabled = true;
                ButtonCheckAllExclusions.IsEnabled = true;
                ButtonUncheckAllExclusions.IsEnabled = true;
                listViewWords.IsEnabled = true;
                listViewCharacters.IsEnabled = true;
                listViewWords.DataSource.LiveDataUpdateMode = Syncfusion.DataSource.LiveDataUpdateMode.AllowDataShaping;
                listViewCharacters.DataSource.LiveDataUpdateMode = Syncfusion.DataSource.LiveDataUpdateMode.AllowDataShaping;
            }
            
            else if ((sender as Button)?.ClassId=="ButtonCheckAllExclusionsHeader" || (sender as Button)?.ClassId == "ButtonUncheckAllExclusionsHeader")
            {
                // ClassId gives the direction, and the text of the header's BindingContext gives
                // the section to act on.
                bool check = ((Button)sender).ClassId == "ButtonCheckAllExclusionsHeader";
                string section = ((Button)sender)?.BindingContext?.ToString();
                if (String.IsNullOrEmpty(section)) return;
                // A header text such as "Basics (12)" is cut at its first "(" and trimmed to
                // "Basics", so it can match the stored section names.
                if (section.Contains("(")) section = section.Split('(')[0].Trim();
                listViewWords.DataSource.LiveDataUpdateMode = Syncfusion.DataSource.LiveDataUpdateMode.Default;
                listViewCharacters.DataSource.LiveDataUpdateMode = Syncfusion.DataSource.LiveDataUpdateMode.Default;
                words.ForEach(x =>
                {
                    // A word matches by its SECTION or by GroupNameError. Only the words list is
                    // walked here, not characters.
                    if(x.SECTION == section || x.GroupNameError == section)
                    {
                        if(check)
                        {
                            if(!x.INCLUDED)
                            {
                                x.INCLUDED = true;
                                x.Modified = true;
                            }
                        }
                        else if(x.INCLUDED)
                        {
                            x.INCLUDED = false;
                            x.Modified = true;
                        }
                    }
                });
                UpdateCounts();
                await SaveExclusions();
            }

            // Play or open a list of a DrawingList
            else if ((sender as Button)?.ClassId != Localization.Label.ListStateInactive && (sender as Button)?.ClassId != Localization.Label.ListStateActive)
            {
                // A click whose ClassId is neither list-state label is a study or open button. For
                // a local list, the study starts with true only when the button text equals
                // headerData.ButtonLabel.
                if(DrawingList.IsLocalList)
                {
                    StudyButtonPressed((sender as Button)?.Text == headerData.ButtonLabel);
                }
                else if (App.Settings.Subscription != Subscriptions.Free)
                {
                    // A list that isn't local is downloaded only for subscriptions other than
                    // Free. Free users get the subscription message instead.
                    await DownloadDrawingList();
                }
                else
                {
                    App.SubscriptionManager.ShowMessage(true, false, false);
                }
            }
            // Add or remove a local list
            else
            {
                // The inactive-state label calls ToggleList with true as its first argument, and
                // any other state label calls it with false.
                if((sender as Button)?.ClassId == Localization.Label.ListStateInactive)
                {
                    await ToggleList(true, true);
                }
                else
                {
                    await ToggleList(false, true);
                }
                
            }
        }
    }
}
