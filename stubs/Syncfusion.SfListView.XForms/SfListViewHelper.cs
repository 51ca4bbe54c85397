// Stand-in for Syncfusion's SfListViewHelper (Syncfusion.SfListView.XForms), which no registry
// here serves: reaches the list's inner scroll view and visual container.
using Syncfusion.ListView.XForms;

namespace Syncfusion.ListView.XForms.Control.Helpers
{
    public static class SfListViewHelper
    {
        public static ExtendedScrollView GetScrollView(this SfListView listView)
        {
            return listView.ScrollView;
        }

        public static VisualContainer GetVisualContainer(this SfListView listView)
        {
            return listView.VisualContainer;
        }
    }
}
