/*
 * Runs a character-writing practice session. The constructor filters and de-duplicates the study
 * list, builds the UI, and hooks the host page's Appearing event to Start. Start reloads the word
 * list and resets the session totals on the first appearance, or when forced, then moves to the
 * first word and character and restarts timing. BuildUI adapts the layout to platform and device
 * and hooks Disappearing to stop the shared Stopwatch and end the session. ShowInformation pauses
 * timing and pushes a summary modal; its callbacks either continue to the next character or save
 * time and history before a forced restart.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SkiaSharp;
using SkiaSharp.Extended;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Chinese.Parts.CharacterDrawing
{
	public partial class DrawCharacterView : CustomContentView
    {
		/// <summary>
		/// When set, the view runs as practice launched from a word's details. All passed words are
		/// used regardless of INCLUDED, the outline is shown, the known/unknown buttons are hidden,
		/// and the analytics event and title differ.
		/// </summary>
		private readonly Views.WordDetailsView wordDetailsView;
		private Timer timer, timerShowStroke;
		/// <summary>
		/// Static, so it is shared across instances. The constructor clears it, the summary's
		/// restart callback replaces it with a fresh one, and the Disappearing handler stops it
		/// through a null check.
		/// </summary>
		public static Stopwatch Stopwatch { get; private set; }
		private readonly StudyElement studyElements;
		private List<Classes.DictionaryEntry> entries;
		private readonly List<SKPath> completedPaths = new List<SKPath>();
		private List<SKPath> correctPaths = new List<SKPath>();
		private readonly Dictionary<long, DateTime> touchDictionary = new Dictionary<long, DateTime>();
		private readonly Dictionary<long, SKPath> inProgressPaths = new Dictionary<long, SKPath>();
		/// <summary>
		/// On iOS the value is twice the other platforms' value (5 against 2.5), and the step below
		/// is half (0.05 against 0.1).
		/// </summary>
		private readonly double animationDuration = Device.RuntimePlatform == "iOS" ? 5 : 2.5;
		private readonly float animationStep = Device.RuntimePlatform == "iOS" ? 0.05f : 0.1f;
		private float topMargin = 124, scaleX = 0.7f, scaleY = 0.7f;
		private List<Classes.DrawingStudy> originalWords;
		private List<Classes.DrawingStudy> availableWords;
		private List<Classes.DrawingStudy> words;
		private Dictionary<SKPathInterpolation, SKPath> interpolations;
		private List<string> incorrectElements = new List<string>();
		private List<string> toneElements = new List<string>();
		private Dictionary<string, int> wrongElements = new Dictionary<string, int>();
		private Classes.CharacterStrokes strokes;
		private Writer.Character character;
		private SKPath characterPath = null;
		private bool showCharacter, showStroke, showOutline;
		private readonly bool showDefinition;
		private bool wordError, pronunciationError, sizeSet, loadedOnce;
		private bool toolBarItemsLoaded = false, timerOn = false;
		private SKColor currentColor = SKColors.Black;
		private readonly SKColor textColor = ((Color)Application.Current.Resources["defaultTextColor"]).ToSKColor();
		private readonly SKColor greenColor = ((Color)Application.Current.Resources["greenTextColor"]).ToSKColor();
		private readonly SKColor toneColor = ((Color)Application.Current.Resources["pinyinColor"]).ToSKColor();
		private readonly SKColor redColor = ((Color)Application.Current.Resources["redTextColor"]).ToSKColor();
		private readonly SKColor shadowColor = ((Color)Application.Current.Resources["whiteColor"]).ToSKColor();
		private readonly SKColor canvasColor = ((Color)Application.Current.Resources["canvasColor"]).ToSKColor();
		/// <summary>
		/// In dark theme the outline takes the group background resource, converted through a hex
		/// string; otherwise it is light gray.
		/// </summary>
		private readonly SKColor outlineColor = App.IsDarkTheme ? SKColor.Parse(Utils.GetHexString((Color)Application.Current.Resources["groupBackgroundColor"], false)) : SKColors.LightGray;
		private readonly SKPaint shadowPaint = new SKPaint
		{
			TextSize = 100f,
			Typeface = SKTypeface.FromFamilyName("Arial", SKFontStyleWeight.Bold, SKFontStyleWidth.Normal, SKFontStyleSlant.Upright),
			IsAntialias = true,
			Style = SKPaintStyle.StrokeAndFill,
			IsStroke = false,
			StrokeWidth = 5f,
		};
		private readonly SKPaint numberPaint = new SKPaint
		{
			Typeface = SKTypeface.FromFamilyName("Arial", SKFontStyleWeight.Bold, SKFontStyleWidth.Normal, SKFontStyleSlant.Upright),
			IsAntialias = true,
			Style = SKPaintStyle.StrokeAndFill,
			IsStroke = false,
		};
		/// <summary>
		/// Stroke width comes from the settings when the field is initialised, so a later change to
		/// WritingWidth does not reach an existing view.
		/// </summary>
		private readonly SKPaint fingerPaint = new SKPaint
		{
			Style = SKPaintStyle.Stroke,
			Color = SKColors.DarkGray,
			StrokeWidth = (float)App.Settings.WritingWidth,
			StrokeCap = SKStrokeCap.Round,
			StrokeJoin = SKStrokeJoin.Round,
			IsAntialias = true
		};
		private readonly SKPaint fingerWritingPaint = new SKPaint
		{
			Style = SKPaintStyle.Stroke,
			Color = SKColors.DarkGray,
			StrokeWidth = (float)App.Settings.WritingWidth,
			StrokeCap = SKStrokeCap.Round,
			StrokeJoin = SKStrokeJoin.Round,
			IsAntialias = true
		};
		private readonly SKPaint showStrokePaint = new SKPaint
		{
			Style = SKPaintStyle.StrokeAndFill,
			Color = SKColors.DarkRed,
			StrokeWidth = 1f,
			IsAntialias = true
		};
		private readonly SKPaint currentStrokePaint = new SKPaint
		{
			Style = SKPaintStyle.StrokeAndFill,
			StrokeWidth = 1f,
			IsAntialias = true
		};
		private readonly SKPaint interpolationPaint = new SKPaint
		{
			Style = SKPaintStyle.StrokeAndFill,
			StrokeWidth = 1f,
			IsAntialias = true
		};
        private readonly SKPaint outlinePaint = new SKPaint
        {
            Style = SKPaintStyle.StrokeAndFill,
            StrokeWidth = 1f,
            IsAntialias = true
        };
        private readonly SKPaint characterPaint = new SKPaint
        {
            Style = SKPaintStyle.Fill,
            StrokeWidth = 1f,
            IsAntialias = true
        };
		/// <summary>
		/// The wide round stroke is softened by the blur filter below, which BuildUI attaches.
		/// </summary>
		private readonly SKPaint tonePaint = new SKPaint
		{
			Style = SKPaintStyle.StrokeAndFill,
			StrokeWidth = 30f,
			StrokeCap = SKStrokeCap.Round,
			StrokeJoin = SKStrokeJoin.Round,
			IsAntialias = true
		};
        private readonly SKPaint handPaint = new SKPaint
        {
            Typeface = SKTypeface.FromFamilyName("Arial"),
            TextSize = 48,
            IsAntialias = true
        };
		/// <summary>
		/// Normal-style blur with sigma 1.5, assigned to tonePaint in BuildUI.
		/// </summary>
		private readonly SKMaskFilter filter = SKMaskFilter.CreateBlur(SKBlurStyle.Normal, 1.5f);
		private Forms9Patch.BubblePopup bubble;
		private int currentWordIndex, currentCharacterIndex, currentErrors, currentStrokeErrors, pathProgress;
		private string currentPinyin;
		private int correctTone;
		private int totalWritingRight, totalWritingWrong, totalPinyinRight, totalPinyinWrong;

        public DrawCharacterView(CustomNavigationPage np, MainContentPage cp, List<Classes.DrawingStudy> list, bool showDefinitionButton = true, Views.WordDetailsView wordView = null, StudyElement elements = StudyElement.All)
		{
            InitializeComponent();
            ParentNavigationPage = np;
            ParentContentPage = cp;
            showDefinition = showDefinitionButton;
            wordDetailsView = wordView;
            studyElements = elements;
            // Outside word-details mode, only INCLUDED entries are kept. Distinct then drops
            // duplicates as DrawingStudy's equality defines them.
            availableWords = wordDetailsView is null ? list.Where(x => x.INCLUDED).ToList() : list.ToList();
            availableWords = availableWords.Distinct().ToList();
            // A separate list, so later edits to availableWords leave this copy unchanged.
            originalWords = wordDetailsView is null ? new List<Classes.DrawingStudy>(availableWords.Where(x => x.INCLUDED).ToList()) : new List<Classes.DrawingStudy>(availableWords);
            if (wordDetailsView is null)
            {
                DependencyService.Get<Interfaces.IPlatformSpecific>().UnregisterNotification();
				App.AddNotifications = true;
            }
			// Cleared so a stopwatch left by an earlier instance is not carried into this session.
			Stopwatch = null;
            BuildUI();
			// Fires on every appearance. Inside Start, only the first run (or a forced one)
			// reloads words; later appearances just restart timing and set timerOn.
			ParentContentPage.Appearing += async (s, e) => await Start();
        }
		private async Task Start(bool force = false)
		{
			// Free users get today's date stored each time Start runs, even when nothing is
			// reloaded.
			if (App.Settings.Subscription == Subscriptions.Free)
			{
				App.Settings.FreeWritingDate = DateTime.Today.ToShortDateString();
				await App.Settings.Save();
			}
			// The non-short-circuit | evaluates both operands. A reset happens when the list was
			// never loaded or when force is true, as from the summary's restart callback.
			if (!loadedOnce | force)
			{
				totalWritingRight = 0;
				totalWritingWrong = 0;
				totalPinyinRight = 0;
				totalPinyinWrong = 0;
				incorrectElements = new List<string>();
				toneElements = new List<string>();
				await LoadWordList();
                // With no words, the word setup is skipped, but the view is still marked loaded
                // and the UI reset.
                if (words?.Count > 0)
				{
					if (await SetNextWord())
					{
						await SetNextCharacter();
					}
					else
					{
						// Returning here skips setting loadedOnce, ResetUI, the stopwatch restart
						// and timerOn, so the next appearance tries the full load again.
						return;
					}
                    if (wordDetailsView is not null)
                    {
						// The event is sent only on the first load, not on forced restarts. The
						// title is set on every load in this mode.
						if (!loadedOnce) { Microsoft.AppCenter.Analytics.Analytics.TrackEvent(Localization.Language[Languages.French].Study + " : " + Localization.Language[Languages.French].Writing + " depuis traductions"); }
						ParentContentPage.Title = Localization.Language[Languages.French].Practice;
                    }
                    else
					{
                        if (!loadedOnce) { Microsoft.AppCenter.Analytics.Analytics.TrackEvent(Localization.Language[Languages.French].Study + " : " + Localization.Language[Languages.French].Writing); }
					}
                }
                loadedOnce = true;
                ResetUI();
			}
			RestartStopwatch();
            timerOn = true;
		}
		private void BuildUI()
		{
			// On Android the host page is put into editing mode for this view.
			if (Device.RuntimePlatform == "Android") { ParentContentPage.IsEditing = true; }
            if (!Utils.IsTablet())
            {
                GridButtons.HeightRequest = 22;
            }
            else
            {
                ButtonKnown.FontSize = 27;
                ButtonUnknown.FontSize = 27;
            }
            // Word-details practice always shows the outline and hides the known/unknown controls
            // and their separator.
            if (wordDetailsView is not null)
			{
				showOutline = true;
				ButtonKnown.IsVisible = false;
				ButtonUnknown.IsVisible = false;
				Separator1.IsVisible = false;
				GridButtons.IsVisible = false;
			}
			// When the page disappears (closed, or covered by the session summary), timing is
			// stopped and the session ends: EndSession saves time, session and history, only if at
			// least one right or wrong answer was counted, so empty sessions leave no record.
			ParentContentPage.Disappearing += (s, e) =>
			{
				Stopwatch?.Stop();
				EndSession();
			};

			if (App.IsDarkTheme) { currentColor = SKColors.White; GridTitle.Margin = new Thickness(0, 5, 0, 0); }
			else { currentColor = SKColors.Black; MainSeparator.IsVisible = false; }

			if (Utils.Device.OS == Utils.TargetPlatform.iOS)
			{
				LabelCharacter.FontFamily = "AR PL Zenkai Uni";
				ButtonPrevious.Text = Utils.LeftArrow;
                ButtonNext.Text = Utils.RightArrow;
                ButtonKnown.Text = Utils.Check;
                ButtonUnknown.Text = Utils.Uncheck;
			}
			else
			{
                // Non-iOS platforms pad the bottom by the navigation bar height reported by the
                // platform service, then retune margins and sizes for the Android layout.
                double BottomSafeArea = DependencyService.Get<Interfaces.IPlatformSpecific>().BottomNavifationBarHeight();
                Padding = new Thickness(0, 0, 0, BottomSafeArea);
				ButtonGrid.FontAttributes = FontAttributes.None;
                ButtonGrid.Margin = new Thickness(-14, 3, 10, 0);
                ButtonShow.Margin = new Thickness(10, 3, -12, 0);

                ImageState.Margin = new Thickness(5, 5, 5, 14);
                LabelTones.Margin = new Thickness(0, 0, 5, -18);
                LabelTones.FontSize = 30;
                LabelTones.ClearValue(HeightRequestProperty);
                LabelToneNeutral.Margin = new Thickness(0, 0, 5, 5);

                GridButtons.Margin = new Thickness(0, -4, 0, 0);
				ButtonKnown.WidthRequest = 40;
				ButtonUnknown.WidthRequest = 40;
                ButtonNext.WidthRequest = 40;
				ButtonPrevious.WidthRequest = 40;
				ButtonNext.WidthRequest = 40;

				// The four navigation and answer buttons switch to this icon font at the segment
				// font size plus 2.
				var font = "FontAwesome5ProSolid.otf#FontAwesome5Pro-Solid";
                double size = (double)Application.Current.Resources["segmentFont"] + 2;
                ButtonPrevious.FontFamily = font;
                ButtonPrevious.FontSize = size;
                ButtonNext.FontFamily = font;
                ButtonNext.FontSize = size;
                ButtonKnown.FontFamily = font;
                ButtonKnown.FontSize = size;
                ButtonUnknown.FontFamily = font;
                ButtonUnknown.FontSize = size;
                ButtonPrevious.Text = "\uf060";
                ButtonNext.Text = "\uf061";
                ButtonKnown.Text = "\uf00c";
                ButtonUnknown.Text = "\uf00d";
            }
            tonePaint.MaskFilter = filter;
            ButtonGrid.Text = Utils.Grid;
            ButtonShow.Text = "字";
			// With tones learned and progression combined, only level 3 stays visible. Uncombined,
			// levels 1 and 2 stay. Without tones, only level 1 stays. When progression display is
			// off, the whole progress grid is hidden.
			if (App.Settings.ShowProgressionInWriting)
            {
                if (App.Settings.LearnTone)
                {
                    if (App.Settings.CombineProgression)
                    {
						ProgressBarLevel1.IsVisible = false;
                        ProgressBarLevel2.IsVisible = false;
                    }
					else
                    {
                        ProgressBarLevel3.IsVisible = false;
                    }
                }
                else
                {
                    ProgressBarLevel2.IsVisible = false;
                    ProgressBarLevel3.IsVisible = false;
                }
            }
            else
            {
                GridProgress.IsVisible = false;
            }
            // A tap first cancels a pending timer: it disposes it, hides the progress bar and
            // re-enables Next. Only when no timer runs does a tap move on, passing the current
            // error count.
            TapGestureRecognizer tapStep = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1,
                CommandParameter = new object[] { },
                Command = new Command((t) =>
                {
                    if (timer is not null)
                    {
                        timer.Dispose();
                        timer = null;
                        ProgressBar.IsVisible = false;
                        ButtonNext.IsEnabled = true;
                    }
                    else
                    {
                        Utils.Forget(NextCharacter(currentErrors));
                    }
                })
            };
            // Adds the default grid style "1" only when the key is absent, so a stored choice is
            // kept.
            if (!Application.Current.Properties.ContainsKey("grid_style"))
            {
                Application.Current.Properties?.Add("grid_style", "1");
            }
		}
		private async Task ShowInformation()
		{
			// Timing pauses so time spent on the summary is not counted toward the session.
			if (Stopwatch is not null && Stopwatch.IsRunning) { Stopwatch.Stop(); }
			App.IsSleeping = false;
			var subContentPage = new MainContentPage(true) { SeparatorVisibility = SeparatorVisibility.None, Title = Localization.Label.LastSession };
			// The summary receives the error lists and the four totals. Its callbacks continue
			// with the next character, restart the session, or close the modal.
			subContentPage.Content = new Views.DrawCharacterInformationView(HomePage.DrawView.ParentNavigationPage, subContentPage,
				incorrectElements, toneElements, totalWritingRight, totalWritingWrong, totalPinyinRight, totalPinyinWrong,
				async () => 
				{
					await SetNextCharacter();
				},
				async () =>
				{
					Stopwatch?.Stop();
					await SaveElapsedTime();
					// As in EndSession, history is written only when at least one answer was
					// counted.
					if (totalPinyinRight > 0 || totalPinyinWrong > 0 || totalWritingRight > 0 || totalWritingWrong > 0) { await SaveHistory(); }
					// A fresh stopwatch replaces the stopped one before the forced Start, which
					// restarts timing for the new session.
					Stopwatch = new Stopwatch();
					await Start(force:true);
				},
				() => Utils.Forget(Navigation.PopModalAsync()));
			await HomePage.DrawView.Navigation.PushModalAsync(new CustomNavigationPage(subContentPage, false) { RemoveSeparator = true, IsFormSheet = true, IsSmall=true, IsModal = true });
			try
			{
				// Only paid subscriptions count summaries toward the cloud-saving reminder.
				if (App.Settings.Subscription != Subscriptions.Free)
				{
					if (App.Settings.ReminderCloudSaving <= 100) { App.Settings.ReminderCloudSaving++; await App.Settings.Save(); }
					// The counter stops rising past 100, so the reminder alert comes up when this
					// session summary brings it to exactly 10, 20, 50 or 100.
					if (App.Settings.ReminderCloudSaving == 10 |
					   App.Settings.ReminderCloudSaving == 20 |
					   App.Settings.ReminderCloudSaving == 50 |
					   App.Settings.ReminderCloudSaving == 100
					   )
					{
						// Choosing the save option opens the cloud data management view as a
						// second modal over the summary.
						if (await HomePage.Instance.DisplayAlert(Localization.Label.Reminder, Localization.Label.ReminderCloudSaving, Localization.Label.ReminderCloudSavingSave, "OK"))
						{
							MainContentPage subContentPage2 = new MainContentPage(false) { Title = Localization.Language[App.Language].Synchronization, SeparatorVisibility = SeparatorVisibility.None };
							var np = new CustomNavigationPage(subContentPage2, true) { RemoveSeparator = true, IsFormSheet = true, IsModal = true, IsSmall = true };
							var view2 = new Parameters.Views.CloudDataManagementView(HomePage.DrawView.ParentNavigationPage, subContentPage2);
							subContentPage2.Content = view2;
							await HomePage.DrawView.Navigation.PushModalAsync(np);
						}
					}
				}
			}
			catch { }
		}
    }
}
