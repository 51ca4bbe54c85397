/*
 * Android renderer for DoneSearchBar that restyles the native search view once, for the first
 * DoneSearchBar it receives. It clears the bar tint and the search plate background. It then tints
 * the search and close icons with the app's lightTextColor resource. Any exception thrown during
 * this styling is swallowed, so a missing view or resource leaves the default look.
 */
using Android.Content;
using Xamarin.Forms.Platform.Android;

using Xamarin.Forms;

using Chinese;
using Color = Android.Graphics.Color;
using ColorExtensions = Xamarin.Forms.Platform.Android.ColorExtensions;
using ImageView = Android.Widget.ImageView;
using View = Android.Views.View;
using Android.Util;
using Android.Content.PM;
using Android.Widget;
using Android.Graphics.Drawables;

[assembly: ExportRenderer(typeof(DoneSearchBar), typeof(DoneSearchBarRenderer))]
namespace Chinese.Droid
{
    public class DoneSearchBarRenderer : SearchBarRenderer
    {
        DoneSearchBar searchBar;
        public DoneSearchBarRenderer(Context context) : base(context) { }


        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);
            try
            {
                // searchBar is set only on the first pass, so later element changes on this
                // renderer skip the restyling.
                if (Element != null && searchBar == null)
                {
                    searchBar = Element as DoneSearchBar;
                    if (searchBar == null)
                        return;

                    searchBar.BarTint = Xamarin.Forms.Color.Transparent;

                    // If Resources is null, the id becomes -1 and the plate is skipped. An id that
                    // is not found comes back as 0, and the null-conditional call handles the
                    // missing view.
                    var resourceId = Resources?.GetIdentifier("android:id/search_plate", null, null) ?? -1;
                    if (resourceId != -1)
                    {
                        Control.FindViewById(resourceId)?.SetBackgroundColor(Color.Transparent);
                    }

                    int icon = Control.Resources.GetIdentifier("android:id/search_mag_icon", null, null);
                    var imgIcon = Control.FindViewById(icon) as ImageView;
                    // The cast assumes lightTextColor is a Forms Color. A missing key or a
                    // different type throws, and the empty catch below absorbs it.
                    imgIcon?.SetColorFilter(((Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["lightTextColor"]).ToAndroid());

                    int closeButtonId = Control.Resources.GetIdentifier("android:id/search_close_btn", null, null);
                    var imgClose = Control.FindViewById(closeButtonId) as ImageView;
                    imgClose?.SetColorFilter(((Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["lightTextColor"]).ToAndroid());

                 

                }
            }
            catch
            {

            }
        }
    }
}
