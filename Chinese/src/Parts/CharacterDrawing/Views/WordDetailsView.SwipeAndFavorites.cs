/*
 * Handles the swipe gestures and favorite or list actions on the word details page, along with the
 * stroke speed slider and the examples button. Swipes on the examples and details list views, and
 * taps on swipe item views, all lead to ShowDrawingListSelectionView. That method either toggles
 * the word's favorite flag or opens a modal list picker. A favorite toggle is written to the
 * database and settings, then pushed to other open views and to this page's three entry
 * collections. The swiping flag, set and cleared by the Xamarin SwipeView handlers, makes
 * ShowDrawingListSelectionView do nothing while a swipe gesture is still in progress.
 */
using Chinese.Parts.CharacterDrawing.Writer;
using Chinese.Parts.Classes;
using Chinese.Parts.Reference;
using Microsoft.AppCenter.Analytics;
using Syncfusion.Data.Extensions;
using Syncfusion.ListView.XForms;
using Syncfusion.SfRangeSlider.XForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SwipeStartedEventArgs = Syncfusion.ListView.XForms.SwipeStartedEventArgs;
using SwipeEndedEventArgs = Syncfusion.ListView.XForms.SwipeEndedEventArgs;
using Timer = System.Threading.Timer;

namespace Chinese.Parts.CharacterDrawing.Views
{
    public partial class WordDetailsView : MainContentPage
    {
        #region StrokeOrder
        
        /// <summary>
        /// Saves the slider value only while segment 2 is selected and strokes are loaded. The int
        /// cast truncates, so a value of 3.7 is stored as 3.
        /// </summary>
        private void SpeedRangeSlider_OnDragCompleted(object sender, DragThumbEventArgs e)
        {
            if (SelectedSegment == 2)
            {
                if (characterStrokes?.Count > 0)
                {
                    App.Settings.StrokeSpeed = (int) speedRangeSlider.Value;
                    // The save is passed to Utils.Forget rather than awaited, so the drag handler
                    // returns without waiting for the write.
                    Utils.Forget(App.Settings.Save());

                    // UpdateWriting(true) is called only when a writing timer already exists.
                    if (timerWriting != null)
                    {
                        UpdateWriting(true);
                    }
                }
            }
        }

        #endregion
        
        #region Swipe

        /// <summary>
        /// Rows whose item is not a DictionaryEntry cannot be swiped; resetting first clears any
        /// swipe still shown before the gesture is cancelled.
        /// </summary>
        void ListViewExamples_OnSwipeStarted(object sender, SwipeStartedEventArgs e)
        {
            if (!(e.ItemData is DictionaryEntry))
            {
                listViewExamples.ResetSwipe();
                e.Cancel = true;
            }
        }

        async void ListViewExamples_OnSwipeEnded(object sender, SwipeEndedEventArgs e)
        {
            // Only a swipe offset of 100 or more triggers an action; shorter swipes leave the row
            // untouched. The offset is zeroed and the swipe reset so the row snaps back before the
            // awaited action runs.
            if (e.SwipeOffset >= 100)
            {
                e.SwipeOffset = 0;
                listViewExamples.ResetSwipe();
                var product = e.ItemData as DictionaryEntry;

                if (product != null)
                {
                    var selectedIndex = (int) e.SwipeDirection;

                    // A right swipe toggles the favorite; every other direction opens the list
                    // picker.
                    if (selectedIndex == (int) Syncfusion.ListView.XForms.SwipeDirection.Right)
                    {
                        //Favorite
                        await ShowDrawingListSelectionView(product, true);
                    }
                    else
                    {
                        //List
                        await ShowDrawingListSelectionView(product, false);
                    }
                }
            }
        }

        /// <summary>
        /// The margins are set on iOS only and depend on the kind of entry. The checks run in
        /// order, so an entry that is in a list gets the bottom margin even when it is also the
        /// main entry.
        /// </summary>
        private void SwipeDetails_BindingContextChanged(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                if (sender is GroupView groupView)
                {
                    if (groupView.BindingContext is DictionaryEntry dictionaryEntry)
                    {
                        if (dictionaryEntry.IsInList)
                        {
                            groupView.Margin = new Thickness(0, 0, 0, 6);
                        }
                        else if (dictionaryEntry == mainEntry)
                        {
                            groupView.Margin = new Thickness(0, mainEntry.TopMargin.Top, 0, 0);
                        }
                        else if (!dictionaryEntry.IsComponent)
                        {
                            groupView.Margin = new Thickness(0, 9, 0, 1);
                        }
                        else
                        {
                            groupView.Margin = new Thickness(0, 1, 0, 1);
                        }
                    }
                }
            }
        }

        void ListViewDetails_OnSwipeStarted(object sender, SwipeStartedEventArgs e)
        {
            // On details rows, swiping also requires CanSwipe and IsVisibleLockedFeature to be
            // true.
            if (!(e.ItemData is DictionaryEntry dictionaryEntry) || !dictionaryEntry.CanSwipe || !dictionaryEntry.IsVisibleLockedFeature)
            {
                listViewExamples.ResetSwipe();
                e.Cancel = true;
            }
        }

