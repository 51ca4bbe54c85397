using Chinese.Parts.Classes;
using Chinese.Parts.Learning;
using Chinese.Services.Google_Analytics;
using Chinese.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Chinese.Helpers.Theme;

namespace Chinese.Parts.CharacterDrawing.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WordDetailsView : MainContentPage
    {
    }
}
