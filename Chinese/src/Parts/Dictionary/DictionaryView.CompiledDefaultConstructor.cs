/*
 * Builds the dictionary view with its parameterless constructor, which sets up the XAML-compiled
 * layout.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Dictionary
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DictionaryView : CustomContentView
    {
        public DictionaryView()
        {
            // Loads the compiled XAML; elements named in the markup are unset until this call
            // runs.
            InitializeComponent();
        }
    }
}
