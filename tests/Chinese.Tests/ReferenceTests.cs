/*
 * Drives the reference tab of the running app through UI-level tests. Each test selects the third
 * tab, taps items of its list, and reads the views, grids and popups those taps open, then checks
 * what they show, search, play or speak. Every touch of an element goes through Run, which invokes
 * on the host's main thread and then waits for the host to go idle. Get reads the named fields of
 * views by reflection. The tests share the app fixture of the "App" collection, so each test that
 * changes the script, subscription or language puts it back and pops the tab to its root in a
 * finally block.
 */
using System;
using System.Linq;
using System.Reflection;
using Chinese.Parts.Classes;
using Chinese.Parts.Reference;
using Chinese.Parts.Reference.Classes;
using Syncfusion.ListView.XForms.Control.Helpers;
using Xamarin.Forms;
using Xunit;

namespace Chinese.Tests
{
    /// <summary>
    /// Joins the xUnit "App" collection, so these tests share one AppFixture instance with the
    /// other classes in it, do not run in parallel with them, and see the app state they leave
    /// behind.
    /// </summary>
    [Collection("App")]
    public class ReferenceTests
    {
        private readonly AppFixture app;

        public ReferenceTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void TablesListTheReferenceItemsAndFilterThemBySearch()
        {
            var list = OpenTables();
            // Items drops group headers, so 19 counts only the reference entries while no search
            // text is set.
            var titles = Run(() => Items(list).Cast<MenuItem>().Select(x => x.Title).ToList());
            Assert.Equal(19, titles.Count);

            // The search bar is found by walking every logical descendant of the list's visual
            // container and taking the first DoneSearchBar among them.
            var search = Run(() => list.GetVisualContainer().Children.SelectMany(Descendants).OfType<DoneSearchBar>().First());
            Run(() => search.Text = "pronoun");
            var shown = Run(() => Items(list).Cast<MenuItem>().Select(x => x.ReferenceType).ToList());
            // The filter is cleared before the assertions, so a failing check still leaves the
            // full list for the tests that run next.
            Run(() => search.Text = "");
            Assert.Equal(6, shown.Count);
            // Searching "pronoun" keeps the six entries whose reference type name begins with
            // "Pronouns".
            Assert.All(shown, type => Assert.StartsWith("Pronouns", type.ToString()));
            Assert.Equal(19, Run(() => Items(list).Count));
        }

        [Fact]
        public void TappedItemsOpenTheirTableAndLockedOnesTheSubscriptionMessage()
        {
            var list = OpenTables();
            var page = Open(list, ReferenceType.Pinyin);
            Assert.IsType<PinyinView>(page.Content);
            Back();

            // Tapping HSK is expected to show the subscription message while the shared settings
            // hold the free subscription, so that is confirmed first.
            Assert.Equal(Subscriptions.Free, App.Settings.Subscription);
            Run(() => list.TapItem(Item(list, ReferenceType.HSK)));
            var popup = Run(() => Forms9Patch.PopupBase.VisiblePopups.LastOrDefault());
            Assert.IsType<Chinese.Parts.Parameters.Views.SubscriptionMessageView>(Run(() => ((GroupView)popup.Content).View));
            // A single page on the tab's stack means the locked tap pushed nothing beyond the
            // root.
            Assert.Single(Run(() => NavigationStack()));
            // Hiding the popup keeps it from being picked up by later reads of
            // VisiblePopups.Last().
            Run(() => popup.IsVisible = false);
        }

