/*
 * Builds, in code, the cell view for one row of a selection list: a grid whose background comes
 * from a per-platform resource and whose content is chosen per platform through OnPlatform<View>.
 * LoadDataTemplate builds two trees. On iOS the row sits in a rounded, clipped frame with an
 * indented bottom separator; on Android it is a plain grid with a bottom separator and left and
 * right vertical separators shown on tablets. Both trees reuse CreateItemRow, which lays out the
 * check marks, the name and description, and a count with a lock icon. Every changing value comes
 * from bindings, so the row's binding context must expose the bound property names.
 */
using System.Collections.Generic;
using Xamarin.Forms;


namespace Chinese.Parts.CharacterDrawing.Views
{

	public partial class DrawingListSelectionView : CustomContentView
	{
		private sealed partial class ListItemTemplate
		{
			/// <summary>
			/// Each call builds a fresh tree, so every row gets its own controls and nothing is
			/// shared between rows.
			/// </summary>
			internal object LoadDataTemplate()
			{
				Grid view = new Grid();
				// These colors are read once through a cast, unlike the SetDynamicResource calls
				// below, which follow later resource changes. Platforms other than iOS and Android
				// keep the grid's default background.
				if (Device.RuntimePlatform == Device.iOS)
					view.BackgroundColor = (Color)Application.Current.Resources["modalBackgroundColor"];
				else if (Device.RuntimePlatform == Device.Android)
					view.BackgroundColor = (Color)Application.Current.Resources["backgroundColor"];
				view.MinimumHeightRequest = 60;

				// Both platform trees are built on every call, but the cast at the end shows only
				// the entry whose platform name matches the running platform.
				OnPlatform<View> platformContent = new OnPlatform<View>();

				// iOS: the row sits in a rounded frame
				CustomListViewItemFrame itemFrame = new CustomListViewItemFrame();
				// Clipping with zero padding keeps the row's own background inside the corners
				// bound from CornerRadius.
				itemFrame.IsClippedToBounds = true;
				itemFrame.Padding = new Thickness(0);
				itemFrame.SetBinding(Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, new Binding("CornerRadius", BindingMode.OneWay));
				itemFrame.SetBinding(View.MarginProperty, "ItemMargin");

				Grid itemGrid = new Grid();
				itemGrid.RowSpacing = 0;
				itemGrid.IsClippedToBounds = true;
				itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				itemGrid.Children.Add(CreateItemRow());

				// Row 1 holds two overlapping children: this strip one unit high in the list item
				// color, and the separator drawn over it with a 45-unit left margin. The strip
				// fills the 45-unit gap, just past the 40-wide check column, so the gap matches
				// the row color.
				BoxView bottomLine = new BoxView();
				Grid.SetRow(bottomLine, 1);
				bottomLine.HeightRequest = 1;
				bottomLine.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
				bottomLine.SetBinding(VisualElement.IsVisibleProperty, "IsBottomSeparatorVisible");
				itemGrid.Children.Add(bottomLine);

				SeparatorView separator = new SeparatorView();
				Grid.SetRow(separator, 1);
				separator.SetBinding(VisualElement.IsVisibleProperty, "IsBottomSeparatorVisible");
				separator.Margin = new Thickness(45, 0, 0, 0);
				itemGrid.Children.Add(separator);

				itemFrame.Content = itemGrid;
				platformContent.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = itemFrame });

				// Android: plain row with separators
				Grid androidLayout = new Grid();
				androidLayout.RowSpacing = 0;
				androidLayout.IsClippedToBounds = true;
				androidLayout.Children.Add(CreateItemRow());

				SeparatorView bottomSeparator = new SeparatorView();
				bottomSeparator.SetBinding(VisualElement.IsVisibleProperty, "IsBottomSeparatorVisible");
				bottomSeparator.Margin = new Thickness(0, 0, 0, 0);
				// End pins the separator to the bottom edge of the overlaid row.
				bottomSeparator.VerticalOptions = LayoutOptions.End;
				androidLayout.Children.Add(bottomSeparator);

				// Start and End place these at the row's left and right edges, shown only while
				// IsTablet is true.
				VerticalSeparatorView leftSeparator = new VerticalSeparatorView();
				Grid.SetRow(leftSeparator, 0);
				leftSeparator.HorizontalOptions = LayoutOptions.Start;
				leftSeparator.SetBinding(VisualElement.IsVisibleProperty, "IsTablet");
				androidLayout.Children.Add(leftSeparator);

				VerticalSeparatorView rightSeparator = new VerticalSeparatorView();
				Grid.SetRow(rightSeparator, 0);
				rightSeparator.HorizontalOptions = LayoutOptions.End;
				rightSeparator.SetBinding(VisualElement.IsVisibleProperty, "IsTablet");
				androidLayout.Children.Add(rightSeparator);

