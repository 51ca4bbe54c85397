/*
 * Builds the study lists for the character-drawing screen and handles that screen's taps, swipes
 * and search. GetDrawingLists loads the included studies of every list marked for study on a
 * worker thread. It sorts them into buckets, and only when called with None does it save their
 * counts to App.Settings and update the header. StudyButtonPressed builds its action sheet from
 * those saved counts, then calls GetDrawingLists again for just the chosen bucket before pushing a
 * modal writing or revising page. The remaining handlers route list taps to ShowList, swipes to
 * the editor or to deletion, and search text to Search, all acting on the list view of the
 * selected segment.
 */
using Chinese.Parts.CharacterDrawing.Views;
using Chinese.Parts.Classes;
using Microsoft.AppCenter.Analytics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class DrawView : CustomContentView
    {
        #region Methods

        /// <summary>
        /// With None, every bucket is filled and the counts are saved; with any other type only the
        /// matching bucket is filled (All fills listAll) and the rest come back empty. If lists is
        /// null or empty, all six buckets stay empty.
        /// </summary>
        async Task<(List<DrawingStudy> listAll,
                    List<DrawingStudy> listKnown,
                    List<DrawingStudy> listUnknown,
                    List<DrawingStudy> listErrors,
                    List<DrawingStudy> listToday,
                    List<DrawingStudy> listFavorites)> GetDrawingLists(DrawingListType type = DrawingListType.None)
        {
            var listAll = new List<DrawingStudy>();
            var listKnown = new List<DrawingStudy>();
            var listUnknown = new List<DrawingStudy>();
            var listErrors = new List<DrawingStudy>();
            var listToday = new List<DrawingStudy>();
            var listFavorites = new List<DrawingStudy>();

            // The database queries run on the thread pool, and the local lists are only read after
            // the await, so they are complete by then.
            await Task.Run(() =>
            {
                if (lists?.Count > 0)
                {
                    // Builds a parenthesised id list from the lists that are user lists and
                    // flagged STUDY. For example, ids 3 and 7 give "(", "(3", "(3,7" and then
                    // "(3,7)"; the ternary keeps a comma off the first id.
                    var ids = "(";
                    foreach (var list in lists.Where(x => x.ListType == DrawingListType.List && x.STUDY))
                    {
                        ids += (ids == "(" ? "" : ",") + list.LIST_ID.ToString();
                    }
                    ids += ")";

                    // Only studies flagged INCLUDED are kept. A null result skips the four derived
                    // buckets below, but Today and Favorites are still queried.
                    var list2 = App.ADO.GetDrawingStudiesForCounts(null, ids)?.Where(x => x.INCLUDED);

                    if (list2 != null)
                    {
                        // The studies are sorted by PINYIN2 and materialised once, so each bucket
                        // below filters the same ordered copy and keeps that order.
                        var list = list2.OrderBy(x => x.PINYIN2).ToList();

                        if (type == DrawingListType.None || type == DrawingListType.All)
                        {
                            listAll.AddRange(list);
                        }

                        if (type == DrawingListType.None || type == DrawingListType.Known)
                        {
                            // Known means a drawing level of at least 10 and a last-wrong value
                            // not greater than last-right, so a tie counts as known. A null entry
                            // fails because the lifted comparison yields false.
                            listKnown.AddRange(list.Where(x => x?.DRAWING_LEVEL >= 10 && x.LAST_DRAWN_WRONG <= x.LAST_DRAWN_RIGHT));
                        }

                        if (type == DrawingListType.None || type == DrawingListType.Difficult)
                        {
                            // Difficult compares the running totals: more wrong than right
                            // drawings, or more wrong than right pinyin answers. For example, 3
                            // wrong against 2 right drawings qualifies even if the pinyin totals
                            // are even.
                            listUnknown.AddRange(list.Where(x => x?.DRAWN_WRONG > x?.DRAWN_RIGHT || x?.PINYIN_WRONG > x?.PINYIN_RIGHT));
                        }

                        if (type == DrawingListType.None || type == DrawingListType.Errors)
                        {
                            // Errors compares the LAST_ values instead of the totals: either
                            // drawing or pinyin last-wrong greater than last-right.
                            listErrors.AddRange(list.Where(x => x?.LAST_DRAWN_WRONG > x?.LAST_DRAWN_RIGHT || x?.LAST_PINYIN_WRONG > x?.LAST_PINYIN_RIGHT));
                        }
                    }

                    if (type == DrawingListType.None || type == DrawingListType.Today)
                    {
                        // Today and Favorites come from their own queries, not from the included,
                        // STUDY-filtered list above.
                        var list = App.ADO.GetTodayDrawingStudies();
                        listToday.AddRange(list);
                    }

                    if (type == DrawingListType.None || type == DrawingListType.Favorites)
                    {
                        var list = App.ADO.GetFavoriteDrawingStudies();
                        listFavorites.AddRange(list);
                    }

                    if (type == DrawingListType.None)
                    {
                        // On a full refresh, this call runs before the count saved below is read
                        // from App.ADO.CurrentElements.
                        App.ADO.GetCurrentElements();
                    }
                }
            });

            // Settings are written only for None. The single-bucket calls from StudyButtonPressed
            // leave the other buckets empty, and saving from them would overwrite the stored
            // counts with zeros.
            if (type == DrawingListType.None)
            {
                App.Settings.AllElementsCount = listAll.Count;
                App.Settings.CurrentElementsCount = App.ADO.CurrentElements.Count;
                App.Settings.KnownElementsCount = listKnown.Count;
                App.Settings.UnknownElementsCount = listUnknown.Count;
                App.Settings.ErrorElementsCount = listErrors.Count;
                App.Settings.TodayElementsCount = listToday.Count;
                App.Settings.FavoriteElementsCount = listFavorites.Count;
                // Counts the favorites whose ADDED flag is set, alongside the total number of
                // favorites.
                App.Settings.FavoriteElementsAddedCount = listFavorites.Count(x => x.ADDED);
                await App.Settings.Save();

                // The Today and Current header taps are shown only when there is something to
                // open.
                listsHeaderData.TodayTapVisible = App.Settings.TodayElementsCount > 0;
                listsHeaderData.CurrentTapVisible = App.ADO.CurrentElements.Count > 0;
            }

            return (listAll, listKnown, listUnknown, listErrors, listToday, listFavorites);
        }

        /// <summary>
        /// study true opens the writing view and false opens the revising view. With All, the user
        /// picks a bucket from an action sheet; with Current, the sheet is skipped and the whole
        /// included list is used.
        /// </summary>
        async Task StudyButtonPressed(bool study, DrawingListType drawingListType = DrawingListType.All)
        {

            // Free subscribers are blocked once StudySessions exceeds 20, so a count of 21 blocks
            // and 20 still passes. The counter is raised further down each time a session page is
            // about to open.
            if (App.Settings.Subscription == Subscriptions.Free && App.Settings.StudySessions > 20)
            {
                App.SubscriptionManager.ShowMessage();
                return;
            }

            // This second free-tier limit applies only to writing and uses the ShowMessage(true)
            // variant. Both gates return before the controls are disabled, so nothing needs
            // re-enabling.
            if (study && App.Settings.Subscription == Subscriptions.Free && App.Settings.FreeWriting >= Utils.FreeWritingMaximum)
            {
                App.SubscriptionManager.ShowMessage(true);
                return;
            }

            // The header buttons and the list stay disabled for the whole flow so a second press
            // cannot start another session. The finally block re-enables them on every exit from
            // the try, including the early returns.
            listsHeaderData.ButtonEnabled = false;
            listsHeaderData.Button2Enabled = false;
            listsHeaderData.Button3Enabled = false;
            listsHeaderData.Button4Enabled = false;
            listViewLists.IsEnabled = false;

            try
            {

                // Labels embed the saved counts, for example the Known label followed by "(12)".
                // The All label shows its count only when CurrentElementsCount is above zero.
                // These exact strings are later compared against the sheet's result to find the
                // chosen bucket, and the first matching branch wins.
                string actionAll = Localization.Language[App.Language].StudyAll + (App.Settings.CurrentElementsCount > 0 ? " " + $"({App.Settings.CurrentElementsCount})" : "");
                string actionKnown = Localization.Language[App.Language].StudyKnown + " " + $"({App.Settings.KnownElementsCount})";
                string actionUnknown = Localization.Language[App.Language].StudyUnknown + " " + $"({App.Settings.UnknownElementsCount})";
                string actionErrors = Localization.Language[App.Language].StudyErrors + " " + $"({App.Settings.ErrorElementsCount})";
                string actionToday = Localization.Language[App.Language].StudyToday + " " + $"({App.Settings.TodayElementsCount})";
                string actionFavorites = Localization.Language[App.Language].StudyFavorites + " " + $"({App.Settings.FavoriteElementsCount})";

                // colors, actions (icon glyph strings) and actionsTrad (labels) are parallel
                // lists: entry i of each describes the same sheet row. All is always first, and
                // each other bucket is added only when its saved count is above zero.
                List<Color> colors = new List<Color>();
                List<string> actions = new List<string>();
                List<string> actionsTrad = new List<string>();
                actionsTrad.Add(actionAll);
                colors.Add(Utils.TintColor);
                actions.Add("\uf058");

                if (App.Settings.TodayElementsCount > 0)
                {
                    actionsTrad.Add(actionToday);
                    colors.Add(todayElements.TintColor);
                    actions.Add("\uf274");
                }

                if (App.Settings.KnownElementsCount > 0)
                {
                    actionsTrad.Add(actionKnown);
                    colors.Add(knownElements.TintColor);
                    actions.Add("\uf164");
                }

                if (App.Settings.UnknownElementsCount > 0)
                {
                    actionsTrad.Add(actionUnknown);
                    colors.Add(difficultElements.TintColor);
                    actions.Add("\uf165");
                }

                if (App.Settings.ErrorElementsCount > 0)
                {
                    actionsTrad.Add(actionErrors);
                    colors.Add(lastErrors.TintColor);
                    actions.Add("\uf06A");
                }

                if (App.Settings.FavoriteElementsCount > 0)
                {
                    actionsTrad.Add(actionFavorites);
                    colors.Add(favoriteElements.TintColor);
                    actions.Add("\uf004");
                }

                var action = "";

                if (drawingListType == DrawingListType.All)
                {
                    // The sheet title is Write or Revise depending on study. A cancel, or any
                    // result matching no label, reaches the final else branch, which returns.
                    action = await Utils.DisplayCustomActionSheet(ParentContentPage, study ? Localization.Language[App.Language].Write : Localization.Language[App.Language].Revise,
                                                                                         Localization.Language[App.Language].Cancel, null, colors, actions, actionsTrad.ToArray());
                }
                else if (drawingListType == DrawingListType.Current)
                {
                    action = actionAll;
                }

                // The progress indicator stays visible while the chosen bucket is reloaded and is
                // hidden on every path before the page opens or the method returns.
                if (study)
                {
                    listsHeaderData.WriteProgressVisible = true;
                }
                else
                {
                    listsHeaderData.TranslateProgressVisible = true;
                }

                StudyElement elements;
                List<DrawingStudy> list;


                // Each branch re-queries only its own bucket, so the list studied can differ from
                // the count shown in the sheet. All maps to StudyElement.Current, Today to
                // StudyElement.Today, and every other bucket to StudyElement.List.
                if (action == actionAll)
                {
                    var tuple = await GetDrawingLists(DrawingListType.All);
                    elements = StudyElement.Current;
                    list = tuple.listAll;
                }
                else if (action == actionToday)
                {
                    var tuple = await GetDrawingLists(DrawingListType.Today);
                    elements = StudyElement.Today;
                    list = tuple.listToday;
                }
                else if (action == actionKnown)
                {
                    var tuple = await GetDrawingLists(DrawingListType.Known);
                    elements = StudyElement.List;
                    list = tuple.listKnown;
                }
                else if (action == actionUnknown)
                {
                    var tuple = await GetDrawingLists(DrawingListType.Difficult);
                    elements = StudyElement.List;
                    list = tuple.listUnknown;
                }
                else if (action == actionErrors)
                {
                    var tuple = await GetDrawingLists(DrawingListType.Errors);
                    elements = StudyElement.List;
                    list = tuple.listErrors;
                }
                else if (action == actionFavorites)
                {
                    var tuple = await GetDrawingLists(DrawingListType.Favorites);
                    elements = StudyElement.List;
                    list = tuple.listFavorites;
                }
                else
                {
                    listsHeaderData.WriteProgressVisible = false;
                    listsHeaderData.TranslateProgressVisible = false;
                    return;
                }

                // An empty bucket shows an alert instead of an empty session.
                if (list?.Count <= 0)
                {
                    listsHeaderData.WriteProgressVisible = false;
                    listsHeaderData.TranslateProgressVisible = false;

                    await ParentContentPage.DisplayAlert(study ? Localization.Label.Writing : Localization.Label.Revise, Localization.Label.ListStudyEmpty, "OK");
                    return;
                }


                listsHeaderData.WriteProgressVisible = false;
                listsHeaderData.TranslateProgressVisible = false;

                // Revising uses the small page size, since IsSmall is the inverse of study.
                var contentPage = new MainContentPage()
                {
                    SeparatorVisibility = SeparatorVisibility.None,
                    IsSmall = !study,
                    IsFormSheet = false,
                    IsBigSize = true,
                    BlockSwipeGesture = true,
                };

                // once is captured by the Appearing handlers so the content is attached only on
                // the first appearance. Later appearances, such as returning from a pushed page,
                // keep the existing view and toolbar.
                var once = false;

                // Each opened session raises the counter checked by the free-tier gate at the top,
                // and the counter is saved before the page is pushed.
                App.Settings.StudySessions = App.Settings.StudySessions + 1;
                await App.Settings.Save();

                if (study)
                {

                    // The view is kept in drawCharacterView, and its ParentContentPage is pointed
                    // at the new page it will be shown in.
                    drawCharacterView = new DrawCharacterView(ParentNavigationPage, contentPage, list, true, null, elements);
                    drawCharacterView.ParentContentPage = contentPage;

                    contentPage.Appearing += (object s, EventArgs ev) =>
                    {
                        if (!once)
                        {
                            once = true;
                            contentPage.Content = drawCharacterView;
                            drawCharacterView.ResetToolbarItems();
                        }
                    };
                }
                else
                {
                    // The revise page becomes a form sheet on tablets only.
                    contentPage.IsFormSheet = Utils.IsTablet();
                    studyCharacterView = new StudyCharacterView(ParentNavigationPage, contentPage, list, elements);
                    studyCharacterView.ParentContentPage = contentPage;

                    contentPage.Appearing += (object s, EventArgs ev) =>
                    {
                        if (!once)
                        {
                            once = true;
                            contentPage.Content = studyCharacterView;
                        }
                    };
                }

                // The controls are re-enabled in finally once this push completes, not when the
                // modal page is closed.
                await Navigation.PushModalAsync(new CustomNavigationPage(contentPage)
                {
                    IsSmall = false,
                    IsFormSheet = false,
                    RemoveSeparator = true,
                    IsModal = true,
                });
            }
            finally
            {
                listsHeaderData.ButtonEnabled = true;
                listsHeaderData.Button2Enabled = true;
                listsHeaderData.Button3Enabled = true;
                listsHeaderData.Button4Enabled = true;
                listViewLists.IsEnabled = true;
            }

        }

        /// <summary>
        /// Only paid subscribers can edit. A null list opens an empty editor for a new list, while
        /// an existing list opens with its distinct WORD values one per line; for example, words A,
        /// B, A give "A", then "B".
        /// </summary>
        async Task ShowEditionView(DrawingList drawingList = null)
        {
            if (App.Settings.Subscription != Subscriptions.Free)
            {
                if (drawingList == null)
                {

                    var contentPage2 = new MainContentPage(true)
                    {
                        SeparatorVisibility = SeparatorVisibility.None,
                        Title = Localization.Language[App.Language].NewList
                    };

                    contentPage2.Content = new StudyListViewEdition(ParentNavigationPage, contentPage2);

                    await Navigation.PushModalAsync(new CustomNavigationPage(contentPage2, true, true)
                    {
                        IsSmall = true,
                        IsFormSheet = true,
                        RemoveSeparator = true,
                        IsModal = true,
                    });
                }
                else
                {

                    var contentPage2 = new MainContentPage(true)
                    {
                        SeparatorVisibility = SeparatorVisibility.None,
                        Title = Localization.Language[App.Language].Edition
                    };


                    var list = App.ADO.GetDrawingStudies(drawingList, true, null, null, false);
                    var stringBuilder = new StringBuilder();
                    foreach (var item in list.Select(x => x.WORD).Distinct())
                    {
                        stringBuilder.AppendLine(item);
                    }

                    contentPage2.Content = new StudyListViewEdition(ParentNavigationPage, contentPage2, drawingList, stringBuilder);

                    await Navigation.PushModalAsync(new CustomNavigationPage(contentPage2, true, true)
                    {
                        IsSmall = true,
                        IsFormSheet = true,
                        RemoveSeparator = true,
                        IsModal = true,
                    });
                }
            }
            else
            {
                App.SubscriptionManager.ShowMessage();
            }
        }

        /// <summary>
        /// Starting a drag on the list takes focus away from the search bar.
        /// </summary>
        private void Handle_ScrollStateChanged(object sender, Syncfusion.ListView.XForms.ScrollStateChangedEventArgs e)
        {
            //Controle le déplacement de la liste 
            if (e.ScrollState == Syncfusion.ListView.XForms.ScrollState.Dragging)
            {
                searchBar.Unfocus();
            }

        }

        /// <summary>
        /// Header rows cannot be selected: they are cleared from AddedItems and the change is not
        /// forwarded. Otherwise the current selection and the first removed item, or null when none
        /// was removed, go to CustomSelectionChanged.
        /// </summary>
        private void Handle_SelectionChanged(object sender, Syncfusion.ListView.XForms.ItemSelectionChangedEventArgs e)
        {
            if (sender is CustomListView listView)
            {
                if (e.AddedItems.Count > 0)
                {
                    if (e.AddedItems.ToList().Exists(x => (x as MenuItem)?.IsHeader ?? false))
                    {
                        e.AddedItems.Clear();
                        return;
                    }
                }

                listView.CustomSelectionChanged(listView.SelectedItem, e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null);
            }
        }


        /// <summary>
        /// Empty and header rows are ignored. User lists are tracked under one fixed event name and
        /// other lists under their FRENCH_NAME, before ShowList opens the selection.
        /// </summary>
        private async void ListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            if (e.ItemData is DrawingList selection)
            {
                if (!selection.IsEmpty && !selection.IsHeader)
                {
                    if (selection.ListType == DrawingListType.List)
                    {
                        Analytics.TrackEvent(Localization.Language[Languages.French].Study + " : " + "Liste des éléments");
                    }
                    else
                    {
                        Analytics.TrackEvent(Localization.Language[Languages.French].Study + " : " + selection.FRENCH_NAME);
                    }

                    await ShowList(selection);
                }
            }
        }

        /// <summary>
        /// Without arguments, it uses the list view of the selected segment (0 is the local lists,
        /// any other value the server lists) and its selected item. Any exception is shown to the
        /// user as an alert with its full text.
        /// </summary>
        public async Task ShowList(DrawingList selection = null, CustomListView listView = null)
        {

            try
            {
                if (listView == null)
                {
                    listView = (ParentContentPage.SelectedSegment == 0 ? listViewLists : listViewServerLists);
                }

                if (selection == null)
                {
                    selection = listView.SelectedItem as DrawingList;
                }

                if (selection != null)
                {
                    if (!selection.IsHeader && !selection.IsEmpty)
                    {
                        // The selection is marked as done only for a real list row, not for a
                        // header or empty row.
                        FirstSelectionDone = true;

                        // The tablet highlight call is wrapped so that a failure there does not
                        // stop the list from opening.
                        try
                        {
                            if (Utils.IsTablet())
                            {
                                listView.CustomItemTapped(selection);
                            }
                        }
                        catch { }

                        var contentPage = new MainContentPage()
                        {
                            Title = Utils.IsTablet() ? selection.NAME : "",
                            SeparatorVisibility = SeparatorVisibility.None,
                        };


                        // A new StudyListView is built on phones, when none exists yet, or when
                        // the selection switches between local and server lists. For example, a
                        // tablet showing a local list that receives a tap on a server list
                        // rebuilds the view; a tap on another local list only refreshes it.
                        if (!Utils.IsTablet() || CurrentStudyListView == null || CurrentStudyListView.DrawingList.IsLocalList != selection.IsLocalList)
                        {
                            CurrentStudyListView = new StudyListView(ParentNavigationPage, contentPage, selection);

                            contentPage.Content = CurrentStudyListView;

                            // On phones the reference is cleared, so every later tap builds a
                            // fresh view.
                            if (Device.Idiom == TargetIdiom.Phone)
                            {
                                CurrentStudyListView = null;
                            }

                            if (!Utils.IsTablet())
                            {
                                await Navigation.PushAsync(contentPage);
                            }
                            else
                            {
                                // On tablets the list is shown as the detail page of the
                                // master-detail page for this tab instead of being pushed.
                                var navigationPage = new CustomNavigationPage(contentPage) { RemoveSeparator = true };
                                App.Instance.GetDetailMDP(TabIndex).Detail = navigationPage;
                            }
                        }
                        else
                        {
                            // The list is disabled during the refresh, and finally re-enables it
                            // even if Refresh throws; the outer catch then shows the error.
                            var currentListView = (ParentContentPage.SelectedSegment == 0 ? listViewLists : listViewServerLists);

                            currentListView.IsEnabled = false;

                            try
                            {
                                await CurrentStudyListView?.Refresh(selection);
                            }
                            finally
                            {
                                currentListView.IsEnabled = true;
                            }

                        }

                    }
                }
            }
            catch (Exception ex)
            {
                await ParentContentPage.DisplayAlert("Error", ex.ToString(), "OK");
            }
        }

        private async void LastSessionView_Clicked(object sender, EventArgs e)
        {
            await ShowSessions(true);
        }

        /// <summary>
        /// Opens the sessions information view in a small form sheet, which is modal only on
        /// tablets.
        /// </summary>
        async Task ShowSessions(bool lastSession)
        {
            Analytics.TrackEvent(Localization.Language[Languages.French].Study + " : " + "Sessions");

            var contentPage = new MainContentPage(true)
            {
                Title = "Sessions",
                SeparatorVisibility = SeparatorVisibility.None,
            };

            var view = new Chinese.Parts.CharacterDrawing.Views.DrawCharacterInformationView(ParentNavigationPage, contentPage);

            contentPage.Content = view;

            await Navigation.PushModalAsync(new CustomNavigationPage(contentPage, false, true) { RemoveSeparator = true, IsFormSheet = true, IsModal = Utils.IsTablet(), IsSmall = true });

        }

        /// <summary>
        /// The button's CommandParameter selects the action: Today opens the sessions view and
        /// Current starts writing on the current elements without the action sheet.
        /// </summary>
        private async void TodayCurrent_Clicked(object sender, EventArgs e)
        {
            if (!(sender is Button senderButton))
                return;

            var mode = (DrawingListType)senderButton.CommandParameter;

            if (mode == DrawingListType.Today)
            {
                await ShowSessions(false);
            }
            else if (mode == DrawingListType.Current)
            {
                await StudyButtonPressed(true, DrawingListType.Current);
            }
        }

        /// <summary>
        /// Only the button whose text equals ButtonLabel starts writing; any other button starts
        /// revising. Both show the action sheet.
        /// </summary>
        private async void Handle_Clicked(object sender, EventArgs e)
        {
            if (!(sender is Button senderButton))
                return;

            await StudyButtonPressed((senderButton).Text == listsHeaderData.ButtonLabel);
        }

        /// <summary>
        /// Each keystroke reapplies the filter.
        /// </summary>
        private void Handle_TextChanged(object sender, TextChangedEventArgs e)
        {
            Search();
        }


        /// <summary>
        /// When focus leaves an empty search bar, its cancel button is hidden, if that callback is
        /// set.
        /// </summary>
        private void Handle_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(searchBar.Text))
            {
                searchBar.HideCancelButton?.Invoke();
            }
        }

        /// <summary>
        /// Filters only the list view of the selected segment, so the other segment keeps whatever
        /// filter it had. Header rows always stay visible and non-DrawingList items are hidden. The
        /// match is a case-insensitive substring test on the trimmed NAME, GROUP_NAME or
        /// DESCRIPTION; for example, text "  hsk " becomes "hsk" and matches a NAME of "HSK 1".
        /// Text that is empty after trimming removes the filter.
        /// </summary>
        void Search()
        {
            var listView = (ParentContentPage.SelectedSegment == 0 ? listViewLists : listViewServerLists);

            var strSearch = searchBar.Text?.Trim().ToLower();

            if (!string.IsNullOrEmpty(strSearch))
            {

                listView.DataSource.Filter = (w) =>
                 {
                     if (w is DrawingList x)
                     {
                         if (x.IsHeader)
                         {
                             return true;
                         }

                         if (x.NAME?.Trim().ToLower().Contains(strSearch) ?? false)
                         {
                             return true;
                         }

                         if (x.GROUP_NAME?.Trim().ToLower().Contains(strSearch) ?? false)
                         {
                             return true;
                         }

                         if (x.DESCRIPTION?.Trim().ToLower().Contains(strSearch) ?? false)
                         {
                             return true;
                         }
                     }

                     return false;
                 };
            }
            else
            {
                listView.DataSource.Filter = null;
            }

            // Setting Filter alone does not update the displayed rows; RefreshFilter applies it.
            listView.DataSource.RefreshFilter();
        }

        /// <summary>
        /// Re-enables the four header buttons, but not the list views, hides the activity indicator
        /// and passes the ready state on to the static StudyListView.CurrentStudyListView when one
        /// exists.
        /// </summary>
        public void SetReady()
        {
            listsHeaderData.ButtonEnabled = true;
            listsHeaderData.Button2Enabled = true;
            listsHeaderData.Button3Enabled = true;
            listsHeaderData.Button4Enabled = true;

            ActivityIndicator.IsVisible = false;

            if (StudyListView.CurrentStudyListView != null)
            {
                StudyListView.CurrentStudyListView.SetReady();
            }
        }

        /// <summary>
        /// The overlay is shown while the view is disabled and hidden once it is enabled again.
        /// </summary>
        public void SetIsEnabled(bool enabled)
        {
            base.IsEnabled = enabled;

            BoxViewOverlay.IsVisible = !enabled;
        }

        /// <summary>
        /// On tablets, both list views reapply the selection colour and tap handling to their
        /// selected item, when that item is a MenuItem.
        /// </summary>
        public void HighlightSelection()
        {
            if (Utils.IsTablet())
            {
                var currentListView = listViewLists;
                if (currentListView.SelectedItem is MenuItem selectedItem)
                {
                    selectedItem.BackgroundColor = Utils.SelectionColor;
                    currentListView.CustomItemTapped(selectedItem);
                }

                currentListView = listViewServerLists;
                if (currentListView.SelectedItem is MenuItem selectedItem2)
                {
                    selectedItem2.BackgroundColor = Utils.SelectionColor;
                    currentListView.CustomItemTapped(selectedItem2);
                }
            }
        }

        #endregion

        #region Bindings

        /// <summary>
        /// On iOS only, the swipe frame takes the item's corner rounding on its own side and
        /// squares the inner corners. A left swipe keeps the top-left and bottom-left radii; the
        /// other direction keeps the right ones. The bottom margin is copied from the item so the
        /// frame lines up with the row.
        /// </summary>
        private void Swipe_BindingContextChanged(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                if (sender is CustomListViewItemFrame view)
                {
                    if (view.BindingContext is MenuItem menuItem)
                    {
                        if (view.Direction == Syncfusion.ListView.XForms.SwipeDirection.Left)
                        {
                            view.CornerRadius = new CornerRadius(menuItem.CornerRadius.TopLeft, 0, menuItem.CornerRadius.BottomLeft, 0);
                            view.Margin = new Thickness(0, 0, 0, menuItem.ItemMargin.Bottom);
                        }
                        else
                        {
                            view.CornerRadius = new CornerRadius(0, menuItem.CornerRadius.TopRight, 0, menuItem.CornerRadius.BottomRight);
                            view.Margin = new Thickness(0, 0, 0, menuItem.ItemMargin.Bottom);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every row that is not a user list, including headers and built-in lists, has its swipe
        /// reset and cancelled.
        /// </summary>
        private void ListViewLists_OnSwipeStarted(object sender, Syncfusion.ListView.XForms.SwipeStartedEventArgs e)
        {
            //Annule le Swipe si l'objet n'est pas une liste
            var condition = e.ItemData is DrawingList drawingList && drawingList.ListType == DrawingListType.List;
            if (!condition)
            {
                listViewLists.ResetSwipe(false);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// A swipe of at least 100 on a user list acts: right opens the editor and any other
        /// direction goes to deletion. A shorter swipe, such as 80, does nothing. In every case the
        /// offset is zeroed and the swipe reset afterwards, so the row returns to its place.
        /// </summary>
        private async void ListViewLists_OnSwipeEnded(object sender, Syncfusion.ListView.XForms.SwipeEndedEventArgs e)
        {
            if (e.SwipeOffset >= 100)
            {
                if (e.ItemData is DrawingList drawingList && drawingList.ListType == DrawingListType.List)
                {
                    if (e.SwipeDirection == Syncfusion.ListView.XForms.SwipeDirection.Right)
                    {
                        await ShowEditionView(drawingList);
                    }
                    else
                    {
                        await DeleteEditionView(drawingList);
                    }
                }
            }

            e.SwipeOffset = 0;
            listViewLists.ResetSwipe(false);
        }

        #endregion
    }
}
