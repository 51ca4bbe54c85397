/*
 * Builds the tutorial view and a template that shows each tutorial part as a centered label, with
 * its text and styling bound to that part's properties.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese
{
	public partial class TutorialView : CustomContentView
	{
		public TutorialView ()
		{
			InitializeComponent ();
		}

		internal static DataTemplate CreatePartTemplate ()
		{
			// The factory runs once per displayed item, so each part gets its own grid and label.
			return new DataTemplate (() => {
				var grid = new Grid ();
				var label = new Label {
					HorizontalOptions = LayoutOptions.Center
				};
				Grid.SetColumn (label, 0);
				// Paths are relative and resolve against the item set as the binding context.
				label.SetBinding (Label.TextProperty, nameof (TutorialPart.Description));
				label.SetBinding (Label.FontSizeProperty, nameof (TutorialPart.FontSize));
				label.SetBinding (Label.TextColorProperty, nameof (TutorialPart.TextColor));
				label.SetBinding (Label.FontAttributesProperty, nameof (TutorialPart.FontAttributes));
				label.SetBinding (Label.FontFamilyProperty, nameof (TutorialPart.FontFamily));
				label.SetBinding (Label.HorizontalTextAlignmentProperty, nameof (TutorialPart.TextAlignment));
				grid.Children.Add (label);
				return grid;
			});
		}
	}
}
