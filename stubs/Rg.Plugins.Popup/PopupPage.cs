// Stand-in for Rg.Plugins.Popup's PopupPage (Rg.Plugins.Popup), which no registry here serves: a
// ContentPage shown over the app by PopupNavigation.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}
