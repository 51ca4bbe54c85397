using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Xamarin.Forms;
using Chinese.Interfaces;
using System.Linq;
using System.Windows.Input;
using System.Threading;

namespace Chinese.Parts.Classes
{
    #region DictionaryEntry.cs
    /// <summary>
    /// Entry bound to dictionary, study, radical, example, grammar and variant views. The
    /// upper-case properties hold stored column values; the mixed-case properties derive display
    /// text and spans from them and from App.Settings and App.Language.
    /// </summary>
    public class DictionaryEntry : MenuItem
    {
        #region Properties
        public string DICTIONARY_ID { get; set; }
        public bool IS_TRADITIONAL { get; set; }
        public bool STUDY { get; set; }
        public bool IS_SIMPLIFIED => !IS_TRADITIONAL;
        public string SIMPLIFIED { get; set; }
        public string TRADITIONAL { get; set; }
        public string PINYIN1 { get; set; }
        public string PINYIN2 { get; set; }
        public string PINYIN3 { get; set; }
        public string ZHUYIN { get; set; }
        bool favorite;
        public bool FAVORITE
        {
            get { return favorite; }
            set { favorite = value; NotifyPropertyChanged("FAVORITE"); NotifyPropertyChanged("FavoriteIcon"); NotifyPropertyChanged("CharacterColor"); }
        }
        long favorite_date;
        public long FAVORITE_DATE
        {
            get { return favorite_date; }
            set { favorite_date = value; NotifyPropertyChanged("FAVORITE_DATE"); NotifyPropertyChanged("FavoriteDate"); }
        }
        public String FavoriteDate { get
            {
                DateTime theDate = new DateTime(FAVORITE_DATE);
                return theDate.ToLongDateString() + " - " + theDate.ToShortTimeString();
            } }
        public String FavoriteIcon { get
            {
                if (!this.FAVORITE)
                {
                    return "\uF004";
                }
                else {
                    return "\uF7A9";
                }
            } }

        public bool IS_CURRENT { get; set; }

        string frenchUpdated;
        string french;
        public string FRENCH
        {
            // Built once on first read and cached, with the ", nom de famille <pinyin3>" suffix
            // removed. Setting FRENCH afterwards does not clear the cache, so a later read still
            // returns the first result. A null value gives "".
            get => frenchUpdated ?? (frenchUpdated = french?.Replace(", nom de famille " + PINYIN3?.ToLower(), "") ?? ""); set => french = value;
        }
        public string FRENCH_SORT { get; set; }

        string englishUpdated;
        string english;
        public string ENGLISH
        {
            // Same one-time cache as FRENCH, removing ", surname <pinyin3>". A new ENGLISH value
            // is not seen after the first read.
            get => englishUpdated ?? (englishUpdated = english?.Replace(", surname " + PINYIN3?.ToLower(), "") ?? ""); set => english = value;
        }
        public string ENGLISH_SORT { get; set; }
        public string ENGLISH_FRENCH
        {
            get
            {
                if (App.Language == Languages.French)
                {
                    return FRENCH;
                }
                else
                {
                    return ENGLISH;
                }
            }
        }
        public long PINYIN_RIGHT { get; set; }
        public long PINYIN_WRONG { get; set; }
        public long LAST_DRAWN { get; set; }
        public long LAST_DRAWN_DATE
        {
            get
            {
                long lastDrawnDate = this.LAST_DRAWN;

                // Zero means never drawn. It is replaced by the ticks of default(DateTime), which
                // are also zero, so the getter still returns 0 and IsWordVisible stays false
                // unless ADDED is set.
                if (lastDrawnDate == 0)
                {
                    lastDrawnDate = new DateTime().Ticks;
                }
                return lastDrawnDate;
            }
            // The setter writes LAST_DRAWN and only raises the visibility properties that depend
            // on it.
            set
            {
                this.LAST_DRAWN = value;
                NotifyPropertyChanged("IsCharacterVisible");
                NotifyPropertyChanged("IsWordVisible");
                NotifyPropertyChanged("IsPinyinProgressVisible");
            }
        }
        public bool ADDED { get; set; }
        string translations;
        public string Translations
        {
            get
            {
                // Cached on first read. If App.Language changes later, the text is not rebuilt.
                // "|" separates senses and becomes ", "; "#" becomes a plain comma. When the
                // preferred language is empty, the other language is used.
                if (translations == null)
                {
                    translations = "";
                    if (App.Language == Languages.French)
                    {
                        if (!string.IsNullOrEmpty(FRENCH?.Trim()))
                        {
                            translations = FRENCH?.Replace("|", ", ").Replace("#", ",").Trim();
                        }
                        else
                        {
                            translations = ENGLISH?.Replace("|", ", ").Replace("#", ",").Trim() ?? "";
                        }
                    }
                    if (App.Language == Languages.English)
                    {
                        if (!string.IsNullOrEmpty(ENGLISH?.Trim()))
                        {
                            translations = ENGLISH?.Replace("|", ", ").Replace("#", ",").Trim();
                        }
                        else
                        {
                            translations = FRENCH?.Replace("|", ", ").Replace("#", ",").Trim() ?? "";
                        }
                    }
                }
                return translations;
            }
        }
        List<DictionaryEntry> duplicates = new List<DictionaryEntry>();
        public List<DictionaryEntry> Duplicates
        {
            // Assigning a new list only raises MeaningGrid. MeaningGrid rebuilds its layout on
            // every read, but HtmlLabel keeps the layout it already built.
            get { return duplicates; } set { duplicates = value; NotifyPropertyChanged("MeaningGrid"); }
        }

        public bool ShowSeparator { get; set; } = true;

        /// <summary>
        /// Padding of a dictionary result row, by the word's length.
        /// </summary>
        public Thickness STYLE { get; set; }

        /// <summary>
        /// Whether a dictionary result row can be selected (the search tabs only).
        /// </summary>
        public bool SELECTABLE { get; set; }

        StackLayout meaningGrid;

