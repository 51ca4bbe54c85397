using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WordDetailsView : MainContentPage
    {
        public WordDetailsView()
        {
            InitializeComponent();
            // A new view model is created per page instance, so state is not shared between opened
            // pages.
            BindingContext = new WordDetailViewModel();
            // SetUseSafeArea(true) keeps the page content out of the iOS notch and home-indicator
            // areas.
            On<iOS>().SetUseSafeArea(true);
        }
    }
}
