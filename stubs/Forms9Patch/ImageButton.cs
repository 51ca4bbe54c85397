// Stand-in for Forms9Patch's ImageButton (Forms9Patch), which no registry here serves: a
// Xamarin.Forms Button (Clicked, Command, SendClicked).
namespace Forms9Patch
{
    public class ImageButton : Xamarin.Forms.Button
    {
    }
}
