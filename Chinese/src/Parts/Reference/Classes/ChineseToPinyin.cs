using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Chinese.Parts.Reference.Classes
{
    /// <summary>
    /// Pinyin of the Chinese characters of a text, read from the dictionary (PINYIN2 of each
    /// character); other characters are kept as they are.
    /// </summary>
    public static class ChineseToPinyin
    {
        static readonly Dictionary<char, string> readings = new Dictionary<char, string>();

        /// <summary>
        /// "是 + 的" gives "shi4 + de5" with toneNumbers, "shì + de" with toneMarks, "shi + de" with
        /// neither; upperCase writes it in capitals, spaces puts a space between syllables.
        /// </summary>
        public static string Pinyin(string text, bool toneNumbers, bool upperCase, bool toneMarks, bool spaces)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            var notChinese = new Regex(Utils.ChineseRegex);
            var builder = new StringBuilder();
            var previousSyllable = false;
            foreach (var c in text)
            {
                if (notChinese.IsMatch(c.ToString()))
                {
                    builder.Append(c);
                    previousSyllable = false;
                    continue;
                }

                if (!readings.TryGetValue(c, out var reading))
                {
                    reading = App.ADO.GetPinyin(c.ToString()).FirstOrDefault()?.PINYIN2 ?? c.ToString();
                    readings[c] = reading;
                }

                var syllable = toneMarks ? reading.ConvertNumericalPinYinToAccented() : toneNumbers ? reading : Utils.RemoveToneNumbers(reading);
                if (spaces && previousSyllable)
                    builder.Append(' ');
                builder.Append(syllable);
                previousSyllable = true;
            }

            return upperCase ? builder.ToString().ToUpperInvariant() : builder.ToString();
        }
    }
}