        [Fact]
        public void PinyinTableShowsPinyinOrZhuyinAndPlaysTheChosenTone()
        {
            var view = (PinyinView)Open(OpenTables(), ReferenceType.Pinyin).Content;
            // Segment 0 shows pinyin, 1 zhuyin and 2 both; in the combined form a cell holds the
            // pinyin, a line break, then the zhuyin, as the three asserts below show.
            var tones = Get<Syncfusion.XForms.Buttons.SfSegmentedControl>(view, "TabViewZhuyin");
            var grid1 = Get<Syncfusion.SfDataGrid.XForms.SfDataGrid>(view, "dataGrid1");
            try
            {
                // The grid is filled after the view appears, so rows are read only once its
                // ItemsSource is set.
                Assert.True(app.Host.WaitFor(() => grid1.ItemsSource != null));
                Assert.Equal("ma", Row(grid1, "m").Column1.Trim());
                Run(() => tones.SelectedIndex = 1);
                Assert.Equal("ㄇㄚ", Row(grid1, "m").Column1);
                Run(() => tones.SelectedIndex = 2);
                Assert.Equal("ma  \r\nㄇㄚ", Row(grid1, "m").Column1);
                Run(() => tones.SelectedIndex = 0);

                // Tapping "ma" offers its five tones; tapping the third plays it.
                var m = Rows(grid1).FindIndex(x => x.RowHeader.Trim() == "m") + 1;
                // Tap counts records from 1, which is why one is added to the record index; the
                // first record is tapped as row 1 further down.
                Run(() => grid1.Tap(m, 1));
                var picker = Run(() => (MenuItemPickerView)((GroupView)Forms9Patch.PopupBase.VisiblePopups.Last().Content).View);
                // Each tone is a view with its own tap recognizer inside StackLayoutPinyin.
                // Pairing each view with its recognizer lets the test read a tone's MenuItem and
                // also fire that tone's tap.
                var taps = Run(() => Descendants(Get<StackLayout>(picker, "StackLayoutPinyin")).OfType<View>()
                    .SelectMany(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Select(t => (v, t))).ToList());
                // Index 2 is the third tone, so its title is mǎ and tapping it makes the audio
                // host record "ma3".
                Assert.Equal(5, taps.Count);
                Assert.Equal("mǎ", Run(() => ((MenuItem)taps[2].v.BindingContext).Title));
                Run(() => taps[2].t.SendTapped(taps[2].v));
                Assert.Equal("ma3", app.Host.Audio.Played.Last());
                Run(() => Forms9Patch.PopupBase.VisiblePopups.Last().IsVisible = false);

                // The first row's "a" offers its tones too.
                Assert.Equal("a", Rows(grid1)[0].Column1.Trim());
                Run(() => grid1.Tap(1, 1));
                // Exactly one picker popup is visible, which also confirms that the earlier picker
                // was hidden.
                Assert.Single(Run(() => Forms9Patch.PopupBase.VisiblePopups.Select(p => ((GroupView)p.Content).View).OfType<MenuItemPickerView>().ToList()));
                Run(() => Forms9Patch.PopupBase.VisiblePopups.Last().IsVisible = false);

                // Table III has nine finals, "in" and "iu" included.
                Run(() => Get<Syncfusion.XForms.Buttons.SfSegmentedControl>(view, "TabView").SelectedIndex = 2);
                // Table III is chosen with segment 2 of TabView. Its grid's column 6 header reads
                // "in", and in the j row, Column6 is "jin" and Column9 is "jiu".
                var grid3 = Get<Syncfusion.SfDataGrid.XForms.SfDataGrid>(view, "dataGrid3");
                Assert.Equal("in", Run(() => grid3.Columns[6].HeaderText));
                Assert.Equal(("jin", "jiu"), (Row(grid3, "j").Column6.Trim(), Row(grid3, "j").Column9.Trim()));
            }
            finally
            {
                // The script choice is kept in the settings and reused when the table opens again,
                // so it is reset to pinyin even when an assert fails.
                Run(() => tones.SelectedIndex = 0);
                Back();
            }
        }

        [Fact]
        public void ZhuyinSyllablesPlayTheirPinyinSound()
        {
            var view = (PinyinView)Open(OpenTables(), ReferenceType.Pinyin).Content;
            var grid1 = Get<Syncfusion.SfDataGrid.XForms.SfDataGrid>(view, "dataGrid1");
            // Zhuyin is chosen before the tap, so the picker is opened from a zhuyin cell.
            Run(() => Get<Syncfusion.XForms.Buttons.SfSegmentedControl>(view, "TabViewZhuyin").SelectedIndex = 1);
            try
            {
                var m = Rows(grid1).FindIndex(x => x.RowHeader.Trim() == "m") + 1;
                Run(() => grid1.Tap(m, 1));
                var picker = Run(() => ((GroupView)Forms9Patch.PopupBase.VisiblePopups.Last().Content).View);
                // Buttons are clicked through IButtonController.SendClicked, which raises Clicked
                // as a user click would.
                Run(() => ((IButtonController)Get<Button>(picker, "buttonAllSyllables")).SendClicked());
                // Even with zhuyin shown, the sound ids stay pinyin with tone digits, and all five
                // tones are joined by commas.
                Assert.Equal("ma1,ma2,ma3,ma4,ma5", app.Host.Audio.Played.Last());
                Run(() => Forms9Patch.PopupBase.VisiblePopups.Last().IsVisible = false);
            }
            finally
            {
                Run(() => Get<Syncfusion.XForms.Buttons.SfSegmentedControl>(view, "TabViewZhuyin").SelectedIndex = 0);
                Back();
            }
        }

