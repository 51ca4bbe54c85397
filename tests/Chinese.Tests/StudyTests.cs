/*
 * Drives the study tab of the running app through the shared AppFixture and checks both what the
 * home shows and what the database holds. Each UI step goes through Ui, which runs on the app's
 * main thread and, for actions, then waits for the thread to go idle. Wait polls a condition
 * through the host and fails the test when the host gives up. Answers to the app's choice and
 * confirmation dialogs are queued in app.Host.Answers before the step that shows the dialog. Most
 * tests put back what they change (subscription plan, segment, lists, words, favourites) so the
 * next test in the "App" collection starts from the same home.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using Chinese.Host;
using Chinese.Parts.CharacterDrawing;
using Chinese.Parts.CharacterDrawing.Views;
using Chinese.Parts.Classes;
using Syncfusion.SfChart.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xunit;
using Swipe = Syncfusion.ListView.XForms.SwipeDirection;

namespace Chinese.Tests
{
    /// <summary>
    /// The study tab: the lists' home, list edition, a list's page, server lists, export and
    /// statistics, driven from the app's home page.
    /// </summary>
    [Collection("App")]
    public class StudyTests
    {
        /// <summary>
        /// Shared by every test class in the "App" collection. Its Host gives the main thread,
        /// dialogs, queued answers, layout and widget data; its Server supplies the server lists.
        /// </summary>
        private readonly AppFixture app;

        /// <summary>
        /// xUnit passes in the collection fixture. The constructor's waits do not assert; they only
        /// hold each test back until the home's drawing view has loaded once, has list items, and
        /// the main thread is idle.
        /// </summary>
        public StudyTests(AppFixture app)
        {
            this.app = app;
            app.Host.WaitFor(() => HomePage.DrawView.loadedOnce && Lists.DataSource.Items.Count > 0);
            app.Host.WaitIdle();
        }

        [Fact]
        public void HomeShowsBuiltInAndUserListsWithCountsAndASwitchStudiesAList()
        {
            // The Func overload of Ui reads the value on the main thread and returns it without
            // waiting for idle afterwards.
            var firstWords = Ui(() => List("First words"));
            Assert.Equal(13, firstWords.ENTRY_COUNT);
            // All counts the included words of the studied lists (and the favourites, if studied).
            int all = Ui(() => AllCount());
            // First words holds 13 words and is studied at this point, so the All total can't be
            // lower; other studied lists can only raise it.
            Assert.True(all >= 13);
            Assert.NotNull(Ui(() => Items<DrawingList>(Lists).FirstOrDefault(x => x.ListType == DrawingListType.Current)));
            // The progress label is a whole percentage followed by a percent sign, for example
            // "42%".
            Assert.Matches("^[0-9]+%$", Ui(() => Header.ProgressLabel1));
            Assert.False(string.IsNullOrEmpty(Ui(() => Header.Label1)));
            // The progress goes to the home-screen widget too.
            Wait(() => app.Host.WidgetData?.Contains("\"lastItems\"") == true);

            // The list's switch turns its study off, in the database too, and back on.
            Ui(() => Descendants<Switch>(ItemView(Lists, firstWords)).Single().IsToggled = false);
            // Waiting on both the stored STUDY flag and a lower All count checks the database
            // write and the home's refresh in one condition.
            Wait(() => StoredList("First words").STUDY == false && AllCount() < all);
            Ui(() => Descendants<Switch>(ItemView(Lists, firstWords)).Single().IsToggled = true);
            // ButtonEnabled marks the end of the home's refresh. The All count must return to the
            // value read at the start, which leaves the shared app as it was found.
            Wait(() => Header.ButtonEnabled && StoredList("First words").STUDY && AllCount() == all);
        }

        [Fact]
        public void TheHomeSearchHidesListsAndBringsThemBack()
        {
            // Assert.Same at the end compares references, so any error that reaches the main
            // thread after this point fails the test, even one equal to the earlier error.
            var error = app.Host.MainThread.LastError;
            var search = Ui(() => Draw.FindByName<DoneSearchBar>("searchBar"));
            // Uses DisplayItems, the rows left after the search filter, rather than Items, which
            // keeps every row.
            Func<bool> allShown = () => Lists.DataSource.DisplayItems.OfType<DrawingList>().Any(x => x.ListType == DrawingListType.All);
            Ui(() => search.Text = "first");
            Assert.False(Ui(allShown));
            // A one-letter search keeps the All row shown, whereas "first" hid it.
            Ui(() => search.Text = "i");
            Assert.True(Ui(allShown));
            Ui(() => search.Text = "");
            Assert.Same(error, app.Host.MainThread.LastError);
        }

        [Fact]
        public void AListOpenedAfterTheAppRebuildsItsPagesLoads()
        {
            // Reload rebuilds the app's pages. Draw is read again through HomePage on each use, so
            // the next wait sees the new drawing view, not the old one.
            Ui(() => App.Instance.Reload());
            Wait(() => Draw.loadedOnce && Lists.DataSource.Items.Count > 0);
            OpenList("First words");
            // Pops without animation so the next test starts on the home.
            Ui(() => Draw.Navigation.PopAsync(false));
        }

        [Fact]
        public void ListsAreCreatedFromTypedWordsEditedDuplicatedAndDeleted()
        {
            // Free users meet the subscription message.
            FreeUsersMeetTheSubscriptionMessage(() => Activate(Draw.ParentContentPage, "add"));

            // Subscribed sets the monthly plan and puts the free plan back in a finally block, so
            // a failing assertion inside still leaves the app on the free plan.
            Subscribed(() =>
            {
                // A new list: unknown words are reported, found ones stored.
                Ui(() => Activate(Draw.ParentContentPage, "add"));
                var edition = TopModal<StudyListViewEdition>();
                Ui(() =>
                {
                    edition.FindByName<Entry>("entryListName").Text = "Animals";
                    // Only 你好 and 中国 end up stored. 猫 is reported in a dialog whose text ends with
                    // "(1): 猫", as the next lines check.
                    edition.FindByName<Editor>("entryWords").Text = "你好 猫 (mao1) 中国";
                    Click(edition.FindByName<Button>("buttonOK"));
                });
                // ModalCount leaves tutorial pages out, so 0 means the edition page has closed.
                Wait(() => List("Animals")?.ENTRY_COUNT == 2 && ModalCount() == 0);
                Assert.Contains(app.Host.Dialogs, x => x.EndsWith("(1): 猫"));
                // Words sorts the stored words, so the expected array is in sort order, not in the
                // order they were typed.
                Assert.Equal(new[] { "中国", "你好" }, Words("Animals"));

                // Edited from its swipe: the words are rewritten.
                Ui(() => Lists.SwipeItem(List("Animals"), Swipe.Right, 150));
                // A right swipe of 150 reopens the edition of the same list.
                edition = TopModal<StudyListViewEdition>();
                Ui(() =>
                {
                    edition.FindByName<Editor>("entryWords").Text = "谢谢 再见 中国";
                    Click(edition.FindByName<Button>("buttonOK"));
                });
                // The edit replaces the word set, so three words remain, not the two earlier ones
                // plus three.
                Wait(() => ModalCount() == 0 && Words("Animals").Count == 3);

                // Duplicated and reset from the edition's toolbar.
                Ui(() => Lists.SwipeItem(List("Animals"), Swipe.Right, 150));
                // The host picks this queued answer when the app shows its choice dialog, so it
                // has to be queued before the toolbar item is activated.
                app.Host.Answers.Enqueue(Text.ListDuplicate);
                var page = TopModal<StudyListViewEdition>().ParentContentPage;
                Ui(() => Activate(page, "duplicate"));
                // The copy's name is the list name followed by the localized copy suffix.
                string copy = "Animals - " + Localization.Label.ListCopy;
                Wait(() => List(copy) != null && ModalCount() == 0);
                Assert.Equal(3, Words(copy).Count);

                // Deleted from its left swipe.
                app.Host.Answers.Enqueue(Text.DeleteList);
                // A left swipe asks for confirmation, which is answered by the DeleteList text
                // queued just before.
                Ui(() => Lists.SwipeItem(List(copy), Swipe.Left, 150));
                // Checks the home row and the database row, so a list only hidden from view would
                // fail.
                Wait(() => List(copy) == null && StoredList(copy) == null);
                app.Host.Answers.Enqueue(Text.DeleteList);
                Ui(() => Lists.SwipeItem(List("Animals"), Swipe.Left, 150));
                Wait(() => List("Animals") == null && StoredList("Animals") == null);
            });
        }

        [Fact]
        public void AListsPageShowsWordsAndCharactersSearchesExcludesAndRemovesWords()
        {
            // OpenList returns only once the loading indicator is hidden and the words list has
            // items.
            var page = OpenList("First words");
            var words = Ui(() => page.FindByName<CustomListView>("listViewWords"));
            Assert.Equal("13", Ui(() => page.FindByName<Label>("LabelWordCount").Text));
            Assert.Equal(13, Ui(() => words.DataSource.Items.Count));

            // The characters tab holds each character of the words once.
            Ui(() => page.FindByName<SfSegmentedControl>("TabView").SelectedIndex = 1);
            var characters = Ui(() => page.FindByName<CustomListView>("listViewCharacters"));
            Wait(() => characters.DataSource.Items.Count > 0);
            var shown = Ui(() => Items<DrawingStudy>(characters).Select(x => x.WORD).ToList());
            // Each row of the characters tab is a single character, and the next assertion checks
            // that no character appears twice.
            Assert.All(shown, x => Assert.Equal(1, x.Length));
            Assert.Equal(shown.Count, shown.Distinct().Count());
            Assert.Contains("你", shown);
            Ui(() => page.FindByName<SfSegmentedControl>("TabView").SelectedIndex = 0);

            // A search matches the translation.
            Ui(() => page.FindByName<DoneSearchBar>("searchBar").Text = "hello");
            // Only 你好 has a translation matching "hello", so exactly one row is displayed.
            Wait(() => words.DataSource.DisplayItems.OfType<DrawingStudy>().Select(x => x.WORD).SequenceEqual(new[] { "你好" }));
            Ui(() => page.FindByName<DoneSearchBar>("searchBar").Text = "");
            // Clearing the search brings back all 13 rows.
            Wait(() => words.DataSource.DisplayItems.OfType<DrawingStudy>().Count() == 13);

            // In edit mode a tap excludes a word, in the database too.
            var study = Ui(() => Items<DrawingStudy>(words).First(x => x.WORD == "老师"));
            // The "check" toolbar icon puts the page in edit mode, and "ok" below ends it. Outside
            // edit mode a tap opens the word's details instead, as the end of this test shows.
            Ui(() => Activate(page.ParentContentPage, "check"));
            Ui(() => words.TapItem(study));
            // No Wait is needed here: the Action form of Ui has already waited for idle, so the
            // INCLUDED flag read straight from the database is the result of the tap.
            Assert.False(App.ADO.GetDrawingStudiesFromId("老师")[0].INCLUDED);
            Ui(() => words.TapItem(study));
            Assert.True(App.ADO.GetDrawingStudiesFromId("老师")[0].INCLUDED);
            Ui(() => Activate(page.ParentContentPage, "ok"));

            // A right swipe removes a word from the list.
            app.Host.Answers.Enqueue(Text.RemoveItem);
            // The right swipe asks for confirmation, answered by the queued RemoveItem text.
            Ui(() => words.SwipeItem(study, Swipe.Right, 150));
            Wait(() => !Words("First words").Contains("老师") && words.DataSource.Items.Count == 12);
            // Puts the removed word back in the database so later tests see First words with 13
            // words again.
            App.ADO.AddDrawingStudy(StoredList("First words").LIST_ID, "老师", null);

            // The state button takes the list out of study and back.
            Ui(() => Click(Descendants<Button>(words).Single(x => x.ClassId == Localization.Label.ListStateActive)));
            // The state button's ClassId changes from the active label to the inactive label as
            // the list's STUDY flag is cleared.
            Wait(() => !StoredList("First words").STUDY && Descendants<Button>(words).Any(x => x.ClassId == Localization.Label.ListStateInactive));
            Ui(() => Click(Descendants<Button>(words).Single(x => x.ClassId == Localization.Label.ListStateInactive)));
            Wait(() => StoredList("First words").STUDY && Header.ButtonEnabled);

            // A tap opens the word's details.
            Ui(() => words.TapItem(Items<DrawingStudy>(words).First()));
            // Word details open as a modal NavigationPage. The modal and then the list page are
            // popped, so the home is on top again.
            Wait(() => Draw.Navigation.ModalStack.LastOrDefault() is NavigationPage top && top.CurrentPage is WordDetailsView);
            Ui(() => Draw.Navigation.PopModalAsync(false));
            Ui(() => Draw.Navigation.PopAsync(false));
        }

        [Fact]
        public void AListsPageReloadsItsWordsWhileItIsLaidOut()
        {
            var page = OpenList("First words");
            var error = app.Host.MainThread.LastError;
            for (int i = 0; i < 100; i++)
            {
                // One hundred LoadWords calls go through the main thread's Run, and the test then
                // waits for idle. The page must take these overlapping reloads without an error
                // reaching the main thread.
                app.Host.MainThread.Run(() => page.LoadWords());
            }
            app.Host.WaitIdle();
            Assert.Same(error, app.Host.MainThread.LastError);
            Ui(() => Draw.Navigation.PopAsync(false));
        }

        [Fact]
        public void TheServerSegmentListsTheServersListsAndDownloadsOne()
        {
            // Segment 1 is the server segment. The fixture's server offers three lists there, as
            // the next wait expects.
            Segment(1);
            var server = Ui(() => Draw.FindByName<CustomListView>("listViewServerLists"));
            Wait(() => server.DataSource.Items.Count == 3);
            // The header of the server list shows 3 as its TodayValue.
            Assert.Equal("3", Ui(() => ((HeaderData)server.BindingContext).TodayValue));

            // A server list's page shows the words the server sends.
            var greetings = Ui(() => Items<DrawingList>(server).Single(x => x.NAME == "HSK 1 — Greetings"));
            Assert.False(greetings.IsDownloaded);
            var page = Ui(() =>
            {
                server.TapItem(greetings);
                // The tap pushes the list's page, and ViewOf gives the view held by the page at
                // the top of the navigation stack.
                return (StudyListView)AppHost.ViewOf(Draw.Navigation.NavigationStack.Last());
            });
            var words = Ui(() => page.FindByName<CustomListView>("listViewWords"));
            // The server sends ten words for this list.
            Wait(() => words.DataSource.Items.Count == 10);
            Ui(() => page.FindByName<SfSegmentedControl>("TabView").SelectedIndex = 1);
            Wait(() => Items<DrawingStudy>(page.FindByName<CustomListView>("listViewCharacters")).Any(x => x.WORD == "谢"));
            Ui(() => page.FindByName<SfSegmentedControl>("TabView").SelectedIndex = 0);
            // The download button sits inside the words list view and is found by its localized
            // text.
            var download = Ui(() => Descendants<Button>(words).Single(x => x.Text == Text.DownloadAudio));

            // Downloading is for subscribers.
            FreeUsersMeetTheSubscriptionMessage(() => Click(download));
            Subscribed(() =>
            {
                Ui(() => Click(download));
                // The download dialog is a popup whose content is a GroupView wrapping the dialog
                // view, which is reached through its View property.
                var popup = Ui(() => Forms9Patch.PopupBase.VisiblePopups.Last());
                var dialog = Ui(() => (DownloadStudyListView)((GroupView)popup.Content).View);
                // Its title is not a light one.
                Assert.Equal(Application.Current.Resources["defaultTextColor"], Ui(() => ((GroupView)popup.Content).FindByName<Label>("TitleLabel").TextColor));
                Ui(() => Click(dialog.FindByName<Button>("okButton")));
                // StoredLists reads outside the app's cache because the download stores the list
                // off the main thread. The list is matched by UUID because the name could differ.
                Wait(() => StoredLists().Any(x => x.UUID == greetings.UUID) && List("HSK 1 — Greetings") != null);
            });
            var stored = App.ADO.GetDrawingLists().Single(x => x.UUID == greetings.UUID);
            // All ten server words are stored. Distinct guards against a word stored more than
            // once.
            Assert.Equal(10, App.ADO.GetDrawingStudies(stored, true).Select(x => x.WORD).Distinct().Count());
            Wait(() => File.Exists(app.Server.Service.DownloadsFile));
            // The fixture's service records downloads in a file, and the downloaded list's UUID
            // must appear there.
            Assert.Contains(greetings.UUID, File.ReadAllText(app.Server.Service.DownloadsFile));

            Ui(() => Draw.Navigation.PopAsync(false));
            Segment(0);
            // Deleting the downloaded list and reloading gives later tests the home without it.
            App.ADO.DeleteDrawingList(stored.LIST_ID);
            Reload();
        }

        [Fact]
        public void ExportWritesAPdfACsvAndAnEmail()
        {
            var page = OpenList("First words");
            // Exports are written to the Download folder under external storage. The PDF and CSV
            // names are taken from the list name.
            string downloads = Path.Combine(Android.OS.Environment.ExternalStorageFolder, "Download");

            // The items as a PDF (one page, pinyin and translations drawn) and as a CSV.
            var export = OpenExport(page, Text.ExportItems);
            // A page shown over the export and closed again leaves it a document to export.
            var viewer = Ui(() => export.FindByName<Syncfusion.SfPdfViewer.XForms.SfPdfViewer>("pdfViewerControl"));
            // Pushing and popping a blank modal page over the export checks that the viewer still
            // has an input stream afterwards.
            Ui(() => Draw.Navigation.PushModalAsync(new ContentPage(), false));
            Ui(() => Draw.Navigation.PopModalAsync(false));
            Wait(() => viewer.InputFileStream != null);
            Subscribed(() =>
            {
                // The export button asks for a format, and each queued answer picks one: the PDF
                // first, then the CSV.
                app.Host.Answers.Enqueue(Text.ExportPDF);
                Ui(() => Click(export.FindByName<Button>("exportButton")));
                Wait(() => File.Exists(Path.Combine(downloads, "First words.pdf")));
                app.Host.Answers.Enqueue(Text.ExportCSV);
                Ui(() => Click(export.FindByName<Button>("exportButton")));
                Wait(() => File.Exists(Path.Combine(downloads, "First words.csv")));
            });
            // ReadPdf decodes the text strings drawn in the PDF, so pinyin and translations can be
            // asserted as plain strings.
            var (pages, texts) = ReadPdf(Path.Combine(downloads, "First words.pdf"));
            Assert.Equal(1, pages);
            Assert.Contains("nǐ hǎo", texts);
            Assert.Contains("hello,hi", texts);
            // A CSV row is the word, pinyin and translations separated by semicolons, with a
            // trailing semicolon.
            Assert.Contains("你好;nǐ hǎo;hello,hi;", File.ReadAllLines(Path.Combine(downloads, "First words.csv")));

            // Free users meet the subscription message, and the export closes.
            FreeUsersMeetTheSubscriptionMessage(() => Click(export.FindByName<Button>("exportButton")));
            // Once a free user dismisses the message, no modal remains, so the export page has
            // closed.
            Wait(() => ModalCount() == 0);

            // A writing sheet of the list's characters.
            File.Delete(Path.Combine(downloads, "First words.pdf"));
            // The earlier PDF has been deleted first, so the File.Exists wait below only succeeds
            // once the writing sheet has been written.
            export = OpenExport(page, Text.ExportWritingSheet);
            Subscribed(() =>
            {
                Ui(() => Click(export.FindByName<Button>("exportButton")));
                Wait(() => File.Exists(Path.Combine(downloads, "First words.pdf")));
            });
            // The sheet's page count depends on the characters, so only at least one page is
            // required.
            Assert.True(ReadPdf(Path.Combine(downloads, "First words.pdf")).Pages >= 1);
            Ui(() => Draw.Navigation.PopModalAsync(false));

            // An e-mail of the words, one per line.
            app.Host.Answers.Enqueue(Text.ExportMail);
            // With the ExportMail answer queued, sharing composes an e-mail instead of opening the
            // export page. The CRLF before 你好 shows the words are on separate lines.
            Ui(() => Activate(page.ParentContentPage, "share"));
            Assert.Contains("\r\n你好", Xamarin.Essentials.Email.Composed.Last().Body);
            Ui(() => Draw.Navigation.PopAsync(false));
        }

        [Fact]
        public void StatisticsFromTheDrawerShowTheHistorysSeries()
        {
            // The history tables are read directly. The month table is emptied, and two days of
            // history are inserted with distinct counts; the second day's DRAWN_RIGHT of 5 and
            // PINYIN_WRONG of 4 are the values looked for in the charts.
            var connection = Classes.ADO.GetConnection();
            connection.Execute("DELETE FROM DRAWING_HISTORY_MONTH");
            App.ADO.InsertChartData(ChartDataType.Day, new HistoryData { HISTORY_YEAR = 2020, HISTORY_DAY = new DateTime(2020, 1, 1).Ticks, DRAWN_RIGHT = 3, DRAWN_WRONG = 1, PINYIN_RIGHT = 2, HISTORY_TIME = 60 }, connection);
            App.ADO.InsertChartData(ChartDataType.Day, new HistoryData { HISTORY_YEAR = 2020, HISTORY_DAY = new DateTime(2020, 1, 2).Ticks, DRAWN_RIGHT = 5, DRAWN_WRONG = 2, PINYIN_WRONG = 4, HISTORY_TIME = 90 }, connection);
            connection.CloseConnection();

            // Free users meet the subscription message.
            OpenStatisticsFromTheDrawer();
            // On the free plan the drawer's statistics button shows the subscription message
            // instead of the statistics.
            SubscriptionMessageIsShownAndClosed();

            Subscribed(() => OpenStatisticsFromTheDrawer());
            var statistics = TopModal<StatisticsView>();
            var right = Ui(() => statistics.FindByName<ChartSeries>("SeriesCountWritingRight"));
            Wait(() => right.Points.Count >= 2);
            // A day's x label is the day, an abbreviated month, then the year on a second line
            // after CRLF.
            var day = Ui(() => right.Points.Single(x => (string)x.XValue == "2 Jan.\r\n2020"));
            Assert.Equal(5, day.YValue);
            Assert.Contains(Ui(() => statistics.FindByName<ChartSeries>("SeriesCountPinyinWrong").Points), x => x.YValue == 4);
            Assert.False(Ui(() => statistics.FindByName<Label>("tbNoDataCombined").IsVisible));

            // Months hold no history: the charts give way to the "no data" text.
            Ui(() => statistics.FindByName<SfSegmentedControl>("TabView").SelectedIndex = 1);
            // The month table was emptied above, so the month tab shows the no-data label and
            // hides the combined chart.
            Wait(() => statistics.FindByName<Label>("tbNoDataCombined").IsVisible && !statistics.FindByName<View>("chartCombined").IsVisible);
            Ui(() => Draw.Navigation.PopModalAsync(false));
        }

        [Fact]
        public void AListIsRequestedByEmailFromTheServerSegment()
        {
            Segment(1);
            var server = Ui(() => Draw.FindByName<CustomListView>("listViewServerLists"));
            var request = Ui(() => Descendants<Button>(server).Single(x => x.Text == Localization.Label.RequestList));
            FreeUsersMeetTheSubscriptionMessage(() => Click(request));

            Subscribed(() => Ui(() => Click(request)));
            // Email.Composed keeps the messages the app composed. The last one is the list
            // request, addressed to a single recipient.
            var mail = Xamarin.Essentials.Email.Composed.Last();
            Assert.Equal("contact@appsupport.example", mail.To.Single());
            Assert.Contains(Localization.Label.RequestList, mail.Subject);
            Segment(0);
        }

        [Fact]
        public void TheWriteButtonStartsASessionUnlessTheFreeLimitsAreReached()
        {
            // Picks the list row's write button, which carries the header's button label, and
            // skips the copy inside ButtonFrame.
            var write = Ui(() => Descendants<Button>(Lists).First(x => x.Text == Header.ButtonLabel && x.Parent != Draw.FindByName<View>("ButtonFrame")));
            int sessions = App.Settings.StudySessions;
            // The queued answer must match the choice text exactly: StudyAll, plus the current
            // element count in brackets when it is above zero, such as " (12)".
            string all = Text.StudyAll + (App.Settings.CurrentElementsCount > 0 ? $" ({App.Settings.CurrentElementsCount})" : "");
            app.Host.Answers.Enqueue(all);
            Ui(() => Click(write));
            Wait(() => ModalCount() == 1);
            var session = Ui(() => ((NavigationPage)Draw.Navigation.ModalStack.Last()).CurrentPage);
            Assert.IsType<DrawCharacterView>(Ui(() => AppHost.ViewOf(session)));
            // Starting a session adds one to StudySessions.
            Assert.Equal(sessions + 1, App.Settings.StudySessions);
            Ui(() => Draw.Navigation.PopModalAsync(false));

            // Free users stop after 20 sessions, and writing after its daily maximum.
            foreach (var (studySessions, freeWriting) in new[] { (21, 0), (0, Utils.FreeWritingMaximum) })
            {
                // Two cases: 21 sessions with no writing yet, and zero sessions with writing at
                // its free daily maximum. Each must show the subscription message and open no
                // session.
                Ui(() => (App.Settings.StudySessions, App.Settings.FreeWriting) = (studySessions, freeWriting));
                FreeUsersMeetTheSubscriptionMessage(() => Click(write));
                Assert.Equal(0, ModalCount());
            }
            // Restores the session count reached above and clears the free writing count.
            Ui(() => (App.Settings.StudySessions, App.Settings.FreeWriting) = (sessions + 1, 0));
        }

        [Fact]
        public void ServerListsShowTheUnavailablePanelWhenTheServerFailsAndAlertOffline()
        {
            Segment(1);
            string address = Proxy.Connection.BaseAddress;
            // Port 1 on the loopback address is expected to refuse the connection, so the
            // restart's request to the server fails. The finally block restores the real address.
            Proxy.Connection.BaseAddress = "http://127.0.0.1:1/wcf/";
            try
            {
                Ui(() => Activate(Draw.ParentContentPage, "restart"));
                Wait(() => Draw.FindByName<View>("GridServerUnavailable").IsVisible);
            }
            finally
            {
                Proxy.Connection.BaseAddress = address;
            }
            // The connectivity plugin is set to offline, so the restart shows the network dialog
            // checked below. The finally block turns it back online.
            Plugin.Connectivity.CrossConnectivity.Current.IsConnected = false;
            try
            {
                Ui(() => Activate(Draw.ParentContentPage, "restart"));
                Assert.Contains(Text.NetworkConnection + ": " + Text.NetworkNoConnection, app.Host.Dialogs);
            }
            finally
            {
                Plugin.Connectivity.CrossConnectivity.Current.IsConnected = true;
            }
            Ui(() => Activate(Draw.ParentContentPage, "restart"));
            // After a restart back online, the unavailable panel hides and the three server lists
            // return.
            Wait(() => !Draw.FindByName<View>("GridServerUnavailable").IsVisible && Draw.FindByName<CustomListView>("listViewServerLists").DataSource.Items.Count == 3);
            Segment(0);
        }

        [Fact]
        public void AnOutdatedDownloadedListIsUpdatedProtectedListsUnlockAndProgressResets()
        {
            // A copy of a server list, older than the server's.
            var greetings = new DrawingList { NAME = "Old greetings", GROUP_NAME = "HSK", UUID = "4f4e741e-fd4e-4410-bc6f-894d98759228", DATE_UPDATE = 1, DATE_CREATION = 1, STUDY = true };
            // The insert returns the new LIST_ID, which the word insert needs. DATE_UPDATE of 1
            // makes this copy older than the server's list with the same UUID.
            greetings.LIST_ID = App.ADO.InsertDrawingLists(greetings);
            App.ADO.AddDrawingStudy(greetings.LIST_ID, "你好", null);
            Reload();
            // Reload makes the home read the new list. The wait ends once that list is flagged as
            // having an update.
            Wait(() => List("Old greetings")?.UpdateAvailable == true);

            Subscribed(() =>
            {
                // Its page offers the update, which takes the server's words.
                var page = OpenList("Old greetings");
                var update = Ui(() => Descendants<Button>(page.FindByName<CustomListView>("listViewWords")).Single(x => x.Text == Text.Update));
                app.Host.Answers.Enqueue(Text.UpdateConfirmation);
                Ui(() => Click(update));
                // The update replaces the single stored word with the server's ten.
                Wait(() => Words("Old greetings").Count == 10);
                // The update also replaces the old DATE_UPDATE.
                Assert.False(StoredList("Old greetings").DATE_UPDATE == 1);
                Ui(() => Draw.Navigation.PopAsync(false));

                // The protected list's edition is read-only until unlocked.
                Ui(() => Lists.SwipeItem(List("Old greetings"), Swipe.Right, 150));
                var edition = TopModal<StudyListViewEdition>();
                Assert.True(Ui(() => edition.FindByName<Editor>("entryWords").IsReadOnly));
                app.Host.Answers.Enqueue(Text.ListEditable);
                Ui(() => Activate(edition.ParentContentPage, "unlock"));
                // Unlocking clears the list's UUID, which no longer ties it to the server list,
                // and closes the edition.
                Wait(() => string.IsNullOrEmpty(StoredList("Old greetings").UUID) && ModalCount() == 0);

                // Reset clears the words' scores.
                var connection = Classes.ADO.GetConnection();
                // 再见 came with the update. Its level is raised directly in the database so the
                // reset has a score to clear.
                connection.Execute("UPDATE DRAWING_STUDY SET DRAWING_LEVEL = 5 WHERE STUDY_ID = '再见'");
                connection.CloseConnection();
                Ui(() => Lists.SwipeItem(List("Old greetings"), Swipe.Right, 150));
                edition = TopModal<StudyListViewEdition>();
                app.Host.Answers.Enqueue(Text.ResetProgression);
                Ui(() => Activate(edition.ParentContentPage, "refresh"));
                Wait(() => App.ADO.GetDrawingStudiesFromId("再见")[0].DRAWING_LEVEL == 0);
                Ui(() => Draw.Navigation.PopModalAsync(false));
            });
            // Removes the inserted list and reloads, so the home is as it was before the test.
            App.ADO.DeleteDrawingList(StoredList("Old greetings").LIST_ID);
            Reload();
        }

        [Fact]
        public void TheListsOfAWordAddItAndACancelledRemovalKeepsIt()
        {
            // The selection view is built for the stored study row of 老師, taken from the first row
            // returned.
            var study = App.ADO.GetDrawingStudiesFromId("老师")[0];
            // The selection view is hosted in a new content page pushed as a modal, the same way
            // TopModal finds other modals.
            var page = new MainContentPage(true);
            Ui(() =>
            {
                page.Content = new DrawingListSelectionView(Draw.ParentNavigationPage, page, study);
                Draw.Navigation.PushModalAsync(new CustomNavigationPage(page));
            });
            var view = TopModal<DrawingListSelectionView>();
            var lists = Ui(() => view.FindByName<CustomListView>("listViewLists"));
            Wait(() => Items<DrawingList>(lists).Any(x => x.NAME == "First words"));
            var firstWords = Ui(() => Items<DrawingList>(lists).Single(x => x.NAME == "First words"));
            // 老师 belongs to First words, so that list starts out toggled.
            Assert.True(firstWords.IsToggled);

            // Removal asks first; cancelled, the word stays in the list and shown as in it.
            Ui(() => lists.TapItem(firstWords));
            // No answer is queued for this first tap, so the confirmation is not accepted, and
            // both the switch and the stored word stay.
            Assert.True(firstWords.IsToggled);
            Assert.Contains("老师", Words("First words"));
            app.Host.Answers.Enqueue(Text.RemoveItem);
            Ui(() => lists.TapItem(firstWords));
            Assert.False(firstWords.IsToggled);
            Assert.DoesNotContain("老师", Words("First words"));
            // A third tap adds the word back, without a confirmation being answered.
            Ui(() => lists.TapItem(firstWords));
            Assert.True(firstWords.IsToggled);
            Assert.Contains("老师", Words("First words"));
            Ui(() => Draw.Navigation.PopModalAsync(false));
        }

        [Fact]
        public void TheFavouritesSwitchWorksWhenItsListAppearsAfterTheHome()
        {
            var error = app.Host.MainThread.LastError;
            // The home loads without favourites; then a word is favourited in the dictionary.
            Reload();
            var search = Ui(() => HomePage.DictionaryView.FindByName<DoneSearchBar>("searchBar"));
            ToggleFavourite("你好");
            // The favourites row only appears on the home after a word has been favourited.
            Wait(() => Items<DrawingList>(Lists).Any(x => x.ListType == DrawingListType.Favorites));
            var favorites = Ui(() => Items<DrawingList>(Lists).Single(x => x.ListType == DrawingListType.Favorites));
            bool study = App.Settings.StudyFavoriteList;
            // Toggles to the opposite of the saved setting and then back, so StudyFavoriteList
            // ends as it started.
            foreach (bool toggled in new[] { !study, study })
            {
                Ui(() => Descendants<Switch>(ItemView(Lists, favorites)).Single().IsToggled = toggled);
                Wait(() => App.Settings.StudyFavoriteList == toggled);
            }
            // The refreshes that follow a toggle end before the word is unfavourited.
            app.Host.WaitIdle(500);
            ToggleFavourite("你好");
            // Clears the dictionary search that ToggleFavourite left filled.
            Ui(() => search.Text = "");
            Assert.Same(error, app.Host.MainThread.LastError);
        }

        [Fact]
        public void AListsCharactersCarryTheirPinyin()
        {
            var page = OpenList("First words");
            var error = app.Host.MainThread.LastError;
            Ui(() => page.FindByName<SfSegmentedControl>("TabView").SelectedIndex = 1);
            var characters = Ui(() => page.FindByName<CustomListView>("listViewCharacters"));
            Wait(() => Items<DrawingStudy>(characters).Any(x => x.WORD == "你"));
            // Characters carry their pinyin with tone marks. The next assertion checks that no
            // character is missing pinyin.
            Assert.Equal("nǐ", Ui(() => Items<DrawingStudy>(characters).Single(x => x.WORD == "你").Pinyin));
            Assert.DoesNotContain(Ui(() => Items<DrawingStudy>(characters).ToList()), x => string.IsNullOrEmpty(x.Pinyin));
            Ui(() => Draw.Navigation.PopAsync(false));
            Assert.Same(error, app.Host.MainThread.LastError);
        }

        [Fact]
        public void RemovingAWordFromAListsPageLowersItsWordCount()
        {
            var page = OpenList("First words");
            var error = app.Host.MainThread.LastError;
            var words = Ui(() => page.FindByName<CustomListView>("listViewWords"));
            app.Host.Answers.Enqueue(Text.RemoveItem);
            Ui(() => words.SwipeItem(Items<DrawingStudy>(words).First(x => x.WORD == "老师"), Swipe.Right, 150));
            // The home's refresh has ended (buttons back) before the word goes back in its list.
            Wait(() => page.FindByName<Label>("LabelWordCount").Text == "12" && Header.ButtonEnabled);
            // Puts 老师 back in First words before the page is popped and the home is reloaded.
            App.ADO.AddDrawingStudy(StoredList("First words").LIST_ID, "老师", null);
            Ui(() => Draw.Navigation.PopAsync(false));
            Reload();
            Assert.Same(error, app.Host.MainThread.LastError);
        }

        [Fact]
        public void RemovingAFavouriteLowersTheFavouritesPagesWordCount()
        {
            var error = app.Host.MainThread.LastError;
            var search = Ui(() => HomePage.DictionaryView.FindByName<DoneSearchBar>("searchBar"));
            ToggleFavourite("山");
            ToggleFavourite("水");
            // The favourites row is opened through its localized list name.
            var page = OpenList(Text.StudyFavorites);
            var count = Ui(() => page.FindByName<Label>("LabelWordCount").Text);
            // The page's count label matches the favourites count stored in the database.
            Assert.Equal(App.ADO.GetFavoriteCount().ToString(), count);
            var words = Ui(() => page.FindByName<CustomListView>("listViewWords"));
            // Removing from the favourites page confirms with DeleteItem, not RemoveItem.
            app.Host.Answers.Enqueue(Text.DeleteItem);
            Ui(() => words.SwipeItem(Items<DrawingStudy>(words).First(x => x.WORD == "水"), Swipe.Right, 150));
            // The count must fall by exactly one from the value read before the swipe.
            Wait(() => page.FindByName<Label>("LabelWordCount").Text == (int.Parse(count) - 1).ToString() && Header.ButtonEnabled);
            Ui(() => Draw.Navigation.PopAsync(false));
            // 水 was already removed by the swipe, so only 山 still needs to be unfavourited.
            ToggleFavourite("山");
            Ui(() => search.Text = "");
            Assert.Same(error, app.Host.MainThread.LastError);
        }

        [Fact]
        public void ADownloadedListIsStoredUnderTheNameAndGroupTyped()
        {
            var error = app.Host.MainThread.LastError;
            // The server's Nature list holds ten words, which OpenServerList waits for.
            var page = OpenServerList("Nature", 10);
            var words = Ui(() => page.FindByName<CustomListView>("listViewWords"));
            Subscribed(() =>
            {
                Ui(() => Click(Descendants<Button>(words).Single(x => x.Text == Text.DownloadAudio)));
                var dialog = Ui(() => (DownloadStudyListView)((GroupView)Forms9Patch.PopupBase.VisiblePopups.Last().Content).View);
                Ui(() =>
                {
                    dialog.FindByName<Entry>("entryListName").Text = "My nature";
                    dialog.FindByName<Entry>("entryGroupeName").Text = "Mine";
                    Click(dialog.FindByName<Button>("okButton"));
                });
                // The stored list must carry both the typed name and the typed group.
                Wait(() => StoredList("My nature")?.GROUP_NAME == "Mine" && List("My nature") != null);
            });
            Assert.Same(error, app.Host.MainThread.LastError);
            Ui(() => Draw.Navigation.PopAsync(false));
            Segment(0);
            App.ADO.DeleteDrawingList(StoredList("My nature").LIST_ID);
            Reload();
        }

        [Fact]
        public void AServerListsCharactersAreTranslatedInTheAppsLanguage()
        {
            var error = app.Host.MainThread.LastError;
            // The server's Family and friends list holds eleven words.
            var page = OpenServerList("Family and friends", 11);
            Ui(() => page.FindByName<SfSegmentedControl>("TabView").SelectedIndex = 1);
            var characters = Ui(() => page.FindByName<CustomListView>("listViewCharacters"));
            Wait(() => Items<DrawingStudy>(characters).Any(x => x.WORD == "爱"));
            // A character's translations are joined with commas in the app's language.
            Assert.Equal("to love,love", Ui(() => Items<DrawingStudy>(characters).Single(x => x.WORD == "爱").Translations));
            Ui(() => Draw.Navigation.PopAsync(false));
            Segment(0);
            Assert.Same(error, app.Host.MainThread.LastError);
        }

        [Fact]
        public void TheDrawersToneOptionsRedrawTheHomesProgressBars()
        {
            var error = app.Host.MainThread.LastError;
            // The "menu" toolbar icon opens the drawer as a popup. Its last Frame's content holds
            // the options.
            Ui(() => Activate(Draw.ParentContentPage, "menu"));
            var drawer = Ui(() => Forms9Patch.PopupBase.VisiblePopups.Select(x => x.Content).OfType<Frame>().Last().Content);
            // Each option is tapped twice so the settings end as they started. After each tap the
            // second progress bar must be visible only when tones are learned and progression is
            // not combined.
            foreach (string option in new[] { "switchCombineProgression", "switchCombineProgression", "switchLearnTone", "switchLearnTone" })
            {
                Ui(() => drawer.FindByName<SfCheckBox>(option).Tap());
                Wait(() => Header.Progress2Visible == (App.Settings.LearnTone && !App.Settings.CombineProgression));
            }
            Ui(() => Click(drawer.FindByName<Button>("ButtonClose")));
            Assert.Same(error, app.Host.MainThread.LastError);
        }

        #region Helpers

        /// <summary>
        /// Fails the test when the host's WaitFor returns false.
        /// </summary>
        private void Wait(Func<bool> condition) => Assert.True(app.Host.WaitFor(condition));

        private void FreeUsersMeetTheSubscriptionMessage(Action open)
        {
            Ui(open);
            SubscriptionMessageIsShownAndClosed();
        }

        private void SubscriptionMessageIsShownAndClosed()
        {
            // Passes if any visible popup wraps the subscription message in a GroupView. All
            // visible popups are then hidden, so none is left over for the next step.
            Assert.True(Ui(() => Forms9Patch.PopupBase.VisiblePopups.Any(x => x.Content is GroupView group && group.View is Parts.Parameters.Views.SubscriptionMessageView)));
            Ui(() => Forms9Patch.PopupBase.VisiblePopups.ToList().ForEach(x => x.IsVisible = false));
        }

        /// <summary>
        /// Searches a word in the Dictionary tab and swipes its result right, which favourites or
        /// unfavourites it; waits for the Study home's refresh to end.
        /// </summary>
        private void ToggleFavourite(string word)
        {
            // The dictionary tab's search bar and results list, found on the home page.
            var search = Ui(() => HomePage.DictionaryView.FindByName<DoneSearchBar>("searchBar"));
            var results = Ui(() => HomePage.DictionaryView.FindByName<CustomListView>("listViewDictionary"));
            Ui(() => search.Text = word);
            Wait(() => Items<DictionaryEntry>(results).Any(x => x.SIMPLIFIED == word));
            // A right swipe of 120 on the first result whose simplified form is the word toggles
            // its favourite state.
            Ui(() => results.SwipeItem(Items<DictionaryEntry>(results).First(x => x.SIMPLIFIED == word), Swipe.Right, 120));
            Wait(() => Header.ButtonEnabled);
        }

        /// <summary>
        /// Index 0 is the home's lists and index 1 the server lists, as the tests use them.
        /// </summary>
        private void Segment(int index) => Ui(() => Draw.ParentContentPage.SetSelectedSegment(index));

        /// <summary>
        /// Runs LoadLists on the main thread and refreshes the home's lists from the database.
        /// </summary>
        private void Reload() => app.Host.MainThread.Run(async () => { await Draw.LoadLists(null); return 0; });

        /// <summary>
        /// Single throws if the All row is missing or appears more than once.
        /// </summary>
        private static int AllCount() => Items<DrawingList>(Lists).Single(x => x.ListType == DrawingListType.All).ENTRY_COUNT;

        /// <summary>
        /// Reads DataSource.Items, so rows hidden by a search still count.
        /// </summary>
        private static IEnumerable<T> Items<T>(Syncfusion.ListView.XForms.SfListView list) => list.DataSource.Items.OfType<T>();

        /// <summary>
        /// The strings of the app's current language, so queued answers and button texts match what
        /// the app shows.
        /// </summary>
        private static LanguageData Text => Localization.Language[App.Language];

        /// <summary>
        /// Read again on every use, so it follows a rebuilt home page.
        /// </summary>
        private static DrawView Draw => HomePage.DrawView;

        private static CustomListView Lists => Draw.FindByName<CustomListView>("listViewLists");

        /// <summary>
        /// The header data the lists view is bound to, holding the progress labels and the button
        /// state.
        /// </summary>
        private static HeaderData Header => (HeaderData)Lists.BindingContext;

        /// <summary>
        /// Returns null when no home row has the name, which the deletion waits rely on.
        /// </summary>
        private static DrawingList List(string name) => Items<DrawingList>(Lists).FirstOrDefault(x => x.NAME == name);

        /// <summary>
        /// Same lookup against the database; null once the list has been deleted.
        /// </summary>
        private DrawingList StoredList(string name) => StoredLists().FirstOrDefault(x => x.NAME == name);

        /// <summary>
        /// The lists in the database, read outside the app's shared cache: the app stores some
        /// (a downloaded list) off the main thread while a test polls.
        /// </summary>
        private List<DrawingList> StoredLists() => app.Read(connection => App.ADO.GetDrawingLists(-1, connection));

        /// <summary>
        /// Taps a list of the home and returns its page, once loaded.
        /// </summary>
        private StudyListView OpenList(string name)
        {
            // The tapped list's page is pushed onto the navigation stack, and the test waits for
            // its view to be on top.
            Ui(() => Lists.TapItem(List(name)));
            Wait(() => AppHost.ViewOf(Draw.Navigation.NavigationStack.Last()) is StudyListView);
            // Lays out the new page as the platform would when it appears, before its loaded state
            // is read.
            app.Host.Layout();
            var page = Ui(() => (StudyListView)AppHost.ViewOf(Draw.Navigation.NavigationStack.Last()));
            // The page counts as loaded when its waiting indicator is hidden and the words list
            // has items.
            Wait(() => !page.FindByName<WaitingIndicator>("ActivityIndicator1").IsVisible && page.FindByName<CustomListView>("listViewWords").DataSource.Items.Count > 0);
            return page;
        }

        /// <summary>
        /// Taps a list of the server segment and returns its page, once its words are loaded.
        /// </summary>
        private StudyListView OpenServerList(string name, int wordCount)
        {
            Segment(1);
            var server = Ui(() => Draw.FindByName<CustomListView>("listViewServerLists"));
            // The three server lists must be present before a list can be tapped by name.
            Wait(() => server.DataSource.Items.Count == 3);
            Ui(() => server.TapItem(Items<DrawingList>(server).Single(x => x.NAME == name)));
            var page = Ui(() => (StudyListView)AppHost.ViewOf(Draw.Navigation.NavigationStack.Last()));
            // Waits for the exact word count, since the words arrive from the server after the
            // page is pushed.
            Wait(() => page.FindByName<CustomListView>("listViewWords").DataSource.Items.Count == wordCount);
            return page;
        }

        private ExportView OpenExport(StudyListView page, string kind)
        {
            // The share action asks which kind of export to make, and the queued answer selects
            // it.
            app.Host.Answers.Enqueue(kind);
            Ui(() => Activate(page.ParentContentPage, "share"));
            var export = TopModal<ExportView>();
            // Waits until the PDF preview has a document stream before the export is used.
            Wait(() => export.FindByName<Syncfusion.SfPdfViewer.XForms.SfPdfViewer>("pdfViewerControl").InputFileStream != null);
            return export;
        }

        /// <summary>
        /// A PDF's page count and the strings it draws. Each string is decoded with every font's
        /// ToUnicode map (the fonts' codes differ, one of the decodings is the text).
        /// </summary>
        private static (int Pages, List<string> Texts) ReadPdf(string file)
        {
            byte[] pdf = File.ReadAllBytes(file);
            // Latin1 maps each byte to one char, so positions in the string equal byte offsets in
            // the array, and the match index can be used in the byte array.
            string raw = System.Text.Encoding.Latin1.GetString(pdf);
            var streams = new List<string>();
            // The lookbehind stops "endstream" from matching, so each match is the start of a
            // stream's data.
            foreach (Match m in Regex.Matches(raw, "(?<!end)stream\r?\n"))
            {
                int start = m.Index + m.Length;
                try
                {
                    // Decompresses the bytes from the end of the match up to the next "endstream".
                    using var input = new ZLibStream(new MemoryStream(pdf, start, raw.IndexOf("endstream", start, StringComparison.Ordinal) - start), CompressionMode.Decompress);
                    using var output = new MemoryStream();
                    input.CopyTo(output);
                    streams.Add(System.Text.Encoding.Latin1.GetString(output.ToArray()));
                }
                catch (InvalidDataException)
                {
                }
            }
            // bfchar lines map a code, bfrange lines a run of codes.
            var maps = streams.Where(x => x.Contains("begincmap")).Select(cmap =>
            {
                var map = new Dictionary<int, char>();
                // Matches one-code lines "<src> <dst>" and range lines "<lo> <hi> <dst>", each
                // value four hex digits.
                foreach (Match m in Regex.Matches(cmap, @"^<(\w{4})> <(\w{4})>(?: <(\w{4})>)?$", RegexOptions.Multiline))
                {
                    // v holds two values for a one-code line and three for a range line.
                    int[] v = m.Groups.Values.Skip(1).Where(g => g.Success).Select(g => Convert.ToInt32(g.Value, 16)).ToArray();
                    // The range runs from the first code to the second one, or covers the single
                    // code. The target is the last value shifted by the offset. Example: <0003>
                    // <0005> <0041> maps 3 to A, 4 to B and 5 to C, and <0007> <4F60> maps 7 to 你.
                    for (int code = v[0]; code <= (v.Length == 3 ? v[1] : v[0]); code++)
                    {
                        map[code] = (char)(v[^1] + code - v[0]);
                    }
                }
                return map;
            }).ToList();
            // Each hex string drawn with Tj is cut into four-digit codes and decoded once per map.
            // Unknown codes become '?', so each drawn string yields one candidate per font map,
            // and the assertions look for the readable one.
            var texts = streams.SelectMany(x => Regex.Matches(x, @"<(\w+)> Tj").Select(m => m.Groups[1].Value))
                .SelectMany(hex => maps.Select(map => new string(Enumerable.Range(0, hex.Length / 4)
                    .Select(i => map.GetValueOrDefault(Convert.ToInt32(hex.Substring(i * 4, 4), 16), '?')).ToArray())))
                .ToList();
            // A newline must follow "/Type /Page" directly, so "/Type /Pages" entries are not
            // counted as pages.
            return (Regex.Matches(raw, "/Type /Page\n").Count, texts);
        }

        private void OpenStatisticsFromTheDrawer()
        {
            Ui(() => Activate(Draw.ParentContentPage, "menu"));
            var drawer = Ui(() => Forms9Patch.PopupBase.VisiblePopups.Select(x => x.Content).OfType<Frame>().Last().Content);
            // Opens the drawer and clicks its statistics button. On the free plan this shows the
            // subscription message instead.
            Ui(() => Click(drawer.FindByName<Button>("ButtonStatistics")));
        }

        /// <summary>
        /// The distinct words of a stored list, sorted, read outside the app's cache.
        /// </summary>
        private List<string> Words(string list) =>
            app.Read(connection => App.ADO.GetDrawingStudies(StoredList(list), true, connection)).Select(x => x.WORD).Distinct().OrderBy(x => x).ToList();

        /// <summary>
        /// Runs the action with a paid subscription, then sets the free plan back.
        /// </summary>
        private void Subscribed(Action action)
        {
            Ui(() => App.Settings.Subscription = Subscriptions.Monthly);
            try
            {
                action();
            }
            finally
            {
                // Set back on the main thread even when the action throws.
                Ui(() => App.Settings.Subscription = Subscriptions.Free);
            }
        }

        /// <summary>
        /// Finds the toolbar item by its icon file name and activates it as a tap would. First
        /// throws if no item has that icon.
        /// </summary>
        private static void Activate(Page page, string icon) =>
            ((IMenuItemController)page.ToolbarItems.First(x => (x.IconImageSource as FileImageSource)?.File == icon)).Activate();

        /// <summary>
        /// Raises the button's Clicked event as a tap would, without touching its renderer.
        /// </summary>
        private static void Click(Button button) => ((IButtonController)button).SendClicked();

        /// <summary>
        /// Tutorial pages pushed as modals are not counted.
        /// </summary>
        private int ModalCount() => Ui(() => Draw.Navigation.ModalStack.Count(x => !(AppHost.ViewOf(x) is TutorialView)));

        /// <summary>
        /// The view of the page on top, once laid out as the platform does when a page appears.
        /// </summary>
        private T TopModal<T>() where T : View
        {
            // Lays out the modal first, so views found by name in it have their sizes and bound
            // content.
            app.Host.Layout();
            return Ui(() => (T)AppHost.ViewOf(Draw.Navigation.ModalStack.Last()));
        }

        /// <summary>
        /// Returns the function's result from the main thread without waiting for idle.
        /// </summary>
        private T Ui<T>(Func<T> func) => app.Host.MainThread.Invoke(func);

        private void Ui(Action action)
        {
            // The Action form waits for the main thread to go idle after the action, so follow-on
            // work it queued has run before the test goes on.
            app.Host.MainThread.Invoke(action);
            app.Host.WaitIdle();
        }

        /// <summary>
        /// The content of the list item whose binding context is the given object. First throws if
        /// that item is not realized.
        /// </summary>
        private static View ItemView(Syncfusion.ListView.XForms.SfListView list, object item) =>
            Descendants<Syncfusion.ListView.XForms.ListViewItem>(list).First(x => x.BindingContext == item).Content;

        /// <summary>
        /// Walks the logical children depth-first and yields each match before the matches below
        /// it.
        /// </summary>
        private static IEnumerable<T> Descendants<T>(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if (child is T found)
                {
                    yield return found;
                }
                foreach (var inner in Descendants<T>(child))
                {
                    yield return inner;
                }
            }
        }

        #endregion
    }
}
