using System;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class DrawCharacterView : CustomContentView
    {
        internal static void OnStoreEvent()
        {
            App.IsSleeping = false;
            return;
        }

        private async void EndSession()
        {
            // A session ends once: a second call (the page disappearing under the summary that
            // Close already ended the session with) finds it ended. Cleared before disposing the
            // timers.
            if (!timerOn)
                return;

            timerOn = false;
            timer?.DisposeAsync();
            timerShowStroke?.DisposeAsync();

            // A session with no right or wrong answers, or one shown from word details, saves
            // nothing and leaves the lists as they are.
            if (wordDetailsView != null
                || (totalPinyinRight <= 0 && totalPinyinWrong <= 0 && totalWritingRight <= 0 && totalWritingWrong <= 0))
                return;

            await SaveElapsedTime();
            await SaveSession();
            await SaveHistory();

            // The counts are saved once: a later call, after the page appeared again, finds nothing
            // left to save.
            totalWritingRight = totalWritingWrong = totalPinyinRight = totalPinyinWrong = 0;

            await HomePage.DrawView.UpdateAll(false);

            // Phones and narrow split views refresh counts of a local list in place; wide tablet
            // layouts reload the whole list instead.
            if (Device.Idiom != TargetIdiom.Tablet || (App.IsSplitView && !App.IsWideSplitView))
            {
                if (StudyListView.CurrentStudyListView?.DrawingList?.IsLocalList == true)
                    StudyListView.CurrentStudyListView?.UpdateCounts();
            }
            else
            {
                await HomePage.DrawView.ShowList(null, null);
            }
        }
    }
}
