using Xamarin.Forms;


namespace Chinese.Parts.Reference
{
    public partial class ExampleView : CustomContentView
    {
    }
}
