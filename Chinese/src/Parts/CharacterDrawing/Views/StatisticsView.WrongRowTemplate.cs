/*
 * Builds the row template for the statistics view: a horizontal row with a small label passed to
 * Bind with the path "Key", followed by a bordered, bold, centred label passed to Bind with the
 * path "WRONG".
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.ListView.XForms;

namespace Chinese.Parts.CharacterDrawing.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StatisticsView : CustomContentView
	{
        #region DataTemplate
        /// <summary>
        /// The factory lambda runs each time the template is instantiated, so every row gets its
        /// own layout, labels and frame instead of sharing one view instance.
        /// </summary>
        DataTemplate LoadDataTemplate() => new DataTemplate(() =>
            {
                StackLayout layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(3),
                    Spacing = 0,

                    Children =
                    {
                        new Label
                        {
                            FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            VerticalOptions = LayoutOptions.Center,
                        }.Bind(Label.TextProperty, "Key")
                    }
                };

                Frame frame = new Frame()
                {
                    HasShadow = false,
                    Padding = new Thickness(0),
                    Margin = new Thickness(2,0,0,0),

                    Content = new Label()
                    {
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        FontAttributes = FontAttributes.Bold,
                        VerticalOptions = LayoutOptions.Center,
                        Margin = new Thickness(6, 2, 6, 2),
                        HorizontalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                    }.Bind(Label.TextProperty, "WRONG")

                };
                // Dynamic resources keep the frame linked to these resource keys, so later changes
                // to either key restyle rows that already exist.
                frame.SetDynamicResource(Frame.CornerRadiusProperty, "groupCornerRadius");
                frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");

                // Added after the key label, so the framed value sits to its right; the frame's
                // 2-unit left margin is the only gap because Spacing is 0.
                layout.Children.Add(frame);
                return layout;
            });
        #endregion
    }        
}
