/*
 * Builds the two sets of drawing lists that the view shows: lists offered by the server and lists
 * held on the device, including built-in study lists. UpdateServerLists posts to the server, turns
 * each returned entry into a DrawingList and binds them to a grouped list view, or shows the
 * unavailable panel when nothing usable comes back. Server entries are matched to local ones by
 * UUID, which is how downloaded and update-available flags are set on both sides. LoadLists
 * creates the fixed built-in lists, reads the local lists into `lists` and gives each list its
 * study switch, so the server flags depend on `lists` being filled first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SkiaSharp;
using Chinese.Parts.Classes;
using System.Runtime.CompilerServices;
using Syncfusion.DataSource;
using Plugin.Connectivity;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Chinese.Parts.CharacterDrawing
{
	public partial class DrawView : CustomContentView
	{
        #region Server Lists

        /// <summary>
        /// With refresh true and no connection, only an alert is shown and the server view stays
        /// empty. With refresh false, connectivity is not checked before posting.
        /// </summary>
        public async Task UpdateServerLists(bool refresh = false) {
            // Clearing the panel and items first keeps an earlier failure or stale entries from
            // staying visible while the new request runs.
            GridServerUnavailable.IsVisible = false;
            listViewServerLists.ItemsSource = null;
            if(refresh && !CrossConnectivity.Current.IsConnected) {
                await ParentContentPage.DisplayAlert(Localization.Language[App.Language].NetworkConnection, 
                Localization.Language[App.Language].NetworkNoConnection, "OK");
            }
            else {
                // Grouping is rebuilt as MainGroup, then GroupName. Server entries get GroupName
                // from GROUP_NAME below, and MainGroup is not set on them here.
                listViewServerLists.DataSource.GroupDescriptors.Clear();
                listViewServerLists.DataSource.GroupDescriptors.Add(new GroupDescriptor() { PropertyName = "MainGroup" });
                listViewServerLists.DataSource.GroupDescriptors.Add(new GroupDescriptor() { PropertyName = "GroupName" });
                ActivityIndicatorServer.IsVisible = true;
                // The request body carries one `uuid` property holding the value from
                // Utils.XORDecrypt. A null result is handled by the check below.
                JContainer result = await App.Connection.PostAsync("getdrawinglists", new JObject(new JProperty("uuid", Utils.XORDecrypt("com.torbenix.chinese"))), "chinese");

                // A missing or empty `lists` array is treated the same as no answer, so the
                // unavailable panel is shown.
                if (result != null && result["lists"] != null && result["lists"].Children().Any()) {
                    // If converting any entry throws, the list built so far is dropped:
                    // listsServer becomes null and the unavailable panel is shown.
                    try {
                        listsServer = new List<DrawingList>();

                        foreach (JToken j in result["lists"].Children()) {
                            var dl = new DrawingList() {
                                IsLocalList = false,
                                NAME = j.Value<string>("title"),
                                DESCRIPTION = j.Value<string>("description"),
                                GROUP_NAME = j.Value<string>("group"),
                                DATE_CREATION = j.Value<long>("date_creation"),
                                DATE_UPDATE = j.Value<long>("date_maj"),
                                ENTRY_COUNT = j.Value<int>("count"),
                                FILE_NAME = j.Value<string>("file"),
                                UUID = j.Value<string>("uuid")
                            };
                            // Copying GROUP_NAME into GroupName places the entry under the
                            // second-level grouping set above.
                            dl.GroupName = dl.GROUP_NAME;
                            listsServer.Add(dl);
                            // Server and local lists are matched by UUID alone, and a server list
                            // without one matches none. If `lists` has not been loaded yet, every
                            // server entry is treated as not downloaded.
                            var localContent = lists?.FirstOrDefault((x) => x.UUID == dl.UUID && dl.UUID != "");
                            if (localContent != null) {
                                dl.IsDownloaded = true;
                                // The flag is set on the local list as well, overwriting its
                                // earlier value. For example, local DATE_UPDATE 1000 and server
                                // 1200 give true on both, while equal dates give false.
                                localContent.UpdateAvailable = localContent.DATE_UPDATE != dl.DATE_UPDATE;
                                dl.UpdateAvailable = localContent.UpdateAvailable;
                                // If the matched local list is the one selected in the local view,
                                // its entry is refreshed so the new update flag shows at once.
                                if (listViewLists.SelectedItem == localContent) {
                                    await SetListViewEntry(false, localContent, true);
                                }
                            }else {
                                // Unmatched entries are reset explicitly, so neither flag carries
                                // over.
                                dl.IsDownloaded = false;
                                dl.UpdateAvailable = false;
                            }
                   
                        }
                        // The bound collection is a new ObservableCollection filled from
                        // listsServer.
                        listsViewServer = new System.Collections.ObjectModel.ObservableCollection<DrawingList>(listsServer);

                        listViewServerLists.ItemsSource = listsViewServer;
                        UpdateServerLists();
                    }catch(Exception) {
                        GridServerUnavailable.IsVisible = true;
                        listsServer = null;
                    }
                }else {
                    GridServerUnavailable.IsVisible = true;
                }
                // Reached after both success and failure, but not on the offline-alert path, where
                // the indicator was never shown.
                ActivityIndicatorServer.IsVisible = false;

            }
        }
        #endregion
        /// <summary>
        /// Built-in lists use fixed negative LIST_IDs from -10000 to -10006. Their NAME_SORT values
        /// "A" to "G" order them, and user lists later get "Z" plus their name, so "Animals"
        /// becomes "ZAnimals" and sorts after every built-in list.
        /// </summary>
        public async Task LoadLists(bool refresh) {

            // NAME follows the current app language, while FRENCH_NAME always comes from the
            // French table. ENTRY_COUNT takes the count stored in settings, not a fresh count.
            allElements = new DrawingList() {
                NAME = Localization.Language[App.Language].CompleteListGroupName,
                FRENCH_NAME = Localization.Language[Languages.French].CompleteListGroupName,
                DESCRIPTION = Localization.Label.ListDescriptionComplete,
                GROUP_NAME = "",
                IsCompleteList = true,
                LIST_ID = -10000,
                STUDY = true,
                IsSwitchVisible = false,
                ListType = DrawingListType.All,
                NAME_SORT = "A",
                ENTRY_COUNT = App.Settings.AllElementsCount,
                Icon = "allelements",
                IconText = "\uf0ca",
                IsIconVisible = true,
                IsToggled = true,
                IconColor = Color.White
            };

            currentElements = new DrawingList() {
                NAME = Localization.Language[App.Language].StudyAll,
                FRENCH_NAME = Localization.Language[Languages.French].StudyAll,
                DESCRIPTION = Localization.Label.ListDescriptionCurrent,
                GROUP_NAME = "",
                IsCompleteList = true,
                LIST_ID = -10001,
                IsSwitchVisible = false,
                ListType = DrawingListType.Current,
                NAME_SORT = "B",
                ENTRY_COUNT = App.Settings.CurrentElementsCount,
                Icon = "currentelements",
                IconText = "\uf058",
                IsIconVisible = true,
                STUDY = true,
                IsToggled = true,
                IconColor = Color.White
            };

            todayElements = new DrawingList() {
                NAME = Localization.Language[App.Language].StudyToday,
                FRENCH_NAME = Localization.Language[Languages.French].StudyToday,
                DESCRIPTION = Localization.Label.ListDescriptionToday,
                GROUP_NAME = "",
                IsCompleteList = true,
                LIST_ID = -10002,
                IsSwitchVisible = false,
                ListType = DrawingListType.Today,
                NAME_SORT = "C",
                ENTRY_COUNT = App.Settings.TodayElementsCount,
                Icon = "today",
                IconText = "\uf274",
                IsIconVisible = true,
                STUDY = true,
                IsToggled = true,
                IconColor = Color.White
            };

            knownElements = new DrawingList() {
                NAME = Localization.Language[App.Language].StudyKnown,
                FRENCH_NAME = Localization.Language[Languages.French].StudyKnown,
                DESCRIPTION = Localization.Label.ListDescriptionKnown,
                GROUP_NAME = "",
                IsCompleteList = true,
                LIST_ID = -10003,
                IsSwitchVisible = false,
                ListType = DrawingListType.Known,
                NAME_SORT = "D",
                ENTRY_COUNT = App.Settings.KnownElementsCount,
                Icon = "knownelements",
                IconText = "\uf164",
                IsIconVisible = true,
                STUDY = true,
                IsToggled = true,
                IconColor = Color.White
            };

            difficultElements = new DrawingList() {
                NAME = Localization.Language[App.Language].StudyUnknown,
                FRENCH_NAME = Localization.Language[Languages.French].StudyUnknown,
                DESCRIPTION = Localization.Label.ListDescriptionDifficult,
                GROUP_NAME = "",
                IsCompleteList = true,
                LIST_ID = -10004,
                IsSwitchVisible = false,
                ListType = DrawingListType.Difficult,
                NAME_SORT = "E",
                ENTRY_COUNT = App.Settings.UnknownElementsCount,
                Icon = "unknownelements",
                IconText = "\uf165",
                IsIconVisible = true,
                STUDY = true,
                IsToggled = true,
                IconColor = Color.White
            };

            lastErrors = new DrawingList() {
                NAME = Localization.Language[App.Language].StudyErrors,
                FRENCH_NAME = Localization.Language[Languages.French].StudyErrors,
                DESCRIPTION = Localization.Label.ListDescriptionErrors,
                GROUP_NAME = "",
                IsCompleteList = true,
                LIST_ID = -10005,                
                IsSwitchVisible = false,
                ListType = DrawingListType.Errors,
                NAME_SORT = "F",
                ENTRY_COUNT = App.Settings.ErrorElementsCount,
                Icon = "errorelements",
                IconText = "\uf06a",
                IsIconVisible = true,
                STUDY = true,
                IsToggled = true,
                IconColor = Color.White
            };

            // Favorites is the only built-in list with a visible switch here, and both its study
            // state and its toggle come from App.Settings.StudyFavoriteList instead of being fixed
            // to true.
            favoriteElements = new DrawingList() {
                NAME = Localization.Language[App.Language].StudyFavorites,
                FRENCH_NAME = Localization.Language[Languages.French].StudyFavorites,
                DESCRIPTION = Localization.Label.ListDescriptionFavorites,
                GROUP_NAME = "",
                IsCompleteList = true,
                LIST_ID = -10006,
                IsSwitchVisible = true,
                ListType = DrawingListType.Favorites,
                NAME_SORT = "G",
                ENTRY_COUNT = App.Settings.FavoriteElementsCount,
                Icon = "favorite",
                IconText = "\uf004",
                IsIconVisible = true,
                STUDY = App.Settings.StudyFavoriteList,
                IsToggled = App.Settings.StudyFavoriteList,
                IconColor = Color.White
            };

            // `lists` is assigned before the two awaits and the loop below, which all run on this
            // new set.
            lists = App.ADO.GetDrawingLists(-1, null);
            await LoadCurrentElements();
			await UpdateCustomDrawingLists(true);

            // favoriteElements too, which UpdateCustomDrawingLists may show later.
            foreach (DrawingList x in lists.Union(new[] { favoriteElements })) {
                // Only user lists and favorites get a working switch. Every other list is forced
                // to be studied and shown as on.
                if (x.ListType == DrawingListType.List || x.ListType == DrawingListType.Favorites) {
                    if (x.ListType != DrawingListType.Favorites) {
                        // For a user list, the switch mirrors its stored STUDY value, and the list
                        // is placed under the "MyLists" main group and its own group name.
                        x.IsToggled = x.STUDY;
                        x.IsSwitchVisible = true;
                        x.MainGroup = Localization.Language[App.Language].MyLists;
                        x.GroupName = x.GROUP_NAME;
                        x.NAME_SORT = "Z" + x.NAME;
                    } else {
                        // Favorites takes its switch state from settings, matching how
                        // favoriteElements was built.
                        x.IsToggled = App.Settings.StudyFavoriteList;
                        x.IsSwitchVisible = true;
                    }
                    // A toggle re-groups and refreshes the view, then stores the list's new study
                    // state and refreshes the counts.
                    x.Toggled = new Action<bool>(async (toggled) => {
                        listViewLists.DataSource.GroupDescriptors.Clear();
                        // The clear just above empties the descriptors, so this test passes and
                        // the MainGroup/GroupName grouping is always added back before the
                        // refresh.
                        if (listViewLists.DataSource.GroupDescriptors.Count == 0) {
                            listViewLists.DataSource.GroupDescriptors.Add(new GroupDescriptor() { PropertyName = "MainGroup" });
                            listViewLists.DataSource.GroupDescriptors.Add(new GroupDescriptor() { PropertyName = "GroupName" });

                        }
                        await listViewLists.DataSource.RefreshAsync();
                        // The list's new state is applied only after the view refresh has
                        // finished.
                        ToggleDrawingListActive(x, toggled);
                    });

                } else {
                    // Lists of other types are always studied, whatever STUDY held in the
                    // database.
                    x.STUDY = true;
                    x.IsToggled = true;
                }
            }
        }
    }
}
