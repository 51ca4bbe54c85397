using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using Chinese.Parts.Classes;

namespace Chinese.Parts.Reference
    {
    public partial class HskView : CustomContentView
        {
        #region Constructors
#if __ANDROID__
        public HskView (System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
            {
            Init ();
            }
#endif
        public HskView ()
            {
            Init ();
            }

        void Init()
            {
            InitializeComponent ();

            HskFilesPath = GetHskFilesPath();
            ShowRareWordsCheck.IsToggled = RareWords;
            }

        #endregion

        #region Properties


        #region static string HskLevel
        // no binding here
        public static readonly BindableProperty HskLevelProperty = BindableProperty.Create (
            propertyName: "HskLevel",
            returnType: typeof(HskLevel),
            declaringType: typeof(HskView),
            defaultValue: Chinese.Parts.Reference.HskLevel.One,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnHskLevelPropertyChanged);
        public HskLevel HskLevel
            {
            get
                {
                var val = (HskLevel)GetValue (HskLevelProperty);
                return val;
                }
            set
                {
                SetValue (HskLevelProperty, value);
                }
            }
        static void OnHskLevelPropertyChanged (BindableObject bindable, object oldValue, object newValue)
            {
            var hskView= (HskView)bindable;
            }
        #endregion

        #region static object SelectedItem
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create (
            propertyName: "SelectedItem",
            returnType: typeof(object),
            declaringType: typeof(HskView),
            defaultValue: default(object),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnSelectedItemPropertyChanged);
        public object SelectedItem
            {
            get
                {
                var val = (object)GetValue (SelectedItemProperty);
                return val;
                }
            set
                {
                SetValue (SelectedItemProperty, value);
                }
            }
        static void OnSelectedItemPropertyChanged (BindableObject bindable, object oldValue, object newValue)
            {
            var hskView = (HskView)bindable;
            var newValueTyped = (DictionaryEntry)newValue;
            var oldValueTyped = (DictionaryEntry)oldValue;


            if (oldValueTyped != null)
                {
                if (oldValueTyped.BackgroundColor == DictionaryEntry.HskHighlightBackgroundColor)
                    oldValueTyped.BackgroundColor = Color.Transparent;
                    }
            if(newValueTyped != null)
                {
                newValueTyped.BackgroundColor = DictionaryEntry.HskHighlightBackgroundColor;
                }

            }
        #endregion
        public static readonly BindableProperty DictionaryEntryTemplateProperty = BindableProperty.Create (
            propertyName: "DictionaryEntryTemplate",
            returnType: typeof(Xamarin.Forms.DataTemplate),
            declaringType: typeof(HskView),
            defaultValue: default(Xamarin.Forms.DataTemplate));
        public Xamarin.Forms.DataTemplate DictionaryEntryTemplate
            {
            get
                {
                var val = (Xamarin.Forms.DataTemplate)GetValue (DictionaryEntryTemplateProperty);
                return val;
                }
            set
                {
                SetValue (DictionaryEntryTemplateProperty, value);
                }
            }
        #region Results
        public static readonly BindableProperty ResultsProperty = BindableProperty.Create (
            propertyName: "Results",
            returnType: typeof(IEnumerable<object>),
            declaringType: typeof(HskView),
            defaultValue: default(IEnumerable<object>),
            defaultValueCreator: (BindableObject bindable) =>
                {
                HskLevel level = ((HskView)bindable).HskLevel;
                IEnumerable<object> hsk;
                if (((HskView)bindable).RareWords)
                    hsk = HskList.HskRareWords.Take(((HskView)bindable).VisibleEntries);
                else
                    hsk = HskList.Hsk(level).Take(((HskView)bindable).VisibleEntries);
                PrepareHskCollection(hsk);
                return hsk;
                },
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnResultsPropertyChanged);
        public IEnumerable<object> Results
            {
            get
                {
                if(VisibleEntries < 1)
                    {
                    VisibleEntries = 1;
                    }
                var val = (IEnumerable<object>)GetValue (ResultsProperty);
                return val;
                }
            private set
                {
                SetValue (ResultsProperty, value);
                }
            }
        static void PrepareHskCollection(IEnumerable<object> results)
            {
            if (results == null)
                return;
            foreach (var result in results)
                {
                var entry = (DictionaryEntry)result;

                // count number of characters in the sentence
                int cnt = entry.FirstMeaning.Example.Sentence.Length > 100 ? 100 : entry.FirstMeaning.Example.Sentence.Length;

                entry.FirstMeaning.Example.ExampleCompleteSpans = new FormattedString();

                int len = cnt;
                int pix = Hsk.EntryHeightOnPhones;
                if (Settings.IsTablet)
                    {
                    pix = Hsk.EntryHeightOnTablets;
                    len += cnt;
                    }
                AaroniaSerifLabel cnLabel = null;
                // combine (and color) entry sentence and grammar sentence
                for (int i = 0; i < len; i += 2)
                    {
                    if (Settings.IsTablet)
                        cnLabel = new AaroniaSerifLabel() { Text = new string(new char[] { entry.FirstMeaning.Example.Sentence[i / 2] }) };
                    else
                        cnLabel = new AaroniaSerifLabel() { Text = new string(new char[] { entry.FirstMeaning.Example.Sentence[i] }) };

                    int grammarPos = entry.FirstMeaning.Example.GrammarCenterStart;
                    if (Settings.IsTablet)
                        {
                        if (grammarPos >= i / 2 && grammarPos <= i)
                            {
                            cnLabel.TextColor = Color.Red;
                            cnLabel.ScaleT = 2;
                            }
                        }
                    else
                        {
                        if (grammarPos >= (i / 2) && grammarPos <= (i / 2) + 1)
                            {
                            cnLabel.TextColor = Color.Red;
                            cnLabel.ScaleT = 2;
                            }
                        }
                    entry.FirstMeaning.Example.ExampleCompleteSpans.Spans.Add(new Span
                        {
                        Text = "      ",
                        TextColor = Color.White,
                        BackgroundColor = Color.White,
                        FontSize = 4
                        });
                    entry.FirstMeaning.Example.ExampleCompleteSpans.Spans.Add(new Span { Text = cnLabel.Text, TextColor = cnLabel.ScaleT > 0 ? Color.White : Color.Transparent, BackgroundColor = cnLabel.TextColor });
                    entry.FirstMeaning.Example.ExampleCompleteSpans.Spans.Add(new Span
                        {
                        Text = "   ",
                        TextColor = Color.Transparent,
                        BackgroundColor = Color.Transparent
                        });
                    }

                // words : will be used for Pinyin tone
                pix /= 2;
                entry.FirstMeaning.Example.GrammarSpans = new FormattedString();

                int sw = LetterviewTablet.LetterSquareWidth;
                string n = System.Environment.NewLine;

                if (DictionaryGlossaryView.DictionaryTablet != null && DictionaryGlossaryView.DictionaryTablet.IsVisible)
                    {
                    AaroniaSerifLabel dummyLabel = new AaroniaSerifLabel
                        {
                        Text = null, 
                        Scale = 2.6, 
                        ScaleL = 15,
                        };
                    entry.FirstMeaning.Example.GrammarSpans.Spans.Add(new Span { Text = new string(' ', (sw - 48) / 2), TextColor = Settings.UnclickableTransparent });
                    entry.FirstMeaning.Example.GrammarSpans.Spans.Add(new Span { Text = new string(' ', 48), TextColor = dummyLabel.MarginColor });
                    entry.FirstMeaning.Example.GrammarSpans.Spans.Add(new Span { Text = new string(' ', (sw - 48) / 2), TextColor = Settings.UnclickableTransparent });
                    }
                else
                    {
                    AaroniaSerifLabel label = null;
                    for (int i = 0; i < len; i += 2)
                        {
                        if (Settings.IsTablet)
                            {
                            if (i < entry.FirstMeaning.Example.Sentence.Length * 2)
                                label = new AaroniaSerifLabel() { Text = new string(new char[] { entry.FirstMeaning.Example.Sentence[i / 2] }) };
                            else
                                label = new AaroniaSerifLabel() { Text = "X" };    //dummy
                            }
                        else
                            {
                            if (i < entry.FirstMeaning.Example.Sentence.Length)
                                label = new AaroniaSerifLabel() { Text = new string(new char[] { entry.FirstMeaning.Example.Sentence[i] }) };
                            else
                                label = new AaroniaSerifLabel() { Text = "X" };    //dummy
                            }
                        entry.FirstMeaning.Example.GrammarSpans.Spans.Add(new Span { Text = n, TextColor = Color.Blue, FontSize = 2 });
                        entry.FirstMeaning.Example.GrammarSpans.Spans.Add(new Span { Text = new string(' ', (sw - 48) / 2), TextColor = Settings.UnclickableTransparent });
                        entry.FirstMeaning.Example.GrammarSpans.Spans.Add(new Span { Text = new string(' ', 48), TextColor = label.MarginColor });
                        entry.FirstMeaning.Example.GrammarSpans.Spans.Add(new Span { Text = new string(' ', (sw - 48) / 2), TextColor = Settings.UnclickableTransparent });

                        if (Settings.IsTablet)
                            label = new AaroniaSerifLabel() { Text = new string(new char[] { entry.FirstMeaning.Example.Sentence[i / 2] }) };
                        else
                            label = new AaroniaSerifLabel() { Text = new string(new char[] { entry.FirstMeaning.Example.Sentence[i] }) };
                        entry.FirstMeaning.Example.GrammarSpans.Spans.Add(new Span { Text = new string(new char[] { entry.FirstMeaning.Example.Grammar[i / 2] }), TextColor = label.TextColor });

                        if (!BaseMaster.Advanced)
                            {
                            entry.FirstMeaning.Example.GrammarSpans.Spans.Add(new Span { Text = n, TextColor = Color.Red, FontSize = 2 });
                            label = new AaroniaSerifLabel() { Text = new string(new char[] { entry.FirstMeaning.Example.Grammar[i / 2] }) };
                            entry.FirstMeaning.Example.GrammarSpans.Spans.Add(new Span { Text = new string(' ', (sw - pix) / 2), TextColor = Settings.UnclickableTransparent });
                            entry.FirstMeaning.Example.GrammarSpans.Spans.Add(new Span { Text = new string(' ', pix), TextColor = label.ScaleT > 0 ? label.TextColor : Color.White });
                            entry.FirstMeaning.Example.GrammarSpans.Spans.Add(new Span { Text = new string(' ', (sw - pix) / 2), TextColor = Settings.UnclickableTransparent });
                            }
                        }
                    }
                }
        }

        static void OnResultsPropertyChanged (BindableObject bindable, object oldValue, object newValue)
            {
            var hskView = (HskView)bindable;
            }
        #endregion

        #region static int RowHeight
        public static readonly BindableProperty EntryHeightProperty = BindableProperty.Create(
            propertyName: "EntryHeight",
            returnType: typeof(int),
            declaringType: typeof(HskView),
            defaultValue: Settings.IsTablet ? Hsk.EntryHeightOnTablets : Hsk.EntryHeightOnPhones,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnEntryHeightPropertyChanged);
        public int EntryHeight
            {
            get
                {
                var val = (int)GetValue(EntryHeightProperty);
                return val;
                }
            set
                {
                SetValue(EntryHeightProperty, value);
                }
            }
        static void OnEntryHeightPropertyChanged(BindableObject bindable, object oldValue, object newValue)
            {
            }
        #endregion


        #region static bool ShowRareWords


        public static readonly BindableProperty RareWordsProperty = BindableProperty.Create(
            propertyName: "RareWords",
            returnType: typeof(bool),
            declaringType: typeof(HskView),
            defaultValue: default(bool),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnRareWordsPropertyChanged);
        public bool RareWords
            {
            get
                {
                var val = (bool)GetValue(RareWordsProperty);
                return val;
                }
            set
                {
                SetValue(RareWordsProperty, value);
                }
            }
        static void OnRareWordsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
            {
            var rhsk = (bool)newValue;
            if(rhsk)
                {
                (bindable as HskView).Results = HskList.HskRareWords.Take((bindable as HskView).VisibleEntries);
                }
            else
                {
                HskLevel level = (bindable as HskView).HskLevel;
                (bindable as HskView).Results = HskList.Hsk(level).Take((bindable as HskView).VisibleEntries);
                }
            PrepareHskCollection((IEnumerable<object>)bindable.GetValue(ResultsProperty));
            }
        #endregion


        #region static int VisibleEntries
        public static readonly BindableProperty VisibleEntriesProperty = BindableProperty.Create(
            propertyName: "VisibleEntries",
            returnType: typeof(int),
            declaringType: typeof(HskView),
            defaultValue: default(int),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnVisibleEntriesPropertyChanged);
        public int VisibleEntries
            {
            get
                {
                var val = (int)GetValue(VisibleEntriesProperty);
                return val;
                }
            set
                {
                SetValue(VisibleEntriesProperty, value);
                }
            }
        static void OnVisibleEntriesPropertyChanged(BindableObject bindable, object oldValue, object newValue)
            {
            var hskView = (HskView)bindable;
            var visibleEntries = (int)newValue;

            hskView.Results = Hsk.Results(visibleEntries);
            }
        #endregion


        string HskFilesPath;

        #endregion

        #region Methods
        static string GetHskFilesPath ()
            {
#if __ANDROID__
            string specificFolder = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDocuments).AbsolutePath;
#else
            string specificFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
#endif
            string filename = System.IO.Path.Combine (specificFolder, "Chinese/HSK");

            return filename;
            }

        DictionaryEntry PreviousSelectedEntryHsk;
        void TapContentView_HSK (object sender, EventArgs e)
            {
            if (!Settings.Unlocked)
                {
                Settings.BusyOn();
                var task = Task.Run(async () =>
                {
                    await PopupNavigation.PushAsync(new ActivationPopup());
                });
                task.ContinueWith((Task t) =>
                {
                    Settings.BusyOff();
                });
                return;
                }


            var dic = sender as DictionaryEntry;
            if (PreviousSelectedEntryHsk != null)
                PreviousSelectedEntryHsk.BackgroundColor = Color.Transparent;
            dic.BackgroundColor = DictionaryEntry.HskHighlightBackgroundColor;
            PreviousSelectedEntryHsk = dic;
            }

        void ShowRareWords_Toggled (object sender, ToggledEventArgs e)
            {
            RareWords = e.Value;
            }
        #endregion



        [XmlAttribute]
        public bool SpecialScroll {get;set;} = false;
        }
    }
