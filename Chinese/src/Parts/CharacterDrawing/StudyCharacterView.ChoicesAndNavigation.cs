/*
 * Runs a multiple-choice study flow on a deck of character cards held in cardsView. LoadChoices
 * builds and binds four candidate entries for a card. The four choice buttons record
 * selectedChoice and call LoadTranslations. ShowTranslations reveals the card, marks the right or
 * wrong answer, plays audio and, when allowed, moves cardIndex on through ChangeCard. The methods
 * share cardIndex, choices, correctChoice, selectedChoice and the animating flag. Pause clears
 * isRunning, which makes ShowTranslations, AnimateCardDrawing and PlayAudio stop at their next
 * check; Continue sets it again and re-enters ShowTranslations for the current card.
 */
using Chinese.Classes;
using Chinese.Interfaces;
using Chinese.Parts.Classes;
using Plugin.Vibrate;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class StudyCharacterView : CustomContentView
    {


        /// <summary>
        /// Reveals the answer for the card at index, but only while index still equals cardIndex,
        /// so a call for a card the user has already left does nothing. Any exception ends the
        /// sequence silently.
        /// </summary>
        private async Task ShowTranslations(int index)
        {
            try
            {
                // Stops any running "progress" animation on this view before the isRunning check,
                // so it is stopped even when paused.
                this.AbortAnimation("progress");

                if (!isRunning)
                    return;

                if (index == cardIndex)
                {
                    // Locks all four choices so the answer cannot change while it is being
                    // revealed.
                    ButtonChoice1.IsEnabled = false;
                    ButtonChoice2.IsEnabled = false;
                    ButtonChoice3.IsEnabled = false;
                    ButtonChoice4.IsEnabled = false;

                    // In manual mode this re-enables the arrows that ChangeCard dimmed: Previous
                    // from index 1 up, Next only before the last card. With 5 cards and index 4,
                    // only Previous comes back.
                    if (!App.Settings.AutomaticCardChanging)
                    {
                        if (index > 0)
                        {
                            ButtonPrevious.InputTransparent = false;
                            ButtonPrevious.Opacity = 1;
                        }

                        if (index < cardsView.Count - 1)
                        {
                            ButtonNext.InputTransparent = false;
                            ButtonNext.Opacity = 1;
                        }
                    }

                    await AnimateCardDrawing(cardsView[index].Card, index);
                    UpdateCardView(cardsView[index]);


                    // A selectedChoice of -1 means no button was pressed, because LoadChoices
                    // resets it. That case is handled like a wrong answer: the device vibrates and
                    // every frame but the correct one is dimmed. A wrong pick also shows its own
                    // wrong-answer label.
                    if (selectedChoice != -1)
                    {
                        if (selectedChoice == correctChoice)
                        {
                            labelsRightChoice[selectedChoice].IsVisible = true;
                        }
                        else
                        {
                            CrossVibrate.Current.Vibration(TimeSpan.FromMilliseconds(500));
                            labelsWrongChoice[selectedChoice].IsVisible = true;
                            framesChoice?.ForEach(x => x.Opacity = x == framesChoice[correctChoice] ? 1 : choiceFrameOpacity);
                        }
                    }
                    else
                    {
                        CrossVibrate.Current.Vibration(TimeSpan.FromMilliseconds(500));
                        framesChoice?.ForEach(x => x.Opacity = x == framesChoice[correctChoice] ? 1 : choiceFrameOpacity);
                    }

                    // Bounces the correct choice so the user sees which one it was.
                    if (gridsChoice != null)
                        await AnimateChoice(gridsChoice[correctChoice]);

                    // Checked again because cardIndex can change during the awaited animations
                    // above.
                    if (index == cardIndex)
                    {
                        // Plays the card that was just answered.
                        PlayAudio(cardsView[index]);
                        if (!isRunning)
                            return;

                        // Advances when automatic changing is on, or on the last card even in
                        // manual mode, where it wraps to 0. With 5 cards, index 4 gives cardIndex
                        // 0; index 2 gives 3.
                        if (App.Settings.AutomaticCardChanging || index == cardsView.Count - 1)
                        {
                            if (index < cardsView.Count - 1)
                                cardIndex++;
                            else
                                cardIndex = 0;

                            // The setting is in seconds: 1.5 becomes a 1500 ms delay.
                            await Task.Delay((int)(App.Settings.AutomaticCardChangingDelay * 1000));

                            // A Pause during the delay cancels the move to the next card.
                            if (!isRunning)
                                return;

                            // The carousel is moved before ChangeCard so the shown position
                            // matches cardIndex.
                            carousel.Position = cardIndex;
                            await ChangeCard(cardIndex);
                        }
                    }
                }
            }
            catch
            {
                //
            }
        }


        /// <summary>
        /// In manual mode this dims and disables both arrows until ShowTranslations re-enables
        /// them. It then refreshes the view and progress, and sets IsTranslationsVisible to 0 on
        /// every card other than the target. Finally it loads translations for the new index.
        /// </summary>
        private async Task ChangeCard(int index)
        {
            if (!App.Settings.AutomaticCardChanging)
            {
                ButtonPrevious.InputTransparent = true;
                ButtonPrevious.Opacity = 0.3;
                ButtonNext.InputTransparent = true;
                ButtonNext.Opacity = 0.3;
            }

            UpdateCardView(cardsView[index]);
            UpdateProgress();

            foreach (var x in cardsView)
            {
                if (x != cardsView[index])
                    x.IsTranslationsVisible = 0;
            }

            await LoadTranslations(index);
        }


        /// <summary>
        /// Scales the grid to 1.2 for a reveal or 0.8 for a click over 220 ms. The continuation
        /// starts the return to 1 without awaiting it, so the returned task completes before the
        /// grid is back at normal size.
        /// </summary>
        private async Task AnimateChoice(Grid choice, bool click = false)
        {
            if (!click)
            {
                await choice.ScaleTo(1.2, 220, Easing.BounceOut).ContinueWith(_ => choice.ScaleTo(1, 220, Easing.BounceOut).Forget());
            }
            else
            {
                await choice.ScaleTo(0.8, 220, Easing.BounceOut).ContinueWith(_ => choice.ScaleTo(1, 220, Easing.BounceOut).Forget());
            }
        }

        /// <summary>
        /// Hides every right and wrong label, restores full frame opacity and unbinds all four
        /// grids, so no old answer state remains before new choices are bound.
        /// </summary>
        private void ResetChoices()
        {
            LabelRightChoice1.IsVisible = false;
            LabelRightChoice2.IsVisible = false;
            LabelRightChoice3.IsVisible = false;
            LabelRightChoice4.IsVisible = false;

            LabelWrongChoice1.IsVisible = false;
            LabelWrongChoice2.IsVisible = false;
            LabelWrongChoice3.IsVisible = false;
            LabelWrongChoice4.IsVisible = false;

            FrameChoice1.Opacity = 1;
            FrameChoice2.Opacity = 1;
            FrameChoice3.Opacity = 1;
            FrameChoice4.Opacity = 1;

            GridChoice1.BindingContext = null;
            GridChoice2.BindingContext = null;
            GridChoice3.BindingContext = null;
            GridChoice4.BindingContext = null;
        }


        /// <summary>
        /// Builds the four choices for the card at index once and caches them in its Choices; later
        /// calls reuse the cache in a fresh random order. The data work runs inside Task.Run, and
        /// the grids and buttons are updated after the await.
        /// </summary>
        private async Task LoadChoices(int index)
        {
            ResetChoices();
            // -1 stands for "nothing picked yet" and is read by ShowTranslations.
            selectedChoice = -1;

            await Task.Run(() =>
            {
                if (cardsView[index].Choices == null)
                {
                    List<DictionaryEntry> definitionsList = new List<DictionaryEntry>();

                    // With more than three cards in the deck, the three distractors are other deck
                    // entries whose WORD differs, sorted by random keys. With 10 cards, the result
                    // is the target plus 3 of the other 9. Smaller decks ask the database for
                    // random entries and append the card itself.
                    if (cardsView.Count > 3)
                    {
                        choices = new List<DictionaryEntry>();

                        var guid = Guid.NewGuid();   // Create our unique ID
                        // The seed comes from a new Guid's hash, so calls made in quick succession
                        // still get different orders.
                        Random rnd = new Random(guid.GetHashCode());

                        choices.Add(cardsView[index]);
                        choices.AddRange(cardsView.Where(x => x.WORD != cardsView[index].WORD).OrderBy(x => rnd.Next()).Take(3).ToList());
                    }
                    else
                    {
                        choices = App.ADO.GetRandomDictionaryEntries(cardsView[index].WORD, cardsView[index].IS_TRADITIONAL);
                        choices.Add(cardsView[index]);
                    }

                    // Each candidate is rebuilt as a definition entry from the first drawing-study
                    // record for its WORD. Its readings come from a word search in the card's own
                    // character form.
                    foreach (var dictionaryEntry in choices.ToList())
                    {
                        var chs = App.ADO.Search(dictionaryEntry.WORD, ADO.SearchTypes.Words, cardsView[index].IS_TRADITIONAL ? ADO.CharacterForm.Traditional : ADO.CharacterForm.Simplified, ADO.TranslationLanguage.Both);
                        var drawingStudy = App.ADO.GetDrawingStudiesFromId(dictionaryEntry.WORD)[0];

                        var ds = new DictionaryEntry
                        {
                            IsDefinition = true,
                            Translation = drawingStudy.Translation,
                            STUDY_ID = drawingStudy.STUDY_ID,
                            IS_TRADITIONAL = drawingStudy.IS_TRADITIONAL,
                            SIMPLIFIED = drawingStudy.WORD,
                            TRADITIONAL = drawingStudy.WORD,
                            WORD = drawingStudy.WORD,
                            FAVORITE = drawingStudy.FAVORITE,
                            Pinyin = drawingStudy.Pinyin,
                            PINYIN2 = drawingStudy.PINYIN2,
                            DRAWING_LEVEL = drawingStudy.DRAWING_LEVEL,
                            PINYIN_LEVEL = drawingStudy.PINYIN_LEVEL,
                            LAST_DRAWN = drawingStudy.LAST_DRAWN,
                            LAST_DRAWN_DATE = drawingStudy.LAST_DRAWN_DATE,
                            LAST_PINYIN = drawingStudy.LAST_PINYIN,

                            List = new Dictionary<string, DictionaryEntry>(),
                            ListAudio = new Dictionary<string, string>(),
                            IsLoaded = true,
                            IsDrawing = true
                        };

                        // Search hits are keyed by DICTIONARY_ID, so a repeated hit is skipped.
                        // ds.WORD is overwritten with each hit's STUDY_ID, which leaves it holding
                        // the last hit's value.
                        foreach (var x in chs)
                        {
                            ds.WORD = x.STUDY_ID;
                            x.IS_TRADITIONAL = drawingStudy.IS_TRADITIONAL;

                            if (!ds.List.ContainsKey(x.DICTIONARY_ID))
                            {
                                ds.List.Add(x.DICTIONARY_ID, x);
                                // PINYIN1 may hold several readings separated by '|', paired by
                                // position with the parts of PINYIN2. For example, "a|b" with
                                // "x|y" gives a→x and b→y. A reading that is already present keeps
                                // its first value.
                                if (!x.PINYIN1.Contains("|"))
                                {
                                    if (!ds.ListAudio.ContainsKey(x.PINYIN1))
                                        ds.ListAudio.Add(x.PINYIN1, x.PINYIN2);
                                }
                                else
                                {
                                    var i = 0;
                                    foreach (var s in x.PINYIN1.Split('|'))
                                    {
                                        if (!ds.ListAudio.ContainsKey(s))
                                            ds.ListAudio.Add(s, x.PINYIN2.Split('|')[i]);
                                        i++;
                                    }
                                }
                            }
                        }

                        definitionsList.Add(ds);
                    }

                    // The shuffled list is both used now and copied into the card's cache.
                    choices = Utils.RandomPermutation(definitionsList).ToList();
                    cardsView[index].Choices = choices.ToList();
                }
                else
                {
                    choices = Utils.RandomPermutation(cardsView[index].Choices).ToList();
                }

                // correctChoice is found after shuffling, as the position of the entry whose WORD
                // matches the card's. It is -1 when none matches.
                correctChoice = choices.IndexOf(choices.FirstOrDefault(x => x.WORD == cardsView[index].WORD));
            });

            // Cached entries may have been shown before, so their visible translations and view
            // reference are cleared before rebinding.
            choices.ForEach(x =>
            {
                x.IsTranslationsVisible = 0;
                x.Card = null;
            });

            // Expects at least four entries: positions 0 to 3 map to grids 1 to 4, and the button
            // handlers use the same numbering.
            GridChoice1.BindingContext = choices[0];
            GridChoice2.BindingContext = choices[1];
            GridChoice3.BindingContext = choices[2];
            GridChoice4.BindingContext = choices[3];

            ButtonChoice1.IsEnabled = true;
            ButtonChoice2.IsEnabled = true;
            ButtonChoice3.IsEnabled = true;
            ButtonChoice4.IsEnabled = true;

            // Frames start at 0.3 and fade to full over 250 ms without being awaited, so the
            // method returns while they are still fading.
            FrameChoice1.Opacity = 0.3;
            FrameChoice2.Opacity = 0.3;
            FrameChoice3.Opacity = 0.3;
            FrameChoice4.Opacity = 0.3;

            FrameChoice1.FadeTo(1, 250);
            FrameChoice2.FadeTo(1, 250);
            FrameChoice3.FadeTo(1, 250);
            FrameChoice4.FadeTo(1, 250);
        }


        /// <summary>
        /// Disables only this button, highlights frame 1 and dims the others to choiceFrameOpacity.
        /// It records choice 0, clears showAnswer and starts the press animation without waiting.
        /// It then loads translations for the current card with false as the second argument.
        /// </summary>
        private async void ButtonChoice1_OnClicked(object sender, EventArgs e)
        {
            ButtonChoice1.IsEnabled = false;

            FrameChoice1.Opacity = 1;
            FrameChoice2.Opacity = choiceFrameOpacity;
            FrameChoice3.Opacity = choiceFrameOpacity;
            FrameChoice4.Opacity = choiceFrameOpacity;

            selectedChoice = 0;
            showAnswer = false;
            AnimateChoice(GridChoice1, true).Forget();
            await LoadTranslations(cardIndex, false);
        }


        /// <summary>
        /// Same steps as choice 1, for position 1.
        /// </summary>
        private async void ButtonChoice2_OnClicked(object sender, EventArgs e)
        {
            ButtonChoice2.IsEnabled = false;

            FrameChoice1.Opacity = choiceFrameOpacity;
            FrameChoice2.Opacity = 1;
            FrameChoice3.Opacity = choiceFrameOpacity;
            FrameChoice4.Opacity = choiceFrameOpacity;

            selectedChoice = 1;
            showAnswer = false;
            AnimateChoice(GridChoice2, true).Forget();
            await LoadTranslations(cardIndex, false);
        }


        /// <summary>
        /// Same steps as choice 1, for position 2.
        /// </summary>
        private async void ButtonChoice3_OnClicked(object sender, EventArgs e)
        {
            ButtonChoice3.IsEnabled = false;

            FrameChoice1.Opacity = choiceFrameOpacity;
            FrameChoice2.Opacity = choiceFrameOpacity;
            FrameChoice3.Opacity = 1;
            FrameChoice4.Opacity = choiceFrameOpacity;

            selectedChoice = 2;
            showAnswer = false;
            AnimateChoice(GridChoice3, true).Forget();
            await LoadTranslations(cardIndex, false);
        }


        /// <summary>
        /// Same steps as choice 1, for position 3.
        /// </summary>
        private async void ButtonChoice4_OnClicked(object sender, EventArgs e)
        {
            ButtonChoice4.IsEnabled = false;

            FrameChoice1.Opacity = choiceFrameOpacity;
            FrameChoice2.Opacity = choiceFrameOpacity;
            FrameChoice3.Opacity = choiceFrameOpacity;
            FrameChoice4.Opacity = 1;

            selectedChoice = 3;
            showAnswer = false;
            AnimateChoice(GridChoice4, true).Forget();
            await LoadTranslations(cardIndex, false);
        }


        /// <summary>
        /// Slides the card 50 units up while fading it out over 250 ms, swaps its content through
        /// ShowCard, jumps it to 50 below, then slides it back to 0 while fading it in. The
        /// animating flag makes an overlapping call return without showing anything. A null card
        /// goes straight to ShowCard.
        /// </summary>
        public async Task AnimateCardDrawing(View card, int index)
        {
            if (!isRunning)
                return;

            if (animating)
                return;

            if (card != null)
            {
                animating = true;
                var max = 50;

                // The fade is started but not awaited; it runs alongside the awaited 250 ms move.
                card?.FadeTo(0, 250);
                await card?.TranslateTo(card.TranslationX, -max, 250);

                ShowCard(index, card);

                card.TranslationY = max;
                card?.FadeTo(1, 250);
                await card?.TranslateTo(card.TranslationX, 0, 250);

                animating = false;
            }
            else
            {
                ShowCard(index, card);
            }
        }


        /// <summary>
        /// Marks the card's translations visible, resets its loading progress and hides input. It
        /// then refreshes the view and lays the card out again at its current bounds.
        /// </summary>
        private void ShowCard(int index, View card)
        {
            cardsView[index].IsTranslationsVisible = 1;
            cardsView[index].LoadingProgress = 0;
            cardsView[index].IsInputVisible = false;

            UpdateCardView(cardsView[index]);

            card?.Layout(new Rectangle(card.X, card.Y, card.Width, card.Height));
        }


        /// <summary>
        /// Rebuilds the page toolbar. Android gets close then restart; other platforms get restart
        /// then close; every platform then gets add and audio. ParentContentPage.Action is invoked
        /// before and after. An exception ends the build silently, keeping whatever items were
        /// already added.
        /// </summary>
        private void SetToolbarItems()
        {
            try
            {
                ParentContentPage.ToolbarItems.Clear();
                ParentContentPage?.Action?.Invoke();


                if (Device.RuntimePlatform == "Android")
                {
                    var itemClose = new ToolbarItem(
                        Utils.Device.OnPlatform("close", "close", "close", null),
                        Utils.Device.OS == Utils.TargetPlatform.iOS ? null : "close",
                        async () =>
                        {
                            try
                            {
                                // On Android, errors from closing the modal page are swallowed
                                // here; the close item in the other branch does not catch them.
                                await Navigation.PopModalAsync(true);
                            }
                            catch
                            {
                                //
                            }
                        });

                    ParentContentPage.ToolbarItems.Add(itemClose);
                    
                    var itemRestart = new ToolbarItem(
                        Utils.Device.OnPlatform("restart_character", "refresh_left", "refresh_left", null),
                        Utils.Device.OS == Utils.TargetPlatform.iOS ? null : "refresh_left",
                        async () =>
                        {
                            // Restart reloads the whole word list.
                            await LoadWordList();
                        });

                    ParentContentPage.ToolbarItems.Add(itemRestart);
                }
                else
                {
                    var itemRestart = new ToolbarItem(
                        Utils.Device.OnPlatform("restart_character", "refresh_left", "refresh_left", null),
                        Utils.Device.OS == Utils.TargetPlatform.iOS ? null : "refresh_left",
                        async () =>
                        {
                            await LoadWordList();
                        });

                    ParentContentPage.ToolbarItems.Add(itemRestart);

                    var itemClose = new ToolbarItem(
                        Utils.Device.OnPlatform("close", "close", "close", null),
                        Utils.Device.OS == Utils.TargetPlatform.iOS ? null : "close",
                        async () =>
                        {
                            await Navigation.PopModalAsync(true);
                        });

                    ParentContentPage.ToolbarItems.Add(itemClose);
                }

                var itemAdd = new ToolbarItem(
                    Utils.Device.OnPlatform("add", "add", "add", null),
                    Utils.Device.OS == Utils.TargetPlatform.iOS ? null : "add",
                    AddWord);

                ParentContentPage.ToolbarItems.Add(itemAdd);

                var itemAudio = new ToolbarItem(
                    Utils.Device.OnPlatform("audio", "audio", "audio", null),
                    Utils.Device.OS == Utils.TargetPlatform.iOS ? null : "audio",
                    () =>
                    {
                        PlayAudio();
                    });

                ParentContentPage.ToolbarItems.Add(itemAudio);

                ParentContentPage?.Action?.Invoke();
            }
            catch
            {
                //
            }
        }


        /// <summary>
        /// Defaults to the current card; if that lookup throws, the entry stays null and nothing is
        /// played. Playback is queued on the thread pool, and any error there is swallowed.
        /// </summary>
        private void PlayAudio(DictionaryEntry dictionaryEntry = null)
        {
            try
            {
                if (dictionaryEntry == null)
                    dictionaryEntry = cardsView[cardIndex];
            }
            catch
            {
                //
            }

            if (!isRunning)
                return;
            
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    var ch = dictionaryEntry;

                    if (ch != null)
                    {
                        // Words longer than three characters are spoken by text-to-speech after
                        // stopping any speech in progress. Shorter words play the distinct
                        // ListAudio values joined by commas; values {a→x, b→x} play just "x".
                        if (ch.WORD.Length > 3)
                        {
                            DependencyService.Get<ITextToSpeech>().Stop();
                            DependencyService.Get<ITextToSpeech>().Speak(ch.WORD);
                        }
                        else
                        {
                            Utils.PlayAudio(string.Join(",", ch.ListAudio.Values.Distinct()), ch.WORD, true);
                        }
                    }
                }
                catch
                {
                    //
                }
            });
        }


        /// <summary>
        /// Takes the first available word not yet marked ADDED and marks it added with today's
        /// date. It stores it through App.ADO, moves it from availableWords to words and registers
        /// it with AddStudy. It then widens the progress bar and sets the count to words.Count
        /// minus cardIndex, so 10 words at index 3 shows 7. If no word is found, only an alert is
        /// shown.
        /// </summary>
        void AddWord()
        {
            var newWord = availableWords.Where(x => !x.ADDED).Take(1).FirstOrDefault();

            if (newWord != null)
            {
                newWord.ADDED = true;
                newWord.ADDED_DATE = DateTime.Today.Ticks;
                App.ADO.AddWord(newWord.STUDY_ID, !newWord.IS_TRADITIONAL);
                availableWords.Remove(newWord);
                words.Add(newWord);
                AddStudy(newWord);
                ProgressBarIndex.Maximum = words.Count;
                LabelCount.Text = (words.Count - cardIndex).ToString();

                CrossVibrate.Current.Vibration(TimeSpan.FromMilliseconds(500));

                ParentContentPage.DisplayAlert(null, $"生词\r\nNouvel élément ajouté", "OK");
                UpdateProgress();
            }
            else
            {
                ParentContentPage.DisplayAlert(null, $"Aucun nouvel élément disponible", "OK");
            }
        }

        /// <summary>
        /// Copies the current card's Character to the clipboard; the call is not awaited, and
        /// errors it throws directly are ignored.
        /// </summary>
        void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            try
            {
                Clipboard.SetTextAsync(cardsView[cardIndex].Character);
            }
            catch
            {
            }
        }

        /// <summary>
        /// On the first card the index stays at 0, but ChangeCard still runs and reloads that card.
        /// </summary>
        async void ButtonPreviousHandle_Clicked(object sender, EventArgs e)
        {
            if (cardIndex > 0)
                cardIndex--;

            carousel.Position = cardIndex;
            await ChangeCard(cardIndex);
        }

        /// <summary>
        /// Moving past the last card wraps to index 0.
        /// </summary>
        async void ButtonNextHandle_Clicked(object sender, EventArgs e)
        {
            if (cardIndex < cardsView.Count - 1)
                cardIndex++;
            else
                cardIndex = 0;

            carousel.Position = cardIndex;
            await ChangeCard(cardIndex);
        }

        /// <summary>
        /// Points the DictionaryEntry now bound to a view back at that view through Card, which
        /// ShowTranslations later passes to AnimateCardDrawing.
        /// </summary>
        void BindableObject_OnBindingContextChanged(object sender, EventArgs e)
        {
            var view = (sender as View);
            var ds = view?.BindingContext as DictionaryEntry;

            if (ds != null)
                ds.Card = view;
        }


        /// <summary>
        /// Only clears the flag; running steps stop at their next isRunning check.
        /// </summary>
        public void Pause()
        {
            isRunning = false;
        }


        /// <summary>
        /// Re-runs ShowTranslations for the current card without awaiting it, now that isRunning
        /// lets it proceed.
        /// </summary>
        public void Continue()
        {
            isRunning = true;
            ShowTranslations(cardIndex).Forget();
        }
    }
}
