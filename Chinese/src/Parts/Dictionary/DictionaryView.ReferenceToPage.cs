/*
 * Adds a settable string ReferenceToPage to the partial DictionaryView, silencing CS8618 warnings
 * about non-nullable members left unset.
 */
#pragma warning disable CS8618

using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Dictionary
{
    public partial class DictionaryView : CustomContentView
    {
        #region Properties

        /// <summary>
        /// Has no initializer, so it holds null until something assigns it.
        /// </summary>
        public string ReferenceToPage { get; set; }

        #endregion
    }
}
