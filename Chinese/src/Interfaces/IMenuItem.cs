using Xamarin.Forms;

namespace Chinese.Interfaces
{
    /// <summary>
    /// A row of a menu-like list, as CustomListView highlights it when tapped.
    /// </summary>
    public interface IMenuItem
    {
        bool IsEmpty { get; set; }
        bool IsHeader { get; }
        bool IsInteractive { get; }
        bool IsEnabled { get; }
        bool IsPopup { get; }
        Color BackgroundColor { get; set; }
        bool HasCustomColor { get; }
        Color CustomBackgroundColor { get; }
    }
}
