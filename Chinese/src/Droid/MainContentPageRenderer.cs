/*
 * Replaces the native title area of a MainContentPage with a custom Xamarin.Forms grid. The grid
 * holds icon buttons built from the page's toolbar items, a centred title label, and, for Writing
 * and Dictionary pages, a segmented control drawn over the title. OnElementChanged gives the page
 * two callbacks: TitleAction switches between the label and the segmented control, and Action
 * rebuilds the whole bar. A build reads the toolbar items and then clears ToolbarItems, keeping a
 * copy in savedToolbarItems. OnAttachedToWindow puts that copy back before rebuilding. The fields
 * keep the views from the latest build so callbacks and property changes can update them in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Chinese.Parts.CharacterDrawing.Views;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Chinese.Droid
{
    public class MainContentPageRenderer : PageRenderer
    {
        /// <summary>
        /// Null when the element is not a MainContentPage. The build and the callbacks then never
        /// run.
        /// </summary>
        MainContentPage contentPage;
        CustomSegmentedControl segmentedControl;
        /// <summary>
        /// The buttons of the latest build, recoloured on element change. It stays null until the
        /// first build.
        /// </summary>
        List<Button> buttons;
        Label labelTitle;
        /// <summary>
        /// The ToolbarItems taken out of the page by the latest build, returned to the page on
        /// re-attach.
        /// </summary>
        Xamarin.Forms.ToolbarItem[] savedToolbarItems;

        public MainContentPageRenderer(Context context) : base(context)
        {
            
        }

        /// <summary>
        /// Wires the page callbacks and recolours any buttons from an earlier build. This method
        /// does not build the bar itself; that happens through contentPage.Action or
        /// OnAttachedToWindow.
        /// </summary>
        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);
            
			contentPage = Element as MainContentPage;
            // Reset so that items cleared from a previous element are never restored onto a new
            // one.
            savedToolbarItems = null;

            if (contentPage != null)
            {
                // A non-empty CustomTitle shows the label with that text and hides the segmented
                // control. An empty one hides the label and shows the control. Each view is
                // touched only if a build has already created it.
                contentPage.TitleAction = new Action(() => 
                {
                    if(!string.IsNullOrEmpty(contentPage.CustomTitle))
                    {
                        if (labelTitle != null)
                        {
                            labelTitle.Text = contentPage.CustomTitle;
                            labelTitle.IsVisible = true;
                        }
                        if (segmentedControl != null)
                            segmentedControl.IsVisible = false;
                    }
                    else
                    {
                        if (labelTitle != null)
                            labelTitle.IsVisible = false;
                        if (segmentedControl != null)
                            segmentedControl.IsVisible = true;
                    }
                });
                // Lets the page ask for a full rebuild, for example after it changes its toolbar
                // items or page type.
                contentPage.Action = new Action(CreateNavigationBar);
            }

            // The colour is read again from the current theme, so buttons made under the other
            // theme switch over.
            if (buttons != null)
            {
                buttons.ForEach((x) => x.TextColor = App.IsDarkTheme ? (Color)Xamarin.Forms.Application.Current.Resources["defaultTextColor"] : Color.FromHex("#666666"));
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            
            // On a Title change the label shows Title, even if it was showing CustomTitle before.
            if (e.PropertyName == Page.TitleProperty.PropertyName)
            {
                if (labelTitle != null)
                    labelTitle.Text = Element.Title;
            }
        }

        /// <summary>
        /// Builds the title view from scratch on every call. It creates fresh buttons, a fresh
        /// label and, for Writing and Dictionary pages, a fresh segmented control, then installs
        /// the grid with NavigationPage.SetTitleView.
        /// </summary>
        void CreateNavigationBar()
        {
            Grid grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                RowSpacing = 0,
                ColumnSpacing = 0,
            };

            // The two outer star columns share the spare width equally, holding the left and right
            // button stacks at either edge. The label and segmented control span all three
            // columns, so their centred placement is measured across the whole bar.
            grid.ColumnDefinitions.Clear();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var leftButtons = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
            grid.Children.Add(leftButtons);
            Grid.SetColumn(leftButtons, 0);

            var rightButtons = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
            grid.Children.Add(rightButtons);
            Grid.SetColumn(rightButtons, 2);

            // In dark theme this is the defaultTextColor resource, otherwise a fixed hex colour.
            // It is captured once and reused for the buttons, the label, the icon segments and
            // ResetButtonsColor.
            var buttonColor = (Color)(App.IsDarkTheme ? Xamarin.Forms.Application.Current.Resources["defaultTextColor"] : Color.FromHex("#666666"));
            var fontFamily = "FontAwesome5ProSolid.otf#FontAwesome5Pro-Solid";

            // A new list on each build, so it holds only the buttons currently shown.
            buttons = new List<Button>();
            // CustomToolbarItems wins whenever it holds at least one item; only otherwise are
            // ToolbarItems used. It is copied with ToArray, while ToolbarItems is iterated
            // directly and cleared only after the loop.
            foreach (ToolbarItem item in contentPage.CustomToolbarItems.Count > 0 ? contentPage.CustomToolbarItems.ToArray() : contentPage.ToolbarItems)
            {
                var text = item.Text;
                // Each button starts as a 25 by 25 square. Its top padding is 1 for dotsmenu and 3
                // for all others. Its width and margin are set again after the item is placed.
                var button = new Button
                {
                    TextColor = buttonColor,
                    BackgroundColor = Utils.BackgroundTintColor,
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness(0, text == "dotsmenu" ? 1 : 3, 0, 0),
                    Margin = new Thickness(0),
                    CornerRadius = 10,
                    HeightRequest = 25,
                    WidthRequest = 25,
                    ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Top,0)
                };
                // Only the text-only "ok" button turns this off, so it is sized to its text
                // instead of the fixed icon width.
                var isPaddingNeeded = true;

                // The item's Text is a key that chooses the icon and the side. An item matching no
                // branch still gets a button, a place in buttons and a click handler, but it is
                // added to neither stack, so it is not shown.
                if (text == "menu")
                {
                    button.ImageSource = "menu";
                    leftButtons.Children.Add(button);
                }
                else if (text == "restart" || text == "refresh") 
                {
                    button.ImageSource = "refresh";
                    rightButtons.Children.Add(button);
                }
                else if (text == "restart_left" || text == "refresh_left")
                {
                    button.ImageSource = "refresh";
                    leftButtons.Children.Add(button);
                }
                else if (text == "search")
                {
                    button.ImageSource = "search";
                    rightButtons.Children.Add(button);
                }
                else if (text == "add") 
                {
                    button.ImageSource = "add";
                    rightButtons.Children.Add(button);
                }
                else if (text == "close" || item.Text == Localization.Language[App.Language].Close) 
                {
                    button.ImageSource = "buttoncancel";
                    // Close button on left side forced
                    leftButtons.Children.Add(button);
                }
                else if (text == "close_right")
                {
                    button.ImageSource = "buttoncancel";
                    rightButtons.Children.Add(button);
                }
                else if (text == "share" || text == "share_left") 
                {
                    button.ImageSource = "share";
                    // Both keys share the icon; only the suffix chooses the side.
                    if (text.EndsWith("_left"))
                        leftButtons.Children.Add(button);
                    else
                        rightButtons.Children.Add(button);
                }
                else if (text == "edit")
                {
                    button.ImageSource = "edit";
                    rightButtons.Children.Add(button);
                }
                else if (text == "dotsmenu")
                {
                    // A glyph from the font set below instead of an image, so its colour follows
                    // TextColor.
                    button.Text = "\uf142";
                    button.FontFamily = fontFamily;
                    rightButtons.Children.Add(button);
                }
                else if (text == "check")
                {
                    button.ImageSource = "check";
                    rightButtons.Children.Add(button);
                }
                else if (text == "audio")
                {
                    button.ImageSource = "audio";
                    rightButtons.Children.Add(button);
                }
                else if (text == "progress")
                {
                    button.ImageSource = "progress";
                    rightButtons.Children.Add(button);
                }
                else if (text == "tasks")
                {
                    button.ImageSource = "allelements";
                    rightButtons.Children.Add(button);
                }
                else if (text == "pleco")
                {
                    // A literal character shown as text at size 18 instead of an image.
                    button.Text = "魚";
                    button.FontSize = 18;
                    rightButtons.Children.Add(button);
                }
                else if (text == "unlock")
                {
                    button.ImageSource = "unlock";
                    leftButtons.Children.Add(button);
                }
                else if (text == "duplicate")
                {
                    button.ImageSource = "duplicate";
                    leftButtons.Children.Add(button);
                }
                else if (text == "trash")
                {
                    button.ImageSource = "trash";
                    rightButtons.Children.Add(button);
                }
                else if (text == "ok")
                {
                    // The localized Validate label as text at medium label size. Its width is
                    // cleared further down.
                    button.Text = Localization.Label.Validate;
                    button.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                    rightButtons.Children.Add(button);
                    isPaddingNeeded = false;
                }
                else if (text == "settings")
                {
                    button.ImageSource = "settings";
                    rightButtons.Children.Add(button);
                }
                else if (text == "gridpattern")
                {
                    button.ImageSource = "gridpattern";
                    rightButtons.Children.Add(button);
                }
                else if (text == "grouping")
                {
                    button.ImageSource = "grouping";
                    rightButtons.Children.Add(button);
                }
                else if (text == "playstore")
                {
                    button.ImageSource = "playstore";
                    rightButtons.Children.Add(button);
                }
                // Icon buttons become 43 wide with 2 on each side, taking 47 units in their stack.
                // The text button loses its fixed width so it grows with the label, and gets 6 on
                // each side.
                if (isPaddingNeeded)
                {
                    button.WidthRequest = 43;
                    button.Margin = new Thickness(2, 0, 2, 0);
                }
                else
                {
                    button.ClearValue(VisualElement.WidthRequestProperty);
                    button.Margin = new Thickness(6, 0, 6, 0);
                }
                buttons.Add(button);
                // Each handler closes over its own loop item, so a click runs the matching toolbar
                // item's Action, if one is set.
                button.Clicked += (s, e) => { item.Action?.Invoke(); };
            }

            // Cleared so the native toolbar does not draw the same items next to the custom
            // buttons. They are kept so that a build on re-attach can give them back.
            savedToolbarItems = contentPage.ToolbarItems.ToArray();
            contentPage.ToolbarItems.Clear();

            // The negative left margin pulls the grid 8 units toward the edge when the left stack
            // has buttons.
            if (leftButtons.Children.Count > 0)
                grid.Margin = new Thickness(-8, 0, 0, 0);

            // Gives the page a way to restore all shown buttons to the colour chosen in this
            // build. It iterates only the two stacks, so buttons placed in neither stack are left
            // alone.
            contentPage.ResetButtonsColor = () =>
            {
                foreach (Button child in rightButtons.Children)
                    child.TextColor = buttonColor;
                foreach (Button child in leftButtons.Children)
                    child.TextColor = buttonColor;
            };

            // A CustomTitle made only of whitespace counts as absent here and the page Title is
            // used. TitleAction, by contrast, tests it without trimming.
            labelTitle = new Label()
            {
				FontAttributes = FontAttributes.Bold,
				FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
				HorizontalOptions = LayoutOptions.Center,
				TextColor = buttonColor,
                Text = !string.IsNullOrEmpty(contentPage.CustomTitle?.Trim()) ? contentPage.CustomTitle : contentPage.Title
            };

            // We want the title to be at the very center of the page, so we need an elastic margin of some kind
            // Close button with a writing view
            if (contentPage is WordDetailsView wordDetailsView)
            {
                if (!wordDetailsView.HasCloseButton)
                {
                    labelTitle.Margin = new Thickness(-55, 0, 0, 0); // When tabs are disabled
                }
                else
                {
                    labelTitle.Margin = new Thickness(0, 0, 0, 0);
                }
            }

            // The label is added before the segmented control, so the control is drawn over it in
            // the same cells.
            grid.Children.Add(labelTitle);
            Grid.SetColumn(labelTitle, 0);
            Grid.SetColumnSpan(labelTitle, 3);

            // Segmented control overlays the title
            if (contentPage.ContentPageType != ContentPageTypes.None && contentPage.ContentPageType != ContentPageTypes.Definition)
            {
                // Segmented control for simplified/traditional switch
                if (contentPage.ContentPageType == ContentPageTypes.Writing || contentPage.ContentPageType == ContentPageTypes.Dictionary)
				{
					// Only Writing and Dictionary pages create a control. For other page types the
					// field keeps whatever an earlier build left there.
					segmentedControl = new CustomSegmentedControl()
					{
						VerticalOptions = LayoutOptions.Center,
						HorizontalOptions = LayoutOptions.Center,
						BackgroundColor = Color.Transparent,
						BorderColor = Color.Transparent,
					};
                    var segmentItems = new List<SfSegmentItem>();
                    // The segmentFont resource is unboxed as double, so it must be stored as a
                    // double.
                    double segmentFontSize = (double)Xamarin.Forms.Application.Current.Resources["segmentFont"];
                    {
                        // Writing uses two icon-font segments in image display mode, coloured with
                        // the button colour.
                        if (contentPage.ContentPageType == ContentPageTypes.Writing)
                        {
                            segmentItems = new List<SfSegmentItem>
                            {
                                new SfSegmentItem()
                                {
                                    IconFont = "\uf015",
                                    FontIconFontColor = buttonColor,
                                    FontColor = buttonColor,
                                    FontAttributes = FontAttributes.Bold,
                                    FontIconFontFamily = fontFamily,
                                    FontIconFontSize = segmentFontSize
                                },
                                new SfSegmentItem()
                                {
                                    IconFont = "\uf5db",
                                    FontIconFontColor = buttonColor,
                                    FontColor = buttonColor,
                                    FontAttributes = FontAttributes.Bold,
                                    FontIconFontFamily = fontFamily,
                                    FontIconFontSize = segmentFontSize
                                }
                            };
                            segmentedControl.DisplayMode = SegmentDisplayMode.Image;
                            segmentedControl.FontIconFontFamily = fontFamily;
                        }
                        else if (contentPage.ContentPageType == ContentPageTypes.Dictionary)
                        {
                            // Dictionary uses two localized text segments with the default display
                            // mode.
                            segmentItems = new List<SfSegmentItem>
                            {
                                new SfSegmentItem()
                                {
                                    Text = Localization.Language[App.Language].Simplified,
                                    FontAttributes = FontAttributes.Bold,
                                    FontSize = segmentFontSize
                                },
                                new SfSegmentItem()
                                {
                                    Text = Localization.Language[App.Language].Traditional,
                                    FontAttributes = FontAttributes.Bold,
                                    FontSize = segmentFontSize
                                },
                            };
                        }
						else if (contentPage.ContentPageType == ContentPageTypes.Definition)
						{
							segmentItems = new List<SfSegmentItem>
							{
								new SfSegmentItem()
								{
									IconFont = "\uF05A",
									FontIconFontColor = buttonColor,
									FontColor = buttonColor,
									FontAttributes = FontAttributes.Bold,
									FontIconFontFamily = fontFamily,
									FontIconFontSize = segmentFontSize
								},
								new SfSegmentItem()
								{
									IconFont = "\uF0CA",
									FontIconFontColor = buttonColor,
									FontColor = buttonColor,
									FontAttributes = FontAttributes.Bold,
									FontIconFontFamily = fontFamily,
									FontIconFontSize = segmentFontSize
								},
								new SfSegmentItem()
								{
									IconFont = "\uF1FC",
									FontIconFontColor = buttonColor,
									FontColor = buttonColor,
									FontAttributes = FontAttributes.Bold,
									FontIconFontFamily = fontFamily,
									FontIconFontSize = segmentFontSize
								}
							};
							segmentedControl.DisplayMode = SegmentDisplayMode.Image;
							segmentedControl.FontIconFontFamily = fontFamily;
							segmentedControl.WidthRequest = HomePage.Instance.Width / 3;
						}
                    }

                    segmentedControl.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<SfSegmentItem>(segmentItems);
                    // Set to the item count so every segment is visible at once; for both Writing
                    // and Dictionary this is 2.
                    segmentedControl.VisibleSegmentsCount = segmentItems.Count;
                    // The selection indicator has no stroke and is filled with the backgroundColor
                    // resource.
                    segmentedControl.SelectionIndicatorSettings.StrokeThickness = 0d;
                    segmentedControl.SelectionIndicatorSettings.Color = (Color)Xamarin.Forms.Application.Current.Resources["backgroundColor"];

                    // With writing card
                    if (contentPage is WordDetailsView wordDetailsView2)
                    {
                        if (!wordDetailsView2.HasCloseButton)
                        {
                            segmentedControl.Margin = new Thickness(-55, 0, 0, 0); // When tabs are disabled
                        }
                        else
                        {
                            segmentedControl.Margin = new Thickness(0, 0, 0, 0);
                        }
                    }

                    // The initial index is set before the handler is attached, so this assignment
                    // does not call SetSelectedSegment.
                    segmentedControl.SelectedIndex = contentPage.SelectedSegment;
					segmentedControl.SelectionChanged += (s, e) => 
                    {
                        // User changes are sent back to the page along with the new index.
                        contentPage.SetSelectedSegment(segmentedControl.SelectedIndex, true);
                    };

                    if (segmentedControl != null)
                    {
                        grid.Children.Add(segmentedControl);
                        Grid.SetColumn(segmentedControl, 0);
                        Grid.SetColumnSpan(segmentedControl, 3);
                        // When a control is created it starts hidden behind the label's place. The
                        // ForceNavigationButton branch below then decides which one is finally
                        // visible.
                        labelTitle.IsVisible = false;
                    }
                }

                // Segmented control overlay
                if (contentPage.ForceNavigationButton)
                {
                    if (contentPage.ContentPageType == ContentPageTypes.Writing || contentPage.ContentPageType == ContentPageTypes.Dictionary)
                    {
                        segmentedControl.IsVisible = true;
                        labelTitle.IsVisible = false;
                    }
                    else
                    {
                        labelTitle.IsVisible = true;
                        if (segmentedControl != null)
                            segmentedControl.IsVisible = false;
                    }
                }
                // Title overlay
                else
                {
                    labelTitle.IsVisible = true;
                    if (segmentedControl != null)
                        segmentedControl.IsVisible = false;
                }
            }
            else
            {
                // Title overlay only
                labelTitle.IsVisible = true;
            }
            // Installs the grid as this page's title view, replacing any title view from an
            // earlier build.
            NavigationPage.SetTitleView(contentPage, grid);
        }

        /// <summary>
        /// Each attach rebuilds the bar. When ToolbarItems is empty and an earlier build saved a
        /// copy, the copy is put back first, because the build reads ToolbarItems when
        /// CustomToolbarItems is empty. Without it the rebuilt bar would have no buttons. Any
        /// exception from the restore or the build is swallowed.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            try
            {
                if (contentPage?.ToolbarItems.Count == 0 && savedToolbarItems != null)
                    foreach (var item in savedToolbarItems)
                        contentPage.ToolbarItems.Add(item);
                CreateNavigationBar();
            }
            catch { }
        }
    }
}
