/*
 * Gives shared code access to Android window, display, package and theme services. Most methods
 * read Xamarin.Forms.Forms.Context and act only when it is an Activity, otherwise doing nothing or
 * returning 0. The theme and rating code use CrossCurrentActivity instead, and version and
 * settings lookups use the application context. Several members return fixed values or do nothing
 * on this platform.
 */
using System;
using System.Collections.Generic;
using SQLite;

using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Views.InputMethods;
using Chinese.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using Chinese.Droid.Classes;
using Android.Provider;
using Android.OS;
using Android.Net;
using Android.Content.PM;
using Xamarin.Essentials;
using System.Threading.Tasks;
using APlatform = Android.OS.Platform;
using Android.Text.Method;
using Android.Text;
using AlertDialog = Android.App.AlertDialog;
using Android.Content.Res;
using Plugin.CurrentActivity;
using Color = Xamarin.Forms.Color;
using Point = Android.Graphics.Point;
using Application = Android.App.Application;
using Uri = Android.Net.Uri;

namespace Chinese.Droid
{
    public class PlatformSpecific : IPlatformSpecific
    {
        /// <summary>
        /// Applies only when the Forms context is an Activity; otherwise the call does nothing.
        /// </summary>
        public void SetStatusBarColor(Color color)
        {
            var context = Xamarin.Forms.Forms.Context;
            if (context is Activity activity)
            {
                var _activity = context as Activity;
                _activity?.Window.SetStatusBarColor(color.ToAndroid());
            }
        }

        public void SetStatusBarVisibility(bool visible)
        {
            var context = Xamarin.Forms.Forms.Context;
            if (context is Activity activity)
            {
                var _activity = context as Activity;
                if (visible)
                    _activity?.Window.AddFlags(WindowManagerFlags.Fullscreen);
                else
                    _activity?.Window.ClearFlags(WindowManagerFlags.Fullscreen);
            }
        }

        /// <summary>
        /// Hides the soft keyboard for the focused view's window, then clears focus from the whole
        /// decor view so no view keeps focus.
        /// </summary>
        public void HideKeyBoard()
        {
            var context = Xamarin.Forms.Forms.Context;

            InputMethodManager imm = context.GetSystemService(Context.InputMethodService) as InputMethodManager;
            if (imm != null && context is Activity activity)
            {
                var _activity = context as Activity;

                // The token is null when nothing has focus, and it is passed on as is.
                var token = (context as Activity).CurrentFocus?.WindowToken;
                imm.HideSoftInputFromWindow(token, HideSoftInputFlags.None);

                _activity.Window.DecorView.ClearFocus();
            }
        }

        /// <summary>
        /// SetFlags with the same value and mask changes only KeepScreenOn and leaves the other
        /// window flags untouched.
        /// </summary>
        public void DisableSleep(bool disable)
        {
            var context = Xamarin.Forms.Forms.Context;
            if (context is Activity activity)
            {
                var _activity = context as Activity;
                if (disable)
                    _activity?.Window.SetFlags(WindowManagerFlags.KeepScreenOn, WindowManagerFlags.KeepScreenOn);
                else
                    _activity?.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
            }
        }

        /// <summary>
        /// Converts a size in density-independent units to whole pixels by multiplying by the
        /// display density and truncating; for example, 10 at density 2.75 gives 27. Without an
        /// Activity the size is returned unchanged.
        /// </summary>
        public double RequestToPixels(int size)
        {
            var context = Xamarin.Forms.Forms.Context;
            if (context is Activity activity)
            {
                float density = float.MinValue;
                density = context.Resources.DisplayMetrics.Density;

                if (density == float.MinValue)
                {
                    if (context.Resources.Handle == IntPtr.Zero 
                        || context.Resources.DisplayMetrics.Handle == IntPtr.Zero)
                        density = 1;
                    else
                        density = context.Resources.DisplayMetrics.Density;
                }

                return (int)(size * density);
            }
            else
            {
                return (int)size;
            }
        }

        /// <summary>
        /// Width in pixels of the default display as reported by GetSize, or 0 without an Activity;
        /// ScreenHeight works the same way for Y.
        /// </summary>
        public double ScreenWidth()
        {
            var context = Xamarin.Forms.Forms.Context;
            if (context is Activity activity)
            {
                var _activity = context as Activity;
                var point = new Point();
                _activity.WindowManager.DefaultDisplay.GetSize(point);
                return point.X;
            }
            return 0;
        }

        public double ScreenHeight()
        {
            var context = Xamarin.Forms.Forms.Context;
            if (context is Activity activity)
            {
                var _activity = context as Activity;
                var point = new Point();
                _activity.WindowManager.DefaultDisplay.GetSize(point);
                return point.Y;
            }
            return 0;
        }

        /// <summary>
        /// The window size is reported as equal to the display size here.
        /// </summary>
        public double WindowWidth() => ScreenWidth();

        public double WindowHeight() => ScreenHeight();

        public double StatusBarHeight()
        {
            return 0;
        }

        public void RegisterNotification(string id, long time, string title, string body)
        {
        }

        public void UnregisterNotification()
        {

        }

        /// <summary>
        /// Reads the version name from this package's own PackageInfo.
        /// </summary>
        public string GetVersion()
        {
            var context = Application.Context;
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
        }

        public Task<Theme> GetOperatingSystemThemeAsync()
        {
            return Task.FromResult(GetTheme());
        }

