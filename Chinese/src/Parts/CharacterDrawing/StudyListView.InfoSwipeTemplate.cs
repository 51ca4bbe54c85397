using Chinese.Parts.Classes;
using System.Xml.Serialization;
using SkiaSharp;
using System.Net.WebSockets;





#if __MOBILE__
using Chinese.Parts.Win32;
using Chinese.Parts.CharacterDisplay;
using System.Net.Sockets;
using Chinese.Parts.CharacterHandwrite;
using static Forms9Patch.Border;
using Xamarin.Forms.Internals;
#if __IOS__ || __ANDROID__
using Chinese.Parts;
#endif
#endif


using Xamarin.Forms;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class StudyListView : CustomContentView
    {
        private Xamarin.Forms.DataTemplate CreateSwipeTemplate()
        {
            return new Xamarin.Forms.DataTemplate(() =>
            {
                var frame = new CustomListViewItemFrame();
                frame.BindingContextChanged += Swipe_BindingContextChanged;
                frame.Direction = Syncfusion.ListView.XForms.SwipeDirection.Left;

                var outerGrid = new Xamarin.Forms.Grid();
                outerGrid.SetDynamicResource(Xamarin.Forms.VisualElement.BackgroundColorProperty, "groupTitleBackgroundColor");

                var innerGrid = new Xamarin.Forms.Grid();
                innerGrid.SetDynamicResource(Xamarin.Forms.VisualElement.BackgroundColorProperty, "accentTextColor");

                var icon = new Xamarin.Forms.Label
                {
                    VerticalOptions = Xamarin.Forms.LayoutOptions.Center,
                    HorizontalOptions = Xamarin.Forms.LayoutOptions.Center,
                    Text = "\uF05A",
                    FontSize = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Large, typeof(Xamarin.Forms.Label)),
                    TextColor = Xamarin.Forms.Color.White,
                    FontFamily = (string)FindStaticResource("fontSolid")
                };

                innerGrid.Children.Add(icon);
                outerGrid.Children.Add(innerGrid);
                frame.Content = outerGrid;
                return frame;
            });
        }

        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Xamarin.Forms.Application.Current != null && Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out var appValue))
                return appValue;
            return null;
        }
    }
}
