/*
 * Builds a view for one tutorial step: a picture area, a centered description and a thin separator
 * line. Every shown value comes from bindings to TutorialPart property names, so the view stays
 * empty until its binding context supplies those properties. The constructor sets the title and
 * white background, then builds the layout once.
 */
namespace Chinese;

using Xamarin.Forms;

public class TutorialView : CustomContentView
{
    #region Fields

    private Forms9Patch.Image ImageView;

    private Label IconView;

    private Label DescriptionLabel;

    private BoxView SeparatorView;

    #endregion Fields

    #region Constructors

    public TutorialView()
    {
        Title = "Tutorial";

        BackgroundColor = Color.White;

        BuildLayout();
    }

    #endregion Constructors

    #region Methods

    private void BuildLayout()
    {
        ImageView = new Forms9Patch.Image
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        ImageView.SetBinding(Forms9Patch.Image.SourceProperty, nameof(TutorialPart.Image));
        // Both ImageView and IconView bind to ImageColor, so one value colors whichever picture
        // the step uses.
        ImageView.SetBinding(Forms9Patch.Image.TintColorProperty, nameof(TutorialPart.ImageColor));

        IconView = new Label
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            HorizontalTextAlignment = TextAlignment.Center
        };
        IconView.SetBinding(Label.TextProperty, nameof(TutorialPart.TextIcon));
        IconView.SetBinding(Label.TextColorProperty, nameof(TutorialPart.ImageColor));

        DescriptionLabel = new Label
        {
            HorizontalTextAlignment = TextAlignment.Center
        };
        DescriptionLabel.SetBinding(Label.TextProperty, nameof(TutorialPart.Description));
        // Binding FontFamily lets each step choose the font of its description.
        DescriptionLabel.SetBinding(Label.FontFamilyProperty, nameof(TutorialPart.FontFamily));

        SeparatorView = new BoxView
        {
            HeightRequest = 1,
            Color = Color.LightGray,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        // A false SeparatorVisible hides the one-unit line.
        SeparatorView.SetBinding(VisualElement.IsVisibleProperty, nameof(TutorialPart.SeparatorVisible));

        // With no rows or columns defined, both children share cell 0,0, and IconView, added
        // second, draws on top of ImageView.
        var pictureGrid = new Grid();
        pictureGrid.Children.Add(ImageView);
        pictureGrid.Children.Add(IconView);

        Content = new StackLayout
        {
            Children =
            {
                pictureGrid,
                DescriptionLabel,
                SeparatorView
            }
        };
    }

    #endregion Methods
}
