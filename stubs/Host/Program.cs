// The start of the app on this machine: the stand-in host creates the app, prints the main page's
// tabs and the view each shows, sends the app to sleep and exits.
using System;
using System.IO;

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
            var host = AppHost.Create(dataFolder);
            host.Start(() => new Xamarin.Forms.Application());
            Console.WriteLine("Started in " + dataFolder);
            host.Sleep();
            return 0;
        }
    }
}
