/*
 * Loads one dictionary word into the details page and lays out its strokes, examples, variants and
 * grammar. LoadWord runs the data load, stops when loadingOk is false, then calls LoadStrokes.
 * LoadEntries runs the database searches on a background task, then fills the shared fields:
 * drawingStudy, strokes (only for one-character words), mainEntry, entries and the example
 * strings. AddVariants, AddGrammar and AddSource append rows to viewDetails, each row a
 * DictionaryEntry flagged by its kind. The remaining handlers wire labels and buttons so that
 * selecting a character opens that character's details or expands a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;
using Chinese.Interfaces;
using P42.Utils;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;
using Chinese.Parts.Classes;
using Microsoft.AppCenter.Analytics;
using SQLite;
using ADO = Chinese.Classes.ADO;

namespace Chinese.Parts.CharacterDrawing.Views
{
    public partial class WordDetailsView : MainContentPage
    {
        #region Methods

        /// <summary>
        /// Spreads one CharacterStrokeView per stroke over up to six horizontal layouts, filling
        /// each row with `columns` views before moving to the next.
        /// </summary>
        public void LoadStrokes()
        {
            if (strokes == null)
                return;
            // Every layout is emptied before views are added again, so reused stroke views are
            // placed from scratch on each call; rows 2 to 6 stay hidden unless a stroke lands in
            // them.
            StrokesLayout1.Children.Clear();
            StrokesLayout2.Children.Clear();
            StrokesLayout2.IsVisible = false;
            StrokesLayout3.Children.Clear();
            StrokesLayout3.IsVisible = false;
            StrokesLayout4.Children.Clear();
            StrokesLayout4.IsVisible = false;
            StrokesLayout5.Children.Clear();
            StrokesLayout5.IsVisible = false;
            StrokesLayout6.Children.Clear();
            StrokesLayout6.IsVisible = false;
            // Views are built only when strokeViews is null or empty; later calls reuse them by
            // index, which assumes the list still holds NB_STROKE views for the same strokes.
            var createViews = (strokeViews?.Count ?? 0) == 0;
            if (createViews)
                strokeViews = new List<CharacterStrokeView>();
            // The cast applies before the division, so the result is integer division by 50 per
            // cell: width 330 with left padding 15 gives (int)300 / 50 = 6 columns. An unmeasured
            // width such as -1 gives 0, and then columnIndex never equals columns, so every stroke
            // goes into the first layout.
            var columns = (int) (GridDetails.Width - GridDetails.Padding.Left * 2) / 50;
            var layoutIndex = 0;
            var columnIndex = 0;
            for (int i = 0; i < strokes.NB_STROKE; i++)
            {
                // Each stroke is wrapped on its own, so one stroke that throws is logged and the
                // loop goes on with the rest.
                try
                {
                    CharacterStrokeView characterStrokeView = null;
                    if (createViews)
                    {
                        characterStrokeView = new CharacterStrokeView(strokes, i){Margin = 2};
                        strokeViews.Add(characterStrokeView);
                    }
                    else
                        characterStrokeView = strokeViews[i];

                    // layoutIndex picks the row; showing a row only when its first view arrives
                    // keeps empty rows out of the layout.
                    if (layoutIndex == 0)
                        StrokesLayout1.Children.Add(characterStrokeView);
                    else if (layoutIndex == 1)
                    {
                        StrokesLayout2.IsVisible = true;
                        StrokesLayout2.Children.Add(characterStrokeView);
                    }
                    else if (layoutIndex == 2)
                    {
                        StrokesLayout3.IsVisible = true;
                        StrokesLayout3.Children.Add(characterStrokeView);
                    }
                    else if (layoutIndex == 3)
                    {
                        StrokesLayout4.IsVisible = true;
                        StrokesLayout4.Children.Add(characterStrokeView);
                    }
                    else if (layoutIndex == 4)
                    {
                        StrokesLayout5.IsVisible = true;
                        StrokesLayout5.Children.Add(characterStrokeView);
                    }
                    else if (layoutIndex == 5)
                    {
                        StrokesLayout6.IsVisible = true;
                        StrokesLayout6.Children.Add(characterStrokeView);
                    }

                    // With 6 columns, strokes 0 to 5 fill row 1 and stroke 6 starts row 2.
                    columnIndex++;
                    if (columnIndex == columns)
                    {
                        layoutIndex++;
                        columnIndex = 0;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("-------------------------------- " + e);
                }
            }
        }
        
        /// <summary>
        /// Searches the dictionary entries, the drawing study and the example sentences for the
        /// current word, then builds mainEntry and the example text. Sets loadingOk to false and
        /// returns early when either the entries or the study are missing.
        /// </summary>
        private async Task LoadEntries(SQLiteConnection connection)
        {
            // Both strings are built by appending lines below, so they must start empty on every
            // load.
            sentence = "";
            sentenceComplete = "";
            var words = new List<DictionaryEntry>();
            var sentences = new List<DictionaryEntry>();
            var studies = new List<DrawingStudy>();
            // The searches run off the UI thread and write into the outer locals; everything after
            // the await reads them.
            await Task.Run(() =>
            {
                words = App.ADO.Search(drawingStudy.WORD, ADO.SearchTypes.Words, ADO.CharacterForm.Both,
                    ADO.TranslationLanguage.Both, ADO.SearchLanguage.None, false, false, DictionaryListType.None,
                    word.Length == 1, connection, false);
                // loadingOk reflects only the word search here; the study check after the await
                // can still turn it to false.
                loadingOk = (words?.Count ?? 0) != 0;
                studies = App.ADO.GetDrawingStudiesFromId(drawingStudy.WORD, false);
                if (App.Settings.DetailExampleCount > 0)
                    sentences = App.ADO.Search(word, Chinese.Classes.ADO.SearchTypes.Examples,
                        Chinese.Classes.ADO.CharacterForm.Both, connection);
            });

            // The loaded study replaces the one passed in, so drawingStudy fields used below come
            // from the database.
            if ((studies?.Count ?? 0) == 0)
                loadingOk = false;
            else
                drawingStudy = studies[0];

            // On failure, a single analytics event records the missing word and nothing else on
            // the page is built.
            if (loadingOk == false)
            {
                var dictionaryName = Localization.Language[Languages.French].Dictionary + " : Élément manquant";
                var properties = new Dictionary<string, string> {{"élément", drawingStudy.WORD}};
                Analytics.TrackEvent(dictionaryName, properties);
                return;
            }

            // Strokes are only built for a single character; the traditional entry is chosen when
            // the study is traditional, falling back to the first entry if none is flagged
            // traditional.
            if (word.Length == 1)
            {
                var w = words[0];
                if (drawingStudy.IS_TRADITIONAL)
                    w = words.FirstOrDefault(x => x.IS_TRADITIONAL) ?? words[0];
                strokes = new CharacterStrokes
                {
                    CHARACTER = word,
                    DATA = w.DATA,
                    NB_STROKE = w.NB_STROKE
                };
            }

            // The definition row combines study fields with the first entry's forms; Character
            // gets the still-empty sentence here and is set again from the examples further down.
            mainEntry = new DictionaryEntry
            {
                IsDefinition = true,
                Translation = drawingStudy.Translations,
                DICTIONARY_ID = words[0].DICTIONARY_ID,
                STUDY_ID = drawingStudy.STUDY_ID,
                IS_TRADITIONAL = drawingStudy.IS_TRADITIONAL,
                SIMPLIFIED = words[0].SIMPLIFIED,
                TRADITIONAL = words[0].TRADITIONAL,
                WORD = drawingStudy.WORD,
                FAVORITE = drawingStudy.FAVORITE,
                Pinyin = pinyin,
                Character = sentence,
                PINYIN2 = words[0].PINYIN2,
                DRAWING_LEVEL = drawingStudy.DRAWING_LEVEL,
                PINYIN_LEVEL = drawingStudy.PINYIN_LEVEL,
                LAST_DRAWN = drawingStudy.LAST_DRAWN,
                LAST_DRAWN_DATE = drawingStudy.LAST_DRAWN_DATE,
                LAST_PINYIN = drawingStudy.LAST_PINYIN,
                List = new Dictionary<string, DictionaryEntry>(),
                ListAudio = new Dictionary<string, string>(),
                ModalBackgroundColor = (Color) Application.Current.Resources[
                    Device.RuntimePlatform == "iOS" && (showClose || isModal)
                        ? "modalBackgroundColor"
                        : "backgroundColor"],
                CanSwipe = true
            };

            try
            {
                #region MainEntry

                // Each entry is forced to the study's form and kept once per DICTIONARY_ID, and
                // the first pinyin seen for each reading wins in ListAudio.
                foreach (var w in words)
                {
                    w.IS_TRADITIONAL = drawingStudy.IS_TRADITIONAL;
                    if (!mainEntry.List.ContainsKey(w.DICTIONARY_ID))
                    {
                        mainEntry.List.Add(w.DICTIONARY_ID, w);
                        if (!w.PINYIN1.Contains("|"))
                        {
                            if (!mainEntry.ListAudio.ContainsKey(w.PINYIN1))
                                mainEntry.ListAudio.Add(w.PINYIN1, w.PINYIN2);
                        }
                        else
                        {
                            // Multi-reading entries pair readings by position: PINYIN1 "a|b" with
                            // PINYIN2 "x|y" maps a to x and b to y.
                            var j = 0;
                            foreach (var s in w.PINYIN1.Split('|'))
                            {
                                if (!mainEntry.ListAudio.ContainsKey(s))
                                    mainEntry.ListAudio.Add(s, w.PINYIN2.Split('|')[j]);
                                j++;
                            }
                        }
                    }
                }

                mainEntry.OtherFormAction = ShowOtherCharacter;
                mainEntry.ShowChinese = ShowChinese;

                // The word label is coloured by the character form, with traditional and
                // simplified using different resource colours.
                if (mainEntry.IS_TRADITIONAL)
                {
                    LabelWord.TextColor = (Color)Application.Current.Resources["traditionalColor"];
                }
                else
                {
                    LabelWord.TextColor = (Color)Application.Current.Resources["accentTextColor"];
                }

                // Top margin is chosen by device type first, so tablets get the same margin on
                // every platform.
                if (Utils.IsTablet())
                    mainEntry.TopMargin = new Thickness(2, 12, 2, 0);
                else if (Device.RuntimePlatform == "iOS")
                    mainEntry.TopMargin = new Thickness(2, 10, 2, 0);
                else
                    mainEntry.TopMargin = new Thickness(0, 15, 0, 0);

                if (Device.RuntimePlatform == "iOS")
                {
                    // On iOS the property is read only for whatever its getter does; the value is
                    // thrown away.
                    _ = mainEntry.StudyTranslationSpans;
                }

                #endregion
            }
            catch (Exception e)
            {
                Console.WriteLine("TEST LoadEntires 1\r\n" + e);
            }

            try
            {
                // entries holds every matched dictionary entry, including those merged into
                // mainEntry.List above.
                entries = words;
                if (App.Settings.DetailExampleCount > 0)
                {
                    if (sentences.Count > 0)
                    {
                        var list = new List<DictionaryEntry>();
                        // Seeding from the clock gives a different example order on each load.
                        var rnd = new Random((int)DateTime.Now.Ticks);
                        // Examples with a STRUCTURE_LEVEL come first; with a limit of 3, one
                        // levelled example and 5 examples in all, the list becomes that one plus
                        // the first 2 examples, which are then shuffled and cut to 3.
                        list = sentences.Where(x => !String.IsNullOrEmpty(x.STRUCTURE_LEVEL)).ToList();
                        if (list.Count == 0)
                        {
                            list = sentences.ToList();
                        }
                        else if (list.Count < App.Settings.DetailExampleCount)
                        {
                            list.AddRange(sentences.Take(App.Settings.DetailExampleCount - list.Count));
                        }
                        list = list.OrderBy(x => rnd.Next()).Take(App.Settings.DetailExampleCount).ToList();
                        foreach (var s in list)
                        {
                            // Chinese text gets full-width stops: "你好." becomes "你好。", "你好.。"
                            // collapses to "你好。", and text without 。？！ at its end gets "。" added.
                            var c = s.CHINESE?.Trim().Replace(".", "。").Replace("。。", "。") ?? "";
                            if (!c.EndsWith("？") &&
                                !c.EndsWith("。") &&
                                !c.EndsWith("！"))
                                c += "。";
                            // Pinyin and English get a final ASCII full stop unless they already
                            // end in a question or exclamation mark or a stop.
                            var p = s.PINYIN?.Trim().Replace("、", ",").Replace("。", ".") ?? "";
                            if (!p.EndsWith("？") && !p.EndsWith("?") && !p.EndsWith(".") && !p.EndsWith("！") &&
                                !p.EndsWith("!"))
                                p += ".";
                            var e = s.ENGLISH?.Trim() ?? "";
                            if (!e.EndsWith("？") && !e.EndsWith("?") && !e.EndsWith(".") && !e.EndsWith("！") && !e.EndsWith("!"))
                                e += ".";
                            // Each example is one line, with "§" between its Chinese and pinyin;
                            // the complete form adds the English as a third field.
                            sentence += (!string.IsNullOrEmpty(sentence) ? "\r\n" : "") + c + "§" + p;
                            sentenceComplete += (!string.IsNullOrEmpty(sentenceComplete) ? "\r\n" : "") + c + "§" + p + "§" + e;
                        }

                        // With a limit of 3 and 8 examples, 8 is above the 3 shown, so
                        // exampleCount becomes 8 and the show-more button appears; with exactly 3
                        // examples it stays hidden and exampleCount is 0.
                        if (sentences.Count >= App.Settings.DetailExampleCount && sentences.Count > list.Take(App.Settings.DetailExampleCount).Count())
                        {
                            exampleCount = sentences.Count();
                            mainEntry.IsVisibleShowMoreExamples = true;
                        }
                        else
                        {
                            exampleCount = 0;
                        }
                    }

                    // Full-width commas become ", " in both displayed strings.
                    mainEntry.Character = sentence.Replace("，", ", ");
                    mainEntry.CharacterComplete = sentenceComplete.Replace("，", ", ");
                    mainEntry.FocusedCharacter = word;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("TEST LoadEntires 2\r\n" + e);
            }
        }

        /// <summary>
        /// Loads the word onto the page: data first, then analytics and stroke layout, only when
        /// the data loaded.
        /// </summary>
        public async Task LoadWord(SQLiteConnection connection)
        {
            if (viewDetails == null)
                viewDetails = new ObservableCollection<DictionaryEntry>();
            // LoadStrokes builds one view per stroke once `strokes` is loaded.
            if (strokeViews == null)
                strokeViews = new List<CharacterStrokeView>();
            LabelWord.Text = word;

            // GetDataAsync loads the entries and binds the details in their order: the definition,
            // the characters and their components, the characters built from it, variants,
            // grammar, then the sources.
            await GetDataAsync(connection);
            // A failed load has already been reported in LoadEntries, so nothing more is shown or
            // tracked.
            if (!loadingOk)
                return;

            // The event name uses the French dictionary label whatever the app language is.
            var dictionaryName = Localization.Language[Languages.French].Dictionary + " : " + word;
            var properties = new Dictionary<string, string> {{"dictionary", dictionaryName}};
            Analytics.TrackEvent(dictionaryName, properties);
            // strokes is assigned only for one-character words; LoadStrokes returns at once while
            // it is null, leaving strokeViews as it was.
            LoadStrokes();
            // Every stroke view gets the word label so a stroke view can act on it.
            foreach (var s in strokeViews) s.LabelWord = LabelWord;
        }

        /// <summary>
        /// Appends the sources row, using the modal background on iOS when the page is modal or has
        /// a close button.
        /// </summary>
        private void AddSource()
        {
            viewDetails.Add(new DictionaryEntry
            {IsSource = true,
                ModalBackgroundColor = (Color) Application.Current.Resources[
                    Device.RuntimePlatform == "iOS" && (showClose || isModal)
                        ? "modalBackgroundColor"
                        : "backgroundColor"]
            });
        }

        /// <summary>
        /// Fetches the variants of the main word, strips each form and drops variants left with no
        /// form, then appends the rest to viewDetails.
        /// </summary>
        private async Task AddVariants(SQLiteConnection connection = null)
        {
            var closeConnection = false;

            try
            {
                var variants = new List<DictionaryEntry>();
                await Task.Run(() =>
                {
                    variants = App.ADO.GetVariants(mainEntry.WORD);
                });

                var toRemove = new List<DictionaryEntry>();
                // Every match of Utils.ChineseRegex is removed from each of the five forms before
                // they are checked.
                variants.ForEach(x =>
                {
                    x.CanLock = true;
                    var s = x.SIMPLIFIED;
                    s = new Regex(Utils.ChineseRegex).Replace(s, string.Empty);
                    x.SIMPLIFIED = s;
                    s = x.TRADITIONAL;
                    s = new Regex(Utils.ChineseRegex).Replace(s, string.Empty);
                    x.TRADITIONAL = s;
                    s = x.VARIANT;
                    s = new Regex(Utils.ChineseRegex).Replace(s, string.Empty);
                    x.VARIANT = s;
                    s = x.SEMANTIC_VARIANT;
                    s = new Regex(Utils.ChineseRegex).Replace(s, string.Empty);
                    x.SEMANTIC_VARIANT = s;
                    s = x.SPECIALIZED_SEMANTIC_VARIANT;
                    s = new Regex(Utils.ChineseRegex).Replace(s, string.Empty);
                    x.SPECIALIZED_SEMANTIC_VARIANT = s;
                    // A form that is found in Utils.UnknownChineseCharacter is blanked so it
                    // counts as empty below.
                    if (Utils.UnknownChineseCharacter.Contains(x.SIMPLIFIED))
                        x.SIMPLIFIED = "";
                    if (Utils.UnknownChineseCharacter.Contains(x.TRADITIONAL))
                        x.TRADITIONAL = "";
                    if (Utils.UnknownChineseCharacter.Contains(x.VARIANT))
                        x.VARIANT = "";
                    if (Utils.UnknownChineseCharacter.Contains(x.SEMANTIC_VARIANT))
                        x.SEMANTIC_VARIANT = "";
                    if (Utils.UnknownChineseCharacter.Contains(x.SPECIALIZED_SEMANTIC_VARIANT))
                        x.SPECIALIZED_SEMANTIC_VARIANT = "";

                    // A variant is dropped only when all five forms are empty.
                    if (string.IsNullOrEmpty(x.SIMPLIFIED) && string.IsNullOrEmpty(x.TRADITIONAL) &&
                        string.IsNullOrEmpty(x.VARIANT) && string.IsNullOrEmpty(x.SEMANTIC_VARIANT) &&
                        string.IsNullOrEmpty(x.SPECIALIZED_SEMANTIC_VARIANT))
                        toRemove.Add(x);
                });
                // Removal happens after the ForEach because changing a List while its ForEach runs
                // throws.
                toRemove.ForEach(x => { variants.Remove(x); });
                if (variants.Count > 0)
                    viewDetails.AddRange(variants);
            }
            catch (Exception e)
            {
                Console.WriteLine("-----------------------------------" + e);
            }
            finally
            {
                if (closeConnection) connection?.CloseConnection();
            }
        }

        #endregion

        /// <summary>
        /// Refreshes the radical or component text when nothing needs loading; otherwise disables
        /// the components button, shows loading and loads the characters built from the component.
        /// </summary>
        private async void CharacterMoreLessAction(DictionaryEntry de)
        {
            if ((de.IsComponents == true && de.ComponentsLoaded) || de.IsComponents == false)
            {
                de.NotifyPropertyChanged("RadicalComponentText");
            }
            else
            {
                componentsInList.IsComponentsButtonEnabled = false;
                componentsInList.IsComponentsLoading = true;
                await AddCharactersFromComponent(currentUuid, true);
            }
        }
        
        /// <summary>
        /// Opens the details of the first character found for the selected text; blank or
        /// whitespace text is ignored.
        /// </summary>
        private void CharactersAction(string c, DictionaryEntry de)
        {
            if (!string.IsNullOrEmpty(c?.Trim()))
            {
                var results = App.ADO.Search(c, ADO.SearchTypes.Characters, ADO.CharacterForm.Both, null);

                if (results?.Count > 0)
                {
                    var de2 = results[0];
                    // The new study uses the traditional form when the found entry is traditional,
                    // otherwise the simplified one.
                    var drawingStudy = new DrawingStudy
                    {
                        IS_TRADITIONAL = de2.IS_TRADITIONAL,
                        WORD = de2.IS_TRADITIONAL ? de2.TRADITIONAL : de2.SIMPLIFIED,
                        PINYIN2 = de2.PINYIN2
                    };
                    // Opening the details is started without being awaited.
                    Utils.Forget(ShowWordDetails(drawingStudy));

                }
                else if (DependencyService.Get<IPlatformSpecific>().IsSimulator())
                {
                    // Only on a simulator, text with no match is copied to the clipboard.
                    Xamarin.Essentials.Clipboard.SetTextAsync(c);
                }
            }
        }

        /// <summary>
        /// Toggles the expanded state of a character list, but only once its components are loaded
        /// or when it is not a components list.
        /// </summary>
        private void ShowMoreLessHandle_Clicked(object sender, EventArgs e)
        {
            if ((sender as Xamarin.Forms.Button)?.BindingContext is DictionaryEntry
                de)
            {
                if (de.IsComponents == true && de.ComponentsLoaded || de.IsComponents == false)
                {
                    de.ShowMoreCharacters = !de.ShowMoreCharacters;
                }
                else
                {
                    // While components are still pending, the flag is assigned its own value and
                    // stays unchanged.
                    de.ShowMoreCharacters = de.ShowMoreCharacters;
                }
            }
        }

        /// <summary>
        /// Remembers the radicals or components label and routes its selected text to the entry's
        /// CharactersAction.
        /// </summary>
        private void ShowMoreLess_OnBindingContextChanged(object sender, EventArgs e)
        {
            CustomLabel cl = sender as CustomLabel;
            var bindingContext = cl?.BindingContext;
            var de = bindingContext as DictionaryEntry;
            if (de != null)
            {
                // Radicals are checked first, so an entry flagged as both is wired as radicals.
                if (de.IsRadicals)
                {
                    entryRadicals = cl;
                    entryRadicals.SearchSelectedText = s =>
                    {
                        de.CharactersAction?.Invoke(s, de);
                    };

                }
                else if (de.IsComponents)
                {
                    entryComponents = cl;
                    entryComponents.SearchSelectedText = s =>
                    {
                        de.CharactersAction?.Invoke(s, de);
                    };
                }
            }
        }

        /// <summary>
        /// Routes selected text in a variant label straight to CharactersAction, then asks the
        /// label to reload.
        /// </summary>
        private void VariantLabel_OnBindingContextChanged(object sender, EventArgs e)
        {
            CustomLabel cl = sender as CustomLabel;
            var bindingContext = cl?.BindingContext;
            var de = bindingContext as DictionaryEntry;
            if (de != null)
            {
                cl.SearchSelectedText = s =>
                {
                    CharactersAction(s, de);
                };
                // Reload runs after the handler is set, so a reload already sees the new selection
                // handler.
                cl.Reload?.Invoke();
            }
        }

        /// <summary>
        /// Searches grammar points for the word and adds one grammar row holding all of them,
        /// unless grammar display is turned off in settings.
        /// </summary>
        private async Task AddGrammar(SQLiteConnection connection = null)
        {
            if (App.Settings.ShowHskGrammaticalPoints == false)
            {
                return;
            }
            var closeConnection = false;
            // A connection opened here is owned here and closed in finally; a passed-in connection
            // is left open.
            if (connection == null)
            {
                connection = ADO.GetConnection(false);
                closeConnection = true;
            }

            try
            {
                var grammarPoints = new List<DictionaryEntry>();
                var grammarEntry = new DictionaryEntry
                {
                    IsGrammar = true,
                    Character = Localization.Language[App.Language].Grammar,
                    ModalBackgroundColor = (Color) Application.Current.Resources[
                        Device.RuntimePlatform == "iOS" && (showClose || isModal)
                            ? "modalBackgroundColor"
                            : "backgroundColor"]
                };
                await Task.Run(() =>
                {
                    grammarPoints = App.ADO.Search(word, Chinese.Classes.ADO.SearchTypes.Grammar,
                        Chinese.Classes.ADO.CharacterForm.Both, connection);
                    // hasGrammar is set inside the background task, so it is only up to date once
                    // the await finishes.
                    if (grammarPoints.Count > 0)
                    {
                        hasGrammar = true;
                        var text = "";
                        foreach (var gp in grammarPoints)
                        {
                            // p2 has no empty fallback; a null structure pinyin adds nothing to
                            // the line, because string concatenation treats null as empty.
                            var p2 = gp?.STRUCTURE_PINYIN?.Trim().Replace("、", ",").Replace("( ", "(").Replace(" )", ")");
                            var c = gp?.CHINESE?.Trim().Replace(".", "。").Replace("。。", "。") ?? "";
                            if (!c.EndsWith("？") &&
                                !c.EndsWith("。") &&
                                !c.EndsWith("！"))
                                c += "。";
                            var p = gp?.PINYIN?.Trim().Replace("、", ",").Replace("。", ".").Replace("( ", "(").Replace(" )", ")") ?? "";
                            if (!p.EndsWith("？") && !p.EndsWith("?") && !p.EndsWith(".") && !p.EndsWith("！") &&
                                !p.EndsWith("!"))
                                p += ".";
                            var e = gp?.ENGLISH?.Trim() ?? "";
                            if (!e.EndsWith("？") && !e.EndsWith("?") && !e.EndsWith(".") && !e.EndsWith("！") && !e.EndsWith("!"))
                                e += ".";
                            // Each grammar point is one line of seven "§"-separated fields:
                            // structure, structure pinyin, structure English, level, Chinese,
                            // pinyin, English.
                            text += (!string.IsNullOrEmpty(text) ? "\r\n" : "") + gp?.STRUCTURE +
                                    "§" + p2 + "§" + gp?.STRUCTURE_ENGLISH + "§" + gp?.STRUCTURE_LEVEL + "§" + c + "§" + p + "§" + e;
                        }
                        grammarEntry.Grammar = text;
                    }
                    else
                    {
                        hasGrammar = false;
                    }
                });
                // The row is added after the await rather than inside the task; with no catch
                // here, a failed search reaches the caller after the connection is closed.
                if (grammarPoints.Count > 0)
                    viewDetails.Add(grammarEntry);
            }
            finally
            {
                if (closeConnection) connection?.CloseConnection();
            }
        }
    }
}
