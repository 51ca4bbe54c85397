/*
 * Handles swipe gestures and sort order for the words and characters lists of a study list view. A
 * left swipe of at least 100 on a word opens a modal information page. A right swipe asks for
 * confirmation and then removes the item from favorites or from the current list. Swipes on the
 * characters list are always cancelled. After any gesture, both lists reset their swipe state.
 * Deletions update the database first, then the shared `words`, `wordsView` and `charactersView`
 * collections, then the count label and other home page views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chinese.Parts.Classes;
using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SwipeDirection = Syncfusion.ListView.XForms.SwipeDirection;
using SwipeStartedEventArgs = Syncfusion.ListView.XForms.SwipeStartedEventArgs;
using SwipeEndedEventArgs = Syncfusion.ListView.XForms.SwipeEndedEventArgs;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class StudyListView : CustomContentView
    {
        /// <summary>
        /// Rebuilds the sort descriptors from scratch so that repeated calls do not pile up keys.
        /// Descriptor order sets priority, so when the words list is grouped, the group key is
        /// added first and items stay ordered by group before INCLUDED. The characters list never
        /// receives a group key.
        /// </summary>
        private void SortExclusions()
        {
            listViewWords.DataSource.SortDescriptors.Clear();
            listViewCharacters.DataSource.SortDescriptors.Clear();

            if (listViewWords.DataSource.GroupDescriptors.Count > 0)
            {
                // Custom lists sort by SECTION, and every other list type sorts by GroupNameError.
                if (DrawingList.ListType == DrawingListType.List)
                {
                    listViewWords.DataSource.SortDescriptors.Add(new SortDescriptor()
                    {
                        PropertyName = "SECTION"
                    });
                }
                else
                {
                    listViewWords.DataSource.SortDescriptors.Add(new SortDescriptor()
                    {
                        PropertyName = "GroupNameError"
                    });
                }
            }

            // Both settings sort by INCLUDED and differ only in direction. With ExcludedFirst the
            // sort is ascending, and with ExcludedLast it is descending. Any other value adds no INCLUDED
            // key.
            if (App.Settings.ExclusionSorting == ExclusionSorting.ExcludedFirst)
            {
                listViewWords.DataSource.SortDescriptors.Add(new SortDescriptor()
                {
                    PropertyName = "INCLUDED",
                    Direction = ListSortDirection.Ascending
                });
                listViewCharacters.DataSource.SortDescriptors.Add(new SortDescriptor()
                {
                    PropertyName = "INCLUDED",
                    Direction = ListSortDirection.Ascending
                });
            }
            else if (App.Settings.ExclusionSorting == ExclusionSorting.ExcludedLast)
            {
                listViewWords.DataSource.SortDescriptors.Add(new SortDescriptor()
                {
                    PropertyName = "INCLUDED",
                    Direction = ListSortDirection.Descending
                });
                listViewCharacters.DataSource.SortDescriptors.Add(new SortDescriptor()
                {
                    PropertyName = "INCLUDED",
                    Direction = ListSortDirection.Descending
                });
            }

            // Refresh reapplies the new descriptors to both sources.
            listViewWords.DataSource.Refresh();
            listViewCharacters.DataSource.Refresh();
        }

        /// <summary>
        /// Gives the swipe menu frame only the menu's corner radii on one side. A right-swipe frame
        /// keeps the left corners (top-left, bottom-left), and any other direction keeps the right
        /// corners, with the opposite side set to 0.
        /// </summary>
        private void Swipe_BindingContextChanged(object sender, EventArgs e)
        {
            var item = sender as CustomListViewItemFrame;
            var menu = item?.BindingContext as MenuItem;

            if (menu != null)
            {
                if (item.Direction == SwipeDirection.Right)
                {
                    item.CornerRadius = new CornerRadius(menu.CornerRadius.TopLeft, 0, menu.CornerRadius.BottomLeft, 0);
                }
                else
                {
                    item.CornerRadius = new CornerRadius(0, menu.CornerRadius.TopRight, 0, menu.CornerRadius.BottomRight);
                }
            }
        }

        private void ListViewWords_OnSwipeStarted(object sender, SwipeStartedEventArgs e)
        {
            // The swipe is cancelled if the item is not a DrawingStudy. A right swipe is also
            // cancelled unless the list is Favorites, or a List whose UUID is null or empty. For
            // example, a right swipe on a List with a non-empty UUID is cancelled, while a left
            // swipe on any DrawingStudy continues.
            if ((e.ItemData is DrawingStudy drawingStudy) == false ||
                (e.SwipeDirection == SwipeDirection.Right &&
                 DrawingList.ListType != DrawingListType.Favorites &&
                 (DrawingList.ListType != DrawingListType.List || (string.IsNullOrEmpty(DrawingList.UUID) == false))))
            {
                listViewWords.ResetSwipe(false);
                listViewCharacters.ResetSwipe(false);
                e.Cancel = true;
            }
        }

        private async void ListViewWords_OnSwipeEnded(object sender, SwipeEndedEventArgs e)
        {
            // A swipe shorter than 100 takes no action. For example, an offset of 80 only falls
            // through to the reset below.
            if (e.SwipeOffset >= 100)
            {
                var item = e.ItemData;

                if ((item as DrawingStudy) is DrawingStudy drawingStudy)
                {
                    if (e.SwipeDirection == SwipeDirection.Left)
                    {
                        await ShowInformationView(drawingStudy);
                    }
                    else if (DrawingList.ListType == DrawingListType.List ||
                             DrawingList.ListType == DrawingListType.Favorites)
                    {
                        // Favorites use the delete wording and custom lists use the remove
                        // wording. The chosen text is also matched against the action sheet result
                        // to detect confirmation.
                        var action = "";

                        if (DrawingList.ListType == DrawingListType.Favorites)
                        {
                            action = Localization.Language[App.Language].DeleteItem;
                        }
                        else
                        {
                            action = Localization.Language[App.Language].RemoveItem;
                        }

                        var result = await Utils.DisplayCustomActionSheet(ParentContentPage, drawingStudy.WORD, Localization.Language[App.Language].Cancel, action, "\uF056");

                        if (result == action)
                        {
                            await DeleteDrawingStudy(drawingStudy);
                        }
                    }
                }
            }

            // The offset and both lists are reset whether or not an action ran, so the row returns
            // to rest even after Cancel or a short swipe.
            e.SwipeOffset = 0;
            listViewWords.ResetSwipe(false);
            listViewCharacters.ResetSwipe(false);
        }

        /// <summary>
        /// Every swipe on the characters list is cancelled, and both lists are reset so no row
        /// stays partly open.
        /// </summary>
        private void ListViewCharacters_OnSwipeStarted(object sender, SwipeStartedEventArgs e)
        {
            listViewWords.ResetSwipe(false);
            listViewCharacters.ResetSwipe(false);
            e.Cancel = true;
        }

        private void ListView_OnSwiping(object sender, SwipingEventArgs e)
        {
            // While the finger is still moving, a right swipe is snapped back for any list type
            // other than Favorites and List. Unlike the start check, this one does not look at
            // UUID.
            if (e.SwipeDirection == SwipeDirection.Right && DrawingList.ListType != DrawingListType.Favorites &&
                DrawingList.ListType != DrawingListType.List)
            {
                listViewWords.ResetSwipe(false);
                listViewCharacters.ResetSwipe(false);
            }
        }

        /// <summary>
        /// Like the words handler, except that the right-swipe branch always offers DeleteItem,
        /// whatever the list type.
        /// </summary>
        private async void ListViewCharacters_OnSwipeEnded(object sender, SwipeEndedEventArgs e)
        {
            if (e.SwipeOffset >= 100)
            {
                var item = e.ItemData;

                if ((item as DrawingStudy) is DrawingStudy drawingStudy)
                {
                    if (e.SwipeDirection == SwipeDirection.Left)
                    {
                        await ShowInformationView(drawingStudy);
                    }
                    else
                    {
                        var action = Localization.Language[App.Language].DeleteItem;
                        var result = await Utils.DisplayCustomActionSheet(ParentContentPage, drawingStudy.WORD, Localization.Language[App.Language].Cancel, action, "\uF056");
                        if (result == action)
                        {
                            await DeleteDrawingStudy(drawingStudy);
                        }
                    }
                }
            }

            e.SwipeOffset = 0;
            listViewWords.ResetSwipe(false);
            listViewCharacters.ResetSwipe(false);
        }

        /// <summary>
        /// Only Favorites and List types change anything, and any other type is a no-op. In the
        /// favorites branch, the flag is persisted before the count is reread from the database, so
        /// the saved count already excludes this item.
        /// </summary>
        private async System.Threading.Tasks.Task DeleteDrawingStudy(DrawingStudy drawingStudy)
        {
            if (DrawingList.ListType == DrawingListType.Favorites)
            {
                drawingStudy.FAVORITE = false;
                App.ADO.SetFavorite(drawingStudy);

                App.Settings.FavoriteElementsCount = App.ADO.GetFavoriteCount();
                await App.Settings.Save();

                // Entries are matched by STUDY_ID rather than by reference, so the instance each
                // collection holds is the one removed. RemoveAll then drops every entry in `words`
                // with that id.
                wordsView?.Remove(words.FirstOrDefault(x => x.STUDY_ID == drawingStudy.STUDY_ID));
                charactersView?.Remove(characters?.FirstOrDefault(x => x.STUDY_ID == drawingStudy.STUDY_ID));
                words.RemoveAll(x => x.STUDY_ID == drawingStudy.STUDY_ID);
                LabelWordCount.Text = words.Count.ToString();

                if (HomePage.DrawView != null)
                {
                    await HomePage.DrawView.UpdateCustomDrawingLists(false);
                }

                HomePage.DictionaryView?.UpdateFavorites(drawingStudy.WORD, drawingStudy.FAVORITE);
                
                // On a phone, once the last favorite is gone, the page pops back because nothing
                // is left to show. On a tablet it stays.
                if(Utils.IsTablet() == false && App.Settings.FavoriteElementsCount == 0)
                {
                    await Navigation.PopAsync();
                }
            }
            else if (DrawingList.ListType == DrawingListType.List)
            {
                // The row is removed by list id and word text, and the in-memory ENTRY_COUNT is
                // decremented by hand to stay in step with the database.
                App.ADO.RemoveDrawingStudy(DrawingList.LIST_ID, drawingStudy.WORD);
                DrawingList.ENTRY_COUNT--;

                // Other drawing views are refreshed only when this list is marked for study.
                if (DrawingList.STUDY)
                {
                    HomePage.DrawView?.UpdateAll(true);
                }

                wordsView?.Remove(words.FirstOrDefault(x => x.STUDY_ID == drawingStudy.STUDY_ID));
                charactersView?.Remove(characters?.FirstOrDefault(x => x.STUDY_ID == drawingStudy.STUDY_ID));
                words.RemoveAll(x => x.STUDY_ID == drawingStudy.STUDY_ID);
                LabelWordCount.Text = words.Count.ToString();
            }
        }

        private async System.Threading.Tasks.Task ShowInformationView(DrawingStudy drawingStudy)
        {
            // Builds a separator-less page that hosts the item information view. It is pushed as a
            // small form sheet, with IsModal set only on tablets.
            var content = new MainContentPage(true) { SeparatorVisibility = SeparatorVisibility.None };

            Microsoft.AppCenter.Analytics.Analytics.TrackEvent($"{Localization.Language[Languages.French].Study} : Informations sur l'élément");
            var view = new Views.ItemInformationView(ParentNavigationPage, content, drawingStudy);
            content.Content = view;
            await Navigation.PushModalAsync(new CustomNavigationPage(content, false)
            {
                RemoveSeparator = true,
                IsFormSheet = true,
                IsModal =  Utils.IsTablet(),
                IsSmall = true
            });
        }

        /// <summary>
        /// Looks the item up in `words` by STUDY_ID and resets scores on that instance. Nothing
        /// happens when `words` is null or holds no match.
        /// </summary>
        public void ResetScores(DrawingStudy drawingStudy)
        {
            var word = this.words?.FirstOrDefault(x => x.STUDY_ID == drawingStudy.STUDY_ID);

            if (word != null)
            {
                App.ADO.ResetScores(word);
            }
        }

        /// <summary>
        /// Copies the favorite flag onto any matching entries in both views. Matching is by WORD
        /// rather than STUDY_ID, and only the first match in each view is updated.
        /// </summary>
        public void UpdateFavorites(DrawingStudy drawingStudy)
        {
            var word = wordsView?.FirstOrDefault(x => x.WORD == drawingStudy.WORD);

            if (word != null)
            {
                word.FAVORITE = drawingStudy.FAVORITE;
            }

            var character = charactersView?.FirstOrDefault(x => x.WORD == drawingStudy.WORD);

            if (character != null)
            {
                character.FAVORITE = drawingStudy.FAVORITE;
            }
        }
    }
}
