/*
 * Shows tutorial pages in a carousel with Previous and Next/Close buttons. The constructor stores
 * the list and, whenever the parent page appears, runs BuildUI on the main thread. BuildUI can
 * prepend a one-time welcome page, adjusts padding and margins on Android, sets the button labels
 * and binds the list to the carousel. The click handlers move the carousel position, and the
 * position-changed handler keeps the button text, color and Previous visibility in step.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese
{
	public partial class TutorialView : CustomContentView
	{
		private List<Tutorial> tutorials;

		// The layout built by InitializeComponent.
		Grid GridContent, GridMain, GridButtons;
		CarouselView CarouselView;
		ShadowFrame ShadowFrameBottom;
		IndicatorView IndicatorView;
		Button ButtonPrevious, ButtonClose;

		/// <summary>
		/// Builds one carousel page per tutorial.
		/// </summary>
		sealed class TutorialPageTemplate
		{
			/// <summary>
			/// LoadDataTemplate dereferences this, so it must be set before a page is built.
			/// </summary>
			internal TutorialView root;

			internal object LoadDataTemplate() => root.LoadTutorialTemplate();
		}

		public TutorialView(CustomNavigationPage navigationPage, MainContentPage contentPage, List<Tutorial> tutorialList)
		{
			InitializeComponent();
			ParentNavigationPage = navigationPage;
			ParentContentPage = contentPage;
			tutorials = tutorialList;

			// This fires on every appearance, so BuildUI can run more than once.
			ParentContentPage.Appearing += (s, e) =>
			{
				Device.BeginInvokeOnMainThread(
					async () =>
					{
						await BuildUI();
					});
			};
		}

		async Task BuildUI()
		{
			NavigationPage.SetHasNavigationBar(ParentContentPage, false);

			if (Device.RuntimePlatform == Device.Android)
			{
				var inset = DependencyService.Get<Interfaces.IPlatformSpecific>().BottomNavifationBarHeight();
				Padding = new Thickness(0, inset, 0, inset);
				GridButtons.BackgroundColor = App.IsDarkTheme ? (Color)Application.Current.Resources["modalBackgroundColor"] : Color.White;

				if (Utils.IsTablet())
				{
					// A landscape tablet (width greater than height) gets wider side margins than
					// a portrait one.
					if (HomePage.Instance.Width > HomePage.Instance.Height)
					{
						GridMain.Margin = new Thickness(200, 50, 200, 0);
					}
					else
					{
						GridMain.Margin = new Thickness(100, 50, 100, 0);
					}
				}
				else
				{
					GridMain.Margin = new Thickness(0, 10, 0, 0);
				}
			}

			if (!App.Settings.TutorialWelcome)
			{
				// Index 0 puts the welcome page first, and the saved flag below stops it being
				// inserted again.
				tutorials.Insert(0, Tutorial.Tutorials[TutorialParts.Welcome]);

				App.Settings.TutorialWelcome = true;
				await App.Settings.Save();
			}

			// With one page, position 0 is already the last index, so the button starts with the
			// finishing label.
			if (tutorials.Count == 1)
			{
				ButtonClose.Text = Localization.Label.TutorialButton;
				ButtonClose.TextColor = (Color)Application.Current.Resources["greenTextColor"];
			}
			else
			{
				ButtonClose.Text = Localization.Label.TutorialButtonNext;
				ButtonClose.TextColor = Utils.TintColor;
			}
			ButtonPrevious.Text = Localization.Label.TutorialButtonPrevious;

			if (tutorials.Count == 1)
			{
				IndicatorView.IsVisible = false;
			}

			CarouselView.ItemsSource = tutorials;
		}

		async void ButtonClose_OnClicked(object sender, System.EventArgs e)
		{
			// On the last page, for example position 2 of 3 tutorials, the button closes the modal
			// instead of advancing.
			if (CarouselView.Position == tutorials.Count - 1)
			{
				try
				{
					await Navigation.PopModalAsync();
				}
				catch (Exception ex)
				{
					// A failed pop is only logged, and the view stays open.
					Console.WriteLine("------------------------------------------- POP MODAL: " + ex);
				}
			}
			else
			{
				CarouselView.Position++;
				ButtonPrevious.IsVisible = true;
			}
		}

		async void ButtonPrevious_OnClicked(object sender, System.EventArgs e)
		{
			if (CarouselView.Position > 0)
			{
				CarouselView.Position--;
			}
		}

		void CarouselView_OnPositionChanged(object sender, PositionChangedEventArgs e)
		{
			if (CarouselView.Position == tutorials.Count - 1)
			{
				ButtonClose.Text = Localization.Label.TutorialButton;
				ButtonClose.TextColor = (Color)Application.Current.Resources["greenTextColor"];
			}
			else
			{
				ButtonClose.Text = Localization.Label.TutorialButtonNext;
				ButtonClose.TextColor = Utils.TintColor;
			}

			// Previous is hidden at position 0, where its handler would do nothing.
			if (CarouselView.Position <= 0)
			{
				ButtonPrevious.IsVisible = false;
			}
			else
			{
				ButtonPrevious.IsVisible = true;
			}
		}
	}
}
