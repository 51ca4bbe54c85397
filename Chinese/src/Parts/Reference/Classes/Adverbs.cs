/*
 * Holds bilingual reference tables of Chinese words and builds one searchable string from a chosen
 * table. Each row is an array of strings: the characters, the pinyin and a meaning. Six English
 * lists and six French lists are stored as static data. The six RowsN properties choose between
 * the English and French list each time they are read, based on App.Language. The constructor
 * takes a table index from 0 to 5, reads the matching RowsN property once, and joins every cell of
 * every row into Search, so an instance keeps the language that was active when it was created.
 */
using System.Collections.Generic;

namespace Chinese.Parts.Reference.Classes
{
    /// <summary>
    /// One instance stands for one of the six tables, chosen by the index passed to the
    /// constructor. The tables are static and shared by every instance, so creating an instance
    /// does not copy any row arrays. It only reads them to build its own Search string.
    /// </summary>
    public class Adverbs : Reference
    {
        /// <summary>
        /// Static, so every instance and every table share this one list. It starts empty, and
        /// nothing in this class adds to it.
        /// </summary>
        public static List<string> Columns = new List<string>();

        /// <summary>
        /// Picks the adverb table for the current language. Only Languages.French selects the
        /// French list; any other value of App.Language falls back to the English list. Because
        /// this is an expression-bodied property, it reads App.Language again on every access, so
        /// two reads on either side of a language switch can return different lists. It reads the
        /// static fields declared further down only when it is called, after static initialisation
        /// has run, so their textual order does not matter.
        /// </summary>
        public static List<string[]> Rows1 => App.Language == Languages.French ? RowsFrench1 : RowsEnglish1;
        /// <summary>
        /// Same language rule as Rows1, applied to the pair of tables whose rows name units of
        /// time. The constructor reads this property for index 1.
        /// </summary>
        public static List<string[]> Rows2 => App.Language == Languages.French ? RowsFrench2 : RowsEnglish2;
        /// <summary>
        /// Same language rule as Rows1, applied to the pair of tables listing units of weight. The
        /// constructor reads this property for index 2.
        /// </summary>
        public static List<string[]> Rows3 => App.Language == Languages.French ? RowsFrench3 : RowsEnglish3;
        /// <summary>
        /// Same language rule as Rows1, applied to the pair of tables listing units of length and
        /// distance, Chinese, British and metric. The constructor reads this property for index 3.
        /// </summary>
        public static List<string[]> Rows4 => App.Language == Languages.French ? RowsFrench4 : RowsEnglish4;
        /// <summary>
        /// Same language rule as Rows1, applied to the pair of tables listing money units. The
        /// constructor reads this property for index 4.
        /// </summary>
        public static List<string[]> Rows5 => App.Language == Languages.French ? RowsFrench5 : RowsEnglish5;
        /// <summary>
        /// Same language rule as Rows1, applied to the pair of tables whose entries count how many
        /// times an action happens. The constructor reads this property for index 5.
        /// </summary>
        public static List<string[]> Rows6 => App.Language == Languages.French ? RowsFrench6 : RowsEnglish6;

        /// <summary>
        /// Builds Search for the table at index, counted from zero: 0 selects Rows1 and 5 selects
        /// Rows6. Any index outside 0 to 5, including a negative one, matches no case. The instance
        /// then ends with an empty Search rather than throwing. The language is fixed here, so if
        /// App.Language changes later, Search keeps the old text until a new instance is created.
        /// </summary>
        public Adverbs(int index)
        {
            // Set before anything else, so that Search holds exactly the text of the chosen table.
            // The += loop below then starts from an empty string, and an unmatched index leaves
            // Search empty rather than unset.
            Search = "";

            // Stays null unless a case in the switch below matches. The null check after the
            // switch depends on this starting value.
            List<string[]> rows = null;
            // There is no default branch, so any index other than 0 to 5 falls through with rows
            // still null. Each case reads a RowsN property, so the language is chosen here, once
            // per construction. For example, index 3 while App.Language is French yields
            // RowsFrench4; the same index under any other language yields RowsEnglish4.
            switch (index)
            {
                // Index 0 maps to the adverb table, whose rows have three cells: characters,
                // pinyin and meaning.
                case 0: rows = Rows1; break;
                // Index 1 maps to the time-unit table. From here on, rows give the pinyin with
                // tone marks followed by a toneless form in parentheses, and they end with an
                // empty string cell.
                case 1: rows = Rows2; break;
                // Index 2 maps to the weight table, such as 斤 or 公斤.
                case 2: rows = Rows3; break;
                // Index 3 maps to the length and distance table. It mixes Chinese, British and
                // metric units.
                case 3: rows = Rows4; break;
                // Index 4 maps to the money table, whose meanings give values in yuan, such as
                // 0.10 for 角.
                case 4: rows = Rows5; break;
                // Index 5, the last accepted value, maps to the table of words for counting how
                // often an action happens.
                case 5: rows = Rows6; break;
            }

            // Guards the loops below against a null list when no case matched. Search was already
            // set to an empty string, so that is what the caller sees for such an index.
            if (rows == null)
                return;

            // Rows are visited in list order, so Search follows the table's own order from first
            // row to last. A headword that appears in two tables, such as 分 in both the time and
            // money tables, shows up only in the Search of each instance built from one of those
            // tables.
            foreach (string[] row in rows)
            {
                // Every cell is included whatever the row length, so the characters, the pinyin,
                // the meaning and any extra cell are all searchable. Empty string cells, such as
                // the last cell of each row in tables 2 to 6, add nothing.
                foreach (string cell in row)
                {
                    // Cells are appended with no separator. The row {"白", "bái", "in vain, for
                    // nothing"} therefore adds "白báiin vain, for nothing". Text that spans the end
                    // of one cell and the start of the next, such as "báiin", is also present in
                    // Search. Spaces at the edge of a cell, as in " bǎibān" or "将 ", are kept
                    // unchanged.
                    Search += cell;
                }
            }
        }

