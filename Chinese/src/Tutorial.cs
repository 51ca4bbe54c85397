/*
 * Builds a static table of tutorial screens, one Tutorial per TutorialParts key, and exposes
 * per-screen flags that a view can bind to. CreateTutorials must run before Tutorials is read, and
 * only after Application.Current has its resources loaded, because building the screens and
 * constructing each TutorialPart both read colors from them. Text, image names and colors are
 * captured when the table is built, so a change of language or theme appears only after
 * CreateTutorials runs again. A final pass decides which rows draw separators, and the read-only
 * properties derive visibility from which lists are non-empty.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese
{
    public class Tutorial
    {
        /// <summary>
        /// Null until CreateTutorials runs. Each run replaces it with a fresh dictionary, so
        /// repeated calls never repeat a key in Add, but a duplicate key within one run would
        /// throw.
        /// </summary>
        public static Dictionary<TutorialParts, Tutorial> Tutorials;

        /// <summary>
        /// Adds six screens in this order: Welcome, IntroductionWriting, StudyLists, StudyListView,
        /// DictionarySearch and DictionaryTranslations. Each screen fills its own mix of
        /// Descriptions, BigParts, Parts and SwipeParts, and any list it leaves unset stays empty.
        /// </summary>
        public static void CreateTutorials()
        {
            Tutorials = new Dictionary<TutorialParts, Tutorial>();
            // Welcome is the only screen that sets TitleChinese, which turns on IsVisibleChinese.
            // It uses only Descriptions, so its Parts and SwipeParts stay empty.
            Tutorials.Add(TutorialParts.Welcome, new Tutorial
            {
                Image = "icon",
                Title = Localization.Label.TutorialWelcomeTitle,
                TitleChinese = "欢迎",
                Descriptions = new List<TutorialPart>
                {
                    new TutorialPart {
                        // On iOS phones the text is start-aligned, and in every other case it is
                        // centered; an iPad or an Android phone, for example, centers it. The
                        // third description drops the tablet check, so it is start-aligned on
                        // every iOS device.
                        Description = Localization.Label.TutorialWelcomeDescription,
                        TextAlignment = Device.RuntimePlatform == Device.iOS && !Utils.IsTablet() ? TextAlignment.Start : TextAlignment.Center
                    },
                    new TutorialPart {
                        Description = "\r\n加油! 祝您好运 😊",
                        FontFamily = (string)Application.Current.Resources["chineseFont"],
                        FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                        TextColor = Color.MediumPurple,
                        TextAlignment = Device.RuntimePlatform == Device.iOS && !Utils.IsTablet() ? TextAlignment.Start : TextAlignment.Center
                    },
                    new TutorialPart {
                        Description = Localization.Label.TutorialWelcomeDescription2,
                        FontAttributes = FontAttributes.None,
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        TextColor = (Color)Application.Current.Resources["lightTextColor"],
                        TextAlignment = Device.RuntimePlatform == Device.iOS ? TextAlignment.Start : TextAlignment.Center
                    },
                }
            });

            // Computed once per build from App.IsDarkTheme, giving "-dark.png" or "-light.png". A
            // later theme switch keeps these images until the next rebuild.
            string imageType = (App.IsDarkTheme ? "-dark" : "-light") + ".png";
            // IntroductionWriting hides the header image and shows its content as BigParts, each
            // with a title, image, subtitle and description. The "Widgets" title is a fixed string
            // rather than a localized label.
            Tutorials.Add(TutorialParts.IntroductionWriting, new Tutorial
            {
                IsVisibleImage = false,
                BigParts = new List<TutorialPart>
                {
                    new TutorialPart {
                        // On Android every hyphen in the file name becomes an underscore, so
                        // "tutorial-writing" plus "-dark.png" gives "tutorial_writing_dark.png".
                        // Other platforms keep "tutorial-writing-dark.png".
                        Title = Localization.Label.Write,
                        Image = ("tutorial-writing" + imageType).Replace("-", Device.RuntimePlatform == Device.Android ? "_" : "-"),
                        SubTitle = Localization.Label.SubscriptionUnlimitedWritingTitle,
                        Description = Localization.Label.TutorialWriting,
                        TextColor = (Color)Application.Current.Resources["lightTextColor"]
                    },
                    new TutorialPart {
                        Title = Localization.Label.Progress,
                        Image = ("tutorial-progress" + imageType).Replace("-", Device.RuntimePlatform == Device.Android ? "_" : "-"),
                        SubTitle = Localization.Label.SubscriptionUnlimitedStatisticsTitle,
                        Description = Localization.Label.TutorialProgress,
                        TextColor = (Color)Application.Current.Resources["lightTextColor"]
                    },
                    new TutorialPart {
                        Title = "Widgets",
                        Image = ("tutorial-widgets" + imageType).Replace("-", Device.RuntimePlatform == Device.Android ? "_" : "-"),
                        SubTitle = Localization.Label.TutorialWidgetsTitle,
                        Description = Localization.Label.TutorialWidgets,
                        TextColor = (Color)Application.Current.Resources["lightTextColor"]
                    }
                }
            });

            // StudyLists pairs image-led Parts with SwipeParts that show TextIcon glyph strings.
            // The trash entry overrides ImageColor with redTextColor, and the other entries keep
            // the accentTextColor default.
            Tutorials.Add(TutorialParts.StudyLists, new Tutorial
            {
                Image = "study",
                Title = Localization.Label.Study,
                Parts = new List<TutorialPart>
                {
                    new TutorialPart {
                        Image = "strokesfill",
                        Description = Localization.Label.TutorialStudyWrite
                    },
                    new TutorialPart {
                        Image = "cards",
                        Description = Localization.Label.TutorialStudyTranslate
                    },
                    new TutorialPart {
                        Image = "add",
                        Description = Localization.Label.TutorialStudyAdd
                    }
                },
                SwipeParts = new List<TutorialPart>
                {
                    new TutorialPart {
                        TextIcon = "\uf044",
                        Description = Localization.Label.TutorialStudyEdit
                    },
                    new TutorialPart {
                        TextIcon = "\uf2ed",
                        Description = Localization.Label.TutorialStudyTrash,
                        ImageColor = (Color)Application.Current.Resources["redTextColor"]
                    }
                }
            });

            Tutorials.Add(TutorialParts.StudyListView, new Tutorial
            {
                Image = "allelements",
                Title = Localization.Label.StudyView,
                Parts = new List<TutorialPart>
                {
                    new TutorialPart {
                        Image = "share",
                        Description = Localization.Label.TutorialStudyListExport
                    },
                    new TutorialPart {
                        Image = "edit",
                        Description = Localization.Label.TutorialStudyListEdit
                    },
                    new TutorialPart {
                        Image = "listcheck",
                        Description = Localization.Label.TutorialStudyListInclusions
                    },
                    new TutorialPart {
                        Image = "strokesfill",
                        Description = Localization.Label.TutorialStudyListWrite
                    },
                    new TutorialPart {
                        Image = "cards",
                        Description = Localization.Label.TutorialStudyListTranslate
                    }
                },
                SwipeParts = new List<TutorialPart>
                {
                    new TutorialPart {
                        TextIcon = "\uf044",
                        Description = Localization.Label.TutorialStudyListInformation
                    },
                    new TutorialPart {
                        TextIcon = "\uf2ed",
                        Description = Localization.Label.TutorialStudyListTrash,
                        ImageColor = (Color)Application.Current.Resources["redTextColor"]
                    }
                }
            });

            // DictionarySearch uses TextIcon for every entry. Its two swipe entries color their
            // glyphs with pinkTextColor and accentTextColor.
            Tutorials.Add(TutorialParts.DictionarySearch, new Tutorial
            {
                Image = "search",
                Title = Localization.Label.Dictionary,
                Parts = new List<TutorialPart>
                {
                    new TutorialPart {
                        TextIcon = "\uf084",
                        Description = Localization.Label.TutorialDictionarySearchRadical
                    },
                    new TutorialPart {
                        TextIcon = "\uf0a6",
                        Description = Localization.Label.TutorialDictionarySearchDraw
                    },
                    new TutorialPart {
                        TextIcon = "\uf002",
                        Description = Localization.Label.TutorialDictionarySearchKeyboard
                    },
                    new TutorialPart {
                        TextIcon = "\uf1da",
                        Description = Localization.Label.TutorialDictionaryHistory
                    },
                    new TutorialPart {
                        TextIcon = "\uf004",
                        Description = Localization.Label.TutorialDictionaryFavorites
                    }
                },
                SwipeParts = new List<TutorialPart>
                {
                    new TutorialPart {
                        TextIcon = "\uf004",
                        Description = Localization.Label.TutorialDictionaryAddFavorites,
                        ImageColor = (Color)Application.Current.Resources["pinkTextColor"]
                    },
                    new TutorialPart {
                        TextIcon = "\uf0ae",
                        Description = Localization.Label.TutorialDictionaryAddList,
                        ImageColor = (Color)Application.Current.Resources["accentTextColor"]
                    }
                }
            });

            // DictionaryTranslations fills Descriptions, Parts and SwipeParts, so all three
            // sections are visible. Its five Parts repeat those of StudyListView.
            Tutorials.Add(TutorialParts.DictionaryTranslations, new Tutorial
            {
                Image = "translate",
                Title = Localization.Label.Definitions,
                Descriptions = new List<TutorialPart> { 
                    new TutorialPart { 
                        Description = Localization.Label.TutorialStudyListDescription , TextAlignment = TextAlignment.Center } 
                },
                Parts = new List<TutorialPart>
                {
                    new TutorialPart {
                        Image = "share",
                        Description = Localization.Label.TutorialStudyListExport
                    },
                    new TutorialPart {
                        Image = "edit",
                        Description = Localization.Label.TutorialStudyListEdit
                    },
                    new TutorialPart {
                        Image = "listcheck",
                        Description = Localization.Label.TutorialStudyListInclusions
                    },
                    new TutorialPart {
                        Image = "strokesfill",
                        Description = Localization.Label.TutorialStudyListWrite
                    },
                    new TutorialPart {
                        Image = "cards",
                        Description = Localization.Label.TutorialStudyListTranslate
                    }
                },
                SwipeParts = new List<TutorialPart>
                {
                    new TutorialPart {
                        TextIcon = "\uf06a",
                        Description = Localization.Label.TutorialStudyListInformation
                    },
                    new TutorialPart {
                        Image = "\uf2ed",
                        Description = Localization.Label.TutorialStudyListTrash,
                        ImageColor = (Color)Application.Current.Resources["redTextColor"]
                    }
                }
            });

            // Separators are placed only between rows. In each Parts and SwipeParts list, every
            // item except the last keeps SeparatorVisible true. Descriptions and BigParts are not
            // visited, so their items keep the default of true.
            foreach (TutorialParts tp in Tutorials.Keys)
            {
                int index = 0;
                Tutorials[tp].Parts.ForEach(x =>
                {
                    // index++ compares before it increments. With three items the checks are 0≠2,
                    // 1≠2 and 2≠2, giving true, true and false. An empty list runs no callback.
                    x.SeparatorVisible = index++ != Tutorials[tp].Parts.Count - 1;
                });
                // Both lambdas capture the same counter, so it must be reset here. Without the
                // reset, after three Parts a two-item SwipeParts list would check 3≠1 and 4≠1, and
                // both of its items would get separators.
                index = 0;
                Tutorials[tp].SwipeParts.ForEach(x =>
                {
                    x.SeparatorVisible = index++ != Tutorials[tp].SwipeParts.Count - 1;
                });
            }
        }

        /// <summary>
        /// Defaults to true; only IntroductionWriting turns the header image off.
        /// </summary>
        public bool IsVisibleImage { get; set; } = true;

        public string Title { get; set; }
        public string TitleChinese { get; set; }
        /// <summary>
        /// CreateTutorials assigns plain strings here, which go through Xamarin.Forms' implicit
        /// string-to-ImageSource conversion, so the names refer to image files rather than embedded
        /// resources.
        /// </summary>
        public ImageSource Image { get; set; }

        /// <summary>
        /// All four lists start empty rather than null. This lets CreateTutorials skip any of them,
        /// and lets the count-based flags and the separator pass run without null checks.
        /// </summary>
        public List<TutorialPart> Descriptions { get; set; } = new List<TutorialPart>();
        public List<TutorialPart> BigParts { get; set; } = new List<TutorialPart>();
        public List<TutorialPart> Parts { get; set; } = new List<TutorialPart>();
        public List<TutorialPart> SwipeParts { get; set; } = new List<TutorialPart>();

        // Derivatives
        public string SwipeLabel
        {
            get { return Localization.Label.TutorialSwipe; }
        }

        /// <summary>
        /// Each flag below is recomputed from the current list or string on every read, and
        /// Tutorial raises no change notifications when those values change.
        /// </summary>
        public bool IsVisibleSwipe
        {
            get { return SwipeParts.Count > 0; }
        }

        public bool IsVisibleDescriptions
        {
            get { return Descriptions.Count > 0; }
        }

        public bool IsVisibleParts
        {
            get { return Parts.Count > 0; }
        }

        public bool IsVisibleBigParts
        {
            get { return BigParts.Count > 0; }
        }

        /// <summary>
        /// True only when TitleChinese has text; null and "" both hide the Chinese title.
        /// </summary>
        public bool IsVisibleChinese
        {
            get { return !string.IsNullOrEmpty(TitleChinese); }
        }

        /// <summary>
        /// Tablets get a uniform margin of 10 around the big parts; other devices get none.
        /// </summary>
        public Thickness BigPartsMargin
        {
            get { return (Utils.IsTablet() ? new Thickness(10) : new Thickness(0)); }
        }
    }

    /// <summary>
    /// One row or block of a tutorial screen. Which fields matter depends on the list the part sits
    /// in: for example Title and SubTitle in BigParts, and Image or TextIcon in Parts and
    /// SwipeParts.
    /// </summary>
    public class TutorialPart
    {
        public ImageSource Image { get; set; }
        public string TextIcon { get; set; }
        public bool IsIconVisible { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string Description { get; set; }
        public string FontFamily { get; set; }
        public TextAlignment TextAlignment { get; set; } = TextAlignment.Start;

        /// <summary>
        /// These defaults are read from Application.Current.Resources each time a TutorialPart is
        /// constructed, so creating a part requires the app resources to be loaded.
        /// </summary>
        public Color ImageColor { get; set; } = (Color)Application.Current.Resources["accentTextColor"];
        public Color TextColor { get; set; } = (Color)Application.Current.Resources["defaultTextColor"];
        /// <summary>
        /// Text is bold unless a part sets FontAttributes.None, as the last Welcome description
        /// does.
        /// </summary>
        public FontAttributes FontAttributes { get; set; } = FontAttributes.Bold;
        /// <summary>
        /// True by default; CreateTutorials clears it only for the last item of Parts and of
        /// SwipeParts.
        /// </summary>
        public bool SeparatorVisible { get; set; } = true;
        public double FontSize { get; set; } = Device.GetNamedSize(NamedSize.Default, typeof(Label));
    }
}
