/*
 * Drives writing practice, revision cards and the session summary through the shared app host, the
 * way a user would, and checks both what the screen shows and what the database records. The
 * constructor saves eight settings and sets them for testing, and Dispose closes any open modal
 * pages and puts the settings back. Each test opens a session with StartWriting or StartRevision,
 * then acts on it with simulated touches, clicks and toolbar items. It reads results from labels,
 * from counts of canvas pixels and from DrawingStudy rows. Every read or write of views or
 * settings goes through Main, on the host's main thread. Changes that come later are polled with
 * Wait. The database, vibration count and audio count are shared across tests, so tests assert
 * differences from a snapshot taken before they act, never absolute values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chinese.Classes;
using Chinese.Host;
using Chinese.Parts.CharacterDrawing;
using Chinese.Parts.CharacterDrawing.Views;
using Chinese.Parts.CharacterDrawing.Writer;
using Chinese.Parts.Classes;
using Newtonsoft.Json.Linq;
using Plugin.Vibrate;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using TouchTracking;
using Xamarin.Forms;
using Xunit;
using IList = System.Collections.IList;

namespace Chinese.Tests
{
    /// <summary>
    /// Writing practice (DrawCharacterView and its summary) and revision cards
    /// (StudyCharacterView), opened as the study tab opens them: a modal page over the app.
    /// </summary>
    [Collection("App")]
    public class PracticeTests : IDisposable
    {
        /// <summary>
        /// Shared by every test in the "App" collection; its Host gives the main thread, waits,
        /// layout and audio, and Read queries the database.
        /// </summary>
        private readonly AppFixture app;
        /// <summary>
        /// Settings values in the order the constructor reads them; Dispose unboxes them by index,
        /// so both lists must keep the same order and types.
        /// </summary>
        private readonly object[] saved;

        public PracticeTests(AppFixture app)
        {
            this.app = app;
            saved = Main(() =>
            {
                var s = App.Settings;
                // AutomaticCardChanging is saved here but not set, so a test that changes it still
                // gets the old value back in Dispose.
                var before = new object[] { s.Subscription, s.NextCharacterDelay, s.LearnTone, s.HearPinyin, s.ShowPinyin, s.AutomaticCardChangingDelay, s.ShowCardTranslationDelay, s.AutomaticCardChanging };
                // A subscriber, so that no free limit ends a session; no waits between characters.
                s.Subscription = Subscriptions.Monthly;
                s.NextCharacterDelay = 0;
                s.LearnTone = true;
                s.HearPinyin = false;
                s.ShowPinyin = false;
                s.AutomaticCardChangingDelay = .3;
                s.ShowCardTranslationDelay = 3;
                return before;
            });
        }

        /// <summary>
        /// xUnit builds a new instance for each test and disposes it afterwards, so this runs once
        /// after every test.
        /// </summary>
        public void Dispose()
        {
            Main(() =>
            {
                // The platform's part: the pages opened disappear, then close.
                var nav = Application.Current.MainPage.Navigation;
                // Each page gets its disappearing event before it leaves the stack, so whatever a
                // session does on disappearing still runs for a page a test left open.
                while (nav.ModalStack.Count > 0)
                {
                    nav.ModalStack.Last().SendDisappearing();
                    nav.PopModalAsync(false);
                }

                // Each cast unboxes to the exact type stored; a double saved where a bool is
                // expected would throw InvalidCastException.
                var s = App.Settings;
                s.Subscription = (Subscriptions)saved[0];
                s.NextCharacterDelay = (double)saved[1];
                s.LearnTone = (bool)saved[2];
                s.HearPinyin = (bool)saved[3];
                s.ShowPinyin = (bool)saved[4];
                s.AutomaticCardChangingDelay = (double)saved[5];
                s.ShowCardTranslationDelay = (double)saved[6];
                s.AutomaticCardChanging = (bool)saved[7];
            });
            // Lets the work started by closing pages finish before the next test uses the same app
            // and database.
            app.Host.WaitIdle();
        }

        [Fact]
        public void WritingAWordChecksEachStrokeSavesTheScoreAndShowsTheSummary()
        {
            // Snapshot of the stored study, so the counters below can be compared as increments.
            var before = Study("大人");
            var historyBefore = DrawnRightToday();
            // The start time and the elapsed total taken before writing bound the elapsed time
            // checked after the summary.
            var (started, timeBefore) = (DateTime.Now, Main(() => App.Settings.SessionsTimeElapsed));
            // A word drawn in an earlier session: no outline, and the result counts.
            var view = StartWriting(Studied("大人", drawnBefore: true));

            Main(() =>
            {
                // One placeholder per character of the word, in order.
                Assert.Equal(new[] { "大", "人" }, Holders(view).Select(h => h.Character.Text));
                // Trim drops spacing around the pinyin text before comparing.
                Assert.Equal(new[] { "dà", "rén" }, Holders(view).Select(h => h.PinyinTones.Text.Trim()));
                Assert.Contains("adult", Find<Label>(view, "lbTranslations").FormattedText.ToString());
            });

            // A stroke drawn away from the first one is refused: nothing is added to the character;
            // the third miss in a row vibrates and shows the stroke to draw.
            var glyph = Glyph("大");
            // Only the change in this count is asserted, since other tests vibrate the same
            // device.
            var vibrations = CrossVibrate.Current.Vibrations.Count;
            // The offset is in glyph units: with a 1024-pixel-wide canvas, s is 1, so each point
            // moves 250 px right and, because y is flipped, 250 px down.
            Draw(view, glyph.Strokes[0].Points, 250, -250);
            // No dark pixel on the character canvas means the refused stroke left nothing behind.
            Assert.Equal(0, Main(() => Pixels(view, "canvasView", IsDark)));
            Draw(view, glyph.Strokes[0].Points, 250, -250);
            // Two misses in a row do not vibrate yet.
            Assert.Equal(vibrations, CrossVibrate.Current.Vibrations.Count);
            Draw(view, glyph.Strokes[0].Points, 250, -250);
            Assert.Equal(vibrations + 1, CrossVibrate.Current.Vibrations.Count);
            // Reddish pixels on the animation canvas are the hint for the stroke to draw.
            Assert.True(Main(() => Pixels(view, "canvasAnimationView", IsHint)) > 0);

            // Strokes along the character's medians are accepted in order.
            Draw(view, glyph.Strokes[0].Points);
            // The accepted stroke shows up as dark pixels once it is painted.
            Wait(() => Pixels(view, "canvasView", IsDark) > 0);
            // Stroke 0 is already drawn, so drawing resumes at stroke 1; tone 4 matches "dà".
            WriteCharacter(view, glyph, tone: 4, from: 1);
            // The view moves on to the word's second character, and the first placeholder now
            // shows 大.
            Wait(() => Find<Label>(view, "LabelCharacter").Text == "人" && Holders(view)[0].Character.IsVisible);
            WriteCharacter(view, Glyph("人"), tone: 2);

            // The word is scored once its last character is done.
            Wait(() => Study("大人").DRAWN_RIGHT == before.DRAWN_RIGHT + 1);
            // After the last character the word is counted as drawn right, its drawing level rises
            // by one and the tone counts as right.
            var after = Study("大人");
            Assert.Equal(before.DRAWING_LEVEL + 1, after.DRAWING_LEVEL);
            Assert.Equal(before.PINYIN_RIGHT + 1, after.PINYIN_RIGHT);

            // Close: the summary shows the results, and the day's history takes the session.
            Main(() => Toolbar(view, "close"));
            // The summary is pushed as a new modal page; Wait<T> polls until the top page's view
            // is of that type.
            var summary = Wait(() => AppHost.ViewOf(Application.Current.MainPage.Navigation.ModalStack.Last()) as DrawCharacterInformationView);
            Main(() =>
            {
                // One word in the session, written right with the right tone.
                Assert.Equal("1", Find<Label>(summary, "tbCountValue").Text);
                Assert.Equal("1", Find<Label>(summary, "tbRightDrawnValue").Text);
                Assert.Equal("0", Find<Label>(summary, "tbWrongDrawnValue").Text);
                Assert.Equal("1", Find<Label>(summary, "tbRightPinyinValue").Text);
                Assert.True(Find<Label>(summary, "LabelRight").IsVisible);
            });
            // The day's history row takes one more right drawing once the session is saved.
            Wait(() => DrawnRightToday() == historyBefore + 1);
            // The sessions' time takes the time drawn, no more.
            Assert.InRange(App.Settings.SessionsTimeElapsed - timeBefore, 1, (DateTime.Now - started).Ticks);

            // The session ended with the summary: the page disappearing under it saves nothing more.
            Main(() => view.ParentContentPage.SendDisappearing());
            // Lets anything started by the disappearing event finish before checking that the
            // day's count stayed the same.
            app.Host.WaitIdle();
            Assert.Equal(historyBefore + 1, DrawnRightToday());
        }

        [Fact]
        public void AWordNeverDrawnIsTracedOverItsOutlineAndNotScored()
        {
            // LAST_DRAWN is 0 in the list passed in, which marks the word as never drawn.
            var before = Study("大");
            var view = StartWriting(Studied("大"));

            Main(() =>
            {
                Assert.Equal("dà", Holders(view)[0].PinyinTones.Text.Trim());
                // Opacity 1: for a first drawing the pinyin is fully shown.
                Assert.Equal(1, Holders(view)[0].PinyinTones.Opacity);
                // Any non-transparent pixel on the character canvas means the outline to trace is
                // painted.
                Assert.True(Pixels(view, "canvasView", c => c.Alpha > 0) > 0);
            });

            WriteCharacter(view, Glyph("大"), tone: 4);
            // LAST_DRAWN still moves forward, which shows the result was saved, yet the right
            // count and the drawing level stay the same.
            Wait(() => Study("大").LAST_DRAWN > before.LAST_DRAWN);
            var after = Study("大");
            Assert.Equal(before.DRAWN_RIGHT, after.DRAWN_RIGHT);
            Assert.Equal(before.DRAWING_LEVEL, after.DRAWING_LEVEL);
        }

        [Fact]
        public void AWrongToneIsAPinyinErrorAndTheWordIsAskedAgain()
        {
            var before = Study("人");
            // Earlier today, 大人 had its tone missed.
            Main(() => App.Settings.SessionsToneElements = "大人");
            // 人 comes first, then 大, both drawn in an earlier session.
            var list = Studied("人", drawnBefore: true).Concat(Studied("大", drawnBefore: true)).ToList();
            var view = StartWriting(list);

            // 人 is "rén", a second tone (see the pinyin check above), so tone 4 is a wrong answer.
            WriteCharacter(view, Glyph("人"), tone: 4);
            Wait(() => Find<Label>(view, "LabelCharacter").Text == "大");
            var after = Study("人");
            // The strokes still count as drawn right; only the pinyin takes the error.
            Assert.Equal(before.DRAWN_RIGHT + 1, after.DRAWN_RIGHT);
            Assert.Equal(before.PINYIN_WRONG + 1, after.PINYIN_WRONG);
            // 人 comes back later in the session: two words are left, 大 and 人.
            Assert.Equal("2", Main(() => Find<Label>(view, "LabelCount").Text));

            // The tone error is kept as such, not as a writing error, and 人 is kept beside 大人.
            Main(() => Toolbar(view, "close"));
            // Closing while 人 is still waiting to be asked again brings up the summary.
            var summary = Wait(() => AppHost.ViewOf(Application.Current.MainPage.Navigation.ModalStack.Last()) as DrawCharacterInformationView);
            // Only 人 is listed for review, and it comes from the tone error.
            Assert.Equal("人", Main(() => Find<Label>(summary, "tbReviewItem").Text));
            // SessionsToneElements is a comma-separated list; ?? "" keeps Split from running on
            // null.
            Wait(() => (App.Settings.SessionsToneElements ?? "").Split(',').Contains("人"));
            Assert.DoesNotContain("人", (App.Settings.SessionsIncorrectElements ?? "").Split(','));
        }

        [Fact]
        public void WithTonesOffNoToneIsAskedNorCounted()
        {
            // Tones are off for this test only; the constructor's saved value brings the setting
            // back afterwards.
            Main(() => App.Settings.LearnTone = false);
            var before = Study("小");
            var view = StartWriting(Studied("小", drawnBefore: true));

            // Strokes are drawn one by one instead of with WriteCharacter, which waits for the
            // tone panel, and that panel never appears here.
            foreach (var stroke in Glyph("小").Strokes)
            {
                Draw(view, stroke.Points);
            }
            Wait(() => Study("小").DRAWN_RIGHT == before.DRAWN_RIGHT + 1);
            var after = Study("小");
            Assert.Equal(before.DRAWING_LEVEL + 1, after.DRAWING_LEVEL);
            // Tuples compare member by member, so all three pinyin fields must be left as they
            // were.
            Assert.Equal((before.PINYIN_RIGHT, before.PINYIN_WRONG, before.LAST_PINYIN), (after.PINYIN_RIGHT, after.PINYIN_WRONG, after.LAST_PINYIN));
            // The tone panel stays hidden.
            Assert.False(Main(() => Find<View>(view, "LayoutTones").IsVisible));
        }

        [Fact]
        public void KnownAndUnknownScoreAWordWithoutDrawingAndTheSessionsViewAddsThem()
        {
            var (hello, china) = (Study("你好"), Study("中国"));
            // Running totals across sessions, compared as increments further down.
            var (right, wrong) = Main(() => (App.Settings.SessionsTotalWritingRight, App.Settings.SessionsTotalWritingWrong));
            var view = StartWriting(Studied("你好", drawnBefore: true).Concat(Studied("中国", drawnBefore: true)).ToList());

            // Unknown marks 你好 wrong without any stroke drawn.
            Main(() => Click(Find<Button>(view, "ButtonUnknown")));
            // The next word must be showing and Known fully visible before it is clicked.
            Wait(() => Find<Label>(view, "LabelCharacter").Text == "中" && Find<Button>(view, "ButtonKnown").Opacity == 1);
            Main(() => Click(Find<Button>(view, "ButtonKnown")));
            // Known marks 中国 right without drawing.
            Wait(() => Study("中国").DRAWN_RIGHT == china.DRAWN_RIGHT + 1);
            Assert.Equal(hello.DRAWN_WRONG + 1, Study("你好").DRAWN_WRONG);

            Main(() => Toolbar(view, "close"));
            // The summary for one right and one wrong word shows the neutral label and lists 你好
            // for review.
            var summary = Wait(() => AppHost.ViewOf(Application.Current.MainPage.Navigation.ModalStack.Last()) as DrawCharacterInformationView);
            Main(() =>
            {
                Assert.Equal("1", Find<Label>(summary, "tbRightDrawnValue").Text);
                Assert.Equal("1", Find<Label>(summary, "tbWrongDrawnValue").Text);
                Assert.True(Find<Label>(summary, "LabelNeutral").IsVisible);
                Assert.Equal("你好", Find<Label>(summary, "tbReviewItem").Text);
            });

            // The sessions view (the study tab's ShowSessions) opens on today's totals.
            Wait(() => App.Settings.SessionsTotalWritingWrong == wrong + 1);
            // The sessions view is built directly, with the selected session index set to 0
            // beforehand.
            var sessions = Main(() =>
            {
                App.Settings.SelectedSessionInformation = 0;
                var page = new MainContentPage(true);
                return new DrawCharacterInformationView(HomePage.DrawView.ParentNavigationPage, page);
            });
            Main(() =>
            {
                // Today's totals include the right and the wrong answer from this session.
                Assert.Equal((right + 1).ToString(), Find<Label>(sessions, "tbRightDrawnValue").Text);
                Assert.Equal((wrong + 1).ToString(), Find<Label>(sessions, "tbWrongDrawnValue").Text);
            });
        }

        [Fact]
        public void RevisionShowsACardWithFourChoicesOneItsTranslationAndMovesOn()
        {
            // The revision list is every study in list 1.
            var words = Main(() => ADO.GetConnection().QueryScalars<string>("SELECT STUDY_ID FROM DRAWING_LIST_STUDY WHERE LIST_ID = 1"));
            var view = StartRevision(words.Select(w => Studied(w)[0]).ToList());
            var carousel = Find<CarouselView>(view, "carousel");
            // The test treats a binding context on the fourth choice as the sign that all four
            // choices are filled.
            Wait(() => Find<Grid>(view, "GridChoice4").BindingContext != null);

            var right = Main(() =>
            {
                // The non-generic IList alias lets the items source be indexed by the carousel's
                // position.
                var card = (DictionaryEntry)((IList)carousel.ItemsSource)[carousel.Position];
                var choices = Enumerable.Range(1, 4).Select(i => (DictionaryEntry)Find<Grid>(view, "GridChoice" + i).BindingContext).ToList();
                var texts = Enumerable.Range(1, 4).Select(i => Find<Label>(view, "LabelChoice" + i).Text).ToList();

                // Four different words, each shown with its own translation.
                Assert.Equal(4, choices.Select(c => c.WORD).Distinct().Count());
                Assert.Equal(4, texts.Where(t => !string.IsNullOrEmpty(t)).Distinct().Count());
                // Position of the card's own word among the four choices, from 0.
                var index = choices.FindIndex(c => c.WORD == card.WORD);
                // The label beside the right choice is the word's stored translation.
                Assert.Equal(Study(card.WORD).Translation, texts[index]);

                // The card, as the carousel builds it from its template.
                var built = (View)carousel.ItemTemplate.CreateContent();
                // A card built from the template with the current entry shows its Character in
                // LabelWord.
                built.BindingContext = card;
                Assert.Equal(card.Character, Find<Label>(built, "LabelWord").Text);
                // Control names number choices from 1, so the index is shifted.
                return index + 1;
            });

            Main(() => Click(Find<Button>(view, "ButtonChoice" + right)));
            // Choosing the right answer marks that choice as right.
            Wait(() => Find<Label>(view, "LabelRightChoice" + right).IsVisible);
            // Then the carousel goes on to the second card without any further input.
            Wait(() => carousel.Position == 1);
        }

        [Fact]
        public void ChangingCardsByHandNextAfterAnAnswerShowsTheSecondCard()
        {
            // Cards stay put until Next is pressed.
            Main(() => App.Settings.AutomaticCardChanging = false);
            var words = Main(() => ADO.GetConnection().QueryScalars<string>("SELECT STUDY_ID FROM DRAWING_LIST_STUDY WHERE LIST_ID = 1"));
            var view = StartRevision(words.Select(w => Studied(w)[0]).ToList());
            Wait(() => Find<Grid>(view, "GridChoice4").BindingContext != null);
            // Baseline for the audio count, since only a change is asserted.
            var played = app.Host.Audio.Played.Count;

            // The answered card is read once its answer is shown; the card stays.
            Main(() => Click(Find<Button>(view, "ButtonChoice1")));
            // Answering plays audio, whether the choice was right or wrong.
            Wait(() => app.Host.Audio.Played.Count > played);
            Main(() => Click(Find<Button>(view, "ButtonNext")));
            // Next moves the carousel from the first card to the second.
            Assert.Equal(1, Main(() => Find<CarouselView>(view, "carousel").Position));
        }

        [Fact]
        public void TheSummaryListsEachItemToReviewOnceAndLeavesTheSessionsListsAlone()
        {
            // 你好 is in both lists, to check that it is not repeated.
            var (incorrect, tones) = (new List<string> { "大人", "你好" }, new List<string> { "人", "你好" });
            // The summary is built directly from the two lists, without a session page.
            var summary = Main(() => new DrawCharacterInformationView(HomePage.DrawView.ParentNavigationPage, new MainContentPage(true), incorrect, tones, 1, 2, 1, 2, null, null, null));

            // Items from the incorrect list come first, then tone items not already listed, each
            // once and joined by spaces.
            Assert.Equal("大人 你好 人", Main(() => Find<Label>(summary, "tbReviewItem").Text));
            // Building the summary leaves the caller's list as it was.
            Assert.Equal(new[] { "大人", "你好" }, incorrect);
            Assert.True(Main(() => Find<Label>(summary, "LabelWrong").IsVisible && Find<Label>(summary, "LabelWarningWriting").IsVisible));
        }

        [Fact]
        public void AWrongChoiceIsMarkedAndTheRightOneStandsOut()
        {
            var words = Main(() => ADO.GetConnection().QueryScalars<string>("SELECT STUDY_ID FROM DRAWING_LIST_STUDY WHERE LIST_ID = 1"));
            var view = StartRevision(words.Select(w => Studied(w)[0]).ToList());
            var carousel = Find<CarouselView>(view, "carousel");
            Wait(() => Find<Grid>(view, "GridChoice4").BindingContext != null);

            var (right, wrong) = Main(() =>
            {
                var card = (DictionaryEntry)((IList)carousel.ItemsSource)[carousel.Position];
                // Number of the grid, from 1 to 4, that is bound to the card's own word.
                var index = Enumerable.Range(1, 4).First(i => ((DictionaryEntry)Find<Grid>(view, "GridChoice" + i).BindingContext).WORD == card.WORD);
                // The wrong choice is the next number, wrapping around: 2 gives 3, and 4 gives 1.
                return (index, index % 4 + 1);
            });
            var vibrations = CrossVibrate.Current.Vibrations.Count;

            // A wrong choice is marked wrong and vibrates once.
            Main(() => Click(Find<Button>(view, "ButtonChoice" + wrong)));
            Wait(() => Find<Label>(view, "LabelWrongChoice" + wrong).IsVisible);
            Main(() =>
            {
                // The right choice is not marked, but it stays fully opaque while the wrong one
                // fades.
                Assert.False(Find<Label>(view, "LabelRightChoice" + right).IsVisible);
                Assert.Equal(1, Find<Frame>(view, "FrameChoice" + right).Opacity);
                Assert.True(Find<Frame>(view, "FrameChoice" + wrong).Opacity < 1);
            });
            Assert.Equal(vibrations + 1, CrossVibrate.Current.Vibrations.Count);
        }

        // Helpers

        private T Main<T>(Func<T> func) => app.Host.MainThread.Invoke(func);

        /// <summary>
        /// Runs an action on the host's main thread, where Xamarin.Forms views and the settings are
        /// used.
        /// </summary>
        private void Main(Action action) => app.Host.MainThread.Invoke(action);

        /// <summary>
        /// Fails with "Timed out" when the host's WaitFor returns false.
        /// </summary>
        private void Wait(Func<bool> condition) => Assert.True(app.Host.WaitFor(condition), "Timed out");

        /// <summary>
        /// Polls until get returns non-null; the assignment inside the condition keeps the value
        /// that ended the wait.
        /// </summary>
        private T Wait<T>(Func<T> get) where T : class
        {
            T value = null;
            Wait(() => (value = get()) != null);
            return value;
        }

        /// <summary>
        /// Looks up a control by its x:Name in the view's name scope.
        /// </summary>
        private static T Find<T>(Element view, string name) where T : Element => view.FindByName<T>(name);

        /// <summary>
        /// Every child of PlaceHolders is cast to a placeholder view; any other child would throw
        /// InvalidCastException.
        /// </summary>
        private static List<CharacterPlaceHolderView> Holders(View view) => Find<StackLayout>(view, "PlaceHolders").Children.Cast<CharacterPlaceHolderView>().ToList();

        /// <summary>
        /// Raises Clicked through the controller interface, as a tap would.
        /// </summary>
        private static void Click(Button button) => ((IButtonController)button).SendClicked();

        /// <summary>
        /// Activates the first toolbar item with the given text; First throws if there is none.
        /// </summary>
        private static void Toolbar(CustomContentView view, string text) => ((IMenuItemController)view.ParentContentPage.ToolbarItems.First(t => t.Text == text)).Activate();

        /// <summary>
        /// First study row stored for the word, read on the main thread.
        /// </summary>
        private DrawingStudy Study(string word) => Main(() => App.ADO.GetDrawingStudiesFromId(word)[0]);

        /// <summary>
        /// Builds a one-item session list from a fresh copy of the study; the LAST_DRAWN change
        /// stays on that copy and is not saved here.
        /// </summary>
        private List<DrawingStudy> Studied(string word, bool drawnBefore = false)
        {
            var study = Study(word);
            // Yesterday's ticks mark the word as drawn in an earlier session, and 0 marks it as
            // never drawn.
            study.LAST_DRAWN = drawnBefore ? DateTime.Today.AddDays(-1).Ticks : 0;
            return new List<DrawingStudy> { study };
        }

        /// <summary>
        /// COALESCE turns a day with no history row into 0 instead of null.
        /// </summary>
        private long DrawnRightToday() => app.Read(connection => connection.ExecuteScalar<long>("SELECT COALESCE(SUM(DRAWN_RIGHT), 0) FROM DRAWING_HISTORY_DAY WHERE HISTORY_DAY = ?", DateTime.Today.Ticks));

        /// <summary>
        /// Parses the first stroke record's JSON data into the Character used for medians.
        /// </summary>
        private Character Glyph(string symbol) => Main(() => new Character(symbol, JObject.Parse(App.ADO.CharacterStrokes(symbol, false)[0].DATA)));

        /// <summary>
        /// Opens a session page as the study tab does, and plays the platform's part: the page
        /// appears and is laid out at the screen's size.
        /// </summary>
        private T Open<T>(Func<MainContentPage, T> create) where T : CustomContentView
        {
            var view = Main(() =>
            {
                // The page is set up the way the study tab builds a session page.
                var page = new MainContentPage { IsBigSize = true, BlockSwipeGesture = true };
                var content = create(page);
                page.Content = content;
                var nav = new CustomNavigationPage(page) { IsModal = true, RemoveSeparator = true };
                // The push is not awaited; the SendAppearing and layout calls that follow play the
                // platform's part.
                HomePage.DrawView.Navigation.PushModalAsync(nav);
                nav.SendAppearing();
                return content;
            });
            // Layout gives the views their sizes, which Draw and the pixel counts depend on.
            app.Host.Layout();
            // The start message stays a second.
            Wait(() => !Find<Grid>(view, "GridMessage").IsVisible);
            // The page is laid out again after the message grid hides.
            app.Host.Layout();
            return view;
        }

        private DrawCharacterView StartWriting(List<DrawingStudy> list)
        {
            var view = Open(page => new DrawCharacterView(HomePage.DrawView.ParentNavigationPage, page, list, true, null, StudyElement.List));
            // Draw divides by the canvas width, so it waits until the width is set and the first
            // character of the word is showing.
            Wait(() => Find<Label>(view, "LabelCharacter").Text == list[0].WORD.Substring(0, 1) && Find<SKCanvasView>(view, "canvasView").Width > 0);
            return view;
        }

        private StudyCharacterView StartRevision(List<DrawingStudy> list) => Open(page => new StudyCharacterView(HomePage.DrawView.ParentNavigationPage, page, list, StudyElement.List));

        /// <summary>
        /// A finger along glyph points (1024 units, y up), on the finger canvas where the
        /// character is drawn: x * s, topMargin - y * s, as DrawCharacterView paints it.
        /// </summary>
        private void Draw(DrawCharacterView view, IEnumerable<Xamarin.Forms.Point> glyphPoints, double dx = 0, double dy = 0)
        {
            Main(() =>
            {
                var canvas = Find<SKCanvasView>(view, "canvasFingerView");
                // Scale from glyph units to pixels: a 512-px-wide canvas gives s = 0.5.
                var s = canvas.Width / 1024;
                // Baseline for glyph y = 0: with a 1224-px-high canvas, top is 1224 - 124 = 1100,
                // so at s = 1 glyph point (500, 900) lands at (500, 200).
                var top = canvas.Height - canvas.Height * 124 / 1224;
                // Points are made dense in glyph units first, then offset, scaled and flipped.
                var points = Dense(glyphPoints).Select(p => new Xamarin.Forms.Point((p.X + dx) * s, top - (p.Y + dy) * s)).ToList();
                Touch(canvas, points);
            });
        }

        /// <summary>
        /// A tone drawn over the canvas, in its pixels: 1 flat, 2 up, 3 down and up, 4 down, 5 a tap.
        /// </summary>
        private void DrawTone(DrawCharacterView view, int tone)
        {
            // Corner points as x, y pairs in canvas pixels, with y growing downwards.
            var shapes = new Dictionary<int, double[]>
            {
                { 1, new double[] { 80, 150, 330, 150 } },
                { 2, new double[] { 80, 330, 330, 100 } },
                { 3, new double[] { 80, 120, 200, 330, 330, 120 } },
                { 4, new double[] { 80, 100, 330, 330 } },
                { 5, new double[] { 200, 200 } },
            };
            // A tone outside 1 to 5 throws KeyNotFoundException.
            var shape = shapes[tone];
            var corners = Enumerable.Range(0, shape.Length / 2).Select(i => new Xamarin.Forms.Point(shape[2 * i], shape[2 * i + 1]));
            // Tone 5 is a single point, so it becomes a press and a release at the same place.
            Main(() => Touch(Find<SKCanvasView>(view, "canvasFingerView"), tone == 5 ? corners.ToList() : Dense(corners)));
        }

        private static void Touch(SKCanvasView canvas, List<Xamarin.Forms.Point> points)
        {
            // Single throws unless the canvas carries exactly one TouchEffect.
            var effect = canvas.Effects.OfType<TouchEffect>().Single();
            // One finger, id 1, pressed at the first point and moved through the rest.
            effect.OnTouchAction(canvas, new TouchActionEventArgs(1, TouchActionType.Pressed, points[0], true));
            foreach (var point in points.Skip(1))
            {
                effect.OnTouchAction(canvas, new TouchActionEventArgs(1, TouchActionType.Moved, point, true));
            }
            // The release is at the last point, with contact set to false.
            effect.OnTouchAction(canvas, new TouchActionEventArgs(1, TouchActionType.Released, points[points.Count - 1], false));
        }

        /// <summary>
        /// Splits each segment into 8 steps, so n points become 8(n - 1) + 1; an empty input throws
        /// when the last point is added.
        /// </summary>
        private static List<Xamarin.Forms.Point> Dense(IEnumerable<Xamarin.Forms.Point> points)
        {
            var list = points.ToList();
            var dense = new List<Xamarin.Forms.Point>();
            for (var i = 0; i < list.Count - 1; i++)
            {
                for (var t = 0; t < 8; t++)
                {
                    // For (0,0) to (80,0) this gives x = 0, 10, ..., 70; the next segment, or the
                    // final add, supplies the endpoint.
                    dense.Add(new Xamarin.Forms.Point(list[i].X + (list[i + 1].X - list[i].X) * t / 8, list[i].Y + (list[i + 1].Y - list[i].Y) * t / 8));
                }
            }
            dense.Add(list[list.Count - 1]);
            return dense;
        }

        /// <summary>
        /// Draws every stroke of a character in order, then its tone once the tone panel is up.
        /// </summary>
        private void WriteCharacter(DrawCharacterView view, Character glyph, int tone, int from = 0)
        {
            foreach (var stroke in glyph.Strokes.Skip(from))
            {
                Draw(view, stroke.Points);
            }
            var tones = Find<View>(view, "LayoutTones");
            // The tone is drawn only once the panel is visible and scaled to at least 0.9.
            Wait(() => tones.IsVisible && tones.Scale >= .9);
            DrawTone(view, tone);
        }

        /// <summary>
        /// Opaque, near-black pixels, as on a painted stroke.
        /// </summary>
        private static bool IsDark(SKColor c) => c.Alpha > 200 && c.Red < 60 && c.Green < 60 && c.Blue < 60;

        /// <summary>
        /// Opaque pixels with strong red and little green or blue, as used for the hint.
        /// </summary>
        private static bool IsHint(SKColor c) => c.Alpha > 200 && c.Red > 100 && c.Green < 40 && c.Blue < 40;

        /// <summary>
        /// How many pixels of a canvas' last painting pass a test.
        /// </summary>
        private static int Pixels(View view, string canvasName, Func<SKColor, bool> test)
        {
            var canvas = Find<SKCanvasView>(view, canvasName);
            // Asks for a repaint before the snapshot is read.
            canvas.InvalidateSurface();
            using (var bitmap = SKBitmap.FromImage(canvas.Snapshot))
            {
                return bitmap.Pixels.Count(test);
            }
        }
    }
}