        /// <summary>
        /// English adverb table. Each row gives the characters, the pinyin with tone marks, then
        /// the meanings, with senses separated by commas and groups of senses by semicolons. A word
        /// whose senses differ by register notes it in parentheses, such as spoken or written
        /// language. The field is readonly, so the reference cannot be replaced, but the List and
        /// its arrays can still be changed by any code that reaches them. Such changes would appear
        /// in every Search built afterwards.
        /// </summary>
        public static readonly List<string[]> RowsEnglish1 = new()
        {
            new string[] {"白", "bái", "in vain, for nothing" },
            new string[] {"百般", " bǎibān", "in every possible way, by all means" },
            new string[] {"本来", "běnlái", "originally, properly, legally" },
            new string[] {"比较", "bǐjiào", "comparatively, relatively, fairly, quite" },
            new string[] {"必定", "bìdìng", "without fail, certainly, surely, definitely, inevitably, determinedly" },
            new string[] {"必然", "bìrán", "without fail, certainly, surely, definitely, inevitably" },
            new string[] {"别", "bié", "had better not, do not, don't" },
            new string[] {"不", "bù", "not, cannot, no" },
            new string[] {"不断", "búduàn", "continuously, never-endingly" },
            new string[] {"不日", "búrì", "in a few days" },
            new string[] {"才", "cái", "only, just, merely; only a short while ago, just; only after, only then, not ... until" },
            new string[] {"曾经", "céngjīng", "once, before, used to, in the past" },
            new string[] {"差不多", "chàbuduō", "almost, nearly" },
            new string[] {"差点儿", "chàdiǎn'r", "almost, nearly" },
            new string[] {"常", "cháng", "often, frequently" },
            new string[] {"常常", "chángcháng", "often, frequently" },
            new string[] {"重", "chóng", "again, once more" },
            new string[] {"处处", "chùchù", "everywhere, in all respects" },
            new string[] {"从来", "cónglái", "from the past until the present, all along, ever, never" },
            new string[] {"大约", "dàyuē", "approximately, about; probably" },
            new string[] {"当然", "dāngrán", "of course; surely" },
            new string[] {"倒", "dào", "contrary to expectation, conversely, on the contrary, instead" },
            new string[] {"到底", "dàodǐ","actually, exactly, are or are not; after all, in the end, all in all; finally, in the end, when all is said and done" },
            new string[] {"到处", "dàochù", "everywhere" },
            new string[] {"的确", "díquè", "indeed, really" },
            new string[] {"顶", "dǐng", "most, exceedingly, best; very (spoken language)" },
            new string[] {"都", "dōu", "all, both; already" },
            new string[] {"独", "dú", "alone, single, solitary; only" },
            new string[] {"多", "duō", "many, much, a lot of, numerous; more" },
            new string[] {"反复", "fǎnfù", "again and again, repeatedly, time and time again" },
            new string[] {"反正", "fǎnzhèng", "anyway, in any case, whatever happens" },
            new string[] {"非", "fēi", "not be, is not, not" },
            new string[] {"非常", "fēicháng", "extremely, very, highly" },
            new string[] {"敢情", "gānqíng", "of course; it turns out that..." },
            new string[] {"刚", "gāng", "just, exactly; only a short while ago, just; barely; as soon as" },
            new string[] {"刚刚", "gānggāng", "just, just now, a moment ago; barely" },
            new string[] {"格外", "géwài", "especially, particularly, specially; additionally; another; otherwise; different" },
            new string[] {"更", "gèng", "more; further; even more" },
            new string[] {"更加", "gèngjiā", "more; even more" },
            new string[] {"姑且", "gūqiě", "tentatively; for the time being" },
            new string[] {"故意", "gùyì", "intentionally, deliberately, purposely" },
            new string[] {"怪", "guài", "quite, rather (spoken language)" },
            new string[] {"果然", "guǒrán", "as expected" },
            new string[] {"过分", "guòfèn", "excessive, undue, overboard, over-, too much, out of line" },
            new string[] {"还", "hái", "still, yet; also, as well; even more; passably, quite" },
            new string[] {"还是", "háishi", "still; nevertheless, yet; had better" },
            new string[] {"好", "hǎo", "properly, carefully; very, a lot (spoken language)" },
            new string[] {"好久", "hǎojiǔ", "for a long time; for ages (in the past)" },
            new string[] {"很", "hěn", "very" },
            new string[] {"横竖", "héngshù", "anyway, in any case, regardless (spoken language)" },
            new string[] {"忽然", "hūrán", "suddenly" },
            new string[] {"互相", "hùxiāng", "mutually, each other, one another" },
            new string[] {"几乎", "jīhū", "almost, nearly, all but" },
            new string[] {"极其", "jíqí", "extremely, very" },
            new string[] {"简直", "jiǎnzhí", "simply, really, utterly, at all" },
            new string[] {"间或", "jiànhuò", "sometimes, occasionally, now and then" },
            new string[] {"渐渐", "jiànjiàn", "gradually, little by little, step by step, progressively" },
            new string[] {"将 ", "jiāng", "will, going to, in the near future" },
            new string[] {"将要", "jiāngyào", "be going to, will, shall" },
            new string[] {"皆", "jiē", "all, every, everybody" },
            new string[] {"仅", "jǐn", "only, merely" },
            new string[] {"仅仅", "jǐnjǐn", "merely, only, just" },
            new string[] {"究竟", "jiūjìng", "after all, in the end, all in all; actually, exactly, are or are not" },
            new string[] {"就", "jiù", "then; only, merely, just" },
            new string[] {"居然", "jūrán", "unexpectedly, actually, to one's surprise" },
            new string[] {"决不", "juébù", "definitely not, by no means, under no circumstances " },
            new string[] {"绝对", "juéduì", "absolutely, totally, unconditionally, definitely" },
            new string[] {"可", "kě", "a lot, really" },
            new string[] {"老", "lǎo", "always, all the time" },
            new string[] {"立刻", "lìkè", "immediately, at once" },
            new string[] {"屡次", "lǚcì", "repeatedly, time and time again, many times" },
            new string[] {"略", "lüè", "slightly, marginally; approximately, roughly" },
            new string[] {"略微", "lüèwēi", "slightly, marginally; approximately, roughly" },
            new string[] {"马上", "mǎshàng", "at once, immediately, without delay, in a minute" },
            new string[] {"没", "méi", "not have, there is not, to be without; have not or did not (negative prefix for verbs, translated into other languages with verbs in the past tense)" },
            new string[] {"猛然", "měngrán", "suddenly, abruptly" },
            new string[] {"明明", "míngmíng", "obviously, plainly, clearly" },
            new string[] {"难道", "nándào", "indicates a rhetorical question: surely it doesn't mean that..., is it possible that..." },
            new string[] {"偶然", "ǒurán", "accidentally, coincidentally, by chance, fortuitously" },
            new string[] {"偏偏", "piānpiān", "wilfully, insistently, persistently; contrary to expectation: but, unfortunately " },
            new string[] {"颇", "pō", "very, rather (written language)" },
            new string[] {"其实", "qíshí", "actually, as a matter of fact, in fact" },
            new string[] {"恰好", "qiàhǎo", "just right, as luck would have it, as it turns out, by lucky coincidence" },
            new string[] {"千万", "qiānwàn", "absolutely, by all means, must, (when used negatively) under no circumstances, don't ever, for goodness' sake please don't " },
            new string[] {"亲自", "qīnzì", "personally, in person, oneself" },
            new string[] {"全", "quán", "completely, wholly; everything, complete" },
            new string[] {"却", "què", "but, yet, however" },
            new string[] {"仍然", "réngrán", "still, yet" },
            new string[] {"擅自", "shànzì", "without permission or authorization; on one's own initiative" },
            new string[] {"稍", "shāo", "a little, slightly; rather" },
            new string[] {"稍微", "shāowēi", "slightly, a little, somewhat" },
            new string[] {"十分", "shífēn", "very, extremely, utterly, absolutely" },
            new string[] {"时时", "shíshí", "often, constantly" },
            new string[] {"实在", "shízài", "really, truly, indeed; actually, as a matter of fact, in fact" },
            new string[] {"随处", "suíchù", "everywhere, anywhere" },
            new string[] {"随地", "suídì", "anywhere, everywhere" },
            new string[] {"随时", "suíshí", "at any time, whenever necessary" },
            new string[] {"索性", "suǒxìng", "might as well, simply, just" },
            new string[] {"太", "tài", "too, so; (usually in negative sentences) very, quite; most, utmost" },
            new string[] {"特别", "tèbié", "especially, particularly; specially, purposely" },
            new string[] {"特地", "tèdì", "specially, purposely" },
            new string[] {"挺", "tǐng", "quite, rather, pretty; very (colloquial)" },
            new string[] {"突然", "tūrán", "suddenly, abruptly" },
            new string[] {"往往", "wǎngwǎng", "often; everywhere (classical Chinese)" },
            new string[] {"未", "wèi", "to have not, not yet" },
            new string[] {"未必", "wèibì", "may not, not necessarily" },
            new string[] {"无", "wú", "to not have something, there is not ..." },
            new string[] {"勿", "wù", "do not, don't" },
            new string[] {"先", "xiān", "first, ahead of time, before, beforehand" },
            new string[] {"相当", "xiāngdāng", "quite, rather, considerably" },
            new string[] {"幸亏", " xìngkuī", "fortunately, luckily" },
            new string[] {"也", "yě", "also, too, as well; (in negative sentences) neither, either" },
            new string[] {"也许", "yěxǔ", "possibly, perhaps, maybe" },
            new string[] {"依然", "yīrán", "as it was before, still" },
            new string[] {"已", "yǐ", "already, have done something" },
            new string[] {"已经", "yǐjīng", "already, anymore" },
            new string[] {"一", "yì", "once, as soon as, upon" },
            new string[] {"亦", "yì", "also, too, likewise; only; although; already" },
            new string[] {"异常", "yìcháng", "extraordinairement, anormalement." },
            new string[] {"一道", "yídào", "together, alongside" },
            new string[] {"一定", "yídìng", "definitely, certainly, surely" },
            new string[] {"一共", "yígòng", "altogether, in total, in all, in sum" },
            new string[] {"一块", "yíkuài", "(chiefly Mandarin) together" },
            new string[] {"一齐", "yìqí", "all at the same time, in unison; together" },
            new string[] {"一起", "yìqǐ", "together, with; in the same place; altogether, in all" },
            new string[] {"一时", "yìshí", "for a short while, for a time, temporarily, momentarily, once; from time to time; occasionally" },
            new string[] {"一同", "yìtóng", "together, at the same time" },
            new string[] {"一直", "yìzhí", "straight, straight ahead; all along, always, constantly, long, the entire time" },
            new string[] {"永远", "yǒngyuǎn", "forever, always, permanently" },
            new string[] {"尤其", "yóuqí", "especially, particularly" },
            new string[] {"又", "yòu", "again, once more; also, in addition; and, too" },
            new string[] {"愈", "yù", "more and more, even more" },
            new string[] {"原来", "yuánlái", "originally; as it turns out, in fact" },
            new string[] {"越", "yuè", "more, -er" },
            new string[] {"在", "zài", "during, in; be ...-ing" },
            new string[] {"再", "zài", "again, once again, a second time, re-" },
            new string[] {"再三", "zàisān", "again and again, repeatedly" },
            new string[] {"暂时", "zànshí", "temporarily; for the time being, for now" },
            new string[] {"早", "zǎo", "early, in advance; soon; long ago, for a long time" },
            new string[] {"正", "zhèng", "just now, right now, in the process of;  be ...-ing" },
            new string[] {"正在", "zhèngzài", "in the process of, currently (similar to English -ing), in progress;  be ...-ing" },
            new string[] {"只", "zhǐ", "only, just, simply, merely" },
            new string[] {"逐步", "zhúbù", "gradually, little by little, step by step, progressively" },
            new string[] {"逐渐", "zhújiàn", "gradually, little by little, step by step, progressively" },
            new string[] {"准", "zhǔn", "certainly, surely" },
            new string[] {"自然", "zìrán", "naturally, in a natural manner; naturally, of course, as a matter of course" },
            new string[] {"总", "zǒng", "overall, altogether; always" },
            new string[] {"最", "zuì", "most, -est; the most ... thing; the best" },
        };