        [Fact]
        public void PinyinTableOpensAgainInTheChosenScript()
        {
            var list = OpenTables();
            var first = Open(list, ReferenceType.Pinyin).Content;
            Run(() => Get<Syncfusion.XForms.Buttons.SfSegmentedControl>(first, "TabViewZhuyin").SelectedIndex = 1);
            // Backing out and opening the table again yields a new view. That view must start from
            // the saved index 1 and show zhuyin.
            Back();
            var view = Open(list, ReferenceType.Pinyin).Content;
            try
            {
                Assert.Equal(1, App.Settings.PinyinTableSelectedIndex);
                Assert.Equal("ㄇㄚ", Row(Get<Syncfusion.SfDataGrid.XForms.SfDataGrid>(view, "dataGrid1"), "m").Column1);
            }
            finally
            {
                Run(() => Get<Syncfusion.XForms.Buttons.SfSegmentedControl>(view, "TabViewZhuyin").SelectedIndex = 0);
                Back();
            }
        }

        [Fact]
        public void GrammarTablesShowTheUserLanguageAndOpenATappedWord()
        {
            var list = OpenTables();
            // The subscription is saved and set to Monthly so the locked tables open; the finally
            // block restores it along with English.
            var subscription = App.Settings.Subscription;
            App.Settings.Subscription = Subscriptions.Monthly;
            try
            {
                var view = Open(list, ReferenceType.PronounsPersonal).Content;
                var grid = Get<Syncfusion.SfDataGrid.XForms.SfDataGrid>(view, "dataGrid");
                Assert.Equal(("我", "I, me"), (Rows(grid)[0].Column1, Rows(grid)[0].Column2));
                // Column 0 of the first record holds the word. Tapping it opens a modal details
                // page, which DetailsWord reads and closes.
                Run(() => grid.Tap(1, 0));
                Assert.Equal("我", DetailsWord());
                // A search with tone digits matches by pinyin, so "ni3" leaves only 你 and 你们.
                Run(() => Get<DoneSearchBar>(view, "searchBar").Text = "ni3");
                Assert.Equal(new[] { "你", "你们" }, Rows(grid).Select(x => x.Column1));
                Back();

                // A classifier's translation offers the known words of its examples.
                grid = Get<Syncfusion.SfDataGrid.XForms.SfDataGrid>(Open(list, ReferenceType.Classifiers1).Content, "dataGrid");
                // One is added because Tap counts records from 1; column 1 is the translation
                // cell.
                var ge = Rows(grid).FindIndex(x => x.Column1.StartsWith("个")) + 1;
                Run(() => grid.Tap(ge, 1));
                var picker = Run(() => (MenuItemPickerView)((GroupView)Forms9Patch.PopupBase.VisiblePopups.Last().Content).View);
                Assert.Equal(new[] { "人", "学生" }, Run(() => Get<System.Collections.Generic.List<MenuItem>>(picker, "menuItems").Select(x => x.Title)));
                // Clicking OK with no other choice made opens 人, the first listed word.
                Run(() => ((IButtonController)Get<Button>(picker, "okButton")).SendClicked());
                Assert.Equal("人", DetailsWord());
                Back();

                // The language change shows in the translation column of a table opened after it.
                App.Language = Languages.French;
                grid = Get<Syncfusion.SfDataGrid.XForms.SfDataGrid>(Open(list, ReferenceType.PronounsPersonal).Content, "dataGrid");
                Assert.Equal("je, moi", Rows(grid)[0].Column2);
                Back();

                grid = Get<Syncfusion.SfDataGrid.XForms.SfDataGrid>(Open(list, ReferenceType.Numbers).Content, "dataGrid");
                // Record 4 of the numbers table holds 四 with its pinyin in Column2 and its other
                // written form 肆 in Column3.
                Assert.Equal(("四 sì", "肆"), (Rows(grid)[4].Column2, Rows(grid)[4].Column3));
                Back();
            }
            finally
            {
                App.Language = Languages.English;
                App.Settings.Subscription = subscription;
                Back();
            }
        }

