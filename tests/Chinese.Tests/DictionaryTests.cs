/*
 * End-to-end tests for the dictionary tab, run against the shared app host. Each test drives the
 * live views on the host's main thread through `Get` and `Do`, then reads back list contents,
 * labels, settings and database counts. `Do` also fails a test when a step records a new
 * main-thread error. Tests that change shared state (language, favourites, subscription, pushed
 * detail pages) undo it in `finally`, and `Dispose` returns to the first home tab so the next test
 * starts from a known page. Detail pages are opened with `Details` and must be closed with
 * `Close`, which also raises their lifecycle events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chinese.Parts.Classes;
using Chinese.Parts.CharacterDrawing.Views;
using Chinese.Parts.Dictionary;
using Chinese.Parts.Parameters.Views;
using PopupBase = Forms9Patch.PopupBase;
using TouchTracking;
using Syncfusion.DataSource.Extensions;
using SwipeDirection = Syncfusion.ListView.XForms.SwipeDirection;
using Xamarin.Forms;
using Xunit;

namespace Chinese.Tests
{
    /// <summary>
    /// All classes in the "App" collection share one `AppFixture`, and xUnit runs them one after
    /// another, so each test sees the app state the previous one left behind.
    /// </summary>
    [Collection("App")]
    public class DictionaryTests : IDisposable
    {
        /// <summary>
        /// The shared fixture, which gives access to the host's main thread, idle waits, audio log,
        /// dialog answers and layout.
        /// </summary>
        private readonly AppFixture app;

        public DictionaryTests(AppFixture app)
        {
            this.app = app;
        }

        // Back to the first tab, where the other tests start
        public void Dispose() => Do(() => HomePage.Instance.CurrentPage = HomePage.Instance.Children[0]);

        /// <summary>
        /// The dictionary view held by the home page; every lookup by name starts from here.
        /// </summary>
        private DictionaryView View => HomePage.DictionaryView;

        /// <summary>
        /// Runs `func` on the host's main thread and returns its value. Unlike `Do`, it neither
        /// waits for idle nor checks for errors, so it is used only for reads.
        /// </summary>
        private T Get<T>(Func<T> func) => app.Host.MainThread.Invoke(func);

        /// <summary>
        /// Looks up a named element under `element` on the main thread. It yields null when no
        /// element has that name or the type differs.
        /// </summary>
        private T Find<T>(Element element, string name) where T : Element => Get(() => element.FindByName<T>(name));

        /// <summary>
        /// Runs a UI action on the main thread, lets the host settle, then fails if the main thread
        /// recorded an error during the action or the settling time.
        /// </summary>
        private void Do(Action action)
        {
            // The last error is captured as a reference before the action. `Assert.Same` then
            // passes only while no newer error object has replaced it, so an earlier error does
            // not fail later steps.
            var error = app.Host.MainThread.LastError;
            app.Host.MainThread.Invoke(action);
            // Handlers triggered by the action, such as searches and list refreshes, get time to
            // run before the caller reads their results.
            app.Host.WaitIdle(300);
            Assert.Same(error, app.Host.MainThread.LastError);
        }

        // The dictionary tab shown, on its given segment (0 handwriting, 1 results, 2 history, 3 favourites)
        private void Open(int tab)
        {
            // The dictionary is the second home tab. Selecting it first makes sure the segmented
            // control being changed is the one on screen.
            Do(() => HomePage.Instance.CurrentPage = HomePage.Instance.Children[1]);
            Do(() => Find<CustomSegmentedControl>(View, "TabView").SelectedIndex = tab);
        }

        /// <summary>
        /// Types `text` into the results segment's search bar and returns the displayed dictionary
        /// rows. Earlier text is overwritten, so an empty string clears the results.
        /// </summary>
        private List<DictionaryEntry> Search(string text)
        {
            Open(1);
            Do(() => Find<SearchBar>(View, "searchBar").Text = text);
            return Rows("listViewDictionary");
        }

        /// <summary>
        /// Only `DictionaryEntry` items are kept, so group header rows in the same display list are
        /// left out.
        /// </summary>
        private List<DictionaryEntry> Rows(string list) => Get(() => Find<CustomListView>(View, list).DataSource.DisplayItems.OfType<DictionaryEntry>().ToList());

        /// <summary>
        /// Returns the group header keys as strings. A header with a null key comes back as null.
        /// </summary>
        private List<string> Groups(string list) => Get(() => Find<CustomListView>(View, list).DataSource.DisplayItems.OfType<GroupResult>().Select(g => g.Key?.ToString()).ToList());

        [Fact]
        public void SearchListsGroupedEntriesWithTheirCount()
        {
            // A one-character search is expected to list both the single character and a longer
            // word that contains it.
            var rows = Search("你");
            Assert.True(rows.Any(x => x.SIMPLIFIED == "你") && rows.Any(x => x.SIMPLIFIED == "你好"));
            // Each row must contain the searched character in either its simplified or its
            // traditional form.
            Assert.True(rows.All(x => (x.SIMPLIFIED + x.TRADITIONAL).Contains("你")));
            Assert.Contains(Groups("listViewDictionary"), g => g.StartsWith("0|"));
            // The count label shows the number of entry rows, not counting the group headers.
            Assert.Equal(rows.Count.ToString(), Get(() => Find<Label>(View, "LabelDictionaryCount").Text));
        }
    
        [Theory]
        [InlineData("ni3")]
        [InlineData("nǐ")]
        [InlineData("ni")]
        public void PinyinWithToneDigitsOrAccentsFindsTheReading(string pinyin)
        {
            var rows = Search(pinyin);
            Assert.True(rows.Any(x => x.SIMPLIFIED == "你"));
            Assert.Contains(Groups("listViewDictionary"), g => g.StartsWith("0|"));
            // All three spellings (tone digit, tone mark, no tone) are expected to leave the
            // search mode setting at 1.
            Assert.Equal(1, Get(() => App.Settings.SelectedSearch));
        }

        [Theory]
        [InlineData(Languages.English, "hello")]
        [InlineData(Languages.French, "bonjour")]
        public void TranslationTextSearchesTheInterfaceLanguage(Languages language, string text)
        {
            // The interface language is saved here and restored in `finally`, so later tests do
            // not run in the language set by this test.
            var before = Get(() => App.Language);
            try
            {
                Do(() => App.Language = language);
                var rows = Search(text);
                Assert.True(rows.Any(x => x.SIMPLIFIED == "你好"));
                // A translation search is expected to set the search mode to 2 and to show no
                // group headers, unlike the pinyin and character searches.
                Assert.Equal(2, Get(() => App.Settings.SelectedSearch));
                Assert.Empty(Groups("listViewDictionary"));
            }
            finally
            {
                Do(() => App.Language = before);
            }
        }

        [Fact]
        public void EmptySearchShowsTheEmptyState()
        {
            // The list is filled first, so the test checks the change from a filled list to an
            // empty one rather than the start-up state.
            Search("你");
            var rows = Search("");
            Assert.Empty(rows);
            // The named activity indicator stands for the empty state. It is expected to be
            // visible once there are no rows.
            Assert.True(Get(() => Find<View>(View, "ActivityIndicatorResult").IsVisible));
            Assert.Equal("0", Get(() => Find<Label>(View, "LabelDictionaryCount").Text));
        }

        [Fact]
        public void TraditionalSegmentSearchesAgainAndIsSaved()
        {
            Search("国");
            // The form selector belongs to the page that hosts the dictionary view, not to the
            // view itself.
            var page = Get(() => View.ParentContentPage);
            try
            {
                // Segment 1 is expected to store 1 in `DictionaryForm` and run the search again,
                // so the rows then carry the traditional form.
                Do(() => page.SetSelectedSegment(1));
                Assert.Equal(1, Get(() => App.Settings.DictionaryForm));
                Assert.True(Rows("listViewDictionary").Any(x => x.TRADITIONAL == "中國"));
            }
            finally
            {
                // Segment 0 is set back whatever the test's outcome, so later searches use the
                // other form again.
                Do(() => page.SetSelectedSegment(0));
            }
        }
    
        // Taps the word in the results and waits for its details to load
        private WordDetailsView Details(string word)
        {
            // `First` throws if the search does not return the exact word, and that fails the test
            // before any tap.
            var entry = Search(word).First(x => x.SIMPLIFIED == word);
            Do(() => Find<CustomListView>(View, "listViewDictionary").TapItem(entry));
            // Tapping a result pushes the details page onto the dictionary's navigation page. The
            // cast yields null if some other page was pushed.
            var page = Get(() => View.ParentNavigationPage.CurrentPage as WordDetailsView);
            Assert.NotNull(page);
            // What the renderer does for a pushed page (the host misses the tabs' pushes)
            Do(() => ((IPageController)page).SendAppearing());
            // The details list is bound only after the appearing logic runs. Waiting for a
            // non-null items source means the entry rows exist before any test reads them.
            Assert.True(app.Host.WaitFor(() => BindableLayout.GetItemsSource(page.FindByName<StackLayout>("listViewDetails")) != null));
            app.Host.WaitIdle(300);
            return page;
        }

        /// <summary>
        /// Pops the current details page and then raises its disappearing event, as the appearing
        /// event was raised by hand in `Details`.
        /// </summary>
        private void Close()
        {
            // The page is captured before the pop. Afterwards `CurrentPage` refers to the page
            // underneath, which must not receive the disappearing event.
            var page = Get(() => View.ParentNavigationPage.CurrentPage);
            Do(() => View.ParentNavigationPage.PopAsync(false));
            Do(() => ((IPageController)page).SendDisappearing());
        }

        /// <summary>
        /// Casts the bound items source directly, so it throws if called before `Details` has seen
        /// the source bound.
        /// </summary>
        private List<DictionaryEntry> DetailRows(WordDetailsView page) => Get(() => ((IEnumerable<DictionaryEntry>)BindableLayout.GetItemsSource(page.FindByName<StackLayout>("listViewDetails"))).ToList());

        [Fact]
        public void TappingAResultShowsItsDetailsAndAddsItToTheHistory()
        {
            // The history count is read before the tap, because opening a word's details is what
            // adds one history entry.
            var before = Get(() => App.ADO.GetHistoryFavoriteCount().history);
            var page = Details("爱");
            try
            {
                var rows = DetailRows(page);
                // The row flagged as the definition holds the word's main translation, pinyin and
                // characters.
                var main = rows.First(x => x.IsDefinition);
                Assert.Equal("爱", Get(() => page.FindByName<Label>("LabelWord").Text));
                // The translation is built from formatted spans, so their texts are joined to get
                // the plain string to search in.
                var definition = Get(() => string.Concat(main.StudyTranslationSpans.Spans.Select(x => x.Text)));
                Assert.Contains("ài", definition);
                Assert.Contains("love", definition);
                Assert.Equal("ài", Get(() => string.Concat(main.PinyinSpans.Spans.Select(x => x.Text))));
                Assert.Contains("爱", main.Character);
                Assert.True(Get(() => main.IsExampleVisible));
                Assert.True(rows.Any(x => x.IsSource));
                // The traditional form is expected as a separate variant row in the details list.
                Assert.True(rows.Any(x => x.TRADITIONAL == "愛" && x.IS_VARIANT));
                Assert.NotEmpty(Get(() => page.FindByName<StackLayout>("StrokesLayout1").Children));
                Assert.Equal(before + 1, Get(() => App.ADO.GetHistoryFavoriteCount().history));
                // The count label on the history segment must show the same new total as the
                // database.
                Assert.Equal((before + 1).ToString(), Get(() => Find<Label>(View, "LabelHistoryCount").Text));
            }
            finally
            {
                Close();
            }
        }
    
        /// <summary>
        /// Runs `action` as a monthly subscriber, then sets the subscription back to `Free` in
        /// `finally`, even if `action` fails. The earlier value is not kept; free is assumed as the
        /// default.
        /// </summary>
        private void Subscribed(Action action)
        {
            Do(() => App.Settings.Subscription = Subscriptions.Monthly);
            try
            {
                action();
            }
            finally
            {
                Do(() => App.Settings.Subscription = Subscriptions.Free);
            }
        }

        // The subscription message shown, then closed
        private bool SubscriptionMessage()
        {
            // Matches popups whose content is a `GroupView` wrapping a `SubscriptionMessageView`.
            // The list is copied before any popup is hidden, so hiding them does not change what
            // is counted.
            var popups = Get(() => PopupBase.VisiblePopups.Where(p => (p.Content as GroupView)?.View is SubscriptionMessageView).ToList());
            Do(() => popups.ForEach(p => p.IsVisible = false));
            // True when at least one such popup was open. Either way, none of them stays open
            // after this call.
            return popups.Count > 0;
        }

        /// <summary>
        /// Fires the tap handler of a named view. The view must have a `TapGestureRecognizer` as
        /// its first recognizer, or the cast or index throws.
        /// </summary>
        private void Tap(Element element, string name)
        {
            var view = Find<View>(element, name);
            Do(() => ((TapGestureRecognizer)view.GestureRecognizers[0]).SendTapped(view));
        }

        [Fact]
        public void AudioAsksThePlayerForTheSyllables()
        {
            var page = Details("你好");
            try
            {
                // Earlier plays are cleared, so only requests made by this tap can satisfy the
                // wait below.
                app.Host.Audio.Played.Clear();
                Tap(page, "LabelWord");
                // The player is expected to receive the word's syllables as pinyin with tone
                // digits, separated by commas, in one request.
                Assert.True(app.Host.WaitFor(() => app.Host.Audio.Played.Contains("ni3,hao3")));
            }
            finally
            {
                Close();
            }
        }

        [Fact]
        public void WritingSegmentAnimatesTheStrokesAndExamplesListTheWordsOfItsCharacters()
        {
            // The writing segment is locked for free users, so the whole test runs as a
            // subscriber.
            Subscribed(() =>
            {
                var page = Details("人");
                try
                {
                    Do(() => page.SetSelectedSegment(2));
                    // A layout pass gives the canvas a size. Without one, the stroke animation has
                    // no area to draw in and no snapshot is produced.
                    app.Host.Layout();
                    // The button text is expected to give the character's stroke count followed by
                    // a label and a trailing space.
                    Assert.Equal("2 画 ", Get(() => page.FindByName<Button>("ButtonShow").Text));
                    var canvas = Find<SkiaSharp.Views.Forms.SKCanvasView>(page, "canvasFingerView");
                    // The animation is asynchronous. The test waits until a snapshot exists and
                    // has at least one painted pixel.
                    Assert.True(app.Host.WaitFor(() => canvas.Snapshot != null && Inked(canvas.Snapshot) > 0));
                    // The details scroll view is hidden while the writing segment is shown.
                    Assert.False(Get(() => page.FindByName<ScrollView>("ScrollViewDetails").IsVisible));

                    Do(() => page.SetSelectedSegment(1));
                    // The second examples tab is expected to list words that use the character,
                    // including the character on its own.
                    Do(() => page.FindByName<CustomSegmentedControl>("TabViewExamples").SelectedIndex = 1);
                    var examples = Get(() => page.FindByName<CustomListView>("listViewExamples").DataSource.DisplayItems.OfType<DictionaryEntry>().Select(x => x.SIMPLIFIED).ToList());
                    Assert.Contains("人", examples);
                    Assert.Contains("大人", examples);
                }
                finally
                {
                    Close();
                }
            });
        }

        // Pixels painted on a snapshot
        private static int Inked(SkiaSharp.SKImage image)
        {
            // The image is copied into a bitmap so its pixels can be read. The `using` disposes
            // the bitmap when the method returns.
            using var bitmap = SkiaSharp.SKBitmap.FromImage(image);
            // Fully transparent pixels count as blank, so any pixel with non-zero alpha counts as
            // painted.
            return bitmap.Pixels.Count(p => p.Alpha > 0);
        }

        // Draws a stroke on the handwriting pad, as the touch effect reports it
        private void Draw(SkiaSharp.Views.Forms.SKCanvasView canvas, long id, Point from, Point to) => Do(() => Stroke(canvas, id, from, to));

        /// <summary>
        /// Sends one press, ten moves and one release to the pad's first effect, which must be a
        /// `TouchEffect`. The moves are spaced evenly, so a stroke from (40,150) to (260,150)
        /// passes (62,150) at i=1 and (150,150) at i=5, and ends on (260,150) at i=10.
        /// </summary>
        private static void Stroke(SkiaSharp.Views.Forms.SKCanvasView canvas, long id, Point from, Point to)
        {
            // The handler is called directly, in the same order a touch platform would report the
            // events.
            var effect = (TouchEffect)canvas.Effects[0];
            effect.OnTouchAction(canvas, new TouchActionEventArgs(id, TouchActionType.Pressed, from, true));
            for (var i = 1; i <= 10; i++)
            {
                var point = new Point(from.X + (to.X - from.X) * i / 10, from.Y + (to.Y - from.Y) * i / 10);
                effect.OnTouchAction(canvas, new TouchActionEventArgs(id, TouchActionType.Moved, point, true));
            }
            // The release reports the finger as no longer in contact, which ends the stroke for
            // the recogniser.
            effect.OnTouchAction(canvas, new TouchActionEventArgs(id, TouchActionType.Released, to, false));
        }

        [Fact]
        public void HandwritingGivesCandidatesThatGoIntoTheSearch()
        {
            // The search is cleared first, so the later check that a free tap leaves the search
            // bar empty is not affected by an earlier test.
            Search("");
            Open(0);
            // Candidates can only be computed once the stroke reference data is loaded, so strokes
            // drawn earlier could give no result.
            Assert.True(app.Host.WaitFor(() => App.ADO.IsReadyMedians));
            var canvas = Find<SkiaSharp.Views.Forms.SKCanvasView>(View, "canvasFingerView");
            // The pad gets a fixed 300 by 300 frame, so the stroke coordinates below fall inside
            // it whatever the host's layout.
            Do(() => canvas.Layout(new Rectangle(0, 0, 300, 300)));
            // A horizontal stroke followed by a vertical one through the middle is expected to be
            // recognised as "十" among the candidates.
            Draw(canvas, 1, new Point(40, 150), new Point(260, 150));
            Draw(canvas, 2, new Point(150, 30), new Point(150, 270));
            var list = Find<CustomListView>(View, "listViewCharacters");
            // Recognition is asynchronous. The wait ends once the candidate list, which may still
            // be unset, contains the character.
            Assert.True(app.Host.WaitFor(() => (list.ItemsSource as IEnumerable<CharacterStrokes>)?.Any(x => x.CHARACTER == "十") == true));
            var ten = Get(() => ((IEnumerable<CharacterStrokes>)list.ItemsSource).First(x => x.CHARACTER == "十"));
            Assert.True(Inked(Get(() => canvas.Snapshot)) > 0);

            // Free users stop at the subscription message
            Do(() => list.TapItem(ten));
            Assert.True(SubscriptionMessage());
            Assert.Equal("", Get(() => Find<SearchBar>(View, "searchBar").Text));

            // The strokes are drawn again with new touch ids while subscribed, and the fresh
            // candidate is looked up, because the earlier list may have been replaced.
            Subscribed(() =>
            {
                Draw(canvas, 3, new Point(40, 150), new Point(260, 150));
                Draw(canvas, 4, new Point(150, 30), new Point(150, 270));
                Assert.True(app.Host.WaitFor(() => (list.ItemsSource as IEnumerable<CharacterStrokes>)?.Any(x => x.CHARACTER == "十") == true));
                ten = Get(() => ((IEnumerable<CharacterStrokes>)list.ItemsSource).First(x => x.CHARACTER == "十"));
                Do(() => list.TapItem(ten));
                Assert.Equal("十", Get(() => Find<SearchBar>(View, "searchBar").Text));
                // The picked character is expected at the front of the stored recent characters.
                Assert.StartsWith("十", Get(() => App.Settings.LastCharacters));
            });

            // A finger lifted and put down at once keeps its touch id, as a phone's first pointer does
            Do(() => ((IButtonController)Find<Button>(View, "ButtonClear")).SendClicked());
            // Both strokes run inside one `Do`, with no idle wait between the release and the next
            // press, and with the same id. Recognition must still treat them as two strokes.
            Do(() =>
            {
                Stroke(canvas, 5, new Point(40, 150), new Point(260, 150));
                Stroke(canvas, 5, new Point(150, 30), new Point(150, 270));
            });
            Assert.True(app.Host.WaitFor(() => (list.ItemsSource as IEnumerable<CharacterStrokes>)?.First().CHARACTER == "十"));
            // Undo takes back the second stroke alone
            Do(() => ((IButtonController)Find<Button>(View, "ButtonCancel")).SendClicked());
            // Undo removes only the last stroke. What remains is a single horizontal stroke, so
            // "十" is no longer the top candidate, and strokes remain, so Clear stays enabled.
            Assert.True(app.Host.WaitFor(() => ((IEnumerable<CharacterStrokes>)list.ItemsSource).First().CHARACTER != "十"));
            Assert.True(Get(() => Find<Button>(View, "ButtonClear").IsEnabled));
        }

        [Fact]
        public void RadicalsLeadToTheirCharacters()
        {
            Search("");
            Open(0);
            var radicals = Find<CustomListView>(View, "listViewRadicals");
            // The radicals load asynchronously, so the test waits for the first entries before
            // looking for a particular radical.
            Assert.True(app.Host.WaitFor(() => radicals.DataSource.DisplayItems.OfType<DictionaryEntry>().Any()));
            var person = Get(() => radicals.DataSource.DisplayItems.OfType<DictionaryEntry>().First(x => x.RADICAL == "人"));
            Do(() => radicals.TapItem(person));
            var characters = Find<CustomListView>(View, "listViewRadicalCharacters");
            // Tapping a radical fills the second list and is expected to switch the radicals
            // control to its second tab. Those entries carry their character in `RADICAL`.
            Assert.True(app.Host.WaitFor(() => characters.DataSource.DisplayItems.OfType<DictionaryEntry>().Any(x => x.RADICAL == "你")));
            Assert.Equal(1, Get(() => Find<CustomSegmentedControl>(View, "TabViewRadicals").SelectedIndex));
            var you = Get(() => characters.DataSource.DisplayItems.OfType<DictionaryEntry>().First(x => x.RADICAL == "你"));
            var rest = Get(() => characters.DataSource.DisplayItems.OfType<DictionaryEntry>().First(x => x.RADICAL == "休"));

            Do(() => characters.TapItem(you));
            // A free user's tap on a character stops at the subscription message and starts no
            // search.
            Assert.True(SubscriptionMessage());

            Subscribed(() =>
            {
                Do(() => characters.TapItem(you));
                Assert.Equal("你", Get(() => Find<SearchBar>(View, "searchBar").Text));

                // Not in the dictionary: its Unihan card
                Do(() => characters.TapItem(rest));
                var card = Get(() => PopupBase.VisiblePopups.LastOrDefault(p => (p.Content as GroupView)?.View is MenuItemPickerView));
                Assert.NotNull(card);
                Do(() => card.IsVisible = false);
            });
            // The search text set by the subscribed tap is cleared, so later tests start from an
            // empty search.
            Do(() => Find<SearchBar>(View, "searchBar").Text = "");
        }
    
        [Fact]
        public void SwipingFavouritesAWordAndTheCountsFollow()
        {
            var before = Get(() => App.ADO.GetHistoryFavoriteCount().favorite);
            var hello = Search("你好").First(x => x.SIMPLIFIED == "你好");
            var list = Find<CustomListView>(View, "listViewDictionary");
            // A right swipe of 120 is expected to toggle the favourite flag, and the row object
            // itself reflects the change.
            Do(() => list.SwipeItem(hello, SwipeDirection.Right, 120));
            try
            {
                Assert.True(hello.FAVORITE);
                Assert.Equal(before + 1, Get(() => App.ADO.GetHistoryFavoriteCount().favorite));
                Assert.Equal((before + 1).ToString(), Get(() => Find<Label>(View, "LabelFavoritesCount").Text));
                // Segment 3 is the favourites list, which is expected to show the word just
                // marked.
                Open(3);
                Assert.True(Rows("listViewFavorites").Any(x => x.SIMPLIFIED == "你好"));
            }
            finally
            {
                // The word is searched again to get the row that is currently shown, since leaving
                // for the favourites segment may have rebuilt the results. Swiping it once more
                // toggles the favourite back.
                var row = Search("你好").First(x => x.SIMPLIFIED == "你好");
                Do(() => list.SwipeItem(row, SwipeDirection.Right, 120));
            }
            // Checked after `finally`, this confirms the second swipe really undid the first and
            // the favourites count is back where it started.
            Assert.Equal(before, Get(() => App.ADO.GetHistoryFavoriteCount().favorite));
        }

        [Fact]
        public void HistoryTabListsTheWordsSeen()
        {
            // Opening and closing the details is what records the word in the history.
            Details("中国");
            Close();
            Open(2);
            Assert.True(Rows("listViewHistory").Any(x => x.SIMPLIFIED == "中国"));
            // The history label must match the database count, not just count up by one.
            Assert.Equal(Get(() => App.ADO.GetHistoryFavoriteCount().history).ToString(), Get(() => Find<Label>(View, "LabelHistoryCount").Text));
        }

        [Fact]
        public void HistoryComesByDateNewestFirst()
        {
            // Two words are viewed in order, so the second one, viewed later, should be listed
            // before the first.
            Details("你好");
            Close();
            Details("中国");
            Close();
            // The search is cleared first so the history list is not left narrowed by the last
            // searched word.
            Search("");
            Open(2);
            var rows = Rows("listViewHistory");
            Assert.True(rows.FindIndex(x => x.SIMPLIFIED == "中国") < rows.FindIndex(x => x.SIMPLIFIED == "你好"));
            Assert.NotEmpty(Groups("listViewHistory"));
        }

        [Fact]
        public void CharacterHistorySwipeRemovesTheCharacter()
        {
            // The recent characters are set directly in the settings, with "十" placed first.
            Do(() => App.Settings.LastCharacters = "十人");
            // Leaving for the results segment and coming back makes the handwriting segment reload
            // its list from the changed setting.
            Open(1);
            Open(0);
            var list = Find<CustomListView>(View, "listViewCharacters");
            var ten = Get(() => ((IEnumerable<CharacterStrokes>)list.ItemsSource).First(x => x.CHARACTER == "十"));
            // A left swipe of 60 on a recent character is expected to remove it from the stored
            // string and keep the rest in order.
            Do(() => list.SwipeItem(ten, SwipeDirection.Left, 60));
            Assert.Equal("人", Get(() => App.Settings.LastCharacters));
        }

        // The modal list picker shown, then closed
        private DrawingListSelectionView ListPicker()
        {
            // The newest modal is expected to be a `NavigationPage` whose current page holds the
            // list picker.
            var modal = Get(() => Application.Current.MainPage.Navigation.ModalStack.LastOrDefault() as NavigationPage);
            var content = Get(() => (modal?.CurrentPage as ContentPage)?.Content);
            // The modal is popped before the type check, so it does not stay open when the check
            // fails. The returned view can still be searched and tapped after the pop.
            Do(() => Application.Current.MainPage.Navigation.PopModalAsync(false));
            return Assert.IsType<DrawingListSelectionView>(content);
        }

        /// <summary>
        /// Reads the word's list memberships from the database and checks for a list whose name
        /// contains "First words". The numeric arguments are passed as they stand.
        /// </summary>
        private bool InFirstWords(string word) => Get(() => App.ADO.GetListAndDictionaryEntries(word, -2, 0, 0, -1).Any(x => x.LIST_NAME.Contains("First words")));

        [Fact]
        public void AWordGoesToTheStudyListsFromTheResultsOrItsDetails()
        {
            var water = Search("水").First(x => x.SIMPLIFIED == "水");
            // A left swipe of 120 on a result opens the list picker as a modal.
            Do(() => Find<CustomListView>(View, "listViewDictionary").SwipeItem(water, SwipeDirection.Left, 120));
            var picker = ListPicker();
            var lists = Find<CustomListView>(picker, "listViewLists");
            // The lists load asynchronously. If the wait fails, the assertion message gives the
            // list names that were shown.
            Assert.True(app.Host.WaitFor(() => lists.DataSource.DisplayItems.OfType<DrawingList>().Any(x => x.NAME.Contains("First words"))), Get(() => string.Join(",", lists.DataSource.DisplayItems.OfType<DrawingList>().Select(x => x.NAME))));
            var firstWords = Get(() => lists.DataSource.DisplayItems.OfType<DrawingList>().First(x => x.NAME.Contains("First words")));
            Assert.False(InFirstWords("水"));
            Do(() => lists.TapItem(firstWords));
            Assert.True(InFirstWords("水"));
            // The queued answer is given to the next dialog the host shows, here the choice that
            // takes the word out of the list again.
            app.Host.Answers.Enqueue(Get(() => Localization.Language[App.Language].RemoveItem));
            Do(() => lists.TapItem(firstWords));
            Assert.False(InFirstWords("水"));

            var page = Details("水");
            try
            {
                var tasks = Get(() => page.CustomToolbarItems.First(x => x.Text == "tasks"));
                // The "tasks" toolbar item on the details page opens the same list picker, and
                // `ListPicker` checks its type and closes it.
                Do(() => ((IMenuItemController)tasks).Activate());
                ListPicker();
            }
            finally
            {
                Close();
            }
        }

        [Fact]
        public void DetailsMenuSignalsAWrongTranslationAndShowsTheProgress()
        {
            var page = Details("你好");
            try
            {
                // The queued answer picks the wrong-translation entry in the menu's dialog. The
                // report then goes out as a composed e-mail whose subject ends with the word.
                app.Host.Answers.Enqueue(Get(() => Localization.Language[App.Language].WrongTranslation));
                var menu = Get(() => page.CustomToolbarItems.First(x => x.Text == "dotsmenu"));
                Do(() => ((IMenuItemController)menu).Activate());
                // On failure the message lists every dialog the host showed, to see where the flow
                // stopped.
                Assert.True(app.Host.WaitFor(() => Xamarin.Essentials.Email.Composed.Any(m => m.Subject.EndsWith("你好"))), string.Join("\n", app.Host.Dialogs));

                // The progress button shows the word's study progress
                var progress = Get(() => page.CustomToolbarItems.First(x => x.Text == "progress"));
                Do(() => ((IMenuItemController)progress).Activate());
                // The progress item opens a modal `NavigationPage`. Its content is captured, the
                // modal is popped, and only then is the word checked, so the modal is closed even
                // if the check fails.
                var modal = Get(() => Application.Current.MainPage.Navigation.ModalStack.LastOrDefault() as NavigationPage);
                var view = Get(() => (modal?.CurrentPage as ContentPage)?.Content as ItemInformationView);
                Do(() => Application.Current.MainPage.Navigation.PopModalAsync(false));
                Assert.Equal("你好", view?.DrawingStudy.WORD);
            }
            finally
            {
                Close();
            }
        }
    
        [Fact]
        public void CharactersThatMakeNoWordAreSearchedOneByOne()
        {
            var rows = Search("好中");
            // Two characters that are not searched as one word are expected to give rows for each
            // character on its own, with search mode 0.
            Assert.True(rows.Any(x => x.SIMPLIFIED == "好") && rows.Any(x => x.SIMPLIFIED == "中"));
            Assert.Equal(0, Get(() => App.Settings.SelectedSearch));
            // The badge on the dictionary tab, the second home tab, shows the same count as the
            // list.
            Assert.Equal(rows.Count.ToString(), Get(() => HomePage.Instance.Badges[1]));
        }

        [Fact]
        public void ACharacterWithComponentsShowsThemAndTheRestOfItsDetails()
        {
            var page = Details("口");
            try
            {
                // The source row arrives after the details are shown, so the test waits for it
                // before checking the rest of the list.
                Assert.True(app.Host.WaitFor(() => DetailRows(page).Any(x => x.IsSource)));
                Assert.Contains(DetailRows(page), x => x.IsComponents && x.Components.Length > 0);
                // Once the details are complete, the loading indicator must have stopped.
                Assert.False(Get(() => page.FindByName<ActivityIndicator>("ActivityIndicator").IsRunning));
            }
            finally
            {
                Close();
            }
        }

        [Fact]
        public void GrammarIsShownAndTheWritingSegmentIsLockedForFreeUsers()
        {
            var page = Details("是");
            try
            {
                // A grammar row is expected whose text contains the word itself.
                Assert.True(DetailRows(page).Any(x => x.IsGrammar && x.Grammar.Contains("是")));
                Do(() => page.SetSelectedSegment(2));
                // A free user who picks the writing segment gets the subscription message, the
                // selection goes back to segment 0 and the writing grid stays hidden.
                Assert.True(SubscriptionMessage());
                Assert.Equal(0, Get(() => page.SelectedSegment));
                Assert.False(Get(() => page.FindByName<Grid>("GridWriting").IsVisible));
            }
            finally
            {
                Close();
            }
        }
    }
}
