/*
 * Holds fixed reference tables for Chinese study. They cover numerals, pronouns, locative words,
 * directional verbs and pinyin syllable grids, each stored as a list of string arrays. Each
 * table-backed subclass of Reference copies every cell of its rows, in row order, into one Search
 * string when it is constructed. Pronouns keeps six row groups, fills them once in its static
 * constructor and picks one group by an index passed to its instance constructor. PinyinData does
 * not derive from Reference and has no Search. Its five grids use the same row order of initials,
 * so one row index names the same initial in every grid.
 */
using System.Collections.Generic;

namespace Chinese.Parts.Reference.Classes
{
    /// <summary>
    /// Base type whose only state is Search, the flattened text of a table, which each subclass
    /// constructor fills.
    /// </summary>
    public class Reference
    {
        /// <summary>
        /// Cells are joined with no separator, so neighbouring cells run together. For Numbers the
        /// text starts "0〇 líng零1一 yī壹甲 jiǎ…": the empty stem cell of row "0" adds nothing, and a
        /// substring can match across a cell boundary, such as "零1".
        /// </summary>
        public string Search { get; set; }

        /// <summary>
        /// Leaves Search null. Every subclass shown here assigns it in its own constructor instead.
        /// </summary>
        public Reference() { }
    }

    /// <summary>
    /// Numeral table with one row per value. Each row gives the everyday character with pinyin, the
    /// formal character and, for 1 to 10, the heavenly stem that shares that position.
    /// </summary>
    public class Numbers : Reference
    {
        /// <summary>
        /// Four header labels, one for each cell of every array in Rows and in the same order:
        /// number, lowercase form, uppercase form and heavenly stem.
        /// </summary>
        public static List<string> Columns = new List<string> { "数", "小写", "大写", "天干" };
        /// <summary>
        /// Sixteen rows of four cells each. A cell is "" when there is no form, as for the stem of
        /// 0 and of 100 and above. Traditional variants follow in parentheses, as in "贰(貳)". Powers
        /// above 1000 are written with superscript exponents, so a row is found by its text and not
        /// by parsing the number.
        /// </summary>
        public static readonly List<string[]> Rows = new List<string[]>
        {
            { new string[] { "0", "〇 líng", "零", "" } },
            { new string[] { "1", "一 yī", "壹", "甲 jiǎ" } },
            { new string[] { "2", "二 èr", "贰(貳)", "乙 yǐ" } },
            { new string[] { "3", "三 sān", "叁(叄)", "丙 bǐng"  } },
            { new string[] { "4", "四 sì", "肆", "丁 dīng" } },
            { new string[] { "5", "五 wǔ", "伍", "戊 wù" } },
            { new string[] { "6", "六 liù", "陆(陸)", "己 jǐ" } },
            { new string[] { "7", "七 qī", "柒", "庚 gēng" } },
            { new string[] { "8", "八 bā", "捌", "辛 xīn" } },
            { new string[] { "9", "九 jiǔ", "玖", "壬 rén" } },
            { new string[] { "10", "十 shí", "拾", "癸 guǐ" } },
            { new string[] { "100", "百 bǎi", "佰", "" } },
            { new string[] { "1000", "千 qiān", "仟", "" } },
            { new string[] { "10⁴", "万(萬) wàn", "萬", "" } },
            { new string[] { "10⁸", "亿(億) yì", "億", "" } },
            { new string[] { "10¹²", "兆 zhào", "兆", "" } }
        };

        /// <summary>
        /// Rebuilds the same string from the static Rows on every instance, since the rows never
        /// change between instances.
        /// </summary>
        public Numbers()
        {
            // Starting from "" makes Search an empty string, not null, even if no cell were
            // appended.
            Search = "";
            // Row-major walk over every cell of every row: all four cells of "0", then all four of
            // "1", and so on. Empty cells add nothing.
            foreach (var row in Rows)
                foreach (var item in row)
                    Search += item;
        }
    }
    /// <summary>
    /// Pronoun reference in six separate groups. Each entry is a two-cell row: the Chinese form
    /// with its pinyin, then the meanings with English and French split by "|".
    /// </summary>
    public class Pronouns : Reference
    {
        /// <summary>
        /// Set to an empty list by the static constructor, so these tables have no header labels.
        /// </summary>
        public static List<string> Columns;

        /// <summary>
        /// The static readonly fields can only be assigned in the static constructor, which is why
        /// all six groups are built there. The groups hold, in order: personal and general
        /// pronouns, possessives with 的, literary pronouns, demonstratives and place words,
        /// question words, and the same question words used in the sense of "any" or "-ever".
        /// </summary>
        public static readonly List<string[]> Rows1;
        public static readonly List<string[]> Rows2;
        public static readonly List<string[]> Rows3;
        public static readonly List<string[]> Rows4;
        public static readonly List<string[]> Rows5;
        public static readonly List<string[]> Rows6;