        [Fact]
        public void HskGrammarPointsAndExamplesListSearchAndSpeak()
        {
            var list = OpenTables();
            var subscription = App.Settings.Subscription;
            App.Settings.Subscription = Subscriptions.Monthly;
            try
            {
                var hsk = (HskView)Open(list, ReferenceType.HSK).Content;
                var grammar = Get<CustomListView>(hsk, "listViewGrammar");
                Assert.True(app.Host.WaitFor(() => grammar.ItemsSource != null));
                // Records skips the group headers in DisplayItems, so 20 counts only the grammar
                // points across the HSK 1 and HSK 2 groups.
                Assert.Equal(20, Run(() => Records(grammar).Count));
                Assert.Equal(new object[] { "HSK 1", "HSK 2" }, Run(() => grammar.DataSource.Groups.Select(g => g.Key).ToArray()));
                Run(() => Get<DoneSearchBar>(hsk, "searchBar").Text = "很");
                var found = Run(() => Records(grammar));
                Assert.Equal(2, found.Count);
                // Tapping a grammar point speaks its Chinese text, which the speech host records.
                Run(() => grammar.TapItem(found[0]));
                Assert.Contains(app.Host.Speech.Spoken, s => s.text == found[0].CHINESE);
                Back();

                var examples = (ExampleView)Open(list, ReferenceType.Examples).Content;
                var sentences = Get<CustomListView>(examples, "listViewExamples");
                Assert.True(app.Host.WaitFor(() => sentences.ItemsSource != null));
                Assert.Equal(23, Run(() => Records(sentences).Count));
                Run(() => Get<DoneSearchBar>(examples, "searchBar").Text = "drink");
                // The example filter is awaited with WaitFor rather than read at once, until
                // exactly three sentences match "drink".
                Assert.True(app.Host.WaitFor(() => Records(sentences).Count == 3));
                Run(() => sentences.TapItem(Records(sentences)[0]));
                Assert.Equal(Run(() => Records(sentences)[0].CHINESE), app.Host.Speech.Spoken.Last().text);
            }
            finally
            {
                App.Settings.Subscription = subscription;
                Back();
            }
        }

        [Fact]
        public void EveryGrammarTableShowsAllItsRows()
        {
            // Expected counts are read from the static row lists rather than written as numbers,
            // so adding a row to one of those lists needs no change here.
            var tables = new (ReferenceType type, int count)[]
            {
                (ReferenceType.Numbers, Numbers.Rows.Count), (ReferenceType.Locatifs, Locatives.Rows.Count),
                (ReferenceType.DirectionalVerbs, DirectionalVerbs.Rows.Count), (ReferenceType.Adverbs, Adverbs.Rows1.Count),
                (ReferenceType.Classifiers1, Classifiers.Rows1.Count), (ReferenceType.Classifiers2, Classifiers.Rows2.Count),
                (ReferenceType.Classifiers3, Classifiers.Rows3.Count), (ReferenceType.Classifiers4, Classifiers.Rows4.Count),
                (ReferenceType.Classifiers5, Classifiers.Rows5.Count), (ReferenceType.Classifiers6, Classifiers.Rows6.Count),
                (ReferenceType.PronounsPersonal, Pronouns.Rows1.Count), (ReferenceType.PronounsPossessive, Pronouns.Rows2.Count),
                (ReferenceType.PronounsClassical, Pronouns.Rows3.Count), (ReferenceType.PronounsDemonstrative, Pronouns.Rows4.Count),
                (ReferenceType.PronounsInterrogative, Pronouns.Rows5.Count), (ReferenceType.PronounsIndefinite, Pronouns.Rows6.Count),
            };
            var list = OpenTables();
            var subscription = App.Settings.Subscription;
            // Yearly is set so that every table in the loop opens, including the locked ones.
            App.Settings.Subscription = Subscriptions.Yearly;
            try
            {
                foreach (var (type, count) in tables)
                {
                    var view = Open(list, type).Content;
                    // The type is compared along with the count, so a mismatch message names the
                    // failing table.
                    Assert.Equal((type, count), (type, Rows(Get<Syncfusion.SfDataGrid.XForms.SfDataGrid>(view, "dataGrid")).Count));
                    // A hidden activity indicator shows that the table has finished loading.
                    Assert.False(Run(() => Get<WaitingIndicator>(view, "ActivityIndicator").IsVisible));
                    // Popping after each table makes every Open start again from the root list.
                    Back();
                }
            }
            finally
            {
                App.Settings.Subscription = subscription;
                Back();
            }
        }

