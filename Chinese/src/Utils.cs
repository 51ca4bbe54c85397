using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Chinese.Interfaces;
using Chinese.Parts.Classes;
using SQLite;
using Xamarin.Forms;

namespace Chinese
{
    /// <summary>
    /// Helpers shared by every part of the app: platform checks, theme colours, glyphs, pinyin
    /// conversions, action sheets, audio and small extension methods.
    /// </summary>
    public static class Utils
    {
        #region Platform

        public enum TargetPlatform
        {
            iOS,
            Android,
            Other
        }

        /// <summary>
        /// Platform switches in the form of the former Xamarin.Forms Device API.
        /// </summary>
        public static class Device
        {
            public static TargetPlatform OS =>
                Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS ? TargetPlatform.iOS :
                Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android ? TargetPlatform.Android : TargetPlatform.Other;

            public static TargetIdiom Idiom => Xamarin.Forms.Device.Idiom;

            /// <summary>
            /// The value given for the running platform; WinPhone for any other platform.
            /// </summary>
            public static T OnPlatform<T>(T iOS, T Android, T WinPhone, T Default = default)
            {
                switch (OS)
                {
                    case TargetPlatform.iOS:
                        return iOS;
                    case TargetPlatform.Android:
                        return Android;
                    default:
                        return WinPhone != null ? WinPhone : Default;
                }
            }
        }

        public static bool IsTablet() => Xamarin.Forms.Device.Idiom == TargetIdiom.Tablet;

        /// <summary>
        /// The element's bounds in the page, its parents' positions added, moved down by yOffset.
        /// </summary>
        public static Rectangle GetAbsoluteBounds(VisualElement element, double yOffset = 0)
        {
            var x = element.X;
            var y = element.Y + yOffset;
            for (var parent = element.Parent as VisualElement; parent != null; parent = parent.Parent as VisualElement)
            {
                x += parent.X;
                y += parent.Y;
            }
            return new Rectangle(x, y, element.Width, element.Height);
        }

        public static System.Drawing.Rectangle ToSystemRectangle(Rectangle rectangle)
        {
            return new System.Drawing.Rectangle((int)rectangle.X, (int)rectangle.Y, (int)rectangle.Width, (int)rectangle.Height);
        }

        /// <summary>
        /// The version of the installed app, as the store knows it.
        /// </summary>
        public static Task<string> GetTrueVersionCode()
        {
            return Task.FromResult(App.Version);
        }

        public static bool HasNotch() => DependencyService.Get<IPlatformSpecific>()?.HasNotch() ?? false;

        /// <summary>
        /// Lets a task run without awaiting it; a failure is written to the console instead of
        /// being lost silently.
        /// </summary>
        public static async void Forget(this Task task)
        {
            try
            {
                await task.ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        public static void CloseConnection(this SQLiteConnection connection)
        {
            connection?.Close();
            connection?.Dispose();
        }

        /// <summary>
        /// Prefix of the app's embedded resources.
        /// </summary>
        public static string ResourcePath() => "Chinese.Resources.";

        /// <summary>
        /// The content of a font for the PDF export: the system's font of that family (a file name
        /// counts by its name without extension), or with chinese a system font that draws Chinese
        /// characters. Null, which the PDF takes as its default font, when there is none.
        /// </summary>
        public static Stream GetFontStream(string name, bool chinese = false, bool android = false)
        {
            using (SkiaSharp.SKTypeface typeface = chinese ? SkiaSharp.SKFontManager.Default.MatchCharacter('中') : SkiaSharp.SKTypeface.FromFamilyName(Path.GetFileNameWithoutExtension(name)))
            using (SkiaSharp.SKStreamAsset asset = typeface?.OpenStream())
            using (SkiaSharp.SKData data = asset == null ? null : SkiaSharp.SKData.Create(asset))
            {
                return data == null ? null : new MemoryStream(data.ToArray());
            }
        }

        /// <summary>
        /// A PDF brush of a colour given as "#RRGGBB".
        /// </summary>
        public static Syncfusion.Pdf.Graphics.PdfSolidBrush GetPdfSolidBrush(string hex)
        {
            Color color = Color.FromHex(hex);
            return new Syncfusion.Pdf.Graphics.PdfSolidBrush(Syncfusion.Drawing.Color.FromArgb((int)(color.R * 255), (int)(color.G * 255), (int)(color.B * 255)));
        }

        #endregion

        #region Colours and glyphs

        public static Color TintColor => ResourceColor("accentTextColor", Color.FromHex("#007AFF"));
        public static Color BackgroundTintColor => ResourceColor("navigationBackgroundColor", Color.FromHex("#E7E7E7"));
        public static Color SelectionColor => ResourceColor("segmentBackgroundColor", Color.FromHex("#E3E3E4"));
        public static Color GrayColor => ResourceColor("groupBackgroundColor", Color.FromHex("#F1F1F1"));

        private static Color ResourceColor(string key, Color fallback)
        {
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var value) && value is Color color)
            {
                return color;
            }
            return fallback;
        }

