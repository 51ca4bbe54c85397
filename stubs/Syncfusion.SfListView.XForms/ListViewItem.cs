// Stand-in for Syncfusion's list items and item generator (Syncfusion.SfListView.XForms), which
// no registry here serves: the generator makes one ListViewItem per line of the list, and the list
// puts the template's view in it.
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    /// <summary>The view of one line of an SfListView; Content is the view built from the template.</summary>
    public class ListViewItem : ContentView
    {
        public ListViewItem()
        {
        }

        public ItemType ItemType { get; internal set; }

        /// <summary>Called when the item comes into the list's viewport.</summary>
        protected virtual void OnItemAppearing()
        {
        }

        internal void Appear()
        {
            OnItemAppearing();
        }
    }

    public class HeaderItem : ListViewItem
    {
        public HeaderItem()
        {
        }
    }

    public class GroupHeaderItem : ListViewItem
    {
        public GroupHeaderItem()
        {
        }
    }

    /// <summary>Makes the ListViewItem of each line; derive from it to use other item classes.</summary>
    public class ItemGenerator
    {
        public ItemGenerator(SfListView listView)
        {
        }

        protected virtual ListViewItem OnCreateListViewItem(int itemIndex, ItemType type, object data = null)
        {
            switch (type)
            {
                case ItemType.Header:
                    return new HeaderItem();
                case ItemType.GroupHeader:
                    return new GroupHeaderItem();
                default:
                    return new ListViewItem();
            }
        }

        internal ListViewItem CreateListViewItem(int itemIndex, ItemType type, object data)
        {
            var item = OnCreateListViewItem(itemIndex, type, data) ?? new ListViewItem();
            item.ItemType = type;
            return item;
        }
    }
}
