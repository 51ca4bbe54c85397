/*
 * Serves as the root content page of each tab. It sets the themed background, the iOS safe area
 * and the large-title mode, and holds callbacks that the owning views assign. It tracks the
 * selected segment and raises SelectedSegmentChanged. It derives the iOS modal presentation style
 * from IsFormSheet and IsSmall. A navigation drawer popup shows the page's parameters view as a
 * card, with OpenNavigationDrawer and CloseNavigationDrawer sharing the IsPopupOpened flag.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Chinese.Parts.Parameters;
using Chinese.Parts.Parameters.Views;
using Forms9Patch;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Application = Xamarin.Forms.Application;
using Device = Xamarin.Forms.Device;
using Frame = Xamarin.Forms.Frame;
using NavigationPage = Xamarin.Forms.NavigationPage;
using Utils = Chinese.Utils;

namespace Chinese
{
	public class MainContentPage : ContentPage
	{
		/// <summary>
		/// This field is set only in the constructor, and only for AppTab.None, Writing or
		/// Dictionary.
		/// </summary>
		readonly GeneralViewParameters parametersView;

		bool isFormSheet = false;
		bool isSmall = false;
		public bool PopupOpened { get; set; }
		public bool BlockSwipeGesture { get; set; }
		public bool IsEditing { get; set; }
		public bool IsModal { get; set; }

		public ContentPageTypes ContentPageType;
		public Action<int> SetSelectedSegmentAction;
		public Action Action;
		public Action TitleAction;
		public Action Info2Action;

		public List<ToolbarItem> CustomToolbarItems { get; set; } = new List<ToolbarItem>();

		public PopupBase NavigationDrawer { get; set; }
		/// <summary>
		/// The tablet split view this page shows in, if any.
		/// </summary>
		public CustomMasterDetailPage CustomMDP { get; set; }
		public CustomNavigationPage ParentNavigationPage { get; set; }
		public bool HasMenuButton { get; set; }
		public List<String> Segments { get; set; }

		protected int _selectedSegment = 0;
		/// <summary>
		/// Setting the property also calls SetSelectedSegmentAction. SetSelectedSegment can write
		/// the backing field directly to skip that call.
		/// </summary>
		public int SelectedSegment
		{
			get { return _selectedSegment; }
			set
			{
				_selectedSegment = value;
				SetSelectedSegmentAction?.Invoke(value);
			}
		}

		public Color SelectedTextColor { get; set; }
		public Color TintColor { get; set; }

		public event EventHandler<int> SelectedSegmentChanged;

		/// <summary>
		/// Setting true picks PageSheet, or FormSheet when IsSmall is true. Setting false leaves
		/// the style unchanged. Because IsSmall re-applies the style while this is true, either
		/// order of setting the two gives the same result.
		/// </summary>
		public bool IsFormSheet
		{
			get { return isFormSheet; }
			set
			{
				isFormSheet = value;
				if (value)
				{
					if (!IsSmall)
						this.On<iOS>().SetModalPresentationStyle(UIModalPresentationStyle.PageSheet);
					else
						this.On<iOS>().SetModalPresentationStyle(UIModalPresentationStyle.FormSheet);
				}
			}
		}

		public bool IsBigSize { get; set; }

		public bool IsSmall
		{
			get { return isSmall; }
			set
			{
				isSmall = value;
				if (isFormSheet)
				{
					if (value)
						this.On<iOS>().SetModalPresentationStyle(UIModalPresentationStyle.FormSheet);
					else
						this.On<iOS>().SetModalPresentationStyle(UIModalPresentationStyle.PageSheet);
				}
			}
		}
		public bool IsDisposable { get; set; } = true;
		public bool ForceNavigationButton { get; set; } = true;
		public string OriginalTitle { get; set; }
		public string CustomTitle { get; set; }
		public Action SetBarTintColor { get; set; }
		public Action ResetButtonsColor { get; set; }
		public SeparatorVisibility SeparatorVisibility = SeparatorVisibility.None;

		/// <summary>
		/// Stops a second drawer from opening while one is shown. It is cleared by Close or by the
		/// popup's Cancelled event.
		/// </summary>
		public bool IsPopupOpened { get; private set; } = false;

		/// <summary>
		/// The writing and dictionary tabs and pages built with no tab get a parameters view, so
		/// OpenNavigationDrawer on any other page has a null card content and a null parametersView
		/// at ResetSettings.
		/// </summary>
		public MainContentPage(bool hasBigTitle = false, AppTab appTab = AppTab.None)
		{
			SetDynamicResource(BackgroundColorProperty, "backgroundColor");

			On<iOS>().SetUseSafeArea(true);

			if (hasBigTitle)
				On<iOS>().SetLargeTitleDisplay(LargeTitleDisplayMode.Always);
			else
				On<iOS>().SetLargeTitleDisplay(LargeTitleDisplayMode.Never);

			// Reference pages skip this view, which keeps them from building
			// settings controls they never show.
			if (appTab == AppTab.None || appTab == AppTab.Writing || appTab == AppTab.Dictionary)
				parametersView = new GeneralViewParameters(appTab);
		}

		/// <summary>
		/// The app's action sheet, shown over this page.
		/// </summary>
		public Task<string> DisplayCustomActionSheet(string title, string cancel, string destruction, string destructionIcon)
		{
			return Utils.DisplayCustomActionSheet(this, title, cancel, destruction, destructionIcon);
		}

		public Task<string> DisplayCustomActionSheet(string title, string cancel, string destruction, params string[] buttons)
		{
			return Utils.DisplayCustomActionSheet(this, title, cancel, destruction, buttons);
		}

		/// <summary>
		/// Returns at once if a drawer is already open. The card is sized from the selected home
		/// tab: a 400 by 800 tab gives a 360 by 600 card on a phone. On a tablet the width becomes
		/// half the tab width, so a tab 1000 wide gives a card 500 wide.
		/// </summary>
		public async Task OpenNavigationDrawer(AppTab appTab)
		{
			if (IsPopupOpened) return;
			IsPopupOpened = true;

			Frame card = new Frame
			{
				Content = parametersView,
				IsClippedToBounds = true,
				HasShadow = false,
				BackgroundColor = Color.Transparent,
				BorderColor = Color.Transparent,
				CornerRadius = (float)Application.Current.Resources["groupCornerRadius"],
				Padding = new Thickness(0),
			};

			// Reads the tab through HomePage.Instance, so a HomePage must already exist.
			double width = HomePage.Instance.Children[HomePage.Instance.Index].Width - 40;
			double height = HomePage.Instance.Children[HomePage.Instance.Index].Height - 200;

			if (Utils.IsTablet())
			{
				width = HomePage.Instance.Children[HomePage.Instance.Index].Width / 2;
			}

			card.WidthRequest = width;
			card.HeightRequest = height;

			var overlayColor = Color.Black.WithAlpha(0.8);
			// On iOS the card goes in an animated FlyoutPopup with a shadow and a 60-point
			// vertical margin. Other platforms use a BubblePopup on HomePage with no animation.
			if (Device.RuntimePlatform == Device.iOS)
			{
				NavigationDrawer = new FlyoutPopup
				{
					Content = card,
					HorizontalOptions = LayoutOptions.Center,
					Padding = new Thickness(0),
					HasShadow = true,
					OutlineWidth = 0,
					OutlineRadius = (float)Application.Current.Resources["groupCornerRadius"],
					BorderRadius = (float)Application.Current.Resources["groupCornerRadius"],
					IsAnimationEnabled = true,
					OutlineColor = (Color)Application.Current.Resources["groupOuterColor"],
					BackgroundColor = Color.Transparent,
					PageOverlayColor = overlayColor,
					CloseWhenBackgroundIsClicked = true,
					Margin = new Thickness(20, 60, 20, 60)
				};
			}
			else
			{
				NavigationDrawer = new BubblePopup(HomePage.Instance)
				{
					Content = card,
					HorizontalOptions = LayoutOptions.Center,
					Padding = new Thickness(0),
					HasShadow = false,
					OutlineWidth = 0,
					OutlineRadius = (float)Application.Current.Resources["groupCornerRadius"],
					BorderRadius = (float)Application.Current.Resources["groupCornerRadius"],
					IsAnimationEnabled = false,
					OutlineColor = (Color)Application.Current.Resources["groupOuterColor"],
					BackgroundColor = Color.Transparent,
					PageOverlayColor = overlayColor,
					CloseWhenBackgroundIsClicked = true,
					Margin = new Thickness(20, 0, 20, 0)
				};
			}

			// Tapping the background closes the popup and raises Cancelled, which reopens the way
			// for the next call.
			NavigationDrawer.Cancelled += (s, e) =>
			{
				IsPopupOpened = false;
			};

			parametersView.ResetSettings();

			NavigationDrawer.IsVisible = true;
		}

		/// <summary>
		/// Needs an earlier OpenNavigationDrawer, since NavigationDrawer is assigned only there.
		/// Turning animation off affects only this popup, because each open creates a new one.
		/// </summary>
		public async Task CloseNavigationDrawer(bool noAnimation = false)
		{
			IsPopupOpened = false;

			if (noAnimation)
			{
				NavigationDrawer.IsAnimationEnabled = false;
			}

			NavigationDrawer.IsVisible = false;
		}

		/// <summary>
		/// The sender must be a boxed int, or the cast throws. With setProperty false the field is
		/// written without calling SetSelectedSegmentAction. SelectedSegmentChanged is raised
		/// either way.
		/// </summary>
		public void SetSelectedSegment(object sender, bool setProperty = true)
		{
			var newValue = (int)sender;

			if (setProperty)
			{
				SelectedSegment = newValue;
			}
			else
			{
				this._selectedSegment = newValue;
			}

			SelectedSegmentChanged?.Invoke(this, newValue);
		}

		protected override bool OnBackButtonPressed()
		{
			// Returning true marks the back press as handled, so the hardware back button does
			// nothing while IsEditing is set.
			return IsEditing;
		}

		public void EnableDisableBackButton(bool enabled)
		{
			NavigationPage.SetHasBackButton(this, enabled);
		}
	}
}