        /// <summary>
        /// index 0 to 5 selects Rows1 to Rows6, so index 2 gives a Search that starts "余 yúI,
        /// me|je, moi予 yú…". The tests are separate ifs, but only one can equal the index, so at
        /// most one group is appended. Any other index, negative or above 5, leaves Search as "".
        /// </summary>
        public Pronouns(int index)
        {
            // Keeps Search non-null for an index that matches no group.
            Search = "";
            if (index == 0)
            {
                foreach (var row in Rows1)
                    foreach (var item in row)
                        Search += item;
            }
            if (index == 1)
            {
                foreach (var row in Rows2)
                    foreach (var item in row)
                        Search += item;
            }
            if (index == 2)
            {
                foreach (var row in Rows3)
                    foreach (var item in row)
                        Search += item;
            }
            if (index == 3)
            {
                foreach (var row in Rows4)
                    foreach (var item in row)
                        Search += item;
            }
            if (index == 4)
            {
                foreach (var row in Rows5)
                    foreach (var item in row)
                        Search += item;
            }
            if (index == 5)
            {
                foreach (var row in Rows6)
                    foreach (var item in row)
                        Search += item;
            }
        }

        /// <summary>
        /// Runs once, before the first instance is built or a static member is used. This
        /// guarantees the six groups exist when the instance constructor reads them. One local
        /// variable is pointed at a fresh list for each group. Reusing a single list would make all
        /// six fields share the same rows.
        /// </summary>
        static Pronouns()
        {
            // Columns stays empty. Only the row groups carry data.
            Columns = new List<string>();

            // Scratch reference for the group being built. It is reassigned to a new list before
            // each group.
            List<string[]> rows;

            rows = new List<string[]>();
            // Cell 0 is the Chinese form followed by its pinyin. Cell 1 holds the English
            // meanings, then "|", then the French ones. Code that shows a single language has to
            // split on that bar.
            rows.Add(new string[] {"我 wǒ", "I, me|je, moi" });
            rows.Add(new string[] { "你 nǐ", "you|tu, toi" });
            rows.Add(new string[] { "他 tā", "he, him|il, lui" });
            rows.Add(new string[] { "她 tā", "she, her|elle" });
            rows.Add(new string[] { "它 tā", "it|il/elle, lui (neutre)" });
            rows.Add(new string[] { "我们 wǒmen", "we|nous" });
            rows.Add(new string[] { "你们 nǐmen", "you|vous" });
            rows.Add(new string[] { "他们 tāmen", "they, them|ils, eux" });
            rows.Add(new string[] { "她们 tāmen", "they, them|elles" });
            rows.Add(new string[] { "您 nín", "you (polite)|vous [vouvoiement]" });
            rows.Add(new string[] { "咱 zán", "we, us|nous" });
            rows.Add(new string[] { "咱们 zánmen", "we, us|nous, on" });
            rows.Add(new string[] { "别人 biérén", "someone else, the others|quelqu'un d'autre, les autres" });
            rows.Add(new string[] { "其他人 qítārén", "the others|les autres" });
            rows.Add(new string[] { "大家 dàjiā", "we all|nous tous" });
            rows.Add(new string[] { "人家 rénjiā", "people, they|les gens, on" });
            rows.Add(new string[] { "每 měi", "each, every|chacun, chaque" });
            rows.Add(new string[] { "各 gè", "each|chaque" });
            rows.Add(new string[] { "某 mǒu", "some, a certain|un certain" });
            // The first group is complete and is published to Rows1, the group used for index 0.
            Rows1 = rows;

            // Possessive forms: each is a pronoun from the first group plus 的, with the pinyin
            // suffix "de".
            rows = new List<string[]>();
            rows.Add(new string[] { "我的 wǒde", "my|mon, le mien, à moi" });
            rows.Add(new string[] { "你的 nǐde", "your|ton, le tien, à toi" });
            rows.Add(new string[] { "他的 tāde", "his|son, le sien, à lui" });
            rows.Add(new string[] { "她的 tāde", "her, hers|son, le sien, à elle" });
            rows.Add(new string[] { "我们的 wǒmende", "our|notre, nos, nôtre" });
            rows.Add(new string[] { "你们的 nǐmende", "your|votre, vos, vôtre" });
            rows.Add(new string[] { "他们的 tāmende", "their|leur, leurs, à eux" });
            rows.Add(new string[] { "她们的 tāmende", "their|leur, leurs, à elles" });
            rows.Add(new string[] { "您的 nínde", "your (polite)|votre, à vous [vouvoiement]" });
            rows.Add(new string[] { "咱的 zánde", "our|notre" });
            rows.Add(new string[] { "咱们的 zánmende", "ours|à nous" });
            rows.Add(new string[] { "别人的 biérénde", "someone else's|à quelqu'un d'autre" });
            rows.Add(new string[] { "其他人的 qítārénde", "the others'|aux autres" });
            rows.Add(new string[] { "大家的 dàjiāde", "ours, yours, everybody's|à nous, à vous, à tous" });
            rows.Add(new string[] { "人家的 rénjiāde", "someone else's|à autrui" });
            // Group used for index 1.
            Rows2 = rows;

            // Literary and classical pronouns. Several share one meaning, for example 余, 予 and 吾
            // all give "I, me".
            rows = new List<string[]>();
            rows.Add(new string[] { "余 yú", "I, me|je, moi" });
            rows.Add(new string[] { "予 yú", "I, me|je, moi" });
            rows.Add(new string[] { "吾 wú", "I, me|je, moi" });
            rows.Add(new string[] { "尔 ěr", "you|tu, toi" });
            rows.Add(new string[] { "汝 rǔ", "you|tu, toi" });
            rows.Add(new string[] { "其 qí", "he, him, they, them, his, their|il, lui, ils, les, son, sa, leur, leurs" });
            rows.Add(new string[] { "君 jūn", "you (polite)|vous [vouvoiement]" });
            // Plural forms built with 曹 or 辈 share the same meanings text.
            rows.Add(new string[] { "尔曹 ěrcáo", "you people, you and your kin|vous autres" });
            rows.Add(new string[] { "汝曹 rǔcáo", "you people, you and your kin|vous autres" });
            rows.Add(new string[] { "汝辈 rǔbèi", "you people, you and your kin|vous autres" });
            rows.Add(new string[] { "之 zhī", "he, him, his, their|lui, il, le, son, sa, leur" });
            rows.Add(new string[] { "彼 bǐ", "the others, he, them|autrui, l'autre, les autres, il, eux" });
            rows.Add(new string[] { "何 hé", "how? what? which?|comment ? quel ? lequel ?" });
            // Group used for index 2.
            Rows3 = rows;

            // Demonstratives and place words. 其 also appears in the literary group with another
            // meaning. That is allowed because each group is its own list and is searched on its
            // own.
            rows = new List<string[]>();
            // A cell can list more than one reading, separated by a comma, as in "zhè, zhèi".
            rows.Add(new string[] { "这 zhè, zhèi", "this|ce, ceci, celui-ci" });
            rows.Add(new string[] { "那 nà, nèi", "that|ce, cela, celui-là" });
            rows.Add(new string[] { "这些 zhèxiē", "these|ceux-ci, ces" });
            rows.Add(new string[] { "那些 nàxiē", "those|ceux-là, ces" });
            rows.Add(new string[] { "这儿 zhè'r", "here|ici" });
            rows.Add(new string[] { "这里 zhèli", "here|ici" });
            rows.Add(new string[] { "那儿 nà'r", "there, over there|là, là-bas" });
            rows.Add(new string[] { "那里 nàli", "there, over there|là, là-bas" });
            rows.Add(new string[] { "该 gāi", "this (written)|ce, ceci, celui-ci" });
            rows.Add(new string[] { "此 cǐ", "this (written)|ce, ceci" });
            rows.Add(new string[] { "其 qí", "this (written)|ce, ceci" });
            // Group used for index 3.
            Rows4 = rows;

            // Question words. The meanings end in "?" in English and " ?" in French.
            rows = new List<string[]>();
            rows.Add(new string[] { "谁的 shuíde, sheíde", "whose?|de qui ? à qui ?" });
            rows.Add(new string[] { "什么 shénme", "what?|quoi ?" });
            rows.Add(new string[] { "怎么 zěnme", "how?|comment ? de quelle façon ?" });
            rows.Add(new string[] { "怎么样 zěnmeyàng", "how?|comment ? de quelle façon ?" });
            rows.Add(new string[] { "哪 nǎ", "which?|lequel ?" });
            rows.Add(new string[] { "哪儿 nǎ'r", "where?|où ?" });
            rows.Add(new string[] { "哪里 nǎli", "where?|où ?" });
            rows.Add(new string[] { "几 jǐ", "how many? (small numbers)|combien ? (petits chiffres)" });
            rows.Add(new string[] { "多少 duōshao", "how many?|combien ?" });
            // Group used for index 4.
            Rows5 = rows;

            // The same characters as the question-word group, read as indefinites such as
            // "whoever" or "wherever". This group also includes 谁 on its own.
            rows = new List<string[]>();
            rows.Add(new string[] { "谁 shuí, sheí", "whoever, whichever|n'importe qui, n'importe lequel" });
            rows.Add(new string[] { "谁的 shuíde, sheíde", "anyone's|de n'importe qui" });
            rows.Add(new string[] { "什么 shénme", "whatever|n'importe quoi" });
            rows.Add(new string[] { "怎么 zěnme", "however|n'importe comment" });
            rows.Add(new string[] { "怎么样 zěnmeyàng", "whataver the way|quelle que soit la manière" });
            rows.Add(new string[] { "哪 nǎ", "whichever|n'importe lequel" });
            rows.Add(new string[] { "哪儿 nǎ'r", "where, wherever|où, n'importe où" });
            rows.Add(new string[] { "哪里 nǎli", "were, wherever|où, n'importe où" });
            rows.Add(new string[] { "几 jǐ", "some, a few|quelques" });
            rows.Add(new string[] { "多少 duōshao", "whatevever the number|quel que soit le nombre" });
            // Group used for index 5. After this line all six fields are set and the type is ready
            // for use.
            Rows6 = rows;
        }
    }

