/*
 * Adds to the DictionaryView partial class a single static button size value, set to 36.
 */
using Chinese.Controls;
using Chinese.Parts.Classes;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Dictionary
{
    public partial class DictionaryView : CustomContentView
    {
        #region Properties

        /// <summary>
        /// Static, so every DictionaryView instance shares this one value and a change reaches them
        /// all.
        /// </summary>
        static double _ButtonSize = 36;

        #endregion Properties
    }
}
