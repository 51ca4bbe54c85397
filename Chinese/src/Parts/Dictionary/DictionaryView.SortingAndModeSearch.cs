/*
 * Runs dictionary searches off the UI thread, sets the sort and grouping of the history and
 * favourites lists, and removes a recent character from the character list after the user
 * confirms. Search stores a fresh GUID in currentSearchUuid, so a newer call replaces it and the
 * older call stops between lookups. The older call then leaves the list and the activity indicator
 * to the newer one. SortHistoryAndFavorites runs inside the search, before the lookups. It changes
 * the list's sort and group descriptors only when they do not already name the wanted field.
 */
using System.Threading.Tasks;
using Chinese.Parts.Classes;
using Syncfusion.DataSource;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static Chinese.Classes.ADO;

namespace Chinese.Parts.Dictionary
{
    public partial class DictionaryView : CustomContentView
    {
        /// <summary>
        /// With each set, every distinct character of search is looked up on its own; otherwise the
        /// whole string is one lookup, and !each and merge go on to SearchDictionary.
        /// </summary>
        public async void Search(string search, bool each, bool merge)
        {
            var uuid = Guid.NewGuid().ToString();

            // Set only when a newer search replaces this one. The delayed indicator task and the
            // finally block both read it, so a replaced call never touches the indicator.
            var returnOk = false;

            try
            {
                currentSearchUuid = uuid;

                // The task is started and not awaited. One second after the start it shows the
                // indicator unless this search has been replaced. The finally block hides it
                // later.
                Task.Run(async () =>
                {
                    await Task.Delay(1000);
                    if (!returnOk)
                    {
                        Device.BeginInvokeOnMainThread(() => { currentActivityIndicator.IsVisible = true; });
                    }
                }).GetAwaiter();

                currentListView.SelectedItems?.Clear();

                var list = new List<DictionaryEntry>();

                var sl = SearchLanguage.Characters;

                DictionaryListType dictionaryListType;

                await Task.Run(() =>
                {
                    currentList = new List<DictionaryEntry>();

                    // 0 is characters, 1 is pinyin and 2 is the current language. Any other value
                    // keeps the Characters default set above.
                    switch (App.Settings.SelectedSearch)
                    {
                        case 0:
                            sl = SearchLanguage.Characters;
                            break;
                        case 1:
                            sl = SearchLanguage.Pinyin;
                            break;
                        case 2:
                            sl = SearchLanguage.CurrentLanguage;
                            break;
                    }

                    // French or English narrows the translations to that language, and any other
                    // app language asks for both.
                    var lang = TranslationLanguage.Both;
                    if (App.Language == Languages.French)
                    {
                        lang = TranslationLanguage.French;
                    }
                    else if (App.Language == Languages.English)
                    {
                        lang = TranslationLanguage.English;
                    }

                    // Tabs 0 and 1 search the whole dictionary, tab 2 the history, and any later
                    // index the favourites.
                    dictionaryListType = TabView.SelectedIndex == 0 || TabView.SelectedIndex == 1
                        ? DictionaryListType.None
                        : TabView.SelectedIndex == 2
                            ? DictionaryListType.History
                            : DictionaryListType.Favorites;

                    SortHistoryAndFavorites(dictionaryListType);

                    List<string> toFilterList;

                    if (each)
                    {
                        // For example "好好吃" gives the lookups "好" and "吃".
                        toFilterList = search.ToList().Select(x => x.ToString()).Distinct().ToList();
                    }
                    else
                    {
                        toFilterList = new List<string>();
                        toFilterList.Add(search);
                    }

                    foreach (var f in toFilterList.Distinct())
                    {
                        // A null search string is passed on as an empty string.
                        list.AddRange(App.ADO.SearchDictionary(f ?? "", SearchTypes.Words, CharacterForm.Both, lang, sl, !each, merge, dictionaryListType));

                        // Checked after each lookup, so a newer call stops this one between
                        // lookups rather than during one.
                        if (currentSearchUuid != null && currentSearchUuid != uuid)
                        {
                            returnOk = true;
                            return;
                        }
                    }
                });

                if (returnOk)
                {
                    return;
                }

                // Lookups for several characters can return the same entry, so the combined
                // results are passed through Distinct.
                currentList = list.Distinct().ToList();

                currentList.ForEach(x =>
                {
                    if (TabView.SelectedIndex < 2)
                    {
                        // Traditional forms are marked only when segment 1 is selected and the
                        // entry's two forms differ. For example, 学 and 學 differ, so that entry is
                        // marked.
                        x.IS_TRADITIONAL = ParentContentPage.SelectedSegment == 1 && x.SIMPLIFIED != x.TRADITIONAL;
                    }
                    else if (TabView.SelectedIndex == 2)
                    {
                        x.IsHistory = true;
                    }
                });

                currentListView.ItemsSource = currentList;

                Device.BeginInvokeOnMainThread(() =>
                {
                    currentListView.UpdateView();
                });
            }
            catch (Exception e)
            {
                // Any failure is reported and the list keeps what it showed before. The finally
                // block still hides the indicator.
                Utils.ExceptionReport(e);
            }
            finally
            {
                // The wait lets the delayed task above show the indicator before it is hidden
                // here.
                await Task.Delay(1000);
                
                if (!returnOk)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        currentActivityIndicator.IsVisible = false;
                    });
                }
            }
        }

        /// <summary>
        /// Sorts the history and the favourites by date, newest first, or by pinyin, as
        /// SortHistoryByDate asks; the history sorted by date is grouped by day.
        /// </summary>
        void SortHistoryAndFavorites(DictionaryListType dictionaryListType)
        {
            if (dictionaryListType != DictionaryListType.None)
            {
                if (dictionaryListType == DictionaryListType.History)
                {
                    var field = App.Settings.SortHistoryByDate ? "HISTORY_DATE" : "PINYIN2";

                    // The descriptors are rebuilt only when the wanted field is missing, so
                    // repeated searches keep the current sort. Dates sort newest first and pinyin
                    // sorts A to Z.
                    if (currentListView.DataSource.SortDescriptors.ToList().Exists(x => x.PropertyName == field) == false)
                    {
                        currentListView.DataSource.SortDescriptors.Clear();
                        currentListView.DataSource.SortDescriptors.Add(new SortDescriptor (field, App.Settings.SortHistoryByDate ? ListSortDirection.Descending : ListSortDirection.Ascending));

                        if (App.Settings.SortHistoryByDate)
                        {
                            // A second sort on the day-group name goes with the grouping added
                            // below.
                            currentListView.DataSource.SortDescriptors.Add(new SortDescriptor("GroupNameHistory", ListSortDirection.Ascending));
                        }
                    }

                    if (App.Settings.SortHistoryByDate)
                    {
                        if (currentListView.DataSource.GroupDescriptors.ToList().Exists(x => x.PropertyName == "GroupNameHistory") == false)
                        {
                            currentListView.DataSource.GroupDescriptors.Clear();
                            currentListView.DataSource.GroupDescriptors.Add(new GroupDescriptor("GroupNameHistory"));
                        }
                    }
                }
                else
                {
                    // Favourites are sorted the same way, but they are never grouped.
                    var field = App.Settings.SortHistoryByDate ? "FAVORITE_DATE" : "PINYIN2";

                    if (currentListView.DataSource.SortDescriptors.ToList().Exists(x => x.PropertyName == field) == false)
                    {
                        currentListView.DataSource.SortDescriptors.Clear();
                        currentListView.DataSource.SortDescriptors.Add(new SortDescriptor (field, App.Settings.SortHistoryByDate ? ListSortDirection.Descending : ListSortDirection.Ascending));
                    }
                }
            }
        }

        public async Task OnStackLayoutRemoveAllCharactersClick()
        {
            // -1 means no character row has been swiped.
            if (characterSwipeIndex == -1)
            {
                return;
            }

            // The index is checked against the current item count because the list can have
            // changed since the swipe.
            if (listViewCharacters.DataSource?.Items?.Count > 0
                && characterSwipeIndex < listViewCharacters.DataSource?.Items?.Count)
            {
                var c = listViewCharacters.DataSource?.Items[characterSwipeIndex];
                var cs = c as CharacterStrokes;

                if (cs != null && cs.CHARACTER?.Length > 0)
                {
                    var cToRemove = cs.CHARACTER[0];
                    // Stops on a blank character. It also stops when completePaths is null, since
                    // null != 0 is true. Removal goes on only when completePaths exists and is
                    // empty.
                    if (string.IsNullOrEmpty(cToRemove.ToString().Trim()) || completePaths?.Count != 0)
                    {
                        return;
                    }
                    var sms = Localization.Language[App.Language].DeleteCharacter;
                    // The answer is compared with the delete label, so cancelling or dismissing
                    // the sheet changes nothing.
                    if (await this.ParentContentPage.DisplayCustomActionSheet(cToRemove.ToString(),
                            Localization.Language[App.Language].Cancel, sms, "\uF2ED") == sms)
                    {
                        // Replace takes out every copy of the character from LastCharacters. The
                        // settings are saved before the row is taken out of the list.
                        App.Settings.LastCharacters = App.Settings.LastCharacters.Replace(cToRemove.ToString(), "");
                        await App.Settings.Save();
                        (listViewCharacters.ItemsSource as ObservableCollection<CharacterStrokes>)?.Remove(cs);
                    }
                }
            }
        }
    }
}
