/*
 * Handles the learner's responses while drawing characters: giving up on a word, undoing a stroke,
 * showing the tone picker and sliding to the next word. The give-up handler stops the stroke timer
 * and animation and reveals the remaining characters in red. It flags pronunciation and word
 * errors, then moves the character index to the last character and advances with NextCharacter.
 * SetPinyinButtons may play the current syllable's audio, then swaps the button area for the tone
 * picker. AnimateNextWordDrawing slides the translation grid out, loads the next word and slides
 * the grid back in from the opposite side.
 */
using System.Collections.Generic;
using System;
using Xamarin.Forms;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System.Threading.Tasks;
using Chinese;
using Chinese.Parts.Classes;
using Chinese.Parts.CharacterDrawing.Views;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class DrawCharacterView : CustomContentView
    {      

        async void ButtonUnkownHandle_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Opacity below 1 works as a busy flag. This handler dims both buttons to 0.3
                // while it runs, so further taps are ignored until it restores them to 1.
                if (ButtonUnknown.Opacity < 1)
                    return;

                // The timer, stroke progress and animation are cleared before the reveal so no
                // pending stroke finishes on the character being given up.
                timer?.Dispose();
                timer = null;
                pathProgress = 0;
                CancelAnimation(false);
                completedPaths.Clear();
                canvasAnimationView.InvalidateSurface();

                ButtonKnown.Opacity = 0.3;
                ButtonUnknown.Opacity = 0.3;
                // The loop starts at the current character, so characters already drawn keep their
                // colours. For example, a three-character word with index 1 reveals placeholders 1
                // and 2.
                for (int i = currentCharacterIndex; i < words[currentWordIndex].WORD.Length; i++)
                {
                    // The as-cast yields null for children that are not placeholders, and those
                    // children are skipped.
                    Parts.CharacterDrawing.Views.CharacterPlaceHolderView cphv = PlaceHolders.Children[i] as Parts.CharacterDrawing.Views.CharacterPlaceHolderView;
                    if (cphv != null)
                    {
                        cphv.Character.IsVisible = true;
                        cphv.Frame.BackgroundColor = Color.Transparent;
                        cphv.Indicator.IsVisible = false;
                        cphv.PinyinTones.Opacity = 1;
                        cphv.PinyinNoTones.Opacity = 0;
                        cphv.PinyinTones.TextColor = redColor.ToFormsColor();
                        pronunciationError = true;
                        Plugin.Vibrate.CrossVibrate.Current.Vibration(TimeSpan.FromMilliseconds(500));

                        cphv.Character.TextColor = redColor.ToFormsColor();
                        LabelCharacter.TextColor = redColor.ToFormsColor();
                        currentColor= redColor;
                        wordError = true;
                        if (Device.RuntimePlatform == "iOS")
                        {
                            // On iOS each revealed placeholder bounces to 1.3 and the handler
                            // waits for it, while the shrink back to 1 is started without waiting.
                            await cphv.ScaleTo(1.3, 120, Easing.BounceOut).ContinueWith(_ => Utils.Forget(cphv.ScaleTo(1, 120, Easing.BounceOut)));
                        }
                    }
                }
                // Setting the index to the word's last character makes the following NextCharacter
                // call move on from this word rather than from a middle character.
                currentCharacterIndex = words[currentWordIndex].Word.Length - 1;
                await NextCharacter(4, false, true, false, true, false);
                ButtonKnown.Opacity = 1;
                ButtonUnknown.Opacity = 1;
                ButtonNext.IsEnabled = true;
                ButtonPrevious.IsEnabled = true;
                LayoutTones.IsVisible = false;
            }
            catch (Exception exep)
            {
                // The buttons are restored here so a failure does not leave them dimmed and
                // ignored by the busy check.
                ButtonKnown.Opacity = 1;
                ButtonUnknown.Opacity = 1;
                // The first report indexes words directly. If that throws, the fallback report
                // checks the index and sends an empty string for the word.
                try
                {
                    Crashes.TrackError(exep, new Dictionary<string, string>
                    {
                        { "Élément en cours", words[currentWordIndex].WORD },
                        { "Nombre de caractères en titre", this.PlaceHolders.Children.Count.ToString() },
                        { "Index du caractère en cours", currentCharacterIndex.ToString() },
                        { "Nombre d'éléments", words.Count.ToString() },
                        { "Index de l'élément en cours", currentWordIndex.ToString() } 
                        });
                }
                catch (Exception exep2)
                {
                    Crashes.TrackError(exep2, new Dictionary<string, string>
                    {
                        { "Élément en cours", currentWordIndex >= 0 && currentWordIndex < words.Count ? words[currentWordIndex].WORD : "" },
                        { "Nombre de caractères en titre", this.PlaceHolders.Children.Count.ToString() },
                        { "Index du caractère en cours", currentCharacterIndex.ToString() },
                        { "Nombre d'éléments", words.Count.ToString() },
                        { "Index de l'élément en cours", currentWordIndex.ToString() }
                        });
                }
            }
        }

        void ButtonCancelHandle_Clicked(object sender, EventArgs e)
        {
            // The last completed stroke is removed and pathProgress is reset to the number of
            // strokes left, so 4 strokes become 3 with progress 3. The tone answer is cleared and
            // all three canvases are redrawn.
            completedPaths.RemoveAt(completedPaths.Count - 1);
            pathProgress = completedPaths.Count;
            correctTone = 0;
            canvasView.InvalidateSurface();
            canvasFingerView.InvalidateSurface();
            canvasAnimationView.InvalidateSurface();
            LayoutTones.IsVisible = false;
        }

        void SetPinyinButtons()
        {
            try
            {
                if (App.Settings.HearTone)
                {
                    string pinyin = "";
                    string character = "";
                    // Multi-character words take pinyin and text from the current placeholder,
                    // while single-character words use currentPinyin and the whole word.
                    if (words[currentWordIndex].Word.Length > 1)
                    {
                        var placeholder = PlaceHolders.Children[currentCharacterIndex] as Parts.CharacterDrawing.Views.CharacterPlaceHolderView;
                        pinyin = placeholder.PinyinNumbers;
                        character = placeholder.Character.Text;
                    }
                    else
                    {
                        pinyin = currentPinyin;
                        character = words[currentWordIndex].WORD;
                    }
                    Utils.PlayAudio(pinyin, character, true);
                }
            }
            catch
            {

            }

            // Audio errors are swallowed above, so the tone picker still appears.
            try
            {
                // The picker starts transparent at 0.6 scale, fades in, overshoots to 1.3 and
                // settles back to 1 while the drawing canvas dims to 0.3. None of these animations
                // are awaited.
                LayoutTones.Opacity = 0;
                LayoutTones.Scale = 0.6;
                LayoutTones.IsVisible = true;
                LayoutTones.FadeTo(1, 110);
                LayoutTones.ScaleTo(1.3, 220, Easing.BounceOut).ContinueWith(_ => LayoutTones.ScaleTo(1, 220, Easing.BounceOut));
                canvasView.FadeTo(0.3, 110);
                ButtonGrid.IsVisible = false;
                ButtonShow.IsVisible = false;
                ImageState.IsVisible = false;
                LayoutTones.IsVisible = true;
            }
            catch
            {

            }
        }

        private void SwipeGestureRecognizer_Swiped(object sender, SwipedEventArgs e)
        {
            // The swipe handler writes a fixed string to the console and never reads the swipe
            // direction.
            Console.WriteLine("test");
        }

        public async Task AnimateNextWordDrawing(bool fromButton = false, bool reverse = false)
        {
            GridButtons.IsEnabled = false;
            // max is the slide distance. Going forward, the grid leaves toward -50 and the new
            // word enters from +50, while reverse mirrors both.
            int max = 50;
            GridTranslations.FadeTo(0, 250);
            await GridTranslations.TranslateTo(!reverse ? -max : max, GridTranslations.TranslationY, 250);
            if (!fromButton)
            {
                await SetNextWord();
            }
            else
            {
                // A button-triggered change first calls SetNextCharacter(0) and then SetNextWord.
                await SetNextCharacter(0);
                await SetNextWord();
            }
            GridTranslations.TranslationX = !reverse ? max : -max;
            GridTranslations.FadeTo(1, 250);
            await GridTranslations.TranslateTo(0, GridTranslations.TranslationY, 250);
            // The buttons are enabled again only after the grid has slid back to zero.
            GridButtons.IsEnabled = true;
        }
    }
}
