using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Chinese.Dictionaries;
using Chinese.Parts.Classes;
using Chinese.Parts.Controls;
using Chinese.Parts.StateViews;

namespace Chinese.Parts.Dictionary
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DictionaryView : CustomContentView
    {
    }
}
