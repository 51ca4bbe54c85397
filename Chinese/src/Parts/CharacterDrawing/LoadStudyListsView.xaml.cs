/*
 * Shows a progress view whose label carries the current language's database-update text and whose
 * XAML progress bar is exposed as a property, with layout and font size chosen by device type.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoadStudyListsView : ContentView
	{
		public Syncfusion.XForms.ProgressBar.SfLinearProgressBar ProgressBar { get; }

		public LoadStudyListsView()
		{
			InitializeComponent();

			LabelProgress.Text = Localization.Language[App.Language].DatabaseUpdate;

			// InitializeComponent must run first, since it assigns the named progressBar field.
			ProgressBar = progressBar;

			if (Utils.IsTablet())
			{
				// Tablets get 80-unit side margins and centering, plus a larger font than phones.
				GroupView.Margin = new Thickness(80, 0, 80, 0);
				GroupView.HorizontalOptions = LayoutOptions.Center;
				LabelProgress.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
			}
			else
			{
				LabelProgress.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
			}
		}
	}
}
