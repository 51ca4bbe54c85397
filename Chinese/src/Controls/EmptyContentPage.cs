/*
 * Builds a blank placeholder page: a background picked once at construction from the dark-theme
 * flag, and a centred, bold, large label with no text.
 */
using Xamarin.Forms;

namespace Chinese.Controls {
    public class EmptyContentPage : ContentPage {
        public EmptyContentPage() : base() {
            Title = " ";
            if (!App.IsDarkTheme) {
                BackgroundColor = Utils.GrayColor;
            } else {
                BackgroundColor = (Color)Application.Current.Resources["backgroundColor"];
            }
            // Unlike the background above, a dynamic resource follows later changes to
            // "defaultTextColor".
            SetDynamicResource(NavigationPage.BarTextColorProperty, "defaultTextColor");
            Content = new Label {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                Text = ""
            };
        }
    }
}
