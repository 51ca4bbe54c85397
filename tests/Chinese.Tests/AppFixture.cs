using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Chinese.Host;
using Chinese.Server;
using SQLite;
using Xamarin.Forms;
using Xunit;

// Xamarin.Forms keeps one application and one platform per process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Chinese.Tests
{
    /// <summary>
    /// Starts the app once through the stand-in host, in a temporary data folder, with the server
    /// stand-in answering its web service.
    /// </summary>
    public sealed class AppFixture : IDisposable
    {
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "chinese-tests-" + Guid.NewGuid().ToString("N"));
        public ServiceHost Server { get; }
        public AppHost Host { get; }

        /// <summary>
        /// The views shown over the main page right after the start.
        /// </summary>
        public List<string> StartModals { get; }

        public AppFixture()
        {
            Server = ServiceHost.Start(Path.Combine(Folder, "server"));
            Host = AppHost.Create(Path.Combine(Folder, "app"), Server.BaseAddress);
            Host.Start(() => new App());
            // The first-run tutorial is pushed after the Study tab's first load, which runs off the
            // main thread; its flag is saved once the push is done.
            Host.WaitFor(() => App.Settings.TutorialDrawView);
            StartModals = Host.MainThread.Invoke(() => App.Instance.MainPage.Navigation.ModalStack.Select(page => AppHost.ViewOf(page)?.GetType().Name).ToList());
        }

        /// <summary>
        /// Reads the app's database through a connection of its own, outside the app's shared cache,
        /// so that a write the app makes off the main thread waits for the read instead of failing
        /// with "database table is locked".
        /// </summary>
        public T Read<T>(Func<SQLiteConnection, T> query)
        {
            using (var connection = new SQLiteConnection(((Database)DependencyService.Get<Interfaces.IDatabase>()).DictionaryPath, SQLiteOpenFlags.ReadOnly))
            {
                return query(connection);
            }
        }

        public void Dispose()
        {
            Server.Dispose();
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
