/*
 * Holds a scroll offset shared by every instance, and builds a predicate that matches menu items
 * whose title, group name or reference search text contains a search string.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SkiaSharp;
using Newtonsoft.Json;
using Chinese.Parts.Reference.Classes;
using System.Linq;

namespace Chinese.Parts.Parameters
{
    public partial class ParametersView : CustomContentView
    {
        public static double ScrollY { get; set; } = -1;

        /// <summary>
        /// Only the item text is trimmed, lowercased and stripped of accents, so strSearch must
        /// already be in that form or matches are missed.
        /// </summary>
        private static Predicate<object> CreateSearchFilter(string strSearch)
        {
            return w =>
            {
                // Objects that are not a MenuItem, including null, never match.
                MenuItem item = w as MenuItem;
                if (item == null)
                {
                    return false;
                }

                if (item.Title != null && Utils.RemoveAccents(item.Title.Trim().ToLower()).Contains(strSearch))
                {
                    return true;
                }

                if (item.GroupName != null && Utils.RemoveAccents(item.GroupName.Trim().ToLower()).Contains(strSearch))
                {
                    return true;
                }

                // A null Reference or a null Search gives no match here.
                string search = item.Reference?.Search;
                return search != null && Utils.RemoveAccents(search.Trim().ToLower()).Contains(strSearch);
            };
        }
    }
}
