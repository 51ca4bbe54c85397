/*
 * Builds one subscription plan card entirely in code and returns its root grid. The layers nest as
 * root grid, outer frame, inner frame, then a three-row, two-column content grid. All data arrives
 * through bindings against the tree's binding context, so that object must expose ProductName,
 * TrialLabel, RecurringLabel, InAppBillingProduct.LocalizedPrice, SelectionColor, Opacity, Zoom
 * and the IsVisible flags. Colors, corner radii and the icon font come from dynamic resources, so
 * they follow resource changes at runtime. Nothing is cached, so each call returns a separate,
 * independent set of elements.
 */
using Chinese;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Parameters.Views {
	public partial class SubscriptionView : CustomContentView {
		private sealed partial class SubscriptionTemplate {
			/// <summary>
			/// Returns the root as object, the shape a template factory delegate expects, and
			/// builds every element from scratch on each call.
			/// </summary>
			internal object LoadDataTemplate() {
				Grid root = new Grid();
				// SetDynamicResource keeps the property linked to the resource key, so replacing
				// "modalBackgroundColor" in the resources recolors existing cards too.
				root.SetDynamicResource(VisualElement.BackgroundColorProperty, "modalBackgroundColor");
				root.IsClippedToBounds = true;
				{
					Frame outerFrame = new Frame();
					outerFrame.SetDynamicResource(Frame.CornerRadiusProperty, "groupCornerRadius");
					outerFrame.IsClippedToBounds = true;
					// The 20-unit top margin separates the card from whatever sits above it, and
					// the bottom margin is zero.
					outerFrame.Margin = new Thickness(10, 20, 10, 0);
					// The outer frame's background shows only as a 4-unit band, because its
					// padding is 0 and the inner frame has a margin of 4. For example, a
					// SelectionColor value appears as a 4-unit border around the card.
					outerFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding("SelectionColor"));
					outerFrame.SetBinding(VisualElement.OpacityProperty, new Binding("Opacity"));
					outerFrame.Padding = new Thickness(0);
					outerFrame.HasShadow = false;
					// Scale is bound to Zoom, so the whole card, border included, resizes from its
					// center when that property changes.
					outerFrame.SetBinding(VisualElement.ScaleProperty, new Binding("Zoom"));
					{
						Frame innerFrame = new Frame();
						innerFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "listViewItemBackgroundColor");
						innerFrame.SetDynamicResource(Frame.CornerRadiusProperty, "groupCornerRadius");
						innerFrame.IsClippedToBounds = true;
						innerFrame.Margin = new Thickness(4);
						innerFrame.Padding = new Thickness(0);
						innerFrame.HasShadow = false;
						{
							Grid grid = new Grid();
							grid.RowSpacing = 0d;
							grid.ColumnSpacing = 0d;
							grid.IsClippedToBounds = true;
							// All three rows size to their content. Column 0 keeps the default
							// star width and takes the leftover space, while column 1 is only as
							// wide as the price block.
							grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
							grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
							grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
							grid.ColumnDefinitions.Add(new ColumnDefinition());
							grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
							{
								// The label has the same text, size, margins and weight as
								// trialLabel but is transparent, so row 0 reserves exactly the
								// trial text's height above the product name, which keeps the name
								// vertically balanced.
								Label topSpacerLabel = new Label();
								Grid.SetRow(topSpacerLabel, 0);
								Grid.SetColumn(topSpacerLabel, 0);
								Grid.SetColumnSpan(topSpacerLabel, 2);
								topSpacerLabel.SetBinding(Label.TextProperty, new Binding("TrialLabel"));
								topSpacerLabel.Margin = new Thickness(10, 5, 0, 7);
								topSpacerLabel.HorizontalOptions = LayoutOptions.Start;
								topSpacerLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
								topSpacerLabel.TextColor = Color.Transparent;
								topSpacerLabel.VerticalOptions = LayoutOptions.Center;
								topSpacerLabel.FontAttributes = FontAttributes.Bold;
								grid.Children.Add(topSpacerLabel);
							}
							{
								Label productNameLabel = new Label();
								Grid.SetRow(productNameLabel, 1);
								Grid.SetColumn(productNameLabel, 0);
								productNameLabel.SetBinding(Label.TextProperty, new Binding("ProductName"));
								productNameLabel.Margin = new Thickness(10, 5, 0, 5);
								productNameLabel.HorizontalOptions = LayoutOptions.Start;
								productNameLabel.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
								productNameLabel.SetDynamicResource(Label.TextColorProperty, "accentTextColor");
								productNameLabel.VerticalOptions = LayoutOptions.Center;
								productNameLabel.FontAttributes = FontAttributes.Bold;
								grid.Children.Add(productNameLabel);
							}
							{
								// The label shares row 2 with trialLabel but has no visibility
								// binding. Row 2 therefore keeps its height when
								// IsVisibleTrialLabel hides trialLabel, and cards with and without
								// a trial stay the same height.
								Label bottomSpacerLabel = new Label();
								Grid.SetRow(bottomSpacerLabel, 2);
								Grid.SetColumn(bottomSpacerLabel, 0);
								Grid.SetColumnSpan(bottomSpacerLabel, 2);
								bottomSpacerLabel.SetBinding(Label.TextProperty, new Binding("TrialLabel"));
								bottomSpacerLabel.Margin = new Thickness(10, 5, 0, 7);
								bottomSpacerLabel.HorizontalOptions = LayoutOptions.Start;
								bottomSpacerLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
								bottomSpacerLabel.TextColor = Color.Transparent;
								bottomSpacerLabel.VerticalOptions = LayoutOptions.Center;
								bottomSpacerLabel.FontAttributes = FontAttributes.Bold;
								grid.Children.Add(bottomSpacerLabel);
							}
							{
								// Added after the transparent spacer in the same cell, so it is
								// drawn on top. Only this copy of the trial text is visible.
								Label trialLabel = new Label();
								Grid.SetRow(trialLabel, 2);
								Grid.SetColumn(trialLabel, 0);
								Grid.SetColumnSpan(trialLabel, 2);
								trialLabel.SetBinding(Label.TextProperty, new Binding("TrialLabel"));
								trialLabel.Margin = new Thickness(10, 5, 0, 7);
								trialLabel.HorizontalOptions = LayoutOptions.Start;
								trialLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
								trialLabel.SetDynamicResource(Label.TextColorProperty, "lightTextColor");
								trialLabel.VerticalOptions = LayoutOptions.Center;
								trialLabel.FontAttributes = FontAttributes.Bold;
								trialLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisibleTrialLabel"));
								grid.Children.Add(trialLabel);
							}
							{
								// Zero spacing, a left margin of 10 on the price and a right
								// margin of 10 on the recurring text make the two labels read as
								// one string at the right of row 1.
								StackLayout priceLayout = new StackLayout();
								priceLayout.Orientation = StackOrientation.Horizontal;
								priceLayout.Spacing = 0d;
								Grid.SetRow(priceLayout, 1);
								Grid.SetColumn(priceLayout, 1);
								priceLayout.IsClippedToBounds = true;
								priceLayout.VerticalOptions = LayoutOptions.Center;
								{
									Label priceLabel = new Label();
									// A dotted path binds through the InAppBillingProduct property
									// of the binding context to its LocalizedPrice.
									priceLabel.SetBinding(Label.TextProperty, new Binding("InAppBillingProduct.LocalizedPrice"));
									priceLabel.Margin = new Thickness(10, 5, 0, 5);
									priceLabel.HorizontalOptions = LayoutOptions.End;
									priceLabel.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
									priceLabel.SetDynamicResource(Label.TextColorProperty, "defaultTextColor");
									priceLabel.VerticalOptions = LayoutOptions.Center;
									priceLabel.FontAttributes = FontAttributes.Bold;
									priceLayout.Children.Add(priceLabel);
								}
								{
									Label recurringLabel = new Label();
									recurringLabel.SetBinding(Label.TextProperty, new Binding("RecurringLabel"));
									recurringLabel.Margin = new Thickness(0, 5, 10, 5);
									recurringLabel.HorizontalOptions = LayoutOptions.End;
									recurringLabel.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
									recurringLabel.SetDynamicResource(Label.TextColorProperty, "defaultTextColor");
									recurringLabel.VerticalOptions = LayoutOptions.Center;
									recurringLabel.FontAttributes = FontAttributes.Bold;
									priceLayout.Children.Add(recurringLabel);
								}
								grid.Children.Add(priceLayout);
							}
							{
								// No row or column is set, so it starts at cell 0,0. Spanning all
								// 3 rows and 2 columns with Start/End options places it at the
								// grid's top-right corner, overlapping the other content.
								Label checkLabel = new Label();
								Grid.SetColumnSpan(checkLabel, 2);
								Grid.SetRowSpan(checkLabel, 3);
								checkLabel.VerticalOptions = LayoutOptions.Start;
								checkLabel.HorizontalOptions = LayoutOptions.End;
								checkLabel.Margin = new Thickness(5, 5, 10, 5);
								// The code point is a glyph drawn with the font family from the
								// "fontSolid" resource, not ordinary text.
								checkLabel.Text = "\uF00C";
								checkLabel.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
								checkLabel.SetDynamicResource(Label.TextColorProperty, "greenTextColor");
								checkLabel.SetDynamicResource(Label.FontFamilyProperty, "fontSolid");
								checkLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisibleCheck"));
								grid.Children.Add(checkLabel);
							}
							{
								// The -8 margin pushes the badge 8 units past the grid's top-left
								// corner. The grid and inner frame both clip to bounds, so that
								// overhang, including its rounded corner, is cut off, leaving a
								// tab tucked into the corner.
								Frame popularFrame = new Frame();
								popularFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisiblePopularLabel"));
								popularFrame.SetDynamicResource(Frame.CornerRadiusProperty, "groupCornerRadius");
								popularFrame.HorizontalOptions = LayoutOptions.Start;
								popularFrame.VerticalOptions = LayoutOptions.Start;
								Grid.SetRowSpan(popularFrame, 3);
								Grid.SetColumnSpan(popularFrame, 2);
								popularFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "separatorColor");
								popularFrame.Padding = new Thickness(0);
								popularFrame.Margin = new Thickness(-8, -8, 0, 0);
								popularFrame.IsClippedToBounds = true;
								popularFrame.HasShadow = false;
								{
									Label popularLabel = new Label();
									popularLabel.SetBinding(Label.TextProperty, new Binding("PopularLabel"));
									// The 16-unit left and top margins offset the -8 frame margin,
									// so the text lands 8 units inside the visible card edge,
									// which is 16 minus 8.
									popularLabel.Margin = new Thickness(16, 16, 8, 8);
									popularLabel.HorizontalOptions = LayoutOptions.Start;
									// Micro is the smallest named size, keeping the badge small
									// next to the Default-sized product and price text.
									popularLabel.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
									popularLabel.TextColor = Color.DarkOrange;
									popularLabel.VerticalOptions = LayoutOptions.Center;
									popularLabel.FontAttributes = FontAttributes.Bold;
									popularFrame.Content = popularLabel;
								}
								// Added near the end, so it is drawn above the earlier labels
								// wherever they overlap.
								grid.Children.Add(popularFrame);
							}
							{
								// Mirrors the popular badge at the bottom-right corner: the frame
								// margin of 0,0,-8,-8 and the label margin of 8,8,16,16 cancel the
								// same way on the opposite sides.
								Frame percentageFrame = new Frame();
								percentageFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisiblePercentageLabel"));
								percentageFrame.SetDynamicResource(Frame.CornerRadiusProperty, "groupCornerRadius");
								percentageFrame.HorizontalOptions = LayoutOptions.End;
								percentageFrame.VerticalOptions = LayoutOptions.End;
								Grid.SetRowSpan(percentageFrame, 3);
								Grid.SetColumnSpan(percentageFrame, 2);
								percentageFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "separatorColor");
								percentageFrame.Padding = new Thickness(0);
								percentageFrame.Margin = new Thickness(0, 0, -8, -8);
								percentageFrame.IsClippedToBounds = true;
								percentageFrame.HasShadow = false;
								{
									Label percentageLabel = new Label();
									percentageLabel.SetBinding(Label.TextProperty, new Binding("PercentageLabel"));
									percentageLabel.Margin = new Thickness(8, 8, 16, 16);
									percentageLabel.HorizontalOptions = LayoutOptions.Start;
									percentageLabel.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
									percentageLabel.TextColor = Color.MediumPurple;
									percentageLabel.VerticalOptions = LayoutOptions.Center;
									percentageLabel.FontAttributes = FontAttributes.Bold;
									percentageFrame.Content = percentageLabel;
								}
								grid.Children.Add(percentageFrame);
							}
							// Each Frame takes a single child through Content, so the grid, then
							// the inner frame, are attached by assignment instead of through
							// Children.
							innerFrame.Content = grid;
						}
						outerFrame.Content = innerFrame;
					}
					root.Children.Add(outerFrame);
				}
				// The caller receives the outer root grid. Its binding context determines what
				// every binding above resolves against.
				return root;
			}
		}
	}
}
