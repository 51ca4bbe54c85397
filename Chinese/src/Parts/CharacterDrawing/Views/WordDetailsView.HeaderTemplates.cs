/*
 * Builds header templates whose views are a fixed-height grid around a bold small-caps label, with
 * text and background both bound to the header's binding context. Both template properties share
 * one factory and differ only in the bound text property and the height.
 */
using Xamarin.Forms;

namespace Chinese.Parts.CharacterDrawing.Views
{
	public partial class WordDetailsView : MainContentPage
	{
        /// <summary>
        /// Each read of this property builds a new DataTemplate, so the caller should read it once
        /// per use.
        /// </summary>
        DataTemplate ComponentVisibilityHeaderTemplate => CreateHeaderTemplate("ComponentVisibilityText", 50);

        DataTemplate CharacterHeaderTemplate => CreateHeaderTemplate("Character", 40);

        /// <summary>
        /// The lambda runs once for each header that is created, so each header gets its own grids
        /// and label.
        /// </summary>
        static DataTemplate CreateHeaderTemplate(string textPath, double height)
        {
            return new DataTemplate(() =>
            {
                var outerGrid = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    IsClippedToBounds = true,
                    VerticalOptions = LayoutOptions.End,
                    HeightRequest = height
                };
                // The background comes from the header's binding context rather than a fixed
                // colour.
                outerGrid.SetBinding(VisualElement.BackgroundColorProperty, "ModalBackgroundColor");

                var innerGrid = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.End,
                    IsClippedToBounds = true,
                    Margin = new Thickness(0, 0, 0, 0),
                    HeightRequest = height
                };

                // The grids and the label all align to the bottom, so the text sits along the
                // lower edge of the header.
                var label = new SmallCapsLabel
                {
                    FontSize = 13,
                    FontAttributes = FontAttributes.Bold,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Margin = new Thickness(20, 0, 0, 0),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.End
                };
                label.SetBinding(Label.TextProperty, textPath);
                // A dynamic resource, unlike a plain value, updates the colour when the resource
                // dictionary entry changes.
                label.SetDynamicResource(Label.TextColorProperty, "lightTextColor");

                innerGrid.Children.Add(label);
                outerGrid.Children.Add(innerGrid);
                return outerGrid;
            });
        }
    }
}
