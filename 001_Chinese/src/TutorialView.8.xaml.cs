using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PancakeView;
using static Chinese.iFasterAPI;
using static Chinese.Theme;
using Plugin.FilePicker.Abstractions;
using Plugin.FilePicker;
using FormsGestures;

namespace Chinese
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TutorialView : CustomContentView
    {
    }
}
