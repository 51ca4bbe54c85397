/*
 * End-to-end tests for the parameters tab and the screens it opens: setting rows and their
 * persistence, the study tab's drawer, backup and restore, the message form and the subscription
 * flow. All UI work goes through `On` on the host's main thread. After each step the tests wait
 * for the host to go idle and then check settings, dialogs, modals or files. `Restarted` loads a
 * fresh `Settings` from the stored settings file, so a test can check that a change was really
 * saved. Tests that change settings, the database or the subscription set them back themselves, as
 * this class has no `Dispose`.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Chinese.Classes;
using Chinese.Parts.Classes;
using Chinese.Host;
using Chinese.Parts.Parameters;
using Chinese.Parts.Parameters.Views;
using Plugin.InAppBilling;
using Syncfusion.SfNumericUpDown.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xunit;
using Button = Xamarin.Forms.Button;

namespace Chinese.Tests
{
    /// <summary>
    /// The parameters tab: the settings list, the drawer's settings, backup and restore, the
    /// message to the server and the subscription screens (jobs 19, 25-28).
    /// </summary>
    [Collection("App")]
    public class ParametersTests
    {
        /// <summary>
        /// The shared fixture, which gives access to the host's main thread, data folder, dialogs,
        /// dialog answers and the test server.
        /// </summary>
        private readonly AppFixture app;

        public ParametersTests(AppFixture app)
        {
            this.app = app;
        }

        // Job 25: switches and the theme change their setting, and the stored settings give it back.
        [Fact]
        public void SettingsSwitchesAndThemeSurviveARestart()
        {
            // The three toggles are read together before any tap, so the checks below can expect
            // each value inverted.
            var view = OpenParameters();
            var before = On(() => (App.Settings.NotificationsEnabled, App.Settings.BadgeEnabled, App.Settings.ExceptionNotification));

            foreach (var key in new[] { "notifications", "badge", "bug" })
            {
                TapRow(view, key);
            }
            // Theme segment 1 is expected to select the dark theme, turn off system theme and
            // merge `DarkTheme` into the app resources.
            Segment(view, "theme", 1);

            Assert.True(On(() => App.IsDarkTheme));
            Assert.Contains(On(() => Application.Current.Resources.MergedDictionaries.ToList()), x => x is DarkTheme);
            // Reading the stored settings checks that the toggles were saved, not just changed in
            // memory.
            var stored = Restarted();
            Assert.Equal(!before.NotificationsEnabled, stored.NotificationsEnabled);
            Assert.Equal(!before.BadgeEnabled, stored.BadgeEnabled);
            Assert.Equal(!before.ExceptionNotification, stored.ExceptionNotification);
            Assert.True(stored.IsDarkTheme);
            Assert.False(stored.SystemTheme);

            // The view is fetched again rather than reused, since changing settings may have
            // replaced it. Tapping each row again puts the toggles back, and theme 0 goes back to
            // light.
            view = OpenParameters();
            foreach (var key in new[] { "notifications", "badge", "bug" })
            {
                TapRow(view, key);
            }
            Segment(view, "theme", 0);
            Assert.False(On(() => App.IsDarkTheme));
            Assert.Equal(before.NotificationsEnabled, Restarted().NotificationsEnabled);
        }

        // Job 25: the language choice rebuilds the app in that language and is kept.
        [Fact]
        public void LanguageChoiceApplies()
        {
            // Both the active localisation and the stored language setting are captured. The
            // second decides which segment restores the language at the end.
            var before = On(() => (Localization.CurrentLanguage, App.Settings.CurrentLanguage));
            Segment(OpenParameters(), "language", 1);

            Assert.Equal(Languages.French, On(() => Localization.CurrentLanguage));
            // The parameters tab's own title, the fourth home tab, shows that the interface was
            // rebuilt in French.
            Assert.Equal(Localization.Language[Languages.French].Parameters, On(() => HomePage.Instance.Children[3].Title));
            Assert.Equal(Languages.French, Restarted().CurrentLanguage);

            // The stored language's numeric value is used as the segment column to tap, which
            // restores the original language.
            Segment(OpenParameters(), "language", (int)before.Item2);
            Assert.Equal(before.Item1, On(() => Localization.CurrentLanguage));
        }

        // Job 25: reset scores, once confirmed, clears every score and the counts.
        [Fact]
        public void ResetScoresClearsTheScores()
        {
            // One study is given non-zero scores and the known count is set to 5, so the reset has
            // something to clear.
            var studyId = On(() => App.ADO.GetAllDrawingStudies().First().STUDY_ID);
            On(() => App.ADO.UpdateDrawingStudy(new DrawingStudyDocument { study_id = studyId, drawn_right = 3, pinyin_wrong = 2, drawing_level = 2, included = true, favorite_date = 0L }));
            On(() => App.Settings.KnownElementsCount = 5);

            var view = OpenParameters();
            // No answer is queued for this first tap, so the confirmation is not accepted and the
            // count stays at 5.
            TapRow(view, "reset");
            Assert.Equal(5, On(() => App.Settings.KnownElementsCount));

            // The queued answer accepts the confirmation on the second tap.
            app.Host.Answers.Enqueue(On(() => Localization.Label.ResetItems));
            TapRow(view, "reset");

            var study = On(() => App.ADO.GetAllDrawingStudies().First(x => x.STUDY_ID == studyId));
            // The three scores are summed. The sum is 0 only when each one was cleared, as none of
            // them is negative.
            Assert.Equal(0, study.DRAWN_RIGHT + study.PINYIN_WRONG + study.DRAWING_LEVEL);
            Assert.Equal(0, On(() => App.Settings.KnownElementsCount));
            // After the reset the home page holds a new parameters view, not the one the test
            // opened.
            Assert.NotSame(view, On(() => HomePage.ParametersView));
        }

        // Job 25: a locked choice shows the subscription message to free users; paid, the font
        // picker sets the Chinese font.
        [Fact]
        public void FontIsLockedForFreeUsersAndSetForPaidOnes()
        {
            var view = OpenParameters();
            TapRow(view, "font");
            // A free user's tap on the font row opens a subscription message popup instead of the
            // picker.
            var message = Find<SubscriptionMessageView>(VisiblePopup());
            Assert.NotNull(message);
            // The buy button closes every popup and opens the subscription screen as a modal. The
            // modal is closed again before the paid part.
            Click(Find<Button>(message, x => x.Text == On(() => Localization.Label.BuySubscription)));
            Assert.Empty(On(() => Forms9Patch.PopupBase.VisiblePopups.ToList()));
            Assert.IsType<SubscriptionView>(ModalView());
            CloseModals();

            var before = On(() => App.Settings.ChineseFont);
            On(() => App.Settings.Subscription = Subscriptions.Yearly);
            try
            {
                TapRow(view, "font");
                var picker = Find<MenuItemPickerView>(VisiblePopup());
                // The choice rows are the grids bound to a `MenuItem` that have a gesture
                // recognizer. The first row not toggled is the font to switch to.
                var rows = On(() => All(picker).OfType<Grid>().Where(x => x.BindingContext is MenuItem && x.GestureRecognizers.Count > 0).ToList());
                var other = rows.First(x => !((MenuItem)x.BindingContext).IsToggled);
                var font = ((MenuItem)other.BindingContext).FontFamily;
                // Only the chosen row is toggled on and all others off, so OK applies exactly that
                // font.
                On(() => rows.ForEach(x => ((MenuItem)x.BindingContext).IsToggled = x == other));
                Click(Find<Button>(picker, x => x.Text == "OK"));
                // The font is applied asynchronously, so the test waits up to 5000 for the setting
                // before checking the stored copy.
                Assert.True(app.Host.WaitFor(() => App.Settings.ChineseFont == font, 5000));
                Assert.Equal(font, Restarted().ChineseFont);
            }
            finally
            {
                // Subscription and font are put back and saved in `finally`, so later tests start
                // free and with the original font.
                On(() => { App.Settings.Subscription = Subscriptions.Free; App.Settings.ChineseFont = before; });
                On(() => App.Settings.Save());
                app.Host.WaitIdle();
            }
        }

        // Job 25: mail, links, share, rate, app settings and the tutorials.
        [Fact]
        public void RowsOpenMailLinksStoreAndTutorials()
        {
            var view = OpenParameters();
            // The mail count is taken first. `Skip` then leaves only this test's mails, and
            // `Single` requires exactly one of them.
            var mails = Xamarin.Essentials.Email.Composed.Count;
            TapRow(view, "mail");
            TapRow(view, "website");
            TapRow(view, "privacy");
            TapRow(view, "rate");
            TapRow(view, "settings");
            TapRow(view, "share");

            // The mail row is expected to address exactly one recipient.
            Assert.Equal("contact@vendor.example", Xamarin.Essentials.Email.Composed.Skip(mails).Single().To.Single());
            Assert.Contains("https://www.vendor.example", Xamarin.Essentials.Browser.Opened);
            Assert.Contains("https://www.vendor.example/index.php?page=privacy-policy&lang=en", Xamarin.Essentials.Browser.Opened);
            Assert.Contains("rate", app.Host.Device.Requests);
            Assert.Contains("settings", app.Host.Device.Requests);
            Assert.Contains(Xamarin.Essentials.Share.Requests, x => x.Uri.StartsWith("https://play.google.com/"));

            // Modals that some of these rows may have opened are closed before the dictionary
            // tutorial is checked, so `ModalView` reads the new one.
            CloseModals();
            TapRow(view, "dictionary");
            Assert.IsType<TutorialView>(ModalView());
            On(() => HomePage.Instance.Navigation.PopModalAsync(false));
            app.Host.WaitIdle();

            // Reset tutorials: the app starts again and shows the writing tutorial anew.
            On(() => App.Settings.TutorialWordDetailView = true);
            // The queued "OK" confirms the reset, which restarts the app and opens the tutorial
            // again.
            app.Host.Answers.Enqueue("OK");
            TapRow(view, "tutorial");
            Assert.False(Restarted().TutorialWordDetailView);
            Assert.IsType<TutorialView>(ModalView());
            CloseModals();
        }

        // Job 19: the study tab's drawer changes the writing settings and closes.
        [Fact]
        public void DrawerOptionsChangeTheWritingSettings()
        {
            // The drawer belongs to the study page on the first home tab. Leftover modals are
            // closed and that tab is selected before the menu is used.
            CloseModals();
            On(() => HomePage.Instance.CurrentPage = HomePage.Instance.Children[0]);
            app.Host.WaitIdle();
            var page = On(() => HomePage.DrawView.ParentContentPage);
            On(() => ((IMenuItemController)page.ToolbarItems.First(x => x.Text == "menu")).Activate());
            app.Host.WaitIdle();
            // The drawer's settings view sits inside a `Frame` in the page's navigation drawer.
            // The cast throws if that layout changes.
            var drawer = On(() => (GeneralViewParameters)((Frame)page.NavigationDrawer.Content).Content);
            var before = On(() => (App.Settings.ShowPinyin, App.Settings.LearnTone, App.Settings.DailyNewWordCount));

            On(() => drawer.FindByName<SfCheckBox>("switchShowPinyin").Tap());
            On(() => drawer.FindByName<SfCheckBox>("switchLearnTone").Tap());
            On(() => drawer.FindByName<SfNumericUpDown>("nudNewWordsNumber").Value = 25d);
            app.Host.WaitIdle();

            Assert.Equal(!before.ShowPinyin, On(() => App.Settings.ShowPinyin));
            // Learning the tone controls whether the hear-tone checkbox is enabled. Its enabled
            // state is expected to follow the inverted learn-tone value.
            Assert.Equal(!before.LearnTone, On(() => drawer.FindByName<SfCheckBox>("switchHearTone").IsEnabled));
            var stored = Restarted();
            Assert.Equal(!before.ShowPinyin, stored.ShowPinyin);
            Assert.Equal(!before.LearnTone, stored.LearnTone);
            // The number picker's value is saved as the daily count of new words.
            Assert.Equal(25, stored.DailyNewWordCount);

            Click(On(() => drawer.FindByName<Button>("ButtonClose")));
            // The close button must close the drawer popup.
            Assert.False(On(() => page.IsPopupOpened));

            // Help closes the drawer and shows the study tutorials.
            On(() => ((IMenuItemController)page.ToolbarItems.First(x => x.Text == "menu")).Activate());
            app.Host.WaitIdle();
            // Help closes the drawer and opens exactly one modal, the tutorial.
            Click(On(() => drawer.FindByName<Button>("ButtonHelp")));
            Assert.False(On(() => page.IsPopupOpened));
            Assert.Equal(1, On(() => HomePage.Instance.Navigation.ModalStack.Count));
            Assert.IsType<TutorialView>(ModalView());
            CloseModals();

            // The three drawer settings are put back and saved. This runs only when the test gets
            // this far, as it is not in a `finally`.
            On(() => { App.Settings.ShowPinyin = before.ShowPinyin; App.Settings.LearnTone = before.LearnTone; App.Settings.DailyNewWordCount = before.DailyNewWordCount; });
            On(() => App.Settings.Save());
            app.Host.WaitIdle();
        }

        // Job 26: a backup file written after some study holds the lists, studies, history and
        // settings; restored into a fresh database, it gives them back.
        [Fact]
        public void BackupFileRestoresListsAndScoresIntoAFreshDatabase()
        {
            // Some study data is created first: a new list holding an existing study, scores on
            // that study and one history record, so the backup holds more than the shipped data.
            var studyId = On(() => App.ADO.GetAllDrawingStudies().First().STUDY_ID);
            var listId = On(() => App.ADO.InsertDrawingLists(new DrawingList { NAME = "Révision|Review", DESCRIPTION = "", GROUP_NAME = "", UUID = "", STUDY = true }));
            On(() => App.ADO.AddDrawingStudy(listId, studyId, ""));
            On(() => App.ADO.UpdateDrawingStudy(new DrawingStudyDocument { study_id = studyId, drawn_right = 4, drawn_wrong = 1, pinyin_level = 3, included = true, favorite_date = 0L }));
            On(() => App.ADO.SaveHistoryData(new HistoryData { HISTORY_TIME = 60, DRAWN_RIGHT = 4, DRAWN_WRONG = 1 }));
            var before = On(() => (App.Settings.DailyNewWordCount, App.Settings.Subscription));
            // The name and study count of each list are recorded. After the restore, the lists
            // must match this in order and number.
            var lists = On(() => App.ADO.GetDrawingLists().Select(x => (x.NAME, App.ADO.GetDrawingStudiesForCloud(x).Count)).ToList());
            // The daily count is set to 17 so the restore can be shown to bring back settings from
            // the file. The subscription is set to yearly while the backup runs.
            On(() => { App.Settings.DailyNewWordCount = 17; App.Settings.Subscription = Subscriptions.Yearly; });
            try
            {
                var cloud = OpenModal("cloud");
                Click(On(() => cloud.FindByName<Button>("ButtonSaveFile")));
                var file = Path.Combine(app.Host.DataFolder, "Saved", "Chinese.cys");
                Assert.True(app.Host.WaitFor(() => File.Exists(file)));

                // A fresh data folder: the shipped database, and the setting changed back.
                var fresh = Directory.CreateDirectory(Path.Combine(app.Folder, "fresh")).FullName;
                // A new `Database` on an empty folder replaces the registered one, and the setting
                // is changed to 3. From here the app works on the fresh copy.
                On(() => { DependencyService.RegisterSingleton<Interfaces.IDatabase>(new Database(fresh)); App.Settings.DailyNewWordCount = 3; });
                // The fresh database holds no score for the study, which shows the data below
                // really came from the file.
                Assert.Equal(0, On(() => App.ADO.GetAllDrawingStudies().First(x => x.STUDY_ID == studyId).DRAWN_RIGHT));

                Plugin.FilePicker.FilePickerImplementation.PickedFilePath = file;
                // The file picker returns the saved backup, and the queued answer chooses to
                // replace the current data.
                app.Host.Answers.Enqueue(On(() => Localization.Label.CloudReplace));
                Click(On(() => cloud.FindByName<Button>("ButtonLoadFile")));
                // The restore runs in the background. The test reads list counts through its own
                // connection until they match, waiting up to 20000.
                Assert.True(app.Host.WaitFor(() => app.Read(connection => App.ADO.GetDrawingLists(-1, connection)).Count == lists.Count, 20000));
                app.Host.WaitIdle();

                Assert.Equal(lists, On(() => App.ADO.GetDrawingLists().Select(x => (x.NAME, App.ADO.GetDrawingStudiesForCloud(x).Count)).ToList()));
                // No restored list may have id 0.
                Assert.DoesNotContain(On(() => App.ADO.GetDrawingLists()), x => x.LIST_ID == 0);
                var study = On(() => App.ADO.GetAllDrawingStudies().First(x => x.STUDY_ID == studyId));
                // The scores are compared as a tuple, with the two counts cast to `long` so the
                // types match the expected values.
                Assert.Equal((4L, 1L, 3), ((long)study.DRAWN_RIGHT, (long)study.DRAWN_WRONG, study.PINYIN_LEVEL));
                Assert.NotEmpty(On(() => App.ADO.GetChartData(ChartDataType.Day)));
                Assert.Equal(17, On(() => App.Settings.DailyNewWordCount));
            }
            finally
            {
                // The picked path is cleared and the host's own database is registered again. Then
                // the test list is deleted, all scores are reset and the settings are put back and
                // saved.
                Plugin.FilePicker.FilePickerImplementation.PickedFilePath = null;
                CloseModals();
                On(() =>
                {
                    DependencyService.RegisterSingleton<Interfaces.IDatabase>(app.Host.Database);
                    App.ADO.DeleteDrawingList(listId);
                    App.ADO.ResetScores();
                    App.Settings.DailyNewWordCount = before.DailyNewWordCount;
                    App.Settings.Subscription = before.Subscription;
                });
                On(() => App.Settings.Save());
                app.Host.WaitIdle();
            }
        }

        // Job 27: a message needs a valid e-mail, reaches the server and its answer is shown.
        [Fact]
        public void MessageReachesTheServer()
        {
            var view = OpenModal("message");
            var mail = On(() => view.FindByName<Entry>("entryMail"));
            var send = On(() => view.FindByName<Button>("sendButton"));

            // Both an invalid address and a blank one must keep Send disabled.
            On(() => mail.Text = "not an address");
            Assert.False(On(() => send.IsEnabled));
            On(() => mail.Text = "   ");
            Assert.False(On(() => send.IsEnabled));

            On(() => mail.Text = "learner@mail.example");
            On(() => view.FindByName<Editor>("entryCommentary").Text = "Merci pour l'app");
            // The third message category is selected before sending.
            On(() => view.FindByName<CustomSegmentedControl>("TabView").SelectedIndex = 2);
            Click(send);

            Assert.True(app.Host.WaitFor(() => app.Host.Dialogs.Any(x => x.Contains(Localization.Label.MessageSent))));
            // The test server writes received messages to a file. The comment and the sender
            // address are both expected in it.
            var stored = File.ReadAllText(app.Server.Service.MessagesFile);
            Assert.Contains("Merci pour l'app", stored);
            Assert.Contains("learner@mail.example", stored);
            // A sent message also saves the address as the user's e-mail in the stored settings.
            Assert.Equal("learner@mail.example", Restarted().UserEmail);
            CloseModals();
        }

        // Job 28: the plans come from the store; buying and restoring end unpaid with the app's
        // messages.
        [Fact]
        public void SubscriptionListsPlansAndEndsUnpaid()
        {
            var view = OpenModal("subscription");
            var list = On(() => view.FindByName<CustomListView>("ListViewSubscriptions"));
            Assert.True(app.Host.WaitFor(() => list.ItemsSource != null));
            // Detail rows are left out. The prices of the remaining plans are expected from the
            // store in this order.
            var plans = On(() => list.ItemsSource.Cast<Subscription>().Where(x => !x.IsDetails).Select(x => x.InAppBillingProduct.LocalizedPrice).ToList());
            Assert.Equal(new[] { "$4.99", "$19.99", "$29.99" }, plans);

            var next = On(() => view.FindByName<Button>("ButtonNext"));
            // The first Next shows the plan list. The second tries a purchase, which ends in the
            // purchase error dialog when no purchase is available.
            Click(next);
            Assert.True(On(() => view.FindByName<Grid>("GridSubscriptionsList").IsVisible));
            Click(next);
            Assert.True(app.Host.WaitFor(() => app.Host.Dialogs.Any(x => x.Contains(Localization.Label.SubscriptionPurchaseError))));

            Click(On(() => view.FindByName<Button>("ButtonRestore")));
            Assert.True(app.Host.WaitFor(() => app.Host.Dialogs.Any(x => x.StartsWith(Localization.Label.SubscriptionNoneFoundTitle))));
            // Neither the purchase nor the restore may change the subscription from free.
            Assert.Equal(Subscriptions.Free, On(() => App.Settings.Subscription));
            CloseModals();
        }

        // Job 28: even a purchase the store reports stays unpaid, since the server refuses its
        // receipt, and the saved receipt is dropped.
        [Fact]
        public void ReceiptCheckKeepsAPurchaseUnpaid()
        {
            // The billing stub is told to report a monthly purchase. `finally` clears it so later
            // tests see no purchases.
            InAppBillingImplementation.SetPurchaseForTests("chineseguru_monthly");
            try
            {
                var view = OpenModal("subscription");
                Assert.True(app.Host.WaitFor(() => view.FindByName<CustomListView>("ListViewSubscriptions").ItemsSource != null));
                var next = On(() => view.FindByName<Button>("ButtonNext"));
                Click(next);
                Click(next);

                // The refused receipt is shown as an invalid subscription. The user stays free and
                // no receipt file remains in the data folder.
                Assert.True(app.Host.WaitFor(() => app.Host.Dialogs.Any(x => x.Contains(Localization.Label.InvalidSubscription))));
                Assert.Equal(Subscriptions.Free, On(() => App.Settings.Subscription));
                Assert.False(File.Exists(Path.Combine(app.Host.DataFolder, "receipt")));

                // Restoring finds the purchase, but the refused receipt gives nothing to restore.
                var dialogs = app.Host.Dialogs.Count;
                Click(On(() => view.FindByName<Button>("ButtonRestore")));
                Assert.True(app.Host.WaitFor(() => app.Host.Dialogs.Skip(dialogs).Any(x => x.StartsWith(Localization.Label.SubscriptionNoneFoundTitle))));
                Assert.Equal(Subscriptions.Free, On(() => App.Settings.Subscription));
            }
            finally
            {
                InAppBillingImplementation.ClearPurchasesForTests();
                CloseModals();
            }
        }

        // The search bar over the settings filters the rows by title, accents aside.
        [Fact]
        public void SearchFiltersTheSettingsRows()
        {
            var view = OpenParameters();
            var list = On(() => view.FindByName<CustomListView>("tableView"));
            var searchBar = Find<DoneSearchBar>(list);

            // Upper-case text still matches the row keyed "badge" and no other row.
            On(() => searchBar.Text = "BADGE");
            var shown = On(() => list.DataSource.DisplayItems.OfType<MenuItem>().Select(x => x.Key).ToList());
            // The search is cleared before the checks, so the full list comes back even if an
            // assertion fails.
            On(() => searchBar.Text = "");
            Assert.Equal(new[] { "badge" }, shown);
            // With an empty search, every row in the items source is shown again.
            Assert.Equal(On(() => list.ItemsSource.Cast<object>().Count()), On(() => list.DataSource.DisplayItems.OfType<MenuItem>().Count()));
        }

        // A message the server refuses shows its error; without a connection nothing is sent, and
        // Send stays ready for a new attempt.
        [Fact]
        public void MessageErrorsAreShown()
        {
            var view = OpenModal("message");
            On(() => view.FindByName<Entry>("entryMail").Text = "learner@mail.example");
            var send = On(() => view.FindByName<Button>("sendButton"));
            var dialogs = app.Host.Dialogs.Count;

            // An empty comment is expected to be refused by the server, shown as an error dialog,
            // with Send enabled again afterwards.
            Click(send);
            Assert.True(app.Host.WaitFor(() => app.Host.Dialogs.Skip(dialogs).Any(x => x == Localization.Label.Error + ": The message is empty.")));
            Assert.True(On(() => send.IsEnabled));

            // Connectivity is reported as off for the second attempt and turned back on in
            // `finally`.
            Plugin.Connectivity.CrossConnectivity.Current.IsConnected = false;
            try
            {
                On(() => view.FindByName<Editor>("entryCommentary").Text = "Hors ligne");
                Click(send);
                Assert.True(app.Host.WaitFor(() => app.Host.Dialogs.Skip(dialogs).Any(x => x.EndsWith(Localization.Label.ConnectionError))));
                Assert.True(On(() => send.IsEnabled));
            }
            finally
            {
                Plugin.Connectivity.CrossConnectivity.Current.IsConnected = true;
                CloseModals();
            }
            // The messages file exists only once the server has stored a message.
            var messages = app.Server.Service.MessagesFile;
            // A missing messages file counts as empty, and the offline comment must not appear in
            // it.
            Assert.DoesNotContain("Hors ligne", File.Exists(messages) ? File.ReadAllText(messages) : "");
        }

        // The stored settings as the next start reads them: the settings file read into a fresh
        // store, loaded by a new Settings.
        private Settings Restarted()
        {
            // Pending saves get time to reach the settings file before it is read. `.Result`
            // blocks until the file has been deserialized.
            app.Host.WaitIdle();
            var stored = new PropertiesDeserializer(app.Host.DataFolder).DeserializePropertiesAsync().Result;
            return On(() =>
            {
                var properties = Application.Current.Properties;
                // The live properties are copied before the stored ones replace them, because
                // `Settings.Load` reads from `Application.Current.Properties`.
                var live = new Dictionary<string, object>(properties);
                properties.Clear();
                foreach (var pair in stored)
                {
                    properties[pair.Key] = pair.Value;
                }
                try
                {
                    var settings = new Settings();
                    settings.Load();
                    return settings;
                }
                finally
                {
                    properties.Clear();
                    foreach (var pair in live)
                    {
                        properties[pair.Key] = pair.Value;
                    }
                }
            });
        }

        private ParametersView OpenParameters()
        {
            // Selects the fourth home tab, lets it settle, runs a layout pass and settles again
            // before returning the parameters view the home page holds now.
            On(() => HomePage.Instance.CurrentPage = HomePage.Instance.Children[3]);
            app.Host.WaitIdle();
            app.Host.Layout();
            app.Host.WaitIdle();
            return On(() => HomePage.ParametersView);
        }

        private void TapRow(ParametersView view, string key)
        {
            // Taps the first row whose key matches. `First` throws if no row has that key.
            On(() =>
            {
                var list = view.FindByName<CustomListView>("tableView");
                list.TapItem(list.ItemsSource.Cast<MenuItem>().First(x => x.Key == key));
            });
            app.Host.WaitIdle(300);
        }

        // Taps a segment of a theme, language or speed row.
        private void Segment(ParametersView view, string key, int index)
        {
            // The segment is the button bound to the row's `MenuItem` that sits in grid column
            // `index`. If none matches, `Find` returns null and `Click` then fails.
            var button = Find<Button>(view, x => x.BindingContext is MenuItem item && item.Key == key && Grid.GetColumn(x) == index);
            Click(button);
            app.Host.WaitIdle(300);
        }

        // Opens a settings row's modal screen and returns its view.
        private View OpenModal(string key)
        {
            TapRow(OpenParameters(), key);
            app.Host.Layout();
            app.Host.WaitIdle();
            return ModalView();
        }

        /// <summary>
        /// Expects the top modal to be a `NavigationPage` around a `ContentPage` and returns its
        /// content. Any other shape throws.
        /// </summary>
        private View ModalView()
        {
            return On(() => ((ContentPage)((NavigationPage)HomePage.Instance.Navigation.ModalStack.Last()).CurrentPage).Content);
        }

        private void CloseModals()
        {
            On(() =>
            {
                // Modals are popped without animation until the stack is empty, so no screen is
                // left over for the next test.
                while (HomePage.Instance.Navigation.ModalStack.Count > 0)
                {
                    HomePage.Instance.Navigation.PopModalAsync(false);
                }
            });
            app.Host.WaitIdle();
        }

        /// <summary>
        /// Returns the newest visible popup after the host is idle. `Last` throws when no popup is
        /// shown.
        /// </summary>
        private View VisiblePopup()
        {
            app.Host.WaitIdle();
            return On(() => Forms9Patch.PopupBase.VisiblePopups.Last());
        }

        private void Click(Button button)
        {
            // Raises the button's click as a user tap would, then gives its handlers time to run.
            On(() => ((IButtonController)button).SendClicked());
            app.Host.WaitIdle(300);
        }

        /// <summary>
        /// Returns the first element of type `T` in a depth-first walk that starts with `root`,
        /// optionally filtered by `match`. It returns null when nothing matches.
        /// </summary>
        private T Find<T>(Element root, Func<T, bool> match = null) where T : Element
        {
            return On(() => All(root).OfType<T>().FirstOrDefault(x => match == null || match(x)));
        }

        /// <summary>
        /// Both `On` overloads run work on the host's main thread. They do not wait for idle or
        /// check for recorded errors, so callers add `WaitIdle` where results take time.
        /// </summary>
        private T On<T>(Func<T> func) => app.Host.MainThread.Invoke(func);

        private void On(Action action) => app.Host.MainThread.Invoke(action);

        /// <summary>
        /// Yields `element`, then every descendant through the logical children, each parent before
        /// its children. Elements not reached through logical children are not visited.
        /// </summary>
        private static IEnumerable<Element> All(Element element)
        {
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                foreach (var descendant in All(child))
                {
                    yield return descendant;
                }
            }
        }
    }
}
