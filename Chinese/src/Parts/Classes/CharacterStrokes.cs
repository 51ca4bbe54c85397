/*
 * Holds one character's stroke record as plain properties: its raw DATA string, its radical,
 * decomposition, etymology and matches text, a second set of those with the _T suffix, and drawing
 * progress in LAST_DRAWN and DRAWING_LEVEL. No member parses or checks any value.
 */
using Chinese.Parts.CharacterDrawing.Writer;
using Newtonsoft.Json.Linq;

namespace Chinese.Parts.Classes
{
    public class CharacterStrokes
    {
        public string CHARACTER { get; set; }
        public string DATA { get; set; }
        public string RADICAL { get; set; }
        public string DECOMPOSITION { get; set; }
        public string ETYMOLOGY_TYPE { get; set; }
        public string ETYMOLOGY_PHONETIC { get; set; }
        public string ETYMOLOGY_SEMANTIC { get; set; }
        public string ETYMOLOGY_HINT { get; set; }
        public string MATCHES { get; set; }
        public string RADICAL_T { get; set; }
        public string DECOMPOSITION_T { get; set; }
        public string ETYMOLOGY_TYPE_T { get; set; }
        public string ETYMOLOGY_PHONETIC_T { get; set; }
        public string ETYMOLOGY_SEMANTIC_T { get; set; }
        public string ETYMOLOGY_HINT_T { get; set; }
        public string MATCHES_T { get; set; }
        public long LAST_DRAWN { get; set; }
        public int DRAWING_LEVEL { get; set; }

        /// <summary>
        /// Nothing in this class fills these three or derives them from DATA or the other strings.
        /// </summary>
        public Character Character { get; set; }
        public JObject PathJSON { get; set; }
        public int NB_STROKE { get; set; }
    }
}
