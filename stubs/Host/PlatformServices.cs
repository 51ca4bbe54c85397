// Stand-in for Xamarin.Forms' Android platform services: the main thread, timers, the animation
// ticker, font sizes and a rough measure of native views, as the renderers would give them.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Chinese.Host
{
    public class PlatformServices : IPlatformServices
    {
        private readonly MainThread mainThread;
        private readonly string dataFolder;

        public PlatformServices(MainThread mainThread, string dataFolder)
        {
            this.mainThread = mainThread;
            this.dataFolder = dataFolder;
        }

        public bool IsInvokeRequired => !mainThread.IsCurrent;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Fixed at Light unless a host sets it; the Android service reads the system's night mode
        /// instead.
        /// </summary>
        public OSAppTheme RequestedTheme { get; set; } = OSAppTheme.Light;

        /// <summary>
        /// Addresses the app asked the system to open.
        /// </summary>
        public System.Collections.Generic.List<Uri> OpenedUris { get; } = new System.Collections.Generic.List<Uri>();

        public bool QuitRequested { get; private set; }

        public void BeginInvokeOnMainThread(Action action) => mainThread.BeginInvoke(action);

        public Ticker CreateTicker() => new HostTicker(mainThread);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// Android's text sizes, in device-independent units.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
            {
                var bytes = await client.GetByteArrayAsync(uri, cancellationToken);
                return new MemoryStream(bytes);
            }
        }

        /// <summary>
        /// A plain folder under the data folder, unlike the Android service, which gives the app's
        /// isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage(Path.Combine(dataFolder, "IsolatedStorage"));

        /// <summary>
        /// Only records the address; the Android service starts an activity to open it.
        /// </summary>
        public void OpenUriAction(Uri uri) => OpenedUris.Add(uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => mainThread.BeginInvoke(() =>
            {
                if (callback())
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    timer.Dispose();
                }
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => QuitRequested = true;

        /// <summary>
        /// A rough measure of what a native view would need: text takes 0.55 of its font size per
        /// character and wraps at the width given; other views take a touch target's size.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // The Android renderers measure the real native view, but this estimates from the text
            // alone: with no width limit, a Label of "Hello" at size 14 gives 5 × 7.7 = 38.5 wide
            // and 14 × 1.2 = 16.8 high.
            string text = null;
            double fontSize = 14;
            double padding = 0;
            switch (view)
            {
                case Label label:
                    text = label.FormattedText?.ToString() ?? label.Text;
                    fontSize = label.FontSize;
                    break;
                case Button button:
                    text = button.Text;
                    fontSize = button.FontSize;
                    padding = 16;
                    break;
                case Entry entry:
                    text = string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.Text;
                    fontSize = entry.FontSize;
                    padding = 16;
                    break;
                case Editor editor:
                    text = editor.Text;
                    fontSize = editor.FontSize;
                    padding = 16;
                    break;
                case SearchBar searchBar:
                    return new SizeRequest(new Size(Math.Min(widthConstraint, 300), 48));
                case Switch _:
                    return new SizeRequest(new Size(52, 32));
                case ActivityIndicator _:
                    return new SizeRequest(new Size(40, 40));
                case ProgressBar _:
                    return new SizeRequest(new Size(Math.Min(widthConstraint, 200), 4));
                case Image _:
                case ImageButton _:
                    return new SizeRequest(new Size(24, 24));
                case BoxView _:
                    return new SizeRequest(new Size(40, 40));
            }
            if (text == null)
            {
                return new SizeRequest(new Size(Math.Min(widthConstraint, 40), Math.Min(heightConstraint, 40)));
            }
            if (fontSize <= 0)
            {
                fontSize = 14;
            }
            var lines = text.Split('\n');
            var charWidth = fontSize * 0.55;
            var maxWidth = double.IsInfinity(widthConstraint) ? double.MaxValue : Math.Max(charWidth, widthConstraint - padding);
            double width = 0;
            var lineCount = 0;
            foreach (var line in lines)
            {
                var lineWidth = line.TrimEnd('\r').Length * charWidth;
                var wrapped = Math.Max(1, (int)Math.Ceiling(lineWidth / maxWidth));
                lineCount += wrapped;
                width = Math.Max(width, Math.Min(lineWidth, maxWidth));
            }
            return new SizeRequest(new Size(width + padding, lineCount * fontSize * 1.2 + padding));
        }

        /// <summary>
        /// Animation frames every 16 ms on the main thread.
        /// </summary>
        private sealed class HostTicker : Ticker
        {
            private readonly MainThread mainThread;
            private Timer timer;

            public HostTicker(MainThread mainThread)
            {
                this.mainThread = mainThread;
            }

            protected override void EnableTimer()
            {
                // A fixed 16 ms timer, whereas Android's ticker follows the display's frames.
                timer = new Timer(_ => mainThread.BeginInvoke(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// The application's private storage, in a folder of the data folder.
        /// </summary>
        private sealed class FolderStorage : IIsolatedStorageFile
        {
            private readonly string root;

            public FolderStorage(string root)
            {
                this.root = root;
                Directory.CreateDirectory(root);
            }

            private string Full(string path) => Path.Combine(root, path);

            public Task CreateDirectoryAsync(string path)
            {
                Directory.CreateDirectory(Full(path));
                return Task.CompletedTask;
            }

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }

    /// <summary>
    /// A phone's screen: 1080 by 2340 pixels at 2.625 pixels per unit.
    /// </summary>
    public class HostDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// Fixed values, whereas Android's device info reads the display's metrics; scaled, they
        /// give about 411.4 by 891.4 units.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 2340);

        public override Size ScaledScreenSize => new Size(1080 / ScalingFactor, 2340 / ScalingFactor);

        public override double ScalingFactor => 2.625;
    }
}
