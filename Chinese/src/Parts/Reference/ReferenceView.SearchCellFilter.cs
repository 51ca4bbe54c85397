/*
 * Filters the reference list as the search text changes: blank text clears the filter, otherwise
 * items match on title, group name or search field, and after a short wait the header switches to
 * the empty template when nothing is displayed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Chinese.Proxy;

namespace Chinese.Parts.Reference
{
    public partial class ReferenceView : CustomContentView
    {
        #region Events Handler

        private async void cellSearch_TextChanging(object sender, string e)
        {
            if (string.IsNullOrWhiteSpace(cellSearch.Entry.Text))
            {
                listViewReference.DataSource.Filter = null;
            }
            else
            {
                // The query and every compared field get the same trim, lowercase and
                // Utils.RemoveAccents steps, so " Ni " matches a title "ni hao".
                var strSearch = Utils.RemoveAccents(cellSearch.Entry.Text.Trim().ToLower());

                // Only MenuItem objects can pass; null fields are skipped, and one matching field
                // suffices.
                bool att(object w) => w is MenuItem m
                && ((m.Title != null && Utils.RemoveAccents(m.Title.Trim().ToLower()).Contains(strSearch))
                || (m.GroupName != null && Utils.RemoveAccents(m.GroupName.Trim().ToLower()).Contains(strSearch))
                || (m.Reference?.Search != null && Utils.RemoveAccents(m.Reference.Search.Trim().ToLower()).Contains(strSearch)));

                listViewReference.DataSource.Filter = att;
            }
            // Applies the filter just set, or the cleared one, to the displayed items.
            listViewReference.DataSource.RefreshFilter();

            await Task.Delay(Constants.DelayFast);

            // A null DisplayItems counts as zero items and selects the empty header.
            if ((listViewReference.DataSource.DisplayItems?.Count ?? 0) == 0)
            {
                listViewReference.HeaderTemplate = _headerTemplateEmpty;
            }
            else
            {
                listViewReference.HeaderTemplate = _headerTemplate;
            }
        }

        #endregion Events Handler
        
    }
}
