/*
 * Passes a tapped Syncfusion list item's data to the bound view model's TappedCommand.
 */
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing.Views
{
	public partial class DrawingListSelectionView : CustomContentView
	{
		void ListView_OnItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
		{
			// If the context isn't a DrawingListViewModel, the command is null, or CanExecute is
			// false, the tap is ignored.
			if ((BindingContext as DrawingListViewModel)?.TappedCommand?.CanExecute(e.ItemData) == true)
				(BindingContext as DrawingListViewModel)?.TappedCommand.Execute(e.ItemData);
		}
	}
}