        /// <summary>
        /// French counterpart of RowsEnglish1. It has the same headwords in the same order, so a
        /// row at a given position describes the same word in both lists; the characters and pinyin
        /// match and only the meaning column differs. Rows1 switches between the two whole lists.
        /// Adding or removing a word in only one list would therefore give French and English users
        /// different sets of entries for the same index.
        /// </summary>
        public static readonly List<string[]> RowsFrench1 = new()
        {
            new string[] {"白", "bái", "en vain, pour rien" },
            new string[] {"百般", " bǎibān", "par tous les moyens, à tout prix" },
            new string[] {"本来", "běnlái", "initialement, à l'origine, au depart, au debut" },
            new string[] {"比较", "bǐjiào", "relativement, plutôt, assez" },
            new string[] {"必定", "bìdìng", "obligatoirement" },
            new string[] {"必然", "bìrán", "forcement, obligatoirement" },
            new string[] {"别", "bié", "ne pas (imperatif negatif)" },
            new string[] {"不", "bù", "non, ne pas, ne, pas" },
            new string[] {"不断", "búduàn", "sans cesse, sans interruption, continuellement" },
            new string[] {"不日", "búrì", "dans peu de temps, incessamment, sous peu" },
            new string[] {"才", "cái", "tout juste, à peine, alors seulement" },
            new string[] {"曾经", "céngjīng", "par le passé, déjà" },
            new string[] {"差不多", "chàbuduō", "quasiment, à peu près, approximativement" },
            new string[] {"差点儿", "chàdiǎn'r", "à peu de choses près, presque" },
            new string[] {"常", "cháng", "souvent, régulièrement" },
            new string[] {"常常", "chángcháng", "souvent, régulièrement" },
            new string[] {"重", "chóng", "re..., à nouveau" },
            new string[] {"处处", "chùchù", "partout" },
            new string[] {"从来", "cónglái", "depuis toujours" },
            new string[] {"大约", "dàyuē", "environ, grosso modo" },
            new string[] {"当然", "dāngrán", "évidemment" },
            new string[] {"倒", "dào", "au contraire" },
            new string[] {"到底", "dàodǐ", "finalement, en fin de compte" },
            new string[] {"到处", "dàochù", "partout" },
            new string[] {"的确", "díquè", "effectivement, en effet, de fait, tout à fait" },
            new string[] {"顶", "dǐng", "très (langue parlée)" },
            new string[] {"都", "dōu", "tout, tous, en totalité" },
            new string[] {"独", "dú", "tout seul, seul, uniquement" },
            new string[] {"多", "duō", "beaucoup, ô combien" },
            new string[] {"反复", "fǎnfù", "à plusieurs reprises" },
            new string[] {"反正", "fǎnzhèng", "en tout cas, quoi qu'il en soit" },
            new string[] {"非", "fēi", "(négation de être)" },
            new string[] {"非常", "fēicháng", "très, extrêmement" },
            new string[] {"敢情", "gānqíng", "carrément, vraiment (langue parlée)" },
            new string[] {"刚", "gāng", "tout juste, à peine" },
            new string[] {"刚刚", "gānggāng", "tout juste, à peine" },
            new string[] {"格外", "géwài", "hors norme, extrêmement, exceptionnellement" },
            new string[] {"更", "gèng", "davantage, encore plus" },
            new string[] {"更加", "gèngjiā", "davantage, encore plus" },
            new string[] {"姑且", "gūqiě", "en attendant, pour le moment" },
            new string[] {"故意", "gùyì", "intentionnellement, à dessein, exprès" },
            new string[] {"怪", "guài", "beaucoup, bigrement (langue parlée)" },
            new string[] {"果然", "guǒrán", "en effet, effectivement" },
            new string[] {"过分", "guòfèn", "excessivement, outrancièrement, énormément" },
            new string[] {"还", "hái", "encore, toujours" },
            new string[] {"还是", "háishi", "encore, toujours, quand même" },
            new string[] {"好", "hǎo", "très, beaucoup (langue parlée)" },
            new string[] {"好久", "hǎojiǔ", "depuis bien longtemps, pendant longtemps (au passé)" },
            new string[] {"很", "hěn", "très" },
            new string[] {"横竖", "héngshù", "en tout cas, quoiqu'il en soit (langue parlée)" },
            new string[] {"忽然", "hūrán", "tout à coup" },
            new string[] {"互相", "hùxiāng", "mutuellement, réciproquement" },
            new string[] {"几乎", "jīhū", "presque, quasiment" },
            new string[] {"极其", "jíqí", "extrêmement (à l'écrit)" },
            new string[] {"简直", "jiǎnzhí", "carrément, tout simplement" },
            new string[] {"间或", "jiànhuò", "incidemment, parfois" },
            new string[] {"渐渐", "jiànjiàn", "peu à peu, petit à petit, progressivement" },
            new string[] {"将 ", "jiāng", "sur le point de, (marque de futur)" },
            new string[] {"将要", "jiāngyào", "sur le point de, (marque de futur)" },
            new string[] {"皆", "jiē", "tout, tous" },
            new string[] {"仅", "jǐn", "seulement, simplement" },
            new string[] {"仅仅", "jǐnjǐn", "seulement, simplement" },
            new string[] {"究竟", "jiūjìng", "finalement, in fine" },
            new string[] {"就", "jiù", "alors, précisement" },
            new string[] {"居然", "jūrán", "contre toute attente, paradoxalement" },
            new string[] {"决不", "juébù", "en aucun cas, absolument pas" },
            new string[] {"绝对", "juéduì", "absolument" },
            new string[] {"可", "kě", "beaucoup, vraiment" },
            new string[] {"老", "lǎo", "toujours" },
            new string[] {"立刻", "lìkè", "aussitôt, immediatement" },
            new string[] {"屡次", "lǚcì", "de multiples fois" },
            new string[] {"略", "lüè", "un peu, légèrement, médiocrement" },
            new string[] {"略微", "lüèwēi", "un peu, légèrement, médiocrement" },
            new string[] {"马上", "mǎshàng", "aussitôt, tout de suite" },
            new string[] {"没", "méi", "non, ne pas (négation du verbe avoir et du passé)" },
            new string[] {"猛然", "měngrán", "brutalement, de manière abrupte" },
            new string[] {"明明", "míngmíng", "de toute évidence, manifestement, clairement" },
            new string[] {"难道", "nándào", "en fin de compte, finalement" },
            new string[] {"偶然", "ǒurán", "par hasard, fortuitement" },
            new string[] {"偏偏", "piānpiān", "paradoxalerent, contre toute attente" },
            new string[] {"颇", "pō", "beaucoup, très (forme écrite)" },
            new string[] {"其实", "qíshí", "en fait, en réalité" },
            new string[] {"恰好", "qiàhǎo", "par chance, justement" },
            new string[] {"千万", "qiānwàn", "à tout prix, surtout" },
            new string[] {"亲自", "qīnzì", "personnellement, en personne" },
            new string[] {"全", "quán", "entièrement, complètement, totalement" },
            new string[] {"却", "què", "par contre, en revanche" },
            new string[] {"仍然", "réngrán", "toujours, continuellement" },
            new string[] {"擅自", "shànzì", "de son propre chef, de sa propre initiative, indûment" },
            new string[] {"稍", "shāo", "un peu, légèrement" },
            new string[] {"稍微", "shāowēi", "un peu, légèrement" },
            new string[] {"十分", "shífēn", "extrêmement, énormement" },
            new string[] {"时时", "shíshí", "à tout moment, tout le temps" },
            new string[] {"实在", "shízài", "vraiment" },
            new string[] {"随处", "suíchù", "partout, n'importe où" },
            new string[] {"随地", "suídì", "partout, n'importe où" },
            new string[] {"随时", "suíshí", "à tout moment, à n'importe quel moment" },
            new string[] {"索性", "suǒxìng", "carrément, tout bonnement" },
            new string[] {"太", "tài", "trop" },
            new string[] {"特别", "tèbié", "particulièrement, notamment" },
            new string[] {"特地", "tèdì", "spécialement, tout particulièrement" },
            new string[] {"挺", "tǐng", "beaucoup, très (langue parlée)" },
            new string[] {"突然", "tūrán", "soudain" },
            new string[] {"往往", "wǎngwǎng", "souvent, régulièrement" },
            new string[] {"未", "wèi", "ne pas (avoir eu lieu)" },
            new string[] {"未必", "wèibì", "pas forcément, pas obligatoirement" },
            new string[] {"无", "wú", "(négation de avoir)" },
            new string[] {"勿", "wù", "ne pas, (impératif négatif, forme écrite)" },
            new string[] {"先", "xiān", "en premier, d'abord, au premier chef" },
            new string[] {"相当", "xiāngdāng", "assez, plutôt" },
            new string[] {"幸亏", " xìngkuī", "par chance, heureusement, par bonheur" },
            new string[] {"也", "yě", "aussi, également" },
            new string[] {"也许", "yěxǔ", "peut-être, probablement" },
            new string[] {"依然", "yīrán", "comme d'habitude, comme à l'ordinaire" },
            new string[] {"已", "yǐ", "déjà" },
            new string[] {"已经", "yǐjīng", "déjà, d'ores et déjà" },
            new string[] {"一", "yì", "dès que, sitôt que, à peine" },
            new string[] {"亦", "yì", "aussi (style écrit)" },
            new string[] {"异常", "yìcháng", "extraordinairement, anormalement" },
            new string[] {"一道", "yídào", "ensemble, comme un seul homme" },
            new string[] {"一定", "yídìng", "certainement, assurément, sans faute" },
            new string[] {"一共", "yígòng", "en tout, au total" },
            new string[] {"一块", "yíkuài", "ensemble" },
            new string[] {"一齐", "yìqí", "ensemble, en choeur" },
            new string[] {"一起", "yìqǐ", "ensemble, en compagnie" },
            new string[] {"一时", "yìshí", "pendant un temps, momentanément" },
            new string[] {"一同", "yìtóng", "ensemble, pareillement" },
            new string[] {"一直", "yìzhí", "en droite ligne, toujours" },
            new string[] {"永远", "yǒngyuǎn", "éternellement, à jamais, pour toujours" },
            new string[] {"尤其", "yóuqí", "particulièrement, notamment" },
            new string[] {"又", "yòu", "à nouveau (pour une action qui se répète)" },
            new string[] {"愈", "yù", "plus, d'autant plus (langue écrite)" },
            new string[] {"原来", "yuánlái", "à l'origine, initialement" },
            new string[] {"越", "yuè", "plus, d'autant plus" },
            new string[] {"在", "zài", "en train de" },
            new string[] {"再", "zài", "re..., à nouveau" },
            new string[] {"再三", "zàisān", "à de multiples reprises" },
            new string[] {"暂时", "zànshí", "provisoirement, pour le moment, momentanément" },
            new string[] {"早", "zǎo", "tôt, depuis longtemps" },
            new string[] {"正", "zhèng", "en train de" },
            new string[] {"正在", "zhèngzài", "en train de" },
            new string[] {"只", "zhǐ", "seulement, ne que" },
            new string[] {"逐步", "zhúbù", "progressivement, peu à peu" },
            new string[] {"逐渐", "zhújiàn", "petit à petit, peu à peu, progressivement" },
            new string[] {"准", "zhǔn", "certainement, avec exactitude" },
            new string[] {"自然", "zìrán", "naturellement, spontanément" },
            new string[] {"总", "zǒng", "toujours, systématiquement" },
            new string[] {"最", "zuì", "le plus (superlatf)" },
        };

