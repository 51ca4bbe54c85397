/*
 * Builds, in code rather than XAML, a bottom-aligned footer that credits the dictionary sources.
 * An outer grid takes its background from a binding and fades everything to 0.7 opacity. An inner,
 * horizontally centred grid puts a bold caption next to a lighter list of source names.
 */
using Chinese;
using Chinese.Parts.Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing.Views
{
    public partial class WordDetailsView : MainContentPage
    {
        /// <summary>
        /// Creates a new, unattached grid on every call, so the caller must place it in a layout
        /// before it is shown.
        /// </summary>
        private Xamarin.Forms.Grid LoadDictionarySourcesTemplate()
        {
            var grid = new Xamarin.Forms.Grid();
            // The path resolves against the grid's BindingContext, which is inherited once the
            // grid joins a parent; until then the background keeps its default.
            grid.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ModalBackgroundColor"));
            grid.SetValue(Xamarin.Forms.Grid.RowSpacingProperty, 0d);
            grid.SetValue(Xamarin.Forms.Grid.ColumnSpacingProperty, 0d);
            grid.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
            grid.SetValue(View.MarginProperty, new Thickness(0, 0, 0, 0));
            grid.SetValue(Xamarin.Forms.Layout.IsClippedToBoundsProperty, true);
            grid.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
            // Opacity applies to the whole subtree, so both labels are drawn at 0.7 as well, on
            // top of their own colours.
            grid.SetValue(VisualElement.OpacityProperty, 0.7);

            var innerGrid = new Xamarin.Forms.Grid();
            innerGrid.SetValue(Xamarin.Forms.Grid.RowSpacingProperty, 0d);
            innerGrid.SetValue(Xamarin.Forms.Grid.ColumnSpacingProperty, 0d);
            innerGrid.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            innerGrid.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
            innerGrid.SetValue(Xamarin.Forms.Layout.IsClippedToBoundsProperty, true);
            // Keeps 10 units of space on the left and right and 20 above and below inside the
            // outer grid.
            innerGrid.SetValue(View.MarginProperty, new Thickness(10, 20, 10, 20));

            // Two Auto columns each shrink to fit their label, so with Center alignment the
            // caption and list stay side by side in the middle.
            var colCol0 = new ColumnDefinition();
            colCol0.SetValue(ColumnDefinition.WidthProperty, GridLength.Auto);
            innerGrid.ColumnDefinitions.Add(colCol0);

            var colCol1 = new ColumnDefinition();
            colCol1.SetValue(ColumnDefinition.WidthProperty, GridLength.Auto);
            innerGrid.ColumnDefinitions.Add(colCol1);

            var lblDictionarySources = new SmallCapsLabel();
            lblDictionarySources.SetValue(Xamarin.Forms.Grid.ColumnProperty, 0);
            lblDictionarySources.SetValue(Xamarin.Forms.Label.TextProperty, "Sources : ");
            lblDictionarySources.SetValue(Xamarin.Forms.Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Micro, lblDictionarySources));
            lblDictionarySources.SetValue(Xamarin.Forms.Label.FontAttributesProperty, Xamarin.Forms.FontAttributes.Bold);
            // A dynamic resource, unlike SetValue, picks up later changes to the
            // "defaultTextColor" entry, such as a theme switch.
            lblDictionarySources.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "defaultTextColor");
            // If space runs out, the line ends with an ellipsis instead of wrapping onto a second
            // line.
            lblDictionarySources.SetValue(Xamarin.Forms.Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
            lblDictionarySources.SetValue(View.MarginProperty, new Thickness(0, 0, 0, 0));
            lblDictionarySources.SetValue(Xamarin.Forms.Label.HorizontalTextAlignmentProperty, Xamarin.Forms.TextAlignment.Start);
            lblDictionarySources.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
            innerGrid.Children.Add(lblDictionarySources);

            var lblDictionaries = new SmallCapsLabel();
            lblDictionaries.SetValue(Xamarin.Forms.Grid.ColumnProperty, 1);
            lblDictionaries.SetValue(Xamarin.Forms.Label.TextProperty, "CC-CEDICT, CFDICT, Unihan Database");
            lblDictionaries.SetValue(Xamarin.Forms.Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Micro, lblDictionaries));
            lblDictionaries.SetValue(Xamarin.Forms.Label.FontAttributesProperty, Xamarin.Forms.FontAttributes.None);
            lblDictionaries.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "lightTextColor");
            lblDictionaries.SetValue(Xamarin.Forms.Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
            lblDictionaries.SetValue(View.MarginProperty, new Thickness(0, 0, 0, 0));
            lblDictionaries.SetValue(Xamarin.Forms.Label.HorizontalTextAlignmentProperty, Xamarin.Forms.TextAlignment.Start);
            lblDictionaries.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
            innerGrid.Children.Add(lblDictionaries);

            // With no row or column set, the inner grid takes cell 0,0, the only cell of the outer
            // grid.
            grid.Children.Add(innerGrid);
            return grid;
        }
    }
}
