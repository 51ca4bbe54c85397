// Stand-in for the app's host, the Android platform with Xamarin.Forms' renderers
// (src/Droid/MainActivity.cs): it sets up Xamarin.Forms' platform services, registers this
// machine's device services, creates the app and runs its lifecycle. There is no renderer: pages
// are laid out at a phone's size and driven through their own handlers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Chinese.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Chinese.Host
{
    public sealed class AppHost
    {
        /// <summary>
        /// The screen in device-independent units.
        /// </summary>
        public static readonly Size ScreenSize = new Size(411, 891);

        public static AppHost Current { get; private set; }

        public string DataFolder { get; private set; }
        public MainThread MainThread { get; } = new MainThread();
        public PlatformServices Platform { get; private set; }
        public PlatformSpecific Device { get; private set; }
        public Database Database { get; private set; }
        public TextToSpeech Speech { get; } = new TextToSpeech();
        public AudioPlayer Audio { get; } = new AudioPlayer();
        public SaveFilePicker FilePicker { get; private set; }
        public Application App { get; private set; }

        /// <summary>
        /// Alerts and action sheets the app showed, as "title: message" lines.
        /// </summary>
        public List<string> Dialogs { get; } = new List<string>();

        /// <summary>
        /// What the user answers to the next dialogs: a button's text for an action sheet, the
        /// accept or cancel text for an alert. With nothing queued the user cancels.
        /// </summary>
        public Queue<string> Answers { get; } = new Queue<string>();

        /// <summary>
        /// Sets up the platform for a data folder. The folder is the app's private folder: the
        /// database, the settings store and the files the app writes go there.
        /// </summary>
        public static AppHost Create(string dataFolder, string serviceUrl = null)
        {
            var host = new AppHost();
            host.Init(dataFolder);
            // The app's web service: the server stand-in on this machine unless a run names one.
            Chinese.Proxy.Connection.BaseAddress = string.IsNullOrEmpty(serviceUrl) ? "http://127.0.0.1:5080/wcf/" : serviceUrl;
            return Current = host;
        }

        /// <summary>
        /// The view a tab shows: the content of the page at the top of its navigation.
        /// </summary>
        public static View ViewOf(Page page)
        {
            switch (page)
            {
                case MasterDetailPage split:
                    return ViewOf(split.Detail);
                case NavigationPage navigation:
                    return ViewOf(navigation.CurrentPage);
                case ContentPage content:
                    return content.Content;
                default:
                    return null;
            }
        }

        private void Init(string dataFolder)
        {
            DataFolder = dataFolder;
            Directory.CreateDirectory(dataFolder);
            // The app reads the personal folder for its own files, as on the phone.
            Environment.SetEnvironmentVariable("HOME", dataFolder);

            Platform = new PlatformServices(MainThread, dataFolder);
            Device = new PlatformSpecific(dataFolder);
            Database = new Database(dataFolder);
            FilePicker = new SaveFilePicker(dataFolder);

            // The phone's shared storage (exports go to its Download folder) and the file the user
            // would pick, as host settings.
            Android.OS.Environment.ExternalStorageFolder = Path.Combine(dataFolder, "storage");
            Plugin.FilePicker.FilePickerImplementation.PickedFilePath = Environment.GetEnvironmentVariable("CHINESE_PICK_FILE");

            Xamarin.Forms.Device.PlatformServices = Platform;
            Xamarin.Forms.Device.Info = new HostDeviceInfo();
            Xamarin.Forms.Device.SetIdiom(TargetIdiom.Phone);

            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResourcesProvider());
            DependencyService.RegisterSingleton<IDeserializer>(new PropertiesDeserializer(dataFolder));
            DependencyService.RegisterSingleton<IDatabase>(Database);
            DependencyService.RegisterSingleton<IPlatformSpecific>(Device);
            DependencyService.RegisterSingleton<ICultureInfo>(new CultureInfoService());
            DependencyService.RegisterSingleton<ITextToSpeech>(Speech);
            DependencyService.RegisterSingleton<IAudioPlayer>(Audio);
            DependencyService.RegisterSingleton<ISaveFilePicker>(FilePicker);

            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) =>
            {
                Dialogs.Add(args.Title + ": " + args.Message);
                var answer = Answers.Count > 0 ? Answers.Dequeue() : args.Cancel ?? args.Accept;
                args.SetResult(answer == args.Accept);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) =>
            {
                Dialogs.Add(args.Title + ": " + string.Join(" | ", args.Buttons ?? Enumerable.Empty<string>()));
                args.SetResult(Answers.Count > 0 ? Answers.Dequeue() : args.Cancel);
            });
        }

        /// <summary>
        /// The progress the app last handed to its home-screen widgets (progress.json).
        /// </summary>
        public string WidgetData { get; private set; }

        /// <summary>
        /// What MainActivity does: creates the app, starts it and lays out its page.
        /// </summary>
        public void Start(Func<Application> createApp)
        {
            MainThread.Invoke(() =>
            {
                App = createApp();
                if (App is Chinese.App app)
                {
                    app.SaveWidgetData = SaveWidgetData;
                    SaveWidgetData(null);
                    AppRating();
                }
                // Renderers mark each view as backed by the platform, which lets it measure and
                // lay out its children.
                App.DescendantAdded += (s, e) => OnDescendantAdded(e.Element);
                Walk(App, OnDescendantAdded);
                App.ModalPushed += (s, e) =>
                {
                    var stack = App.MainPage.Navigation.ModalStack;
                    (stack.Count > 1 ? stack[stack.Count - 2] : App.MainPage).SendDisappearing();
                    Walk(e.Modal, OnDescendantAdded);
                    e.Modal.SendAppearing();
                    Layout();
                };
                App.ModalPopped += (s, e) =>
                {
                    e.Modal.SendDisappearing();
                    var stack = App.MainPage.Navigation.ModalStack;
                    (stack.Count > 0 ? stack[stack.Count - 1] : App.MainPage).SendAppearing();
                };
                App.PropertyChanging += (s, e) =>
                {
                    if (e.PropertyName == nameof(Application.MainPage))
                    {
                        App.MainPage?.SendDisappearing();
                    }
                };
                App.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(Application.MainPage) && App.MainPage != null)
                    {
                        // A page tree built before it became the main page is hooked as at the start.
                        Walk(App.MainPage, OnDescendantAdded);
                        App.MainPage.SendAppearing();
                        MainThread.BeginInvoke(Layout);
                    }
                };
                App.MainPage?.SendAppearing();
                App.SendStart();
            });
            WaitIdle();
            Layout();
        }

        /// <summary>
        /// As MainActivity: new progress replaces progress.json; none reloads the saved one.
        /// </summary>
        private void SaveWidgetData(string data)
        {
            var path = Path.Combine(DataFolder, "progress.json");
            if (!string.IsNullOrEmpty(data))
            {
                File.WriteAllText(path, data);
            }
            else if (File.Exists(path))
            {
                data = File.ReadAllText(path);
            }
            WidgetData = data;
        }

        /// <summary>
        /// As MainActivity: after more than ten starts the counter restarts and a review is
        /// asked of the store.
        /// </summary>
        private void AppRating()
        {
            if (Chinese.App.Settings.ReminderAppRating > 10)
            {
                Chinese.App.Settings.ReminderAppRating = 0;
                Chinese.App.Settings.Save().Forget();
                Device.Requests.Add("review");
            }
        }

        public void Sleep()
        {
            MainThread.Run(() => App.SendSleepAsync());
            WaitIdle();
        }

        public void Resume()
        {
            MainThread.Invoke(() => App.SendResume());
            WaitIdle();
        }

        /// <summary>
        /// Lays out the main page and the pages shown over it at the screen's size, as the
        /// renderers do when a page appears.
        /// </summary>
        public void Layout()
        {
            MainThread.Invoke(() =>
            {
                var bounds = new Rectangle(Point.Zero, ScreenSize);
                var page = App?.MainPage;
                if (page == null)
                {
                    return;
                }
                EnablePlatform(page);
                page.Layout(bounds);
                foreach (var modal in page.Navigation.ModalStack)
                {
                    EnablePlatform(modal);
                    modal.Layout(bounds);
                }
            });
        }

        /// <summary>
        /// What the renderers do for an element that joins the page tree: mark it as backed by
        /// the platform, and tell pages when they appear and disappear as tabs change and
        /// pages are pushed or popped.
        /// </summary>
        private void OnDescendantAdded(Element element)
        {
            if (!handled.Add(element))
            {
                return;
            }
            if (element is VisualElement visual)
            {
                visual.IsPlatformEnabled = true;
            }
            switch (element)
            {
                case NavigationPage navigation:
                    navigation.Pushed += (s, e) =>
                    {
                        var stack = navigation.Navigation.NavigationStack;
                        if (stack.Count > 1)
                        {
                            stack[stack.Count - 2].SendDisappearing();
                        }
                        e.Page.SendAppearing();
                        Layout();
                    };
                    navigation.Popped += (s, e) =>
                    {
                        e.Page.SendDisappearing();
                        navigation.CurrentPage?.SendAppearing();
                    };
                    navigation.PoppedToRoot += (s, e) =>
                    {
                        foreach (var page in ((PoppedToRootEventArgs)e).PoppedPages)
                        {
                            page.SendDisappearing();
                        }
                        navigation.CurrentPage?.SendAppearing();
                    };
                    break;
                case MultiPage<Page> tabs:
                    var current = tabs.CurrentPage;
                    tabs.CurrentPageChanged += (s, e) =>
                    {
                        current?.SendDisappearing();
                        current = tabs.CurrentPage;
                        current?.SendAppearing();
                        Layout();
                    };
                    break;
            }
        }

        private readonly HashSet<Element> handled = new HashSet<Element>();

        private static void Walk(Element element, Action<Element> action)
        {
            action(element);
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                Walk(child, action);
            }
        }

        private static void EnablePlatform(Element element) => Walk(element, e =>
        {
            if (e is VisualElement visual)
            {
                visual.IsPlatformEnabled = true;
            }
        });

        /// <summary>
        /// Waits until the main thread has nothing left to do for a moment.
        /// </summary>
        public void WaitIdle(int quietMilliseconds = 100, int timeoutMilliseconds = 20000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
            var quietSince = DateTime.UtcNow;
            while (DateTime.UtcNow < end)
            {
                if (!MainThread.IsIdle)
                {
                    quietSince = DateTime.UtcNow;
                }
                else if ((DateTime.UtcNow - quietSince).TotalMilliseconds >= quietMilliseconds)
                {
                    return;
                }
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Waits until a condition, read on the main thread, holds.
        /// </summary>
        public bool WaitFor(Func<bool> condition, int timeoutMilliseconds = 20000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
            while (DateTime.UtcNow < end)
            {
                if (MainThread.Invoke(condition))
                {
                    return true;
                }
                Thread.Sleep(20);
            }
            return false;
        }
    }
}
