/*
 * Unit tests for the Utils string and date helpers: tone digits to marks, pinyin to zhuyin,
 * removing accents and digits, the Chinese-character pattern, case-insensitive search and week
 * bounds; no app fixture is used.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Chinese.Tests
{
    public class UtilsTests
    {
        /// <summary>
        /// The cases cover the mark going on a or e, on the o of "ou", and on the second vowel of
        /// "iu". They also cover u: and v both becoming ü, tone 5 left unmarked, joined syllables,
        /// and a capital kept.
        /// </summary>
        [Theory]
        [InlineData("ni3 hao3", "nǐ hǎo")]
        [InlineData("xue2 sheng5", "xué sheng")]
        [InlineData("lu:4 lv4", "lǜ lǜ")]
        [InlineData("zhong1guo2", "zhōngguó")]
        [InlineData("gou3 liu2", "gǒu liú")]
        [InlineData("Er4", "Èr")]
        public void ToneDigitsBecomeMarksOnTheRightVowel(string digits, string accented)
        {
            Assert.Equal(accented, Utils.ConvertNumericalPinYinToAccented(digits));
        }

        /// <summary>
        /// Tones 2, 3 and 4 add ˊ, ˇ or ˋ after the syllable, tone 5 puts ˙ first, and tone 1 or an
        /// unmarked syllable adds nothing. Text that is not pinyin comes back unchanged.
        /// </summary>
        [Theory]
        [InlineData("zhōng", "ㄓㄨㄥ")]
        [InlineData("guo2", "ㄍㄨㄛˊ")]
        [InlineData("nǐ", "ㄋㄧˇ")]
        [InlineData("xue", "ㄒㄩㄝ")]
        [InlineData("shi4", "ㄕˋ")]
        [InlineData("yu", "ㄩ")]
        [InlineData("wo3", "ㄨㄛˇ")]
        [InlineData("sheng5", "˙ㄕㄥ")]
        [InlineData("hello", "hello")]
        public void PinyinSyllablesBecomeZhuyin(string pinyin, string zhuyin)
        {
            Assert.Equal(zhuyin, Utils.GetPinyinZhuyin(pinyin));
        }

        [Fact]
        public void AccentsAndToneDigitsAreRemoved()
        {
            Assert.Equal("ni hao lu", Utils.RemoveAccents("nǐ hǎo lǜ"));
            Assert.Equal("eleve", "élève".RemoveAccents());
            Assert.Equal("ni hao", Utils.RemoveToneNumbers("ni3 hao3"));
            // Only digits are kept, so the two tone digits give "35".
            Assert.Equal("35", Utils.CleanStringOfNonDigits("ni3 hao5"));
        }

        [Fact]
        public void ChineseRegexKeepsOnlyChineseCharacters()
        {
            var regex = new Regex(Utils.ChineseRegex);
            Assert.Equal("你好學", regex.Replace("你好 (nǐ hǎo) 學!", ""));
            // Latin letters, digits and ASCII punctuation are all removed by the pattern, leaving
            // an empty string.
            Assert.Equal("", regex.Replace("hello, 123", ""));
            Assert.Contains("。", Utils.ChinesePunctuation);
            Assert.DoesNotContain("你", Utils.ChinesePunctuation);
        }

        [Fact]
        public void AllIndexesOfFindsEachOccurrenceIgnoringCase()
        {
            // Matching ignores case, so "Ni" at index 0 counts, and an empty search string gives
            // no indexes.
            Assert.Equal(new[] { 0, 7 }, "Ni hao ni".AllIndexesOf("ni"));
            Assert.Empty("Ni hao".AllIndexesOf(""));
        }

        [Fact]
        public void WeeksStartOnMonday()
        {
            // The reference day is a Sunday. The Monday six days earlier is inside its week and
            // the Sunday before is not, but that earlier Sunday is inside the week ending seven
            // days before.
            var sunday = new System.DateTime(2026, 12, 13);
            Assert.True(Utils.DateInsideOneWeek(new System.DateTime(2026, 12, 7), sunday));
            Assert.False(Utils.DateInsideOneWeek(new System.DateTime(2026, 12, 6), sunday));
            Assert.True(Utils.DateInsideOneWeek(new System.DateTime(2026, 12, 6), sunday.AddDays(-7)));
        }
    }
}
