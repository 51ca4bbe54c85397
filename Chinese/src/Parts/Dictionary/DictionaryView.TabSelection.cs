/*
 * Binds the controls named in the XAML layout to fields at runtime and switches the dictionary
 * view between its four tabs. __InitComponentRuntime loads the XAML for DictionaryView and then
 * looks up every named element, so the fields it assigns can only be used after it has run.
 * TabView_SelectionChanged first hides all four content grids and resets the shared radical list,
 * overlay, count labels and separators. It then uses TabView.SelectedIndex, from 0 to 3, to show
 * one grid, highlight that tab's count label and set up its list. Finally it calls the clear
 * handler and refreshes the counts.
 */
using Syncfusion.ListView.XForms.Control.Helpers;
using System;
using System.Collections.Generic;
using static Chinese.Classes.ADO;
using Chinese.Parts.Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Dictionary //Dictionnaire
{
    public partial class DictionaryView : CustomContentView
    {
        //-------------------------------------------------
        // INITIALIZE COMPONENT
        //-------------------------------------------------
        private void __InitComponentRuntime()
        {
            // The XAML has to be loaded into this instance before any lookup below, because
            // FindByName searches the name scope that loading creates.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::Chinese.Parts.Dictionary.DictionaryView));
            // Each lookup gives the named element as the stated generic type, so a name or type
            // change in the XAML has to be matched here.
            GridMain = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "GridMain");
            GridFavorites = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "GridFavorites");
            listViewFavorites = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Chinese.CustomListView>(this, "listViewFavorites");
            ActivityIndicator3 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Chinese.WaitingIndicator>(this, "ActivityIndicator3");
            GridHistory = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "GridHistory");
            listViewHistory = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Chinese.CustomListView>(this, "listViewHistory");
            ActivityIndicator2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Chinese.WaitingIndicator>(this, "ActivityIndicator2");
            GridDictionary = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "GridDictionary");
            listViewDictionary = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Chinese.CustomListView>(this, "listViewDictionary");
            ActivityIndicator = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Chinese.WaitingIndicator>(this, "ActivityIndicator");
            GridWriting = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "GridWriting");
            // Row definitions are looked up by name like the views, so the code can resize the
            // layout rows directly.
            GridRow1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.RowDefinition>(this, "GridRow1");
            GridRow2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.RowDefinition>(this, "GridRow2");
            TabViewSearch = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Chinese.CustomSegmentedControl>(this, "TabViewSearch");
            ButtonRadicals = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "ButtonRadicals");
            GridCharacter = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "GridCharacter");
            GroupViewWriting = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Chinese.GroupView>(this, "GroupViewWriting");
            GridCanvas = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "GridCanvas");
            // Two SkiaSharp canvases are bound: canvasGridView and canvasFingerView, with the
            // TouchEffect found by name just below.
            canvasGridView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::SkiaSharp.Views.Forms.SKCanvasView>(this, "canvasGridView");
            canvasFingerView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::SkiaSharp.Views.Forms.SKCanvasView>(this, "canvasFingerView");
            TouchEffect = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::TouchTracking.TouchEffect>(this, "TouchEffect");
            ButtonGrid = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "ButtonGrid");
            ButtonCancel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "ButtonCancel");
            ButtonClear = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "ButtonClear");
            ButtonOK2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "ButtonOK2");
            ButtonCharacterBackspace2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "ButtonCharacterBackspace2");
            ButtonCharacterDelete2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "ButtonCharacterDelete2");
            GridCharacterHistory = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "GridCharacterHistory");
            LabelWritingIcon = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "LabelWritingIcon");
            listViewCharacters = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Chinese.CustomListView>(this, "listViewCharacters");
            HistoryShadow = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Chinese.ShadowFrame>(this, "HistoryShadow");
            GridRadicals = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "GridRadicals");
            listViewRadicalCharacters = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Chinese.CustomListView>(this, "listViewRadicalCharacters");
            listViewRadicals = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Chinese.CustomListView>(this, "listViewRadicals");
            GridRadicalButtons = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "GridRadicalButtons");
            TabViewRadicals = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Chinese.CustomSegmentedControl>(this, "TabViewRadicals");
            LabelSelectedRadical = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "LabelSelectedRadical");
            ButtonCharacterBackspace = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "ButtonCharacterBackspace");
            ButtonCharacterDelete = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "ButtonCharacterDelete");
            ButtonOK = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "ButtonOK");
            ActivityIndicatorWriting = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ActivityIndicator>(this, "ActivityIndicatorWriting");
            GridTabView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "GridTabView");
            // TabView is the segmented control whose SelectedIndex drives TabView_SelectionChanged
            // below.
            TabView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Chinese.CustomSegmentedControl>(this, "TabView");
            LabelSegment1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Chinese.VerticalSeparatorView>(this, "LabelSegment1");
            LabelSegment2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Chinese.VerticalSeparatorView>(this, "LabelSegment2");
            LabelSegment3 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Chinese.VerticalSeparatorView>(this, "LabelSegment3");
            LabelCharactersCount = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "LabelCharactersCount");
            LabelDictionaryCount = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "LabelDictionaryCount");
            LabelHistoryCount = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "LabelHistoryCount");
            LabelFavoritesCount = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "LabelFavoritesCount");
            FrameDictionaryCount = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Frame>(this, "FrameDictionaryCount");
            FrameHistoryCount = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Frame>(this, "FrameHistoryCount");
            FrameFavoriteCount = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Frame>(this, "FrameFavoriteCount");
            gridSearch = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "gridSearch");
            // The search bar is a DoneSearchBar; the tab handler calls its Unfocus,
            // HideCancelButton and ChangeKeyboardLanguage members.
            searchBar = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Chinese.DoneSearchBar>(this, "searchBar");
            GridAndroidKeyboard = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "GridAndroidKeyboard");
            // TabViewAndroidKeyboard is the segmented control reset to index 0 on non-iOS
            // platforms when the Writing tab clears the selected search.
            TabViewAndroidKeyboard = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Chinese.CustomSegmentedControl>(this, "TabViewAndroidKeyboard");
            Separator1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Chinese.SeparatorView>(this, "Separator1");
            Separator2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Chinese.SeparatorView>(this, "Separator2");
            SeparatorDivider = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Chinese.VerticalSeparatorView>(this, "SeparatorDivider");
        }

        //-------------------------------------------------
        // TAB SELECTION
        //-------------------------------------------------
        private async void TabView_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            // Runs on every change of tab, so each step below has to reset state left by the
            // previous tab as well as set up the selected one. The method is async void, so
            // callers cannot await it and an exception thrown after an await is not returned to
            // them.
            SetParentContentPageTitle(true);

            // All four content grids are hidden first, so only the branch that matches the new
            // index makes one visible again.
            GridDictionary.IsVisible = false;
            GridWriting.IsVisible = false;
            GridHistory.IsVisible = false;
            GridFavorites.IsVisible = false;

            //Reset Radicals ViewTab
            TabViewRadicals.SelectedIndex = 0;
            // The radical view goes back to its first tab, hides the character list and scrolls
            // the radicals to the top without animation, so each visit starts in the same state.
            listViewRadicalCharacters.IsVisible = false;
            listViewRadicals.ScrollTo(0, false);

            // The overlay is hidden on every tab change whatever it showed before.
            ShowHideOverlay(false);

            // Both colours are read from the application resources on each change; the
            // ResourceDictionary indexer throws if either key is missing.
            Color DefaultColor = (Color)Application.Current.Resources["defaultTextColor"];
            Color GrayColor = (Color)Application.Current.Resources["grayTextColor"];

            // Every count label turns gray here, and the selected branch below sets only its own
            // label back to DefaultColor.
            LabelDictionaryCount.TextColor = GrayColor;
            LabelCharactersCount.TextColor = GrayColor;
            LabelHistoryCount.TextColor = GrayColor;
            LabelFavoritesCount.TextColor = GrayColor;

            // The separators are shown again and the iOS branches hide the ones beside the
            // selected segment; for example, index 1 hides LabelSegment1 and LabelSegment2.
            LabelSegment1.IsVisible = true;
            LabelSegment2.IsVisible = true;
            LabelSegment3.IsVisible = true;
            // The Android keyboard grid is hidden on every change and shown again only in the
            // non-iOS part of the Dictionary branch.
            if (Device.RuntimePlatform == Device.Android)
            {
                GridAndroidKeyboard.IsVisible = false;
            }

            // Writing
            if (TabView.SelectedIndex == 0)
            {
                // Radicals load only when there is no ItemsSource or the data source has no items;
                // if DataSource or Items is null the comparison is false, so nothing reloads.
                if (listViewRadicals.ItemsSource == null || listViewRadicals.DataSource?.Items?.Count == 0)
                    await LoadRadicals();

                // On iOS only the separator before the first segment is hidden for this tab.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    LabelSegment1.IsVisible = false;
                }
                LabelCharactersCount.TextColor = DefaultColor;
                GridWriting.IsVisible = true;
                LabelWritingIcon.IsVisible = true;

                // Focus and the cancel button are cleared so the keyboard and search controls of
                // the Dictionary tab do not stay active on the Writing tab.
                searchBar.Unfocus();
                searchBar.HideCancelButton?.Invoke();

                // The search text and saved SelectedSearch are reset only when SelectedSearch is
                // not already 0, so an unchanged setting is not saved again.
                if (App.Settings.SelectedSearch != 0)
                {
                    searchBar.Text = "";
                    App.Settings.SelectedSearch = 0;
                    await App.Settings.Save();

                    // The keyboard language is reset per platform: through the search bar on iOS
                    // and through the keyboard tab control elsewhere.
                    if (Device.RuntimePlatform == Device.iOS)
                        searchBar.ChangeKeyboardLanguage(0);
                    else
                        TabViewAndroidKeyboard.SelectedIndex = 0;
                }

                // Each branch passes the shown list's current ScrollY to HandleScroll and 0 for
                // the list that is now hidden.
                HandleScroll(listViewDictionary, 0);
                // The property read throws if the helper returns null.
                HandleScroll(listViewCharacters, SfListViewHelper.GetScrollView(listViewCharacters).ScrollY);
                ResetUI();

                // The search sub-tab goes back to the index kept in App.Settings.SearchViewIndex.
                TabViewSearch.SelectedIndex = App.Settings.SearchViewIndex;

                // On tablets every radical character's background goes back to the list item
                // colour, which clears any highlight; a null list is skipped.
                if (Utils.IsTablet() && radicalCharacters != null)
                    radicalCharacters.ForEach((x) => x.BackgroundColor = (Color)Application.Current.Resources["listViewItemBackgroundColor"]);
            }
            // Dictionnaire && Dictionary
            else if (TabView.SelectedIndex == 1)
            {
                // On iOS both separators beside the second segment are hidden; on any other
                // platform the keyboard selector grid is shown instead.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    LabelSegment1.IsVisible = false;
                    LabelSegment2.IsVisible = false;
                }
                else
                {
                    GridAndroidKeyboard.IsVisible = true;
                }

                LabelDictionaryCount.TextColor = DefaultColor;
                GridDictionary.IsVisible = true;

                // Separator2 is hidden only when the search text is not empty and the light theme
                // is in use; otherwise it keeps its current visibility.
                if (!string.IsNullOrEmpty(searchBar.Text) && !App.IsDarkTheme)
                    Separator2.IsVisible = false;

                HandleScroll(listViewDictionary, SfListViewHelper.GetScrollView(listViewDictionary).ScrollY);
                HandleScroll(listViewCharacters, 0);

                // On a tablet, the first entry is selected automatically only when nothing is
                // selected, the home page is showing this view's TabIndex and entriesView has
                // items; a null entriesView makes the check false.
                if (listViewDictionary.SelectedItem == null && Utils.IsTablet() && HomePage.Instance.Index == TabIndex && entriesView?.Count > 0)
                {
                    // handleKeyboard is set to false before the entry is tapped in code, which
                    // comes before the SetListViewEntry call.
                    handleKeyboard = false;
                    // The first displayed item is cast with as, so a non-DictionaryEntry item
                    // gives null and the selection steps are skipped.
                    var entry = listViewDictionary.DataSource.DisplayItems[0] as DictionaryEntry;
                    if (entry != null)
                    {
                        // The entry is coloured, selected and tapped in code, so the tablet shows
                        // its details without a user tap.
                        entry.BackgroundColor = Utils.SelectionColor;
                        listViewDictionary.SelectedItem = entry;
                        listViewDictionary.CustomItemTapped(entry);

                        // FirstSelectionDone records that the automatic first selection has been
                        // made.
                        SetListViewEntry(false);
                        FirstSelectionDone = true;
                    }
                }
            }
            // Historique && History
            else if (TabView.SelectedIndex == 2)
            {
                // On iOS the History tab hides the separators on both sides of the third segment.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    LabelSegment2.IsVisible = false;
                    LabelSegment3.IsVisible = false;
                }

                LabelHistoryCount.TextColor = DefaultColor;
                GridHistory.IsVisible = true;
                // The history list keeps its own scroll offset; the throwing case noted for the
                // Writing tab applies here too.
                HandleScroll(listViewHistory, SfListViewHelper.GetScrollView(listViewHistory).ScrollY);

                // A new GUID is stored in currentSearchUuid and passed to Search together with an
                // empty query, so each visit to the tab starts its own search.
                currentSearchUuid = Guid.NewGuid().ToString();
                await Search("", currentSearchUuid, false, true);
            }
            // Favoris && Favorites
            else if (TabView.SelectedIndex == 3)
            {
                // On iOS only the separator before the last segment is hidden for the Favorites
                // tab.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    LabelSegment3.IsVisible = false;
                }

                LabelFavoritesCount.TextColor = DefaultColor;
                GridFavorites.IsVisible = true;
                HandleScroll(listViewFavorites, SfListViewHelper.GetScrollView(listViewFavorites).ScrollY);

                // Favorites is refreshed the same way as History, with a fresh currentSearchUuid
                // and an empty query.
                currentSearchUuid = Guid.NewGuid().ToString();
                await Search("", currentSearchUuid, false, true);
            }

            // This runs after whichever branch was taken, and also when SelectedIndex is outside 0
            // to 3, in which case every content grid stays hidden.
            ButtonClearHandle_Clicked(ButtonClear, null);
            // Counts are updated last and awaited, after the tab's search or radical load has
            // finished.
            await UpdateCounts();
        }
    }
}
