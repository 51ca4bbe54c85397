// The start of the app on this machine: the stand-in host creates the app, prints the main page's
// tabs and the view each shows, sends the app to sleep and exits.
using System;
using System.IO;
using Xamarin.Forms;

namespace Chinese.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var dataFolder = Environment.GetEnvironmentVariable("CHINESE_DATA");
            if (string.IsNullOrEmpty(dataFolder))
            {
                dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".chinese");
            }
            var host = AppHost.Create(dataFolder, Environment.GetEnvironmentVariable("CHINESE_SERVICE_URL"));
            host.Start(() => new App());
            host.MainThread.Invoke(() =>
            {
                foreach (var tab in HomePage.Instance.Children)
                {
                    Console.WriteLine(tab.Title + ": " + AppHost.ViewOf(tab)?.GetType().Name);
                }
            });
            host.Sleep();
            return host.MainThread.LastError == null ? 0 : 1;
        }
    }
}
