/*
 * Picks the list template for each parameter menu item: information items first, then segment
 * items, and the plain menu template for everything else.
 */
using Xamarin.Forms;
using Chinese.Parts.Parameters.Views;

namespace Chinese
{
	public class ParameterViewTemplateSelector : DataTemplateSelector
	{
		public DataTemplate MenuItemTemplate { get; set; }
		public DataTemplate SegmentItemTemplate { get; set; }
		public DataTemplate InformationTemplate { get; set; }

		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			var menuItem = (MenuItem)item;
			// An item flagged both as information and as segment gets InformationTemplate, since
			// that check runs first.
			if (menuItem.IsInformationItem) return InformationTemplate;
			if (menuItem.IsSegmentItem) return SegmentItemTemplate;
			return MenuItemTemplate;
		}
	}
}