				platformContent.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = androidLayout });

				// The cast resolves the OnPlatform to the view for the current platform.
				view.Children.Add((View)platformContent);

				return view;
			}

			/// <summary>
			/// This is called once per platform tree, because a view can have only one parent. The
			/// columns are a fixed 40 for the check marks, a star column for the name, and two auto
			/// columns, the last of which holds the count.
			/// </summary>
			private static Grid CreateItemRow()
			{
				Grid row = new Grid();
				row.RowSpacing = 0;
				row.IsClippedToBounds = true;
				row.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");
				row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
				row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
				row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				// Both check marks fall in column 0 and overlap. This faint one, at 0.2 opacity,
				// always shows, and checkMark2 in the accent color is drawn over it only while
				// IsToggled is true.
				Label checkMark = new Label();
				checkMark.Margin = new Thickness(10, 15, 10, 15);
				checkMark.VerticalOptions = LayoutOptions.Center;
				checkMark.HorizontalOptions = LayoutOptions.Center;
				checkMark.Text = "\uF00C";
				checkMark.FontSize = 20;
				checkMark.SetDynamicResource(Label.TextColorProperty, "grayTextColor");
				// The resource holds an OnPlatform<string>; casting it to string takes the font
				// family for the running platform.
				checkMark.FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["fontSolid"];
				checkMark.Opacity = 0.2;
				row.Children.Add(checkMark);

				Label checkMark2 = new Label();
				checkMark2.Margin = new Thickness(10, 0, 10, 0);
				checkMark2.VerticalOptions = LayoutOptions.Center;
				checkMark2.HorizontalOptions = LayoutOptions.Center;
				checkMark2.Text = "\uF00C";
				checkMark2.FontSize = 20;
				checkMark2.SetDynamicResource(Label.TextColorProperty, "accentTextColor");
				checkMark2.FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["fontSolid"];
				checkMark2.SetBinding(VisualElement.IsVisibleProperty, "IsToggled");
				// LockedOpacity dims this mark together with the name block, so a locked row fades
				// as a whole.
				checkMark2.SetBinding(VisualElement.OpacityProperty, "LockedOpacity");
				row.Children.Add(checkMark2);

				StackLayout nameLayout = new StackLayout();
				nameLayout.Orientation = StackOrientation.Vertical;
				nameLayout.Spacing = 0;
				nameLayout.VerticalOptions = LayoutOptions.Center;
				Grid.SetColumn(nameLayout, 1);
				nameLayout.SetBinding(VisualElement.OpacityProperty, "LockedOpacity");

				Label nameLabel = new Label();
				nameLabel.SetBinding(View.MarginProperty, "SelectionNameMargin");
				nameLabel.SetBinding(Label.TextProperty, "NAME");
				nameLabel.LineBreakMode = LineBreakMode.TailTruncation;
				nameLabel.SetBinding(Label.TextColorProperty, "TintColor");
				nameLabel.FontAttributes = FontAttributes.Bold;
				nameLabel.VerticalOptions = LayoutOptions.Center;
				nameLayout.Children.Add(nameLabel);

				Label descriptionLabel = new Label();
				descriptionLabel.Margin = new Thickness(0, 5, 5, 5);
				descriptionLabel.SetBinding(Label.TextProperty, "DESCRIPTION");
				descriptionLabel.FontSize = 12;
				descriptionLabel.LineBreakMode = LineBreakMode.TailTruncation;
				descriptionLabel.BackgroundColor = Color.Transparent;
				descriptionLabel.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
				descriptionLabel.SetBinding(VisualElement.IsVisibleProperty, "IsDescriptionVisible");
				// The description is kept to one tail-truncated line and is hidden when
				// IsDescriptionVisible is false.
				descriptionLabel.MaxLines = 1;
				nameLayout.Children.Add(descriptionLabel);

				row.Children.Add(nameLayout);

				// The count and lock icon stack vertically at the right edge in column 3. Because
				// the whole stack hides with IsCountVisible, a locked item shows no lock icon
				// while its count is hidden.
				StackLayout countLayout = new StackLayout();
				countLayout.Orientation = StackOrientation.Vertical;
				Grid.SetRow(countLayout, 0);
				Grid.SetColumn(countLayout, 3);
				countLayout.VerticalOptions = LayoutOptions.Center;
				countLayout.SetBinding(VisualElement.IsVisibleProperty, "IsCountVisible");
				countLayout.HorizontalOptions = LayoutOptions.End;

				Label countLabel = new Label();
				countLabel.Margin = new Thickness(0, 0, 8, 0);
				countLabel.SetBinding(Label.TextProperty, "ENTRY_COUNT");
				// The Micro named size resolves to a platform-specific value measured against this
				// label.
				countLabel.FontSize = Device.GetNamedSize(NamedSize.Micro, countLabel);
				countLabel.LineBreakMode = LineBreakMode.TailTruncation;
				countLabel.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
				countLabel.VerticalOptions = LayoutOptions.Center;
				countLayout.Children.Add(countLabel);

				Label lockIcon = new Label();
				// InputTransparent lets taps on the icon reach the row beneath it.
				lockIcon.InputTransparent = true;
				lockIcon.VerticalOptions = LayoutOptions.Center;
				lockIcon.HorizontalOptions = LayoutOptions.End;
				lockIcon.Text = "\uF0C2";
				lockIcon.FontSize = Device.GetNamedSize(NamedSize.Small, lockIcon);
				lockIcon.SetDynamicResource(Label.TextColorProperty, "writingColor");
				lockIcon.FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["fontSolid"];
				lockIcon.Margin = new Thickness(0, 0, 8, 0);
				lockIcon.SetBinding(VisualElement.IsVisibleProperty, "IsLocked");
				countLayout.Children.Add(lockIcon);

				row.Children.Add(countLayout);

				return row;
			}
		}
	}
}
