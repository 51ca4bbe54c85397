/*
 * Builds one horizontal statistics row in code: a small key label beside a rounded frame holding a
 * bold, centred value label. Both labels take their text from bindings, so the row shows data only
 * once a binding context is supplied.
 */
using Xamarin.Forms;

namespace Chinese.Parts.CharacterDrawing.Views
{
    public partial class StatisticsView : CustomContentView
    {
        /// <summary>
        /// Each call returns a fresh view tree, so rows never share controls.
        /// </summary>
        static View CreateStatisticRow()
        {
            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(3),
                Spacing = 0
            };

            var keyLabel = new Label();
            // Binds by property path; a context without a matching property leaves the label
            // empty.
            keyLabel.SetBinding(Label.TextProperty, "Key");
            keyLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            keyLabel.VerticalOptions = LayoutOptions.Center;
            row.Children.Add(keyLabel);

            var valueFrame = new Frame
            {
                HasShadow = false
            };
            // Dynamic resources follow later changes to these resource keys at runtime.
            valueFrame.SetDynamicResource(Frame.CornerRadiusProperty, "groupCornerRadius");
            valueFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
            valueFrame.Padding = new Thickness(0);
            valueFrame.Margin = new Thickness(2, 0, 0, 0);

            var valueLabel = new Label();
            valueLabel.SetBinding(Label.TextProperty, "RIGHT");
            valueLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            valueLabel.FontAttributes = FontAttributes.Bold;
            valueLabel.VerticalOptions = LayoutOptions.Center;
            // With the frame's padding zero, this margin alone spaces the text from the frame
            // edges.
            valueLabel.Margin = new Thickness(6, 2, 6, 2);
            valueLabel.HorizontalOptions = LayoutOptions.Center;
            valueLabel.HorizontalTextAlignment = TextAlignment.Center;

            valueFrame.Content = valueLabel;
            row.Children.Add(valueFrame);
            return row;
        }
    }
}
