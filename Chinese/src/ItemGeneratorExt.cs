/*
 * On iOS, replaces the list view's row factory so group headers, records and the header get custom
 * item types; other platforms use the base items.
 */
using Syncfusion.ListView.XForms;
using Xamarin.Forms;

namespace Chinese
{
	public class ItemGeneratorExt : ItemGenerator
	{
		public readonly SfListView listView;

		public bool Items { get; set; } = true;

		public ItemGeneratorExt(SfListView listView) : base(listView)
		{
			this.listView = listView;
		}

		protected override ListViewItem OnCreateListViewItem(int itemIndex, ItemType type, object data = null)
		{
			if (Device.RuntimePlatform == "iOS")
			{
				if (type == Syncfusion.ListView.XForms.ItemType.GroupHeader)
					return new GroupHeaderItemExt(listView);

				// With Items set to false, records and the header fall back to base items, while
				// group headers are still replaced.
				if (type == Syncfusion.ListView.XForms.ItemType.Record && Items)
					return new ListViewItemExt();

				if (type == Syncfusion.ListView.XForms.ItemType.Header && Items)
					return new HeaderItemExt();
			}

			return base.OnCreateListViewItem(itemIndex, type, data);
		}
	}
}