        public static string GetHexString(Color color, bool withAlpha)
        {
            var hex = color.ToHex();
            // Color.ToHex gives #AARRGGBB.
            return withAlpha ? hex : "#" + hex.Substring(3);
        }

        public const string Bullet = "•";
        public const string LongDash = "—";
        public const string DashPlaceholder = "＿";
        public const string Reference = "※";
        // FontAwesome glyphs.
        public const string Check = "\uf00c";
        public const string Uncheck = "\uf00d";
        public const string LeftArrow = "\uf053";
        public const string RightArrow = "\uf054";
        public const string Grid = "\uf00a";

        /// <summary>
        /// Circled numbers, indexed from 1.
        /// </summary>
        public static readonly string[] RoundNumbers = { "⓪", "①", "②", "③", "④", "⑤", "⑥", "⑦", "⑧", "⑨", "⑩", "⑪", "⑫", "⑬", "⑭", "⑮", "⑯", "⑰", "⑱", "⑲", "⑳" };

        #endregion

        #region Study

        /// <summary>
        /// Words a free user may write each day.
        /// </summary>
        public const int FreeWritingMaximum = 10;

        /// <summary>
        /// Highest writing level, and highest writing plus pinyin level, of a study.
        /// </summary>
        public const int WritingCoefficient = 10;
        public const int PinyinCoefficient = 20;

        public static bool DateInsideOneWeek(DateTime date, DateTime reference)
        {
            // Weeks start on Monday.
            var start = reference.Date.AddDays(-(((int)reference.DayOfWeek + 6) % 7));
            return date >= start && date < start.AddDays(7);
        }

        public static IEnumerable<T> RandomPermutation<T>(IEnumerable<T> sequence)
        {
            var random = new Random();
            var array = sequence.ToArray();
            for (var i = array.Length - 1; i > 0; i--)
            {
                var j = random.Next(i + 1);
                (array[i], array[j]) = (array[j], array[i]);
            }
            return array;
        }

        /// <summary>
        /// The study of a word that has the found entry's reading (PINYIN2), else the first one.
        /// </summary>
        public static DrawingStudy GetStudy(List<DrawingStudy> studies, DictionaryEntry entry) =>
            studies.FirstOrDefault(x => x.PINYIN2 == entry?.PINYIN2) ?? studies.FirstOrDefault();

