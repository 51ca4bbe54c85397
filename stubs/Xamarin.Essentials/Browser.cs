// Stand-in for Xamarin.Essentials' Browser, which throws on this platform. A phone opens the
// address in a browser; this keeps each address in Opened.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Browser
    {
        static readonly List<string> opened = new List<string>();

        /// <summary>
        /// The addresses opened, in order.
        /// </summary>
        public static IReadOnlyList<string> Opened
        {
            get { lock (opened) return opened.ToArray(); }
        }

        public static Task OpenAsync(string uri)
        {
            return OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            lock (opened)
                opened.Add(uri);
            return Task.CompletedTask;
        }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred,
    }
}
