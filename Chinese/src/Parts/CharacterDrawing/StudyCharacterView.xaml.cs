/*
 * Runs a revision session over drawing studies: each word is a card in a carousel with four answer
 * choices, and its translations are shown after a timed delay. The constructor keeps the included,
 * distinct studies, builds the layout and hooks the page's Appearing and Disappearing events. The
 * first appearance builds the card list through LoadWordList; later appearances resume the current
 * card through LoadTranslations. Cards start as light DictionaryEntry objects, and LoadNextStudies
 * fills in dictionary data for the current card and the two after it before UpdateCardView makes
 * the bindings re-read them. The shared isRunning flag stops loading while the page is hidden.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Chinese.Classes;
using static Chinese.Classes.ADO;
using Chinese.Parts.Classes;
using Chinese.Interfaces;
using Microsoft.AppCenter.Analytics;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class StudyCharacterView : CustomContentView
    {
        /// <summary>
        /// originalWords holds the included, de-duplicated studies passed in. availableWords is a
        /// working copy that is reset from it on each list load. words receives the studies that
        /// Utils.LoadWordList selects for this session.
        /// </summary>
        List<DrawingStudy> originalWords, availableWords, words;
        /// <summary>
        /// cards holds one DictionaryEntry per word in words, in the same order, built before any
        /// dictionary lookup.
        /// </summary>
        List<DictionaryEntry> cards;
        /// <summary>
        /// cardsView is the carousel's ItemsSource. AddStudy appends to it, so it can grow beyond
        /// cards.
        /// </summary>
        ObservableCollection<DictionaryEntry> cardsView;
        List<DictionaryEntry> choices;

        private readonly StudyElement studyElements;

        /// <summary>
        /// cardIndex is the position of the card being studied. UpdateProgress and LoadTranslations
        /// compare against it.
        /// </summary>
        int cardIndex, animationDelay = 100;
        /// <summary>
        /// isRunning is true only between the page's Appearing and Disappearing events. loadedOnce
        /// keeps the first-time setup from running again. showAnswer gates the progress-bar
        /// animation and the reveal in LoadTranslations.
        /// </summary>
        bool loadedOnce = false, showAnswer = false, isRunning, animating;
        /// <summary>
        /// These lists hold the four answer controls in the same order, so one choice index selects
        /// the matching label, frame and grid in each list.
        /// </summary>
        List<Label> labelsRightChoice, labelsWrongChoice;
        List<Frame> framesChoice;
        List<Grid> gridsChoice;
        string title = "";
        double choiceFrameOpacity = .5;
        /// <summary>
        /// Both start at -1, outside the 0 to 3 range of the four choice controls.
        /// </summary>
        int selectedChoice = -1, correctChoice = -1;

        /// <summary>
        /// Points to this view only while its page is shown: it is set on Appearing and cleared on
        /// Disappearing.
        /// </summary>
        public static StudyCharacterView Instance { get; private set; }

        public StudyCharacterView(CustomNavigationPage np, MainContentPage cp, List<DrawingStudy> list, StudyElement elements = StudyElement.All)
        {
            InitializeComponent();
            ParentNavigationPage = np;
            ParentContentPage = cp;
            this.studyElements = elements;
            // Excluded studies are dropped first, then duplicates by the type's equality, before
            // the list becomes the base for every reload.
            availableWords = list.Where(x => x.INCLUDED).ToList();
            availableWords = availableWords.Distinct().ToList();
            originalWords = new List<DrawingStudy>(availableWords.Where(x => x.INCLUDED).ToList());

            BuildUI();

            // The first appearance builds the whole session. Later appearances, such as returning
            // from another page, only reload the current card, so progress is kept.
            ParentContentPage.Appearing += async (s, e) =>
            {
                Instance = this;
                // isRunning must be set before loading, because LoadNextStudies and
                // LoadTranslations return early while it is false.
                isRunning = true;

                if (!loadedOnce)
                {
                    Analytics.TrackEvent(Localization.Language[Languages.French].Study + " : " + Localization.Language[Languages.French].Revise);
                    await LoadWordList();
                    // loadedOnce is set after LoadWordList finishes, because LoadWordList itself
                    // checks it to decide whether to play the start message.
                    loadedOnce = true;
                }
                else
                {
                    await LoadTranslations(cardIndex);
                }
            };

            ParentContentPage.Disappearing += (s, e) =>
            {
                Instance = null;
                // Clearing isRunning makes any pending LoadTranslations call stop before it shows
                // translations while the page is hidden.
                isRunning = false;
            };

        }

        private void BuildUI()
        {
            if (Device.RuntimePlatform == "Android")
                ParentContentPage.IsEditing = true;

            // Gathers the four answer controls from the XAML into parallel lists so that code can
            // address them by choice index.
            labelsRightChoice = new List<Label>
            {
                LabelRightChoice1,LabelRightChoice2,LabelRightChoice3,LabelRightChoice4
            };
            labelsWrongChoice = new List<Label>
            {
                LabelWrongChoice1,LabelWrongChoice2,LabelWrongChoice3,LabelWrongChoice4
            };
            framesChoice = new List<Frame>
            {
                FrameChoice1,FrameChoice2,FrameChoice3,FrameChoice4
            };
            gridsChoice = new List<Grid>
            {
                GridChoice1,GridChoice2,GridChoice3,GridChoice4,
            };


            ParentContentPage.Title = Localization.Language[App.Language].Revise;

            // Tablets get five-line choice labels, a larger margin, and a carousel that snaps to
            // one centered card with 100-unit peek areas. Phones keep three lines.
            if (Utils.IsTablet())
            {
                LabelChoice1.Lines = 5;
                LabelChoice2.Lines = 5;
                LabelChoice3.Lines = 5;
                LabelChoice4.Lines = 5;

                // Six-line text is put in each dummy label on tablets, against two lines on
                // phones.
                LabelDummyChoice1.Text = "1\r\n2\r\n3\r\n4\r\n5\r\n6";
                LabelDummyChoice2.Text = "1\r\n2\r\n3\r\n4\r\n5\r\n6";
                LabelDummyChoice3.Text = "1\r\n2\r\n3\r\n4\r\n5\r\n6";
                LabelDummyChoice4.Text = "1\r\n2\r\n3\r\n4\r\n5\r\n6";

                GridChoices.Margin = 50;
                carousel.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal) { ItemSpacing = 20, SnapPointsAlignment = SnapPointsAlignment.Center, SnapPointsType = SnapPointsType.MandatorySingle };
                carousel.PeekAreaInsets = 100;
                MainSeparator.IsVisible = false;
            }
            else
            {
                LabelChoice1.Lines = 3;
                LabelChoice2.Lines = 3;
                LabelChoice3.Lines = 3;
                LabelChoice4.Lines = 3;

                LabelDummyChoice1.Text = "1\r\n2";
                LabelDummyChoice2.Text = "1\r\n2";
                LabelDummyChoice3.Text = "1\r\n2";
                LabelDummyChoice4.Text = "1\r\n2";
            }


            // Swiping is turned off, so the carousel only moves when the code sets its position.
            carousel.IsSwipeEnabled = false;
            // Each card is built by the card template, StudyCharacterView.CardTemplateLoader.
            carousel.ItemTemplate = new DataTemplate(() => new CardTemplateLoader { parentValues = new object[] { carousel, this }, root = this }.LoadDataTemplate());



            // With automatic card changing, the previous and next buttons are hidden and disabled,
            // and the progress grid is stretched over all three columns in their place.
            if (App.Settings.AutomaticCardChanging)
            {
                ButtonPrevious.Opacity = 0;
                ButtonNext.Opacity = 0;
                ButtonPrevious.IsEnabled = false;
                ButtonNext.IsEnabled = false;
                Grid.SetColumn(GridProgress, 0);
                Grid.SetColumnSpan(GridProgress, 3);
            }

            if (Device.RuntimePlatform == "Android")
            {
                // The bottom padding equals the navigation bar height reported by the platform
                // service, so the content sits above that bar.
                var thickness = DependencyService.Get<IPlatformSpecific>().BottomNavifationBarHeight();
                Padding = new Thickness(0, 0, 0, thickness);
                ButtonNext.WidthRequest = 40;
                ButtonPrevious.WidthRequest = 40;
                ButtonNext.WidthRequest = 40;
                // The arrow buttons switch to a FontAwesome icon font, two points larger than the
                // segmentFont resource, with left and right arrow glyphs as text.
                string fontFamily = "FontAwesome5ProSolid.otf#FontAwesome5Pro-Solid";
                double fontSize = (double)Application.Current.Resources["segmentFont"] + 2;
                ButtonPrevious.FontFamily = fontFamily;
                ButtonPrevious.FontSize = fontSize;
                ButtonNext.FontFamily = fontFamily;
                ButtonNext.FontSize = fontSize;
                ButtonPrevious.Text = "\uF060";
                ButtonNext.Text = "\uF061";
            }

            var isDark = App.IsDarkTheme;
        }

        async Task LoadWordList()
        {
            // Rebuilding from originalWords on every call means earlier selections do not shrink
            // the pool. Utils.LoadWordList gets all three lists by ref and can replace any of
            // them.
            availableWords = new List<DrawingStudy>(originalWords);

            words = new List<DrawingStudy>();

            Utils.LoadWordList(ref originalWords, ref availableWords, ref words, studyElements, true);

            cards = new List<DictionaryEntry>();

            // Each card copies only the stored study fields. IsLoaded stays unset, so
            // LoadNextStudies fetches the full dictionary data later, when the card comes near.
            words.ForEach(drawingStudy =>
            {
                DictionaryEntry w = new DictionaryEntry
                {
                    STUDY_ID = drawingStudy.STUDY_ID,
                    TraditionalCharacterFontSize = 30,
                    IsInputVisible = false,
                    IS_TRADITIONAL = drawingStudy.IS_TRADITIONAL,
                    SIMPLIFIED = drawingStudy.WORD,
                    TRADITIONAL = drawingStudy.WORD,
                    Translation = drawingStudy.Translations,
                    PINYIN2 = drawingStudy.PINYIN2,
                    Pinyin = drawingStudy.Pinyin,
                    DRAWING_LEVEL = drawingStudy.DRAWING_LEVEL,
                    PINYIN_LEVEL = drawingStudy.PINYIN_LEVEL,
                    LAST_DRAWN_DATE = drawingStudy.LAST_DRAWN_DATE,
                    LAST_DRAWN = drawingStudy.LAST_DRAWN,
                    LAST_PINYIN = drawingStudy.LAST_PINYIN,
                    FAVORITE = drawingStudy.FAVORITE,

                    List = new Dictionary<string, DictionaryEntry>(),

                    TraditionalCharacterSpans = null,
                    StudyTranslationSpans = null,
                    WORD = drawingStudy.WORD,                  
                };
                cards.Add(w);
            });

            // On the first load only, the page title is hidden during the start-message animation
            // over the chosen words, then restored before the toolbar items are set.
            if (!loadedOnce)
            {
                title = (string)ParentContentPage.Title;
                ParentContentPage.Title = "";
                await Utils.StartMessageAnimation(MainGrid, GridMessage, GridStartMessage, GridStartMessageBackground, LabelStartMessage, words);
                ParentContentPage.Title = title;
                SetToolbarItems();
            }

            // cardsView is rebuilt from cards before UpdateProgress, because UpdateProgress reads
            // its Count.
            cardsView = new ObservableCollection<DictionaryEntry>(cards);

            UpdateProgress();
            carousel.ItemsSource = cardsView;

            // An empty word list leaves the carousel empty and starts no translation cycle.
            if (cards.Count > 0)
            {
                carousel.Position = 0;
                cardIndex = 0;
                try
                {
                    // Errors from showing the first card's input are swallowed, so loading still
                    // goes on to LoadTranslations.
                    cardsView[cardIndex].IsInputVisible = true;
                }
                catch { }

                await LoadTranslations(carousel.Position);
            }

        }

        private void LoadNextStudies()
        {
            int position = carousel.Position;

            // Stops here while the page is hidden, so no dictionary lookups run in the background.
            if (!isRunning) return;

            int before = position;
            // Covers the current card and the next two, capped at the card count. With position 4
            // and 6 cards, stop is 6, so cards 4 and 5 are loaded.
            int stop = Math.Clamp(position + 3, 0, cards.Count);
            for (int i = before; i < stop; i++)
            {
                // IsLoaded makes the lookup happen once per card, so revisiting a card does not
                // query again.
                if (!cardsView[i].IsLoaded)
                {
                    DictionaryEntry w = cardsView[i];
                    List<DictionaryEntry> search = App.ADO.Search(w.WORD, SearchTypes.Words, CharacterForm.None, TranslationLanguage.Both);
                    var drawingStudy = App.ADO.GetDrawingStudiesFromId(w.WORD, false)[0];

                    w.IsLoaded = true;
                    // The card's ids, characters and favorite flag come from the first search
                    // result. Its WORD and PINYIN2 come from the first drawing study stored for
                    // the word.
                    w.DICTIONARY_ID = search[0].DICTIONARY_ID;
                    w.WORD = drawingStudy.WORD;
                    w.PINYIN2 = drawingStudy.PINYIN2;

                    w.List = new Dictionary<string, DictionaryEntry>();
                    w.ListAudio = new Dictionary<string, string>();
                    w.SIMPLIFIED = search[0].SIMPLIFIED;
                    w.TRADITIONAL = search[0].TRADITIONAL;
                    w.FAVORITE = search[0].FAVORITE;

                    // List keeps one entry per DICTIONARY_ID, the first one found. ListAudio maps
                    // each pinyin reading to its PINYIN2 form, and the first mapping for a reading
                    // wins.
                    foreach (DictionaryEntry current in search)
                    {
                        current.IS_TRADITIONAL = drawingStudy.IS_TRADITIONAL;

                        if (!w.List.ContainsKey(current.DICTIONARY_ID))
                        {
                            w.List.Add(current.DICTIONARY_ID, current);
                            if (!current.PINYIN1.Contains("|"))
                            {
                                if (!w.ListAudio.ContainsKey(current.PINYIN1))
                                {
                                    w.ListAudio.Add(current.PINYIN1, current.PINYIN2);
                                }
                            }
                            else
                            {
                                // Several readings are separated by '|' and paired with PINYIN2 by
                                // position. PINYIN1 "a|b" with PINYIN2 "x|y" gives a→x and b→y.
                                int index2 = 0;
                                string[] array = current.PINYIN1.Split('|');
                                foreach (string text2 in array)
                                {
                                    if (!w.ListAudio.ContainsKey(text2))
                                        w.ListAudio.Add(text2, current.PINYIN2.Split('|')[index2]);
                                    index2++;
                                }
                            }
                        }
                    }

                    // Raises change notifications so the carousel template redraws the card with
                    // the loaded data.
                    UpdateCardView(w);
                }
            }
        }

        /// <summary>
        /// Builds a card that is already loaded, with the same List and ListAudio rules as
        /// LoadNextStudies, and appends it to the end of the carousel. The study is fetched again
        /// by WORD, so the stored record is used rather than the passed object.
        /// </summary>
        void AddStudy(DrawingStudy drawingStudy)
        {
            List<DictionaryEntry> search = App.ADO.Search(drawingStudy.WORD, SearchTypes.Words, CharacterForm.None, TranslationLanguage.Both);
            drawingStudy = App.ADO.GetDrawingStudiesFromId(drawingStudy.WORD, false)[0];

            DictionaryEntry w = new DictionaryEntry
            {
                IsDefinition = true,
                Translation = drawingStudy.Translations,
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
            };

            foreach (DictionaryEntry current in search)
            {
                current.IS_TRADITIONAL = drawingStudy.IS_TRADITIONAL;
                if (!w.List.ContainsKey(current.DICTIONARY_ID))
                {
                    w.List.Add(current.DICTIONARY_ID, current);
                    if (!current.PINYIN1.Contains("|"))
                    {
                        if (!w.ListAudio.ContainsKey(current.PINYIN1))
                        {
                            w.ListAudio.Add(current.PINYIN1, current.PINYIN2);
                        }
                    }
                    else
                    {
                        int index2 = 0;
                        string[] array = current.PINYIN1.Split('|');
                        foreach (string text2 in array)
                        {
                            if (!w.ListAudio.ContainsKey(text2))
                                w.ListAudio.Add(text2, current.PINYIN2.Split('|')[index2]);
                            index2++;
                        }
                    }
                }
            }

            // cardsView is observable, so adding to it makes the carousel show the new card.
            cardsView.Add(w);
            UpdateCardView(w);
        }

        private void UpdateCardView(DictionaryEntry dd)
        {
            // HtmlDefinition is cleared first, so the notification raised for it below makes
            // bindings rebuild it.
            dd.HtmlDefinition = null;

            // Raises PropertyChanged for a fixed list of names. A property that the card template
            // binds to but is missing here will not refresh after loading.
            dd.NotifyPropertyChanged("Character");
            dd.NotifyPropertyChanged("TraditionalCharacterSpans");
            dd.NotifyPropertyChanged("StudyTranslationSpans");
            dd.NotifyPropertyChanged("Level");
            dd.NotifyPropertyChanged("PinyinLevel");
            dd.NotifyPropertyChanged("IsVisibleDefinitionProgressBar");
            dd.NotifyPropertyChanged("IsStudyTranslationSpansVisible");
            dd.NotifyPropertyChanged("LoadingProgress");
            dd.NotifyPropertyChanged("IsTranslationsVisible");
            dd.NotifyPropertyChanged("IsInputVisible");
            dd.NotifyPropertyChanged("IsWordVisible");
            dd.NotifyPropertyChanged("IsPinyinProgressVisible");
            dd.NotifyPropertyChanged("ShowOtherCharacter");
            dd.NotifyPropertyChanged("HtmlDefinition");
            dd.NotifyPropertyChanged("FAVORITE");
        }

        private void UpdateProgress()
        {
            ProgressBarIndex.Maximum = cardsView.Count;
            // Progress counts the cards left after the current one. With 10 cards and cardIndex 3,
            // it is 6. The clamp keeps the bar inside 0 to Count.
            ProgressBarIndex.Progress = Math.Clamp(cardsView.Count - cardIndex - 1, 0, cardsView.Count);
            LabelCount.Text = (cardsView.Count - cardIndex - 1).ToString();

            if (!App.Settings.AutomaticCardChanging)
            {
                // In manual mode the previous button is dimmed to 0.3 on the first card and fully
                // opaque after it.
                if (cardIndex == 0)
                {
                    ButtonPrevious.Opacity = .3;
                }
                else
                {
                    ButtonPrevious.Opacity = 1;
                }
            }
        }

        async Task LoadTranslations(int index, bool wait = true)
        {

            // Returns while the page is hidden. The Appearing handler calls this again with
            // cardIndex on return.
            if (!isRunning) return;
            if (wait)
            {
                // showAnswer is raised at the start of the wait. The reveal below still happens
                // unless showAnswer has been cleared during the delay.
                showAnswer = true;

                if (!App.Settings.AutomaticCardChanging)
                {
                    // In manual mode both navigation buttons ignore taps and are dimmed while the
                    // card waits for its translation.
                    ButtonPrevious.InputTransparent = true;
                    ButtonPrevious.Opacity = .3;
                    ButtonNext.InputTransparent = true;
                    ButtonNext.Opacity = .3;
                }


                // The next cards' dictionary data is loaded before the choices for this index are
                // built.
                LoadNextStudies();
                await LoadChoices(index);
                LoadingProgressBar.IsVisible = true;
                LoadingProgressBar.Progress = 0;
                // ShowCardTranslationDelay is in seconds. A setting of 2.5 gives 2500 ms for both
                // the bar animation and the delay below.
                int time = (int)(App.Settings.ShowCardTranslationDelay * 1000);
                var animation = new Animation(d =>
                    {
                        if (showAnswer) LoadingProgressBar.Progress = d;
                    },
                    0, 100);

                // The bar steps every 16 ms over the delay and resets to 0 when the animation
                // finishes. The lambda above only moves it while showAnswer is set.
                animation.Commit(this, "progress", 16, (uint)time, Easing.Linear, (d, b) =>
                    {
                        LoadingProgressBar.Progress = 0;
                    });

                await Task.Delay(time);

                // If the card's translations are already shown when the delay ends, nothing more
                // is done for it.
                if (cardsView[index].IsTranslationsVisible == 1)
                {
                    return;
                }
            }

            // Translations are shown after the wait if showAnswer is still set or the same card is
            // still current. With wait false they are shown at once, with no delay.
            if (showAnswer || !wait || this.cardIndex == index)
            {
                await ShowTranslations(index);
            }
        }
    }
}
