/*
 * Runs the character-drawing drill: it advances through the characters of each word, scores a
 * finished word and moves to the next one, and handles the grid, outline, "known" and layout
 * controls. When a character is finished, NextCharacter reveals its placeholder, colours it by
 * error count, may speak it, and on the word's last character updates the word's counters and
 * today's totals. It then clears the canvas and calls SetNextCharacter either at once or from a
 * one-shot System.Threading.Timer. The Next and Known handlers reset shared state and call into
 * that path. While a move is pending the buttons sit at 0.1 opacity, and their handlers ignore
 * clicks until opacity is back to 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Chinese.Interfaces;
using Chinese.Parts.CharacterDrawing.Views;
using Plugin.Vibrate;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class DrawCharacterView : CustomContentView
    {
        /// <summary>
        /// Moves to the next word in the list and starts its drawing animation from the first
        /// character. The index wraps to the start: with 5 words, index 4 goes to 5 and then to 0.
        /// </summary>
        private async void ButtonNextHandle_Clicked(object sender, EventArgs e)
        {
            // NextCharacter dims this button to 0.1 while a move is in progress, so any opacity
            // below 1 means a click is ignored.
            if (ButtonNext.Opacity < 1)
            {
                return;
            }

            // Stops a pending delayed advance so it cannot fire and call SetNextCharacter on the
            // word being loaded now.
            timer?.Dispose();
            timer = null;

            // Clears all per-character drawing state and error counts so the new word starts
            // clean. The ink colour goes back to the theme default, white on dark and black on
            // light.
            LayoutTones.IsVisible = false;
            showCharacter = false;
            showStroke = false;
            pathProgress = 0;
            currentStrokeErrors = 0;
            currentErrors = 0;
            currentColor = App.IsDarkTheme ? SKColors.White : SKColors.Black;
            completedPaths.Clear();
            correctTone = 0;
            canvasFingerView.InvalidateSurface();

            currentWordIndex++;

            if(currentWordIndex >= words.Count)
            {
               currentWordIndex = 0;
            }

            currentCharacterIndex = 0;
            CancelAnimation();
            await AnimateNextWordDrawing(true,false);
        }

        /// <summary>
        /// Finishes the current character. With strokes loaded, it reveals and colours the
        /// character's placeholder and plays audio if timerEnabled. On the word's last character,
        /// when no details view is open, it saves the score. It then advances to the next
        /// character, after NextCharacterDelay seconds (doubled at a word's end) or at once. The
        /// errors count is applied only to words drawn before. With timerEnabled false, audio is
        /// skipped and the timer fires at once. hideCharacter skips the enlarged reveal and adds a
        /// one-second wait. Any exception is reported to App Center and not rethrown.
        /// </summary>
        private async Task NextCharacter(
            int errors, 
            bool timerEnabled = true, 
            bool pinyinError = false, 
            bool forceAudio = false, 
            bool hideCharacter = false, 
            bool addForRetry = true)
        {
            try
            {
                // The buttons are dimmed to 0.1 so their click handlers ignore input until the
                // move to the next character restores them. The animations still running are
                // finished without moving on again: this is the move to the next character.
                CancelAnimation(false);

                Overlay.IsVisible = true;
                LayoutTones.IsVisible = false;

                canvasView.Opacity = 1;

                ButtonPrevious.Opacity = 0.1;
                ButtonNext.Opacity = 0.1;
                ButtonKnown.Opacity = 0.1;
                ButtonUnknown.Opacity = 0.1;

                // A nonzero LAST_DRAWN_DATE means the word has been drawn before, so this pass is
                // graded. A word seen for the first time keeps no error count, and the ink colour
                // is set to empty.
                if(words[currentWordIndex].LAST_DRAWN_DATE != 0)
                {
                    currentErrors = errors;
                }
                else
                {
                    currentColor = SKColors.Empty;
                    ButtonKnown.Opacity = 0.1;
                    ButtonUnknown.Opacity = 0.1;
                }

                // When tones are being learned and writing is shown, the chosen tone is reset and
                // the finger canvas repainted, so no earlier tone choice carries over.
                if (App.Settings.LearnTone)
                {
                    if(App.Settings.ShowWriting || App.Settings.ShowWritingEnd)
                    {
                        correctTone = 0;
                        canvasFingerView.InvalidateSurface();
                    }
                }

                // isShown is true on a word's first pass. Such a pass never counts as a mistake
                // and never changes the word's right/wrong counters or levels.
                bool isShown = (words[currentWordIndex].LAST_DRAWN_DATE == 0);

                // If strokes is null, nothing below runs: the overlay stays up and all four
                // buttons stay at 0.1.
                if (strokes != null)
                {
                    // newWord is true only on the word's last character, for example index 2 of a
                    // three-character word. It triggers scoring and doubles the advance delay.
                    bool newWord = currentCharacterIndex == (words[currentWordIndex].Word.Length - 1);

                    // Placeholders are matched to characters by index. A child that is not a
                    // CharacterPlaceHolderView gives null, and those steps are skipped. An index
                    // past the children throws and is handled by the outer catch.
                    var cphv = PlaceHolders.Children[currentCharacterIndex] as CharacterPlaceHolderView;

                    if (cphv != null)
                    {
                        cphv.Character.IsVisible = true;

                        cphv.Frame.BackgroundColor = Color.Transparent;
                        cphv.Indicator.IsVisible = false;
                        cphv.PinyinTones.Opacity = 1;
                        cphv.PinyinNoTones.Opacity = 0;

                        // A pinyin error turns the pinyin red and sets pronunciationError. That
                        // flag then marks the whole word's pronunciation as wrong when it is
                        // scored.
                        if (pinyinError)
                        {
                            cphv.PinyinTones.TextColor = redColor.ToFormsColor();
                            pronunciationError = true;
                        }
                        else
                        {
                            cphv.PinyinTones.TextColor = textColor.ToFormsColor();
                        }

                        // More than three errors on a graded word counts as a failure. For
                        // example, 4 errors cause a 500 ms vibration, turn the character red and
                        // set wordError for the whole word. At 3 errors, or on a first pass, the
                        // character turns green.
                        if (currentErrors > 3 && !isShown)
                        {
                            CrossVibrate.Current.Vibration(TimeSpan.FromMilliseconds(500));
                            cphv.Character.TextColor = redColor.ToFormsColor();
                            LabelCharacter.TextColor = redColor.ToFormsColor();
                            currentColor = redColor;
                            wordError = true;
                        }
                        else
                        {
                            LabelCharacter.TextColor = greenColor.ToFormsColor();
                            currentColor = greenColor;
                        }

                        // The return to normal size is started inside the continuation, so this
                        // await ends after the 120 ms enlargement step.
                        await cphv.ScaleTo(1.3, 120, Easing.BounceOut).ContinueWith(_ => cphv.ScaleTo(1, 120, Easing.BounceOut).Forget());
                    }

                    // showCharacter is set before the repaint so the redraw already uses the new
                    // value. With hideCharacter, the bounce of the character canvas is skipped.
                    showCharacter = !hideCharacter;
                    canvasView.InvalidateSurface();

                    if(!hideCharacter)
                    {
                        await canvasView.ScaleTo(1.1, 220, Easing.BounceOut).ContinueWith(_ => canvasView.ScaleTo(1, 220, Easing.BounceOut).Forget());
                    }

                    // Spoken pinyin is used when it is forced, when tones are not being learned,
                    // or when tones are learned without hearing them. Otherwise PlayAudio is used
                    // on the word's last character, and a middle character plays nothing.
                    bool playPinyin = forceAudio || !App.Settings.LearnTone || !App.Settings.HearTone;

                    if (timerEnabled && App.Settings.HearPinyin)
                    {
                        // On the last character of a multi-character word, the pinyin is spoken,
                        // or PlayAudio is called, and then a one-second pause follows. On a
                        // one-character word, only PlayAudio is called, with no pause. For a
                        // middle character only, spoken pinyin is used.
                        if (currentCharacterIndex >= (words[currentWordIndex].Word.Length - 1))
                        {
                            if (words[currentWordIndex].Word.Length > 1)
                            {
                                if (playPinyin)
                                {
                                    if(cphv != null)
                                    {
                                        DependencyService.Get<ITextToSpeech>().Speak(cphv.PinyinTones.Text);
                                    }
                                    else
                                    {
                                        // Without a placeholder, Speak receives the current
                                        // character followed by the whole word as a two-item list
                                        // instead of the placeholder's pinyin text.
                                        var wordPinyinActiveToneWithCharacter = (new[]
                                        {
                                            words[currentWordIndex].Word[currentCharacterIndex].ToString(),
                                            words[currentWordIndex].Word
                                        }).ToList();

                                        DependencyService.Get<ITextToSpeech>().Speak(wordPinyinActiveToneWithCharacter);
                                    }
                                }
                                else
                                {
                                   PlayAudio();
                                }

                                await Task.Delay(1000);
                            }
                            else if (playPinyin)
                            {
                                PlayAudio();
                            }
                        }
                        else if (playPinyin)
                        {
                            if (cphv != null)
                            {
                                DependencyService.Get<ITextToSpeech>().Speak(cphv.PinyinTones.Text);
                            }
                            else
                            {
                                var wordPinyinActiveToneWithCharacter = (new[]
                                {
                                    words[currentWordIndex].Word[currentCharacterIndex].ToString(),
                                    words[currentWordIndex].Word
                                }).ToList();

                                DependencyService.Get<ITextToSpeech>().Speak(wordPinyinActiveToneWithCharacter);
                            }
                        }
                    }

                    // Scoring happens only when no details view is open and only on a word's last
                    // character, so each pass through a word is scored once.
                    if (wordDetailsView == null)
                    {
                        if (newWord)
                        {
                            // If the outline was shown during this word, no score is saved; only
                            // the last-drawn pinyin time is stored for the word's study id.
                            if (!showOutline)
                            {
                                App.ADO.SetWordScore(words[currentWordIndex].STUDY_ID, !wordError, !pronunciationError, !words[currentWordIndex].IS_TRADITIONAL, (int)Mode.Draw);
                            }
                            else
                            {
                                App.ADO.SetWordLastDrawnPinyin(words[currentWordIndex].STUDY_ID);
                            }

                            // After this timestamp is set, the word counts as drawn before, so its
                            // next pass is graded.
                            words[currentWordIndex].LAST_DRAWN_DATE = DateTime.Now.Ticks;

                            if (!wordError)
                            {
                                // A correct graded pass raises DRAWING_LEVEL by one, capped at 10,
                                // and removes the word from incorrectElements. A first pass counts
                                // as right in the session totals but leaves the word's own
                                // counters unchanged.
                                if(!isShown)
                                {
                                    words[currentWordIndex].LAST_DRAWN_RIGHT = words[currentWordIndex].LAST_DRAWN_DATE;
                                    words[currentWordIndex].DRAWN_RIGHT++;
                                    words[currentWordIndex].DRAWING_LEVEL++;

                                    if (words[currentWordIndex].DRAWING_LEVEL > 10)
                                    {
                                        words[currentWordIndex].DRAWING_LEVEL = 10;
                                    }
                                }

                                totalWritingRight++;
                                incorrectElements.Remove(words[currentWordIndex].WORD);
                            }
                            else if(!isShown)
                            {
                                words[currentWordIndex].LAST_DRAWN_WRONG = words[currentWordIndex].LAST_DRAWN_DATE;
                                words[currentWordIndex].DRAWN_WRONG++;
                                // The level is clamped into 0..10 before the decrement, then
                                // floored at 0. For example, 12 becomes 10 and then 9; 0 becomes
                                // -1 and then 0.
                                words[currentWordIndex].DRAWING_LEVEL = Math.Clamp(words[currentWordIndex].DRAWING_LEVEL, 0, 10) - 1;

                                if (words[currentWordIndex].DRAWING_LEVEL < 0)
                                {
                                    words[currentWordIndex].DRAWING_LEVEL = 0;
                                }

                                totalWritingWrong++;

                                // incorrectElements holds each failed word once, however often it
                                // fails.
                                if (!incorrectElements.Contains(words[currentWordIndex].WORD))
                                {
                                    incorrectElements.Add(words[currentWordIndex].WORD);
                                }
                            }
                            else
                            {
                                totalWritingRight++;
                            }

                            // The pinyin counters follow the same rules as the drawing counters,
                            // driven by pronunciationError instead of wordError. They are updated
                            // only when tones are being learned.
                            if (App.Settings.LearnTone)
                            {
                                words[currentWordIndex].LAST_PINYIN = DateTime.Now.Ticks;

                                if (!pronunciationError)
                                {
                                    if(!isShown)
                                    {
                                        words[currentWordIndex].LAST_PINYIN_RIGHT = words[currentWordIndex].LAST_PINYIN;
                                        words[currentWordIndex].PINYIN_RIGHT++;
                                        words[currentWordIndex].PINYIN_LEVEL++;

                                        if (words[currentWordIndex].PINYIN_LEVEL > 10)
                                        {
                                            words[currentWordIndex].PINYIN_LEVEL = 10;
                                        }
                                    }

                                    totalPinyinRight++;
                                    toneElements.Remove(words[currentWordIndex].WORD);
                                }
                                else if(!isShown)
                                {
                                    words[currentWordIndex].LAST_PINYIN_WRONG = words[currentWordIndex].LAST_PINYIN;
                                    words[currentWordIndex].PINYIN_WRONG++;
                                    words[currentWordIndex].PINYIN_LEVEL--;

                                    if (words[currentWordIndex].PINYIN_LEVEL < 0)
                                    {
                                        words[currentWordIndex].PINYIN_LEVEL = 0;
                                    }

                                    totalPinyinWrong++;

                                    if (!toneElements.Contains(words[currentWordIndex].WORD))
                                    {
                                        toneElements.Add(words[currentWordIndex].WORD);
                                    }
                                }
                                else
                                {
                                    totalPinyinRight++;
                                }
                            }

                            // The count of words studied today comes from the database after this
                            // word's score has been written. It is stored as both the written
                            // count and the element count, with today's date, and the settings are
                            // saved.
                            int todayCount = App.ADO.GetTodayStudiedCount();
                            App.Settings.TodayDate = DateTime.Today.ToShortDateString();
                            App.Settings.TodayWritten = todayCount;
                            App.Settings.TodayElementsCount = todayCount;
                            await App.Settings.Save();

                           

                            // Only graded passes with a drawing or pronunciation error are queued
                            // again, and only if the caller allows it with addForRetry.
                            if (!isShown && addForRetry)
                            {
                                if (wordError || pronunciationError)
                                {
                                    AddWordForRetry();
                                }
                            }
                        }
                    }

                    // With the reveal animation skipped, this pause still keeps the finished
                    // character on screen for a moment before the next one.
                    if (hideCharacter)
                    {
                        await Task.Delay(1000);
                    }

                    // This branch runs when a delay is set or when the timer is disabled. In the
                    // second case the due time is 0, so the callback fires at once but still runs
                    // through the timer and the main thread.
                    if (App.Settings.NextCharacterDelay > 0 || !timerEnabled)
                    {
                        // Wait before showing next character
                        timer = new System.Threading.Timer((state) =>
                        {
                            // The timer callback runs on a thread-pool thread, so all view and
                            // state changes are queued to the main thread.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                completedPaths.Clear();
                                canvasFingerView.InvalidateSurface();

                                Overlay.IsVisible = false;
                                ProgressBar.IsVisible = false;

                                showCharacter = false;
                                showStroke = false;
                                currentStrokeErrors = 0;
                                currentErrors = 0;

                                currentColor = App.IsDarkTheme ? SKColors.White : SKColors.Black;

                                // The index is incremented before SetNextCharacter receives it.
                                // cphv still refers to the placeholder of the character just
                                // finished, and it is tinted afterwards.
                                await SetNextCharacter(++currentCharacterIndex);
                                cphv.Indicator.BackgroundColor = Utils.TintColor;

                                ButtonKnown.Opacity = 1;
                                ButtonUnknown.Opacity = 1;

                                App.Settings.LastStudyDate = DateTime.Now;
                                await App.Settings.Save();
                            });

                           // The one-shot timer is released from its own callback. Clearing the
                           // field keeps the Next and Known handlers from disposing it again. The
                           // main-thread work queued above still runs.
                           timer?.Dispose();
                           timer = null;
                        },
                        null,
                        timerEnabled ? (newWord ? ((int)(App.Settings.NextCharacterDelay * 1000) * 2) : (int)(App.Settings.NextCharacterDelay * 1000)) : 0,
                        0);

                        // The progress bar is shown only when there is a real wait, which is the
                        // same due time as the timer above.
                        if ((timerEnabled ? (newWord ? ((int)(App.Settings.NextCharacterDelay * 1000) * 2) : (int)(App.Settings.NextCharacterDelay * 1000)) : 0) > 0)
                        {
                            ProgressBar.IsVisible = true;
                            ProgressBar.Progress = 0;

                            var animation = new Animation(d =>
                            {
                                ProgressBar.Progress = d;
                            }, 0, 1);

                            // The bar fills over a slightly shorter time than the timer: 100 ms
                            // less at a word's end and 50 ms less otherwise. For a 1.5 s delay, it
                            // runs 2900 ms against 3000, or 1450 ms against 1500, so it is full
                            // before the next character appears. Math.Abs keeps the length
                            // non-negative for very short delays.
                            animation.Commit(this, "progress", 16, (uint)(timerEnabled ? (newWord ? (Math.Abs((int)(App.Settings.NextCharacterDelay * 1000) * 2-100)) : Math.Abs((int)(App.Settings.NextCharacterDelay * 1000)-50)) : 0), Easing.Linear, (d, b) =>
                            {
                                ProgressBar.IsVisible = false;
                                ProgressBar.Progress = 0;
                            });
                        }
                    }
                    else if (App.Settings.NextCharacterDelay <= 0)
                    {
                        completedPaths.Clear();
                        canvasFingerView.InvalidateSurface();

                        Overlay.IsVisible = false;
                        ProgressBar.IsVisible = false;

                        showCharacter = false;
                        showStroke = false;
                        currentStrokeErrors = 0;
                        currentErrors = 0;

                        currentColor = App.IsDarkTheme ? SKColors.White : SKColors.Black;

                        await SetNextCharacter(++currentCharacterIndex);
                        cphv.Indicator.BackgroundColor = Utils.TintColor;

                        ButtonKnown.Opacity = 1;
                        ButtonUnknown.Opacity = 1;

                        App.Settings.LastStudyDate = DateTime.Now;
                        await App.Settings.Save();
                    }
                }
            }
            catch (Exception ex)
            {
                // The current word's text is included in the report. If reading it throws, for
                // example because the index is out of range, the fallback report uses "N/A" for
                // that entry. A failure while reporting is swallowed, so the method never throws.
                try
                {
                    var crashProperties = new Dictionary<string,string>
                    {
                        { "Élément en cours", words[currentWordIndex].WORD },
                        { "Nombre de caractères en titre", PlaceHolders.Children.Count.ToString() },
                        { "Index du caractère en cours", currentCharacterIndex.ToString() },
                        { "Nombre d'éléments", words.Count.ToString() },
                        { "Index de l'élément en cours", currentWordIndex.ToString() },
                    };

                    Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, crashProperties);
                }
                catch (Exception ex2)
                {
                    try
                    {
                        var crashProperties = new Dictionary<string, string>
                        {
                            { "Élément en cours", "N/A" },
                            { "Nombre de caractères en titre", PlaceHolders.Children.Count.ToString() },
                            { "Index du caractère en cours", currentCharacterIndex.ToString() },
                            { "Nombre d'éléments", words.Count.ToString() },
                            { "Index de l'élément en cours", currentWordIndex.ToString() },
                        };

                        Microsoft.AppCenter.Crashes.Crashes.TrackError(ex2, crashProperties);
                    }
                    catch
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Cycles the grid style stored in the application properties through "0", "1", "2", "3"
        /// and back to "0". Any other value becomes "1". The "grid_style" key must already exist,
        /// because the indexer read throws on a missing key. The grid canvas is then repainted with
        /// the new style.
        /// </summary>
        private void ButtonGridHandle_Clicked(object sender, EventArgs e)
        {
            string gridStyle = Application.Current.Properties["grid_style"].ToString();

            if(gridStyle == "0")
            {
                gridStyle = "1";
            }
            else if (gridStyle == "1")
            {
                gridStyle = "2";
            }
            else if (gridStyle == "2")
            {
                gridStyle = "3";
            }
            else if (gridStyle == "3")
            {
                gridStyle = "0";
            }
            else
            {
                gridStyle = "1";
            }

            Application.Current.Properties["grid_style"] = gridStyle;
            Application.Current.SavePropertiesAsync();

            canvasGridView.InvalidateSurface();
        }

        /// <summary>
        /// On a word's first pass, or inside the details view, this toggles the stroke outline. On
        /// a graded pass, it shows the outline for 1.5 s and then hides it again.
        /// </summary>
        private void ButtonShowHandle_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (words[currentWordIndex].LAST_DRAWN_DATE == 0 || wordDetailsView != null)
                {
                    showOutline = !showOutline;
                    canvasView.InvalidateSurface();
                    canvasAnimationView.InvalidateSurface();
                }
                else
                {
                    showOutline = true;
                    canvasView.InvalidateSurface();
                    canvasAnimationView.InvalidateSurface();

                    System.Threading.Timer timerShow = null;
                    // The word index is captured so the timer can tell whether the user has moved
                    // to another word during the 1.5 s.
                    int shownWordIndex = currentWordIndex;

                    // One-shot timer with a 1500 ms due time and period 0. The state flags are
                    // changed on the timer thread; only the repaints go to the main thread.
                    timerShow = new System.Threading.Timer((state) =>
                    {
                        try
                        {
                            if (words[currentWordIndex].LAST_DRAWN_DATE == 0)
                            {
                                showOutline = true;
                            }
                            else
                            {
                                showOutline = false;

                                // Peeking at a graded word counts as failing it: 4 errors exceeds
                                // the limit of 3 in NextCharacter, which turns the character red
                                // and marks the word wrong. This applies only while the same word
                                // is still current.
                                if (currentWordIndex == shownWordIndex)
                                {
                                    currentErrors = 4;
                                    wordError = true;
                                }
                            }

                            Device.BeginInvokeOnMainThread(() =>
                            {
                                canvasView.InvalidateSurface();
                                canvasAnimationView.InvalidateSurface();
                            });
                        }
                        catch
                        {

                        }

                        timerShow?.Dispose();
                    },
                    null,
                    1500,
                    0);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Resize events can arrive off the layout pass, so the layout update is queued to the main
        /// thread.
        /// </summary>
        private void Handle_SizeChanged(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(ResetUI);
        }

        /// <summary>
        /// Arranges the title and the square character area for the current orientation, then
        /// repaints all four canvases at the new size.
        /// </summary>
        void ResetUI()
        {
            sizeSet = true;

            // Portrait layout: the title goes in row 0 and the character in row 1, both spanning
            // two columns. The character square is the full main-grid width on phones and two
            // thirds of it on tablets. For example, a width of 600 gives 400.
            if (Width <= Height)
            {
                Grid.SetRow(GridTitle, 0);
                Grid.SetRow(GridCharacter, 1);

                Grid.SetRowSpan(GridTitle, 1);
                Grid.SetRowSpan(GridCharacter, 1);

                Grid.SetColumn(GridTitle, 0);
                Grid.SetColumn(GridCharacter, 0);

                Grid.SetColumnSpan(GridTitle, 2);
                Grid.SetColumnSpan(GridCharacter, 2);


                if(Device.Idiom != TargetIdiom.Tablet)
                {
                    GridCharacter.HeightRequest = GridMain.Width;
                    GridCharacter.WidthRequest = GridMain.Width;

                    if (Utils.IsTablet())
                    {
                        GridTranslations.WidthRequest = GridMain.Width - 8;
                    }
                }
                else
                {
                    GridCharacter.HeightRequest = GridMain.Width / 1.5;
                    GridCharacter.WidthRequest = GridMain.Width / 1.5;

                    if (Utils.IsTablet())
                    {
                        GridTranslations.WidthRequest = GridMain.Width / 1.5 - 8;
                    }
                }
            }
            else
            {
                // Landscape layout: the character square is one third of the main-grid width, so a
                // width of 900 gives 300. Only sizes are set in this branch.
                GridCharacter.HeightRequest = GridMain.Width / 3;
                GridCharacter.WidthRequest = GridMain.Width / 3;

                if (Utils.IsTablet())
                {
                    // On tablets the translations panel matches the character square, minus 8, and
                    // the button row is centred at the same width.
                    GridTranslations.WidthRequest = GridMain.Width / 3 - 8;
                }
            }

            if(!Utils.IsTablet())
            {
                GridTranslations.HorizontalOptions = LayoutOptions.Fill;
            }
            else
            {
                GridButtons.WidthRequest = GridCharacter.WidthRequest;
                GridButtons.HorizontalOptions = LayoutOptions.Center;
            }

            topMargin = 0;

            canvasView.InvalidateSurface();
            canvasAnimationView.InvalidateSurface();
            canvasGridView.InvalidateSurface();
            canvasFingerView.InvalidateSurface();
        }

        /// <summary>
        /// Marks the rest of the current word as known. It reveals every remaining placeholder in
        /// green, jumps to the last character, and calls NextCharacter with no errors, no timer and
        /// the character hidden. That call scores the word as a correct pass and advances at once.
        /// </summary>
        async void ButtonKnownHandle_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Ignored while the buttons are dimmed, the same guard as on the Next button.
                if (ButtonKnown.Opacity < 1)
                {
                    return;
                }

                timer?.Dispose();
                timer = null;

                pathProgress = 0;
                CancelAnimation();

                // The error flags are cleared first, so the score written by NextCharacter always
                // counts the word as right.
                wordError = false;
                pronunciationError = false;
                currentErrors = 0;

                completedPaths.Clear();
                canvasAnimationView.InvalidateSurface();

                ButtonKnown.Opacity = 0.3;
                ButtonUnknown.Opacity = 0.3;

                // Reveals the placeholders from the current character to the end of the word, so
                // characters already drawn are left as they are. The scale animation runs only on
                // iOS.
                for (int i = currentCharacterIndex; i < words[currentWordIndex].WORD.Length; i++)
                {
                    View child = PlaceHolders.Children[i];

                    if (child is CharacterPlaceHolderView cphv)
                    {
                        cphv.Character.IsVisible = true;

                        cphv.Frame.BackgroundColor = Color.Transparent;
                        cphv.Indicator.IsVisible = false;
                        cphv.PinyinTones.Opacity = 1;
                        cphv.PinyinNoTones.Opacity = 0;
                        cphv.PinyinTones.TextColor = textColor.ToFormsColor();

                        LabelCharacter.TextColor = greenColor.ToFormsColor();
                        currentColor = greenColor;

                        if (Device.RuntimePlatform == "iOS")
                        {
                            await cphv.ScaleTo(1.3, 120, Easing.BounceOut).ContinueWith(_ => cphv.ScaleTo(1, 120, Easing.BounceOut).Forget());
                        }
                    }
                }

                // Setting the index to the last character makes newWord true inside NextCharacter,
                // so the word is scored and the move to the next word follows.
                currentCharacterIndex = words[currentWordIndex].Word.Length - 1;

                await NextCharacter(0, false, false, false, true, true);

                // NextCharacter dims the buttons to 0.1. They are restored here so the next word
                // can be answered.
                ButtonKnown.Opacity = 1;
                ButtonUnknown.Opacity = 1;

                ButtonNext.IsEnabled = true;
                ButtonPrevious.IsEnabled = true;

                LayoutTones.IsVisible = false;
            }
            catch(Exception ex)
            {
                // Each fallback report repeats the same context. The last one uses the word index
                // in place of the word's text.
                try
                {
                    var crashProperties = new Dictionary<string, string>
                    {
                        { "Élément en cours", words[currentWordIndex].WORD },
                        { "Nombre de caractères en titre", PlaceHolders.Children.Count.ToString() },
                        { "Index du caractère en cours", currentCharacterIndex.ToString() },
                        { "Nombre d'éléments", words.Count.ToString() },
                        { "Index de l'élément en cours", currentWordIndex.ToString() },
                    };

                    Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, crashProperties);
                }
                catch(Exception ex2)
                {
                    try
                    {
                        var crashProperties = new Dictionary<string, string>
                        {
                            { "Élément en cours", words[currentWordIndex].WORD },
                            { "Nombre de caractères en titre", PlaceHolders.Children.Count.ToString() },
                            { "Index du caractère en cours", currentCharacterIndex.ToString() },
                            { "Nombre d'éléments", words.Count.ToString() },
                            { "Index de l'élément en cours", currentWordIndex.ToString() },
                        };

                        Microsoft.AppCenter.Crashes.Crashes.TrackError(ex2, crashProperties);
                    }
                    catch(Exception ex3)
                    {
                        var crashProperties = new Dictionary<string, string>
                        {
                            { "currentWordIndex", currentWordIndex.ToString() },
                            { "Nombre de caractères en titre", PlaceHolders.Children.Count.ToString() },
                            { "Index du caractère en cours", currentCharacterIndex.ToString() },
                            { "Nombre d'éléments", words.Count.ToString() },
                            { "Index de l'élément en cours", currentWordIndex.ToString() },
                        };

                        Microsoft.AppCenter.Crashes.Crashes.TrackError(ex3, crashProperties);
                    }
                }
            }
        }
    }
}