        async void ListViewDetails_OnSwipeEnded(object sender, SwipeEndedEventArgs e)
        {
            if (e.SwipeOffset >= 100)
            {
                e.SwipeOffset = 0;
                listViewExamples.ResetSwipe();
                var product = e.ItemData as DictionaryEntry;

                if (product != null)
                {
                    // IsVisibleLockedFeature is checked again when the swipe ends, because it may
                    // have changed after the swipe started.
                    if (product.IsVisibleLockedFeature)
                    {
                        var selectedIndex = (int) e.SwipeDirection;

                        if (selectedIndex == (int) Syncfusion.ListView.XForms.SwipeDirection.Right)
                        {
                            //Favorite
                            await ShowDrawingListSelectionView(product, true);
                        }
                        else
                        {
                            //List
                            await ShowDrawingListSelectionView(product, false);
                        }
                    }
                }
            }
        }

        private async Task ShowDrawingListSelectionView(DictionaryEntry dictionaryEntry, bool favorite)
        {
            // Returns without doing anything while a SwipeView gesture has set swiping, or when
            // the entry is null.
            if (dictionaryEntry != null && !swiping)
            {
                // The word form follows the main entry's script, not the swiped entry's own: on a
                // traditional page the TRADITIONAL field is used.
                var drawingStudy = new Chinese.Parts.Classes.DrawingStudy
                {
                    WORD = mainEntry.IS_TRADITIONAL ? dictionaryEntry.TRADITIONAL : dictionaryEntry.SIMPLIFIED,
                    FAVORITE = dictionaryEntry.FAVORITE
                };

                if (favorite)
                {
                    // The event name is built from the French label, so the analytics key stays
                    // the same whatever language the app uses.
                    Analytics.TrackEvent(Localization.Language[Languages.French].Dictionary + " : " + "Favoris");

                    // The flag is flipped on the entry first, and the new value is then copied
                    // into the study object that is sent everywhere else.
                    dictionaryEntry.FAVORITE = !dictionaryEntry.FAVORITE;
                    drawingStudy.FAVORITE = dictionaryEntry.FAVORITE;

                    App.ADO.SetFavorite(drawingStudy);
                    // The count is read back from the database after the write, so the setting
                    // matches the stored rows rather than a local tally.
                    App.Settings.FavoriteElementsCount = App.ADO.GetFavoriteCount();
                    await App.Settings.Save();

                    if (HomePage.DrawView != null)
                    {
                        await HomePage.DrawView.UpdateCustomDrawingLists(false);
                    }

                    if (HomePage.DictionaryView != null)
                    {
                        HomePage.DictionaryView.UpdateFavorites(drawingStudy.WORD, drawingStudy.FAVORITE);
                    }

                    // When the open study list is the favorites list, toggling changes which words
                    // it contains, so it is fully reloaded. Any other list only needs its flags
                    // updated.
                    if (StudyListView.CurrentStudyListView?.DrawingList?.ListType == DrawingListType.Favorites)
                    {
                        StudyListView.CurrentStudyListView?.LoadWords(null);
                    }
                    else
                    {
                        StudyListView.CurrentStudyListView?.UpdateFavorites(drawingStudy);
                    }

                    // Brings this page's own entries in line with the change, including duplicates
                    // of the word elsewhere on the page.
                    UpdateAllFavorites(drawingStudy);
                }
                else
                {
                    // The list path does not change any data here; it passes the study object, the
                    // parent navigation page and this view to a modal sheet.
                    var mainContentPage = new MainContentPage(true, AppTab.None)
                    {
                        SeparatorVisibility = SeparatorVisibility.None,
                        Title = Localization.Language[App.Language].MyLists + " (" + drawingStudy.WORD + ")"
                    };

                    mainContentPage.Content = new DrawingListSelectionView(ParentNavigationPage, mainContentPage,
                        drawingStudy, this);

                    await Navigation.PushModalAsync(new CustomNavigationPage(mainContentPage)
                    {
                        IsSmall = true,
                        IsFormSheet = true,
                        RemoveSeparator = true,
                        IsModal = true
                    });
                }
            }
        }

        #endregion
        
        /// <summary>
        /// Matches entries by comparing STUDY_ID with the study's WORD. Every match in each
        /// collection gets the new flag, and a null collection is skipped.
        /// </summary>
        public void UpdateAllFavorites(Chinese.Parts.Classes.DrawingStudy drawingStudy)
        {
            viewDetails?.ForEach(x => { if (x.STUDY_ID == drawingStudy.WORD) { x.FAVORITE = drawingStudy.FAVORITE; } });
            viewListEntries?.ForEach(x => { if (x.STUDY_ID == drawingStudy.WORD) { x.FAVORITE = drawingStudy.FAVORITE; } });
            viewExamples?.ForEach(x => { if (x.STUDY_ID == drawingStudy.WORD) { x.FAVORITE = drawingStudy.FAVORITE; } });
        }

