/*
 * Record row that starts invisible and fades to full opacity over 400 ms when it appears.
 */
using Syncfusion.ListView.XForms;
using Xamarin.Forms;

namespace Chinese
{
	public class ListViewItemExt : ListViewItem
	{
		public ListViewItemExt() : base()
		{
			this.Opacity = 0;
		}

		protected override void OnItemAppearing()
		{
			this.FadeTo(1, 400, Easing.SinInOut);
			base.OnItemAppearing();
		}
	}
}