    /// <summary>
    /// Five syllable grids, one for each family of finals. In each grid, row 0 holds the column
    /// headers (finals), and cell 0 of every other row holds the initial, with "∅" for no initial.
    /// Every grid has 25 rows in the same order (header, ∅, y, w, then b through zh), so row k
    /// means the same initial in all five. An all-space cell means that initial and final do not
    /// form a syllable. These are instance fields, so each PinyinData object holds its own lists.
    /// </summary>
    public class PinyinData
    {
        /// <summary>
        /// Simple finals a, e, ê, i, o, u, ü and a final "(i)", giving nine cells per row. Most
        /// cells are padded to four characters. The "(i)" column holds only the syllables written
        /// with i after z, c, s, zh, ch, sh and r, such as "zi" and "shi".
        /// </summary>
        public List<string[]> Table1 = new List<string[]>
        {
            { new string[] { "   ",   "a   ", "e   ", "ê   ", "i   ", "o   ", "u   ", "ü   ", "(i) " } },
            { new string[] { "∅  ",  "a   ", "e   ", "    ", "    ", "o   ", "    ", "    ", "    " } },
            { new string[] { "y  ",  "ya  ", "    ", "ye  ", "yi  ", "yo  ", "    ", "yu  ", "    " } },
            { new string[] { "w  ",  "wa  ", "    ", "    ", "    ", "wo  ", "wu  ", "    ", "    " } },
            { new string[] { "b  ",  "ba  ", "    ", "    ", "bi  ", "bo  ", "bu  ", "    ", "    " } },
            { new string[] { "c  ",  "ca  ", "ce  ", "    ", "    ", "    ", "cu  ", "    ", "ci  " } },
            { new string[] { "d  ",  "da  ", "de  ", "    ", "di  ", "    ", "du  ", "    ", "    " } },
            { new string[] { "f  ",  "fa  ", "    ", "    ", "    ", "    ", "fu  ", "    ", "    " } },
            { new string[] { "g  ",  "ga  ", "ge  ", "    ", "    ", "    ", "gu  ", "    ", "    " } },
            { new string[] { "h  ",  "ha  ", "he  ", "    ", "    ", "    ", "hu  ", "    ", "    " } },
            { new string[] { "j  ",  "    ", "    ", "    ", "ji  ", "    ", "    ", "ju  ", "    " } },
            { new string[] { "k  ",  "ka  ", "ke  ", "    ", "    ", "    ", "ku  ", "    ", "    " } },
            { new string[] { "l  ",  "la  ", "le  ", "    ", "li  ", "lo  ", "lu  ", "lü  ", "    " } },
            { new string[] { "m  ",  "ma  ", "me  ", "    ", "mi  ", "mo  ", "mu  ", "    ", "    " } },
            { new string[] { "n  ",  "na  ", "ne  ", "    ", "ni  ", "    ", "nu  ", "nü  ", "    " } },
            { new string[] { "p  ",  "pa  ", "    ", "    ", "pi  ", "po  ", "pu  ", "    ", "    " } },
            { new string[] { "q  ",  "    ", "    ", "    ", "qi  ", "    ", "    ", "qu  ", "    " } },
            { new string[] { "r  ",  "    ", "re  ", "    ", "    ", "    ", "ru  ", "    ", "ri  " } },
            { new string[] { "s  ",  "sa  ", "se  ", "    ", "    ", "    ", "su  ", "    ", "si  " } },
            { new string[] { "t  ",  "ta  ", "te  ", "    ", "ti  ", "    ", "tu  ", "    ", "    " } },
            { new string[] { "x  ",  "    ", "    ", "    ", "xi  ", "    ", "    ", "xu  ", "    " } },
            { new string[] { "z  ",  "za  ", "ze  ", "    ", "    ", "    ", "zu  ", "    ", "zi  " } },
            { new string[] { "ch ", "cha ","che ", "    ", "    ", "    ", "chu ", "    ", "chi " } },
            { new string[] { "sh ", "sha ","she ", "    ", "    ", "    ", "shu ", "    ", "shi " } },
            { new string[] { "zh ", "zha ","zhe ", "    ", "    ", "    ", "zhu ", "    ", "zhi " } }
        };

