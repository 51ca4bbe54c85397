/*
 * Builds and shows a details page for one word or character, with a details pane, an
 * examples/lists pane and a stroke-writing pane. The constructor copies the selection and display
 * flags into fields before BuildUI runs, because BuildUI reads them. BuildUI adjusts layout per
 * platform and device, builds the segmented tabs and hooks the scroll handlers. Only after that
 * are the tab handlers and the row template selector attached. Each time the page appears,
 * OnAppearing fades it in when needed and awaits Load.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Chinese.Interfaces;
using Chinese.Parts.CharacterDrawing.Writer;
using Chinese.Parts.Classes;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Syncfusion.ListView.XForms.Control.Helpers;
using Syncfusion.SfRangeSlider.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Label = Xamarin.Forms.Label;

namespace Chinese.Parts.CharacterDrawing.Views {
	public partial class WordDetailsView : MainContentPage {
		CustomLabel entryRadicals;
		CustomLabel entryComponents;

		ObservableCollection<DictionaryEntry> viewDetails;
		ObservableCollection<DictionaryEntry> viewExamples;
		ObservableCollection<DictionaryEntry>
			viewListEntries;

		List<DictionaryEntry> entries;
		List<DictionaryEntry> characters;
		List<CharacterStrokeView> strokeViews;
		CharacterStrokes strokes;
		ConcurrentDictionary<string, string> radicalStudies;
		ConcurrentDictionary<string, string> componentsStudies;
		DictionaryEntry mainEntry;

		DictionaryEntry charactersInList;
		DictionaryEntry radicalsInList;
		DictionaryEntry componentsInList;
		DictionaryEntry componentVisibilitySeparator;

		/// <summary>
		/// Is true only when the page was created with showCloseButton and sits at the root of its
		/// navigation stack, so a pushed copy of this page never shows the button.
		/// </summary>
		public bool HasCloseButton =>
			showClose && Navigation.NavigationStack.Count <= 1; //show close button only for first page

		/// <summary>
		/// Is invoked by the Disappearing handler in BuildUI, and only when the navigation stack
		/// holds one page or none at that moment.
		/// </summary>
		public Action BeforeClose { get; set; }

		/// <summary>
		/// Vertical options of the loading area, filled once the details load.
		/// </summary>
		public LayoutOptions LoadingVerticalOptions { get; set; }

		DrawingStudy drawingStudy;
		string word;
		string pinyin;
		string currentUuid;
		readonly bool showClose;
		readonly bool showPractice;
		readonly bool fromDictionary;
		readonly bool isModal;
		string sentence;
		string sentenceComplete;
		bool hasGrammar;
		bool loadedOnce;
		bool loadedListEntries;
		bool loadedExamples;
		bool swiping;
		List<Character> characterStrokes;
		List<SfSegmentItem> segments;
		SfRangeSlider speedRangeSlider;
		bool writingDone;
		int strokeIndex;
		int characterIndex;
		bool inBackground;
		int exampleCount;
		bool strokePinyinPlayed;
		bool showOutline = true;
		double oldWidth;
		float topMargin = 124f;
		float scaleX = 0.7f;
		float scaleY = 0.7f;

		/// <summary>
		/// Is picked once from the theme when the page is created; a later theme switch does not
		/// change it for this instance.
		/// </summary>
		readonly SKColor currentColor =
			App.IsDarkTheme ? SKColors.White : SKColors.Black;
		/// <summary>
		/// Is read from the application resources by key, and the cast fails if that resource is
		/// not a Color.
		/// </summary>
		readonly SKColor greenColor = ((Color)Xamarin.Forms.Application.Current.Resources["greenTextColor"])
			.ToSKColor();

		readonly SKColor
			shadowColor = ((Color)Xamarin.Forms.Application.Current.Resources["whiteColor"]).ToSKColor();

		bool loadingOk = true;

		/// <summary>
		/// These paint objects are created once per page and reused for every draw, so any property
		/// changed during a draw stays in effect for the next one.
		/// </summary>
		readonly SKPaint characterPaint = new SKPaint {
			Style = SKPaintStyle.Fill,
			StrokeWidth = 1,
			IsAntialias = true
		};

		readonly SKPaint currentStrokePaint = new SKPaint {
			Style = SKPaintStyle.StrokeAndFill,
			StrokeWidth = 1,
			IsAntialias = true
		};

		readonly SKPaint numberPaint = new SKPaint {
			Typeface = SKTypeface.FromFamilyName("Arial", SKFontStyleWeight.Bold, SKFontStyleWidth.Normal,
				SKFontStyleSlant.Upright),
			IsAntialias = true,
			Style = SKPaintStyle.StrokeAndFill,
			IsStroke = false
		};

		/// <summary>
		/// Because of the StrokeAndFill style with a stroke width of 5, glyphs drawn with this
		/// paint come out thicker than the same text drawn fill-only, giving a halo around the
		/// text.
		/// </summary>
		readonly SKPaint shadowPaint = new SKPaint {
			TextSize = 100,
			Typeface = SKTypeface.FromFamilyName("Arial", SKFontStyleWeight.Bold, SKFontStyleWidth.Normal,
				SKFontStyleSlant.Upright),
			IsAntialias = true,
			Style = SKPaintStyle.StrokeAndFill,
			IsStroke = false,
			StrokeWidth = 5
		};

		/// <summary>
		/// A normal blur with sigma 1.5, kept as a field so it is not rebuilt on every draw.
		/// </summary>
		readonly SKMaskFilter filter = SKMaskFilter.CreateBlur(SKBlurStyle.Normal, 1.5F);
		/// <summary>
		/// Is disposed by the Disappearing handler in BuildUI.
		/// </summary>
		Timer timerWriting;

		public WordDetailsView(CustomNavigationPage np, DrawingStudy selection, bool showCloseButton = true,
			bool showPracticeButton = true, bool dictionary = false, bool modal = false) : base(false,
			AppTab.None) {
			// Runs first because the template selector and BuildUI read named elements and page
			// Resources that it creates.
			InitializeComponent();
			ParentNavigationPage = np;
			// The selection's word and pinyin are copied out here because BuildUI reads word, for
			// example to hide the stroke grid.
			drawingStudy = selection;
			word = selection.WORD;
			pinyin = selection.Pinyin;
			showClose = showCloseButton;
			showPractice = showPracticeButton;
			fromDictionary = dictionary;
			isModal = modal;
			BuildUI();
			// Subscribed once BuildUI has selected the first tabs.
			TabViewExamples.SelectionChanged += TabView_SelectionChanged;
			TabView.SelectionChanged += TabView_SelectionChanged;
			// Is attached last, after BuildUI, so the details rows use the selector built from
			// this page's resources.
			BindableLayout.SetItemTemplateSelector(listViewDetails, CreateDetailsTemplateSelector());
		}

		/// <summary>
		/// The templates of the details' rows: those built in code, and the definition and variant
		/// templates of the page's resources.
		/// </summary>
		WordDetailsListViewTemplateSelector CreateDetailsTemplateSelector() {
			// One factory is shared by the study, word, character and component rows, and every
			// row it inflates gets a new WordTemplate rooted at this page.
			var wordTemplate = new DataTemplate(() => new WordTemplate {root = this}.LoadDataTemplate());
			// Characters and components rows share one template built from
			// LoadRadicalComponentsTemplate.
			var charactersTemplate = new DataTemplate(LoadRadicalComponentsTemplate);
			return new WordDetailsListViewTemplateSelector {
				DefinitionTemplate = (DataTemplate)Resources["DefinitionTemplate"],
				VariantTemplate = (DataTemplate)Resources["VariantTemplate"],
				StudyTemplate = wordTemplate,
				WordTemplate = wordTemplate,
				CharacterTemplate = wordTemplate,
				ComponentTemplate = wordTemplate,
				CharactersTemplate = charactersTemplate,
				ComponentsTemplate = charactersTemplate,
				CharactersSeparatorTemplate = CharacterHeaderTemplate,
				ListSeparatorTemplate = CharacterHeaderTemplate,
				ComponentVisibilityTemplate = ComponentVisibilityHeaderTemplate,
				MoreListSeparatorTemplate = new DataTemplate(() => new ShowMoreTemplateLoader {root = this}.LoadDataTemplate()),
				GrammarTemplate = CreateGrammarItemTemplate(),
				SourceTemplate = new DataTemplate(LoadDictionarySourcesTemplate)
			};
		}

		/// <summary>
		/// Starts on the details pane, with the examples and writing panes hidden. It then applies
		/// per-platform layout and wires the events.
		/// </summary>
		void BuildUI() {
			ScrollViewDetails.IsVisible = true;
			GridExamples.IsVisible = false;
			GridWriting.IsVisible = false;

			// Runs on every appearance, not once. On iOS, a closable or modal page takes the
			// navigation background for its header and the modal background for its content grids
			// and lists, and its list group headers switch to the modal template.
			Appearing += (s, e) => {
				if (Device.RuntimePlatform == "iOS") {
					if (showClose || isModal) {
						BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["navigationBackgroundColor"];
						GridWord.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["navigationBackgroundColor"];
						GridMain.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["modalBackgroundColor"];
						GridExamples.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["modalBackgroundColor"];
						GridWriting.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["modalBackgroundColor"];
						listViewDetails.BackgroundColor =
							(Color)Xamarin.Forms.Application.Current.Resources["modalBackgroundColor"];
						listViewExamples.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["modalBackgroundColor"];
						listViewExamples.GroupHeaderTemplate = (DataTemplate)Resources["GroupHeaderTemplateModal"];
						listViewListEntries.BackgroundColor =
							(Color)Xamarin.Forms.Application.Current.Resources["modalBackgroundColor"];
						listViewListEntries.GroupHeaderTemplate = (DataTemplate)Resources["GroupHeaderTemplateModal"];
						ShadowFrameBottom.IsVisible = Device.RuntimePlatform =="iOS";
						// Phones only: tablets keep the default stroke margin and safe-area
						// visibility here.
						if (!Utils.IsTablet()) GridStrokes.Margin = new Thickness(0, 15, 0, 5);
						if (!Utils.IsTablet())
							GridSafeArea.IsVisible = true;
						if (Device.RuntimePlatform == "Android") {
							LabelWord.HeightRequest = DummySearchBar.Height;
							LabelWord.Text = word;
						}
					}
					else {
						ShadowFrameBottom.IsVisible = Device.RuntimePlatform == "iOS";
					}
				}
				else {
					ShadowFrameBottom.IsVisible = Device.RuntimePlatform == "iOS";
				}
			};
			ButtonGrid.Text = Utils.Grid;
			showOutline = App.Settings.ShowOutline;
			// A word longer than one character has no single stroke order, so the stroke grid is
			// hidden. Length counts UTF-16 units: a two-character word has length 2, and so does
			// one character outside the Basic Multilingual Plane.
			if (word.Length > 1) GridStrokes.IsVisible = false;

			if (Device.RuntimePlatform == "iOS") {
				Title = word;
			}
			else {
				GridStrokes.Margin = new Thickness(0, 20, 0, 5);
				if (Utils.IsTablet()) Title = Localization.Label.Details;
				LabelWord.Text = word;
				// Takes the search bar height from the first home view found, in the order draw,
				// dictionary, reference, parameters. If a view is found, its height is used even
				// when it is 0. A result of 0 leaves LabelWord's height request as it was.
				var searchBarHeight = HomePage.DrawView?.doneSearchBar?.Height ??
				                      HomePage.DictionaryView?.doneSearchBar?.Height ?? HomePage.ReferenceView
					                      ?.searchBar?.Height ?? HomePage.ParametersView?.searchBar?.Height ?? 0;
				if (searchBarHeight != 0) LabelWord.HeightRequest = searchBarHeight;
			}

			// Sets up the examples list before its inner scroll view is fetched and its item
			// generator replaced below.
			SetExamplesListView();
			// All three scrollable areas report their vertical offset to the same HandleScroll, so
			// whichever pane is visible drives the shared scroll behaviour.
			Syncfusion.ListView.XForms.Control.Helpers.SfListViewHelper
				.GetScrollView(listViewExamples)
				.Scrolled += (s, e) => { HandleScroll(e.ScrollY); };
			listViewExamples.ItemGenerator =
				new ItemGeneratorExt(listViewExamples) {Items = false};
			Syncfusion.ListView.XForms.Control.Helpers.SfListViewHelper
				.GetScrollView(listViewListEntries)
				.Scrolled += (s, e) => { HandleScroll(e.ScrollY); };
			listViewListEntries.ItemGenerator =
				new ItemGeneratorExt(listViewListEntries) {Items = false};
			ScrollViewDetails.Scrolled += (s, e) => {
				// The largest reachable offset is the content height minus the viewport height.
				// For example, 1500 minus 600 gives 900. An offset of 0, or of 900 or more, means
				// the view is at an edge, so IsScrolling is reset there.
				var difference = ScrollViewDetails.ContentSize.Height - ScrollViewDetails.Height;
				if (e.ScrollY == 0 || difference <= e.ScrollY) {
					ScrollViewDetails.IsScrolling = false;
				}

				HandleScroll(e.ScrollY);
			};

			MainSeparator.IsVisible = Device.RuntimePlatform != "iOS";
			ButtonWrite.Text = Localization.Language[App.Language].Writing;
			if (Utils.IsTablet()) {
				// The top padding on tablets is 40 when the page is closable, modal or on Android,
				// and 0 otherwise; the sides always get 40.
				var topPadding = showClose || isModal || Device.RuntimePlatform == "Android" ? 40 : 0;
				GridDetails.Padding = new Thickness(40, topPadding, 40, 0);
				GridExamples.Padding = new Thickness(40, topPadding, 40, 0);
				GridWriting.Padding = new Thickness(40, topPadding, 40, 0);
				BottomSeparator.IsVisible = false;
			}
			else {
				// Phones with a notch keep the bottom separator. Without a notch, both the
				// separator and the safe-area filler are hidden.
				if (DependencyService.Get<IPlatformSpecific>().HasNotch()) {
					BottomSeparator.IsVisible = true;
				}
				else {
					BottomSeparator.IsVisible = false;
					GridSafeArea.IsVisible = false;
				}

				if (Device.RuntimePlatform == "iOS") {
					GridDetails.Padding = new Thickness(8, 0, 8, 0);
					GridExamples.Padding = new Thickness(8, 0, 8, 0);
					GridWriting.Padding = new Thickness(8, 0, 8, 0);
				}
				else {
					GridDetails.Padding = new Thickness(0, 0, 0, 0);
					GridExamples.Padding = new Thickness(0, 0, 0, 0);
					GridWriting.Padding = new Thickness(0, 0, 0, 0);
				}
			}

			// Only Android gets an icon-based segmented control for the three detail panes. The
			// icons are code points in the solid Font Awesome family.
			if (Device.RuntimePlatform == "Android") {
				string FontFamilySolid = "FontAwesome5ProSolid.otf#FontAwesome5Pro-Solid";
				var segmentFont = (double)Xamarin.Forms.Application.Current.Resources["segmentFont"];
				var color = App.IsDarkTheme
					? (Color)Xamarin.Forms.Application.Current.Resources["defaultTextColor"]
					: Color.FromHex("#666666");
				segments = new List<SfSegmentItem> {
					new SfSegmentItem {
						IconFont = "\uF05A",
						FontIconFontColor = color,
						FontColor = color,
						FontAttributes = FontAttributes.Bold,
						FontIconFontFamily = FontFamilySolid,
						FontIconFontSize = segmentFont
					},
					new SfSegmentItem {
						IconFont = "\uF0CA",
						FontIconFontColor = color,
						FontColor = color,
						FontAttributes = FontAttributes.Bold,
						FontIconFontFamily = FontFamilySolid,
						FontIconFontSize = segmentFont
					},
					new SfSegmentItem {
						IconFont = "\uF1FC",
						FontIconFontColor = color,
						FontColor = color,
						FontAttributes = FontAttributes.Bold,
						FontIconFontFamily = FontFamilySolid,
						FontIconFontSize = segmentFont
					}
				};
				TabViewDetails.DisplayMode = SegmentDisplayMode.Text;
				TabViewDetails.FontIconFontFamily = FontFamilySolid;
				TabViewDetails.CornerRadius = 0;
				TabViewDetails.ItemsSource = new ObservableCollection<SfSegmentItem>(segments);
				TabViewDetails.VisibleSegmentsCount = 3;
				TabViewDetails.SelectedIndex = 0;
				// Stores the chosen index as SelectedSegment before switching to that pane.
				TabViewDetails.SelectionChanged += async (s, e) => {
					SelectedSegment = TabViewDetails.SelectedIndex;
					SetSelectedSegment(TabViewDetails.SelectedIndex, true);
				};
			}

			// Index 0 is the user's lists and index 1 is the examples; the lists segment starts
			// selected.
			var exampleSegments = new List<SfSegmentItem> {
				new SfSegmentItem {
					Text = Localization.Language[App.Language].MyLists,
					FontAttributes = FontAttributes.Bold,
					FontSize = (double)Xamarin.Forms.Application.Current.Resources["segmentFont"]
				},
				new SfSegmentItem {
					Text = Localization.Language[App.Language].Examples,
					FontAttributes = FontAttributes.Bold,
					FontSize = (double)Xamarin.Forms.Application.Current.Resources["segmentFont"]
				}
			};
			TabViewExamples.ItemsSource = new ObservableCollection<SfSegmentItem>(exampleSegments);
			TabViewExamples.VisibleSegmentsCount = 2;
			TabViewExamples.SelectedIndex = 0;
			// Android-only styling: visible scroll bars, square tab corners and smaller
			// speed-slider icons.
			if (Device.RuntimePlatform == "Android") {
				listViewExamples.IsScrollBarVisible=true;
				listViewListEntries.IsScrollBarVisible=true;
				TabViewExamples.CornerRadius = 0;
				TabView.CornerRadius = 0;
				MainSeparator.IsLight = false;
				ScrollViewDetails.VerticalScrollBarVisibility = ScrollBarVisibility.Always;
				GridWord.BackgroundColor = App.IsDarkTheme
					? (Color)Xamarin.Forms.Application.Current.Resources["modalBackgroundColor"]
					: Color.White;
				ButtonGrid.FontAttributes = FontAttributes.None;
				ButtonGrid.Margin = new Thickness(-14, 3, 10, 0);
				ButtonShow.Margin = new Thickness(10, 3, -12, 0);
				imgTurtle.WidthRequest = 18;
				imgTurtle.HeightRequest = 18;
				imgRabbit.WidthRequest = 18;
				imgRabbit.HeightRequest = 18;
				if (Utils.IsTablet()) {
					TabViewExamples.BorderColor = (Color)Xamarin.Forms.Application.Current.Resources["separatorColor"];
					TabViewExamples.BorderThickness = 1;
					TabView.BorderColor = (Color)Xamarin.Forms.Application.Current.Resources["separatorColor"];
					TabView.BorderThickness = 1;
					// Android tablets in landscape, where width exceeds height, get 200 side
					// padding, replacing the 40 set earlier.
					if (HomePage.Instance.Width > HomePage.Instance.Height) {
						GridDetails.Padding = new Thickness(200, 40, 200, 0);
						GridExamples.Padding = new Thickness(200, 40, 200, 0);
						GridWriting.Padding = new Thickness(200, 40, 200, 0);
					}
				}

				// Unless opened from the dictionary, the page is padded at the bottom by the
				// system navigation bar height so content is not hidden behind it.
				if (!fromDictionary) {
					var nbHeight = DependencyService.Get<IPlatformSpecific>().BottomNavifationBarHeight();
					Padding = new Thickness(0, 0, 0, nbHeight);
				}
			}

			// Subscribed once here, since BuildUI runs only from the constructor.
			SelectedSegmentChanged += ParentContentPageOnSelectedSegmentChanged;
			SetToolbarItems();
			Disappearing += (s, e) => {
				// Disposal is started without awaiting it, so the page can finish disappearing
				// before the timer has stopped.
				timerWriting?.DisposeAsync();
				// The stack count is checked at disappearance, so BeforeClose runs only when the
				// page leaves as the root of its stack.
				if (Navigation.NavigationStack.Count <= 1) BeforeClose?.Invoke();
			};
			
		}

		/// <summary>
		/// On Android, a closable root page starts transparent and fades to full opacity over 250
		/// ms. The fade is not awaited, so Load starts while it runs. Because the method is async
		/// void, Load runs on every appearance, and any exception it throws is not returned to the
		/// caller.
		/// </summary>
		protected override async void OnAppearing() {
			if (Device.RuntimePlatform == "Android" && showClose && Navigation.NavigationStack.Count <= 1) {
				Opacity = 0;
				this.FadeTo(1, 250).Forget();
			}
			base.OnAppearing();
			await Load();
		}
	}
}
