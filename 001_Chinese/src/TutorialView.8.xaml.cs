using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Chinese.iFasterAPI;
using static Chinese.Theme;
using Plugin.FilePicker.Abstractions;
using Plugin.FilePicker;
using Syncfusion.SfPdfViewer.XForms;

namespace Chinese
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TutorialView : CustomContentView
    {
    }
}
