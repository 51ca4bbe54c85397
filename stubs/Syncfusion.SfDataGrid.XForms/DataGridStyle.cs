// Stand-in for Syncfusion's DataGridStyle (Syncfusion.SfDataGrid.XForms), which no registry here
// serves: the colours and borders a grid asks for when it builds its cells; an app derives from it
// and overrides what it wants to change.
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    public enum GridLinesVisibility
    {
        None,
        Horizontal,
        Vertical,
        Both
    }

    /// <summary>
    /// The stub grid uses only the header and record colours; Syncfusion's grid also draws borders,
    /// grid lines and selection from here.
    /// </summary>
    public class DataGridStyle
    {
        public virtual Color GetHeaderBackgroundColor()
        {
            return Color.FromRgb(248, 248, 248);
        }

        public virtual Color GetHeaderForegroundColor()
        {
            return Color.Black;
        }

        public virtual Color GetRecordBackgroundColor()
        {
            return Color.White;
        }

        public virtual Color GetRecordForegroundColor()
        {
            return Color.Black;
        }

        public virtual Color GetSelectionBackgroundColor()
        {
            return Color.FromRgb(227, 227, 227);
        }

        public virtual Color GetSelectionForegroundColor()
        {
            return Color.Black;
        }

        public virtual Color GetCaptionSummaryRowBackgroundColor()
        {
            return Color.FromRgb(240, 240, 240);
        }

        public virtual Color GetBorderColor()
        {
            return Color.FromRgb(225, 225, 225);
        }

        public virtual float GetBorderWidth()
        {
            return 1;
        }

        public virtual Color GetLoadMoreViewBackgroundColor()
        {
            return Color.FromRgb(242, 242, 242);
        }

        public virtual Color GetLoadMoreViewForegroundColor()
        {
            return Color.FromRgb(34, 31, 31);
        }

        public virtual Color GetAlternatingRowBackgroundColor()
        {
            return Color.White;
        }

        public virtual Color GetHeaderBorderColor()
        {
            return Color.FromRgb(225, 225, 225);
        }

        public virtual float GetHeaderBorderWidth()
        {
            return 1;
        }

        public virtual double GetCurrentCellBorderWidth()
        {
            return 1;
        }

        public virtual GridLinesVisibility GetGridLinesVisibility()
        {
            return GridLinesVisibility.Horizontal;
        }
    }
}
