using System.Collections.Generic;
using P42.Utils;
using Xamarin.Forms;

namespace Chinese.Parts.Dictionary
{ 
    public partial class DictionaryView : CustomContentView
    {
    }
}
