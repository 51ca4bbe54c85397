using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Chinese.Parts.CharacterDrawing.Writer
{
    /// <summary>
    /// Stroke data for the stroke-order animation of the word details. It reads CHARACTERS
    /// through App.ADO, so it builds once App and ADO do.
    /// </summary>
    public static class HanziWriter
    {
        /// <summary>
        /// Loads nothing: the stroke data is read per word by CharacterStrokes. True once the
        /// database layer is there.
        /// </summary>
        public static Task<bool> Init()
        {
            return Task.FromResult(App.ADO != null);
        }

        /// <summary>
        /// One Character per distinct character of word that has stroke data, in order, as
        /// WordDetailsView.SetWriting builds them.
        /// </summary>
        public static Task<List<Character>> CharacterStrokes(string word)
        {
            return Task.Run(() =>
            {
                var characters = new List<Character>();

                foreach (var item in word.Distinct())
                {
                    var list = App.ADO.CharacterStrokes(item.ToString());
                    var strokes = list?.Count > 0 ? list[0] : null;

                    if (!string.IsNullOrEmpty(strokes?.DATA))
                        characters.Add(new Character(strokes.CHARACTER, JObject.Parse(strokes.DATA)));
                }

                return characters;
            });
        }
    }
}
