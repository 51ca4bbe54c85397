/*
 * Saves the results of a drawing session and moves the character-drawing view from one word to the
 * next. Session counters and the lists of missed words are added into App.Settings. A history row
 * for today is written through App.ADO. The stopwatch time is added both to a running total and to
 * a total for today only. LoadWordList builds the word queue and the toolbar once. After that,
 * SetNextWord prepares each word: it checks the free-tier quota, skips excluded words, builds one
 * placeholder per character and spreads the pinyin syllables across them. The words list and
 * currentWordIndex are shared by most methods, which index into the list directly, so the index
 * must point inside the list when they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using SkiaSharp;
using Xamarin.Forms;
using Chinese.Classes;
using Chinese.Interfaces;
using Chinese.Parts.Classes;
using Chinese.Parts.CharacterDrawing.Views;
using Plugin.Vibrate;
using Device = Xamarin.Forms.Device;
using Point = SkiaSharp.SKPoint;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class DrawCharacterView
        : CustomContentView
    {
        /// <summary>
        /// Adds this session's results into the persistent settings. It only accumulates and never
        /// resets the session fields, so saving the same session twice would count its totals
        /// twice.
        /// </summary>
        private async Task SaveSession()
        {
            // The null-to-empty step is needed for anything to be appended. On a null setting the
            // lifted condition below gives null, `?? false` turns that into false, and no word
            // would be added. For example, "a,b" with item "b" is left unchanged, "c" gives
            // "a,b,c", and an empty string with "c" gives "c" with no leading comma.
            if (App.Settings.SessionsIncorrectElements == null)
                App.Settings.SessionsIncorrectElements = "";

            // Missed and tone-missed words build up across sessions as one comma-separated string,
            // each word once.
            foreach (var item in incorrectElements)
                if (!App.Settings.SessionsIncorrectElements?.Split(',').Contains(item) ?? false)
                    App.Settings.SessionsIncorrectElements += (!string.IsNullOrEmpty(App.Settings.SessionsIncorrectElements) ? "," : "") + item;

            // The same null-to-empty step for the tone list. Without it, the loop below would
            // never append a tone-missed word.
            if (App.Settings.SessionsToneElements == null)
                App.Settings.SessionsToneElements = "";

            foreach (var item in toneElements)
                if (!App.Settings.SessionsToneElements?.Split(',').Contains(item) ?? false)
                    App.Settings.SessionsToneElements += (!string.IsNullOrEmpty(App.Settings.SessionsToneElements) ? "," : "") + item;

            // Counts one session per call to SaveSession.
            App.Settings.SessionsCount++;

            // The per-session right and wrong counts for writing and pinyin are added to lifetime
            // totals kept in settings.
            App.Settings.SessionsTotalWritingRight += totalWritingRight;
            App.Settings.SessionsTotalWritingWrong += totalWritingWrong;
            App.Settings.SessionsTotalPinyinRight += totalPinyinRight;
            App.Settings.SessionsTotalPinyinWrong += totalPinyinWrong;
            // The session's time, in TimeSpan ticks, is added to the running total.
            App.Settings.SessionsTimeElapsed += Stopwatch?.Elapsed.Ticks ?? 0;

            // Settings are saved once, after every change is made, so the word lists, the count
            // and the totals are written together.
            await App.Settings.Save();
        }

        /// <summary>
        /// Writes one HistoryData row for the current session. The row is built and saved inside
        /// Task.Run, so the database call runs on a thread-pool thread; awaiting this method waits
        /// for that save.
        /// </summary>
        private async Task SaveHistory()
        {
            await Task.Run(() =>
            {
                var h = new HistoryData();
                h.HISTORY_YEAR = DateTime.Today.Year;
                // HISTORY_DAY is today's midnight in ticks, so every session saved on the same
                // date carries the same value.
                h.HISTORY_DAY = DateTime.Today.Ticks;
                h.HISTORY_MONTH = DateTime.Today.Month;
                // Stores the elapsed time as fractional minutes: 90,000 ms gives 1.5. A null
                // Stopwatch gives 0.
                h.HISTORY_TIME = TimeSpan.FromMilliseconds(Stopwatch?.ElapsedMilliseconds ?? 0).TotalMinutes;
                h.PINYIN_RIGHT = totalPinyinRight;
                h.PINYIN_WRONG = totalPinyinWrong;
                h.DRAWN_RIGHT = totalWritingRight;
                h.DRAWN_WRONG = totalWritingWrong;

                // The right and wrong counts stored here are the same session totals that
                // SaveSession adds into settings.
                App.ADO.SaveHistoryData(h);
            });
        }

        /// <summary>
        /// Static, so it reads the static Stopwatch and can run without a view instance. The
        /// elapsed ticks are added to a lifetime total and to a counter for today.
        /// </summary>
        public static async Task SaveElapsedTime()
        {
            App.Settings.ElapsedTimeTotal += Stopwatch?.Elapsed.Ticks ?? 0;

            // The day is compared as a short date string. When the stored date differs from today,
            // the daily counter is reset to 0 before this session's ticks are added. The first
            // session of a new day therefore starts the count from its own time.
            if (App.Settings.ElapsedTimeDate != DateTime.Today.ToShortDateString())
            {
                App.Settings.ElapsedTimeDate = DateTime.Today.ToShortDateString();
                App.Settings.ElapsedTime = 0;
            }

            // On the same day this adds to the existing value, so ElapsedTime holds the total for
            // the current date only.
            App.Settings.ElapsedTime += Stopwatch?.Elapsed.Ticks ?? 0;

            await App.Settings.Save();
        }

        /// <summary>
        /// Restarts drawing of the current word from a blank canvas; the restart toolbar item calls
        /// it. Word position, history and session counters are left unchanged.
        /// </summary>
        private void Refresh()
        {
            // Disposes of the running timer and clears the field, so a later check for null sees
            // that no timer is active.
            timer?.Dispose();
            timer = null;

            ProgressBar.IsVisible = false;
            Overlay.IsVisible = false;
            showCharacter = false;
            // Same outline rule as SetNextWord: the outline is shown for a word never drawn
            // (LAST_DRAWN_DATE of 0) or whenever the word-details view is present.
            if (words[currentWordIndex].LAST_DRAWN_DATE == 0 || wordDetailsView != null)
                showOutline = true;
            else
                showOutline = false;

            pathProgress = 0;
            currentErrors = 0;
            currentStrokeErrors = 0;
            // Ink colour follows the theme: white on dark, black on light.
            currentColor = App.IsDarkTheme ? SKColors.White : SKColors.Black;

            // The `?.` lets Refresh run before these path lists exist.
            completedPaths?.Clear();
            correctPaths?.Clear();

            CancelAnimation(false);

            // All four canvases are invalidated so each one redraws from the cleared state.
            canvasFingerView.InvalidateSurface();
            canvasView.InvalidateSurface();
            canvasAnimationView.InvalidateSurface();
            canvasGridView.InvalidateSurface();
        }

        /// <summary>
        /// Rebuilds the page toolbar from scratch. Close and restart come first; on Android close
        /// is placed before restart, and on other platforms the order is reversed. Add and audio
        /// follow in study mode, and only audio when the word-details view is present. Any
        /// exception is caught and ignored, which leaves the toolbar however far it got.
        /// </summary>
        private void SetToolbarItems()
        {
            try
            {
                // Clear is called without `?.`, so a null ParentContentPage throws here and ends
                // in the empty catch before any item is added.
                ParentContentPage.ToolbarItems.Clear();

                // The page's Action is invoked both before and after the items are added.
                ParentContentPage?.Action?.Invoke();

                if (Device.RuntimePlatform == "Android")
                {
                    // The icon argument is passed only when Utils.Device.OS is not iOS; on iOS it
                    // is null.
                    var tbi1 = new ToolbarItem(Utils.Device.OnPlatform<string>("close", "close", "close"), 
                        Utils.Device.OS != Utils.TargetPlatform.iOS ? "close":null, async () => await Close());

                    ParentContentPage.ToolbarItems.Add(tbi1);

                    var tbi2 = new ToolbarItem(Utils.Device.OnPlatform<string>("restart_character", "refresh_left", "refresh_left"),
                        Utils.Device.OS != Utils.TargetPlatform.iOS ? "refresh_left" : null, Refresh);

                    ParentContentPage.ToolbarItems.Add(tbi2);
                }
                else
                {
                    var tbi1 = new ToolbarItem(Utils.Device.OnPlatform<string>("restart_character", "refresh_left", "refresh_left"),
                        Utils.Device.OS != Utils.TargetPlatform.iOS ? "refresh_left" : null, Refresh);

                    ParentContentPage.ToolbarItems.Add(tbi1);

                    var tbi2 = new ToolbarItem(Utils.Device.OnPlatform<string>("close", "close", "close"),
                        Utils.Device.OS != Utils.TargetPlatform.iOS ? "close":null, async () => await Close());

                    ParentContentPage.ToolbarItems.Add(tbi2);
                }

                // Without the word-details view, an add item for pulling in a new word comes
                // before the audio item. With it, only audio is offered.
                if (wordDetailsView == null)
                {
                    var tbi0 = new ToolbarItem(Utils.Device.OnPlatform<string>("add", "add", "add"),
                        Utils.Device.OS != Utils.TargetPlatform.iOS ? "add" : null, AddWord);

                    ParentContentPage.ToolbarItems.Add(tbi0);

                    var tbi1 = new ToolbarItem(Utils.Device.OnPlatform<string>("audio", "audio", "audio"),
                        Utils.Device.OS != Utils.TargetPlatform.iOS ? "audio" : null, PlayAudio);

                    ParentContentPage.ToolbarItems.Add(tbi1);
                }
                else
                {
                    var tbi1 = new ToolbarItem(Utils.Device.OnPlatform<string>("audio", "audio", "audio"),
                        Utils.Device.OS != Utils.TargetPlatform.iOS ? "audio" : null, PlayAudio);

                    ParentContentPage.ToolbarItems.Add(tbi1);
                }

                ParentContentPage?.Action?.Invoke();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Ends the view. When nothing was answered, it simply closes the modal page with nothing
        /// saved.
        /// </summary>
        private async Task Close()
        {
            // If anything was answered, close goes through the results summary rather than leaving
            // straight away. The session ends there: EndSession saves it once the summary has its
            // results.
            if (totalPinyinRight > 0 ||
                    totalPinyinWrong > 0 ||
                    totalWritingRight > 0 ||
                    totalWritingWrong > 0)
            {
                await ShowInformation();
                EndSession();
            }
            else
            {
                try
                {
                    // Any exception from popping the modal page is ignored.
                    await Navigation.PopModalAsync(true);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Moves the first word not yet added from availableWords into the queue, directly after
        /// the current word, so it is studied next. It is marked ADDED with today's date and
        /// recorded through App.ADO.AddWord, which is passed the negation of IS_TRADITIONAL.
        /// </summary>
        public void AddWord()
        {
            // FirstOrDefault gives null when every available word is already added, which leads to
            // the "not added" alert.
            var newWord = availableWords.Where(x => x.ADDED == false).Take(1).FirstOrDefault();

            if (newWord != null)
            {
                newWord.ADDED = true;
                newWord.ADDED_DATE = DateTime.Today.Ticks;
                App.ADO.AddWord(newWord.STUDY_ID, !newWord.IS_TRADITIONAL);
                availableWords.Remove(newWord);

                try
                {
                    // Insert throws only when currentWordIndex + 1 is past Count; the catch then
                    // appends the word at the end instead.
                    words.Insert(currentWordIndex + 1, newWord);
                }
                catch
                {
                    words.Add(newWord);
                }

                // The remaining count is Count minus the current index. For example, 10 words at
                // index 3 becomes 11 words, which shows 8.
                ProgressBarIndex.Maximum = words.Count;
                LabelCount.Text = (words.Count - currentWordIndex).ToString();

                CrossVibrate.Current.Vibration(TimeSpan.FromMilliseconds(500));

                // The alert is not awaited, so AddWord returns while the dialog is still on
                // screen.
                ParentContentPage.DisplayAlert(null, "生词" + "\r\n" + Localization.Label.NewItemAdded, 
                    "OK");
            }
            else
            {
                ParentContentPage.DisplayAlert(null, Localization.Label.NewItemNotAdded,
                    "OK");
            }
        }

        /// <summary>
        /// Rebuilds the toolbar only on iOS, and only after LoadWordList has built it once. The
        /// in-progress stroke paths are cleared on every platform.
        /// </summary>
        public void ResetToolbarItems()
        {
            if (toolBarItemsLoaded && Device.RuntimePlatform == "iOS")
                SetToolbarItems();

            inProgressPaths.Clear();
        }

        /// <summary>
        /// Plays the current word on a thread-pool thread and ignores any error. It reads
        /// currentWordIndex when the work item runs, not when it is queued.
        /// </summary>
        void PlayAudio()
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    var w = words[currentWordIndex];

                    // Words longer than three characters go to the text-to-speech service, which
                    // is stopped first so earlier speech does not overlap. Shorter words use
                    // Utils.PlayAudio with currentPinyin, which SetNextWord sets.
                    if (w.WORD.Length > 3)
                    {
                        DependencyService.Get<ITextToSpeech>().Stop();
                        DependencyService.Get<ITextToSpeech>().Speak(w.WORD, null);
                    }
                    else
                    {
                        Utils.PlayAudio(currentPinyin, w.WORD, true);
                    }
                }
                catch
                {
                }
            });
        }

        /// <summary>
        /// Builds the study queue. availableWords starts as a copy of originalWords and words
        /// starts empty, then Utils.LoadWordList fills all three by reference. The start animation
        /// and the toolbar are set up only on the first load.
        /// </summary>
        private async Task LoadWordList()
        {
            availableWords = new List<DrawingStudy>(originalWords);
            words = new List<DrawingStudy>();

            Utils.LoadWordList(ref originalWords, ref availableWords, ref words, studyElements, true);

            ProgressBarIndex.Maximum = words.Count;
            LabelCount.Text = words.Count.ToString();

            // toolBarItemsLoaded makes the start message and the first toolbar build happen once.
            // It also allows ResetToolbarItems to rebuild the toolbar from then on.
            if (!toolBarItemsLoaded)
            {
                if (wordDetailsView == null)
                    await Utils.StartMessageAnimation(MainGrid, GridMessage,
                                GridStartMessage, GridStartMessageBackground, LabelStartMessage, words);

                SetToolbarItems();
                toolBarItemsLoaded = true;

                // On Android the toolbar is built a second time from the main-thread queue, after
                // the direct call above.
                if (Device.RuntimePlatform == "Android")
                    Device.BeginInvokeOnMainThread(() => SetToolbarItems());
            }
        }

        /// <summary>
        /// Prepares words[currentWordIndex] for drawing. It returns false when the session is
        /// closed here, either because the free quota is used up or because the queue ran out.
        /// Otherwise it returns true.
        /// </summary>
        private async Task<bool> SetNextWord()
        {
            // On the free tier each call uses one unit of FreeWriting and saves it. That includes
            // the recursive calls made when an excluded word is skipped. At the maximum it shows
            // the subscription message and closes instead.
            if (App.Settings.Subscription == Subscriptions.Free)
            {
                if (App.Settings.FreeWriting >= Utils.FreeWritingMaximum)
                {
                    App.SubscriptionManager.ShowMessage(true, true, false);
                    await Close();

                    return false;
                }
                else
                {
                    App.Settings.FreeWriting++;
                    await App.Settings.Save();
                }
            }

            // Touch tracking and the per-word error flags are reset so that nothing carries over
            // from the previous word.
            touchDictionary?.Clear();

            wordError = false;
            pronunciationError = false;

            // At the first word the Previous button is only dimmed to 0.1 opacity.
            if (currentWordIndex > 0)
                ButtonPrevious.Opacity = 1;
            else
                ButtonPrevious.Opacity = 0.1;

            pathProgress = 0;

            ProgressBarLevel1.BindingContext = words[currentWordIndex];
            ProgressBarLevel2.BindingContext = words[currentWordIndex];
            ProgressBarLevel3.BindingContext = words[currentWordIndex];

            // Both the progress value and the label show the number of words left, counting down.
            // With 10 words, index 0 shows 10 and index 9 shows 1.
            ProgressBarIndex.Progress = words.Count - currentWordIndex;
            LabelCount.Text = (words.Count - currentWordIndex).ToString();

            if (words[currentWordIndex].LAST_DRAWN_DATE == 0 ||
                wordDetailsView != null)
                showOutline = true;
            else
                showOutline = false;

            // In study mode a word that is not INCLUDED is skipped: the index advances, and
            // passing the end closes the session. After SetNextCharacter(0) succeeds, this method
            // recurses for the new word and returns true whatever the recursive call returns.
            if (wordDetailsView == null && !words[currentWordIndex].INCLUDED)
            {
                currentWordIndex++;

                if (currentWordIndex >= words.Count)
                {
                    await Close();
                    return false;
                }

                currentCharacterIndex = 0;

                if (await SetNextCharacter(0))
                {
                    await SetNextWord();
                    return true;
                }
                else
                {
                    return false;
                }
            }

            // Looks up dictionary entries for the word. With no entries, the placeholder and
            // pinyin setup is skipped, but the state icon and the audio below still run.
            entries = App.ADO.Search(words[currentWordIndex].Word,
                                     ADO.SearchTypes.Words,
                                     ADO.CharacterForm.None,
                                     ADO.TranslationLanguage.Both,
                                     ADO.SearchLanguage.None);

            if (entries.Count > 0)
            {
                // Creates one placeholder per character, each with its own position index.
                PlaceHolders.Children.Clear();
                var i = 0;

                foreach (var character in words[currentWordIndex].Word)
                {
                    // Tapping a placeholder before the current character rewinds to it. The tap
                    // stops the timer, clears stroke state and completed paths, highlights the
                    // tapped placeholder, greys every later one and restarts drawing there. Taps
                    // at or after the current character do nothing.
                    var indicator = new CharacterPlaceHolderView(i++, async idx =>
                    {
                        if (idx < currentCharacterIndex)
                        {
                            timer?.Dispose();
                            timer = null;
                            ProgressBar.IsVisible = false;
                            showCharacter = false;
                            showStroke = false;
                            currentStrokeErrors = 0;
                            currentErrors = 0;

                            currentColor = App.IsDarkTheme ? SKColors.White : SKColors.Black;
                            completedPaths.Clear();
                            canvasFingerView.InvalidateSurface();

                            currentCharacterIndex = idx;

                            if (PlaceHolders.Children[idx] is CharacterPlaceHolderView ph)
                            {
                                ph.Character.IsVisible = false;
                                ph.Indicator.IsVisible = true;
                                ph.Indicator.BackgroundColor = Utils.TintColor;

                                for (var i = idx + 1; i < PlaceHolders.Children.Count; i++)
                                {
                                    if (PlaceHolders.Children[i] is CharacterPlaceHolderView ph2)
                                    {
                                        ph2.Character.IsVisible = false;
                                        ph2.Indicator.IsVisible = true;
                                        ph2.Indicator.BackgroundColor = Color.FromHex("#C5C5CA");
                                    }
                                }
                            }
                            await SetNextCharacter(0);
                        }
                    });

                    indicator.Character.Text = character.ToString();

                    // Punctuation shows the character itself with no indicator. Skip makes the
                    // pinyin distribution below pass over it.
                    if (Utils.ChinesePunctuation.Contains(character))
                    {
                        indicator.Indicator.IsVisible = false;
                        indicator.Character.IsVisible = true;
                        indicator.Skip = true;
                    }

                    PlaceHolders.Children.Add(indicator);
                }

                // Highlights the first placeholder. This needs the word to have at least one
                // character.
                if (PlaceHolders.Children[0] is CharacterPlaceHolderView firstElement)
                    firstElement.Indicator.BackgroundColor = Utils.TintColor;

                var pronunciation = "";

                // Only the first study returned is used, so the list must not be empty.
                var studies = App.ADO.GetDrawingStudiesFromId(words[currentWordIndex].WORD);

                var entry = new DictionaryEntry
                {
                    IsDefinition = true,
                    Translation = studies[0].Translations,
                    STUDY_ID = studies[0].STUDY_ID, 
                    IS_TRADITIONAL = studies[0].IS_TRADITIONAL,
                    SIMPLIFIED = studies[0].WORD,
                    TRADITIONAL = studies[0].WORD,
                    WORD = studies[0].WORD,
                    FAVORITE = studies[0].FAVORITE,
                    Pinyin = pronunciation,
                    DRAWING_LEVEL = studies[0].DRAWING_LEVEL,
                    PINYIN_LEVEL = studies[0].PINYIN_LEVEL,
                    LAST_DRAWN = studies[0].LAST_DRAWN,
                    LAST_DRAWN_DATE = studies[0].LAST_DRAWN_DATE,
                    LAST_PINYIN = studies[0].LAST_PINYIN,
                    List = new Dictionary<string, DictionaryEntry>(),
                    ListAudio = new Dictionary<string, string>(),
                    IsDrawing = true
                };

                // Each dictionary entry is kept once per DICTIONARY_ID. ListAudio maps each
                // PINYIN1 value to the PINYIN2 value at the same position. For example, "a|b" with
                // "x|y" gives a→x and b→y; for a repeated key, the first mapping is kept.
                foreach (var e in entries)
                {
                    e.IS_TRADITIONAL = studies[0].IS_TRADITIONAL;

                    if (!entry.List.ContainsKey(e.DICTIONARY_ID))
                    {
                        entry.List.Add(e.DICTIONARY_ID, e);

                        if (!e.PINYIN1.Contains("|"))
                        {
                            if (!entry.ListAudio.ContainsKey(e.PINYIN1))
                                entry.ListAudio.Add(e.PINYIN1, e.PINYIN2);
                        }
                        else
                        {
                            var k = 0;

                            foreach (var item in e.PINYIN1.Split('|'))
                            {
                                if (!entry.ListAudio.ContainsKey(item))
                                    entry.ListAudio.Add(item, e.PINYIN2.Split('|')[k]);

                                k++;
                            }
                        }
                    }
                }

                // currentPinyin joins the PINYIN2 values with ";". PlayAudio and the syllable
                // split below both use it.
                currentPinyin = String.Join(";", entry.ListAudio.Values.ToList());
                lbTranslations.FormattedText = entry.StudyTranslationSpans;

                // The same values, converted to accented form for display.
                pronunciation = String.Join(";", entry.ListAudio.Values.ToList().Select(Utils.ConvertNumericalPinYinToAccented));

                double h = 98;

                // For words of several characters, each ";"-separated reading is spread across the
                // placeholders. A single reading gets ";" appended, and the empty part this
                // produces after splitting is skipped.
                if (words[currentWordIndex].Word.Length > 1)
                {
                    foreach (var pinyinPart in (currentPinyin.Contains(";") ? currentPinyin : currentPinyin + ";").Split(';'))
                    {
                        if (!string.IsNullOrEmpty(pinyinPart?.Trim()))
                        {
                            i = 0;
                            var idx = 0;

                            // Splitting on the tone digits gives the syllables without their
                            // tones. The i-th digit of the reading is then paired back with the
                            // i-th syllable, so "ni3hao3" gives "ni3" and "hao3".
                            foreach (var item in pinyinPart.Split(new string[] { "1", "2", "3", "4", "5" }, StringSplitOptions.RemoveEmptyEntries))
                            {
                                try
                                {
                                    // idx steps past Skip placeholders, so a syllable lands on the
                                    // next real character. Syllables beyond the last placeholder
                                    // are dropped.
                                    while (idx < PlaceHolders.Children.Count &&
                                            (PlaceHolders.Children[idx] as CharacterPlaceHolderView).Skip)
                                        idx++;

                                    if (idx < PlaceHolders.Children.Count)
                                    {
                                        var element = PlaceHolders.Children[idx] as CharacterPlaceHolderView;

                                        // Each placeholder collects the distinct syllables from
                                        // all readings, one per line, both without tones and
                                        // accented. Pinyin and PinyinNumbers gain the numbered
                                        // form, with a ";" after each entry in PinyinNumbers. The
                                        // check is a substring match.
                                        if (!element.PinyinNoTones.Text.Contains(item))
                                            element.PinyinNoTones.Text += (string.IsNullOrEmpty(element.PinyinNoTones.Text) ? "" : "\r\n") + item.Trim();

                                        var pinyinWithTone = Utils.ConvertNumericalPinYinToAccented(item + Utils.CleanStringOfNonDigits(pinyinPart)[i]);

                                        if (!element.PinyinTones.Text.Contains(pinyinWithTone))
                                            element.PinyinTones.Text += (string.IsNullOrEmpty(element.PinyinTones.Text) ? "" : "\r\n") + pinyinWithTone.Trim();

                                        if (!element.Pinyin.Contains(item + Utils.CleanStringOfNonDigits(pinyinPart)[i]))
                                        {
                                            element.Pinyin += item + Utils.CleanStringOfNonDigits(pinyinPart)[i];
                                            element.PinyinNumbers += item + Utils.CleanStringOfNonDigits(pinyinPart)[i] + ";";
                                        }

                                        element.Pinyin = element.Pinyin.Trim();

                                        i++;
                                        idx++;
                                    }
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e);
                                }
                            }
                        }
                    }

                    // Each placeholder whose tone text has no line break gets one, along with the
                    // fixed height.
                    foreach (var element in PlaceHolders.Children)
                    {
                        if (!(element as CharacterPlaceHolderView).PinyinTones.Text.Contains("\r"))
                        {
                            (element as CharacterPlaceHolderView).PinyinTones.Text += "\r\n";
                            (element as CharacterPlaceHolderView).PinyinNoTones.Text += "\r\n";
                        }

                        (element as CharacterPlaceHolderView).HeightRequest = h;

                        // Pinyin is made visible for a word never drawn, or when ShowPinyin is on.
                        // The accented form is shown unless LearnTone is on and the word has been
                        // drawn before; in that case the form without tones is shown. In every
                        // other case the opacities are left as they were.
                        if ((words[currentWordIndex].LAST_DRAWN_DATE == 0 || App.Settings.ShowPinyin))
                        {
                            if (!App.Settings.LearnTone || words[currentWordIndex].LAST_DRAWN_DATE == 0)
                            {
                                (element as CharacterPlaceHolderView).PinyinTones.Opacity = 1;
                                (element as CharacterPlaceHolderView).PinyinNoTones.Opacity = 0;
                            }
                            else
                            {
                                (element as CharacterPlaceHolderView).PinyinNoTones.Opacity = 1;
                                (element as CharacterPlaceHolderView).PinyinTones.Opacity = 0;
                            }
                        }
                    }
                }
                else if (PlaceHolders.Children[0] is CharacterPlaceHolderView element)
                {
                    // For a single character with one reading, the text without tones and Pinyin
                    // come straight from currentPinyin. Several readings are split on ";" and "|",
                    // and the distinct forms without tones are joined with " ; ".
                    if (!currentPinyin.Contains(";") && !currentPinyin.Contains("|"))
                    {
                        element.PinyinNoTones.Text = Utils.RemoveToneNumbers(currentPinyin).Trim() + "\r\n";
                        element.Pinyin = currentPinyin.Trim();
                    }
                    else
                    {
                        element.PinyinNoTones.Text = "";

                        foreach (var py in currentPinyin.Split(new string[] { ";", "|" }, StringSplitOptions.None))
                        {
                            var pr = Utils.RemoveToneNumbers(py).Trim();

                            if (!element.PinyinNoTones.Text.Contains(pr))
                                element.PinyinNoTones.Text += (string.IsNullOrEmpty(element.PinyinNoTones.Text) ? "" : " ; ") + pr;

                            if (!element.Pinyin.Contains(py))
                            {
                                element.Pinyin += py.Trim();
                                element.PinyinNumbers += py + ";";
                            }
                        }

                        element.PinyinTones.Text += "\r\n";
                    }

                    // This overwrites PinyinTones, replacing the line break appended in the branch
                    // above.
                    element.PinyinTones.Text = pronunciation.Trim() + "\r\n";
                    element.HeightRequest = h;

                    if ((words[currentWordIndex].LAST_DRAWN_DATE == 0 || App.Settings.ShowPinyin))
                    {
                        if (!App.Settings.LearnTone || words[currentWordIndex].LAST_DRAWN_DATE == 0)
                        {
                            element.PinyinTones.Opacity = 1;
                            element.PinyinNoTones.Opacity = 0;
                        }
                        else
                        {
                            element.PinyinNoTones.Opacity = 1;
                            element.PinyinTones.Opacity = 0;
                        }
                    }
                }
            }

            // The state icon shows orange "add" for a word never drawn. It shows green "study" at
            // DRAWING_LEVEL 10 or above when the wrong count is not above the right count; for
            // example level 12 with 2 wrong and 5 right. Otherwise it shows purple
            // "currentelements".
            if (wordDetailsView == null)
            {
                if (words[currentWordIndex].LAST_DRAWN == 0)
                {
                    ImageState.Source = "add";
                    ImageState.TintColor = Color.Orange;
                }
                else if (words[currentWordIndex].DRAWING_LEVEL >= 10 && words[currentWordIndex].LAST_DRAWN_WRONG <= words[currentWordIndex].LAST_DRAWN_RIGHT)
                {
                    ImageState.Source = "study";
                    ImageState.TintColor = (Color)Xamarin.Forms.Application.Current.Resources["greenTextColor"];
                }
                else
                {
                    ImageState.Source = "currentelements";
                    ImageState.TintColor = Color.MediumPurple;
                }
            }

            if (App.Settings.HearPinyin)
                try { PlayAudio(); } catch { }

            return true;
        }

        /// <summary>
        /// Queues a missed word again, three places ahead, in study mode only. wrongElements counts
        /// misses per word, and once the count passes 3 the word is no longer re-queued, so it goes
        /// back at most three times. Any exception is swallowed.
        /// </summary>
        private void AddWordForRetry()
        {
            try
            {
                if (wordDetailsView == null)
                {
                    if (!wrongElements.ContainsKey(words[currentWordIndex].WORD))
                    {
                        wrongElements.Add(words[currentWordIndex].WORD, 1);
                    }
                    else
                    {
                        wrongElements[words[currentWordIndex].WORD]++;

                        if (wrongElements[words[currentWordIndex].WORD] > 3)
                            return;
                    }

                    var total = words.Count;

                    // The position is clamped to Count. For example, index 4 of 6 words clamps 7
                    // to 6, so the word is appended at the end.
                    words.Insert(Math.Clamp(currentWordIndex + 3, 0, total), words[currentWordIndex]);
                    App.ADO.UpdateCurrentElement(words[currentWordIndex].WORD);

                    // The counters are refreshed because the list has grown by one.
                    ProgressBarIndex.Progress = words.Count - currentWordIndex;
                    LabelCount.Text = (words.Count - currentWordIndex).ToString();
                }

            }
            catch { }
        }
    }
}
