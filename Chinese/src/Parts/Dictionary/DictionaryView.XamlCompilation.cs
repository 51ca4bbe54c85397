using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Chinese.Parts.Classes;

namespace Chinese.Parts.Dictionary
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DictionaryView : CustomContentView
    {
    }
}