        /// <summary>
        /// Rebuilt on every read. Entries are grouped by lower-cased PINYIN1, and each group
        /// becomes one "pinyin — meanings" label. A null PINYIN1 or PINYIN2 on any duplicate throws
        /// here.
        /// </summary>
        public StackLayout MeaningGrid
        {
            get
            {
                // This entry is put first so the group list always includes it. The insert changes
                // the shared Duplicates list in place.
                if (!duplicates.Contains(this))
                {
                    duplicates.Insert(0, this);
                }

                Dictionary<string, List<DictionaryEntry>> temp = new Dictionary<string, List<DictionaryEntry>>();
                foreach (DictionaryEntry d in duplicates)
                {
                    List<DictionaryEntry> studylist = new List<DictionaryEntry>();
                    // TryGetValue overwrites studylist, so the list allocated just above is never
                    // used. Within a group, entries keep the order of Duplicates until the sort
                    // below.
                    if (temp.TryGetValue(d.PINYIN1.ToLower(), out studylist))
                    {
                        studylist.Add(d);
                    }
                    else
                    {
                        temp.Add(d.PINYIN1.ToLower(), new List<DictionaryEntry>() { d });
                    }
                }
                meaningGrid = new StackLayout() { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, Spacing = 0, Orientation = StackOrientation.Vertical };
                foreach (string pinyin in temp.Keys)
                {
                    // Sorts by lower-cased numbered pinyin. For example, "hao3" sorts before
                    // "hao4". The first entry after sorting supplies the label's pinyin and its
                    // audio.
                    temp[pinyin].Sort((x, y) => string.Compare(x.PINYIN2.ToLower(), y.PINYIN2.ToLower()));
                    DictionaryEntry items = temp[pinyin][0];
                    string translation = "";
                    // Both branches add the first item's meaning in the current language. The loop
                    // after them skips that item again through the Contains check, since the text
                    // is already present.
                    if (temp[pinyin].Count <= 1)
                    {
                        if (App.Language == Languages.French)
                        {
                            if (!string.IsNullOrEmpty(items.FRENCH))
                            {
                                if (!translation.ToLower().Contains(items.FRENCH?.ToLower()))
                                {
                                    translation += (!string.IsNullOrEmpty(translation) ? " ; " : "") +
                                        items.FRENCH;
                                }
                            }
                        }
                        else if (App.Language == Languages.English)
                        {
                            if (!string.IsNullOrEmpty(items.ENGLISH))
                            {
                                if (!translation.ToLower().Contains(items.ENGLISH?.ToLower()))
                                {
                                    translation += (!string.IsNullOrEmpty(translation) ? " ; " : "") +
                                        items.ENGLISH;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (App.Language == Languages.French)
                        {
                            if (!string.IsNullOrEmpty(items.FRENCH))
                            {
                                if (!translation.ToLower().Contains(items.FRENCH?.ToLower()))
                                {
                                    translation += (!string.IsNullOrEmpty(translation) ? " ; " : "") +
                                        items.FRENCH;
                                }
                            }
                        }
                        else if (App.Language == Languages.English)
                        {
                            if (!string.IsNullOrEmpty(items.ENGLISH))
                            {
                                if (!translation.ToLower().Contains(items.ENGLISH?.ToLower()))
                                {
                                    translation += (!string.IsNullOrEmpty(translation) ? " ; " : "") +
                                        items.ENGLISH;
                                }
                            }
                        }
                    }

                    foreach (DictionaryEntry item in temp[pinyin])
                    {
                        if (App.Language == Languages.French)
                        {
                            if (!string.IsNullOrEmpty(item.FRENCH))
                            {
                                // Dedup is a case-insensitive substring test, not a whole-word
                                // test. A meaning that appears inside an earlier one is dropped.
                                // For example, "go" is dropped after "go out".
                                if (!translation.ToLower().Contains(item.FRENCH?.ToLower()))
                                {
                                    translation += (!string.IsNullOrEmpty(translation) ? " ; " : "") +
                                        item.FRENCH;
                                }
                            }
                        }
                        else if (App.Language == Languages.English)
                        {
                            if (!string.IsNullOrEmpty(item.ENGLISH))
                            {
                                if (!translation.ToLower().Contains(item.ENGLISH?.ToLower()))
                                {
                                    translation += (!string.IsNullOrEmpty(translation) ? " ; " : "") +
                                        item.ENGLISH;
                                }
                            }
                        }
                    }
                    // Surname cleanup runs only when the text has several parts. Parts that equal
                    // "surname <pinyin3>", or that start with "(surname <pinyin3>", are removed,
                    // along with the French forms. The rebuilt text is lower-case and joined with
                    // ", ".
                    if(translation.Contains(",") || translation.Contains(";"))
                    {
                        if (translation.ToLower().Trim().Contains("surname " + items.PINYIN3.ToLower()) || translation.ToLower().Trim().Contains("nom de famille " + items.PINYIN3.ToLower()))
                        {
                            string[] bug = translation.ToLower().Split(',', ';');
                            translation = "";
                            foreach (string b in bug)
                            {
                                if(b.Trim() != "nom de famille " + items.PINYIN3.ToLower() &&
                                    b.Trim() != "surname " + items.PINYIN3.ToLower() &&
                                    !b.Trim().StartsWith("(nom de famille " + items.PINYIN3.ToLower()) &&
                                    !b.Trim().StartsWith("(surname " + items.PINYIN3.ToLower()) &&
                                    !translation.Contains(b))
                                {
                                    translation += (string.IsNullOrEmpty(translation) ? "" : ", ") + b.Trim();
                                }
                            }
                        }
                    }
                    // If a single-entry group ended up empty, fall back to the other language.
                    // This covers an empty meaning or a meaning that was only a surname. It does
                    // not happen for groups with several entries.
                    if (string.IsNullOrEmpty(translation.Trim()) && temp[pinyin].Count == 1)
                    {
                        foreach (DictionaryEntry item in temp[pinyin])
                        {
                            if (App.Language == Languages.French)
                            {
                                if (!string.IsNullOrEmpty(item.FRENCH) && !translation.Contains(item.FRENCH))
                                {
                                    translation += (!string.IsNullOrEmpty(translation) ? " ; " : "") +
                                        item.FRENCH;
                                }
                                else if (!string.IsNullOrEmpty(item.ENGLISH) && !translation.Contains(item.ENGLISH))
                                {
                                    translation += (!string.IsNullOrEmpty(translation) ? " ; " : "") +
                                        item.ENGLISH;
                                }
                            }
                            else if (App.Language == Languages.English)
                            {
                                if (!string.IsNullOrEmpty(item.ENGLISH) && !translation.Contains(item.ENGLISH))
                                {
                                    translation += (!string.IsNullOrEmpty(translation) ? " ; " : "") +
                                        item.ENGLISH;
                                }
                                else if (!string.IsNullOrEmpty(item.FRENCH) && !translation.Contains(item.FRENCH))
                                {
                                    translation += (!string.IsNullOrEmpty(translation) ? " ; " : "") +
                                        item.FRENCH;
                                }
                            }
                        }
                    }
                    if (!String.IsNullOrEmpty(translation.Trim()))
                    {
                        Label label = new Label()
                        {
                            HorizontalTextAlignment = TextAlignment.Start,
                            VerticalOptions = LayoutOptions.Center,
                            Margin = new Thickness(5, 4)
                        };
                        FormattedString formattedString = new FormattedString();
                        formattedString.Spans.Add(new Span()
                        {
                            Text = temp[pinyin][0].PINYIN1.ToLower(),
                            TextColor = (Color)Application.Current.Resources["defaultTextColor"],
                            FontSize = 15,
                            FontAttributes = FontAttributes.Bold
                        });
                        formattedString.Spans.Add(new Span()
                        {
                            Text = " " + Utils.LongDash + " " + translation,
                            TextColor = (Color)Application.Current.Resources["lightTextColor"],
                            FontSize = 15
                        });
                        label.FormattedText = formattedString;

                        // The flag also gates tap-to-play, so a grid without separators has no
                        // audio on tap.
                        if(ShowSeparator)
                        {
                            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer
                            {
                                NumberOfTapsRequired = 1,
                                CommandParameter = new object[] { }
                            };
                            tapGestureRecognizer.Command = new Command((t) =>
                            {
                                // This captures the group's dictionary. Every tap plays the first
                                // entry after sorting, whichever line was tapped.
                                Utils.PlayAudio(temp[pinyin][0].PINYIN2, temp[pinyin][0].SIMPLIFIED, true);
                            });
                            label.GestureRecognizers.Add(tapGestureRecognizer);
                        }
                        

                        

                        meaningGrid.Children.Add(label);
                        // A separator is added after every group except the last key. An empty
                        // last group leaves a trailing separator.
                        if (pinyin != temp.Keys.ToList()[temp.Count - 1])
                        {
                            if (ShowSeparator)
                            {
                                SeparatorView separatorView = new SeparatorView() { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.End };
                                meaningGrid.Children.Add(separatorView);
                            }
                        }
                    }
                }

                return meaningGrid;
            }
        }
        Forms9Patch.Label htmlLabel;
        /// <summary>
        /// Built once and cached. Later changes to Duplicates, language or theme are not reflected.
        /// The grouping and meaning rules match MeaningGrid, but the output is HTML for a
        /// Forms9Patch label.
        /// </summary>
        public Forms9Patch.Label HtmlLabel
        {
            get
            {
                string HtmlText = "";
                if(htmlLabel == null)
                {
                    htmlLabel = new Forms9Patch.Label()
                    {
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Margin = new Thickness(5, 4),
                        LineBreakMode = LineBreakMode.WordWrap
                    };
                    if (!duplicates.Contains(this))
                    {
                        duplicates.Insert(0, this);
                    }

                    Dictionary<string, List<DictionaryEntry>> temp = new Dictionary<string, List<DictionaryEntry>>();
                    foreach (DictionaryEntry d in duplicates)
                    {
                        List<DictionaryEntry> studylist = new List<DictionaryEntry>();
                        if (temp.TryGetValue(d.PINYIN1.ToLower(), out studylist))
                        {
                            studylist.Add(d);
                        }
                        else
                        {
                            temp.Add(d.PINYIN1.ToLower(), new List<DictionaryEntry>() { d });
                        }
                    }
                    foreach (string pinyin in temp.Keys)
                    {
                        temp[pinyin].Sort((x, y) => string.Compare(x.PINYIN2.ToLower(), y.PINYIN2.ToLower()));
                        DictionaryEntry items = temp[pinyin][0];
                        string translation = "";
                        if (temp[pinyin].Count <= 1)
                        {
                            if (App.Language == Languages.French)
                            {
                                if (!string.IsNullOrEmpty(items.FRENCH))
                                {
                                    if (!translation.ToLower().Contains(items.FRENCH?.ToLower()))
                                    {
                                        translation += (!string.IsNullOrEmpty(translation) ? " ; " : "") +
                                            items.FRENCH;
                                    }
                                }
                            }
                            else if (App.Language == Languages.English)
                            {
                                if (!string.IsNullOrEmpty(items.ENGLISH))
                                {
                                    if (!translation.ToLower().Contains(items.ENGLISH?.ToLower()))
                                    {
                                        translation += (!string.IsNullOrEmpty(translation) ? " ; " : "") +
                                            items.ENGLISH;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (App.Language == Languages.French)
                            {
                                if (!string.IsNullOrEmpty(items.FRENCH))
                                {
                                    if (!translation.ToLower().Contains(items.FRENCH?.ToLower()))
                                    {
                                        translation += (!string.IsNullOrEmpty(translation) ? " ; " : "") +
                                            items.FRENCH;
                                    }
                                }
                            }
                            else if (App.Language == Languages.English)
                            {
                                if (!string.IsNullOrEmpty(items.ENGLISH))
                                {
                                    if (!translation.ToLower().Contains(items.ENGLISH?.ToLower()))
                                    {
                                        translation += (!string.IsNullOrEmpty(translation) ? " ; " : "") +
                                            items.ENGLISH;
                                    }
                                }
                            }
                        }

                        foreach (DictionaryEntry item in temp[pinyin])
                        {
                            if (App.Language == Languages.French)
                            {
                                if (!string.IsNullOrEmpty(item.FRENCH))
                                {
                                    if (!translation.ToLower().Contains(item.FRENCH?.ToLower()))
                                    {
                                        translation += (!string.IsNullOrEmpty(translation) ? " ; " : "") +
                                            item.FRENCH;
                                    }
                                }
                            }
                            else if (App.Language == Languages.English)
                            {
                                if (!string.IsNullOrEmpty(item.ENGLISH))
                                {
                                    if (!translation.ToLower().Contains(item.ENGLISH?.ToLower()))
                                    {
                                        translation += (!string.IsNullOrEmpty(translation) ? " ; " : "") +
                                            item.ENGLISH;
                                    }
                                }
                            }
                        }
                        if (translation.Contains(",") || translation.Contains(";"))
                        {
                            if (translation.ToLower().Trim().Contains("surname " + items.PINYIN3.ToLower()) || translation.ToLower().Trim().Contains("nom de famille " + items.PINYIN3.ToLower()))
                            {
                                string[] bug = translation.ToLower().Split(',', ';');
                                translation = "";
                                foreach (string b in bug)
                                {
                                    if (b.Trim() != "nom de famille " + items.PINYIN3.ToLower() &&
                                        b.Trim() != "surname " + items.PINYIN3.ToLower() &&
                                        !b.Trim().StartsWith("(nom de famille " + items.PINYIN3.ToLower()) &&
                                        !b.Trim().StartsWith("(surname " + items.PINYIN3.ToLower()) &&
                                        !translation.Contains(b))
                                    {
                                        translation += (string.IsNullOrEmpty(translation) ? "" : ", ") + b.Trim();
                                    }
                                }
                            }
                        }
                        if (string.IsNullOrEmpty(translation.Trim()) && temp[pinyin].Count == 1)
                        {
                            foreach (DictionaryEntry item in temp[pinyin])
                            {
                                if (App.Language == Languages.French)
                                {
                                    if (!string.IsNullOrEmpty(item.FRENCH) && !translation.Contains(item.FRENCH))
                                    {
                                        translation += (!string.IsNullOrEmpty(translation) ? " ; " : "") +
                                            item.FRENCH;
                                    }
                                    else if (!string.IsNullOrEmpty(item.ENGLISH) && !translation.Contains(item.ENGLISH))
                                    {
                                        translation += (!string.IsNullOrEmpty(translation) ? " ; " : "") +
                                            item.ENGLISH;
                                    }
                                }
                                else if (App.Language == Languages.English)
                                {
                                    if (!string.IsNullOrEmpty(item.ENGLISH) && !translation.Contains(item.ENGLISH))
                                    {
                                        translation += (!string.IsNullOrEmpty(translation) ? " ; " : "") +
                                            item.ENGLISH;
                                    }
                                    else if (!string.IsNullOrEmpty(item.FRENCH) && !translation.Contains(item.FRENCH))
                                    {
                                        translation += (!string.IsNullOrEmpty(translation) ? " ; " : "") +
                                            item.FRENCH;
                                    }
                                }
                            }
                        }
                        if (!String.IsNullOrEmpty(translation.Trim()))
                        {
                            // Each group is a bold pinyin font tag plus the meaning in the light
                            // colour. "<br>" comes before every group except the first. Sizes use
                            // the platform default Label size.
                            HtmlText += string.Format(
                                "{0}<font color='{1}' size='{2}px'><b>{3}</b></font><font color='{4}' size='{5}px'>{6}</font>",
                                !string.IsNullOrEmpty(HtmlText) ? "<br>" : "",
                                ((Color)Application.Current.Resources["defaultTextColor"]).ToHex(),
                                Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                                temp[pinyin][0].PINYIN1.ToLower(),
                                ((Color)Application.Current.Resources["lightTextColor"]).ToHex(),
                                Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                                " " + Utils.LongDash + " " + translation
                                );

                        }

                    }
                    // The six trailing spaces are appended to the HTML text exactly as stored.
                    htmlLabel.HtmlText = HtmlText + "      ";
                }
                return htmlLabel;
            }
        }
        public bool HtmlDefinitionLineBreak { get; set; }
        string htmlDefinition;
        /// <summary>
        /// Built once and cached until the setter writes null. The builder appends to the backing
        /// field, so every "is it empty" check refers to text built earlier in this same pass. Any
        /// exception is logged, and whatever HTML was built so far is kept.
        /// </summary>
        public string HtmlDefinition
        {
            get
            {
                if (htmlDefinition == null)
                {
                    try
                    {
                        // iOS gets an absolute pixel size; other platforms use 1em of the label's
                        // own font.
                        string size = Device.RuntimePlatform == "iOS" ? (((int)Device.GetNamedSize(NamedSize.Default, typeof(Label))).ToString() + "px") : "1em";
                        int l = 1;
                        string newFullTranslation = "";

                        // If every entry in List shares the same pinyin and meaning, they are
                        // shown once. The other forms are joined with "/", for example "發/髮", and
                        // the key loop stops after the first entry.
                        if (this.List.Count > 1) 
                        {
                            if (this.List.Values.Select(x => x.PINYIN1 + (App.Language == Languages.French ? x.FRENCH : x.ENGLISH)).Distinct().Count() == 1)
                            {
                                newFullTranslation = string.Join("/", this.List.Values.Select(x => (this.IS_TRADITIONAL ? x.SIMPLIFIED : x.TRADITIONAL)).Distinct());
                            }
                        }

                        foreach (string key in List.Keys)
                        {
                            DictionaryEntry item = List[key];
                            List<string> pinyin = new List<string>();
                            // A "|" in PINYIN1 marks several readings on one entry. The index of
                            // each reading is also used to pick the matching "|"-separated
                            // meaning. With zhuyin on, ZHUYIN must have as many parts as PINYIN1.
                            if (!item.PINYIN1.Contains("|"))
                            {
                                if (!App.Settings.TranscriptionZhuyin)
                                {
                                    pinyin.Add(item.PINYIN1);
                                }
                                else
                                {
                                    pinyin.Add(item.ZHUYIN);
                                }
                            }
                            else
                            {
                                if (!App.Settings.TranscriptionZhuyin)
                                {
                                    pinyin = item.PINYIN1.Split('|').ToList();
                                }
                                else
                                {
                                    pinyin = item.ZHUYIN.Split('|').ToList();
                                }

                            }

                            // Circled numbers such as ①② go in front of each entry only when
                            // several distinct entries are listed, and never while drawing. l
                            // counts up over every numbered item. It must stay within the range of
                            // Utils.RoundNumbers.
                            if (!IsDrawing && List.Count > 1 && string.IsNullOrEmpty(newFullTranslation))
                            {
                                // When the other form will follow in 〔〕, no space is added after
                                // the number.
                                string space= (App.Settings.ShowDictionaryOtherCharacter &&
                                        ((!this.IS_TRADITIONAL && this.SIMPLIFIED != item.TRADITIONAL) ||
                                        (this.IS_TRADITIONAL && this.TRADITIONAL != item.SIMPLIFIED))?"":" ");
                                this.htmlDefinition += ((HtmlDefinitionLineBreak && !string.IsNullOrEmpty(this.htmlDefinition)?"<br>":(l > 1?" ":"")) +
                                                                        "<font color='" + (((Color)Application.Current.Resources["writingColor"]).ToHex()) + "' size='" + size + "'>" + Utils.RoundNumbers[l++] + space + "</font>");


                                if (App.Settings.ShowDictionaryOtherCharacter)
                                {
                                    if (!this.IS_TRADITIONAL)
                                    {
                                        if (this.SIMPLIFIED != item.TRADITIONAL)
                                        {
                                            this.htmlDefinition +=
                                                                     "<font color='" + (((Color)Application.Current.Resources["accentTextColor"]).ToHex()) + "' size='" + size + "'>〔" + (string.IsNullOrEmpty(newFullTranslation) ? item.TRADITIONAL : newFullTranslation) + "〕</font>";
                                        }

                                    }
                                    else
                                    {
                                        if (this.TRADITIONAL != item.SIMPLIFIED)
                                        {
                                            this.htmlDefinition +=
                                                                    "<font color='" + (((Color)Application.Current.Resources["accentTextColor"]).ToHex()) + "' size='" + size + "'>〔" + (string.IsNullOrEmpty(newFullTranslation) ? item.SIMPLIFIED : newFullTranslation) + "〕</font>";
                                        }
                                    }
                                }
                            }


                            // This only sets HasOtherCharacter, using the same "other form
                            // differs" rule. It runs even while drawing.
                            if (App.Settings.ShowDictionaryOtherCharacter && List.Count > 1)
                            {
                                if (this.List.Values.Select(x => x.PINYIN1 + (App.Language == Languages.French ? x.FRENCH : x.ENGLISH)).Distinct().Count() > 1)
                                {
                                    if (!this.IS_TRADITIONAL)
                                    {
                                        if (this.SIMPLIFIED != item.TRADITIONAL)
                                        {
                                            this.HasOtherCharacter = true;
                                        }

                                    }
                                    else
                                    {
                                        if (this.TRADITIONAL != item.SIMPLIFIED)
                                        {
                                            this.HasOtherCharacter = true;
                                        }
                                    }
                                }
                            }
                            int p = 0;
                            // With line breaks on, pinyin and meaning are separated by a long
                            // dash; otherwise by a space.
                            string space2 = HtmlDefinitionLineBreak ? " " + Utils.LongDash + " " : " ";
                            foreach (string pin in pinyin)
                            {
                                string englishOrFrench = "";
                                if (App.Settings.ShowDictionaryTranslation)
                                {
                                    // FRENCH and ENGLISH must have at least p+1 "|" parts.
                                    // Otherwise the index throws, the catch logs it, and the
                                    // definition is cut short.
                                    string french = item.FRENCH.Split('|')[p];
                                    string english = item.ENGLISH.Split('|')[p];

                                    if (App.Language == Languages.French)
                                    {
                                        if (!string.IsNullOrEmpty(french))
                                        {
                                            if (englishOrFrench?.ToLower().Contains(french.ToLower()) == false)
                                            {
                                                englishOrFrench += (!string.IsNullOrEmpty(englishOrFrench) ? "; " : "") + french;
                                            }
                                        }
                                    }
                                    else if (App.Language == Languages.English)
                                    {
                                        if (!string.IsNullOrEmpty(english))
                                        {
                                            if (englishOrFrench?.ToLower().Contains(english.ToLower()) == false)
                                            {
                                                englishOrFrench += (!string.IsNullOrEmpty(englishOrFrench) ? "; " : "") + english;
                                            }
                                        }
                                    }

                                    // If the meaning in the current language is empty, the other
                                    // language is used for this reading.
                                    if (string.IsNullOrEmpty(englishOrFrench))
                                    {
                                        if (App.Language == Languages.English)
                                        {
                                            if (!string.IsNullOrEmpty(french))
                                            {
                                                if (englishOrFrench?.ToLower().Contains(french.ToLower()) == false)
                                                {
                                                    englishOrFrench += (!string.IsNullOrEmpty(englishOrFrench) ? "; " : "") + french;
                                                }
                                            }
                                        }
                                        else if (App.Language == Languages.French)
                                        {
                                            if (!string.IsNullOrEmpty(english))
                                            {
                                                if (englishOrFrench?.ToLower().Contains(english.ToLower()) == false)
                                                {
                                                    englishOrFrench += (!string.IsNullOrEmpty(englishOrFrench) ? "; " : "") + english;
                                                }
                                            }
                                        }
                                    }
                                }
                                // Unnumbered layout is used for a single reading, for several
                                // entries, or for a merged form. Numbering by reading applies only
                                // to one entry that has several readings.
                                if (pinyin.Count == 1 || List.Count > 1 || !string.IsNullOrEmpty(newFullTranslation))
                                {

                                    if (App.Settings.ShowDictionaryPinyin && App.Settings.ShowDictionaryTranslation && !IsDrawing)
                                    {
                                        if (!HtmlDefinitionLineBreak && p > 0)
                                        {
                                            this.htmlDefinition += " ";
                                        }
                                        this.htmlDefinition += ((HtmlDefinitionLineBreak && ((!string.IsNullOrEmpty(this.htmlDefinition) && List.Count == 1) || p > 0) ? "<br>" : "") +
                                        "<font color='" + (((Color)Application.Current.Resources["defaultTextColor"]).ToHex()) + "' size='" + size + "'><b>" + pin.ToLower() + "</b></font>" +
                                      "<font color='" + (((Color)Application.Current.Resources["lightTextColor"]).ToHex()) + "' size='" + size + "'>" + space2 +
                                        englishOrFrench + "</font>").Trim();
                                    }
                                    else if (App.Settings.ShowDictionaryPinyin && !IsDrawing)
                                    {
                                        this.htmlDefinition += ((HtmlDefinitionLineBreak && ((!string.IsNullOrEmpty(this.htmlDefinition) && List.Count == 1) || p > 0) ? " " : "") +
                                       "<font color='" + (((Color)Application.Current.Resources["defaultTextColor"]).ToHex()) + "' size='" + size + "'><b>" + pin.ToLower() + "</b></font>").Trim();
                                    }
                                    else if (App.Settings.ShowDictionaryTranslation)
                                    {
                                        if (!HtmlDefinitionLineBreak)
                                        {
                                            this.htmlDefinition += " ";
                                        }
                                        this.htmlDefinition +=
                                       (HtmlDefinitionLineBreak && ((!string.IsNullOrEmpty(this.htmlDefinition) && List.Count == 1) || p > 0) ? "<br>" : "") +
                                       "<font color='" + (((Color)Application.Current.Resources["lightTextColor"]).ToHex()) + "' size='" + size + "'>" +
                                        englishOrFrench + "</font>";
                                    }
                                }
                                else
                                {
                                    if (App.Settings.ShowDictionaryPinyin && App.Settings.ShowDictionaryTranslation && !IsDrawing)
                                    {
                                        if (!HtmlDefinitionLineBreak && p > 0)
                                        {
                                            this.htmlDefinition += " ";
                                        }
                                        this.htmlDefinition +=
                                        (HtmlDefinitionLineBreak && !string.IsNullOrEmpty(this.htmlDefinition) ? "<br>" : "") +
                                                                               "<font color='" + (((Color)Application.Current.Resources["writingColor"]).ToHex())
                                       + "' size='" + size + "'>" + Utils.RoundNumbers[l++] + " </font>" +
                                                                       "<font color='" + (((Color)Application.Current.Resources["defaultTextColor"]).ToHex()) + "' size='" + size + "'><b>" + pin.ToLower() +
                                                                       "</b></font>" +
                                       "<font color='" + (((Color)Application.Current.Resources["lightTextColor"]).ToHex()) + "' size='" + size + "'>" + space2 +
                                       englishOrFrench
                                       + "</font>";

                                    }
                                    else if (App.Settings.ShowDictionaryPinyin && !IsDrawing)
                                    {
                                        this.htmlDefinition +=
                                       (HtmlDefinitionLineBreak && !string.IsNullOrEmpty(this.htmlDefinition) ? " " : "") +
                                       "<font color='" + (((Color)Application.Current.Resources["writingColor"]).ToHex())
                                       + "' size='" + size + "'>" + Utils.RoundNumbers[l++] + " </font>" +
                                                                       "<font color='" + (((Color)Application.Current.Resources["defaultTextColor"]).ToHex()) + "' size='" + size + "'><b>" + pin.ToLower() +
                                                                       "</b></font>";
                                    }
                                    else if (App.Settings.ShowDictionaryTranslation)
                                    {
                                        if (!HtmlDefinitionLineBreak)
                                        {
                                            this.htmlDefinition += " ";
                                        }
                                        if (!IsDrawing)
                                        {
                                            this.htmlDefinition +=
                                            (HtmlDefinitionLineBreak && !string.IsNullOrEmpty(this.htmlDefinition) ? "<br>" : "") +
                                                                                   "<font color='" + (((Color)Application.Current.Resources["writingColor"]).ToHex())
                                           + "' size='" + size + "'>" + Utils.RoundNumbers[l++] + " </font>" +
                                           "<font color='" + (((Color)Application.Current.Resources["lightTextColor"]).ToHex()) + "' size='" + size + "'>" +
                                           englishOrFrench
                                           + "</font>";
                                        }
                                        else
                                        {
                                            this.htmlDefinition +=
                                            (HtmlDefinitionLineBreak && !string.IsNullOrEmpty(this.htmlDefinition) ? "<br>" : "") +
                                           "<font color='" + (((Color)Application.Current.Resources["lightTextColor"]).ToHex()) + "' size='" + size + "'>" +
                                           englishOrFrench
                                           + "</font>";
                                        }
                                    }
                                }
                                p++;
                            }
                            // When all entries share pinyin and meaning, one pass is enough; the
                            // rest would repeat it.
                            if (!string.IsNullOrEmpty(newFullTranslation))
                            {
                                break;
                            }
                        }

                        

                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("------------------------------" + this.SIMPLIFIED + "/" + e.ToString());
                    }
                }
                return htmlDefinition?.Trim();
            }
            set { htmlDefinition = value; }
        }
        string character;
        public string Character
        {
            get
            {
                // An explicitly set Character wins. Otherwise the script chosen by IS_TRADITIONAL
                // is used, falling back to the other script when it is null.
                if (this.IsTraditional) return character ?? this.TRADITIONAL ?? this.SIMPLIFIED;
                return character ?? this.SIMPLIFIED ?? this.TRADITIONAL;
            }
            set
            {
                character = value;
                NotifyPropertyChanged("Character");
            }
        }
        string simplifiedTraditional;
        public string SimplifiedTraditional
        {
            get
            {
                // Cached on first read. The text is all other-script forms from List, plus this
                // entry's own form, joined by "/". Duplicates are removed with Distinct and a
                // substring check.
                if (simplifiedTraditional == null)
                {
                    string traditional = "";
                    if (!this.IS_TRADITIONAL)
                    {
                        if (this.List.Values.ToList().FirstOrDefault(x => x.SIMPLIFIED != x.TRADITIONAL) != null)
                        {
                            traditional += string.Join("/", this.List.Values.ToList().Where(x => x.SIMPLIFIED != x.TRADITIONAL).Select(x => x.TRADITIONAL?.Trim()).Distinct());
                        }
                        if (this.SIMPLIFIED != this.TRADITIONAL)
                        {
                            // A substring check, so a form already inside a longer one is not
                            // added again.
                            if (!traditional.Contains(this.TRADITIONAL))
                            {
                                traditional += (string.IsNullOrEmpty(traditional) ? "" : "/") + this.TRADITIONAL;
                            }
                        }
                    }
                    else
                    {
                        if (this.List.Values.ToList().FirstOrDefault(x => x.SIMPLIFIED != x.TRADITIONAL) != null)
                        {
                            traditional += string.Join("/", this.List.Values.ToList().Where(x => x.SIMPLIFIED != x.TRADITIONAL).Select(x => x.SIMPLIFIED?.Trim()).Distinct());
                        }
                        if (this.SIMPLIFIED != this.TRADITIONAL)
                        {
                            if (!traditional.Contains(this.SIMPLIFIED))
                            {
                                traditional += (string.IsNullOrEmpty(traditional) ? "" : "/") + this.SIMPLIFIED;
                            }
                        }
                    }
                    simplifiedTraditional = traditional;
                }
                return simplifiedTraditional;
            }
        }
        public string SimplifiedTraditionalLabel
        {
            get
            {
                // The label names the other script: simplified when traditional is shown,
                // traditional otherwise.
                if (this.IsTraditional) return "简化:";
                return "繁体:";
            }
        }
        public bool IsCharacterVisible
        {
            get { return true; }
        }
        bool? isTraditionalVisible;
        public bool? IsTraditionalVisible
        {
            get
            {
                // True if this entry's scripts differ after trimming, or if any entry in List
                // differs.
                if (isTraditionalVisible == null)
                {
                    isTraditionalVisible = SIMPLIFIED?.Trim() != TRADITIONAL?.Trim() ||
                        List.Values.ToList().Exists(x => x.SIMPLIFIED != x.TRADITIONAL);
                }
                return isTraditionalVisible.Value;
            }
        }
        /// <summary>
        /// This shares the cache with IsTraditionalVisible, so whichever is read first decides the
        /// value for both. Here it is true only when this entry differs and no other entry in List
        /// differs.
        /// </summary>
        public bool IsTraditionalVisibleRevision
        {
            get
            {
                if (isTraditionalVisible == null)
                {
                    isTraditionalVisible = SIMPLIFIED?.Trim() != TRADITIONAL?.Trim() &&
                        !List.Values.ToList().Exists(x => x.DICTIONARY_ID != DICTIONARY_ID && x.SIMPLIFIED != x.TRADITIONAL);
                }
                return isTraditionalVisible.Value;
            }
        }

        #endregion
        #region Sound
        public ICommand PinyinCommand { get; private set; }

        public void OnPinyinCommand()
        {
            // A single character plays recorded audio by its numbered pinyin. Longer words go to
            // the platform text-to-speech on a pool thread, so the UI does not wait. A null
            // SIMPLIFIED throws.
            if (SIMPLIFIED.Length == 1)
            {
                Utils.PlayAudio(PINYIN2, SIMPLIFIED, true);
            }
            else
            {
                ThreadPool.QueueUserWorkItem((_) =>
                {
                    DependencyService.Get<ITextToSpeech>().Speak(SIMPLIFIED, null);
                });
            }
        }
        #endregion
        #region Grammar
        public Action OtherFormAction { get; set; }
        public ICommand OtherFormCommand { get; private set; }
        public void OnOtherFormCommand()
        {
            OtherFormAction?.Invoke();
        }
        public ICommand ShowChineseCommand { get; private set; }
        public void OnShowChineseCommand()
        {
            ShowChinese?.Invoke();
        }
        public bool IsComponent { get; set; }
        #endregion

        #region Additional Petite Carte

        public string Radical => RADICAL;
        public string Decomposition => DECOMPOSITION;
        string etymologyType;
        public string EtymologyType
        {
            // The three known ETYMOLOGY_TYPE values map to French labels. Any other value,
            // including null, passes through unchanged.
            get => (etymologyType ?? ETYMOLOGY_TYPE) switch
                {
                    "ideographic" => "Idéographique",
                    "pictographic" => "Pictographique",
                    "pictophonetic" => "Pictophonétique",
                    var other => other,
                };
            set
            {
                etymologyType = value;
                NotifyPropertyChanged("EtymologyType");
                NotifyPropertyChanged("IsVisibleEtymology");
            }
        }
        /// <summary>
        /// Always false, so etymology stays hidden whatever EtymologyType holds.
        /// </summary>
        public bool IsVisibleEtymology => false;
        string etymologyPhonetic;

        public string EtymologyPhonetic
        {
            get => etymologyPhonetic ?? ETYMOLOGY_PHONETIC;
            set { etymologyPhonetic = value; NotifyPropertyChanged("EtymologyPhonetic"); NotifyPropertyChanged("IsVisiblePhonetic"); }
        }
        public bool IsVisiblePhonetic => !string.IsNullOrEmpty(EtymologyPhonetic);
        string etymologySemantic;
        public string EtymologySemantic
        {
            get => etymologySemantic ?? ETYMOLOGY_SEMANTIC;
            set
            {
                etymologySemantic = value;
                NotifyPropertyChanged("EtymologySemantic");
                NotifyPropertyChanged("IsVisibleSemantic");
            }
        }
        public bool IsVisibleSemantic => !string.IsNullOrEmpty(EtymologySemantic);
        string etymologyHint;
        public string EtymologyHint
        {
            get => etymologyHint ?? ETYMOLOGY_HINT;
            set { etymologyHint = value; NotifyPropertyChanged("EtymologyHint"); }
        }
        public string Matches { get; set; }
        public bool IsVisibleDecomposition
        {
            get
            {
                // Entries grouped under "Composants" never show the decomposition.
                if (this.GroupName != "Composants") return !string.IsNullOrEmpty(Radical?.Trim());
                return false;
            }
        }
        #endregion
        #region Radical/Components
        string components;
        string radicals;
        public string CHARACTER { get; set; }
        public string DATA { get; set; }
        public string RADICAL { get; set; }
        public string DECOMPOSITION { get; set; }
        public string ETYMOLOGY_TYPE { get; set; }
        public string ETYMOLOGY_PHONETIC { get; set; }
        public string ETYMOLOGY_SEMANTIC { get; set; }
        public string ETYMOLOGY_HINT { get; set; }
        public string MATCHES { get; set; }
        public string STUDY_ID { get; set; }
        public int DRAWING_LEVEL { get; set; }
        public long LAST_PINYIN { get; set; }
        public int PINYIN_LEVEL { get; set; }
        public int NB_STROKE { get; set; }
        /// <summary>
        /// Levels run from 0 to 10 each. With tone learning and combined progress on, the sum is
        /// out of 20. For example, 6 drawing and 4 pinyin give 50.0. Otherwise drawing alone
        /// counts, out of 10, so 6 gives 60.0.
        /// </summary>
        public double Level
        {
            get { return App.Settings.LearnTone && App.Settings.CombineProgression ? ((DRAWING_LEVEL + PINYIN_LEVEL) * 1.0 / 20.0 * 100.0) : ((DRAWING_LEVEL) * 1.0 / 10.0 * 100.0); }
        }
        public double PinyinLevel { get { return ((PINYIN_LEVEL) * 1.0 / 10.0 * 100.0); } }
        public double LevelCombined { get { return ((DRAWING_LEVEL + PINYIN_LEVEL) * 1.0 / 20.0 * 100.0); } }

        public bool IsVisibleDefinitionProgressBar
        {
            get { return LAST_DRAWN_DATE > 0 || LAST_PINYIN > 0; }
        }

        public bool IsWordVisible
        {
            get { return ADDED || LAST_DRAWN_DATE > 0; }
        }
        public bool IsPinyinProgressVisible
        {
            get { return IsWordVisible && !App.Settings.CombineProgression && App.Settings.LearnTone; }
        }
        public double WordProgressOpacity { get { return IsWordVisible ? 0.6 : 0; } }
        public double PinyinProgressOpacity { get { return IsPinyinProgressVisible ? 0.6 : 0; } }

        public bool IsExample { get; set; }
        #endregion

        public Color ProgressColor
        {
            get { return App.Settings.CombineProgression && App.Settings.LearnTone ? (Color)Application.Current.Resources["levelColor"] : (Color)Application.Current.Resources["writingColor"]; }
        }

        public ImageSource KeyImage
        {
            get { return ImageSource.FromFile(Utils.Device.OS == Utils.TargetPlatform.iOS ? "key" : "key.png"); }
        }
        public ImageSource TypeImage
        {
            get { return ImageSource.FromFile(Utils.Device.OS == Utils.TargetPlatform.iOS ? "info" : "info.png"); }
        }
        public ImageSource PhoneticImage
        {
            get { return ImageSource.FromFile(Utils.Device.OS == Utils.TargetPlatform.iOS ? "audio" : "audio.png"); }
        }
        public ImageSource SemanticImage
        {
            get { return ImageSource.FromFile(Utils.Device.OS == Utils.TargetPlatform.iOS ? "picto" : "picto.png"); }
        }

        bool isVisibleView = true;

        public bool IsVisibleView
        {
            get { return isVisibleView; }
            set { isVisibleView = value; NotifyPropertyChanged("IsVisibleView"); }
        }

        /// <summary>
        /// The getter reads IS_TRADITIONAL, but the setter never writes it. It only clears the
        /// cached spans and raises their change events.
        /// </summary>
        public bool IsTraditional
        {
            get => IS_TRADITIONAL;
            set
            {
                exampleSpans = null;
                traditionalCharacterSpans = null;
                simplifiedTraditionalSpans = null;
                translationSpans = null;

                NotifyPropertyChanged("IsTraditional");
                NotifyPropertyChanged("ExampleSpans");
                NotifyPropertyChanged("TraditionalCharacterSpans");
                NotifyPropertyChanged("SimplifiedTraditionalSpans");
                NotifyPropertyChanged("TranslationSpans");
                NotifyPropertyChanged("IsExampleVisible");
            }
        }

        bool isTreeVisible = true;
        public bool IsTreeVisible
        {
            get { return isTreeVisible; }
            set { isTreeVisible = value; NotifyPropertyChanged("IsTreeVisible"); }
        }

        
        bool isTreeBottomVisible = true;
        public bool IsTreeBottomVisible
        {
            get { return isTreeBottomVisible; }
            set { isTreeBottomVisible = value; NotifyPropertyChanged("IsTreeBottomVisible"); }
        }

        public bool IsTreeJoinVisible { get; set; }

        public Thickness Margin
        {
            get { return !isTreeVisible ? new Thickness(4, 6, 4, 4) : new Thickness(4, 6, 4, 0); }
        }

        public Thickness InnerMargin
        {
            get { return (Thickness)Application.Current.Resources["groupInnerMargin"]; }
        }

        public string ShowMoreMessage { get { return Localization.Language[App.Language].LoadMore; } }
        public bool ShowMoreList { get; set; }
        public bool CanSwipe { get; set; }
        public Color CharacterColor { get { return !FAVORITE ? Utils.TintColor : (Color)Application.Current.Resources["pinkTextColor"]; } }
        public bool IsCharacter { get; set; }
        public bool IsInList { get; set; }
        public bool IsListSeparator { get; set; }
        public bool IsCharactersSeparator { get; set; }
        public bool IsCharacters { get; set; }
        public bool IsDefinition { get; set; }
        public bool IsRadical { get; set; }
        public bool IsComponents { get; set; }
        public string Components
        {
            get
            {
                return components;
            }
            set
            {
                components = value;
                NotifyPropertyChanged("Components");
                NotifyPropertyChanged("RadicalComponentText");
                NotifyPropertyChanged("RadicalComponentButton");
                NotifyPropertyChanged("RadicalComponentLabel");
            }
        }
        public bool IsRadicals { get; set; }
        public string Radicals
        {
            get
            {
                return radicals;
            }
            set
            {
                radicals = value;
                NotifyPropertyChanged("Radicals");
                NotifyPropertyChanged("RadicalComponentText");
                NotifyPropertyChanged("RadicalComponentButton");
                NotifyPropertyChanged("RadicalComponentLabel");
            }
        }
        public string RadicalComponentLabel
        {
            get
            {
                // Before components load, the count shows "(...)". Radicals and loaded components
                // show their character count.
                if (IsComponents && ComponentsLoaded || !IsComponents)
                {
                    if (!IsRadicals)
                    {
                        return Localization.Language[App.Language].AppearsInCharacter + " (" + (this.Components.Length).ToString() + ")";
                    }
                    else
                    {
                        return Localization.Language[App.Language].AppearsInRadical + " (" + (this.Radicals.Length).ToString() + ")";
                    }
                }
                else
                {
                    return Localization.Language[App.Language].AppearsInCharacter + " (...)";
                }
            }
        }
        public int RadicalComponentMax = 50;
        public string RadicalComponentText
        {
            get
            {
                string radicalComponentText = (IsRadicals ? this.Radicals?.Trim() : this.Components?.Trim());
                // Text is cut to RadicalComponentMax characters, 50 by default, unless expanded.
                // Null Radicals or Components throws here.
                if (radicalComponentText.Length > RadicalComponentMax && !showMoreCharacters)
                {
                    radicalComponentText = radicalComponentText.Substring(0, RadicalComponentMax);
                }
                return radicalComponentText;
            }
        }
        string showMore = Localization.Language[App.Language].ShowMore;
        string showLess = Localization.Language[App.Language].ShowLess;
        string showComponents = Localization.Language[App.Language].LoadComponents;
        public string RadicalComponentButton
        {
            get
            {
                if (IsComponents && ComponentsLoaded || !IsComponents)
                {
                    string r = IsRadicals ? Radicals.Trim() : Components.Trim();
                    // The count shown is the number of hidden characters. For example, 80
                    // characters with a maximum of 50 gives "(30)".
                    return showMoreCharacters ? showLess + " (" + RadicalComponentMax + ")" : showMore + " (" + (r.Length - RadicalComponentMax).ToString() + ")";
                }
                return showComponents;
            }
        }
        public bool RadicalComponentButtonVisible
        {
            get
            {
                return (IsRadicals && this.Radicals.Trim().Length > RadicalComponentMax) || (IsComponents && (this.Components.Trim().Length > RadicalComponentMax || !this.ComponentsLoaded));
            }
        }
        public Action<string, DictionaryEntry> CharactersAction { get; set; }
        public Action<DictionaryEntry> CharactersMoreLessAction { get; set; }

        bool showMoreCharacters;
        public bool ShowMoreCharacters
        {
            get
            {
                return showMoreCharacters;
            }
            set
            {
                // Change events are raised before and after CharactersMoreLessAction, so the
                // bindings also see any state the action changes.
                showMoreCharacters = value;
                NotifyPropertyChanged("RadicalComponentButton");
                NotifyPropertyChanged("RadicalComponentText");
                this.CharactersMoreLessAction?.Invoke(this);
                NotifyPropertyChanged("RadicalComponentButton");
                NotifyPropertyChanged("RadicalComponentText");
            }
        }

        bool componentsLoaded;
        public bool ComponentsLoaded
        {
            get { return componentsLoaded; }
            set { componentsLoaded = value; NotifyPropertyChanged("ComponentsLoaded"); NotifyPropertyChanged("RadicalComponentButton"); NotifyPropertyChanged("RadicalComponentText"); }
        }

        bool isComponentsTextVisible;
        public bool IsComponentsTextVisible
        {
            get => isComponentsTextVisible; set { isComponentsTextVisible = value; NotifyPropertyChanged("IsComponentsTextVisible"); }
        }

        bool isComponentsLoading;
        public bool IsComponentsLoading
        {
            get => isComponentsLoading; set { isComponentsLoading = value; NotifyPropertyChanged("IsComponentsLoading"); }
        }
        bool isComponentsButtonEnabled = true;
        public bool IsComponentsButtonEnabled
        {
            get => isComponentsButtonEnabled; set { isComponentsButtonEnabled = value; NotifyPropertyChanged("IsComponentsButtonEnabled"); }
        }
        public FormattedString RadicalComponentSpans
        {
            get
            {
                FormattedString formattedString = new FormattedString();
                formattedString.Spans.Add(new Span() { Text = RadicalComponentText });
                return formattedString;
            }
        }
        List<DictionaryEntry> radicalComponentList;
        public List<DictionaryEntry> RadicalComponentList
        {
            get { return radicalComponentList; }
            set { radicalComponentList = value; NotifyPropertyChanged("RadicalComponentList"); }
        }
        ObservableCollection<DictionaryEntry> radicalComponentView;
        public ObservableCollection<DictionaryEntry> RadicalComponentView
        {
            get { return radicalComponentView; }
            set { radicalComponentView = value; NotifyPropertyChanged("RadicalComponentView"); }
        }
        #endregion
        #region List
        bool isListChecked;
        public bool IsListChecked
        {
            get { return isListChecked; }
            set {
                // InListAction runs only on a real change, so setting the same value again does
                // not repeat it.
                if (isListChecked != value)
                {
                    isListChecked = value;
                    InListAction?.Invoke(isListChecked);
                }
            }
        }
        public Action<bool> InListAction { get; set; }
        #endregion
        #region Examples
        public int EXAMPLE_ID { get; set; }
        public string CHINESE { get; set; }
        public string PINYIN { get; set; }
        public string Translation { get; set; }
        public string Sentence { get; set; }
        public bool ReversedFocus { get; set; }
        FormattedString exampleSpans;
        /// <summary>
        /// Cached until IsTraditional is set. Each line of Character is "chinese§translation". Any
        /// character that appears in FocusedCharacter gets its own green, underlined span. A line
        /// without "§" makes parts[1] throw.
        /// </summary>
        public FormattedString ExampleSpans
        {
            get
            {
                if (exampleSpans == null)
                {
                    Color accentColor = (Color)Application.Current.Resources["greenTextColor"];

                    exampleSpans = new FormattedString();
                    // A lone line gets a CRLF so the split always yields at least one entry. This
                    // also changes Character when it was not set explicitly.
                    if (!Character.Contains("\r")) { Character += "\r\n"; }
                    int l = 1;
                    foreach (string c in Character.Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        // Lines are numbered only when there is more than one.
                        if (Character.Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries).Length > 1)
                        {
                            exampleSpans.Spans.Add(new Span
                            {
                                Text = Utils.RoundNumbers[l++].ToString() + " ",
                                TextColor = (Color)Application.Current.Resources["writingColor"],
                                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                            });
                        }
                        Span item = new Span
                        {
                            Text = "",
                            TextColor = Utils.TintColor,
                            FontFamily = Application.Current.Resources["chineseFont"].ToString(),
                            FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                        };
                        string[] parts = c.Split('§');
                        try
                        {
                            exampleSpans.Spans.Add(item);
                            foreach (char t in parts[0])
                            {
                                if (FocusedCharacter.Contains(t.ToString()))
                                {
                                    exampleSpans.Spans.Add(new Span
                                    {
                                        Text = t.ToString(),
                                        TextColor = accentColor,
                                        FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                        FontFamily = Application.Current.Resources["chineseFont"].ToString(),
                                        TextDecorations = TextDecorations.Underline
                                    });

                                    item = new Span
                                    {
                                        Text = "",
                                        TextColor = Utils.TintColor,
                                        FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                        FontFamily = Application.Current.Resources["chineseFont"].ToString()
                                    };
                                    exampleSpans.Spans.Add(item);
                                }
                                else
                                {
                                    item.Text += t.ToString();
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                        }
                        // A line break is added after every line except the last. Two identical
                        // lines both count as last, so neither gets one.
                        exampleSpans.Spans.Add(new Span
                        {
                            Text = parts[1] + ((Character.Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries).Length > 1 && c != Character.Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries).Last()) ? "\r\n" : ""),
                            FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),

                            TextColor = (Color)Application.Current.Resources["defaultTextColor"]
                        });
                    }
                }

                return exampleSpans;
            }
            set { exampleSpans = value; }
        }
        public string CharacterComplete { get; set; }

        FormattedString exampleCompleteSpans;
        /// <summary>
        /// Cached after the first build. Each line is "chinese§sentence§translation". A tap on the
        /// sentence or translation speaks the Chinese part through text-to-speech, unless the card
        /// is swiping.
        /// </summary>
        public FormattedString ExampleCompleteSpans
        {
            get
            {
                if (exampleCompleteSpans == null)
                {
                    Color accentColor = (Color)Application.Current.Resources["greenTextColor"];

                    exampleCompleteSpans = new FormattedString();
                    try
                    {
                        // A null CharacterComplete throws here, and the outer catch leaves the
                        // spans empty.
                        if (!this.CharacterComplete.Contains("\r")) { this.CharacterComplete += "\r\n"; }
                        int l = 1;
                        foreach (string c in this.CharacterComplete.Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            if (CharacterComplete.Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries).Length > 1)
                            {
                                exampleCompleteSpans.Spans.Add(new Span
                                {
                                    Text = Utils.RoundNumbers[l++].ToString() + " ",
                                    TextColor = (Color)Application.Current.Resources["writingColor"],
                                    FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label))
                                });
                            }
                            Span item = new Span
                            {
                                Text = "",
                                TextColor = Utils.TintColor,
                                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                FontFamily = Application.Current.Resources["chineseFont"].ToString()
                            };
                            string[] parts = c.Split('§');
                            try
                            {
                                exampleCompleteSpans.Spans.Add(item);
                                foreach (char t in parts[0])
                                {
                                    if (FocusedCharacter.Contains(t.ToString()))
                                    {
                                        exampleCompleteSpans.Spans.Add(new Span
                                        {
                                            Text = t.ToString(),
                                            TextColor = accentColor,
                                            FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                            FontFamily = Application.Current.Resources["chineseFont"].ToString(),
                                            TextDecorations = TextDecorations.Underline
                                        });

                                        item = new Span
                                        {
                                            Text = "",
                                            TextColor = Utils.TintColor,
                                            FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                            FontFamily = Application.Current.Resources["chineseFont"].ToString()
                                        };
                                        exampleCompleteSpans.Spans.Add(item);
                                    }
                                    else
                                    {
                                        item.Text += t.ToString();
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine("----------------------------------" + e);
                            }
                            var sentence = new Span
                            {
                                Text = parts[1],
                                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                                TextColor = (Color)Application.Current.Resources["defaultTextColor"]
                            };
                            exampleCompleteSpans.Spans.Add(sentence);

                            Span space = new Span
                            {
                                Text = " " + Utils.LongDash + " " + parts[2] + ((this.CharacterComplete.Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries).Length > 1 && c != this.CharacterComplete.Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries).Last()) ? "\r\n" : ""),
                                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                                TextColor = (Color)Application.Current.Resources["lightTextColor"]
                            };
                            exampleCompleteSpans.Spans.Add(space);

                            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer
                            {
                                NumberOfTapsRequired = 1,
                                CommandParameter = new object[] { }
                            };
                            tapGestureRecognizer.Command = new Command((t) =>
                            {
                                if (!this.Swiping)
                                {
                                    ThreadPool.QueueUserWorkItem((_) =>
                                    {
                                        DependencyService.Get<ITextToSpeech>().Speak(parts[0], null);
                                    });
                                }
                            });
                            sentence.GestureRecognizers.Add(tapGestureRecognizer);
                            tapGestureRecognizer = new TapGestureRecognizer
                            {
                                NumberOfTapsRequired = 1,
                                CommandParameter = new object[] { }
                            };
                            tapGestureRecognizer.Command = new Command((t) =>
                            {
                                if (!this.Swiping)
                                {
                                    ThreadPool.QueueUserWorkItem((_) =>
                                    {
                                        DependencyService.Get<ITextToSpeech>().Speak(parts[0], null);
                                    });
                                }
                            });
                            space.GestureRecognizers.Add(tapGestureRecognizer);
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("----------------------------------" + e);
                    }
                }

                return exampleCompleteSpans;
            }
            set { exampleCompleteSpans = value; }
        }
        FormattedString traditionalCharacterSpans;
        public double TraditionalCharacterFontSize { get; set; } = 20;
        /// <summary>
        /// This shows the other-script form in 〔〕. Characters shared with the shown form are drawn
        /// in the group colour, and differing ones in the default colour. The other form must be at
        /// least as long as the shown form, or the index throws and is logged. Spans built so far
        /// are kept.
        /// </summary>
        public FormattedString TraditionalCharacterSpans
        {
            get
            {
                if (traditionalCharacterSpans == null)
                {
                    Color color1 = (Color)Application.Current.Resources["defaultTextColor"];
                    Color color2 = (Color)Application.Current.Resources["groupTextColor"];
                    bool hasTraditionalCharacter = false;
                    double size = this.TraditionalCharacterFontSize;
                    traditionalCharacterSpans = new FormattedString();
                    var span = new Span
                    {
                        Text = "〔",
                        TextColor = color1,
                        FontSize = size,
                        FontFamily = Application.Current.Resources["chineseFont"].ToString(),
                    };
                    traditionalCharacterSpans.Spans.Add(span);
                    try
                    {
                        for (int i = 0; i < (this.IsTraditional ? this.SIMPLIFIED : this.TRADITIONAL).Length; i++)
                        {
                            char c = (this.IsTraditional ? this.SIMPLIFIED : this.TRADITIONAL)[i];
                            if (c == (this.IsTraditional ? this.TRADITIONAL : this.SIMPLIFIED)[i])
                            {
                                var span1 = new Span
                                {
                                    Text = c.ToString(),
                                    TextColor = color2,
                                    FontSize = size,
                                    FontFamily = Application.Current.Resources["chineseFont"].ToString(),
                                };
                                traditionalCharacterSpans.Spans.Add(span1);
                                span = new Span
                                {
                                    Text = "",
                                    TextColor = color1,
                                    FontSize = size,
                                    FontFamily = Application.Current.Resources["chineseFont"].ToString(),
                                };
                                traditionalCharacterSpans.Spans.Add(span);
                            }
                            else
                            {
                                hasTraditionalCharacter = true;
                                span.Text += c;
                            }
                        }
                        span.Text += "〕";
                        // Nothing differs, so the brackets are dropped and the result is empty.
                        if (!hasTraditionalCharacter)
                        {
                            traditionalCharacterSpans = new FormattedString();
                        }
                    }
                    catch (Exception)
                    {
                        Console.WriteLine("---------------- SIMPLIFIED : " + (this.SIMPLIFIED ?? "NULL") + "- TRADITIONAL : " + (this.TRADITIONAL ?? "NULL"));
                    }
                }
                return traditionalCharacterSpans;
            }
            set { traditionalCharacterSpans = value; }
        }
        FormattedString simplifiedTraditionalSpans;

        /// <summary>
        /// Cached until IsTraditional is set. Focused characters in Character are green, the rest
        /// coloured by script. The other-script forms of List are then added in 〔〕, only if at
        /// least one character differs.
        /// </summary>
        public FormattedString SimplifiedTraditionalSpans
        {
            get
            {
                if (simplifiedTraditionalSpans == null)
                {
                    Color accentColor = (Color)Application.Current.Resources["greenTextColor"];
                    simplifiedTraditionalSpans = new FormattedString();
                    var span = new Span
                    {
                        Text = "",
                        TextColor = !this.IS_TRADITIONAL ? (Color)Application.Current.Resources["accentTextColor"] : (Color)Application.Current.Resources["traditionalColor"]
                    };
                    simplifiedTraditionalSpans.Spans.Add(span);
                    try
                    {
                        foreach (char t in this.Character)
                        {
                            if (FocusedCharacter.Contains(t.ToString()))
                            {
                                simplifiedTraditionalSpans.Spans.Add(new Span
                                {
                                    Text = t.ToString(),
                                    TextColor = accentColor,
                                });

                                span = new Span
                                {
                                    Text = "",
                                    TextColor = !this.IS_TRADITIONAL ? (Color)Application.Current.Resources["accentTextColor"] : (Color)Application.Current.Resources["traditionalColor"]
                                };
                                simplifiedTraditionalSpans.Spans.Add(span);
                            }
                            else
                            {
                                span.Text += t.ToString();
                            }
                        }
                        if (App.Settings.ShowDictionaryOtherCharacter)
                        {
                            // This entry is added to List under its PINYIN1 if missing. Add throws
                            // when the key is already taken by another entry, and the catch then
                            // stops the build.
                            if (this.List.Values.ToList().Count == 0 || !this.List.Values.ToList().Exists(x => x.DICTIONARY_ID == this.DICTIONARY_ID))
                            {
                                List.Add(this.PINYIN1, this);
                            }

                            if (this.SIMPLIFIED != this.TRADITIONAL || this.List.Values.ToList().Exists(x => x.TRADITIONAL != x.SIMPLIFIED))
                            {
                                Color color1 = (this.IS_TRADITIONAL ? (Color)Application.Current.Resources["accentTextColor"] : (Color)Application.Current.Resources["traditionalColor"]);
                                Color color2 = color1;
                                bool hasTraditionalCharacter = false;
                                List<Span> spanList = new List<Span>();
                                double size = 20;
                                span = new Span { Text = "〔", TextColor = color1, FontSize = size, FontFamily = Application.Current.Resources["chineseFont"].ToString() };
                                spanList.Add(span);
                                int o = 0;
                                string s = "";
                                foreach (DictionaryEntry item in this.List.Values.ToList())
                                {
                                    string traditionalCharacter = this.IsTraditional ? item.SIMPLIFIED : item.TRADITIONAL;
                                    // s collects forms already shown, so a form seen before is
                                    // skipped. Between forms a "/" goes in, either appended to the
                                    // current bracket span or as its own span.
                                    if (item.SIMPLIFIED != item.TRADITIONAL && !s.Contains(traditionalCharacter))
                                    {
                                        s += traditionalCharacter;
                                        if (o > 0)
                                        {

                                            if (!hasTraditionalCharacter)
                                            {
                                                spanList.Add(new Span() { Text = "/", TextColor = color2, FontSize = size, FontFamily = Application.Current.Resources["chineseFont"].ToString() });
                                            }
                                            else
                                            {
                                                span.Text += "/";
                                            }
                                        }
                                        for (int i = 0; i < traditionalCharacter.Length; i++)
                                        {
                                            char c = (this.IsTraditional ? item.SIMPLIFIED : item.TRADITIONAL)[i];
                                            if (c == (this.IsTraditional ? item.TRADITIONAL : item.SIMPLIFIED)[i])
                                            {
                                                // A character that is the same in both scripts shows
                                                // as the dash placeholder. Only the characters that
                                                // differ are spelled out. "·" is kept as it is.
                                                spanList.Add(new Span
                                                {
                                                    Text = c != '·' ? Utils.DashPlaceholder : '·'.ToString(),
                                                    TextColor = color2,
                                                    FontSize = size,
                                                    FontFamily = Application.Current.Resources["chineseFont"].ToString(),
                                                });
                                                span = new Span
                                                {
                                                    Text = "",
                                                    TextColor = color1,
                                                    FontSize = size,
                                                    FontFamily = Application.Current.Resources["chineseFont"].ToString()
                                                };
                                                spanList.Add(span);
                                            }
                                            else
                                            {
                                                hasTraditionalCharacter = true;
                                                span.Text += c.ToString();
                                            }
                                        }
                                        o++;
                                    }
                                }
                                span.Text += "〕";
                                if (hasTraditionalCharacter)
                                {
                                    foreach (Span spanItem in spanList)
                                    {
                                        this.simplifiedTraditionalSpans.Spans.Add(spanItem);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }
                }
                return simplifiedTraditionalSpans;
            }
            set { simplifiedTraditionalSpans = value; }
        }
        FormattedString otherCharacterSpans;

        /// <summary>
        /// Same as the other-character part of SimplifiedTraditionalSpans, but with size 23,
        /// without the focused characters, and with this entry added under its DICTIONARY_ID key.
        /// </summary>
        public FormattedString OtherCharacterSpans
        {
            get
            {
                if (otherCharacterSpans == null)
                {
                    otherCharacterSpans = new FormattedString();
                    var span = new Span
                    {
                        Text = "",
                        TextColor = Utils.TintColor
                    };
                    otherCharacterSpans.Spans.Add(span);
                    try
                    {

                        if (App.Settings.ShowDictionaryOtherCharacter)
                        {
                            // A null PINYIN1 skips adding this entry to List.
                            if (this.PINYIN1 != null)
                            {
                                if (this.List.Values.ToList().Count == 0 || !this.List.Values.ToList().Exists(x => x.DICTIONARY_ID == this.DICTIONARY_ID))
                                {
                                    List.Add(this.DICTIONARY_ID, this);
                                }
                            }

                            if (this.SIMPLIFIED != this.TRADITIONAL || this.List.Values.ToList().Exists(x => x.TRADITIONAL != x.SIMPLIFIED))
                            {
                                Color color1 = (this.IS_TRADITIONAL ? (Color)Application.Current.Resources["accentTextColor"] : (Color)Application.Current.Resources["traditionalColor"]);
                                Color color2 = color1;
                                bool hasTraditionalCharacter = false;
                                List<Span> spanList = new List<Span>();
                                double size = 23;
                                span = new Span { Text = "〔", TextColor = color1, FontSize = size, FontFamily = Application.Current.Resources["chineseFont"].ToString() };
                                spanList.Add(span);
                                int o = 0;
                                string s = "";
                                foreach (DictionaryEntry item in this.List.Values.ToList())
                                {
                                    string traditionalCharacter = this.IsTraditional ? item.SIMPLIFIED : item.TRADITIONAL;
                                    if (item.SIMPLIFIED != item.TRADITIONAL && !s.Contains(traditionalCharacter))
                                    {
                                        s += traditionalCharacter;
                                        if (o > 0)
                                        {

                                            if (!hasTraditionalCharacter)
                                            {
                                                spanList.Add(new Span() { Text = "/", TextColor = color2, FontSize = size, FontFamily = Application.Current.Resources["chineseFont"].ToString() });
                                            }
                                            else
                                            {
                                                span.Text += "/";
                                            }
                                        }
                                        for (int i = 0; i < traditionalCharacter.Length; i++)
                                        {
                                            char c = (this.IsTraditional ? item.SIMPLIFIED : item.TRADITIONAL)[i];
                                            if (c == (this.IsTraditional ? item.TRADITIONAL : item.SIMPLIFIED)[i])
                                            {
                                                spanList.Add(new Span
                                                {
                                                    Text = c != '·' ? Utils.DashPlaceholder : '·'.ToString(),
                                                    TextColor = color2,
                                                    FontSize = size,
                                                    FontFamily = Application.Current.Resources["chineseFont"].ToString(),
                                                });
                                                span = new Span
                                                {
                                                    Text = "",
                                                    TextColor = color1,
                                                    FontSize = size,
                                                    FontFamily = Application.Current.Resources["chineseFont"].ToString()
                                                };
                                                spanList.Add(span);
                                            }
                                            else
                                            {
                                                hasTraditionalCharacter = true;
                                                span.Text += c.ToString();
                                            }
                                        }
                                        o++;
                                    }
                                }
                                span.Text += "〕";
                                if (hasTraditionalCharacter)
                                {
                                    foreach (Span spanItem in spanList)
                                    {
                                        this.otherCharacterSpans.Spans.Add(spanItem);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }
                }
                return otherCharacterSpans;
            }
            set { otherCharacterSpans = value; }
        }
        FormattedString pinyinSpans;
        /// <summary>
        /// Cached and never cleared. PINYIN2 such as "ni3hao3" is split on tone digits into
        /// syllables. Syllables whose index matches a focused character's index in Character are
        /// underlined.
        /// </summary>
        public FormattedString PinyinSpans
        {
            get
            {
                if (pinyinSpans == null)
                {
                    List<int> pinyins = new List<int>();
                    for (int i = 0; i < Character.Length; i++)
                    {
                        char c = Character[i];
                        if (FocusedCharacter.Contains(c.ToString()))
                        {
                            pinyins.Add(i);
                        }
                    }
                    Color color = (Color)Application.Current.Resources["defaultTextColor"];
                    pinyinSpans = new FormattedString();
                    var span = new Span
                    {
                        Text = "",
                        TextColor = Utils.TintColor
                    };
                    pinyinSpans.Spans.Add(span);
                    string[] pys = this.PINYIN2.Split(new[] { "1", "2", "3", "4", "5" }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < pys.Length; i++)
                    {
                        // The tone is the i-th digit of PINYIN2, the one that closed this
                        // syllable.
                        string p = Utils.ConvertNumericalPinYinToAccented(pys[i] + Utils.CleanStringOfNonDigits(this.PINYIN2)[i]);
                        if (pinyins.Contains(i))
                        {
                            pinyinSpans.Spans.Add(new Span
                            {
                                Text = p,
                                TextDecorations = TextDecorations.Underline,
                                TextColor = color
                            });
                            span = new Span
                            {
                                Text = "",
                                TextColor = color
                            };
                            pinyinSpans.Spans.Add(span);
                        }
                        else
                        {
                            span.Text += p;
                        }
                    }

                }
                return pinyinSpans;
            }
        }
        FormattedString translationSpans;
        /// <summary>
        /// Cached until IsTraditional is set. The text is "pinyin — Translations", and a null
        /// PINYIN1 throws.
        /// </summary>
        public FormattedString TranslationSpans
        {
            get
            {
                if (translationSpans == null)
                {
                    translationSpans = new FormattedString();
                    var span = new Span
                    {
                        Text = PINYIN1.ToLower(),
                        TextColor = (Color)Application.Current.Resources["defaultTextColor"],
                        FontSize = 18
                    };
                    translationSpans.Spans.Add(span);
                    span = new Span
                    {
                        Text = " " + Utils.LongDash + " " + Translations,
                        TextColor = (Color)Application.Current.Resources["lightTextColor"],
                        FontSize = 15
                    };
                    translationSpans.Spans.Add(span);
                }
                return translationSpans;
            }
            set { translationSpans = value; }
        }

        /// <summary>
        /// A new Label is made on every read; only the spans are cached.
        /// </summary>
        public Label StudyTranslationLabel
        {
            get
            {
                var label = new Label
                {
                    FormattedText = StudyTranslationSpans,
                    FontAttributes = FontAttributes.None,
                    TextColor = (Color)Application.Current.Resources["lightTextColor"],
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                return label;
            }
        }
        int labelWordRowSpan = 1;
        public bool IsGrammar { get; set; }
        public string Grammar { get; set; }
        public bool IsVisibleGrammar { get => !string.IsNullOrEmpty(Grammar?.Trim()); }
        FormattedString grammarSpans;
        public FormattedString GrammarSpans
        {
            get
            {
                // Built only for grammar entries, and cached. Each line is
                // "pattern§explanation§structure§level§example§pinyin§translation". An HSK heading
                // appears when the level's major number changes. For example, level "3.2" gives
                // "HSK 3".
                if (IsGrammar && grammarSpans == null)
                {
                    Color accentColor = (Color)Application.Current.Resources["greenTextColor"];
                    grammarSpans = new FormattedString();
                    try
                    {
                        if (!Grammar.Contains("\r")) { Grammar += "\r\n"; }
                        int l = 1;
                        string[] grammars = Grammar.Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                        string hsk = "";
                        string lasthsk = "";
                        foreach (string c in grammars)
                        {
                            string[] parts = c.Split('§');
                            if (ShowGrammarLevel)
                            {
                                // Fewer than four parts makes parts[3] throw. The catch then stops
                                // the build and keeps the spans built so far.
                                if (!string.IsNullOrEmpty(parts[3]?.Trim()) && parts[3].Contains("."))
                                {
                                    hsk = (grammars.Length > 1 && l++ > 1 ? "\r\n\r\n" : "") + "HSK " + parts[3].Split('.')[0];
                                    if (hsk.Replace("\r\n", "") != lasthsk.Replace("\r\n", ""))
                                    {
                                        grammarSpans.Spans.Add(new Span
                                        {
                                            Text = hsk + " ",
                                            TextColor = accentColor,
                                            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                                            FontAttributes = FontAttributes.Bold
                                        });
                                    }
                                }
                            }
                            grammarSpans.Spans.Add(new Span
                            {
                                Text = (ShowGrammarLevel ? "\r\n\r\n" + Utils.Reference + " " : Utils.Reference + " "),
                                TextColor = (Color)Application.Current.Resources["writingColor"],
                                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label))
                            });
                            grammarSpans.Spans.Add(new Span
                            {
                                Text =  parts[0],
                                TextColor = (Color)Application.Current.Resources["writingColor"],
                                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                FontFamily = Application.Current.Resources["chineseFont"].ToString()
                            });
                            if (!string.IsNullOrEmpty(parts[1]?.Trim()))
                            {
                                grammarSpans.Spans.Add(new Span
                                {
                              
                                    Text = " " + Utils.LongDash  + " " + parts[1].Replace("。", ""),
                                    FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                                    TextColor = (Color)Application.Current.Resources["lightTextColor"]
                                });
                            }
                            grammarSpans.Spans.Add(new Span
                            {
                                Text = ShowGrammarLevel ? (" ➡\uFE0E ") : ("\r\n➡\uFE0E "),
                                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                                TextColor = (Color)Application.Current.Resources["writingColor"],
                                FontAttributes = FontAttributes.Bold
                            });
                            grammarSpans.Spans.Add(new Span
                            {
                                Text = parts[2],
                                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                                TextColor = (Color)Application.Current.Resources["defaultTextColor"],
                                TextDecorations = TextDecorations.Underline,
                                FontAttributes = FontAttributes.Bold
                            });
                            if (App.Settings.ShowGrammarExamples)
                            {
                                // The example needs parts[4] to parts[6], so a line without them
                                // shows no example.
                                if (parts.Length > 6)
                                {
                                    grammarSpans.Spans.Add(new Span
                                    {
                                        Text = "\r\n" + Utils.Reference + " ",
                                        FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                                        TextColor = Color.Transparent,
                                        FontAttributes = FontAttributes.Bold
                                    });
                                    grammarSpans.Spans.Add(new Span
                                    {
                                        Text = parts[4],
                                        TextColor = (Color)Application.Current.Resources["accentTextColor"],
                                        FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                        FontFamily = Application.Current.Resources["chineseFont"].ToString()
                                    });
                                    grammarSpans.Spans.Add(new Span
                                    {
                                        Text = " " + Utils.LongDash + " " + parts[5],
                                        FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                                        TextColor = (Color)Application.Current.Resources["defaultTextColor"]
                                    });
                                    grammarSpans.Spans.Add(new Span
                                    {
                                        Text = " " + Utils.LongDash + " " + parts[6],
                                        FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                                        TextColor = (Color)Application.Current.Resources["lightTextColor"]
                                    });
                                }
                            }

                            lasthsk = hsk;
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("----------------------------------" + e);
                    }
                }
                return grammarSpans;
            }
            set { grammarSpans = value; }
        }

        public bool IsDrawing { get; set; }

        bool hasOtherCharacter;
        public bool HasOtherCharacter
        {
            get { return hasOtherCharacter; }
            set
            {
                hasOtherCharacter = value;
                NotifyPropertyChanged("HasOtherCharacter");
                NotifyPropertyChanged("ShowOtherCharacter");
            }
        }
        public bool ShowOtherCharacter
        {
            get { return !this.HasOtherCharacter; }
        }

        public string WORD { get; set; } = "";
        public string LIST_NAME { get; set; } = "";
        public string LIST_GROUP { get; set; } = "";
        public string LISTS { get; set; } = "";
        LayoutOptions studyTranslationSpansAlignment;
        public LayoutOptions StudyTranslationSpansAlignment
        {
            get { return this.studyTranslationSpansAlignment; }
            set { this.studyTranslationSpansAlignment = value; }
        }
        TextAlignment studyTranslationSpansTextAlignment;
        public TextAlignment StudyTranslationSpansTextAlignment
        {
            get { return this.studyTranslationSpansTextAlignment; }
            set { this.studyTranslationSpansTextAlignment = value; }
        }
        FormattedString studyTranslationSpans;
        public FormattedString StudyTranslationSpans
        {
            get
            {
                // Without a List, an empty result is returned each time and nothing is cached.
                if (List == null) return new FormattedString();
                try
                {
                    if (studyTranslationSpans == null)
                    {
                        // Reset before the rebuild so the flag reflects only this build. The
                        // rebuild happens once, because the result is cached.
                        this.HasOtherCharacter =
                        false;
                        studyTranslationSpans = new FormattedString();
                        studyTranslationSpansAlignment = List?.Count > 1 ? LayoutOptions.Start : LayoutOptions.Center;
                        studyTranslationSpansTextAlignment = List?.Count > 1 ? TextAlignment.Start : TextAlignment.Center;
                        int l = 1;
                        string newFullTranslation = "";
                        Span span;

                        if (this.List.Count > 1)
                        {
                            // Entries with the same pinyin and meaning merge into one centred
                            // block, with their other forms joined by "/". The loop below stops
                            // after the first entry.
                            if (this.List.Values.Select(x => x.PINYIN1 + (App.Language == Languages.French ? x.FRENCH : x.ENGLISH)).Distinct().Count() == 1)
                            {
                                foreach(string h in this.List.Values.Select(x => (this.IS_TRADITIONAL ? x.SIMPLIFIED : x.TRADITIONAL)?.Trim()))
                                {
                                    newFullTranslation = string.Join("/", this.List.Values.Select(x => (this.IS_TRADITIONAL ? x.SIMPLIFIED : x.TRADITIONAL)?.Trim()).Distinct());

                                }
                                if (!string.IsNullOrEmpty(newFullTranslation))
                                {
                                    studyTranslationSpansAlignment = LayoutOptions.Center; 
                                    studyTranslationSpansTextAlignment = TextAlignment.Center;
                                }
                            }
                        }

                        bool hasDataFontScalerBeenAdded = false;
                        foreach (string key in List.Keys)
                        {
                            DictionaryEntry item = List[key];
                            string pinyin = item.PINYIN1;
                            string zhuyin = item.ZHUYIN;


                            // Each later entry starts a new line, but only when translations are
                            // shown.
                            if (studyTranslationSpans.Spans.Count > 0 && App.Settings.ShowDictionaryTranslation)
                            {
                                studyTranslationSpans.Spans.Add(new Span { Text = "\r\n" });
                            }

                            List<string> pinyins = new List<string>();
                            if (!pinyin.Contains("|"))
                            {
                                if (!App.Settings.TranscriptionZhuyin)
                                {
                                    pinyins.Add(pinyin);
                                }
                                else
                                {
                                    pinyins.Add(zhuyin);
                                }
                            }
                            else
                            {
                                if (!App.Settings.TranscriptionZhuyin)
                                {
                                    pinyins = pinyin.Split('|').ToList();
                                }
                                else
                                {
                                    pinyins = zhuyin.Split('|').ToList();
                                }
                            }

                            if (pinyins.Count > 1)
                            {
                                studyTranslationSpansAlignment = LayoutOptions.Start;
                                studyTranslationSpansTextAlignment = TextAlignment.Start;
                            }
                            bool addTranslationText = false;
                            if (List.Count > 1 || pinyins.Count > 1)
                            {
                                if (string.IsNullOrEmpty(newFullTranslation) && List.Count > 1)
                                {
                                    studyTranslationSpans.Spans.Add(new Span
                                    {
                                        Text = (App.Settings.ShowDictionaryTranslation ? "" : " ") + Utils.RoundNumbers[l++].ToString() + " ",
                                        TextColor = (Color)Application.Current.Resources["writingColor"],
                                        FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)) + 1
                                    });
                                    hasDataFontScalerBeenAdded = true;
                                }
                            }
                            // The other form is shown in 〔〕 only when entries differ, when the
                            // setting is on, and never while drawing. CompleteTranslationText
                            // keeps growing on every build and is never reset here.
                            if (!this.IsDrawing && App.Settings.ShowDictionaryOtherCharacter && List.Count > 1)
                            {
                                if (this.List.Values.Select(x => x.PINYIN1 + (App.Language == Languages.French ? x.FRENCH : x.ENGLISH)).Distinct().Count() > 1)
                                {
                                    if (!this.IS_TRADITIONAL)
                                    {
                                        if (this.SIMPLIFIED != item.TRADITIONAL)
                                        {
                                            span = new Span
                                            {
                                                Text = "〔" + (!string.IsNullOrEmpty(newFullTranslation) ? newFullTranslation : item.TRADITIONAL) + "〕" + ((List.Count > 1 || pinyins.Count > 1) ? "\r\n" : ""),
                                                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                                TextColor = (Color)Application.Current.Resources["traditionalColor"],
                                                FontFamily = Application.Current.Resources["chineseFont"].ToString(),
                                            };
                                            CompleteTranslationText += ((string.IsNullOrEmpty(CompleteTranslationText) ? "" : "/") + (!string.IsNullOrEmpty(newFullTranslation) ? newFullTranslation : item.TRADITIONAL));
                                            this.HasOtherCharacter = true;
                                            studyTranslationSpans.Spans.Add(span);
                                            addTranslationText = string.IsNullOrEmpty(newFullTranslation);
                                        }
                                    }
                                    else
                                    {
                                        if (this.TRADITIONAL != item.SIMPLIFIED)
                                        {
                                            span = new Span
                                            {
                                                Text = "〔" + (!string.IsNullOrEmpty(newFullTranslation) ? newFullTranslation : item.SIMPLIFIED) + "〕" + ((List.Count > 1 || pinyins.Count > 1) ? "\r\n" : ""),
                                                TextColor = Utils.TintColor,
                                                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                                                FontFamily = Application.Current.Resources["chineseFont"].ToString(),
                                            };
                                            CompleteTranslationText += ((string.IsNullOrEmpty(CompleteTranslationText) ? "" : "/") + (!string.IsNullOrEmpty(newFullTranslation) ? newFullTranslation : item.SIMPLIFIED));
                                            this.HasOtherCharacter = true;
                                            studyTranslationSpans.Spans.Add(span);
                                            addTranslationText = string.IsNullOrEmpty(newFullTranslation);
                                        }
                                    }
                                }
                            }
                            // This repeats the HasOtherCharacter rule without the drawing check,
                            // so the flag is also set while drawing.
                            if (App.Settings.ShowDictionaryOtherCharacter && List.Count > 1)
                            {
                                if (this.List.Values.Select(x => x.PINYIN1 + (App.Language == Languages.French ? x.FRENCH : x.ENGLISH)).Distinct().Count() > 1)
                                {
                                    if (!this.IS_TRADITIONAL)
                                    {
                                        if (this.SIMPLIFIED != item.TRADITIONAL)
                                        {
                                            this.HasOtherCharacter = true;
                                        }
                                    }
                                    else
                                    {
                                        if (this.TRADITIONAL != item.SIMPLIFIED)
                                        {
                                            this.HasOtherCharacter = true;
                                        }
                                    }
                                }
                            }
                            // Circled numbers are used per reading only for one entry with several
                            // readings.
                            bool pinyinBool = List.Count == 1 && pinyins.Count > 1;
                            int p = 0;
                            foreach (string pin in pinyins)
                            {
                                if (pinyinBool)
                                {
                                    studyTranslationSpans.Spans.Add(new Span
                                    {
                                        Text = (p > 0 ? "\r\n" : "") + Utils.RoundNumbers[p + 1].ToString() + " ",
                                        TextColor = (Color)Application.Current.Resources["writingColor"],
                                        FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)) + 1
                                    });
                                    hasDataFontScalerBeenAdded = true;
                                }
                                // A transparent number of the same width indents later readings
                                // under the first one.
                                Span space = new Span
                                {
                                    Text = (!pinyinBool && p > 0 ? "\r\n" : "") +
                                    (List.Count > 1 && string.IsNullOrEmpty(newFullTranslation?.Trim()) && (addTranslationText || (hasDataFontScalerBeenAdded && p > 0)) ? Utils.RoundNumbers[p + 1].ToString() + " " : ""),
                                    TextColor = Color.Transparent,
                                    FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)) + 1
                                };
                                if ((addTranslationText || (!pinyinBool && p > 0))  || hasDataFontScalerBeenAdded)
                                {
                                    studyTranslationSpans.Spans.Add(space);
                                    hasDataFontScalerBeenAdded = true;
                                }
                                if (!IsDrawing && App.Settings.ShowDictionaryPinyin)
                                {
                                    span = new Span
                                    {
                                        Text = pin,
                                        FontAttributes = FontAttributes.Bold,
                                        TextColor = (Color)Application.Current.Resources["defaultTextColor"],
                                        FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label))
                                    };
                                    studyTranslationSpans.Spans.Add(span);
                                }
                                if (App.Settings.ShowDictionaryTranslation)
                                {
                                    string englishOrFrench = "";
                                    DictionaryEntry thisItem = item;
                                    // FRENCH and ENGLISH need a "|" part for each reading. A
                                    // shortfall throws, and the catch ends the build.
                                    string french = thisItem.FRENCH.Split('|')[p];
                                    string english = thisItem.ENGLISH.Split('|')[p];

                                    if (App.Language == Languages.French)
                                    {
                                        if (!string.IsNullOrEmpty(french))
                                        {
                                            if (englishOrFrench?.ToLower().Contains(french.ToLower()) == false)
                                            {
                                                englishOrFrench += (!string.IsNullOrEmpty(englishOrFrench) ? "; " : "") + french;
                                            }
                                        }
                                    }
                                    else if (App.Language == Languages.English)
                                    {
                                        if (!string.IsNullOrEmpty(english))
                                        {
                                            if (englishOrFrench?.ToLower().Contains(english.ToLower()) == false)
                                            {
                                                englishOrFrench += (!string.IsNullOrEmpty(englishOrFrench) ? "; " : "") + english;
                                            }
                                        }
                                    }

                                    if (string.IsNullOrEmpty(englishOrFrench))
                                    {
                                        if (App.Language == Languages.English)
                                        {
                                            if (!string.IsNullOrEmpty(french))
                                            {
                                                if (englishOrFrench?.ToLower().Contains(french.ToLower()) == false)
                                                {
                                                    englishOrFrench += (!string.IsNullOrEmpty(englishOrFrench) ? "; " : "") + french;
                                                }
                                            }
                                        }
                                        else if (App.Language == Languages.French)
                                        {
                                            if (!string.IsNullOrEmpty(english))
                                            {
                                                if (englishOrFrench?.ToLower().Contains(english.ToLower()) == false)
                                                {
                                                    englishOrFrench += (!string.IsNullOrEmpty(englishOrFrench) ? "; " : "") + english;
                                                }
                                            }
                                        }
                                    }
                                    CompleteTranslationText += ((string.IsNullOrEmpty(CompleteTranslationText) ? "" : "/") + englishOrFrench);
                                    span = new Span
                                    {
                                        Text = " " + englishOrFrench,
                                        FontAttributes = FontAttributes.Bold,
                                        TextColor = (Color)Application.Current.Resources["lightTextColor"],
                                        FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label))
                                    };
                                    studyTranslationSpans.Spans.Add(span);
                                }
                                p++;
                            }
                            if (!string.IsNullOrEmpty(newFullTranslation))
                            {
                                break;
                            }
                        }



                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("----------------------" + e);
                }
                // Raised on every read, because HasOtherCharacter may have changed during a build.
                NotifyPropertyChanged("ShowOtherCharacter");
                return studyTranslationSpans;
            }
            set { studyTranslationSpans = value; }
        }
        public Action ShowChinese { get; set; }

        public bool IsComponentVisibilitySeparator { get; set; }
        public bool IsComponentVisible
        {
            // Throws if "decompositionExpanded" was never stored in the application properties.
            get { return (bool)Application.Current.Properties["decompositionExpanded"]; }
        }
        public string ComponentVisibilityText
        {
            get { return Localization.Language[App.Language].ComponentVisibilityText; }
        }
        bool isComponentVisibleChecked;
        public bool IsComponentVisibleChecked
        {
            get
            {
                return isComponentVisibleChecked;
            }
            set
            {
                if (isComponentVisibleChecked != value)
                {
                    isComponentVisibleChecked = value;
                    Application.Current.Properties["decompositionExpanded"] = value;
                    // The save is not awaited, so the value is written in the background.
                    Application.Current.SavePropertiesAsync();
                    ComponentVisibleAction?.Invoke(isComponentVisibleChecked);
                }

            }
        }
        public Action<bool> ComponentVisibleAction { get; set; }
        public bool IsExampleVisible => ExampleSpans?.Spans.Count > 0; 
        public bool IsStudyTranslationSpansVisible => StudyTranslationSpans?.Spans.Count > 0;

        double isTranslationsVisible;
        public double IsTranslationsVisible
        {
            get
            {
                return isTranslationsVisible;
            }
            set
            {
                this.isTranslationsVisible = value;
                // Exactly 1.0 gives a row span of 1; any other value gives 2.
                this.labelWordRowSpan = this.isTranslationsVisible == 1.0 ? 1 : 2;
                NotifyPropertyChanged("IsTranslationsVisible");
                NotifyPropertyChanged("LabelWordRowSpan");
            }
        }
        public int LabelWordRowSpan
        {
            get
            {
                return labelWordRowSpan;
            }
            set
            {
                labelWordRowSpan = value;
                // The lower-case name does not match the LabelWordRowSpan property, so bindings
                // are not told of this change.
                NotifyPropertyChanged("labelWordRowSpan");
            }
        }
        double loadingProgress;
        public double LoadingProgress
        {
            get
            {
                return loadingProgress;
            }
            set
            {
                this.loadingProgress = value;
                NotifyPropertyChanged("LoadingProgress");
            }
        }
        public Color ModalBackgroundColor { get; set; } = (Color)Application.Current.Resources["backgroundColor"];

        bool isInputVisible;
        public bool IsInputVisible
        {
            get
            {
                return isInputVisible;
            }
            set
            {
                isInputVisible = value;
                NotifyPropertyChanged("IsInputVisible");
            }
        }
        public Color DarkLightBackgroundColor
        {
            get { return !App.IsDarkTheme ? Utils.BackgroundTintColor : (Color)Application.Current.Resources["listViewItemBackgroundColor"]; }
        }
        public bool IsVisibleTraditional { get { return this.SIMPLIFIED != this.TRADITIONAL && App.Settings.ShowDictionaryOtherCharacter; } }

        public DictionaryEntry CurrentDictionaryEntry
        {
            get => this;
        }

        public bool IsLoaded { get; set; }
        public string STRUCTURE { get; set; }
        public string STRUCTURE_PINYIN { get; set; }
        public string STRUCTURE_ENGLISH { get; set; }
        public string STRUCTURE_FRENCH { get; set; }
        public string STRUCTURE_LEVEL { get; set; }
        public string EXAMPLES { get; set; }

        public bool ShowGrammarLevel { get; set; } = true;
        public Dictionary<string, DictionaryEntry> List { get; set; } = new Dictionary<string, DictionaryEntry>();
        public Dictionary<string, string> ListAudio { get; set; } = new Dictionary<string, string>();
        public string CompleteTranslationText { get; set; } = "";
        public string Traditional { get; set; } = "";
        public string FocusedCharacter { get; set; } = "";
        public string Pinyin { get; set; } = "";

        public DictionaryEntry()
        {
            PinyinCommand = new Command(OnPinyinCommand);
            OtherFormCommand = new Command(OnOtherFormCommand);
            ShowChineseCommand = new Command(OnShowChineseCommand);
        }

        public void UpdateProgress()
        {
            NotifyPropertyChanged("PINYIN_LEVEL");
            NotifyPropertyChanged("Level");
            NotifyPropertyChanged("PinyinLevel");
            NotifyPropertyChanged("LevelCombined");
            NotifyPropertyChanged("IsWordVisible");
            NotifyPropertyChanged("IsPinyinProgressVisible");
        }

        #region Variants
        public string CODE { get; set; }
        public int STROKE { get; set; }
        public bool IN_DATABASE { get; set; }
        public bool NotInDatabase => !IN_DATABASE;
        public bool IS_RADICAL { get; set; }
        public string DEFINITION { get; set; }
        public bool IS_VARIANT { get; set; }
        string variant;
        public string VARIANT
        {
            get => variant?.Replace(" ", "");
            set => variant = value;
        }
        string semantic_variant;
        public string SEMANTIC_VARIANT
        {
            get => semantic_variant?.Replace(" ", "");
            set => semantic_variant = value;
        }
        string specialized_semantic_variant;
        public string SPECIALIZED_SEMANTIC_VARIANT
        {
            get => specialized_semantic_variant?.Replace(" ", "");
            set => specialized_semantic_variant = value;
        }
        public string OTHER_LABEL
        {
            get
            {
                string simplified = string.IsNullOrEmpty(SIMPLIFIED) ? "" : SIMPLIFIED;
                // Distinct removes repeated characters, including repeated spaces.
                string traditional = string.IsNullOrEmpty(TRADITIONAL) ? "" : " " + TRADITIONAL;
                return simplified + string.Concat(traditional.Distinct());
            }
        }
        public string SimplifiedLabel => Localization.Language[App.Language].Simplified;
        public string TraditionalLabel => Localization.Language[App.Language].Traditional;
        public string VariantLabel => Localization.Language[App.Language].Variant;
        public string VariantsLabel => Localization.Language[App.Language].Variants;
        public string OtherLabel
        {
            get
            {
                if (string.IsNullOrEmpty(SIMPLIFIED)) return Localization.Language[App.Language].VariantTraditional;
                return Localization.Language[App.Language].VariantSimplified;
            }
        }
        public string SemanticVariantLabel => Localization.Language[App.Language].SemanticVariant;
        public string SpecializedSemanticVariantLabel => Localization.Language[App.Language].SpecializedSemanticVariant;
        public bool IsVisibleSimplified => !string.IsNullOrEmpty(SIMPLIFIED);
        public bool IsVisibleTraditionalVariant => !string.IsNullOrEmpty(TRADITIONAL);
        public bool IsVisibleTraditionalSeparator => IsVisibleSimplified && IsVisibleTraditionalVariant;
        public bool IsVisibleVariant => !string.IsNullOrEmpty(VARIANT);
        public bool IsVisibleVariantSeparator => (IsVisibleTraditional || IsVisibleSimplified) && IsVisibleVariant;
        public bool IsVisibleSemanticVariant => !string.IsNullOrEmpty(SEMANTIC_VARIANT);
        public bool IsVisibleSemanticVariantSeparator => (IsVisibleTraditional || IsVisibleSimplified || IsVisibleVariant) && IsVisibleSemanticVariant;
        public bool IsVisibleSpecializedSemanticVariantSeparator => (IsVisibleTraditional || IsVisibleSimplified || IsVisibleVariant || IsVisibleSemanticVariant) && IsVisibleSpecializedSemanticVariant;
        public bool IsVisibleSpecializedSemanticVariant => !string.IsNullOrEmpty(SPECIALIZED_SEMANTIC_VARIANT);
        public Color CharacterTraditionalColor
        {
            get { return !IS_TRADITIONAL ? (Color)Application.Current.Resources["accentTextColor"] : (Color)Application.Current.Resources["traditionalColor"]; }
        }
        public Color SimplifiedCharacterTraditionalColor
        {
            // This compares the joined other-form text with SIMPLIFIED, so it is true only when
            // the two strings match.
            get { return SimplifiedTraditional == SIMPLIFIED ? (Color)Application.Current.Resources["accentTextColor"] : (Color)Application.Current.Resources["traditionalColor"]; }
        }
        #endregion

        #region Window
        public View Card { get; set; }
        public List<DictionaryEntry> Choices { get; set; }
        public string ShowMoreExamplesLabel
        {
            get { return "    " + Localization.Label.MoreExamples + "    "; }
        }
        bool isVisibleShowMoreExamples = false;
        public bool IsVisibleShowMoreExamples
        {
            get { return isVisibleShowMoreExamples; }
            set { isVisibleShowMoreExamples = value; NotifyPropertyChanged("IsVisibleShowMoreExamples"); }
        }
        public bool IsSource { get; set; }
        public Color FrameBorderColor
        {
            get { return Device.RuntimePlatform == Device.iOS ? Color.Transparent : (Color)Application.Current.Resources["separatorColor"]; }
        }
        #endregion
    }
    #endregion
}
