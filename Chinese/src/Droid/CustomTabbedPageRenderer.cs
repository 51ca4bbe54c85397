/*
 * Colours the Android tab bar and draws a thin separator strip along the top of its bottom
 * navigation view. SetColors applies the tint and theme colours to the TabbedPage. It runs on
 * every element change, and through the SetBarTintColor callback whenever a CustomTabbedPage asks
 * for it. OnLayout rebuilds the strip on every layout pass, using the bottom navigation view
 * captured in OnElementChanged.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppCompat;
using Android.Graphics.Drawables;
using Android.Graphics;
using Xamarin.Forms.Platform.Android;

namespace Chinese.Droid
{
	public class CustomTabbedPageRenderer : TabbedPageRenderer
	{
        Google.Android.Material.BottomNavigation.BottomNavigationView _bottomNavigationView;

        public CustomTabbedPageRenderer(Context context) : base(context) { }

		protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<TabbedPage> e)
		{
			base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                // This relies on the renderer's first child being a RelativeLayout whose child at
                // index 1 is the BottomNavigationView. OnLayout uses the captured view.
                _bottomNavigationView = (((GetChildAt(0) as Android.Widget.RelativeLayout).GetChildAt(1) as Google.Android.Material.BottomNavigation.BottomNavigationView));
            }
            if(Element is CustomTabbedPage customTabbedPage)
            {
                // Lets code holding the page re-run SetColors later, so the tabs pick up whatever
                // Utils and App.IsDarkTheme hold at that moment.
                customTabbedPage.SetBarTintColor = () =>
                {
                    SetColors();
                };
            }
			SetColors();
		}
        private void SetColors()
        {
            if (Element != null)
            {
                Element.BarBackgroundColor = Utils.BackgroundTintColor;
                Element.BackgroundColor = Utils.BackgroundTintColor;
                Element.SelectedTabColor = Utils.TintColor;
                // Unselected tabs follow the same theme rule as the navigation bar text colour.
                Element.UnselectedTabColor = App.IsDarkTheme ? (Color)Xamarin.Forms.Application.Current.Resources["defaultTextColor"] : Color.FromHex("#666666");
            }
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			base.OnLayout(changed, l, t, r, b);
			var view = new ShapeDrawable();
			view.Alpha = 255;
			var gradientDrawable = view;
			gradientDrawable.Paint.Color = ((Color)Xamarin.Forms.Application.Current.Resources["separatorColor"]).ToAndroid();
            gradientDrawable.Paint.SetStyle(Paint.Style.Fill);
            var layerDrawable = new LayerDrawable(new Drawable[] { gradientDrawable });
            // A bottom inset of Height - 5 leaves the filled rectangle covering only the top 5
            // pixels. For example, a 150 px tall view gets a 145 px inset, so a 5 px
            // separatorColor line is drawn and the rest of the background is left empty.
            layerDrawable.SetLayerInset(0,0,0,0, _bottomNavigationView.Height - 5);
            _bottomNavigationView.SetBackground(layerDrawable);
		}
	}
}
