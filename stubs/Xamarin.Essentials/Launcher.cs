// Stand-in for Xamarin.Essentials' Launcher, which throws on this platform. A phone opens the
// address or file in the app that handles it; this keeps each one in Opened.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        static readonly List<string> opened = new List<string>();

        /// <summary>
        /// The addresses and files opened, in order.
        /// </summary>
        public static IReadOnlyList<string> Opened
        {
            get { lock (opened) return opened.ToArray(); }
        }

        public static Task OpenAsync(string uri)
        {
            lock (opened)
                opened.Add(uri);
            return Task.CompletedTask;
        }
    }
}
