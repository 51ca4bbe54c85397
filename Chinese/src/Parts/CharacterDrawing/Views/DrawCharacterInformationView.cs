/*
 * Shows the results of a character-drawing session as a card with a smiley, counts, time and a
 * list of items to review. The long constructor receives a finished session's figures, stores them
 * in App.Settings as the last-session record and builds the UI at once. The short constructor has
 * no figures: it reads them back from settings through SetSession and adds a two-tab selector for
 * the session total and the last session. SetSession, BuildUI and ShowInformation run in that
 * order whenever data changes. Switching tabs slides the card out, swaps the data mid-slide and
 * slides it back in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Chinese.Parts.Classes;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace Chinese.Parts.CharacterDrawing.Views
{
    public partial class DrawCharacterInformationView : CustomContentView
    {
        #region Private fields

        /// <summary>
        /// Session counters, set by the long constructor or reloaded by SetSession; ShowInformation
        /// reads them to choose the smiley, the colours and the figures.
        /// </summary>
        int totalWritingRight;
        int totalWritingWrong;
        int totalPinyinRight;
        int totalPinyinWrong;
        TimeSpan timeElapsed;
        /// <summary>
        /// Item names shown in the review list, either the caller's lists or lists parsed from the
        /// comma-joined settings strings.
        /// </summary>
        List<string> incorrectElements;
        List<string> toneElements;
        readonly Action continueAction;
        readonly Action restartAction;
        readonly Action closeAction;
        readonly bool writingSession;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates an instance of <see cref="DrawCharacterInformationView"/>.
        /// </summary>
        /// <param name="navigationPage">Navigation page.</param>
        /// <param name="contentPage">Content page.</param>
        /// <param name="listIncorrect">Incorrect elements.</param>
        /// <param name="listTones">Tone elements.</param>
        /// <param name="writingRight">Total correct writings.</param>
        /// <param name="writingWrong">Total incorrect writings.</param>
        /// <param name="pinyinRight">Total correct tones.</param>
        /// <param name="pinyinWrong">Total incorrect tones.</param>
        /// <param name="continue">Action to continue.</param>
        /// <param name="restart">Action to restart.</param>
        /// <param name="close">Action to close.</param>
        public DrawCharacterInformationView(CustomNavigationPage navigationPage, MainContentPage contentPage, List<string> listIncorrect, List<string> listTones, int writingRight, int writingWrong, int pinyinRight, int pinyinWrong, Action @continue, Action restart, Action close)
        {
            InitializeComponent();

            // Prepare
            ParentNavigationPage = navigationPage;
            ParentContentPage = contentPage;
            incorrectElements = listIncorrect;
            toneElements = listTones;
            totalWritingRight = writingRight;
            totalWritingWrong = writingWrong;
            totalPinyinRight = pinyinRight;
            totalPinyinWrong = pinyinWrong;
            // With no stopwatch on DrawCharacterView the recorded time is zero.
            timeElapsed = DrawCharacterView.Stopwatch?.Elapsed ?? TimeSpan.Zero;

            // Save last data
            App.Settings.LastSessionIncorrectElements = string.Join(",", listIncorrect);
            // The lists are stored comma-joined and split again in SetSession, so ["a","b"] is
            // saved as "a,b" and read back as two items; an empty list is saved as "" and read
            // back as an empty list.
            App.Settings.LastSessionToneElements = string.Join(",", listTones);
            App.Settings.LastSessionTotalWritingRight = totalWritingRight;
            App.Settings.LastSessionTotalWritingWrong = totalWritingWrong;
            App.Settings.LastSessionTotalPinyinRight = totalPinyinRight;
            App.Settings.LastSessionTotalPinyinWrong = totalPinyinWrong;
            // Stored as ticks so SetSession can rebuild the value with new TimeSpan(ticks).
            App.Settings.LastSessionTimeElapsed = timeElapsed.Ticks;
            // The settings save is passed to Utils.Forget rather than awaited, so the constructor
            // goes on to build the UI without waiting for it.
            Utils.Forget(App.Settings.Save());

            // Init values
            continueAction = @continue;
            restartAction = restart;
            closeAction = close;
            writingSession = true;

            // Close parent page on disappearing
            ParentContentPage.Disappearing += async (s, e) =>
            {
                // Pops only while the modal stack holds at most one page; when another modal such
                // as the word details is on top, the count is higher and nothing is popped.
                if (Navigation.ModalStack.Count <= 1)
                {
                    await Navigation.PopModalAsync();
                }
            };

            // Fix native native bottom separator not showing
            if (Device.RuntimePlatform.Equals("Android"))
            {
                Separator.IsVisible = false;
            }

            // Set toolbar items
            SetToolbarItems();

            // Construct UI
            BuildUI();
        }

        /// <summary>
        /// Creates an instance of <see cref="DrawCharacterInformationView"/>.
        /// </summary>
        /// <param name="navigationPage">Navigation page.</param>
        /// <param name="contentPage">Content page.</param>
        public DrawCharacterInformationView(CustomNavigationPage navigationPage, MainContentPage contentPage)
        {
            // Nothing is saved here; all figures come from settings according to the remembered
            // tab.
            InitializeComponent();

            //Prepare
            ParentNavigationPage = navigationPage;
            ParentContentPage = contentPage;

            // Init values
            TabView.SelectedIndex = App.Settings.SelectedSessionInformation;
            // Loads the figures for the remembered tab and, through SetSession, also builds the
            // UI.
            SetSession();

            // Create segments
            var sources = new List<SfSegmentItem>
            {
                new SfSegmentItem
                {
                    // Segment 0 shows the running session count and maps to the Sessions* settings
                    // in SetSession; segment 1 maps to the LastSession* settings.
                    Text = Localization.Label.Today + " (" + App.Settings.SessionsCount + ")",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                },
                 new SfSegmentItem
                {
                    Text = Localization.Label.SessionLast,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                }
            };

            // Fix style
            if (Device.RuntimePlatform.Equals("Android"))
            {
                TabView.CornerRadius = 0;
            }

            // Add
            TabView.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<SfSegmentItem>(sources);
            TabView.VisibleSegmentsCount = 2;
            // The tab selector is made visible only in this constructor, and ShowStatisticsView
            // uses its visibility to tell which constructor built the view.
            GridTabView.IsVisible = true;

            // Set toolbar items
            SetToolbarItems();
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Applies the platform layout, then awaits ShowInformation to fill in the card. Being
        /// async void, its callers cannot await it, so the rest of their code keeps running while
        /// the card animates.
        /// </summary>
        async void BuildUI()
        {
            ParentContentPage.Appearing += (s, e) =>
            {
            };

            // Show native shadow
            Separator.IsVisible = true;

            // Layout
            if (Device.RuntimePlatform.Equals("Android"))
            {
                // Get native bottom bar height
                var bottomBarHeight = DependencyService.Get<Interfaces.IPlatformSpecific>().BottomNavifationBarHeight();

                // Apply padding to root grid
                Padding = new Thickness(0, 0, 0, bottomBarHeight);

                // The button strip uses the modal background resource in dark theme and white
                // otherwise.
                GridButtons.BackgroundColor = App.IsDarkTheme ? (Color)Application.Current.Resources["modalBackgroundColor"] : Color.White;

                // Decrease size
                if (Utils.IsTablet())
                {
                    // On Android tablets the card is narrowed: 200 units of margin on each side in
                    // landscape, 100 in portrait.
                    if (HomePage.Instance.Width > HomePage.Instance.Height)
                    {
                        GridMain.Margin = new Thickness(200, 0, 200, 0);
                    }
                    else
                    {
                        GridMain.Margin = new Thickness(100, 0, 100, 0);
                    }
                }
            }
            else
            {
                // Platforms other than Android show the shadow frame instead of the bottom-bar
                // padding.
                ShadowFrame.IsVisible = true;
            }

            // Show result
            await ShowInformation();
        }

        /// <summary>
        /// Reloads fields from settings: tab index 1 reads the LastSession* values, any other index
        /// reads the Sessions* values. Each comma-joined string is parsed the same way: with a
        /// comma it is split ("a,b" gives two items), without one but not blank it becomes a single
        /// item ("a"), and null or blank (" ") gives an empty list. It ends by rebuilding the UI,
        /// which AnimateCardDrawing relies on to swap the card's content mid-slide.
        /// </summary>
        void SetSession()
        {
            if (TabView.SelectedIndex == 1)
            {
                if (App.Settings.LastSessionIncorrectElements?.Contains(",") == true)
                {
                    incorrectElements = new List<string>(App.Settings.LastSessionIncorrectElements.Split(',').ToList());
                }
                else if (!string.IsNullOrEmpty(App.Settings.LastSessionIncorrectElements?.Trim()))
                {
                    incorrectElements = new List<string> { App.Settings.LastSessionIncorrectElements };
                }
                else
                {
                    incorrectElements = new List<string>();
                }
                if (App.Settings.LastSessionToneElements?.Contains(",") == true)
                {
                    toneElements = new List<string>(App.Settings.LastSessionToneElements.Split(',').ToList());
                }
                else if (!string.IsNullOrEmpty(App.Settings.LastSessionToneElements?.Trim()))
                {
                    toneElements = new List<string> { App.Settings.LastSessionToneElements };
                }
                else
                {
                    toneElements = new List<string>();
                }

                totalWritingRight = App.Settings.LastSessionTotalWritingRight;
                totalWritingWrong = App.Settings.LastSessionTotalWritingWrong;
                totalPinyinRight = App.Settings.LastSessionTotalPinyinRight;
                totalPinyinWrong = App.Settings.LastSessionTotalPinyinWrong;
                timeElapsed = new TimeSpan(App.Settings.LastSessionTimeElapsed);
            }
            else
            {
                if (App.Settings.SessionsIncorrectElements?.Contains(",") == true)
                {
                    incorrectElements = new List<string>(App.Settings.SessionsIncorrectElements.Split(',').ToList());
                }
                else if (!string.IsNullOrEmpty(App.Settings.SessionsIncorrectElements?.Trim()))
                {
                    incorrectElements = new List<string> { App.Settings.SessionsIncorrectElements };
                }
                else
                {
                    incorrectElements = new List<string>();
                }

                if (App.Settings.SessionsToneElements?.Contains(",") == true)
                {
                    toneElements = new List<string>(App.Settings.SessionsToneElements.Split(',').ToList());
                }
                else if (!string.IsNullOrEmpty(App.Settings.SessionsToneElements?.Trim()))
                {
                    toneElements = new List<string> { App.Settings.SessionsToneElements };
                }
                else
                {
                    toneElements = new List<string>();
                }

                totalWritingRight = App.Settings.SessionsTotalWritingRight;
                totalWritingWrong = App.Settings.SessionsTotalWritingWrong;
                totalPinyinRight = App.Settings.SessionsTotalPinyinRight;
                totalPinyinWrong = App.Settings.SessionsTotalPinyinWrong;
                timeElapsed = new TimeSpan(App.Settings.SessionsTimeElapsed);
            }

            BuildUI();
        }

        /// <summary>
        /// Replaces the parent page's toolbar with a single close item that pops the modal. The
        /// item gets a "close" icon everywhere except iOS, which gets null. Afterwards it invokes
        /// the parent page's Action. Any exception during this is swallowed, so a failure leaves
        /// the toolbar as it is.
        /// </summary>
        void SetToolbarItems()
        {
            try
            {
                // Clear
                ParentContentPage.ToolbarItems.Clear();

                // Build toolbar item
                ToolbarItem close = new ToolbarItem
                (
                    Utils.Device.OnPlatform("close", "close", "close"),
                    Utils.Device.OS != Utils.TargetPlatform.iOS ? "close" : null,
                    async () =>
                    {
                        await Navigation.PopModalAsync();
                    }
                )
                { Order = ToolbarItemOrder.Default, Priority = 0 };

                //Add
                ParentContentPage.ToolbarItems.Add(close);

                // Invoke action
                ParentContentPage?.Action?.Invoke();
            }
            catch
            {
                // Ignored
            }
        }

        /// <summary>
        /// Dispatches on the sender's identity: the smiley replays its animation and the statistics
        /// button opens statistics; non-Button senders and other buttons do nothing.
        /// </summary>
        async void Button_Clicked(object sender, EventArgs e)
        {
            var button = sender as Button;

            if (button == null)
            {
                return;
            }
            else if (button == ButtonSmiley)
            {
                AnimateSmiley();
            }
            else if (button == statisticsButton)
            {
                // Show history information
                await ShowStatisticsView();
            }
        }

        /// <summary>
        /// Shows end session information.
        /// </summary>
        async Task ShowInformation()
        {
            // Card animation
            ScrollViewer.Opacity = 0.5;
            // Not awaited, so the fade runs while the labels below are filled in.
            ScrollViewer.FadeTo(1, 250);

            // Fix margins
            if (Device.RuntimePlatform.Equals("iOS") && Utils.IsTablet())
            {
                GridMain.Margin = new Thickness(40, 0, 50, 40);
            }

            // Hide all
            LabelRight.IsVisible = LabelNeutral.IsVisible = LabelWrong.IsVisible = false;

            // Get result smiley
            var rightValue = totalWritingRight;
            var wrongValue = totalWritingWrong;
            // Picks a single smiley from the writing counts. More right than wrong shows the happy
            // face, unless more than 4 attempts were made and the lead is at most 2: 3 right and 2
            // wrong gives neutral, 4 right and 1 wrong stays happy, 2 right and 1 wrong stays
            // happy because only 3 were made. Equal counts, including 0 and 0, give neutral.
            if (rightValue > wrongValue)
            {
                LabelRight.IsVisible = true;
                if (rightValue + wrongValue > 4 && rightValue - wrongValue <= 2)
                {
                    LabelNeutral.IsVisible = true;
                    LabelRight.IsVisible = false;
                }
            }
            else if (rightValue < wrongValue)
            {
                LabelWrong.IsVisible = true;
            }
            else
            {
                LabelNeutral.IsVisible = true;
            }

            // Get good labels
            if (totalWritingRight < totalWritingWrong)
            {
                LabelWarningWriting.IsVisible = true;
                LabelGoodWriting.IsVisible = false;
            }
            else
            {
                LabelWarningWriting.IsVisible = false;
                LabelGoodWriting.IsVisible = true;
            }
            if (totalPinyinRight < totalPinyinWrong)
            {
                LabelWarningPinyin.IsVisible = true;
                LabelGoodPinyin.IsVisible = false;
            }
            else
            {
                LabelWarningPinyin.IsVisible = false;
                LabelGoodPinyin.IsVisible = true;
            }

            // Set background color
            if (LabelRight.IsVisible)
            {
                GridBackground.Background = (Brush)Application.Current.Resources["levelHighBrush"];
            }
            else if (LabelNeutral.IsVisible)
            {
                GridBackground.Background = (Brush)Application.Current.Resources["levelMediumBrush"];
            }
            else if (LabelWrong.IsVisible)
            {
                GridBackground.Background = (Brush)Application.Current.Resources["levelLowBrush"];
            }

            // Set text
            statisticsButton.Text = Localization.Label.Statistics;

            tbCountTitle.Text = Localization.Language[App.Language].Studied;
            // The studied count is the writing total only; the tone counts are not added.
            tbCountValue.Text = (rightValue + wrongValue).ToString();
            tbTimeTitle.Text = Localization.Language[App.Language].LastPracticeLength;
            // Uses the hour, minute and second components, so 1 h 5 min 9 s shows as "01:05:09";
            // whole days are not part of the text.
            tbTimeValue.Text = string.Format("{0:00}:{1:00}:{2:00}", timeElapsed.Hours, timeElapsed.Minutes, timeElapsed.Seconds);

            tbWritingTitle.Text = Localization.Language[App.Language].Write;
            tbRightDrawnTitle.Text = Localization.Language[App.Language].Correct;
            tbRightDrawnValue.Text = totalWritingRight.ToString();
            tbWrongDrawnTitle.Text = Localization.Language[App.Language].Incorrect;
            tbWrongDrawnValue.Text = totalWritingWrong.ToString();

            tbPinyinTitle.Text = Localization.Language[App.Language].Tones;
            tbRightPinyinTitle.Text = Localization.Language[App.Language].Correct;
            tbRightPinyinValue.Text = totalPinyinRight.ToString();
            tbWrongPinyinTitle.Text = Localization.Language[App.Language].Incorrect;
            tbWrongPinyinValue.Text = totalPinyinWrong.ToString();
            // When tones are not being learned, the whole tone group is hidden instead of showing
            // its counts.
            if (App.Settings.LearnTone == false)
            {
                GroupViewPinyin.IsVisible = false;
            }

            // Show elements incorrect
            tbReviewTitle.Text = Localization.Language[App.Language].ElementsToReview;
            // fullList is a copy, so the tone elements are not appended into incorrectElements,
            // which is the writing view's own list.
            var fullList = new List<string>(incorrectElements);
            fullList.AddRange(toneElements);
            if (fullList?.Count > 0)
            {
                GridItemsToReview.IsVisible = true;

                // Items are gathered joined by ", " so the duplicate check below can split the
                // text back into items.
                var displayed = "";

                foreach (var current in fullList)
                {
                    // An item is shown once only: the items of the running text are searched for
                    // it, so duplicates across the incorrect and tone lists collapse. For example,
                    // "a", "b", "a" gives "a, b".
                    if (!displayed.Split(new[] { ", " }, StringSplitOptions.None).Contains(current))
                    {
                        displayed += (string.IsNullOrEmpty(displayed) ? "" : ", ") + current;
                    }
                }

                // The ", " separators are turned into single spaces for display, so "a, b" is
                // shown as "a b".
                tbReviewItem.Text = displayed.Replace(", ", " ");
            }
            else
            {
                GridItemsToReview.IsVisible = false;
            }

            // Animate
            await Task.Delay(300);
            AnimateSmiley();

            // Set tap on detail detail
            if (Device.RuntimePlatform.Equals("iOS"))
            {
                // On iOS only, selecting text in the review label looks that text up and opens its
                // details; an empty selection is ignored.
                tbReviewItem.SearchSelectedText = async (s) =>
                {
                    // Check
                    if (!string.IsNullOrEmpty(s))
                    {
                        // Show word information
                        await ShowWordDetails(s);
                    }
                };
                // Asks the label to reload after the handler is attached.
                tbReviewItem.Reload?.Invoke();
            }
        }

        /// <summary>
        /// Looks the word up among drawing studies and opens the first match in a form-sheet modal;
        /// if the lookup returns null or nothing, no page is shown. The push is animated only on
        /// iOS, and the page is marked modal only on tablets.
        /// </summary>
        public async Task ShowWordDetails(string word)
        {
            var list = App.ADO.GetDrawingStudiesFromId(word, false);
            if (list?.Count > 0)
            {
                var study = list[0];

                // Show results
                var view = new WordDetailsView(ParentNavigationPage, study, true, true, false, true) { ContentPageType = ContentPageTypes.Definition, Title = "", SeparatorVisibility = SeparatorVisibility.None };
                await Navigation.PushModalAsync(new CustomNavigationPage(view, false, true)
                {
                    RemoveSeparator = true,
                    IsSmall = false,
                    IsFormSheet = true,
                    IsModal = Utils.IsTablet()
                }, Device.RuntimePlatform.Equals("iOS"));
            }
        }

        /// <summary>
        /// Animates the result smiley.
        /// </summary>
        void AnimateSmiley()
        {
            // The fade-in and the scale chain run side by side and neither is awaited.
            GridSmiley.FadeTo(1, 200, Easing.Linear);
            // Chains three scale steps of 220 ms each: shrink to 0.2, grow to 1.4, then settle at
            // 1, so the smiley pops before resting at normal size.
            GridSmiley.ScaleTo(.2, 220, Easing.BounceOut).ContinueWith((arg) => GridSmiley.ScaleTo(1.4, 220, Easing.BounceOut).ContinueWith((a) => Utils.Forget(GridSmiley.ScaleTo(1, 220, Easing.BounceOut))));
        }

        /// <summary>
        /// On Android, when the view was built from a finished session (tab selector hidden), the
        /// modal is popped first, and only then does the home page's drawing view show its
        /// statistics, if it exists.
        /// </summary>
        async Task ShowStatisticsView()
        {
            // Close modal
            if (Device.RuntimePlatform.Equals("Android") && !GridTabView.IsVisible)
            {
                await Navigation.PopModalAsync();
            }

            if (HomePage.DrawView != null)
            {
                await HomePage.DrawView.ShowStatistics();
            }
        }

        /// <summary>
        /// The tab index is stored before the animation so the short constructor reopens on the
        /// same tab; the settings are saved after the card has slid back in.
        /// </summary>
        async void TabView_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            App.Settings.SelectedSessionInformation = TabView.SelectedIndex;

            // Animate
            await AnimateCardDrawing(TabView.SelectedIndex == 0);

            // Save data
            await App.Settings.Save();
        }

        /// <summary>
        /// Slides the card 50 units out while fading it, then calls SetSession to swap in the other
        /// tab's data, moves the card to the opposite side and slides it back to zero while fading
        /// it in. With reverse set (tab 0) it leaves to +50 and returns from -50; otherwise it
        /// leaves to -50 and returns from +50.
        /// </summary>
        public async Task AnimateCardDrawing(bool reverse)
        {
            var card = GridMain;
            var max = 50;

            card.FadeTo(0, 250);
            await card.TranslateTo(reverse ? max : -max, card.TranslationY, 250);
            SetSession();
            // Jumping to the opposite side before sliding back makes the new content appear to
            // enter from the side away from the one the old content left by.
            card.TranslationX = reverse ? -max : max;

            card.FadeTo(1, 250);
            await card.TranslateTo(0, card.TranslationY, 250);
        }
        # endregion
    }
}
