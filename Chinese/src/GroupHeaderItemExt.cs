/*
 * Makes each group header in the list view react to scrolling. On every scroll event, and each
 * time the header appears, CheckScroll finds the header's label and separator inside its content.
 * It then compares the label text with the group of the first visible row and turns clipping off
 * and the separator on only for the header of the group at the top once the view is scrolled. The
 * constructor reaches into the list view's scroll container and scroll view, so it must run on a
 * list view that already has them.
 */
using Syncfusion.GridCommon.ScrollAxis;
using Syncfusion.ListView.XForms;
using Syncfusion.ListView.XForms.Control.Helpers;
using Xamarin.Forms;

namespace Chinese
{
    public class GroupHeaderItemExt : GroupHeaderItem
    {
        private readonly SfListView listView;
        private readonly ScrollAxisBase scrollRows;
        private readonly ExtendedScrollView scrollView;
        private SmallCapsLabel headerLabel;
        private SeparatorView separatorView;

        public GroupHeaderItemExt(SfListView customListView)
        {
            this.listView = customListView;
            this.scrollRows = SfListViewHelper.GetVisualContainer(listView).ScrollRows;
            scrollView = SfListViewHelper.GetScrollView(listView);
            // The handler is attached for the life of the scroll view and is never removed.
            scrollView.Scrolled += (s, e) =>
            {
                CheckScroll();
            };
            BackgroundColor = Color.Transparent;
        }

        protected override void OnItemAppearing()
        {
            base.OnItemAppearing();
            CheckScroll();
        }

        /// <summary>
        /// Each call first resets the default state, with clipping on and the separator hidden, and
        /// only a matching header undoes it. Any exception leaves the header in whatever state it
        /// had reached.
        /// </summary>
        private void CheckScroll()
        {
            try
            {

                IsClippedToBounds = true;
                if (headerLabel == null)
                {
                    // The label and separator are found by fixed child positions in the header
                    // template, and the results are cached. A template with a different layout
                    // leaves them null, and the scroll styling is then skipped.
                    headerLabel = ((((Content as Grid)?.Children[1] as Grid)?.Children[0] as Grid)?.Children[0] as SmallCapsLabel);
                }

                if (separatorView == null)
                    separatorView = (Content as Grid)?.Children[2] as SeparatorView;

                if (separatorView != null)
                    separatorView.IsVisible = false;

                // The first visible line index is used directly as an index into DataSource.Items,
                // so it only matches when display lines and items line up. An index that is out of
                // range throws, and the exception is swallowed.
                var indexStart = scrollRows.ScrollLineIndex;
                var item = listView.DataSource.Items[indexStart] as MenuItem;
                MenuItem previousItem = null;
                if (indexStart > 0)
                {
                    previousItem = listView.DataSource.Items[indexStart-1] as MenuItem;
                }

                if (headerLabel != null && item != null)
                {
                    // Checking the row before the top one as well keeps the header styled while
                    // the boundary between two groups scrolls past.
                    if( headerLabel.Text == item.GroupNameClean || headerLabel.Text == previousItem?.GroupNameClean )
                    {
                        // When ScrollY is 0 the header keeps its default clipped state with the
                        // separator hidden.
                        if (scrollView.ScrollY > 0)
                        {
                            IsClippedToBounds = false;
                            if (separatorView != null)
                                separatorView.IsVisible = true;
                        }
                    }

                }
            
            }
            catch
            {
            }
        }
    }
}
