// Stand-in for the app's web service (https://www.service.example/wcf/), which can't be had here:
// runs ServiceHost on http://127.0.0.1:{CHINESE_SERVER_PORT}/wcf/ (default 5080) with its data in
// CHINESE_SERVER_DATA (default ~/ChineseServer) until Ctrl+C.
using System;
using System.IO;
using System.Threading;

namespace Chinese.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string port = Environment.GetEnvironmentVariable("CHINESE_SERVER_PORT");
            if (string.IsNullOrEmpty(port))
            {
                port = "5080";
            }
            string dataFolder = Environment.GetEnvironmentVariable("CHINESE_SERVER_DATA");
            if (string.IsNullOrEmpty(dataFolder))
            {
                dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ChineseServer");
            }

            using (var stopped = new ManualResetEventSlim())
            using (var host = ServiceHost.Start($"http://127.0.0.1:{port}/wcf/", dataFolder))
            {
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stopped.Set();
                };
                Console.WriteLine($"Listening on {host.BaseAddress} (data in {host.Service.DataFolder}); Ctrl+C stops.");
                stopped.Wait();
            }
        }
    }
}
