/*
 * Builds, in code, the view for one tutorial item as a two-row grid: a bound title on top, and
 * below it a card with a subtitle and description beside a rounded 100×100 image. Text and the
 * image come from bindings to the item's properties (Title, SubTitle, Description, Image and
 * styling values). Theme colours, the title size and the card brush come from dynamic resources,
 * so a resource change restyles the view without rebuilding it.
 */
using Xamarin.Forms;

namespace Chinese
{
	public partial class TutorialView : CustomContentView
	{
		private sealed partial class TutorialTemplates
		{
			internal sealed partial class BigPartTemplate
			{
				/// <summary>
				/// Creates a fresh control tree on every call, so each item gets its own controls;
				/// the result is typed object but is always the outer Grid.
				/// </summary>
				internal object LoadDataTemplate()
				{
					var the_Grid = new Grid
					{
						RowDefinitions =
							{
								new RowDefinition {
									// Both rows are Auto, so the grid's height is the title's
									// height plus the card's height.
									Height = new GridLength(
										1,
										GridUnitType.Auto)
								},
								new RowDefinition {
									Height = new GridLength(
										1,
										GridUnitType.Auto)
								}
							}
					};

					var the_Label = new Label {
						Margin = new Thickness(
							10,
							2,
							5,
							15),
						HorizontalOptions = LayoutOptions.Start,
						FontAttributes = FontAttributes.Bold
					};
					Grid.SetRow(the_Label, 0);
					the_Label.SetBinding(Label.TextProperty, "Title");
					// Dynamic resources are resolved by key at runtime and follow later changes to
					// that key.
					the_Label.SetDynamicResource(Label.FontSizeProperty, "xxlargeFont");
					the_Label.SetDynamicResource(Label.TextColorProperty, "defaultTextColor");
					the_Grid.Children.Add(the_Label);

					var subTitleLabel = new Label {
						Margin = new Thickness(
							10,
							5,
							5,
							2),
						VerticalOptions = LayoutOptions.Center,
						HorizontalOptions = LayoutOptions.Start,
						FontSize = (double) new FontSizeConverter().ConvertFromInvariantString(
							"Default"),
						FontAttributes = FontAttributes.Bold
					};
					subTitleLabel.SetBinding(Label.TextProperty, "SubTitle");
					subTitleLabel.SetDynamicResource(Label.TextColorProperty, "accentTextColor");
					subTitleLabel.SetBinding(Label.FontFamilyProperty, "FontFamily");
					subTitleLabel.SetBinding(Label.HorizontalTextAlignmentProperty, "TextAlignment");

					var descriptionLabel = new Label {
						Margin = new Thickness(
							10,
							2,
							5,
							5),
						VerticalOptions = LayoutOptions.Center,
						HorizontalOptions = LayoutOptions.Start,
						FontSize = (double) new FontSizeConverter().ConvertFromInvariantString(
							"Small")
					};
					descriptionLabel.SetBinding(Label.TextProperty, "Description");
					descriptionLabel.SetBinding(Label.TextColorProperty, "TextColor");
					descriptionLabel.SetBinding(Label.FontAttributesProperty, "FontAttributes");
					descriptionLabel.SetBinding(Label.FontFamilyProperty, "FontFamily");
					descriptionLabel.SetBinding(Label.HorizontalTextAlignmentProperty, "TextAlignment");

					var stackLayout = new StackLayout {
						Orientation = StackOrientation.Vertical,
						VerticalOptions = LayoutOptions.Center,
						Spacing = 0,
						Children = {
							subTitleLabel,
							descriptionLabel
						}
					};
					// Column 0 of the card grid has default star width, so the text takes whatever
					// width remains after the Auto image column.
					Grid.SetColumn(stackLayout, 0);

					var image = new Image {
						Margin = 0,
						HeightRequest = 100,
						WidthRequest = 100
					};
					Grid.SetColumn(image, 0);
					image.SetBinding(Image.SourceProperty, "Image");

					var frame = new Frame {
						Margin = 5,
						VerticalOptions = LayoutOptions.Start,
						HorizontalOptions = LayoutOptions.Start,
						Padding = 0,
						HasShadow = false,
						IsClippedToBounds = true,
						CornerRadius = 8,
						HeightRequest = 100,
						WidthRequest = 100,
						Content = new Grid {
							IsClippedToBounds = true,
							Children = {
								image
							}
						}
					};
					// The Auto column sizes to the frame's 100 width request; clipping with
					// CornerRadius 8 rounds the image's corners.
					Grid.SetColumn(frame, 1);
					// Background and border share one colour, so an empty or smaller image still
					// shows as a flat tile.
					frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "separatorColor");
					frame.SetDynamicResource(Frame.BorderColorProperty, "separatorColor");

					var cardGroup = new GroupView {
						Margin = 0,
						View = new Grid {
							ColumnDefinitions = {
								new ColumnDefinition(),
								new ColumnDefinition {
									Width = new GridLength(
										1,
										GridUnitType.Auto)
								}
							},
							Children = {
								stackLayout,
								frame
							}
						}
					};
					// Row 1 places the card directly under the title row.
					Grid.SetRow(cardGroup, 1);
					Grid.SetColumn(cardGroup, 0);
					cardGroup.SetDynamicResource(GroupView.BrushProperty, "cardTopBrush2");
					the_Grid.Children.Add(cardGroup);
					return the_Grid;
				}
			}
		}
	}
}