        /// <summary>
        /// English time-unit table, 14 rows. The first cell gives simplified characters, with the
        /// traditional form in parentheses where it differs, as in 时辰 (時辰). The second gives pinyin
        /// with tone marks followed by the same syllables without them. The meaning may include a
        /// short usage example in characters. Each row ends with an empty string cell.
        /// </summary>
        public static readonly List<string[]> RowsEnglish2 = new()
        {
            new string[] {"辈", "bèi (bei)", "lifetime (辈子)", "" },
            new string[] {"点", "diǎn (dian)", "o'clock", "" },
            new string[] {"分", "fēn (fen)", "minute", "" },
            new string[] {"刻", "kè (ke)", "\"quarter", "\"15 minutes\" (mainly in some dialects, such as Shanghainese, and translations)", "" },
            new string[] {"秒", "miǎo (miao)", "second", "" },
            new string[] {"年", "nián (nian)", "year", "" },
            new string[] {"日", "rì (ri)", "day", "" },
            new string[] {"时辰 (時辰)", "shíchén (shichen)", "\"2 hours\" (ancient)", "" },
            new string[] {"世纪 (世紀)", "shìjì (shiji)", "century", "" },
            new string[] {"岁 (歲)", "suì (sui)", "years old", "" },
            new string[] {"天", "tiān (tian)", "day (十天时间)", "" },
            new string[] {"小时 (小時)", "xiǎoshí (xiaoshi)", "hour", "" },
            new string[] {"载 (載)", "zǎi (zai)", "year", "" },
            new string[] {"钟 (鐘)", "zhōng (zhong)", "hour (found in southern Chinese)", "" },
        };

