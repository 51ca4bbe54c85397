using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PancakeView;
using static Chinese.iFasterAPI;
using static Chinese.Theme;
using Syncfusion.SfPdfViewer.XForms;
using FormsGestures;

namespace Chinese
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TutorialView : CustomContentView
    {
    }
}
