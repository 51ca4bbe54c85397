/*
 * A PancakeView with zero margin and a zero-thickness border colored from the app's
 * groupOuterColor resource, plus a settable swipe direction.
 */
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using SwipeDirection = Syncfusion.ListView.XForms.SwipeDirection;

namespace Chinese
{
	public class CustomListViewItemFrame : PancakeView
	{
		public SwipeDirection Direction { get; set; }

		public CustomListViewItemFrame()
		{
			Margin = new Thickness(0);
			Border = new Border { Color = (Color)Application.Current.Resources["groupOuterColor"], Thickness = 0 };
		}
	}
}