        /// <summary>
        /// French time-unit table, 14 rows. It is paired row by row with RowsEnglish2: the same
        /// characters and pinyin cells, with only the meaning translated, including the bracketed
        /// usage examples such as 辈子 and 十天时间.
        /// </summary>
        public static readonly List<string[]> RowsFrench2 = new()
        {
            new string[] {"辈", "bèi (bei)", "génération, durée de vie (辈子)", "" },
            new string[] {"点", "diǎn (dian)", "heure (d'horloge)", "" },
            new string[] {"分", "fēn (fen)", "minute", "" },
            new string[] {"刻", "kè (ke)", "\"quart (d'heure)", "\"15 minutes\" (principalement dans certains dialectes, comme le shanghaïen, et dans les traductions)", "" },
            new string[] {"秒", "miǎo (miao)", "seconde (unité de temps)", "" },
            new string[] {"年", "nián (nian)", "année", "" },
            new string[] {"日", "rì (ri)", "jour", "" },
            new string[] {"时辰 (時辰)", "shíchén (shichen)", "\"2 heures\" (ancien)", "" },
            new string[] {"世纪 (世紀)", "shìjì (shiji)", "siècle", "" },
            new string[] {"岁 (歲)", "suì (sui)", "âge, années", "" },
            new string[] {"天", "tiān (tian)", "jour (十天时间)", "" },
            new string[] {"小时 (小時)", "xiǎoshí (xiaoshi)", "heure", "" },
            new string[] {"载 (載)", "zǎi (zai)", "année", "" },
            new string[] {"钟 (鐘)", "zhōng (zhong)", "heure (dans le sud de la Chine)", "" },
        };