        /// <summary>
        /// Finals ai, an, ang, ao, ei, en, eng and er, with nine cells per row. Widths are not
        /// uniform: "chang" and "cheng" take five characters, and some blanks in the ch, sh and zh
        /// rows are three spaces. A cell therefore counts as blank by its content after trimming,
        /// not by its length.
        /// </summary>
        public List<string[]> Table2 = new List<string[]>
        {
            { new string[] { "   ",    "ai  ", "an  ", "ang ", "ao  ", "ei  ", "en  ", "eng ", "er  " } },
            { new string[] { "∅  ",  "ai  ", "an  ", "ang ", "ao  ", "ei  ", "en  ", "eng ", "er  " } },
            { new string[] { "y  ",  "    ", "    ", "yang", "yao ", "    ", "    ", "    ", "    " } },
            { new string[] { "w  ",  "wai ", "wan ", "wang", "    ", "wei ", "wen ", "weng", "    " } },
            { new string[] { "b  ",  "bai ", "ban ", "bang", "bao ", "bei ", "ben ", "beng", "    " } },
            { new string[] { "c  ",  "cai ", "can ", "cang", "cao ", "    ", "cen ", "ceng", "    " } },
            { new string[] { "d  ",  "dai ", "dan ", "dang", "dao ", "dei ", "den ", "deng", "    " } },
            { new string[] { "f  ",  "    ", "fan ", "fang", "    ", "fei ", "fen ", "feng", "    " } },
            { new string[] { "g  ",  "gai ", "gan ", "gang", "gao ", "gei ", "gen ", "geng", "    " } },
            { new string[] { "h  ",  "hai ", "han ", "hang", "hao ", "hei ", "hen ", "heng", "    " } },
            { new string[] { "j  ",  "    ", "    ", "    ", "    ", "    ", "    ", "    ", "    " } },
            { new string[] { "k  ",  "kai ", "kan ", "kang", "kao ", "kei ", "ken ", "keng", "    " } },
            { new string[] { "l  ",  "lai ", "lan ", "lang", "lao ", "lei ", "    ", "leng", "    " } },
            { new string[] { "m  ",  "mai ", "man ", "mang", "mao ", "mei ", "men ", "meng", "    " } },
            { new string[] { "n  ",  "nai ", "nan ", "nang", "nao ", "nei ", "nen ", "neng", "    " } },
            { new string[] { "p  ",  "pai ", "pan ", "pang", "pao ", "pei ", "pen ", "peng", "    " } },
            { new string[] { "q  ",  "    ", "    ", "    ", "    ", "    ", "    ", "    ", "    " } },
            { new string[] { "r  ",  "    ", "ran ", "rang", "rao ", "    ", "ren ", "reng", "    " } },
            { new string[] { "s  ",  "sai ", "san ", "sang", "sao ", "    ", "sen ", "seng", "    " } },
            { new string[] { "t  ",  "tai ", "tan ", "tang", "tao ", "tei ", "    ", "teng", "    " } },
            { new string[] { "x  ",  "    ", "    ", "    ", "    ", "    ", "    ", "    ", "    " } },
            { new string[] { "z  ",  "zai ", "zan ", "zang", "zao ", "zei ", "zen ", "zeng", "    " } },
            { new string[] { "ch ", "chai", "chan", "chang", "chao","   ",  "chen", "cheng", "   " } },
            { new string[] { "sh ", "shai", "shan", "shang", "shao","shei", "shen", "sheng", "   " } },
            { new string[] { "zh ", "zhai", "zhan", "zhang", "zhao","zhei", "zhen", "zheng", "   " } }
        };

