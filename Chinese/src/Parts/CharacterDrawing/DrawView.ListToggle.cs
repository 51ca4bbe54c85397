/*
 * Handles a drawing list being switched on or off for study. It records the new flag and persists
 * it, to the settings for the favorites list and to the database for other lists. It then
 * recomputes whether the header button is enabled and refreshes the views. On phones the
 * dictionary search is refreshed; on tablets the selected list's display is refreshed. While this
 * runs the list view may be disabled and dimmed, and the finally block restores it even if a step
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Chinese.HomePage;
using SkiaSharp;
using Chinese.Parts.Classes;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class DrawView : CustomContentView
    {

                //Called when a list entry is toggled
                private async void ToggleDrawingListActive(DrawingList x, bool toggled)
                {

                    // Returning early when the flag already matches skips a redundant save and
                    // refresh.
                    if (x.STUDY == toggled) return;

                    x.STUDY = toggled;

                    // handleDrawingListToggled decides whether the list view is locked; the
                    // matching check in finally unlocks it.
                    if (handleDrawingListToggled)
                    {
                        // the UI is blocked
                        listViewLists.IsEnabled = false;
                        listViewLists.Opacity = 0.8;
                    }


                    try
                    {
                        if (x.ListType == DrawingListType.Favorites)
                        {
                            //That's the favorite list 
                            App.Settings.StudyFavoriteList = toggled;

                            await App.Settings.Save();
                        }
                        else
                            App.ADO.UpdateDrawingLists(x);

                        // The header button stays enabled only while at least one List or
                        // Favorites entry is marked for study; other list types don't count.
                        if (!lists.Exists(y => (y.ListType == DrawingListType.List || y.ListType == DrawingListType.Favorites) && y.STUDY == true))
                        {
                            listsHeaderData.ButtonEnabled = false;
                        }
                        else
                        {
                            listsHeaderData.ButtonEnabled = true;

                        }
                        await UpdateAll(false);

                        if (!Utils.IsTablet()) //Update the dictionary search
                        {
                            await DictionaryView.UpdateSearch();
                        }
                        else  //Update the study list
                        {
                            DrawingList sls = listViewLists.SelectedItem as DrawingList;

                            // Returning here still runs the finally block, so the controls are
                            // re-enabled.
                            if (sls == null) return;

                            // A selected entry that is not a regular list is redrawn through
                            // ShowList; a regular list is only toggled when it is the one just
                            // changed.
                            if (sls.ListType != DrawingListType.List)
                                await ShowList(sls);
                            else if ((listViewLists.SelectedItem as DrawingList)?.LIST_ID == x.LIST_ID)
                            {
                                // If no study list view is current, a completed task is awaited,
                                // so nothing happens.
                                await (StudyListView.CurrentStudyListView?.ToggleList(toggled, false) ?? Task.CompletedTask);
                            }
                        }
                        
                    }
                    finally
                    {
                        if (handleDrawingListToggled)
                        {
                            // re-enable the controls
                            listViewLists.IsEnabled = true;
                            listViewLists.Opacity = 1;
                        }

                    }

                }

    }
}
