using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Chinese.iFasterAPI;
using static Chinese.Theme;

namespace Chinese
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TutorialView : CustomContentView
    {
    }
}
