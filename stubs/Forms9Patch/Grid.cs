// Stand-in for Forms9Patch's Grid (Forms9Patch), which no registry here serves. The app calls only
// the static Grid.SetColumn and Grid.SetColumnSpan, which it inherits from Xamarin.Forms.Grid.
namespace Forms9Patch
{
    public class Grid : Xamarin.Forms.Grid
    {
    }
}
