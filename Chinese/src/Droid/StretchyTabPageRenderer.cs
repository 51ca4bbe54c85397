/*
 * Registers StretchyTabPageRenderer as the Android renderer for StretchyTabPage; the class adds
 * only a constructor to the stock tabbed-page renderer.
 */
using Android.Content;
using Android.Graphics;
using Google.Android.Material.AppBar;
using Google.Android.Material.Tabs;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Chinese;
using Chinese.Droid;
using View = Android.Views.View;
using Chinese.Renderers;

[assembly: ExportRenderer (typeof (StretchyTabPage), typeof (StretchyTabPageRenderer))]
namespace Chinese.Droid
{
	public partial class StretchyTabPageRenderer : TabbedPageRenderer
	{
		/// <summary>
		/// Forwards the Android context to the base renderer unchanged.
		/// </summary>
		public StretchyTabPageRenderer (Context context) : base (context) { }
	}
}
