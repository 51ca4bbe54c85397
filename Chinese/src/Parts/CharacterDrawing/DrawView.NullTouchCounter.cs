/*
 * Watches a touch counter on the drawing view; when it is set to 2, it captures the drawn points,
 * builds a character page scrolled to the saved offset, then stops input under a lock off the
 * calling thread.
 */
using Xamarin.Forms;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using SkiaSharp;

namespace Chinese.Parts.CharacterDrawing
{
    [XamlCompilation(XamlCompilationOptions.Skip)]

    public partial class DrawView : CustomContentView
    {
        int NullTouch
        {
            get { return nUllTouch; }
            set
            {
                // The branch runs on every assignment of 2, even when the counter already holds 2.
                if (value == 2)
                {
                    var parentValues = new object[]
                    {
                        ((TKCanvasView)drawViewInModal).GetPointsFromPath(),
                        1
                    };

                    DrawView root = this;

                    originalCharScrollView = new CharacterModalPage();
                    originalCharScrollView.charScroller.ScrollTo(0, lastY, false);
                    _ = Task.Run(() =>
                    {
                        Task.Yield();
                        lock (nullLock)
                        {
                            TouchesEnabled = false;
                            stopInputCurrIndex = root.currIndex;
                            stopInputtingForCurrHanzi = true;
                            root.showWritingChkBx(parentValues);
                        }
                    });
                }
                // The new count is stored after the background task is queued, so that task may
                // run before or after this store.
                nUllTouch = value;
            }
        }

    }
}
