/*
 * Home-screen widget that fills widgetlayout2 with four text fields and two percentage statistics,
 * each shown as text and as a progress bar. OnUpdate builds one RemoteViews and applies it through
 * the provider's ComponentName, which covers every placed instance. All values come from a JSON
 * string stored under the Widget key of the Forms application properties. A missing key or any
 * exception leaves the layout defaults in place.
 */
using System;

using Android.App;
using Android.Appwidget;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Java.Lang;
using Android.OS;
using Xamarin.Forms;
using Android.Webkit;
using Android.Text;
using Android.Text.Style;

using Forms9Patch;
using Android.Print;
using Newtonsoft.Json.Linq;
using Android.Content.PM;


namespace Chinese.Droid.Widgets
{
    [BroadcastReceiver(Label = "Chinese Guru")]
    [IntentFilter(new[] { "android.appwidget.action.APPWIDGET_UPDATE" })]
    [MetaData("android.appwidget.provider", Resource = "@xml/appwidgetprovider2")]
    public class Widget2 : AppWidgetProvider
    {
        public override void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {
            // Updating by ComponentName gives every placed copy of this widget the same views, so
            // appWidgetIds are not needed here.
            var me = new ComponentName(context, Class.FromType(typeof(Widget2)).Name);
            appWidgetManager.UpdateAppWidget(me, BuildRemoteViews(context, appWidgetIds));
        }

        RemoteViews BuildRemoteViews(Context context, int[] appWidgetIds)
        {
            // Retrieve the widget layout. This is a RemoteViews layout that can
            // be used in another process and is limited to the set of layouts and
            // layout parameters that RemoteViews accepts.
            var widgetView = new RemoteViews(context.PackageName, Resource.Layout.widgetlayout2);

            SetTextViewText(widgetView, context);

            RegisterClicks(context, appWidgetIds, widgetView);

            return widgetView;
        }

        public void UpdateWithData(string data)
        {
        }

        private void SetTextViewText(RemoteViews widgetView, Context context)
        {
            Console.WriteLine("------------------------------------------------------------ WIDGET - Check file");
            // If the key is absent, nothing is set and the layout keeps its default text.
            if (App.Current.Properties.ContainsKey("Widget"))
            {
                Console.WriteLine("------------------------------------------------------------ WIDGET - Reading file");
                try
                {
                    // A null property becomes an empty string, which JObject.Parse rejects; that
                    // exception, like any malformed JSON, is swallowed below, and no view is
                    // filled.
                    var widget = JObject.Parse(App.Current.Properties["Widget"]?.ToString() ?? "");
                    Console.WriteLine("------------------------------------------------------------ WIDGET - Updating widget");

                    // Value<string> returns null for an absent property, so a missing title or
                    // word gives empty text rather than an exception.
                    var todayTitle = widget.Value<string>("todayTitle");
                    var today = widget.Value<string>("today");
                    var currentTitle = widget.Value<string>("currentTitle");
                    var current = widget.Value<string>("current");
                    var writingTitle = widget.Value<string>("writingTitle");
                    // Value<int> returns 0 for an absent field. A present value that cannot
                    // convert to an int throws before any view is set, so the catch leaves the
                    // whole layout unchanged.
                    var writing = widget.Value<int>("writing");
                    var tonesTitle = widget.Value<string>("tonesTitle");
                    var tones = widget.Value<int>("tones");

                    widgetView.SetTextViewText(Resource.Id.word_today_title, todayTitle);
                    widgetView.SetTextViewText(Resource.Id.word_today, today);
                    widgetView.SetTextViewText(Resource.Id.word_current_title, currentTitle);
                    widgetView.SetTextViewText(Resource.Id.word_current, current);
                    widgetView.SetTextViewText(Resource.Id.writing_title, writingTitle);
                    // Each percentage is shown as text with a percent sign, so 42 becomes "42%",
                    // and the same number drives the progress bar.
                    widgetView.SetTextViewText(Resource.Id.writing_stats, writing.ToString() + "%");
                    // setProgress is invoked by name through RemoteViews; no clamping is done
                    // here, so the stored value should already lie within the bar's range.
                    widgetView.SetInt(Resource.Id.writing_stats_chart, "setProgress", writing);
                    widgetView.SetTextViewText(Resource.Id.tones_title, tonesTitle);
                    widgetView.SetTextViewText(Resource.Id.tones_stats, tones.ToString() + "%");
                    widgetView.SetInt(Resource.Id.tones_stats_chart, "setProgress", tones);

                    // Tapping the view with id title opens MainActivity; request code 0 and no
                    // flags are used on every update.
                    var intent = new Intent(context, typeof(MainActivity));
                    var contentIntent = PendingIntent.GetActivity(context, 0, intent, (PendingIntentFlags)0);
                    widgetView.SetOnClickPendingIntent(Resource.Id.title, contentIntent);
                }
                catch
                {
                }

            }
        }

        private void RegisterClicks(Context context, int[] appWidgetIds, RemoteViews widgetView)
        {
        }

        public override void OnReceive(Context context, Intent intent)
        {
            base.OnReceive(context, intent);
        }
    }
}
