/*
 * A Xamarin.Forms resource dictionary whose entries come from its XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using ImageSource = Xamarin.Forms.ImageSource;

namespace Chinese
{
    public partial class LightTheme : ResourceDictionary
    {
        public LightTheme()
        {
            // Without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
