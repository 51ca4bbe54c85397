/*
 * Home-screen widget that fills widgetlayout1 with two titles and two values. On each update
 * broadcast, OnUpdate builds one RemoteViews and applies it through the provider's ComponentName,
 * which covers every placed instance, not only the ids passed in. The text comes from a JSON
 * string stored under the Widget key of the Forms application properties. If the key is missing or
 * parsing fails, the layout is sent with its default contents.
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
    [MetaData("android.appwidget.provider", Resource = "@xml/appwidgetprovider1")]
    public class Widget1 : AppWidgetProvider
    {
        public override void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {
            // Updating by ComponentName gives every placed copy of this widget the same views, so
            // appWidgetIds are not needed here.
            var me = new ComponentName(context, Class.FromType(typeof(Widget1)).Name);
            appWidgetManager.UpdateAppWidget(me, BuildRemoteViews(context, appWidgetIds));
        }

        RemoteViews BuildRemoteViews(Context context, int[] appWidgetIds)
        {
            // Retrieve the widget layout. This is a RemoteViews layout that can
            // be used in another process and is limited to the set of layouts and
            // layout parameters that RemoteViews accepts.
            var widgetView = new RemoteViews(context.PackageName, Resource.Layout.widgetlayout1);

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

                    // Value<string> returns null for an absent property, so a missing field gives
                    // empty text rather than an exception.
                    var todayTitle = widget.Value<string>("todayTitle");
                    var today = widget.Value<string>("today");
                    var currentTitle = widget.Value<string>("currentTitle");
                    var current = widget.Value<string>("current");

                    widgetView.SetTextViewText(Resource.Id.word_today_title, todayTitle);
                    widgetView.SetTextViewText(Resource.Id.word_today, today);
                    widgetView.SetTextViewText(Resource.Id.word_current_title, currentTitle);
                    widgetView.SetTextViewText(Resource.Id.word_current, current);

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