        /// <summary>
        /// Finals that begin with i, with ten cells per row. Only b, d, j, l, m, n, p, q, t and x
        /// have entries, and y spells the initial-less forms (yan, yin, ying). Header cells such as
        /// "iang " and "iong " carry a trailing space beyond four characters.
        /// </summary>
        public List<string[]> Table3 = new List<string[]>
        {
            { new string[] { "   ",   "ia  ", "ian ", "iang ", "iao ", "ie  ", "in  ", "ing ", "iong ", "iu " } },
            { new string[] { "∅  ",  "    ", "    ", "     ", "    ", "    ", "    ", "    ", "     ", "   " } },
            { new string[] { "y  ",  "    ", "yan ", "     ", "    ", "    ", "yin ", "ying", "     ", "   " } },
            { new string[] { "w  ",  "    ", "    ", "     ", "    ", "    ", "    ", "    ", "     ", "   " } },
            { new string[] { "b  ",  "    ", "bian", "     ", "biao", "bie ", "bin ", "bing", "     ", "   " } },
            { new string[] { "c  ",  "    ", "    ", "     ", "    ", "    ", "    ", "    ", "     ", "   " } },
            { new string[] { "d  ",  "    ", "dian", "     ", "diao", "die ", "    ", "ding", "     ", "diu" } },
            { new string[] { "f  ",  "    ", "    ", "     ", "    ", "    ", "    ", "    ", "     ", "   " } },
            { new string[] { "g  ",  "    ", "    ", "     ", "    ", "    ", "    ", "    ", "     ", "   " } },
            { new string[] { "h  ",  "    ", "    ", "     ", "    ", "    ", "    ", "    ", "     ", "   " } },
            { new string[] { "j  ",  "jia ", "jian", "jiang", "jiao", "jie ", "jin ", "jing", "jiong", "jiu" } },
            { new string[] { "k  ",  "    ", "    ", "     ", "    ", "    ", "    ", "    ", "     ", "   " } },
            { new string[] { "l  ",  "lia ", "lian", "liang", "liao", "lie ", "lin ", "ling", "     ", "liu" } },
            { new string[] { "m  ",  "    ", "mian", "     ", "miao", "mie ", "min ", "ming", "     ", "miu" } },
            { new string[] { "n  ",  "    ", "nian", "niang", "niao", "nie ", "nin ", "ning", "     ", "niu" } },
            { new string[] { "p  ",  "    ", "pian", "     ", "piao", "pie ", "pin ", "ping", "     ", "   " } },
            { new string[] { "q  ",  "qia ", "qian", "qiang", "qiao", "qie ", "qin ", "qing", "qiong", "qiu" } },
            { new string[] { "r  ",  "    ", "    ", "     ", "    ", "    ", "    ", "    ", "     ", "   " } },
            { new string[] { "s  ",  "    ", "    ", "     ", "    ", "    ", "    ", "    ", "     ", "   " } },
            { new string[] { "t  ",  "    ", "    ", "     ", "tiao", "tie ", "    ", "ting", "     ", "   " } },
            { new string[] { "x  ",  "xia ", "xian", "xiang", "xiao", "xie ", "xin ", "xing", "xiong", "xiu" } },
            { new string[] { "z  ",  "    ", "    ", "     ", "    ", "    ", "    ", "    ", "     ", "   " } },
            { new string[] { "ch ", "    ", "    ", "     ", "    ", "    ", "    ", "    ", "     ", "   " } },
            { new string[] { "sh ", "    ", "    ", "     ", "    ", "    ", "    ", "    ", "     ", "   " } },
            { new string[] { "zh ", "    ", "    ", "     ", "    ", "    ", "    ", "    ", "     ", "   " } }
        };

