// Stand-in for the layout managers of Syncfusion's SfListView (Syncfusion.SfListView.XForms),
// which no registry here serves: a list shows its records one per line, or SpanCount per line.
namespace Syncfusion.ListView.XForms
{
    public abstract class LayoutBase
    {
        /// <summary>Records side by side on one line.</summary>
        internal abstract int Columns { get; }
    }

    public class LinearLayout : LayoutBase
    {
        internal override int Columns => 1;
    }

    public class GridLayout : LayoutBase
    {
        public int SpanCount { get; set; } = 2;

        internal override int Columns => SpanCount < 1 ? 1 : SpanCount;
    }
}
