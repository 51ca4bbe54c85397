/*
 * Builds, in code, the item template for a list of parameter rows that each show an icon, a title
 * or bound content, and a three-segment selector. Each template item wraps a per-platform view.
 * iOS gets a clipped, rounded frame with count labels, bound separators and a bottom line; Android
 * gets a bare row grid with an underline indicator and separators that start visible. Both
 * variants share the same row grid and the helpers for the icon, title, content view and buttons,
 * and all paths bind against the list item's binding context. Transparent buttons are added last
 * over the segment columns and send taps to the Button1/2/3 handlers.
 */
using System;
using System.Collections.Generic;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace Chinese.Parts.Parameters
{
	public partial class ParametersView : CustomContentView
	{
		private DataTemplate CreateMenuItemTemplate()
		{
			// The factory runs once for each item view the list creates, so every call builds
			// fresh views. Both platform views are constructed each time, and the implicit
			// conversion of OnPlatform to View keeps the one listed for Device.RuntimePlatform.
			return new DataTemplate(() =>
			{
				var itemGrid = new Grid();
				// A dynamic resource rather than a fixed color, so the cell background follows
				// changes to the "backgroundColor" resource at runtime.
				itemGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "backgroundColor");

				var platformItem = new OnPlatform<View>();
				platformItem.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = CreateIosMenuItemView() });
				platformItem.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = CreateAndroidMenuItemView() });
				itemGrid.Children.Add(platformItem);

				return itemGrid;
			});
		}

		private View CreateIosMenuItemView()
		{
			var itemFrame = new CustomListViewItemFrame
			{
				IsClippedToBounds = true,
				Padding = new Thickness(0)
			};
			// The corner radius comes from the item's CornerRadius. Because IsClippedToBounds is
			// set, children are cut to that rounded shape.
			itemFrame.SetBinding(Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, "CornerRadius", BindingMode.OneWay);

			var contentGrid = new Grid
			{
				RowSpacing = 0,
				IsClippedToBounds = true
			};
			// Row 0 fills the remaining height and holds the row grid. Row 1 sizes to its content
			// and holds the 1-unit bottom line with the indented separator drawn over it.
			contentGrid.RowDefinitions.Add(new RowDefinition());
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			var rowGrid = CreateMenuItemRowGrid();
			rowGrid.Children.Add(CreateIconFrame());
			// The title and the bound content view both sit in column 1, row 0. Their
			// IsTitleVisible and IsXamlVisible bindings decide which of them is shown.
			rowGrid.Children.Add(CreateTitleLabel(BindingMode.Default));
			rowGrid.Children.Add(CreateXamlView(BindingMode.Default));

			var segmentedControl = new CustomSegmentedControl
			{
				VisibleSegmentsCount = 3,
				FontAttributes = FontAttributes.Bold
			};
			// The control spans columns 1 and 2, the star column and the first auto column, so it
			// overlaps the title area.
			Grid.SetRow(segmentedControl, 0);
			Grid.SetColumn(segmentedControl, 1);
			Grid.SetColumnSpan(segmentedControl, 2);
			segmentedControl.SetBinding(SfSegmentedControl.ItemsSourceProperty, "TabViewSegments");
			segmentedControl.SetBinding(SfSegmentedControl.SelectedIndexProperty, "TabViewSelectedIndex");
			// The font size is read once, when the view is created, and is not re-evaluated
			// afterwards.
			segmentedControl.FontSize = Device.GetNamedSize(NamedSize.Small, segmentedControl);
			segmentedControl.SetDynamicResource(SfSegmentedControl.CornerRadiusProperty, "groupCornerRadius");
			segmentedControl.SetBinding(View.MarginProperty, "TabViewMargin");
			segmentedControl.SetDynamicResource(SfSegmentedControl.BackgroundColorProperty, "backgroundColor");
			// Binding Tag to "." hands the control the list item itself.
			segmentedControl.SetBinding(CustomSegmentedControl.TagProperty, ".");
			rowGrid.Children.Add(segmentedControl);

			// The count-label overlay has five columns: three star columns for labels at indexes
			// 0, 2 and 4, and two 6-unit gaps. It shares TabViewMargin with the segmented control
			// so the labels line up over the segments. InputTransparent lets taps pass through to
			// the views beneath.
			var descriptionGrid = new Grid
			{
				ColumnSpacing = 0,
				InputTransparent = true
			};
			Grid.SetColumn(descriptionGrid, 1);
			Grid.SetColumnSpan(descriptionGrid, 2);
			descriptionGrid.SetBinding(View.MarginProperty, "TabViewMargin");
			descriptionGrid.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleSegmentDescription");
			descriptionGrid.ColumnDefinitions.Add(new ColumnDefinition());
			descriptionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6) });
			descriptionGrid.ColumnDefinitions.Add(new ColumnDefinition());
			descriptionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6) });
			descriptionGrid.ColumnDefinitions.Add(new ColumnDefinition());
			// Each label is bottom-aligned with a 2-unit bottom margin, and its text and color
			// come from per-segment item properties.
			descriptionGrid.Children.Add(CreateSegmentDescriptionLabel(0, "Label1", "Label1TextColor", new Thickness(6, 0, 0, 2)));
			descriptionGrid.Children.Add(CreateSegmentDescriptionLabel(2, "Label2", "Label2TextColor", new Thickness(4, 0, 0, 2)));
			descriptionGrid.Children.Add(CreateSegmentDescriptionLabel(4, "Label3", "Label3TextColor", new Thickness(0, 0, 0, 2)));
			rowGrid.Children.Add(descriptionGrid);

			// This overlay copies the column layout of the count labels, so each separator falls
			// in one of the 6-unit gaps. It is 35 units tall and centered vertically.
			var separatorsGrid = new Grid
			{
				ColumnSpacing = 0,
				InputTransparent = true,
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = 35
			};
			Grid.SetColumn(separatorsGrid, 1);
			Grid.SetColumnSpan(separatorsGrid, 2);
			separatorsGrid.SetBinding(View.MarginProperty, "TabViewMargin");
			separatorsGrid.ColumnDefinitions.Add(new ColumnDefinition());
			separatorsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6) });
			separatorsGrid.ColumnDefinitions.Add(new ColumnDefinition());
			separatorsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6) });
			separatorsGrid.ColumnDefinitions.Add(new ColumnDefinition());

			// End alignment pushes the separator to the right edge of its gap column. The 1-unit
			// left margin here, and the 1-unit right margin on the second separator, keep each
			// line off the gap edge.
			var firstSeparator = new VerticalSeparatorView
			{
				HorizontalOptions = LayoutOptions.End,
				Margin = new Thickness(1, 5, 0, 5),
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetColumn(firstSeparator, 1);
			// Each separator has its own visibility binding, so the item can show or hide them one
			// at a time.
			firstSeparator.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleSegmentSeparator1");
			separatorsGrid.Children.Add(firstSeparator);

			var secondSeparator = new VerticalSeparatorView
			{
				HorizontalOptions = LayoutOptions.End,
				Margin = new Thickness(0, 5, 1, 5),
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetColumn(secondSeparator, 3);
			secondSeparator.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleSegmentSeparator2");
			separatorsGrid.Children.Add(secondSeparator);
			rowGrid.Children.Add(separatorsGrid);

			// The buttons are added after every other child, so they sit on top in the same
			// columns.
			rowGrid.Children.Add(CreateSegmentButtonsGrid());
			contentGrid.Children.Add(rowGrid);

			// The line takes the "listViewItemBackgroundColor" resource. When
			// IsBottomSeparatorVisible is true, the separator, indented 50 units from the left, is
			// drawn over it.
			var bottomLine = new BoxView { HeightRequest = 1 };
			Grid.SetRow(bottomLine, 1);
			bottomLine.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
			contentGrid.Children.Add(bottomLine);

			var bottomSeparator = new SeparatorView { Margin = new Thickness(50, 0, 0, 0) };
			Grid.SetRow(bottomSeparator, 1);
			bottomSeparator.SetBinding(VisualElement.IsVisibleProperty, "IsBottomSeparatorVisible");
			contentGrid.Children.Add(bottomSeparator);

			itemFrame.Content = contentGrid;
			return itemFrame;
		}

		/// <summary>
		/// There is no outer frame here, so the row grid itself is the item view. The title and
		/// content bind OneTime, so later changes to Title or Xaml are not shown.
		/// </summary>
		private View CreateAndroidMenuItemView()
		{
			var rowGrid = CreateMenuItemRowGrid();
			rowGrid.Children.Add(CreateIconFrame());
			rowGrid.Children.Add(CreateTitleLabel(BindingMode.OneTime));
			rowGrid.Children.Add(CreateXamlView(BindingMode.OneTime));

			var segmentedControl = new CustomSegmentedControl
			{
				VerticalOptions = LayoutOptions.Center,
				VisibleSegmentsCount = 3,
				FontAttributes = FontAttributes.None,
				CornerRadius = 0
			};
			Grid.SetRow(segmentedControl, 0);
			Grid.SetColumn(segmentedControl, 1);
			Grid.SetColumnSpan(segmentedControl, 2);
			segmentedControl.SetBinding(SfSegmentedControl.ItemsSourceProperty, "TabViewSegments");
			segmentedControl.SetBinding(SfSegmentedControl.SelectedIndexProperty, "TabViewSelectedIndex");
			segmentedControl.FontSize = Device.GetNamedSize(NamedSize.Small, segmentedControl);
			segmentedControl.SetBinding(View.MarginProperty, "TabViewMargin");
			segmentedControl.SetDynamicResource(SfSegmentedControl.BackgroundColorProperty, "listViewItemBackgroundColor");
			segmentedControl.SetBinding(CustomSegmentedControl.TagProperty, ".");

			// The selection indicator is a 3-unit flat bar along the bottom of the selected
			// segment. Its color is set through the dynamic-resource interface so it follows the
			// "accentTextColor" resource.
			var indicatorSettings = new SelectionIndicatorSettings
			{
				StrokeThickness = 3,
				CornerRadius = 0,
				Position = SelectionIndicatorPosition.Bottom
			};
			((Xamarin.Forms.Internals.IDynamicResourceHandler)indicatorSettings).SetDynamicResource(SelectionIndicatorSettings.ColorProperty, "accentTextColor");
			segmentedControl.SelectionIndicatorSettings = indicatorSettings;
			rowGrid.Children.Add(segmentedControl);

			var separatorsGrid = new Grid
			{
				ColumnSpacing = 0,
				InputTransparent = true,
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = 35
			};
			Grid.SetColumn(separatorsGrid, 1);
			Grid.SetColumnSpan(separatorsGrid, 2);
			separatorsGrid.SetBinding(View.MarginProperty, "TabViewMargin");
			separatorsGrid.ColumnDefinitions.Add(new ColumnDefinition());
			// These gap columns are Auto rather than 6 units wide, so each one is only as wide as
			// its separator. Both separators start visible and have no binding.
			separatorsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			separatorsGrid.ColumnDefinitions.Add(new ColumnDefinition());
			separatorsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			separatorsGrid.ColumnDefinitions.Add(new ColumnDefinition());

			var firstSeparator = new VerticalSeparatorView
			{
				HorizontalOptions = LayoutOptions.End,
				Margin = new Thickness(1, 5, 0, 5),
				VerticalOptions = LayoutOptions.Center,
				IsVisible = true
			};
			Grid.SetColumn(firstSeparator, 1);
			separatorsGrid.Children.Add(firstSeparator);

			var secondSeparator = new VerticalSeparatorView
			{
				HorizontalOptions = LayoutOptions.End,
				Margin = new Thickness(0, 5, 1, 5),
				VerticalOptions = LayoutOptions.Center,
				IsVisible = true
			};
			Grid.SetColumn(secondSeparator, 3);
			separatorsGrid.Children.Add(secondSeparator);
			rowGrid.Children.Add(separatorsGrid);

			rowGrid.Children.Add(CreateSegmentButtonsGrid());

			// The separator sits in row 1, spans all four columns and aligns to the bottom.
			var bottomSeparator = new SeparatorView { VerticalOptions = LayoutOptions.End };
			Grid.SetRow(bottomSeparator, 1);
			Grid.SetColumnSpan(bottomSeparator, 4);
			bottomSeparator.SetBinding(VisualElement.IsVisibleProperty, "IsBottomSeparatorVisible");
			rowGrid.Children.Add(bottomSeparator);

			return rowGrid;
		}

		/// <summary>
		/// Shared by both platforms. Row 0 holds the icon, title and segments, and row 1 holds the
		/// Android separator. The columns are Auto for the icon, star for the title and segments,
		/// then two Auto columns. Zero spacing and padding keep the overlay grids aligned with the
		/// segmented control.
		/// </summary>
		private Grid CreateMenuItemRowGrid()
		{
			var rowGrid = new Grid
			{
				Padding = new Thickness(0),
				Margin = new Thickness(0),
				RowSpacing = 0,
				ColumnSpacing = 0
			};
			rowGrid.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");
			rowGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			rowGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			rowGrid.ColumnDefinitions.Add(new ColumnDefinition());
			rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			return rowGrid;
		}

		/// <summary>
		/// With no column or row set, the frame lands in column 0, row 0, the Auto icon column. Its
		/// total width is 8 (left margin) + 4 + 2 + 18 + 2 + 4 = 38 units.
		/// </summary>
		private Frame CreateIconFrame()
		{
			var iconFrame = new Frame
			{
				Margin = new Thickness(8, 0, 0, 0),
				VerticalOptions = LayoutOptions.Center,
				Padding = new Thickness(4),
				HasShadow = false,
				IsClippedToBounds = true,
				CornerRadius = 8
			};
			iconFrame.SetBinding(VisualElement.IsVisibleProperty, "IsIconVisible");
			iconFrame.SetBinding(VisualElement.BackgroundColorProperty, "IconBackgroundColor");
			iconFrame.SetDynamicResource(Frame.BorderColorProperty, "separatorColor");

			// The image is 18×18 with a 2-unit margin. Inside the 4-unit frame padding this makes
			// a 30×30 rounded tile (18 + 2·2 + 4·2).
			var icon = new CustomImage
			{
				Margin = new Thickness(2),
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 18,
				HeightRequest = 18
			};
			icon.SetBinding(Image.SourceProperty, "Icon");
			icon.SetBinding(CustomImage.TintColorProperty, "IconColor");
			icon.SetBinding(VisualElement.IsVisibleProperty, "IsIconVisible");

			iconFrame.Content = icon;
			return iconFrame;
		}

		/// <summary>
		/// titleMode lets iOS keep Title live (Default) while Android reads it once (OneTime).
		/// </summary>
		private Label CreateTitleLabel(BindingMode titleMode)
		{
			var titleLabel = new Label
			{
				LineBreakMode = LineBreakMode.TailTruncation,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetColumn(titleLabel, 1);
			Grid.SetRow(titleLabel, 0);
			titleLabel.SetBinding(View.MarginProperty, "Margin");
			titleLabel.SetBinding(Label.TextProperty, "Title", titleMode);
			titleLabel.SetDynamicResource(Label.TextColorProperty, "defaultTextColor");
			titleLabel.SetBinding(VisualElement.IsVisibleProperty, "IsTitleVisible");
			titleLabel.FontSize = Device.GetNamedSize(NamedSize.Default, titleLabel);
			titleLabel.SetBinding(Label.FontFamilyProperty, "FontFamily");
			return titleLabel;
		}

		/// <summary>
		/// The view's Content is taken directly from the item's Xaml property, so the item supplies
		/// a ready-made view. The view shares column 1 and the Margin binding with the title.
		/// </summary>
		private ContentView CreateXamlView(BindingMode xamlMode)
		{
			var xamlView = new ContentView();
			Grid.SetColumn(xamlView, 1);
			xamlView.SetBinding(View.MarginProperty, "Margin");
			xamlView.SetBinding(ContentView.ContentProperty, "Xaml", xamlMode);
			xamlView.SetBinding(VisualElement.IsVisibleProperty, "IsXamlVisible");
			return xamlView;
		}

		/// <summary>
		/// column indexes the five-column overlay, so only 0, 2 and 4 fall on label columns.
		/// textPath and textColorPath are item property names.
		/// </summary>
		private Label CreateSegmentDescriptionLabel(int column, string textPath, string textColorPath, Thickness margin)
		{
			var label = new Label
			{
				VerticalOptions = LayoutOptions.End,
				HorizontalOptions = LayoutOptions.Center,
				Margin = margin,
				FontAttributes = FontAttributes.Bold
			};
			Grid.SetColumn(label, column);
			// The size comes from the "countFont" resource and updates if that resource changes.
			label.SetDynamicResource(Label.FontSizeProperty, "countFont");
			label.SetBinding(Label.TextColorProperty, textColorPath);
			label.SetBinding(Label.TextProperty, textPath);
			return label;
		}

		/// <summary>
		/// The grid has three equal star columns across grid columns 1–2, matching the three
		/// visible segments. The button at index 0, 1 or 2 calls Button1, Button2 or Button3
		/// respectively.
		/// </summary>
		private Grid CreateSegmentButtonsGrid()
		{
			var buttonsGrid = new Grid { ColumnSpacing = 0 };
			Grid.SetColumn(buttonsGrid, 1);
			Grid.SetColumnSpan(buttonsGrid, 2);
			buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition());
			buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition());
			buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition());
			buttonsGrid.Children.Add(CreateSegmentButton(0, Button1_OnClicked));
			buttonsGrid.Children.Add(CreateSegmentButton(1, Button2_OnClicked));
			buttonsGrid.Children.Add(CreateSegmentButton(2, Button3_OnClicked));
			return buttonsGrid;
		}

		private Button CreateSegmentButton(int column, EventHandler clicked)
		{
			var button = new Button { BackgroundColor = Color.Transparent };
			Grid.SetColumn(button, column);
			button.Clicked += clicked;
			// The binding sets the button's BindingContext to the list item, so a handler can
			// reach the item through the sender.
			button.SetBinding(BindableObject.BindingContextProperty, ".");
			return button;
		}
	}
}
