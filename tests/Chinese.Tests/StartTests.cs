/*
 * Checks the app at start and across its lifecycle: the four tabs and the first modal, reminder
 * notifications registered on sleep, and rebuilding the pages on a theme or language change. It
 * also checks that an older database is replaced while the user data is kept. OnMain runs each app
 * call on the host's main thread, while sleep, resume, idle and database queries are called from
 * the test thread. The class shares the "App" fixture, so the theme test ends on English and the
 * light theme.
 */
using System.Linq;
using System.Threading.Tasks;
using Chinese.Classes;
using Chinese.Host;
using Chinese.Parts.Classes;
using Xamarin.Forms;
using Xunit;

namespace Chinese.Tests
{
    [Collection("App")]
    public class StartTests
    {
        private readonly AppFixture app;

        public StartTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>
        /// Unlike Run in ReferenceTests, OnMain does not wait for idle, so tests call WaitIdle
        /// themselves after changes that queue work.
        /// </summary>
        private T OnMain<T>(System.Func<T> func) => app.Host.MainThread.Invoke(func);

        private string[] TabTitles() => OnMain(() => HomePage.Instance.Children.Select(page => page.Title).ToArray());

        [Fact]
        public void StartShowsTheFourTabs()
        {
            // ViewOf maps each tab page to its view; the null-conditional yields null for a page
            // with no view, which then fails the comparison.
            var tabs = OnMain(() => HomePage.Instance.Children.Select(page => AppHost.ViewOf(page)?.GetType().Name).ToList());
            Assert.Equal(new[] { "DrawView", "DictionaryView", "ReferenceView", "ParametersView" }, tabs);
            Assert.True(OnMain(() => App.Settings.ReminderAppRating) > 0);
            // StartModals holds what the fixture recorded when the app launched; a single
            // TutorialView is expected.
            Assert.Equal(new[] { "TutorialView" }, app.StartModals);
        }

        [Fact]
        public void SleepRegistersTheRemindersWhenElementsAreCurrent()
        {
            OnMain(() =>
            {
                App.Settings.NotificationsEnabled = true;
                App.AddNotifications = true;
                App.ADO.AddWord("你好", true);
                return 0;
            });
            // Notifications are cleared first, so only those registered by this sleep are counted.
            app.Host.Device.Notifications.Clear();
            app.Host.Sleep();
            app.Host.Resume();

            // Five reminders are expected in this order, and each one's id equals the text of its
            // time.
            Assert.Equal(new[] { "43200", "86400", "172800", "604800", "2592000" }, app.Host.Device.Notifications.Select(n => n.id));
            Assert.All(app.Host.Device.Notifications, n => Assert.Equal(n.id, n.time.ToString()));
        }

        [Fact]
        public void ThemeAndLanguageRebuildThePages()
        {
            var home = OnMain(() => HomePage.Instance);
            OnMain(() =>
            {
                App.Settings.SystemTheme = false;
                App.Settings.IsDarkTheme = true;
                // The theme change builds a new HomePage, so the old instance must differ, and the
                // only merged dictionary must be DarkTheme.
                App.Instance.CheckTheme(true, true);
                return 0;
            });
            app.Host.WaitIdle();
            Assert.True(OnMain(() => App.IsDarkTheme && Application.Current.Resources.MergedDictionaries.Single() is DarkTheme));
            Assert.NotSame(home, OnMain(() => HomePage.Instance));

            OnMain(() =>
            {
                App.Settings.CurrentLanguage = Languages.French;
                // Reload applies the language, and the first tab title switches to its French
                // text.
                App.Instance.Reload();
                return 0;
            });
            app.Host.WaitIdle();
            Assert.Equal("Étude", TabTitles()[0]);

            OnMain(() =>
            {
                App.Settings.IsDarkTheme = false;
                App.Settings.CurrentLanguage = Languages.English;
                // Both settings are restored and applied in one CheckTheme call.
                App.Instance.CheckTheme(true, true);
                return 0;
            });
            app.Host.WaitIdle();
            Assert.Equal("Study", TabTitles()[0]);
            Assert.True(OnMain(() => Application.Current.Resources.MergedDictionaries.Single() is LightTheme));
        }

        [Fact]
        public void AnOlderDatabaseIsReplacedAndTheUserDataRestored()
        {
            app.Host.MainThread.Run(async () =>
            {
                var connection = ADO.GetConnection();
                // Lowering the stored version makes CheckDatabase treat the file as older and
                // replace it.
                connection.Execute("UPDATE DB_INFORMATION SET DB_VERSION = '1.0.0'");
                // User data is written before the replacement: a list linked to 火 and a drawing
                // level of 7, both checked afterwards.
                connection.Execute("INSERT INTO DRAWING_LIST (NAME, DESCRIPTION, GROUP_NAME, DATE_CREATION, DATE_UPDATE, STUDY, UUID) VALUES ('Animaux|Animals', '', '', 1, 1, 1, NULL)");
                connection.Execute("INSERT INTO DRAWING_LIST_STUDY (LIST_ID, STUDY_ID, SECTION) SELECT MAX(LIST_ID), '火', '' FROM DRAWING_LIST");
                connection.Execute("UPDATE DRAWING_STUDY SET DRAWING_LEVEL = 7 WHERE STUDY_ID = '火'");
                // A list named and sectioned with an apostrophe, stored as the app stores it
                App.ADO.InsertDrawingLists(new DrawingList { NAME = "Summer's words", DESCRIPTION = "", GROUP_NAME = "", UUID = "" }, connection: connection);
                // The doubled quote is SQL escaping, so the stored section is Summer's, which
                // checks that apostrophes survive the restore.
                connection.Execute("INSERT INTO DRAWING_LIST_STUDY (LIST_ID, STUDY_ID, SECTION) SELECT MAX(LIST_ID), '你好', 'Summer''s' FROM DRAWING_LIST");
                // The test's connection is closed before the check that replaces the database.
                connection.CloseConnection();

                await App.ADO.CheckDatabase();
                App.Instance.Reload();
            });
            // WaitIdle lets the reload finish before the new database is queried.
            app.Host.WaitIdle();

            var connection = ADO.GetConnection();
            Assert.Equal(App.DatabaseVersion, connection.ExecuteScalar<string>("SELECT DB_VERSION FROM DB_INFORMATION"));
            Assert.Equal(1, connection.ExecuteScalar<int>("SELECT COUNT(*) FROM DRAWING_LIST L JOIN DRAWING_LIST_STUDY S ON S.LIST_ID = L.LIST_ID WHERE S.STUDY_ID = '火'"));
            Assert.Equal(7, connection.ExecuteScalar<int>("SELECT DRAWING_LEVEL FROM DRAWING_STUDY WHERE STUDY_ID = '火'"));
            Assert.Equal(1, connection.ExecuteScalar<int>("SELECT COUNT(*) FROM DRAWING_LIST_STUDY WHERE SECTION = 'Summer''s'"));
            Assert.Contains(App.ADO.GetDrawingLists(-1, connection), list => list.NAME == "Summer's words");
            connection.CloseConnection();
            // Once the replacement is done, the host's DatabaseFileExists is expected to be false,
            // and the main page is a HomePage again.
            Assert.False(app.Host.Database.DatabaseFileExists());
            Assert.IsType<HomePage>(OnMain(() => App.Instance.MainPage));
        }
    }
}
