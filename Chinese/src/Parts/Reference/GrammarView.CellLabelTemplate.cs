/*
 * Sets up the grammar view as its own binding source and builds label templates for any numbered
 * row, whose bindings read properties named with that row's number.
 */
using Xamarin.Forms;

namespace Chinese.Parts.Reference
{
    public partial class GrammarView : CustomContentView
    {
        public GrammarView()
        {
            InitializeComponent();
            // Bindings in the view's markup resolve against this view's own properties.
            BindingContext = this;
            FrameBackgroundColor = Color.FromHex("#fdfdec");
        }

        internal static DataTemplate CreateRowLabelTemplate(int row)
        {
            return new DataTemplate(() =>
            {
                var label = new Label();
                // Paths are built by suffix: row 2 binds Spans2, TextColor2, FontFamily2 and so
                // on. OneTime means later changes to those values never update the label.
                label.SetBinding(Label.FormattedTextProperty, new Binding("Spans" + row, BindingMode.OneTime));
                label.SetBinding(Label.TextColorProperty, new Binding("TextColor" + row, BindingMode.OneTime));
                label.SetBinding(Label.FontFamilyProperty, new Binding("FontFamily" + row, BindingMode.OneTime));
                label.SetBinding(Label.FontSizeProperty, new Binding("FontSize" + row, BindingMode.OneTime));
                label.VerticalTextAlignment = TextAlignment.Center;
                label.SetBinding(Label.HorizontalTextAlignmentProperty, new Binding("TextAlignment" + row, BindingMode.OneTime));
                return label;
            });
        }
    }
}
