/*
 * Android entry activity that starts the Forms app and keeps the two home-screen widgets in step
 * with learning progress. OnCreate initialises the platform libraries, records the screen size in
 * dp, loads App, and hands it SaveWidgetData so shared code can push new progress JSON. That
 * method caches the JSON in progress.json and redraws both widget layouts from it. The activity
 * also asks for a store review once a counter passes 10, gates the back button, and forwards
 * permission results to Xamarin.Essentials.
 */
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Chinese.Droid.Widgets;
using Forms9Patch.Droid;
using Java.IO;
using Java.Lang;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.CurrentActivity;
using Plugin.StoreReview;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using static Android.Provider.Settings;
using Color = Xamarin.Forms.Color;
using ColorExtension = Xamarin.Forms.Platform.Android.ColorExtensions;

namespace Chinese.Droid {
    [Activity(Label = "Chinese Guru", Icon = "@drawable/appicon", Theme = "@style/SplashTheme", LaunchMode = LaunchMode.SingleInstance, MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity {
        /// <summary>
        /// Static handle to the activity, assigned first thing in OnCreate.
        /// </summary>
        public static MainActivity Instance;
        private App app;
        protected override void OnCreate(Bundle bundle) {

            Instance = this;
            // The toolbar and tab layouts must be set before base.OnCreate, which reads them to
            // inflate the app bar and tabs.
            ToolbarResource = Resource.Layout.Toolbar;
            TabLayoutResource = Resource.Layout.Tabbar;
            base.OnCreate(bundle);
            Xamarin.Essentials.Platform.Init(this, bundle);
            global::Xamarin.Forms.Forms.Init(this, bundle);
            Settings.Initialize(this);
            CrossCurrentActivity.Current.Init(this, bundle);

            // Only non-tablet screens (see isPad) get their requested orientation changed; tablets
            // keep their existing setting.
            if (!isPad(this)) {
                RequestedOrientation = (ScreenOrientation)15;
            }

            // Converts pixels to density-independent units: 1920 px at density 3.0 gives 640.
            App.ScreenHeight = (int)(Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density);
            App.ScreenWidth = (int)(Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Density);


            Window.SetSoftInputMode(SoftInput.AdjustResize);
            app = new App();
            LoadApplication(app);
            // Assigned after LoadApplication so shared code can push progress later. The call with
            // no data redraws the widgets from the cached file.
            app.SaveWidgetData = SaveWidgetData;
            SaveWidgetData();
            AppRating();

            SetColors();
        }

        void SetColors() {
            Window?.SetNavigationBarColor(Android.Graphics.Color.ParseColor(Utils.BackgroundTintColorHex));
        }

        private async void AppRating() {
            // Once the counter is above 10, it is reset to 0 and saved before asking, so the next
            // prompt waits for the counter to pass 10 again. Errors from the store request are
            // ignored.
            if (App.Settings.ReminderAppRating > 10) {
                App.Settings.ReminderAppRating = 0;
                Utils.Forget(App.Settings.Save());
                try {
                    await CrossStoreReview.Current.RequestReview(false);
                } catch { }
            }
        }


        public void RequestPermissions() {
            // Asks only while write access is not yet granted. The request code is 1, and the
            // answer arrives in OnRequestPermissionsResult.
            if (CheckSelfPermission(Android.Manifest.Permission.WriteExternalStorage) != Android.Content.PM.Permission.Granted) {
                RequestPermissions(new string[] {
                Android.Manifest.Permission.WriteExternalStorage
            }, 1);
            }
        }

        public override void OnBackPressed() {
            // An open Forms9Patch popup gets the back press first; if it reports handling it, the
            // activity does nothing more.
            if (Forms9Patch.Popup.SendBackPressed(() => base.OnBackPressed())) {
                return;
            }

            int childs = (Xamarin.Forms.Forms.Context as Android.App.Activity).Window.DecorView.ChildCount;

            // The default back action runs only when there are pages to pop, a modal is open, or
            // the decor view holds more than two views. At the root page the press is ignored, so
            // the activity is not closed.
            if (Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Count > 1 || Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.Count > 0 || childs > 2) {
                base.OnBackPressed();
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) {
            // Essentials sees the result first, so its own permission requests can complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }


        /// <summary>
        /// Opens a file bundled in the APK assets. On any failure it logs and returns null, so
        /// callers must check for null.
        /// </summary>
        public Stream GetAsset(string asset) {
            try {

                var resAssets = Assets.Open(asset);
                return resAssets;
            } catch (System.Exception e) {
                System.Console.WriteLine("------------------------ " + e);
            }
            return null;
        }

        public static bool isPad(Context context) {
            // Masks the screen-size bits; both large and xlarge count as a tablet.
            return (context.Resources.Configuration.ScreenLayout & Android.Content.Res.ScreenLayout.SizeMask) >= Android.Content.Res.ScreenLayout.SizeLarge;
        }

        /// <summary>
        /// With data, it replaces progress.json and draws from it. Without data, it reads the
        /// cached file and stops quietly if the file is missing or not valid JSON.
        /// </summary>
        private void SaveWidgetData(string data = null) {
            try {
                // Maps each widget's RemoteViews to its provider component, so one loop can fill
                // and push both.
                var appWidgetIds = new Dictionary<RemoteViews, ComponentName>();
                var views = new RemoteViews(PackageName, Resource.Layout.Widget1);
                appWidgetIds.Add(views, new ComponentName(this, Java.Lang.Class.FromType(typeof(Widget1)).Name));

                var views2 = new RemoteViews(PackageName, Resource.Layout.Widget2);
                appWidgetIds.Add(views2, new ComponentName(this, Java.Lang.Class.FromType(typeof(Widget2)).Name));

                foreach (var appWidgetId in appWidgetIds.Keys) {

                    // The background image and text colours follow the app's dark setting at the
                    // time of the call.
                    if (App.Settings.IsDarkTheme) {
                        appWidgetId.SetInt(Resource.Id.widgetBack, "setImageResource", Resource.Drawable.widgetBackground);
                        appWidgetId.SetInt(Resource.Id.title, "setTextColor", Xamarin.Forms.Color.White.ToAndroid());
                        appWidgetId.SetInt(Resource.Id.value, "setTextColor", Xamarin.Forms.Color.White.ToAndroid());
                        appWidgetId.SetInt(Resource.Id.countPercent, "setTextColor", Xamarin.Forms.Color.White.ToAndroid());
                        appWidgetId.SetInt(Resource.Id.tonesvalue, "setTextColor", Xamarin.Forms.Color.White.ToAndroid());
                    } else {
                        appWidgetId.SetInt(Resource.Id.widgetBack, "setImageResource", Resource.Drawable.widgetBackgroundLight);
                        appWidgetId.SetInt(Resource.Id.title, "setTextColor", Xamarin.Forms.Color.Black.ToAndroid());
                        appWidgetId.SetInt(Resource.Id.value, "setTextColor", Xamarin.Forms.Color.Black.ToAndroid());
                        appWidgetId.SetInt(Resource.Id.countPercent, "setTextColor", Xamarin.Forms.Color.Black.ToAndroid());
                        appWidgetId.SetInt(Resource.Id.tonesvalue, "setTextColor", Xamarin.Forms.Color.Black.ToAndroid());
                    }

                    var path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "progress.json");

                    // This runs inside the loop, so with data the file is rewritten once for each
                    // widget layout.
                    if (!string.IsNullOrEmpty(data)) {
                        if (System.IO.File.Exists(path)) {
                            System.IO.File.Delete(path);
                        }
                        using (var writer = new Java.IO.FileWriter(path)) {
                            writer.Write(data);

                        }
                    } else {
                        if (System.IO.File.Exists(path)) {
                            using (var fileStream = new System.IO.StreamReader(path)) {
                                try {
                                    data = fileStream.ReadToEnd();
                                    JObject.Parse(data);
                                } catch {
                                    // A return here ends the whole method, so neither widget is
                                    // refreshed and the success line is not logged.
                                    return;
                                }

                            }
                        } else {
                            return;
                        }
                    }


                    // Expects the keys read below. Writing and tones are whole percentages: for
                    // example, writing 42 shows "42%" and sets the progress bar to 42.
                    var jbo = JObject.Parse(data);
                    var todayTitle = jbo.Value<string>("todayTitle");
                    var today = jbo.Value<string>("today");
                    var currentTitle = jbo.Value<string>("currentTitle");
                    var current = jbo.Value<string>("current");
                    var writingTitle = jbo.Value<string>("writingTitle");
                    var writing = jbo.Value<int>("writing");
                    var tonesTitle = jbo.Value<string>("tonesTitle");
                    var tones = jbo.Value<int>("tones");


                    appWidgetId.SetTextViewText(Resource.Id.todayTitle, todayTitle);
                    appWidgetId.SetTextViewText(Resource.Id.title, today);
                    appWidgetId.SetTextViewText(Resource.Id.currentTitle, currentTitle);
                    appWidgetId.SetTextViewText(Resource.Id.value, current);
                    appWidgetId.SetTextViewText(Resource.Id.writingTitle, writingTitle);
                    appWidgetId.SetTextViewText(Resource.Id.countPercent, writing.ToString() + "%");
                    appWidgetId.SetInt(Resource.Id.writingProgress, "setProgress", writing);
                    appWidgetId.SetTextViewText(Resource.Id.tonesTitle, tonesTitle);
                    appWidgetId.SetTextViewText(Resource.Id.tonesvalue, tones.ToString() + "%");
                    appWidgetId.SetInt(Resource.Id.tonesProgress, "setProgress", tones);
                    // Tapping the widget's content area opens this activity.
                    Intent intent = new Intent(this, typeof(MainActivity));
                    var pending = PendingIntent.GetActivity(this, 0, intent, 0);
                    appWidgetId.SetOnClickPendingIntent(Resource.Id.content, pending);
                    // Updating by component name redraws every placed instance of that widget; a
                    // null manager skips the update.
                    AppWidgetManager.GetInstance(this)?.UpdateAppWidget(appWidgetIds[appWidgetId], appWidgetId);
                }


                System.Console.WriteLine("------------------------------------------------------------ WIDGET UPDATED");
            } catch (System.Exception e) {
                System.Console.WriteLine("------------------------------------------------------------ " + e);
            }
        }


    }
}
