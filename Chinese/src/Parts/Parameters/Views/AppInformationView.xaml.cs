/*
 * Loads its XAML, keeps the navigation and content pages it was given, and binds a new MenuItem to
 * the grid's content.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Parameters.Views
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AppInformationView 
	{
		int informationTapCount;

		public AppInformationView(CustomNavigationPage navigationPage, MainContentPage contentPage)
		{
			// InitializeComponent must run first so GridContent exists before BuildUI sets its
			// binding context.
			InitializeComponent();

			ParentNavigationPage = navigationPage;
			ParentContentPage = contentPage;
			
			BuildUI();
		}

		void BuildUI()
		{
			var menuItem = new MenuItem();
			GridContent.BindingContext = menuItem;
		}
		
		async void InformationTapGestureRecognizer_OnTapped(object sender, System.EventArgs e)
		{

		}
	}
}
