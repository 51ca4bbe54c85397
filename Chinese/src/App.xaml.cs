/*
 * Sets up the application's shared services, picks the language and the light or dark theme,
 * builds the tabbed home page and reacts to lifecycle events. The constructor creates the cloud,
 * subscription, connection, settings and style objects and applies the theme. It then opens the
 * dictionary database and builds the UI asynchronously. Other pages reach this state through
 * static fields, with Instance pointing at the running object. Theme changes flow from CheckTheme
 * through SetIsDarkTheme to Reload, and sleep and resume pause and restore the drawing stopwatch
 * and the study view and schedule review reminders.
 */
using System;
using System.Timers;
using Xamarin.Forms;
using System.Diagnostics;
using System.Collections.Generic;
using Syncfusion.Licensing;
using Chinese.Parts;
using Chinese.Parts.CharacterDrawing;
using Chinese.Proxy;
using System.Linq;

namespace Chinese {
    public partial class App : Xamarin.Forms.Application {
        public static string Version { get { return Device.RuntimePlatform == "iOS" ? "1.0.51" : "1.0.51.3";  } }
        public static string DatabaseVersion { get { return "1.0.21"; } }
        public static string AudioVersion { get { return "1"; } }
        public static bool IsSleeping = false;

        public static string EntryCount = "194 191";
        public static string CharacterCount = "9 603";

        /// <summary>
        /// Raised with the new icon; subscribers are attached from outside, and nothing in this
        /// class raises it.
        /// </summary>
        public EventHandler<AppIcon> AppIconChanged;
        public static bool IsSimulator { get; set; }
        public static int ScreenHeight { get; set; }
        public static int ScreenWidth { get; set; }
        public static Languages Language;
        public static App Instance;
        public static Classes.Settings Settings;
        public static Classes.ADO ADO { get; private set; }
        public static bool IsSplitView;
        public static bool IsWideSplitView;
        /// <summary>
        /// Read on every access from the home page, so it follows whichever master-detail page the
        /// home page currently shows.
        /// </summary>
        public static CustomMasterDetailPage DetailMDP {get { return HomePage.Instance.CurrentMasterDetailPage; }}

        public static Theme Theme;
        public static Classes.ApplicationStyles Styles;
        public static bool IsDarkTheme { get; private set; }
        public static bool IsLoaded {get; set;}

        public static Connection Connection;
        public static Cloud Cloud;
        public static SubscriptionManager SubscriptionManager;
        public Action<bool> ChangeStyle {get; set;}
        public Action<string> SaveWidgetData { get; set; }

        /// <summary>
        /// Asks the platform service on every read, so the result reflects the current window and
        /// is not cached.
        /// </summary>
        public static Size WindowSize {
            get {
                double width = DependencyService.Get<Interfaces.IPlatformSpecific>().WindowWidth();
                double height = DependencyService.Get<Interfaces.IPlatformSpecific>().WindowHeight();
                return new Size(width, height);
            }
        }

        public static Size ScreenSize {
            get {
                double width = DependencyService.Get<Interfaces.IPlatformSpecific>().ScreenWidth();
                double height = DependencyService.Get<Interfaces.IPlatformSpecific>().ScreenHeight();
                return new Size(width, height);
            }
        }

        /// <summary>
        /// The order matters: Settings must exist before the dark-theme decision, Styles before
        /// ChangeTheme (which calls Styles.ChangeTheme), and Settings again before SetLanguage.
        /// ChangeStyle is normally still null here, so the null-conditional invoke in ChangeTheme
        /// is what keeps the first theme pass from failing.
        /// </summary>
        public App() {

            InitializeComponent();
            Cloud = new Cloud();
            SubscriptionManager = new SubscriptionManager();

            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
            SkiaSharp.Extended.Iconify.SKTextRunLookupExtensions.AddFontAwesome(SkiaSharp.Extended.Iconify.SKTextRunLookup.Instance);

            Connection = new Connection();
            Settings = new Classes.Settings();
            Theme = DependencyService.Get<Interfaces.IPlatformSpecific>().GetTheme();
            // With SystemTheme on, the operating system theme decides; otherwise the stored
            // preference does.
            IsDarkTheme = Settings.SystemTheme ? Theme == Theme.Dark : Settings.IsDarkTheme;
            Styles = new Classes.ApplicationStyles();
            ChangeTheme(IsDarkTheme);
            Instance = this;
            SetLanguage();
            DependencyService.Get<Interfaces.IDatabase>().GetDictionaryConnection(false);
            ADO = new Classes.ADO();
            BuildUI();
        }