        [Fact]
        public void EachReferenceItemSearchesItsOwnTable()
        {
            var list = OpenTables();
            // Search is the text of the item's Reference. Each check below shows that an item
            // searches its own table and not another's.
            string Search(ReferenceType type) => Run(() => Item(list, type).Reference.Search);
            Assert.Contains("我 wǒ", Search(ReferenceType.PronounsPersonal));
            Assert.Contains("我的 wǒde", Search(ReferenceType.PronounsPossessive));
            Assert.Contains("余 yú", Search(ReferenceType.PronounsClassical));
            Assert.Contains("这些 zhèxiē", Search(ReferenceType.PronounsDemonstrative));
            Assert.Contains("whose?", Search(ReferenceType.PronounsInterrogative));
            Assert.Contains("whoever", Search(ReferenceType.PronounsIndefinite));
            Assert.StartsWith("白bái", Search(ReferenceType.Adverbs));
        }

        [Fact]
        public void HskSearchSkipsEmptyFieldsAndReadsCharactersAsPinyin()
        {
            var list = OpenTables();
            var subscription = App.Settings.Subscription;
            App.Settings.Subscription = Subscriptions.Monthly;
            try
            {
                var hsk = (HskView)Open(list, ReferenceType.HSK).Content;
                var grammar = Get<CustomListView>(hsk, "listViewGrammar");
                Assert.True(app.Host.WaitFor(() => grammar.ItemsSource != null));
                // The added entry sets only GroupName, STRUCTURE and CHINESE, so the search has to
                // skip its other fields. Its text has no 很, so the results stay the two original
                // matches.
                Run(() => ((System.Collections.ObjectModel.ObservableCollection<DictionaryEntry>)grammar.ItemsSource)
                    .Add(new DictionaryEntry { GroupName = "HSK 3", STRUCTURE = "Subj. + 比 + Obj.", CHINESE = "我比你大。" }));
                Run(() => Get<DoneSearchBar>(hsk, "searchBar").Text = "很");
                Assert.Equal(new[] { "我很好。", "山很大。" }, Run(() => Records(grammar).Select(x => x.CHINESE).ToArray()));
                // With these flags, Pinyin converts each character to toned pinyin and keeps ": "
                // as written. It lists both readings of 好 joined by "|".
                Assert.Equal("wǒ shì: hǎo|hào", ChineseToPinyin.Pinyin("我是: 好", false, false, true, true));
            }
            finally
            {
                App.Settings.Subscription = subscription;
                Back();
            }
        }

        // Opens the tables tab and waits until its list is loaded.
        private CustomListView OpenTables()
        {
            var list = Run(() =>
            {
                // Children[2] is the reference tab, the third of the four tabs that StartTests
                // checks.
                HomePage.Instance.CurrentPage = HomePage.Instance.Children[2];
                return Get<CustomListView>(HomePage.ReferenceView, "listViewReference");
            });
            // The list is used only after its ItemsSource is bound, since Item and Items read it
            // directly.
            Assert.True(app.Host.WaitFor(() => list.ItemsSource != null));
            // Laying out the host gives the list its rendered items before the test taps or reads
            // them.
            app.Host.Layout();
            return list;
        }

