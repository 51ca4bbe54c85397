/*
 * Supplies colors and border settings to a Syncfusion SfDataGrid by overriding its style hooks.
 * Header, record and alternating-row colors are looked up by key in the app resource dictionary on
 * each call, so they follow whichever theme resources are loaded at that moment. Selection,
 * caption-summary and load-more colors are fixed RGB values.
 */
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;

namespace Chinese {
    public class DataGridStyle : Syncfusion.SfDataGrid.XForms.DataGridStyle {
        public override Color GetHeaderBackgroundColor() {
            // The key must exist in Application.Current.Resources whenever the grid asks for it.
            // defaultTextColor supplies both the header text and the record text.
            return (Color)Application.Current.Resources["backgroundColor"];
        }
        public override Color GetHeaderForegroundColor() {
            return (Color)Application.Current.Resources["defaultTextColor"];
        }

        public override Color GetRecordBackgroundColor() {
            return (Color)Application.Current.Resources["listViewItemBackgroundColor"];
        }
        public override Color GetRecordForegroundColor() {
            return (Color)Application.Current.Resources["defaultTextColor"];
        }

        public override Color GetSelectionBackgroundColor() {
            return Color.FromRgb(42, 159, 214);
        }

        public override Color GetSelectionForegroundColor() {
            return Color.FromRgb(255, 255, 255);
        }

        public override Color GetCaptionSummaryRowBackgroundColor() {
            return Color.FromRgb(2, 2, 2);
        }

        /// <summary>
        /// Borders are switched off here, transparent and zero-width, for cells, headers and the
        /// current cell. This is set separately from the grid-lines setting at the end of the
        /// class.
        /// </summary>
        public override Color GetBorderColor() {
            return Color.Transparent;
        }

        public override float GetBorderWidth() {
            return 0;
        }

        public override Color GetLoadMoreViewBackgroundColor() {
            return Color.FromRgb(242, 242, 242);
        }

        public override Color GetLoadMoreViewForegroundColor() {
            return Color.FromRgb(34, 31, 31);
        }

        public override Color GetAlternatingRowBackgroundColor() {
            return (Color)Application.Current.Resources["groupTitleBackgroundColor"];
        }

        public override Color GetHeaderBorderColor() {
            return Color.Transparent;
        }

        public override float GetHeaderBorderWidth() {
            return 0;
        }

        public override double GetCurrentCellBorderWidth() {
            return 0;
        }

        public override GridLinesVisibility GetGridLinesVisibility() {
            return GridLinesVisibility.Both;
        }
    }
}