        /// <summary>
        /// Guards the database check so it runs once per App object, even though Reload calls
        /// BuildUI again on every platform except iOS.
        /// </summary>
        public bool databaseChecked = false;
        /// <summary>
        /// async void: callers, including the constructor, continue before the database check and
        /// receipt check finish. MainPage is replaced on each call, so a rebuild discards the
        /// previous home page.
        /// </summary>
        private async void BuildUI(bool checkReceipt = true) {
            Tutorial.CreateTutorials();
            if(!databaseChecked) {
                databaseChecked = true;
                await ADO.CheckDatabase();
            }
            MainPage = new HomePage();
            if(Device.Idiom == TargetIdiom.Tablet) {
                // Posted to the main-thread queue so the split-view measurement runs after the new
                // home page has been assigned.
                Device.BeginInvokeOnMainThread(ResetMDP);
            }
            if(checkReceipt) {
                await SubscriptionManager.CheckLocalReceipt();
            }
        }


        public static bool AddNotifications {get; set;} 

        /// <summary>
        /// English is the fallback. In Automatic mode French is chosen when either culture name
        /// contains "fr", for example "fr-CA", and any other culture stays English.
        /// </summary>
        void SetLanguage() {
            Language = Languages.English;
            if(Settings.CurrentLanguage == Languages.Automatic) {
                var culture = DependencyService.Get<Interfaces.ICultureInfo>();
                if(culture.CurrentCulture.Name.ToLower().Contains("fr") || culture.CurrentUICulture.Name.ToLower().Contains("fr")) {
                    Language = Languages.French;
                }
            } else {
                Language = Settings.CurrentLanguage;
            }
            Localization.CurrentLanguage = Language;
        }

        /// <summary>
        /// Recomputes the split-view flags from window and screen width. Example: with a 1024
        /// screen and a 678 window, IsSplitView becomes true, and because 678 &gt; 512 the current
        /// tab's master-detail page is notified. Any exception is swallowed, so a partly built UI
        /// leaves the flags as they were.
        /// </summary>
        public void ResetMDP() {
            try {
                // The previous values are kept so the four views are only told when a flag
                // actually changes.
                bool splitTmp = IsSplitView;
                bool wideTmp = IsWideSplitView;
                double sw = DependencyService.Get<Interfaces.IPlatformSpecific>().ScreenWidth();
                double st = DependencyService.Get<Interfaces.IPlatformSpecific>().WindowWidth();
                if(st < sw) {
                    IsSplitView = true;
                } else {
                    IsSplitView = false;
                }
                // A full-width window or one wider than half the screen counts as roomy enough to
                // refresh the current tab's master-detail layout.
                if(st == sw || st > sw/2) {
                    (((MultiPage<Page>)HomePage.Instance).CurrentPage as MainContentPage)?.CustomMDP?.SplitViewChanged();
                }
                // Wide split means the master pane is narrower than the window, so detail content
                // still fits beside it.
                if(IsSplitView && DetailMDP.Master.Width < st) {
                    IsWideSplitView = true;
                } else {
                    IsWideSplitView = false;
                }
                if(splitTmp != IsSplitView || wideTmp != IsWideSplitView) {
                    HomePage.DictionaryView?.SplitViewChanged();
                    HomePage.DrawView?.SplitViewChanged();
                    HomePage.ReferenceView?.SplitViewChanged();
                    HomePage.ParametersView?.SplitViewChanged();
                }
            } catch {}
        }

        /// <summary>
        /// A tab child is either a master-detail page itself or a navigation page whose current
        /// page is one. Any other page type yields null, and an out-of-range index throws from the
        /// Children indexer.
        /// </summary>
        public CustomMasterDetailPage GetDetailMDP(int index) {
            if(((MultiPage<Page>)HomePage.Instance).Children[index] is CustomMasterDetailPage) {
                return ((MultiPage<Page>)HomePage.Instance).Children[index] as CustomMasterDetailPage;
            } else {
                return (((MultiPage<Page>)HomePage.Instance).Children[index] as NavigationPage)?.CurrentPage as CustomMasterDetailPage;
            }
        }

        void LayoutUI() {
        }

