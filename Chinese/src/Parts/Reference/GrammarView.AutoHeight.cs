/*
 * Sizes a grammar table so it shows all its rows without inner scrolling, and filters it by search
 * text. The constructor, InitializeStyle and the search handler each set
 * GridGrammar.HeightRequest, so whichever ran last decides the height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Chinese.Parts.Reference.Classes;

namespace Chinese.Parts.Reference
{
    public partial class GrammarView : CustomContentView
    {
        #region -     ----- CONSTRUCTORS -----     

        public GrammarView()
        {
            InitializeComponent();
            InitializeRow();

            // The measured size of the first visible line is used because real row height is known
            // only after layout. With no lines yet, the handler waits for the next change.
            dataGrid.PropertyChanged += (sender, e) => {
                if (e.PropertyName == "VisibleLines")
                {
                    if (dataGrid.VisibleLines.Count == 0) return;
                    double rowHeight = dataGrid.VisibleLines[0].Size;
                    // This uses Count + 2 rows, or 35 rows when there is no source. For example,
                    // 40 rows at 30 gives 7 + 30 * 42 = 1267.
                    double TakeCount = dataGrid.ItemsSource == null ? 35 : ((System.Collections.ICollection)dataGrid.ItemsSource).Count + 2;
                    var height = 7 + rowHeight * TakeCount; // 7 = Header Height + Grid Top Padding!!
                    GridGrammar.HeightRequest = height;
                    GridGrammar.VerticalOptions = LayoutOptions.FillAndExpand;
                }
            };
        }

        #endregion
        #region -     ----- Cell templates -----

        #endregion
        #region -     ----- public методы -----
        #endregion
        #region -     ----- virtual методы -----

        protected override void InitializeStyle()
        {
            base.InitializeStyle();

            searchBar.TextColor = App.SplitViewWindow.DarkMode ? AppTheme.TextColor : Color.FromHex("#607D8B"); 
            searchBar.WidthRequest = App.MainWindow.Width - 50; // 25 padding LR

            // A RowHeight of 0 is treated as unset and replaced by 35. This early estimate uses
            // Count + 1 and 6, not the constructor's + 2 and 7.
            double rowHeight = dataGrid.RowHeight == 0 ? 35 : dataGrid.RowHeight;
            double TakeCount = dataGrid.ItemsSource == null ? 35 : ((System.Collections.ICollection)dataGrid.ItemsSource).Count + 1;
            var height = 6 + (rowHeight * TakeCount); // 6 = Header Height + Grid Top Padding!!
            GridGrammar.HeightRequest = height;
            GridGrammar.VerticalOptions = LayoutOptions.FillAndExpand;

            if (Device.RuntimePlatform == Device.iOS)
            {
                GridMain.Margin = new Thickness(0, 0, 0, 50);
            }
        }

        #endregion
        #region -     ----- Обработчики событий -----

        private void OnSearchBarTextChanged(object sender, TextChangedEventArgs e)
        {
            // The term is normalised the same way as each cell, so matching ignores case,
            // surrounding spaces and accents. A blank term sets Filter to null, which clears the
            // filter.
            string strSearch = (e.NewTextValue ?? string.Empty).Trim().ToLower().RemoveAccents();
            dataGrid.Filter = string.IsNullOrWhiteSpace(strSearch) ? null : (Predicate<object>)(w =>
            {
                // A row matches if any of its six columns contains the term, and null columns are
                // skipped. Items that are not TableRow never match.
                if (w is TableRow row)
                {
                    if (row.Column1?.Trim().ToLower().RemoveAccents().Contains(strSearch) == true) return true;
                    if (row.Column2?.Trim().ToLower().RemoveAccents().Contains(strSearch) == true) return true;
                    if (row.Column3?.Trim().ToLower().RemoveAccents().Contains(strSearch) == true) return true;
                    if (row.Column4?.Trim().ToLower().RemoveAccents().Contains(strSearch) == true) return true;
                    if (row.Column5?.Trim().ToLower().RemoveAccents().Contains(strSearch) == true) return true;
                    if (row.Column6?.Trim().ToLower().RemoveAccents().Contains(strSearch) == true) return true;
                }
                return false;
            });

            if (dataGrid.VisibleLines.Count == 0) return;
            double rowHeight = dataGrid.VisibleLines[0].Size;
            // View.Records holds only the filtered rows, so the table shrinks to the matches. For
            // example, 3 matches at 30 gives 6 + 30 * 5 = 156.
            double TakeCount = dataGrid.View.Records.Count + 2;

            var height = 6 + (rowHeight * TakeCount); // 6 = Header Height + Grid Top Padding!!
            GridGrammar.HeightRequest = height;
        }

        #endregion
    }
}
