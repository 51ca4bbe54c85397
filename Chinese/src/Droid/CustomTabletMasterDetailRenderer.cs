/*
 * Android master-detail renderer that limits the drawer to half the page width when HomePage is
 * wider than it is tall. AddView makes the child's layout width smaller. OnLayout briefly makes
 * the reported screen width smaller while the base layout runs, then puts the old value back.
 */
namespace Chinese.Droid
{
    using Android.Content;
    using Android.Views;
    using AndroidX.DrawerLayout.Widget;
    using Xamarin.Forms.Platform.Android.AppCompat;

    public class CustomTabletMasterDetailRenderer : MasterDetailPageRenderer
    {
        public CustomTabletMasterDetailRenderer(Context context) : base(context)
        { }

        public override void AddView(View child)
        {
            // The cast assumes the child already has DrawerLayout parameters and throws if it does
            // not.
            DrawerLayout.LayoutParams lps = (DrawerLayout.LayoutParams)child.LayoutParameters;
         double height = HomePage.Instance.Height;
            double width = HomePage.Instance.Width ;
            if (width > height)
            {
            
                // The double is cast to int before dividing. For example, a 1024 by 768 page gives
                // 512.
                lps.Width = (int)width / 2;
            }

            base.AddView(child, lps);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            double height = HomePage.Instance.Height;
            double width = HomePage.Instance.Width;
            // The real pixel width is saved so it can be put back after the base layout pass reads
            // the smaller value.
            int old = Resources.DisplayMetrics.WidthPixels;
            if (width > height)
            {
                Resources.DisplayMetrics.WidthPixels = (int)width / 2;
            }
            base.OnLayout(changed, l, t, r, b);
            if (width > height)
            {
                // The saved width is put back so later reads of DisplayMetrics see the true screen
                // width.
                Resources.DisplayMetrics.WidthPixels = old;
            }
        }
    }
}