        /// <summary>
        /// Swaps the whole merged resource dictionary, so only one theme's resources are active at
        /// a time, then lets listeners and the style object update.
        /// </summary>
        void ChangeTheme(bool dark){
            ResourceDictionary theme = null;
            if(dark) {
                theme = new DarkTheme();
            }else{
                theme = new LightTheme();
            }
            Application.Current.Resources.MergedDictionaries.Clear();
            Application.Current.Resources.MergedDictionaries.Add(theme);
            Application.Current.UserAppTheme = dark ? OSAppTheme.Dark : OSAppTheme.Light;
            ChangeStyle?.Invoke(dark);
            Styles.ChangeTheme();
        }

        /// <summary>
        /// Re-reads the platform theme. When it is Undefined, the theme is left alone and only the
        /// settings selector is synchronised.
        /// </summary>
        public void CheckTheme(bool reload = false, bool force = false) {
            try{
                Theme = DependencyService.Get<Interfaces.IPlatformSpecific>().GetTheme();
                if(Theme != Theme.Undefined) {
                    bool tmp = IsDarkTheme;
                    IsDarkTheme = Settings.SystemTheme ? Theme == Theme.Dark : Settings.IsDarkTheme;
                    // When no reload was requested, one is triggered only by a real change. force
                    // is set too, because IsDarkTheme already holds the new value and
                    // SetIsDarkTheme would otherwise return early.
                    if(!reload) {
                        reload = IsDarkTheme != tmp;
                        if(reload) force = true;
                    }
                    Application.Current.UserAppTheme = IsDarkTheme ? OSAppTheme.Dark : OSAppTheme.Light;
                    ChangeTheme(IsDarkTheme);
                    if(Settings.SystemTheme){
                        if(Theme == Theme.Dark){
                            if(!IsDarkTheme) reload = true;
                            IsDarkTheme = true;
                        } else if(Theme == Theme.Light){
                            if(IsDarkTheme) reload = true;
                            IsDarkTheme = false;
                        }
                    }
                    // The resolved value is saved without awaiting, so the save finishes in the
                    // background.
                    Settings.IsDarkTheme = IsDarkTheme;
                    Utils.Forget(Settings.Save());
                    if(reload | force) SetIsDarkTheme(IsDarkTheme, true, force);
                }
                if(HomePage.ParametersView?.GetThemeItem() != null) {
                    // Selector index 2 means follow the system, 1 dark and 0 light.
                    HomePage.ParametersView.GetThemeItem().TabViewSelectedIndex = Settings.SystemTheme ? 2 : (IsDarkTheme ? 1 : 0);
                }
            } catch {}
        }

        void SetIsDarkTheme(bool dark, bool reload = false, bool force = false) {
            // Returns without any work when the value is unchanged, unless force is set.
            if(IsDarkTheme == dark && !force)return;
            IsDarkTheme = dark;
            ChangeTheme(dark);
            if(!Settings.SystemTheme | reload)ChangeStyle?.Invoke(IsDarkTheme);
            HomePage.Instance.SetBarTintColor?.Invoke();
            // On tablets each tab holds a master-detail page whose master is a navigation page, so
            // the bar tint is refreshed at each of those levels. On phones the tabs hold
            // navigation pages directly.
            if(Device.Idiom == TargetIdiom.Tablet){
                foreach(Page p in ((MultiPage<Page>)HomePage.Instance).Children){
                    if(p is CustomMasterDetailPage mdp){
                        mdp.SetBarTintColor?.Invoke();
                        if(mdp.Master is CustomNavigationPage nav){
                            nav.SetBarTintColor?.Invoke();
                            if(nav.RootPage is MainContentPage main){
                                main.SetBarTintColor?.Invoke();
                            }
                            if(nav.CurrentPage is MainContentPage main2){
                                main2.SetBarTintColor?.Invoke();
                            }
                        }
                    }
                }
            } else {
                foreach(Page p in ((MultiPage<Page>)HomePage.Instance).Children){
                    if(p is CustomNavigationPage nav){
                        nav.SetBarTintColor?.Invoke();
                        if(nav.RootPage is MainContentPage main){
                            main.SetBarTintColor?.Invoke();
                        }
                    }
                }
            }
            // Language and tutorials are rebuilt as well, so that theme-dependent content is
            // recreated.
            Reload();
        }

        /// <summary>
        /// iOS refreshes the existing home page on the main thread. The other platforms rebuild it
        /// through BuildUI, which also checks the receipt again.
        /// </summary>
        public void Reload() {
            SetLanguage();
            Tutorial.CreateTutorials();
            if(Device.RuntimePlatform == "iOS") {
                Device.BeginInvokeOnMainThread( () => {
                    HomePage.Instance.Reload();
                    LayoutUI();
                });
            } else {
                BuildUI();
            }
        }
	    	
