/*
 * Swaps in this subclass as the Android renderer for every TabbedPage through ExportRenderer, and
 * marks it with Preserve; the class adds only a constructor to the Xamarin.Forms renderer.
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
using Color = Xamarin.Forms.Color;
using P42.Utils;

[assembly: ExportRenderer (typeof (TabbedPage), typeof (Chinese.Droid.TabbedPageRenderer))]
[assembly: Preserve (typeof (Chinese.Droid.TabbedPageRenderer))]
namespace Chinese.Droid
{
	public partial class TabbedPageRenderer : Xamarin.Forms.Platform.Android.TabbedPageRenderer
	{
		/// <summary>
		/// Forwards the context to the Xamarin.Forms base renderer, which is named in full because
		/// this class shares its name.
		/// </summary>
		public TabbedPageRenderer (Context context) : base (context) { }
	}
}