        /// <summary>
        /// Reads the night-mode bits of the UI configuration: yes maps to Dark and no maps to
        /// Light. An undefined mode falls back to the stored IsDarkTheme setting, and devices older
        /// than Froyo always get Light.
        /// </summary>
        public Theme GetTheme()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.Froyo)
                return Theme.Light;

            // Masking with NightMask isolates the night-mode bits from the other UiMode fields,
            // such as the device type.
            var mode = (CrossCurrentActivity.Current.AppContext.Resources.Configuration.UiMode & UiMode.NightMask);
            switch (mode)
            {
                case UiMode.NightYes:
                    return Theme.Dark;
                case UiMode.NightNo:
                    return Theme.Light;
            }

            if (!App.Settings.IsDarkTheme)
                return Theme.Light;

            return Theme.Dark;
        }

        /// <summary>
        /// Opens the system details screen for this app through a package: URI built from its own
        /// package name.
        /// </summary>
        public void OpenAppSettings()
        {
            Forms.Context.StartActivity(
              new Intent(
                  Android.Provider.Settings.ActionApplicationDetailsSettings,
                  Uri.Parse("package:" + Application.Context.PackageName)));
        }

        /// <summary>
        /// The path must be a URI string; it is opened with ActionView, so whichever app handles
        /// that URI is launched.
        /// </summary>
        public void OpenApp(string path)
        {
            Forms.Context.StartActivity(
              new Intent(
                  Intent.ActionView,
                  Uri.Parse(path)));
        }

        /// <summary>
        /// Here the path is a package name; a NameNotFoundException means the package is not
        /// installed and yields false.
        /// </summary>
        public bool CheckAppExists(string path)
        {
            var pm = Application.Context.PackageManager;
            try
            {
                pm?.GetPackageInfo(path, PackageInfoFlags.Activities);
                return true;
            }
            catch (PackageManager.NameNotFoundException)
            {
            }
            return false;
        }

        public bool HasNotch()
        {
            return false;
        }

        public bool IsSimulator() => true;

        public string GetReceiptUrl()
        {
            return "";
        }

        public SortedDictionary<string, object> DecodeAppStoreToken(string token)
        {
            return new SortedDictionary<string, object>();
        }

        public void SaveFile(string file, string data)
        {
        }

        public string LoadFile(string data)
        {
            return "";
        }

        public void DeleteFile(string file)
        {
        }

        /// <summary>
        /// The cast assumes the application resources hold a Color under separatorColor.
        /// </summary>
        public Color GetSeparatorColor()
        {
            return (Color)Xamarin.Forms.Application.Current.Resources["separatorColor"];
        }

        /// <summary>
        /// From Lollipop on, uses LightStatusBar for dark status-bar icons in the light theme and
        /// plain visibility in the dark theme. It then tints the status bar with the background
        /// tint and sets the title colour from defaultTextColor.
        /// </summary>
        public void SetTheme()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                var window = CrossCurrentActivity.Current.Activity.Window;
                if (window != null)
                {
                    if (!App.Settings.IsDarkTheme)
                        window.DecorView.SystemUiVisibility = StatusBarVisibility.Visible | (StatusBarVisibility)SystemUiFlags.LightStatusBar;
                    else
                        window.DecorView.SystemUiVisibility = StatusBarVisibility.Visible;

                    window.SetStatusBarColor(Utils.BackgroundTintColor.ToAndroid());

                    window.SetTitleColor(((Color)Xamarin.Forms.Application.Current.Resources["defaultTextColor"]).ToAndroid());
                }
            }
        }

        /// <summary>
        /// Reads the system navigation_bar_height dimension in pixels and divides by density,
        /// truncating, to return density-independent units; for example, 126 px at density 3 gives
        /// 42.
        /// </summary>
        public double BottomNavifationBarHeight()
        {
            var resource = Android.App.Application.Context.Resources;
            var resourceId = resource.GetIdentifier("navigation_bar_height", "dimen", "android");
            int height = (int)(resource.GetDimensionPixelSize(resourceId) / resource.DisplayMetrics.Density);
            return height;
        }

        /// <summary>
        /// Opens the store listing through a market: URI built from the running package name. The
        /// fixed-id package lookup throws NameNotFoundException when that package is absent; this
        /// is only logged and nothing opens. When no activity handles market: URIs, the web store
        /// page for the fixed id opens in a new task instead.
        /// </summary>
        public void RateApp()
        {
            var activity = CrossCurrentActivity.Current.Activity;
            string id = "market://details?id=" + activity?.PackageName;
            try
            {
                activity.PackageManager.GetPackageInfo("com.zenrinia.chineseexpert", PackageInfoFlags.Activities);

                Intent intent = new Intent(Intent.ActionView, Uri.Parse(id));
                activity.StartActivity(intent);
            }
            catch (PackageManager.NameNotFoundException e)
            {
                Console.WriteLine(e.Message);
            }
            catch (ActivityNotFoundException)
            {
                string url = "https://play.google.com/store/apps/details?id=" + "com.zenrinia.chineseexpert";
                var goToMarket = new Intent(Intent.ActionView,
                    Uri.Parse(url));
                
                goToMarket.AddFlags(ActivityFlags.ClearWhenTaskReset | ActivityFlags.NewDocument | ActivityFlags.MultipleTask);
                goToMarket.SetFlags(ActivityFlags.NewTask);
                activity.StartActivity(goToMarket);
            }
        }
    }
}