        /// <summary>
        /// English weight table, 7 rows, laid out like the time-unit table. Its meanings mix metric
        /// units, such as gram and kilogram, with Chinese units given in grams, such as 两 as 50
        /// grams and 斤 as half a kilogram.
        /// </summary>
        public static readonly List<string[]> RowsEnglish3 = new()
        {
            new string[] {"磅", "bàng (bang)", "pound", "" },
            new string[] {"吨 (噸)", "dūn (dun)", "ton", "" },
            new string[] {"公斤", "gōngjīn (gongjin)", "kilogram", "" },
            new string[] {"斤", "jīn (jin)", "\"catty\", \"pound\", 1/2 kilogram ( 1/2 kilo of apples 一斤苹果)", "" },
            new string[] {"克", "kè (ke)", "gram", "" },
            new string[] {"两 (兩)", "liǎng (liang)", "50 grams", "" },
            new string[] {"千克", "qiānkè (qianke)", "kilogram", "" },
        };

        /// <summary>
        /// French weight table, paired row by row with RowsEnglish3: the same characters and
        /// pinyin, with meanings translated. The example phrase 一斤苹果 is kept in characters in both
        /// languages.
        /// </summary>
        public static readonly List<string[]> RowsFrench3 = new()
        {
            new string[] {"磅", "bàng (bang)", "livre", "" },
            new string[] {"吨 (噸)", "dūn (dun)", "tonne", "" },
            new string[] {"公斤", "gōngjīn (gongjin)", "kilogramme", "" },
            new string[] {"斤", "jīn (jin)", "\"livre\", 1/2 kilogramme ( 1/2 kilogramme de pommes 一斤苹果)", "" },
            new string[] {"克", "kè (ke)", "gramme", "" },
            new string[] {"两 (兩)", "liǎng (liang)", "50 grammes", "" },
            new string[] {"千克", "qiānkè (qianke)", "kilogramme", "" },
        };