        // Taps a reference item and returns the page it pushes on the tab.
        private MainContentPage Open(CustomListView list, ReferenceType type)
        {
            // The stack size before the tap lets the wait detect the push.
            var count = Run(() => NavigationStack().Count);
            Run(() => list.TapItem(Item(list, type)));
            Assert.True(app.Host.WaitFor(() => NavigationStack().Count > count));
            app.Host.Layout();
            // The host raises Appearing on pushes only for navigation pages built after it starts;
            // the tabs' pages exist before, so the test does it (a second call does nothing).
            var page = (MainContentPage)Run(() => NavigationStack().Last());
            Run(() => ((IPageController)page).SendAppearing());
            return page;
        }

        // The word of the details page opened modally over the app; closes it.
        private string DetailsWord()
        {
            // The details page is pushed as a modal over HomePage rather than on the tab, so the
            // modal stack is what is watched.
            Assert.True(app.Host.WaitFor(() => HomePage.Instance.Navigation.ModalStack.Count > 0));
            var details = Run(() => ((NavigationPage)HomePage.Instance.Navigation.ModalStack.Last()).CurrentPage);
            // The page is popped before its field is read; the page object still holds word after
            // it leaves the stack.
            Run(() => HomePage.Instance.Navigation.PopModalAsync(false));
            return Get<string>(details, "word");
        }

        /// <summary>
        /// Popping to the root without animation, so finally blocks can call it even after a test
        /// has already backed out.
        /// </summary>
        private void Back() => Run(() => ((NavigationPage)HomePage.Instance.Children[2]).PopToRootAsync(false));

        /// <summary>
        /// The root page is counted too, so a single entry means nothing has been pushed.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<Page> NavigationStack() =>
            ((NavigationPage)HomePage.Instance.Children[2]).Navigation.NavigationStack;

        /// <summary>
        /// First throws if no item has the given type, which fails the test at that point.
        /// </summary>
        private static MenuItem Item(CustomListView list, ReferenceType type) =>
            ((System.Collections.Generic.IEnumerable<MenuItem>)list.ItemsSource).First(x => x.ReferenceType == type);

        /// <summary>
        /// DisplayItems holds group headers as well as records; OfType keeps only the
        /// DictionaryEntry records, in display order after any filter.
        /// </summary>
        private static System.Collections.Generic.List<DictionaryEntry> Records(CustomListView list) =>
            list.DataSource.DisplayItems.OfType<DictionaryEntry>().ToList();

        /// <summary>
        /// The records of the grid's view are read on the main thread, so any sort or filter
        /// applied to that view shows in the result.
        /// </summary>
        private System.Collections.Generic.List<TableRow> Rows(Syncfusion.SfDataGrid.XForms.SfDataGrid grid) =>
            Run(() => grid.View.Records.Cast<TableRow>().ToList());

        /// <summary>
        /// Headers in the combined script hold a second line after '\r', so only the trimmed first
        /// line is compared with the initial.
        /// </summary>
        private TableRow Row(Syncfusion.SfDataGrid.XForms.SfDataGrid grid, string initial) =>
            Rows(grid).First(x => x.RowHeader.Split('\r')[0].Trim() == initial);

        /// <summary>
        /// Returns an IList so that callers can Count and Cast the filtered items without
        /// enumerating again.
        /// </summary>
        private static System.Collections.IList Items(CustomListView list) =>
            list.DataSource.DisplayItems.Cast<object>().Where(x => x is MenuItem).ToList();

        /// <summary>
        /// Runs func on the host's main thread, then waits for the host to go idle, so bindings and
        /// filters triggered by the call are applied before the result is checked.
        /// </summary>
        private T Run<T>(Func<T> func)
        {
            var result = app.Host.MainThread.Invoke(func);
            app.Host.WaitIdle();
            return result;
        }

        /// <summary>
        /// Wraps an action as a function returning null, so actions go through the same
        /// invoke-and-idle path.
        /// </summary>
        private void Run(Action action) => Run<object>(() => { action(); return null; });

        /// <summary>
        /// GetField looks on the owner's runtime type, including non-public fields. It finds no
        /// private field of a base class, and a name it cannot find yields null, which makes
        /// GetValue throw.
        /// </summary>
        private static T Get<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);

        /// <summary>
        /// Depth-first, starting with the element itself, then each logical child's own descendants
        /// in order.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Element> Descendants(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Descendants));
    }
}