        private void FilterAllLists()
        {
            if (App.Settings.CharactersInActiveList)
            {
                // The null-conditional test together with == true leaves out both
                // non-DictionaryEntry items and entries whose STUDY is false.
                listViewListEntries.DataSource.Filter = (x) => (x as DictionaryEntry)?.STUDY == true;
            }
            else
            {
                listViewListEntries.DataSource.Filter = null;
            }
            // Refresh is needed so a changed or cleared filter applies to the items already shown.
            listViewListEntries.DataSource.Refresh();
        }

        /// <summary>
        /// On iOS, only the outer corners of a swipe item are rounded. A left item keeps the menu
        /// item's left radii and a right item keeps its right radii, and both use only its bottom
        /// margin.
        /// </summary>
        private void Swipe_BindingContextChanged(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                if (sender is CustomListViewItemFrame customListViewItemFrame)
                {
                    if (customListViewItemFrame.BindingContext is MenuItem menuItem)
                    {
                        if (customListViewItemFrame.Direction == Syncfusion.ListView.XForms.SwipeDirection.Left)
                        {
                            customListViewItemFrame.CornerRadius = new CornerRadius(menuItem.CornerRadius.TopLeft, 0, menuItem.CornerRadius.BottomLeft, 0);
                            customListViewItemFrame.Margin = new Thickness(0, 0, 0, menuItem.ItemMargin.Bottom);;
                        }
                        else
                        {
                            customListViewItemFrame.CornerRadius = new CornerRadius(0, menuItem.CornerRadius.TopRight, 0, menuItem.CornerRadius.BottomRight);
                            customListViewItemFrame.Margin = new Thickness(0, 0, 0, menuItem.ItemMargin.Bottom);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The left swipe item toggles the favorite, and the right swipe item opens the list
        /// picker.
        /// </summary>
        private async void SwipeLeftItemView_OnInvoked(object sender, EventArgs e)
        {
            if ((sender as SwipeItemView)?.BindingContext is DictionaryEntry dictionaryEntry)
            {
                await ShowDrawingListSelectionView(dictionaryEntry, true);
            }
        }

        private async void SwipeRightItemView_OnInvoked(object sender, EventArgs e)
        {
            if ((sender as SwipeItemView)?.BindingContext is DictionaryEntry dictionaryEntry)
            {
                await ShowDrawingListSelectionView(dictionaryEntry, false);
            }
        }

        private void SwipeView_OnSwipeStarted(object sender, Xamarin.Forms.SwipeStartedEventArgs e)
        {
            // On Android the SwipeView is closed as soon as the swipe starts.
            if (Device.RuntimePlatform == Device.Android)
            {
                (sender as SwipeView)?.Close(true);
            }
            
            // Setting swiping blocks ShowDrawingListSelectionView until SwipeView_OnSwipeEnded
            // clears it.
            swiping = true;
            ScrollViewDetails?.ScrollEnabled();

            // If the details scroll view is already scrolling, the swipe is closed so a vertical
            // scroll is not turned into a swipe.
            if (ScrollViewDetails?.IsScrolling ?? false)
            {
                (sender as SwipeView)?.Close(true);
            }
        }

        private void SwipeView_OnSwipeEnded(object sender, Xamarin.Forms.SwipeEndedEventArgs e)
        {
            swiping = false;
            
            // Scrolling is re-enabled on the main thread because the delegate works on the scroll
            // view; the null-conditional Invoke skips it when no delegate is set.
            Device.BeginInvokeOnMainThread(() =>
            {
                ScrollViewDetails?.ScrollEnabled?.Invoke();
            });
        }

        private async void ButtonExamples_OnClicked(object sender, EventArgs e)
        {
            // Free subscribers get the subscription message instead of the examples page.
            if (App.Settings.Subscription != Subscriptions.Free)
            {
                var mainContentPage = new MainContentPage(true, AppTab.None)
                {
                    Title = Localization.Label.Examples + " : " + word + " (" + exampleCount + ")",
                    SeparatorVisibility = SeparatorVisibility.None,
                };

                Analytics.TrackEvent(Localization.Language[Languages.French].Study + " : Plus d'exemples");
                    
                // Stores the distinct audio keys joined with semicolons, so keys ma1 and ma3 give
                // "ma1;ma3".
                drawingStudy.Pinyin = string.Join(";", mainEntry.ListAudio.Keys.Distinct());
                
                mainContentPage.Content = new ExampleView(ParentNavigationPage, mainContentPage, word);
                
                // The sheet is shown as modal only on tablets.
                await Navigation.PushModalAsync(new CustomNavigationPage(mainContentPage)
                {
                    RemoveSeparator = true,
                    IsFormSheet = true,
                    IsModal = Utils.IsTablet(),
                    IsSmall = true
                });
            }
            else
            {
                App.SubscriptionManager.ShowMessage(true);
            }
        }
    }
}