        /// <summary>
        /// English length and distance table, 17 rows. Some pairs share the same pinyin, such as 尺
        /// and 呎 both read chǐ, and 哩 and 里 both read lǐ. A search for that pinyin therefore
        /// matches both characters, and the meaning column tells the Chinese unit from the British
        /// one.
        /// </summary>
        public static readonly List<string[]> RowsEnglish4 = new()
        {
            new string[] {"尺", "chǐ (chi)", "Chinese \"foot\"", "" },
            new string[] {"呎", "chǐ (chi)", "British foot", "" },
            new string[] {"吋", "cùn (cun)", "British inch", "" },
            new string[] {"寸", "cùn (cun)", "Chinese \"inch\"", "" },
            new string[] {"度", "dù (du)", "degree (angle, temperature)", "" },
            new string[] {"公尺", "gōngchǐ (gongchi)", "\"meter\"", "" },
            new string[] {"公分", "gōngfēn (gongfen)", "centimeter (less common)", "" },
            new string[] {"公里", "gōnglǐ (gongli)", "\"kilometer\"", "" },
            new string[] {"光年", "guāngnián (guangnian)", "\"light year\"", "" },
            new string[] {"哩", "lǐ (li)", "British mile", "" },
            new string[] {"里", "lǐ (li)", "\"lǐ\", about 1/3 mile", "" },
            new string[] {"厘米", "límǐ (limi)", "centimeter", "" },
            new string[] {"米", "mǐ (mi)", "meter", "" },
            new string[] {"秒差距", "miǎochājù (miaochaju)", "\"parsec\"", "" },
            new string[] {"天文单位 (天文單位)", "tiānwéndānwèi (tianwendanwei)", "\"astronomical unit\"", "" },
            new string[] {"英尺", "yīngchǐ (yingchi)", "British foot", "" },
            new string[] {"英里", "yīnglǐ (yingli)", "British mile", "" },
        };