        /// <summary>
        /// Finals that begin with u (ua, uai, uan, uang, ui, un, uo), with eight cells per row.
        /// Cell widths follow the longest syllable in each column, up to six characters for "uang"
        /// forms. The ∅, y and w rows are blank.
        /// </summary>
        public List<string[]> Table4 = new List<string[]>
        {
            { new string[] { "   ",   "ua  ", "uai  ", "uan  ", "uang  ", "ui  ", "un  ", "uo  " } },
            { new string[] { "∅  ",  "    ", "     ", "     ", "      ", "    ", "    ", "    "  } },
            { new string[] { "y  ",  "    ", "     ", "     ", "      ", "    ", "    ", "    "  } },
            { new string[] { "w  ",  "    ", "     ", "     ", "      ", "    ", "    ", "    "  } },
            { new string[] { "b  ",  "    ", "     ", "     ", "      ", "    ", "    ", "    "  } },
            { new string[] { "c  ",  "    ", "     ", "cuan ", "      ", "cui ", "cun ", "cuo "  } },
            { new string[] { "d  ",  "    ", "     ", "duan ", "      ", "dui ", "dun ", "duo "  } },
            { new string[] { "f  ",  "    ", "     ", "     ", "      ", "    ", "    ", "    "  } },
            { new string[] { "g  ", "gua ", "guai ", "guan ", "guang ", "gui ", "gun ", "guo "  } },
            { new string[] { "h  ", "hua ", "huai ", "huan ", "huang ", "hui ", "hun ", "huo "  } },
            { new string[] { "j  ",  "    ", "     ", "     ", "      ", "    ", "    ", "    "  } },
            { new string[] { "k  ", "kua ", "kuai ", "kuan ", "kuang ", "kui ", "kun ", "kuo "  } },
            { new string[] { "l  ",  "    ", "     ", "luan ", "      ", "    ", "lun ", "luo "  } },
            { new string[] { "m  ",  "    ", "     ", "     ", "      ", "    ", "    ", "    "  } },
            { new string[] { "n  ",  "    ", "     ", "nuan ", "      ", "    ", "    ", "nuo "  } },
            { new string[] { "p  ",  "    ", "     ", "     ", "      ", "    ", "    ", "    "  } },
            { new string[] { "q  ",  "    ", "     ", "     ", "      ", "    ", "    ", "    "  } },
            { new string[] { "r  ", "rua ", "     ", "ruan ", "      ", "rui ", "run ", "ruo "  } },
            { new string[] { "s  ",  "    ", "     ", "suan ", "      ", "sui ", "sun ", "suo "  } },
            { new string[] { "t  ",  "    ", "     ", "tuan ", "      ", "tui ", "tun ", "tuo "  } },
            { new string[] { "x  ",  "    ", "     ", "     ", "      ", "    ", "    ", "    "  } },
            { new string[] { "z  ",  "    ", "     ", "zuan ", "      ", "zui ", "zun ", "zuo "  } },
            { new string[] { "ch ", "chua", "chuai", "chuan", "chuang", "chui", "chun", "chuo" } },
            { new string[] { "sh ", "shua", "shuai", "shuan", "shuang", "shui", "shun", "shuo" } },
            { new string[] { "zh ", "zhua", "zhuai", "zhuan", "zhuang", "zhui", "zhun", "zhuo" } }
        };

