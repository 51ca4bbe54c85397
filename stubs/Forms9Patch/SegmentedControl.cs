// Stand-in for Forms9Patch's SegmentedControl (Forms9Patch), which no registry here serves. The app
// only derives from it (FlyoutSegmentedControl) and sets no segment, so it is a plain ContentView.
using Xamarin.Forms;

namespace Forms9Patch
{
    public class SegmentedControl : ContentView
    {
    }
}