        /// <summary>
        /// French length and distance table, paired row by row with RowsEnglish4: the same
        /// characters and pinyin, with meanings translated. Quoted terms keep their escaped double
        /// quotes, so the quote characters themselves become part of Search.
        /// </summary>
        public static readonly List<string[]> RowsFrench4 = new()
        {
            new string[] {"尺", "chǐ (chi)", "\"pied\" chinois", "" },
            new string[] {"呎", "chǐ (chi)", "pied anglais", "" },
            new string[] {"吋", "cùn (cun)", "pouce anglais", "" },
            new string[] {"寸", "cùn (cun)", "\"pouce\" chinois", "" },
            new string[] {"度", "dù (du)", "degré (angle, température)", "" },
            new string[] {"公尺", "gōngchǐ (gongchi)", "\"mètre\"", "" },
            new string[] {"公分", "gōngfēn (gongfen)", "centimètre (moins courant)", "" },
            new string[] {"公里", "gōnglǐ (gongli)", "\"kilomètre\"", "" },
            new string[] {"光年", "guāngnián (guangnian)", "\"année lumière\"", "" },
            new string[] {"哩", "lǐ (li)", "mille anglais", "" },
            new string[] {"里", "lǐ (li)", "\"lǐ\", environ 1/3 de mille", "" },
            new string[] {"厘米", "límǐ (limi)", "centimètre", "" },
            new string[] {"米", "mǐ (mi)", "mètre", "" },
            new string[] {"秒差距", "miǎochājù (miaochaju)", "\"parsec (astronomie)\"", "" },
            new string[] {"天文单位 (天文單位)", "tiānwéndānwèi (tianwendanwei)", "\"unité astronomique\"", "" },
            new string[] {"英尺", "yīngchǐ (yingchi)", "pied anglais", "" },
            new string[] {"英里", "yīnglǐ (yingli)", "mille anglais", "" },
        };

        /// <summary>
        /// English money table, 6 rows. 分 also appears in the time table, so the pinyin fēn and the
        /// character 分 occur in the Search of either instance. The meanings give each unit's value
        /// in yuan, such as 0.01 for 分, and bracketed examples such as 九分钱.
        /// </summary>
        public static readonly List<string[]> RowsEnglish5 = new()
        {
            new string[] {"镑", "bàng (bang)", "Pound Sterling (六英镑)", "" },
            new string[] {"分", "fēn (fen)", "0.01 yuan (九分钱)", "" },
            new string[] {"毛", "máo (mao)", "0.10 yuan (informal)", "" },
            new string[] {"角", "jiāo (jiao)", "0.10 yuan", "" },
            new string[] {"块 (塊)", "kuài (kuai)", "¥ (an informal colloquial term, like \"quid\" or \"buck\")", "" },
            new string[] {"元 (圓)", "yuán (yuan)", "100 cents, ¥, main unit of currency (四元钱) either form can be used in Traditional Chinese text", "" },
        };

        /// <summary>
        /// French money table, paired row by row with RowsEnglish5. The characters, pinyin and
        /// bracketed examples are the same; only the wording of the meanings changes.
        /// </summary>
        public static readonly List<string[]> RowsFrench5 = new()
        {
            new string[] {"镑", "bàng (bang)", "Livre Sterling (六英镑)", "" },
            new string[] {"分", "fēn (fen)", "0.01 yuan (九分钱)", "" },
            new string[] {"毛", "máo (mao)", "0.10 yuan (informel)", "" },
            new string[] {"角", "jiāo (jiao)", "0.10 yuan", "" },
            new string[] {"块 (塊)", "kuài (kuai)", "¥ (terme courant informel, comme \"balles\" ou \"briques\")", "" },
            new string[] {"元 (圓)", "yuán (yuan)", "100 cents, ¥, principale devise (四元钱) les deux formes peuvent être utilisées dans un texte chinois traditionnel", "" },
        };

        /// <summary>
        /// English table of words that count how many times an action takes place, 8 rows. Some
        /// meanings contrast entries with each other, such as 次 against 遍. Others give examples in
        /// characters, such as 打两下, which are searchable alongside the English text.
        /// </summary>
        public static readonly List<string[]> RowsEnglish6 = new()
        {
            new string[] {"遍", "biàn (bian)", "the number of times an action has been completed", "" },
            new string[] {"场 (場)", "chǎng (chang)", "a length of an event taking place within another event", "" },
            new string[] {"次", "cì (ci)", "times (unlike 遍, 次 refers to the number of times regardless of whether or not it was completed)", "" },
            new string[] {"顿 (頓)", "dùn (dun)", "actions without repetition", "" },
            new string[] {"回", "huí (hui)", "occurrences (used colloquially)", "" },
            new string[] {"声 (聲)", "shēng (sheng)", "cries, shouts, utterances", "" },
            new string[] {"趟", "tàng (tang)", "trips, visitations", "" },
            new string[] {"下", "xià (xia)", "brief and often sudden actions (hit 打两下, press 摁一下) much more common in Cantonese than in North dialects", "" },
        };

        /// <summary>
        /// French table of action-count words, paired row by row with RowsEnglish6. It is the last
        /// of the six pairs that Rows6 chooses between, so index 5 reads this list when
        /// App.Language is French.
        /// </summary>
        public static readonly List<string[]> RowsFrench6 = new()
        {
            new string[] {"遍", "biàn (bian)", "le nombre de fois qu'une action a été accomplie", "" },
            new string[] {"场 (場)", "chǎng (chang)", "la durée d'un évènement ayant lieu pendant un autre évènement", "" },
            new string[] {"次", "cì (ci)", "fois (contrairement à 遍, 次 se rapporte aux nombres de fois sans tenir compte de l'accomplissment)", "" },
            new string[] {"顿 (頓)", "dùn (dun)", "actions sans répétition", "" },
            new string[] {"回", "huí (hui)", "occurrences (utilisé familièrement, dans la langue parlée)", "" },
            new string[] {"声 (聲)", "shēng (sheng)", "répétitions d'un bruit, d'un son ou d'un cri", "" },
            new string[] {"趟", "tàng (tang)", "voyages, visites", "" },
            new string[] {"下", "xià (xia)", "actions brèves et soudaines (frapper 打两下, presser 摁一下) beaucoup plus fréquent en cantonnais que dans les dialectes du nord", "" },
        };
    }
}