        /// <summary>
        /// Finals ou, ong, üan, üe and ün, with six cells per row. After j, q, x and y the ü is
        /// written as u (juan, que, xun, yuan), while after l and n it stays ü (lüe, nüe).
        /// </summary>
        public List<string[]> Table5 = new List<string[]>
        {
            { new string[] { "   ",   "ou  ", "ong  ", "üan  ", "üe    ", "ün  " } },
            { new string[] { "∅  ",  "ou  ", "     ", "     ", "      ", "    "  } },
            { new string[] { "y  ",  "you ", "yong ", "yuan ", "yue   ", "yun " } },
            { new string[] { "w  ",  "    ", "     ", "     ", "      ", "    "  } },
            { new string[] { "b  ",  "    ", "     ", "     ", "      ", "    "  } },
            { new string[] { "c  ",  "cou ", "cong ", "     ", "      ", "    "  } },
            { new string[] { "d  ",  "dou ", "dong ", "     ", "      ", "    "  } },
            { new string[] { "f  ",  "fou ", "     ", "     ", "      ", "    "  } },
            { new string[] { "g  ",  "gou ", "gong ", "     ", "      ", "    "  } },
            { new string[] { "h  ",  "hou ", "hong ", "     ", "      ", "    "  } },
            { new string[] { "j  ",  "    ", "     ", "juan ", "jue   ", "jun " } },
            { new string[] { "k  ",  "kou ", "kong ", "     ", "      ", "    "  } },
            { new string[] { "l  ",  "lou ", "long ", "     ", "lüe   ", "    "  } },
            { new string[] { "m  ",  "mou ", "     ", "     ", "      ", "    "  } },
            { new string[] { "n  ",  "nou ", "nong ", "     ", "nüe   ", "    "  } },
            { new string[] { "p  ",  "pou ", "     ", "     ", "      ", "    "  } },
            { new string[] { "q  ",  "    ", "     ", "quan ", "que   ", "qun " } },
            { new string[] { "r  ",  "rou ", "rong ", "     ", "      ", "    "  } },
            { new string[] { "s  ",  "sou ", "song ", "     ", "      ", "    "  } },
            { new string[] { "t  ",  "tou ", "tong ", "     ", "      ", "    "  } },
            { new string[] { "x  ",  "    ", "     ", "xuan ", "xue   ", "xun " } },
            { new string[] { "z  ",  "zou ", "zong ", "     ", "      ", "    "  } },
            { new string[] { "ch ", "chou", "chong", "     ", "      ", "    " } },
            { new string[] { "sh ", "shou", "     ", "     ", "      ", "    " } },
            { new string[] { "zh ", "zhou", "zhong", "     ", "      ", "    " } }
        };
    }

