using System.Collections.Generic;
using Xamarin.Forms;

namespace Chinese.Parts.Dictionary
{ 
    public partial class DictionaryView : CustomContentView
    {
    }
}
