/*
 * Builds in code the radical components section of the word details page. A header row holds a
 * bound title, a show more/less button and a loading spinner. Below it, a row shows the components
 * text, with an overlay that appears when the feature is locked. Two complete trees are built: one
 * for iOS, nested in two frames, and one for Android, a plain grid edged by separator views. An
 * OnPlatform picks one of them by runtime platform. Both trees bind to the same binding context
 * and dynamic resources, so they react to one view model.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Chinese.Parts.CharacterDrawing.Views
{
	public partial class WordDetailsView : MainContentPage
	{
		/// <summary>
		/// Every helper is called once per tree, because a view can have only one parent. Both
		/// trees are built eagerly, even though only one is displayed.
		/// </summary>
		private object LoadRadicalComponentsTemplate()
		{
			var iosLayout = new Grid
			{
				ColumnSpacing = 0,
				RowSpacing = 0,
				IsClippedToBounds = true
			};
			// The 50.5 height must match the header's HeightRequest; with clipping on, a taller
			// header would be cut off. The Auto row collapses when its content is hidden through
			// IsComponentsTextVisible.
			iosLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50.5) });
			iosLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			iosLayout.Children.Add(CreateRadicalComponentsHeader());

			// The outer frame does not clip, while the inner frame does, so the label and overlay
			// are cut to the inner rounded corners only.
			var outerFrame = new Frame
			{
				Margin = new Thickness(2, 11, 2, 2),
				HasShadow = false,
				Padding = new Thickness(0),
				IsClippedToBounds = false
			};
			Grid.SetRow(outerFrame, 1);
			outerFrame.SetDynamicResource(Frame.CornerRadiusProperty, "groupCornerRadius");
			outerFrame.SetBinding(Frame.BorderColorProperty, "FrameBorderColor");
			outerFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
			outerFrame.SetBinding(VisualElement.IsVisibleProperty, "IsComponentsTextVisible");

			var innerFrame = new Frame
			{
				HasShadow = false,
				Padding = new Thickness(0),
				IsClippedToBounds = true
			};
			innerFrame.SetDynamicResource(Frame.CornerRadiusProperty, "groupCornerRadius");
			innerFrame.SetDynamicResource(View.MarginProperty, "groupInnerMargin");
			innerFrame.SetBinding(Frame.BorderColorProperty, "FrameBorderColor");
			innerFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");

			// This grid has no row definitions, so the label and the lock frame share the single
			// row. The lock frame is added second and lies on top, and its 0.97 opacity lets the
			// text show faintly through.
			var iosComponentsGrid = new Grid();
			iosComponentsGrid.Children.Add(CreateRadicalComponentsLabel());

			// This margin equals the label's margin, so the overlay covers the same area as the
			// text.
			var lockFrame = new Frame
			{
				Margin = new Thickness(3, 8, 3, 8),
				HasShadow = false,
				Padding = new Thickness(0),
				IsClippedToBounds = true,
				Opacity = 0.97
			};
			Grid.SetRow(lockFrame, 0);
			lockFrame.SetDynamicResource(Frame.CornerRadiusProperty, "groupCornerRadius");
			lockFrame.SetBinding(Frame.BorderColorProperty, "FrameBorderColor");
			lockFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
			lockFrame.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleLockedFeature");
			lockFrame.Content = CreateLockIcon();
			iosComponentsGrid.Children.Add(lockFrame);

			innerFrame.Content = iosComponentsGrid;
			outerFrame.Content = innerFrame;
			iosLayout.Children.Add(outerFrame);

			// Uses the same row layout as the iOS tree, but the frames are replaced by a grid
			// whose edges are drawn with separator views.
			var androidLayout = new Grid
			{
				ColumnSpacing = 0,
				RowSpacing = 0,
				IsClippedToBounds = true
			};
			androidLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50.5) });
			androidLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			androidLayout.Children.Add(CreateRadicalComponentsHeader());

			var androidComponentsGrid = new Grid
			{
				Margin = new Thickness(0, 11, 0, 2),
				Padding = new Thickness(0),
				IsClippedToBounds = false
			};
			Grid.SetRow(androidComponentsGrid, 1);
			androidComponentsGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
			androidComponentsGrid.SetBinding(VisualElement.IsVisibleProperty, "IsComponentsTextVisible");
			androidComponentsGrid.Children.Add(CreateRadicalComponentsLabel());

			// Plays the same overlay role as the iOS lock frame, fully opaque and without a
			// border.
			var lockGrid = new Grid { IsClippedToBounds = true };
			Grid.SetRow(lockGrid, 0);
			lockGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
			lockGrid.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleLockedFeature");
			lockGrid.Children.Add(CreateLockIcon());
			androidComponentsGrid.Children.Add(lockGrid);

			// All four separators sit in the one row and are pinned to edges by their layout
			// options. The vertical pair shows only when IsTablet is true.
			var topSeparator = new SeparatorView { VerticalOptions = LayoutOptions.Start };
			Grid.SetRow(topSeparator, 0);
			androidComponentsGrid.Children.Add(topSeparator);

			var bottomSeparator = new SeparatorView { VerticalOptions = LayoutOptions.End };
			Grid.SetRow(bottomSeparator, 0);
			androidComponentsGrid.Children.Add(bottomSeparator);

			var leftSeparator = new VerticalSeparatorView { HorizontalOptions = LayoutOptions.Start };
			Grid.SetRow(leftSeparator, 0);
			leftSeparator.SetBinding(VisualElement.IsVisibleProperty, "IsTablet");
			androidComponentsGrid.Children.Add(leftSeparator);

			var rightSeparator = new VerticalSeparatorView { HorizontalOptions = LayoutOptions.End };
			Grid.SetRow(rightSeparator, 0);
			rightSeparator.SetBinding(VisualElement.IsVisibleProperty, "IsTablet");
			androidComponentsGrid.Children.Add(rightSeparator);

			androidLayout.Children.Add(androidComponentsGrid);

			// OnPlatform converts implicitly to the value registered for the current platform, so
			// only one of the two layouts is actually added to root.
			var platformView = new OnPlatform<View>();
			platformView.Platforms.Add(new On { Platform = new List<string> { Device.iOS }, Value = iosLayout });
			platformView.Platforms.Add(new On { Platform = new List<string> { Device.Android }, Value = androidLayout });

			var root = new Grid { Margin = new Thickness(0) };
			root.SetBinding(VisualElement.BackgroundColorProperty, "ModalBackgroundColor");
			root.Children.Add(platformView);
			return root;
		}

		/// <summary>
		/// Both layouts need their own header instance, because a view cannot be shared between
		/// parents.
		/// </summary>
		private Grid CreateRadicalComponentsHeader()
		{
			var header = new Grid { HeightRequest = 50.5 };
			Grid.SetRow(header, 0);
			header.SetBinding(VisualElement.BackgroundColorProperty, "ModalBackgroundColor");
			header.RowSpacing = 0;

			var title = new SmallCapsLabel();
			title.SetBinding(Label.TextProperty, "RadicalComponentLabel");
			title.HorizontalTextAlignment = TextAlignment.Start;
			title.VerticalOptions = LayoutOptions.End;
			title.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
			title.Margin = new Thickness(20, 0, 0, 0);
			title.FontAttributes = FontAttributes.Bold;
			title.FontSize = 13;
			header.Children.Add(title);

			var showMoreLessButton = new Button();
			showMoreLessButton.SetDynamicResource(Button.TextColorProperty, "accentTextColor");
			showMoreLessButton.SetBinding(Button.TextProperty, "RadicalComponentButton");
			showMoreLessButton.HorizontalOptions = LayoutOptions.End;
			showMoreLessButton.VerticalOptions = LayoutOptions.End;
			// The negative bottom margin lets the button extend 13 units below the header, past
			// its bottom edge.
			showMoreLessButton.Margin = new Thickness(0, 0, 8, -13);
			showMoreLessButton.Padding = new Thickness(0);
			showMoreLessButton.SetBinding(BindableObject.BindingContextProperty, ".");
			showMoreLessButton.Clicked += ShowMoreLessHandle_Clicked;
			showMoreLessButton.SetBinding(VisualElement.IsVisibleProperty, "IsComponentsButtonEnabled");
			showMoreLessButton.FontAttributes = FontAttributes.Bold;
			showMoreLessButton.BackgroundColor = Color.Transparent;
			header.Children.Add(showMoreLessButton);

			var loadingIndicator = new ActivityIndicator
			{
				VerticalOptions = LayoutOptions.End,
				HorizontalOptions = LayoutOptions.End
			};
			// IsRunning and IsVisible are tied to one flag, so the spinner is shown only while it
			// animates. It shares the bottom-right corner with the button.
			loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsComponentsLoading");
			loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsComponentsLoading");
			loadingIndicator.SetDynamicResource(ActivityIndicator.ColorProperty, "defaultTextColor");
			loadingIndicator.Margin = new Thickness(0, 0, 8, 0);
			loadingIndicator.HeightRequest = 20;
			loadingIndicator.WidthRequest = 20;
			header.Children.Add(loadingIndicator);

			return header;
		}

		/// <summary>
		/// The BindingContextChanged handler is attached to every label created here, so it runs
		/// separately for the iOS and Android labels.
		/// </summary>
		private CustomLabel CreateRadicalComponentsLabel()
		{
			var componentsLabel = new CustomLabel();
			Grid.SetRow(componentsLabel, 0);
			componentsLabel.SetBinding(Label.TextProperty, "RadicalComponentText");
			// This is resolved once at construction, unlike the dynamic resources. The cast throws
			// if the resource is not a string.
			componentsLabel.FontFamily = (string)GetStaticResource("chineseFont");
			componentsLabel.FontSize = 35;
			componentsLabel.SetDynamicResource(Label.TextColorProperty, "accentTextColor");
			componentsLabel.Margin = new Thickness(3, 8, 3, 8);
			componentsLabel.SetBinding(BindableObject.BindingContextProperty, ".");
			componentsLabel.BindingContextChanged += ShowMoreLess_OnBindingContextChanged;
			componentsLabel.VerticalOptions = LayoutOptions.Fill;
			componentsLabel.Characters = true;
			componentsLabel.HorizontalTextAlignment = TextAlignment.Center;
			componentsLabel.HorizontalOptions = LayoutOptions.Center;
			return componentsLabel;
		}

		private Label CreateLockIcon()
		{
			// The glyph depends on the fontSolid resource font to render. Its colour is fixed
			// rather than taken from the theme.
			var lockIcon = new Label
			{
				Text = "\uF023",
				TextColor = Color.DarkOrange,
				FontSize = 20,
				Margin = new Thickness(10)
			};
			lockIcon.SetDynamicResource(Label.FontFamilyProperty, "fontSolid");
			lockIcon.HorizontalOptions = LayoutOptions.Center;
			lockIcon.VerticalOptions = LayoutOptions.Center;
			return lockIcon;
		}

		/// <summary>
		/// Checks only this page's own dictionary, then the application's, and skips any parent
		/// elements. The application indexer throws if the key is missing there too.
		/// </summary>
		private object GetStaticResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			return Application.Current.Resources[key];
		}
	}
}