    /// <summary>
    /// Locative words. Each row starts with a bare position word and continues with its compounds
    /// in the order of Columns.
    /// </summary>
    public class Locatives : Reference
    {
        /// <summary>
        /// Six header labels matching the six cells of each row. The first label is blank padding
        /// above the bare-word column, and the rest name the suffix (边, 面, 头) or prefix (以, 之) of
        /// each compound.
        /// </summary>
        public static List<string> Columns = new List<string> { "    ", "边", "面", "头", "以", "之" };
        /// <summary>
        /// Sixteen rows of six cells. A cell is "" where that compound is not listed: for example 间
        /// has only 之间, and 旁 has only 旁边.
        /// </summary>
        public static readonly List<string[]> Rows = new List<string[]>
        {
            { new string[] { "上 shàng", "上边 shàngbian", "上面 shàngmian", "上头 shàngtou", "以上 yǐshàng", "之上 zhīshàng" } },
            { new string[] { "下 xià", "下边 xiàbian", "下面 xiàmian", "下头 xiàtou", "以下 yǐxià", "之下 zhīxià" } },
            { new string[] { "前 qián", "前边 qiánbian", "前面 qiánmian", "前头 qiántou", "以前 yǐqián", "之前 zhīqián" } },
            { new string[] { "后 hòu", "后边 hòubian", "后面 hòumian", "后头 hòutou", "以后 yǐhòu", "之后 zhīhòu" } },
            { new string[] { "里 lǐ", "里边 lǐbian", "里面 lǐmian", "里头 lǐtou", "", "" } },
            { new string[] { "内 nèi", "", "", "", "以内 yǐnèi", "之内 zhīnèi" } },
            { new string[] { "外 wài", "外边 wàibian", "外面 wàimian", "外头 wàitou", "以外 yǐwài", "之外 zhīwài" } },
            { new string[] { "间 jiān", "", "", "", "", "之间 zhījiān" } },
            { new string[] { "旁 páng", "旁边 pángbian", "", "", "", "" } },
            { new string[] { "中 zhōng", "", "", "", "", "之中 zhīzhōng" } },
            { new string[] { "左 zuǒ", "左边 zuǒbian", "左面 zuǒmian", "", "", "" } },
            { new string[] { "右 yòu", "右边 yòubian", "右面 yòumian", "", "", "" } },
            { new string[] { "东 dōng", "东边 dōngbian", "东面 dōngmian", "东头 dōngtou", "以东 yǐdōng", "之东 zhīdōng" } },
            { new string[] { "南 nán", "南边 nánbian", "南面 nánmian", "南头 nántou", "以南 yǐnán", "之南 zhīnán" } },
            { new string[] { "西 xī", "西边 xībian", "西面 xīmian", "西头 xītou", "以西 yǐxī", "之西 zhīxī" } },
            { new string[] { "北 běi", "北边 běibian", "北面 běimian", "北头 běitou", "以北 yǐběi", "之北 zhīběi" } }
        };

        /// <summary>
        /// Flattens every cell of the static rows into Search in row-major order, so the text
        /// starts "上 shàng上边 shàngbian…". Empty cells add nothing.
        /// </summary>
        public Locatives()
        {
            // Keeps Search an empty string, not null, before appending.
            Search = "";
            foreach (var row in Rows)
                foreach (var item in row)
                    Search += item;
        }
    }

    /// <summary>
    /// Directional verb table. Each row is a base verb followed by its compound with 来 and its
    /// compound with 去.
    /// </summary>
    public class DirectionalVerbs : Reference
    {
        /// <summary>
        /// Three header labels. The first is blank above the base-verb column, followed by the two
        /// complements in the order of the row cells.
        /// </summary>
        public static List<string> Columns = new List<string> { "    ", "来", "去" };
        /// <summary>
        /// Seven rows of three cells. 起 has only 起来, so its 去 cell is "".
        /// </summary>
        public static readonly List<string[]> Rows = new List<string[]>
        {
            { new string[] { "上 shàng", "上来 shànglái", "上去 shàngqù" } },
            { new string[] { "下 xià", "下来 xiàlái", "下去 xiàqù" } },
            { new string[] { "进 jìn", "进来 jìnlái", "进去 jìnqù" } },
            { new string[] { "出 chū", "出来 chūlái", "出去 chūqù" } },
            { new string[] { "回 huí", "回来 huílái", "回去 huíqù" } },
            { new string[] { "过 guò", "过来 guòlái", "过去 guòqù" } },
            { new string[] { "起 qǐ", "起来 qǐlái", "" } }
        };

        /// <summary>
        /// Builds Search from all 21 cells in row order, starting "上 shàng上来 shànglái上去 shàngqù".
        /// </summary>
        public DirectionalVerbs()
        {
            // Keeps Search an empty string, not null, before appending.
            Search = "";
            foreach (var row in Rows)
                foreach (var item in row)
                    Search += item;
        }
    }
}