        protected override async void OnStart () {
            Microsoft.AppCenter.AppCenter.Start("ios=YOUR_IOS_APPCENTER_SECRET;android=YOUR_ANDROID_APPCENTER_SECRET",
                typeof(Microsoft.AppCenter.Analytics.Analytics), typeof(Microsoft.AppCenter.Crashes.Crashes));
            // Tablets re-measure the split view at start because the app may launch inside a
            // multitasking window.
            IsSleeping = false;
            if(Device.Idiom == TargetIdiom.Tablet){
                ResetMDP();
            }
            try {
                // The rating reminder counter grows only after a session that did not crash;
                // failures of the crash query or the save are ignored.
                if(!await Microsoft.AppCenter.Crashes.Crashes.HasCrashedInLastSessionAsync()) {
                    Settings.ReminderAppRating++;
                    await Settings.Save();
                }
            }catch { }
            Cloud?.CheckCloudAvailable?.Invoke();
            if(HomePage.DrawView != null) {
                // Both checks are awaited in order, so today's elements are checked only after the
                // last-session check completes.
                await HomePage.DrawView.CheckLastSession();
                await HomePage.DrawView.CheckTodayElements();
            }
            // Passing reload true makes the iOS start path go through SetIsDarkTheme, subject to
            // that method's early return.
            if(Device.RuntimePlatform == "iOS") CheckTheme(true, false);
        }

        /// <summary>
        /// Remembers whether the drawing stopwatch was running at sleep, so that resume only
        /// restarts a timer the user had running.
        /// </summary>
        private bool stopwatchRunning = false;

        protected override void OnSleep () {
            IsSleeping = true;
            stopwatchRunning = DrawCharacterView.Stopwatch?.IsRunning ?? false;
            if(stopwatchRunning) {
                DrawCharacterView.Stopwatch?.Stop();
                // The elapsed time is persisted without awaiting while the app goes to the
                // background.
                Utils.Forget(DrawCharacterView.SaveElapsedTime());
            }
            StudyCharacterView.Instance?.Pause();
            try {
                if(Settings.NotificationsEnabled && AddNotifications) {
                    // Reminders are scheduled only when at least one element is pending.
                    int elements = ADO.GetCurrentElementsCount();
                    if(elements > 0) {
                        // Keys are delays in seconds: 43200 (12 h), 86400 (24 h), 172800 (48 h),
                        // 604800 (one week) and 2592000 (30 days). Each key is also the
                        // notification identifier, so every sleep registers the same five
                        // identifiers.
                        Dictionary<int, string> notifications = new Dictionary<int, string>(){ 
                            { 12 * 60 * 60, "12h" }, { 24 * 60 * 60, "24h" }, { 48 * 60 * 60 , "48h" }, {7 * 24 * 60 * 60, "1 "+Localization.Language[Language].NotificationWeek},{30 * 24 * 60 * 60, "1 "+Localization.Language[Language].NotificationMonth }};
                        foreach(int seconds in notifications.Keys) {
                            // The message uses the singular or plural word for characters
                            // depending on the count, for example the singular for 1 element and
                            // the plural for 3.
                            DependencyService.Get<Interfaces.IPlatformSpecific>()?.RegisterNotification(seconds.ToString(), seconds, string.Format(Localization.Label.LastSession + " : " + Localization.Language[Language].NotificationTitle, notifications[seconds]), string.Format(Localization.Language[Language].NotificationMessage, elements, elements > 1 ? Localization.Language[Language].NotificationCharacters : Localization.Language[Language].NotificationCharacter));
                        }
                    }
                }
            } catch {}
        }

        protected override async void OnResume () {
            IsSleeping = false;
            if(stopwatchRunning){
                DrawCharacterView.Stopwatch?.Start();
            }
            StudyCharacterView.Instance?.Continue();
            if(Device.Idiom == TargetIdiom.Tablet) ResetMDP();
            if(HomePage.DrawView != null){
                await HomePage.DrawView.CheckLastSession();
                await HomePage.DrawView.CheckTodayElements();
            }
            // reload is false here, so the UI is rebuilt only when the dark or light choice
            // actually changed while the app was away.
            CheckTheme(false, false);
            if(App.Cloud?.CheckCloudAvailable != null) Utils.Forget(App.Cloud.CheckCloudAvailable());
            // The receipt check runs without being awaited, so resume does not wait for it.
            Utils.Forget(App.SubscriptionManager.CheckLocalReceipt());
        }
    }
}