        /// <summary>
        /// Takes the words of a session out of the available ones. A session of current elements
        /// takes the current words and the words added today; with addNewWords, and when the
        /// settings add words automatically, new words are added until today's count reaches
        /// the daily count. Settings.AddedDate and AddedWords remember the words added today.
        /// Other sessions take every available word.
        /// </summary>
        public static void LoadWordList(ref List<DrawingStudy> originalWords, ref List<DrawingStudy> availableWords, ref List<DrawingStudy> words, StudyElement elements, bool addNewWords)
        {
            if (elements != StudyElement.Current)
            {
                words.AddRange(availableWords);
                availableWords.Clear();
                return;
            }

            var today = DateTime.Today.ToShortDateString();
            if (App.Settings.AddedDate != today)
            {
                App.Settings.AddedDate = today;
                App.Settings.AddedWords = "";
            }
            var added = (App.Settings.AddedWords ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();

            var current = availableWords.Where(x => x.IS_CURRENT || added.Contains(x.STUDY_ID)).ToList();
            words.AddRange(current);
            availableWords.RemoveAll(current.Contains);

            if (addNewWords && App.Settings.AddNewWordAutomatically)
            {
                foreach (var study in availableWords.Where(x => !x.ADDED).Take(Math.Max(0, App.Settings.DailyNewWordCount - added.Count)).ToList())
                {
                    study.ADDED = true;
                    study.ADDED_DATE = DateTime.Today.Ticks;
                    study.IS_CURRENT = true;
                    App.ADO.AddWord(study.STUDY_ID, !study.IS_TRADITIONAL);
                    availableWords.Remove(study);
                    words.Add(study);
                    added.Add(study.STUDY_ID);
                }
            }

            App.Settings.AddedWords = string.Join(";", added);
            App.Settings.Save().Forget();
        }

        /// <summary>
        /// Opens a writing or revision session: the message over the screen tells how many items
        /// the session has (or that there is nothing to study), fades in, stays a second and fades
        /// out.
        /// </summary>
        public static async Task StartMessageAnimation(Grid mainGrid, Grid gridMessage, Grid gridStartMessage, Grid gridStartMessageBackground, Label labelStartMessage, List<DrawingStudy> words)
        {
            labelStartMessage.Text = words?.Count > 0 ? words.Count + " " + Localization.Label.Items.ToLower() : Localization.Label.ListStudyEmpty;

            gridMessage.Opacity = 0;
            gridMessage.IsVisible = true;
            mainGrid.RaiseChild(gridMessage);

            await Task.WhenAll(gridMessage.FadeTo(1, 250), gridStartMessage.ScaleTo(1.1, 250, Easing.BounceOut));
            await gridStartMessage.ScaleTo(1, 250);
            await Task.Delay(1000);
            await gridMessage.FadeTo(0, 250);

            gridMessage.IsVisible = false;
        }

        #endregion

        #region Chinese text and pinyin

        /// <summary>
        /// Matches every character that is not a Chinese character, so Replace with an empty
        /// string keeps the Chinese ones.
        /// </summary>
        public const string ChineseRegex = @"[^\u2E80-\u2FDF\u3005\u3007\u3400-\u4DBF\u4E00-\u9FFF\uF900-\uFAFF]";

        public static readonly List<string> UnknownChineseCharacter = new List<string> { "?", "？", "□", "\uFFFD" };

        public const string ChinesePunctuation = "，。！？；：、“”‘’（）《》〈〉【】「」『』…—·～,.!?;:()";

        /// <summary>
        /// Letters that only pinyin writes.
        /// </summary>
        public const string PinyinLetter = "āáǎàēéěèīíǐìōóǒòūúǔùǖǘǚǜü";

        private static readonly string[] toneMarks = { "āēīōūǖ", "áéíóúǘ", "ǎěǐǒǔǚ", "àèìòùǜ" };
        private const string toneVowels = "aeiouü";

        public static string RemoveAccents(this string text)
        {
            if (text == null)
            {
                return null;
            }
            var builder = new StringBuilder();
            foreach (var c in text.Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                {
                    builder.Append(c);
                }
            }
            return builder.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// Whether the text holds the value, ignoring case ("Nǐ hǎo" holds "nǐ").
        /// </summary>
        public static bool ContainsCharacters(this string text, string value) =>
            text != null && !string.IsNullOrEmpty(value) && text.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>
        /// A study id is the trimmed word; blank text has none (null).
        /// </summary>
        public static string NormalizeStudyId(this string text) => string.IsNullOrWhiteSpace(text) ? null : text.Trim();

        /// <summary>
        /// The name of the interface language, as the dictionary's keyboard switch shows it.
        /// </summary>
        public static string GetLanguage() => App.Language == Languages.French ? Localization.Language[App.Language].French : Localization.Language[App.Language].English;

        public static string CleanStringOfNonDigits(string text) => new string((text ?? "").Where(char.IsDigit).ToArray());

        public static string RemoveToneNumbers(string text) => Regex.Replace(text ?? "", "[1-5]", "");

        /// <summary>
        /// "ni3 hao3" gives "nǐ hǎo"; "lu:4" and "lv4" give "lǜ"; tone 5 and syllables without a
        /// digit keep no mark.
        /// </summary>
        public static string ConvertNumericalPinYinToAccented(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            return Regex.Replace(text, @"([a-zA-ZüÜ:]+)([1-5])", m =>
            {
                var syllable = m.Groups[1].Value.Replace("u:", "ü").Replace("v", "ü").Replace("U:", "Ü").Replace("V", "Ü");
                var tone = m.Groups[2].Value[0] - '1';
                if (tone == 4)
                {
                    return syllable;
                }
                var lower = syllable.ToLowerInvariant();
                // The mark goes on a or e, on the o of ou, else on the last vowel.
                var index = lower.IndexOf('a');
                if (index < 0) index = lower.IndexOf('e');
                if (index < 0 && lower.Contains("ou")) index = lower.IndexOf('o');
                if (index < 0) index = lower.LastIndexOfAny(toneVowels.ToCharArray());
                if (index < 0)
                {
                    return syllable;
                }
                var mark = toneMarks[tone][toneVowels.IndexOf(lower[index])];
                var marked = char.IsUpper(syllable[index]) ? char.ToUpperInvariant(mark) : mark;
                return syllable.Substring(0, index) + marked + syllable.Substring(index + 1);
            });
        }

        private static readonly string[] zhuyinInitials = { "zh", "ch", "sh", "b", "p", "m", "f", "d", "t", "n", "l", "g", "k", "h", "j", "q", "x", "r", "z", "c", "s" };
        private static readonly string[] zhuyinInitialSymbols = { "ㄓ", "ㄔ", "ㄕ", "ㄅ", "ㄆ", "ㄇ", "ㄈ", "ㄉ", "ㄊ", "ㄋ", "ㄌ", "ㄍ", "ㄎ", "ㄏ", "ㄐ", "ㄑ", "ㄒ", "ㄖ", "ㄗ", "ㄘ", "ㄙ" };

        private static readonly Dictionary<string, string> zhuyinFinals = new Dictionary<string, string>
        {
            { "a", "ㄚ" }, { "o", "ㄛ" }, { "e", "ㄜ" }, { "ê", "ㄝ" }, { "ai", "ㄞ" }, { "ei", "ㄟ" }, { "ao", "ㄠ" }, { "ou", "ㄡ" },
            { "an", "ㄢ" }, { "en", "ㄣ" }, { "ang", "ㄤ" }, { "eng", "ㄥ" }, { "ong", "ㄨㄥ" }, { "er", "ㄦ" },
            { "i", "ㄧ" }, { "ia", "ㄧㄚ" }, { "io", "ㄧㄛ" }, { "ie", "ㄧㄝ" }, { "iai", "ㄧㄞ" }, { "iao", "ㄧㄠ" }, { "iu", "ㄧㄡ" }, { "iou", "ㄧㄡ" },
            { "ian", "ㄧㄢ" }, { "in", "ㄧㄣ" }, { "iang", "ㄧㄤ" }, { "ing", "ㄧㄥ" }, { "iong", "ㄩㄥ" },
            { "u", "ㄨ" }, { "ua", "ㄨㄚ" }, { "uo", "ㄨㄛ" }, { "uai", "ㄨㄞ" }, { "ui", "ㄨㄟ" }, { "uei", "ㄨㄟ" }, { "uan", "ㄨㄢ" },
            { "un", "ㄨㄣ" }, { "uen", "ㄨㄣ" }, { "uang", "ㄨㄤ" }, { "ueng", "ㄨㄥ" },
            { "ü", "ㄩ" }, { "üe", "ㄩㄝ" }, { "üan", "ㄩㄢ" }, { "ün", "ㄩㄣ" },
        };

        private static readonly string[] zhuyinToneMarks = { "", "ˊ", "ˇ", "ˋ", "˙" };

        /// <summary>
        /// Zhuyin of one pinyin syllable, written with tone marks, tone digits or no tone
        /// ("zhōng", "zhong1" and "zhong" give "ㄓㄨㄥ", with "ˊ", "ˇ", "ˋ" or "˙" for tones 2 to 5).
        /// Text that is not a syllable comes back unchanged.
        /// </summary>
        public static string GetPinyinZhuyin(string pinyin)
        {
            if (string.IsNullOrWhiteSpace(pinyin))
            {
                return pinyin;
            }
            var syllable = pinyin.Trim().ToLowerInvariant().Replace("u:", "ü").Replace("v", "ü");
            var tone = 0;
            var digit = syllable.Last();
            if (digit >= '1' && digit <= '5')
            {
                tone = digit - '1';
                syllable = syllable.Substring(0, syllable.Length - 1);
            }
            else
            {
                for (var t = 0; t < toneMarks.Length; t++)
                {
                    var i = syllable.IndexOfAny(toneMarks[t].ToCharArray());
                    if (i >= 0)
                    {
                        tone = t;
                        syllable = syllable.Substring(0, i) + toneVowels[toneMarks[t].IndexOf(syllable[i])] + syllable.Substring(i + 1);
                        break;
                    }
                }
            }

            string initial = "", initialSymbol = "";
            for (var i = 0; i < zhuyinInitials.Length; i++)
            {
                if (syllable.StartsWith(zhuyinInitials[i]) && syllable.Length > zhuyinInitials[i].Length)
                {
                    initial = zhuyinInitials[i];
                    initialSymbol = zhuyinInitialSymbols[i];
                    break;
                }
            }
            var final = syllable.Substring(initial.Length);
            // Spelling rules: y and w stand for i, u and ü at the start of a syllable, and u after
            // j, q, x is ü.
            if (initial == "")
            {
                if (final.StartsWith("yu")) final = "ü" + final.Substring(2);
                else if (final.StartsWith("yi")) final = final.Substring(1);
                else if (final.StartsWith("y")) final = "i" + final.Substring(1);
                else if (final.StartsWith("wu")) final = final.Substring(1);
                else if (final.StartsWith("w")) final = "u" + final.Substring(1);
            }
            else if ((initial == "j" || initial == "q" || initial == "x") && final.StartsWith("u"))
            {
                final = "ü" + final.Substring(1);
            }

            string finalSymbol;
            if (initial != "" && final == "i" && "zh ch sh r z c s".Split(' ').Contains(initial))
            {
                // zhi, chi, shi, ri, zi, ci, si are written with the initial alone.
                finalSymbol = "";
            }
            else if (!zhuyinFinals.TryGetValue(final, out finalSymbol))
            {
                return pinyin;
            }
            var zhuyin = initialSymbol + finalSymbol;
            return tone == 4 ? zhuyinToneMarks[4] + zhuyin : zhuyin + zhuyinToneMarks[tone];
        }

        /// <summary>
        /// Pinyin of one zhuyin syllable, with its tone as a digit ("ㄇㄚˊ" gives "ma2", "ㄧㄡ"
        /// gives "you1"): GetPinyinZhuyin read backwards. Text that is not a syllable comes back
        /// unchanged.
        /// </summary>
        public static string GetZhuyinPinyin(string zhuyin)
        {
            var tone = Array.FindLastIndex(zhuyinToneMarks, mark => mark != "" && zhuyin.Contains(mark));
            var syllable = tone > 0 ? zhuyin.Replace(zhuyinToneMarks[tone], "") : zhuyin;
            var i = Array.IndexOf(zhuyinInitialSymbols, syllable.Substring(0, 1));
            var initial = i >= 0 ? zhuyinInitials[i] : "";
            var symbols = i >= 0 ? syllable.Substring(1) : syllable;
            // Finals written alike (iu and iou, ui and uei, ...): the short spelling follows an
            // initial, the long one stands alone.
            var finals = zhuyinFinals.Where(f => f.Value == symbols).Select(f => f.Key);
            var final = symbols == "" ? "i" : initial == "" ? finals.LastOrDefault() : finals.FirstOrDefault();
            if (final == null)
            {
                return zhuyin;
            }
            // Spelling rules, as GetPinyinZhuyin reads them.
            if (initial == "")
            {
                if (final.StartsWith("ü")) final = "yu" + final.Substring(1);
                else if (final == "i" || final.StartsWith("in")) final = "y" + final;
                else if (final.StartsWith("i")) final = "y" + final.Substring(1);
                else if (final == "u") final = "wu";
                else if (final.StartsWith("u")) final = "w" + final.Substring(1);
            }
            else if (initial == "j" || initial == "q" || initial == "x")
            {
                final = final.Replace("ü", "u");
            }
            return initial + final + (Math.Max(tone, 0) + 1);
        }

        public static bool IsIn(string value, IEnumerable<string> values) => values.Contains(value);

        #endregion

        #region Strings and hidden values

        /// <summary>
        /// The service's values are hidden with this call in the shipped app. The key is not part
        /// of this code base, so the value is passed on as it is.
        /// </summary>
        public static string XORDecrypt(this string text) => text;

        public static bool IsValidEmail(this string text)
        {
            return text != null && Regex.IsMatch(text.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        public static IEnumerable<int> AllIndexesOf(this string text, string value)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(value))
            {
                yield break;
            }
            for (var index = text.IndexOf(value, StringComparison.OrdinalIgnoreCase); index >= 0; index = text.IndexOf(value, index + value.Length, StringComparison.OrdinalIgnoreCase))
            {
                yield return index;
            }
        }

        #endregion

        #region Dialogs and audio

        /// <summary>
        /// Shows an action sheet with one destructive choice and returns the text chosen, or the
        /// cancel text.
        /// </summary>
        public static Task<string> DisplayCustomActionSheet(Page page, string title, string cancel, string destruction, string destructionIcon)
        {
            return page.DisplayActionSheet(title, cancel, destruction);
        }

        public static Task<string> DisplayCustomActionSheet(Page page, string title, string cancel, string destruction, params string[] buttons)
        {
            return page.DisplayActionSheet(title, cancel, destruction, buttons);
        }

        /// <summary>
        /// Colours and icons decorate the buttons on the phone; the choice is the button's text.
        /// </summary>
        public static Task<string> DisplayCustomActionSheet(Page page, string title, string cancel, string destruction, List<Color> colors, List<string> icons, params string[] buttons)
        {
            return page.DisplayActionSheet(title, cancel, destruction, buttons);
        }

        /// <summary>
        /// Sends a caught exception to the crash reports.
        /// </summary>
        public static void ExceptionReport(Exception exception) => Microsoft.AppCenter.Crashes.Crashes.TrackError(exception);

        public static void ShowMessage(Page page, string message, string title)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => await page.DisplayAlert(title, message, "OK"));
        }

        /// <summary>
        /// Plays the recorded syllables of a pinyin text ("ni3 hao3", "ni3,hao3" or "ni3hao3"),
        /// one after another. The word names what is read; stop ends what is playing first.
        /// </summary>
        public static Task<bool> PlayAudio(string pinyin, string word, bool stop)
        {
            var player = DependencyService.Get<IAudioPlayer>();
            if (player == null || string.IsNullOrWhiteSpace(pinyin))
            {
                return Task.FromResult(false);
            }
            if (stop)
            {
                player.Stop();
            }
            // Zhuyin syllables (the pinyin table in zhuyin) are read as their pinyin.
            pinyin = Regex.Replace(pinyin, "˙?[ㄅ-ㄩ]+[ˊˇˋ˙]?", m => GetZhuyinPinyin(m.Value));
            var syllables = Regex.Matches(pinyin.ToLowerInvariant().Replace("ü", "v").Replace("u:", "v").Replace("ê", "e"), "[a-z]+[1-5]?")
                                 .Cast<Match>()
                                 .Select(m => m.Value);
            return player.Play(string.Join(",", syllables), 0);
        }

        #endregion
    }
}
