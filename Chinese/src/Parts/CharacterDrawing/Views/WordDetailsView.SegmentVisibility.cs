/*
 * Switches the word details page between its three segments: details, examples and writing. Every
 * call first hides all three panels and then shows the one that matches SelectedSegment. List
 * entries are loaded the first time the examples segment opens. Free-subscription users who pick
 * writing are sent back to details.
 */
using System;
using Xamarin.Forms;
using Syncfusion.ListView.XForms.Control.Helpers;
using Newtonsoft.Json;
using Chinese.Parts.Classes;
using SkiaSharp;
using SQLite;
using Chinese.Classes;

namespace Chinese.Parts.CharacterDrawing.Views
{
    public partial class WordDetailsView : MainContentPage
    {
        #region methods

        async void SetGridVisibility()
        {
            ScrollViewDetails.IsVisible = false;
            GridExamples.IsVisible = false;
            GridWriting.IsVisible = false;

            // Disposing the writing timer on every switch stops it while the writing grid is
            // hidden; the null check covers a timer that was never created.
            timerWriting?.Dispose();

            if (SelectedSegment == 0)
            {
                ScrollViewDetails.IsVisible = true;
            }
            else if (SelectedSegment == 1)
            {
                MainSeparator.IsVisible = Device.RuntimePlatform != "iOS";
                GridExamples.IsVisible = true;
                if (!loadedListEntries)
                {
                    // The flag is set before the await, so a second call made while loading is
                    // still running does not add the entries again.
                    loadedListEntries = true;
                    await AddInListEntries(false, false, null);
                }
                FilterAllLists();
                LabelListEntriesCount.Text = viewListEntries?.Count.ToString() ?? "";
                if (Device.RuntimePlatform == "Android")
                {
                    FrameListEntriesCount.IsVisible = true;
                }

                // HandleScroll is given the scroll position of whichever tab is showing.
                if (TabViewExamples.SelectedIndex == 0)
                {
                    HandleScroll(listViewListEntries.GetScrollView().ScrollY);
                }
                else
                {
                    HandleScroll(listViewExamples.GetScrollView().ScrollY);

                }
            }
            else if (SelectedSegment == 2)
            {
                if (App.Settings.Subscription != Subscriptions.Free)
                {
                    strokePinyinPlayed = false;
                    MainSeparator.IsVisible = Device.RuntimePlatform != "iOS";
                    GridWriting.IsVisible = true;
                    SetWriting();
                }
                else
                {

                    // The segment and the details tab are both reset to 0, so the two selections
                    // stay in step.
                    App.SubscriptionManager.ShowMessage(true);
                    SetSelectedSegment(0);
                    TabViewDetails.SelectedIndex = 0;
                }

            }

        }

        #endregion
    }
}
