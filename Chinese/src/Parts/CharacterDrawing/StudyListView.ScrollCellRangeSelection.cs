/*
 * Builds a study list in which each row is a horizontally scrollable cell with swipe actions, and
 * manages a range-selection mode over those rows. The constructor sets the row template and wires
 * the tap, long-tap, scroll and two multi-selection button handlers. These handlers share the
 * fields for scroll direction, the first and last range anchors and the three-state selection
 * flag. Taps in range mode pass two anchors to SelectScrollViewsRange, which decides between
 * selecting and clearing and hands the per-row work to SelectScrollViews. Row content comes from
 * the static Render, RenderLabel and RenderIAnimation builders through CreateMainGrid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chinese.Parts.Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudyListView : CustomContentView
    {
		/// <summary>
		/// Scroll direction recorded by the Scrolled handler and passed on to SelectScrollViews;
		/// while the two flags are equal, Scrolled samples the direction again.
		/// </summary>
		bool moveUp;
		bool moveDown;
		/// <summary>
		/// Pending-operation flags; SelectScrollViewsRange clears whichever one its final branch
		/// handles, and while either is set Scrolled leaves direction and anchors untouched.
		/// </summary>
		bool unselect;
		bool select;
		/// <summary>
		/// Three states: null means not yet decided for this call; SelectScrollViewsRange fills it
		/// on entry and may reset it to null on exit.
		/// </summary>
		bool? isSelected;
		/// <summary>
		/// Anchors of the current range; set from the current study's row on taps or select-all,
		/// and from the first and last visible rows on scroll.
		/// </summary>
		View firstSelectedView;
		View lastSelectedView;
		/// <summary>
		/// First view from the last range whose item background equals the reversed background
		/// color, or null.
		/// </summary>
		View focusedView;

		/// <summary>
		/// Gates the range branch of ItemTapped; while false, a tap restores row opacity instead of
		/// extending a range.
		/// </summary>
		bool isSelecting = false;

		public StudyListView()
        {
			// The whole setup shares one try, so an exception in any step skips the handlers wired
			// after it and only shows an alert.
			try
			{
				// The factory runs once per row the list creates, so every row gets its own
				// controls and swipe commands.
				StudyItems.ItemTemplate = new DataTemplate(() =>
				{
					ScrollCell viewCell = new ScrollCell();

					// The threshold set here is replaced at the end of the template by one based
					// on the parent flyout page.
					ScrollControl control = new ScrollControl
					{
						BackgroundColor = Application.Current.UserAppTheme == OSAppTheme.Light ? Consts.LightSecondaryColor : Consts.DarkSecondaryColor,
						StackOrientation = StackOrientation.Horizontal,
						ScrollingDirection = ScrollDirection.Right,
						ScrollThreshold = (int)Application.Current.MainPage.Width - (Consts.FlyoutPageWidthRequest / 2),
					};

					SwipeItem favoriteSwipeItem = new SwipeItem();
					// The lambda treats its command parameter as the swipe item and passes it to
					// the update helper.
					favoriteSwipeItem.Command = new Command((swipeItemClickedEvent) =>
					{
						try
						{
							new FavoriteUpdate()?.ExecuteIFN(swipeItemClickedEvent);

							// Assigning null and then the same model forces every binding to
							// re-read it; assigning the same instance alone would not raise a
							// change.
							var context = BindingContext;
							BindingContext = null;
							BindingContext = (context as StudyListViewModel);
						}
						catch (Exception ex)
						{
							new ErrorVisualAlert().ShowErrorVisualAlert(nameof(StudyListView), nameof(FavoriteUpdate), ex.Message);
						}
					});
					favoriteSwipeItem.SetBinding(SwipeItem.TextProperty, nameof(DrawingStudy.FavoriteText));
					favoriteSwipeItem.SetBinding(SwipeItem.BackgroundColorProperty, nameof(DrawingStudy.FavoriteBackgroundColor));

					SwipeItem noteSwipeItem = new SwipeItem();
					noteSwipeItem.Command = new Command((swipeItemClickedEvent) =>
					{
						try
						{
							new NoteUpdate()?.ExecuteIFN(swipeItemClickedEvent);

							var context = BindingContext;
							BindingContext = null;
							BindingContext = (context as StudyListViewModel);
						}
						catch (Exception ex)
						{
							new ErrorVisualAlert().ShowErrorVisualAlert(nameof(StudyListView), nameof(NoteUpdate), ex.Message);
						}
					});
					noteSwipeItem.SetBinding(SwipeItem.TextProperty, nameof(DrawingStudy.NoteText));
					noteSwipeItem.SetBinding(SwipeItem.BackgroundColorProperty, nameof(DrawingStudy.NoteBackgroundColor));

					SwipeItem excludeSwipeItem = new SwipeItem();
					excludeSwipeItem.Command = new Command((swipeItemClickedEvent) =>
					{
						try
						{
							// The first element of the tuple is the row's item; the second is
							// discarded.
							var (item, _) = (swipeItemClickedEvent as SwipeItem).RetrieveProperty();

							(item as DrawingStudy).INCLUDED = false;

							var context = BindingContext;
							BindingContext = null;
							BindingContext = (context as StudyListViewModel);

							// The grid at index 1 of the ScrollControl's views is the one
							// animated. The row is the one whose cell holds this swipe item.
							Grid grid = ((ScrollControl)((ScrollCell)((ScrollView)viewCell.View).Content).View).Views[1] as Grid;

							// Slides the animated grid left by one full page width, for example
							// -400 on a 400-wide page, which is the mirror of the include action
							// below.
							ResetAnimation animation = new ResetAnimation(view: grid, translationX: -Application.Current.MainPage.Width);

							animation.ExecuteIFN((ScrollCell)((ScrollView)viewCell.View).Content);

							// Saves against the model that the context refresh above has just
							// rebound.
							item.Save((StudyListViewModel)BindingContext);
						}
						catch (Exception ex)
						{
							new ErrorVisualAlert().ShowErrorVisualAlert(nameof(StudyListView), nameof(ExcludeSwipeItemCommand), ex.Message);
						}
					});
					excludeSwipeItem.SetBinding(SwipeItem.TextProperty, nameof(DrawingStudy.ExcludeText));
					excludeSwipeItem.SetBinding(SwipeItem.BackgroundColorProperty, nameof(DrawingStudy.ExcludeBackgroundColor));

					SwipeItems swipeRightItems = new SwipeItems();
					swipeRightItems.Add(favoriteSwipeItem);
					swipeRightItems.Add(noteSwipeItem);
					swipeRightItems.Add(excludeSwipeItem);

					// Holds the favorite, note and exclude actions in that order.
					SwipeView rightSwipeView = new SwipeView
					{
						RightItems = swipeRightItems,
						BackgroundColor = Application.Current.UserAppTheme == OSAppTheme.Light ? Consts.LightSecondaryColor : Consts.DarkSecondaryColor,
					};

					SwipeItem includeSwipeItem = new SwipeItem();
					includeSwipeItem.Command = new Command((swipeItemClickedEvent) =>
					{
						try
						{
							(swipeItemClickedEvent as SwipeItem).RetrieveProperty().Item().INCLUDED = true;

							var context = BindingContext;
							BindingContext = null;
							BindingContext = (context as StudyListViewModel);

							Grid grid = ((ScrollControl)((ScrollCell)((ScrollView)viewCell.View).Content).View).Views[1] as Grid;

							// A positive page width slides the grid back the other way from the
							// exclude action.
							ResetAnimation animation = new ResetAnimation(view: grid, translationX: Application.Current.MainPage.Width);

							animation.ExecuteIFN((ScrollCell)((ScrollView)viewCell.View).Content);
						}
						catch (Exception ex)
						{
							new ErrorVisualAlert().ShowErrorVisualAlert(nameof(StudyListView), nameof(IncludeSwipeItemCommand), ex.Message);
						}
					});
					includeSwipeItem.SetBinding(SwipeItem.TextProperty, nameof(DrawingStudy.IncludeText));
					includeSwipeItem.SetBinding(SwipeItem.BackgroundColorProperty, nameof(DrawingStudy.IncludeBackgroundColor));

					SwipeItems swipeLeftItems = new SwipeItems();
					swipeLeftItems.Add(includeSwipeItem);

					SwipeView leftSwipeView = new SwipeView
					{
						LeftItems = swipeLeftItems,
						BackgroundColor = Application.Current.UserAppTheme == OSAppTheme.Light ? Consts.LightSecondaryColor : Consts.DarkSecondaryColor,
					};

					// Star rows in the ratio 1:12:1; for a row 140 high that gives 10, 120 and 10.
					Grid templateGrid = new Grid
					{
						RowDefinitions =
						{
							new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
							new RowDefinition { Height = new GridLength(12, GridUnitType.Star) },
							new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
						},
					};

					// All three are placed at cell 0,0. The main grid spans three by three and is
					// added between the two swipe views, so the left swipe view is drawn on top.
					templateGrid.Add(item: rightSwipeView, column: 0, row: 0);
					templateGrid.Add(view: CreateMainGrid(), column: 0, row: 0, columnSpan: 3, rowSpan: 3);
					templateGrid.Add(item: leftSwipeView, column: 0, row: 0);

					ScrollCell scrollCell = new ScrollCell();

					FlyoutPage flyoutPage = this.GetParentFlyoutPage();

					// Half the flyout page width plus the flyout width; for an 800-wide page with
					// a 300-wide flyout the threshold is 400 + 300 = 700.
					control.ScrollThreshold = ((int)flyoutPage.Width / 2) + (int)flyoutPage.FlyoutBounds.Width;

					control.Views.Add(templateGrid);

					scrollCell.View = control;

					ScrollView scrollView = new ScrollView
					{
						Padding = 0,
						Content = scrollCell,
						HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
						Orientation = ScrollOrientation.Horizontal,
					};

					// scrollList.Content is overwritten each time a row is built.
					scrollList.Content = scrollView;

					Force.ScrollInitialize(scrollView, forceScroller: false);

					viewCell.View = scrollView;

					return viewCell;
				});

				// While selecting, a tap extends a range from the anchor. Otherwise it refreshes
				// the rows' opacity and keeps the tapped item selected.
				scrollList.ItemTapped += (s, arguments) =>
				{
					try
					{
						// Needs both range mode and something to range to: a selected item or a
						// previous last view.
						if (isSelecting && (scrollList.SelectedItem != null || lastSelectedView != null))
						{
							// First clears every row whose own multi-selection button is hidden,
							// so only rows showing the button keep a previous selection.
							visualTreeHelper.ForEach(view =>
							{
								if (((view as ScrollView).Content as ScrollCell)?.View.AbsoluteLayout().FindByName<ImageButton>(nameof(isMultiSelectionEnabled)).IsVisible == false)
								{
									StudyItems.UnselectScrollView(view as ScrollView);
								}
							});

							// On the first tap in range mode the anchor is the current study's
							// row, and last starts equal to it, giving a one-row range.
							if (firstSelectedView == null)
							{
								firstSelectedView = scrollList.GetScrollViewFromItemSource(MainPage.Study);
								lastSelectedView = firstSelectedView;
							}

							SelectScrollViewsRange(
								viewFirst: firstSelectedView,
								viewLast: scrollList.GetScrollViewFromItemSource(scrollList.SelectedItem));

							// Without the multi-selection button visible, the tapped row is
							// unselected again after the range pass.
							if (!isMultiSelectionEnabled.IsVisible)
							{
								scrollList.GetScrollViewFromItemSource(scrollList.SelectedItem).UnselectScrollView();
							}
						}
						else
						{
							StudyItems.OnSelectionChanged();

							if (isSelecting)
							{
								firstSelectedView = scrollList.GetScrollViewFromItemSource(MainPage.Study);
							}
							else
							{
								// The selection is captured before the context refresh and
								// reassigned at the end, so the tapped item stays selected.
								var selectedItem = scrollList.SelectedItem;

								var context = BindingContext;
								BindingContext = null;
								BindingContext = (context as StudyListViewModel);

								UpdateStudyListOpacity();

								var view = scrollList.GetScrollViewFromItemSource(selectedItem);
								// The tapped row's opacity is set directly from its item's
								// StudyStateOpacity after all rows are updated.
								view.Opacity = ((DrawingStudy)selectedItem).StudyStateOpacity;

								scrollList.SelectedItem = selectedItem;
							}
						}
					}
					catch (Exception ex)
					{
						new ErrorVisualAlert().ShowErrorVisualAlert(nameof(StudyListView), nameof(arguments), ex.Message);
					}
				};

				LongTapped += (s, arguments) =>
				{
					try
					{
						// Acts only on the study screen and only when every item's background
						// equals the default background from a plain View style; any differing
						// color blocks the toggle.
						if (atStudyScreen && !((System.Collections.IEnumerable)scrollList.ItemsSource).Cast<DrawingStudy>().Select(study => study.BackgroundColor)
								.Any(color => color != Application.Current.GetBackgroundColor(new Style(typeof(View)), out _)))
						{
							// A freshly created template item reporting TouchEffect.None leads to
							// the plain template with the selection buttons hidden; any other
							// value leads to the multi-selection template.
							if (((ColorButton)scrollList.ItemTemplate.CreateContent()).TouchEffects == TouchEffect.None)
							{
								UpdateStudyListOpacity();

								scrollList.ItemTemplate = ScrollListView;

								scrollList.BackgroundColor = Application.Current.GetThemedBackgroundColor();
								scrollList.HorizontalOptions = LayoutOptions.Fill;

								// The cast assumes the list sits directly in a Frame; any other
								// parent throws and ends in the alert below.
								Frame scrollListFrame = (Frame)scrollList.Parent;

								scrollListFrame.BorderColor = Colors.LightGray;
								scrollListFrame.HorizontalOptions = LayoutOptions.Center;
								scrollListFrame.VerticalOptions = LayoutOptions.Center;

								var context = BindingContext;
								BindingContext = null;
								BindingContext = (context as StudyListViewModel);

								scrollList.SelectedItem = MainPage.Study;

								isMultiSelectionEnabled.IsVisible = false;
								isMultiSelectionAllEnabled.IsVisible = false;

								// Hidden buttons are also made input-transparent so they cannot
								// take touches; the other branch restores both.
								isMultiSelectionEnabled.InputTransparent = true;
								isMultiSelectionAllEnabled.InputTransparent = true;
							}
							else
							{
								scrollList.HorizontalOptions = LayoutOptions.FillAndExpand;

								scrollList.ItemTemplate = ScrollMultiSelectionListView;

								// Here the context becomes the model's Previous() result rather
								// than going through the null round trip.
								BindingContext = ((StudyListViewModel)BindingContext).Previous();

								isMultiSelectionEnabled.IsVisible = true;
								isMultiSelectionAllEnabled.IsVisible = true;

								isMultiSelectionEnabled.InputTransparent = false;
								isMultiSelectionAllEnabled.InputTransparent = false;

								scrollList.ItemTemplate = ScrollMultiSelectionListView;

								scrollList.SelectedItem = MainPage.Study;
							}
						}
					}
					catch (Exception ex)
					{
						new ErrorVisualAlert().ShowErrorVisualAlert(nameof(StudyListView), nameof(LongTapped), ex.Message);
					}
				};

				isMultiSelectionEnabled.ImageSource = Consts.LightViewBox;

				// The button's BindingContext holds a Color used as its on/off state: Orange is on
				// and the reversed background is off; each click flips it.
				isMultiSelectionEnabled.Clicked += (s, arguments) =>
				{
					try
					{
						// Unboxing throws if BindingContext is not a Color, for example null, and
						// the alert below catches it.
						if (((Color)isMultiSelectionEnabled.BindingContext) == Color.Orange)
						{
							isMultiSelectionEnabled.BindingContext = Application.Current.GetReversedBackgroundColor();
						}
						else
						{
							isMultiSelectionEnabled.BindingContext = Color.Orange;
						}
					}
					catch (Exception ex)
					{
						new ErrorVisualAlert().ShowErrorVisualAlert(nameof(StudyListView),
							nameof(isMultiSelectionEnabled), ex.Message);
					}
				};

				// On release an Orange state is turned back to off, and the icon changes to the
				// checkbox outline.
				isMultiSelectionEnabled.Released += (s, arguments) =>
				{
					try
					{
						if (((Color)isMultiSelectionEnabled.BindingContext) == Color.Orange)
						{
							isMultiSelectionEnabled.BindingContext = Application.Current.GetReversedBackgroundColor();
						}

						isMultiSelectionEnabled.ImageSource = Consts.LightCheckboxOutline;
					}
					catch (Exception ex)
					{
						new ErrorVisualAlert().ShowErrorVisualAlert(nameof(StudyListView), nameof(isMultiSelectionEnabled), ex.Message);
					}
				};


				isMultiSelectionAllEnabled.ImageSource = Consts.LightViewBox;

				// Select-all reads the main button's state. When it is off, the main button turns
				// on and the range runs from the current study's row to the row of the model's
				// last item. Otherwise the rows are cleared.
				isMultiSelectionAllEnabled.Clicked += (s, arguments) =>
				{
					try
					{
						if (((Color)isMultiSelectionEnabled.BindingContext) == Application.Current.GetReversedBackgroundColor())
						{
							isMultiSelectionEnabled.BindingContext = Color.Orange;

							firstSelectedView = scrollList.GetScrollViewFromItemSource(MainPage.Study);
							lastSelectedView = scrollList.GetScrollViewFromItemSource(((StudyListViewModel)BindingContext).Last());

							SelectScrollViewsRange(
								viewFirst: firstSelectedView,
								viewLast: lastSelectedView);

							isMultiSelectionAllEnabled.BindingContext = Color.Orange;
						}
						else
						{
							isMultiSelectionAllEnabled.BindingContext = Application.Current.GetReversedBackgroundColor();

							firstSelectedView = scrollList.GetScrollViewFromItemSource(MainPage.Study);

							// Rows are cleared only if the last range pass left isSelected true;
							// the flag is then forced to false.
							if (isSelected == true)
							{
								StudyItems.UnselectAllViews(visualTreeHelper);
							}

							isSelected = false;
						}
					}
					catch (Exception ex)
					{
						new ErrorVisualAlert().ShowErrorVisualAlert(nameof(StudyListView), nameof(isMultiSelectionAllEnabled), ex.Message);
					}
				};

				// While the main button is off, the select-all button color mirrors isSelected:
				// false gives Orange, and true or null gives the reversed background.
				isMultiSelectionAllEnabled.Released += (s, arguments) =>
				{
					try
					{
						if (((Color)isMultiSelectionEnabled.BindingContext) == Application.Current.GetReversedBackgroundColor())
						{
							if (isSelected == false)
							{
								isMultiSelectionAllEnabled.BindingContext = Color.Orange;
							}
							else
							{
								isMultiSelectionAllEnabled.BindingContext = Application.Current.GetReversedBackgroundColor();
							}
						}
					}
					catch (Exception ex)
					{
						new ErrorVisualAlert().ShowErrorVisualAlert(nameof(StudyListView), nameof(isMultiSelectionAllEnabled), ex.Message);
					}
				};

				scrollList.Scrolled += (s, arguments) =>
				{
					try
					{
						// Once a direction is recorded the two flags differ, so later scroll
						// events skip this block until both are made equal again.
						if (moveUp == moveDown && !(unselect || select))
						{
							// Compares the offset with handViewTempU; an equal offset leaves both
							// flags as they are.
							if (scrollList.ScrollY < handViewTempU)
							{
								moveUp = true;
								moveDown = false;
							}
							else if (scrollList.ScrollY > handViewTempU)
							{
								moveUp = false;
								moveDown = true;
							}

							// Anchors move to the first and last visible rows, so a later range
							// pass covers what is on screen.
							firstSelectedView = scrollList.GetFirstVisualArea();
							lastSelectedView = scrollList.GetLastVisualArea();
						}
					}
					catch (Exception ex)
					{
						new ErrorVisualAlert().ShowErrorVisualAlert(nameof(StudyListView), nameof(Scrolled), ex.Message);
					}
				};
            }
            catch (Exception ex)
            {
                new ErrorVisualAlert().ShowErrorVisualAlert(nameof(StudyListView), nameof(StudyListView), ex.Message);
            }
        }

		/// <summary>
		/// Fetches the ViewReference named after Grid from the shared layout, installs a fresh
		/// GridForFrame grid in it and wraps it in a 160-high frame; returns null after showing an
		/// alert on failure.
		/// </summary>
		private static Frame? CreateMainFrame()
        {
            try
            {
                ViewReference viewReference = XamlHelper.AbsoluteLayout().FindByName<ViewReference>(nameof(Grid));
				viewReference.View = GridForFrame();

				return new Frame
                {
                    BackgroundColor = Application.Current.GetThemedBackgroundColor(),
                    CornerRadius = 0,
                    HeightRequest = 160,
                    Content = viewReference,
                    Padding = 0,
                };
            }
            catch (Exception ex)
            {
				new ErrorVisualAlert().ShowErrorVisualAlert(nameof(StudyListView), nameof(CreateMainFrame), ex.Message);

				return null;
            }
        }

		/// <summary>
		/// Wraps Render so that a build failure shows an alert and yields null instead of throwing
		/// into the row template.
		/// </summary>
		private static Grid? CreateMainGrid()
        {
            try
            {
                return Render();
            }
            catch (Exception ex)
            {
				new ErrorVisualAlert().ShowErrorVisualAlert(nameof(StudyListView), nameof(CreateMainGrid), ex.Message);

				return null;
            }
        }

		/// <summary>
		/// Decides whether the range from viewFirst to viewLast is being selected or cleared, calls
		/// SelectScrollViews for the per-row work, then resets the pending flags.
		/// </summary>
		private void SelectScrollViewsRange(View viewFirst, View? viewLast)
		{
			try
			{
				// On a fresh call isSelected becomes false, since null == true is false. For a
				// one-row range it becomes true only when that row's text equals the normal
				// meaning button's key.
				if (isSelected == null)
				{
					isSelected = isSelected == true;

					if (viewFirst.Equals(viewLast))
					{
						isSelected = ((ScrollView)viewLast).GetTextByName() == ((ColorButton)StudyInfos.MeaningButton.NormalMeaningView).Key;
					}
				}
				else
				{
					// When a decision already exists, it is replaced by whether a freshly created
					// template item reports TouchEffect.Selected.
					isSelected = (scrollList.ItemTemplate.CreateContent() as ColorButton)?.TouchEffects == TouchEffect.Selected;
				}

				if (Classic.Activity is MainActivity mainActivity)
				{
					var inputMethodManager = (InputMethodManager?)mainActivity.GetSystemService(Context.InputMethodService);

					// When the input method reports that it is accepting text, Test is called on
					// the window's decor view before rows change.
					if (inputMethodManager != null
							&& inputMethodManager.IsAcceptingText)
					{
						Classic.Activity.Window.DecorView.Test();
					}
				}

				// The anchors' order is passed along so SelectScrollViews can walk the range in
				// either direction.
				bool firstBeforeLast = StudyItems.FirstBeforeLast(viewFirst, viewLast);

				// The snapshot captures isSelected before the end of this method changes it.
				var study = new
				{
					itemSource = scrollList.GetItemSourceFromScrollView(viewFirst),
					viewFirst,
					viewLast,
					isSelected
				};

				DrawingStudy sampleItemSource = study.itemSource;

				// Lifted comparison: for example, isSelected false and a first item that is not
				// LightGray are equal, which turns the select-all button Orange; a null isSelected
				// never matches.
				if (sampleItemSource != null && isSelected == sampleItemSource.BackgroundColor.Equals(Colors.LightGray))
				{
					isMultiSelectionAllEnabled.BindingContext = Color.Orange;
				}

				List<View>? tempView = this.SelectScrollViews(scrollList, new VisualTreeHelper(), unselect, study.viewFirst, study.viewLast, study.isSelected, firstBeforeLast, moveUp, moveDown, StudyItems.TabbedPage(), Application.Current.GetCurrentPage() as MainPage);

				if (tempView != null)
				{
					// Casting each view's BindingContext to DrawingStudy throws for any other
					// context, and the catch below handles that.
					focusedView = (View)tempView.Where(selectedView =>
					{
						DrawingStudy? value = (DrawingStudy)selectedView.BindingContext;

						return value.BackgroundColor.Equals(Application.Current.GetReversedBackgroundColor());
					}).FirstOrDefault();
				}

				// After a clear, isSelected is reset only for a one-row range, so a wider range
				// keeps its decision; after a select, both the decision and the flag are reset.
				if (unselect)
				{
					if (study.viewFirst.Equals(study.viewLast))
					{
						isSelected = null;
					}

					unselect = false;
				}
				else
				{
					isSelected = null;
					select = false;
				}
			}
			catch (Exception ex)
			{
				new ErrorVisualAlert().ShowErrorVisualAlert(nameof(StudyListView), nameof(SelectScrollViewsRange), ex.Message);
			}
		}


		/// <summary>
		/// Copies each item's StudyStateOpacity from the list's ItemsSource into Opacity on the
		/// bound model, index by index. The loop runs to the bound model's count, so ItemsSource
		/// must have at least as many items; if it is not a StudyListViewModel, the as cast yields
		/// null and the alert follows.
		/// </summary>
		private void UpdateStudyListOpacity()
		{
			try
			{
				for (int i = 0; i < ((StudyListViewModel)BindingContext).Count; ++i)
				{
					((StudyListViewModel)BindingContext)[i].Opacity = (scrollList.ItemsSource as StudyListViewModel)[i].StudyStateOpacity;
				}
			}
			catch (Exception ex)
			{
				new ErrorVisualAlert().ShowErrorVisualAlert(nameof(StudyListView), nameof(UpdateStudyListOpacity), ex.Message);
			}
		}

		/// <summary>
		/// A border grid styled from the Border resource, holding a six-column grid and a label
		/// that both span three by three. The columns run 1:2:7:2:7:1, so on a 200-wide grid they
		/// are 10, 20, 70, 20, 70 and 10.
		/// </summary>
		private static Grid GridForFrame()
		{
			var border = new Grid { Style = (Style)XamlHelper.Resources()[nameof(Border)] };

			var row7 = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				}
			};

			var label = new Label
			{
				Padding = 0,
				FormattedText = new FormattedString(),
				HorizontalOptions = LayoutOptions.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center,
			};

			// The label is handed to StudyNumbers.Observable with tail truncation.
			StudyNumbers.Observable(label, LineBreakMode.TailTruncation);

			border.Add(item: row7, column: 0, row: 0, columnSpan: 3, rowSpan: 3);
			border.Add(view: label, column: 0, row: 0, columnSpan: 3, rowSpan: 3);

			return border;
		}

		/// <summary>
		/// One absolute row whose height comes from the RowDefinition resource, or 0 when it is
		/// missing or not a double. All children share that cell, so later ones draw over earlier
		/// ones: background first, separators last.
		/// </summary>
		private static Grid Render()
		{
			var grid = new Grid
			{
				RowDefinitions =
				{
					new RowDefinition
					{
						Height = new GridLength(
							XamlHelper.Resources()[nameof(RowDefinition)] as double? ?? default,
							GridUnitType.Absolute)
					}
				}
			};

			var background = new BoxView();
			background.SetBinding(BoxView.CornerRadiusProperty, nameof(DrawingStudy.CornerRadius));
			// Two-way, so a color written by the view also lands on the item.
			background.SetBinding(VisualElement.BackgroundColorProperty, nameof(DrawingStudy.BackgroundColor), BindingMode.TwoWay);

			var favorite = new CheckBox { HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start };
			favorite.SetBinding(CheckBox.IsCheckedProperty, nameof(DrawingStudy.FAVORITE), BindingMode.TwoWay);

			var wordLabel = RenderLabel();
			wordLabel.SetBinding(Label.TextProperty, nameof(DrawingStudy.Word));
			wordLabel.SetBinding(Label.TextColorProperty, nameof(DrawingStudy.WordColor));
			wordLabel.SetBinding(VisualElement.OpacityProperty, nameof(DrawingStudy.Opacity));

			var pinyinLabel = RenderLabel();
			pinyinLabel.SetBinding(Label.TextProperty, nameof(DrawingStudy.Pinyin));
			pinyinLabel.SetBinding(Label.FontSizeProperty, nameof(DrawingStudy.TranscriptionSize));
			pinyinLabel.SetBinding(VisualElement.OpacityProperty, nameof(DrawingStudy.Opacity));
			pinyinLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(DrawingStudy.ShowPinyin));

			var translationsLabel = RenderLabel();
			translationsLabel.SetBinding(Label.TextProperty, nameof(DrawingStudy.Translations));
			translationsLabel.SetBinding(VisualElement.OpacityProperty, nameof(DrawingStudy.Opacity));
			translationsLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(DrawingStudy.ShowTranslation));

			var wordProgress = new ProgressBar { VerticalOptions = LayoutOptions.End };
			wordProgress.SetBinding(ProgressBar.ProgressProperty, nameof(DrawingStudy.Level));
			wordProgress.SetBinding(ProgressBar.ProgressColorProperty, nameof(DrawingStudy.ProgressColor));
			wordProgress.SetBinding(VisualElement.OpacityProperty, nameof(DrawingStudy.WordProgressOpacity));

			var pinyinProgress = new ProgressBar { VerticalOptions = LayoutOptions.End };
			pinyinProgress.SetBinding(ProgressBar.ProgressProperty, nameof(DrawingStudy.PinyinLevel));
			pinyinProgress.SetBinding(VisualElement.OpacityProperty, nameof(DrawingStudy.PinyinProgressOpacity));

			var content = new StackLayout { Padding = 0, Spacing = 0 };
			content.Children.Add(wordLabel);
			content.Children.Add(pinyinLabel);
			content.Children.Add(translationsLabel);
			content.Children.Add(wordProgress);
			content.Children.Add(pinyinProgress);
			// INCLUDED drives IsEnabled, so an item the exclude action marks as not included has
			// its content disabled.
			content.SetBinding(VisualElement.OpacityProperty, nameof(DrawingStudy.StudyStateOpacity));
			content.SetBinding(VisualElement.IsEnabledProperty, nameof(DrawingStudy.INCLUDED), BindingMode.TwoWay);

			var activityIndicator = RenderIAnimation();
			// The indicator both runs and shows only while the item's IsEditing is true.
			activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(DrawingStudy.IsEditing), BindingMode.TwoWay);
			activityIndicator.SetBinding(VisualElement.IsVisibleProperty, nameof(DrawingStudy.IsEditing), BindingMode.TwoWay);

			var bottomSeparator = new BoxView { HeightRequest = 1, VerticalOptions = LayoutOptions.End };
			bottomSeparator.SetBinding(VisualElement.IsVisibleProperty, nameof(DrawingStudy.IsBottomSeparatorVisible), BindingMode.TwoWay);

			var rightSeparator = new BoxView { WidthRequest = 1, HorizontalOptions = LayoutOptions.End };
			rightSeparator.SetBinding(VisualElement.IsVisibleProperty, nameof(DrawingStudy.IsRightSeparatorVisible), BindingMode.TwoWay);

			grid.Children.Add(background);
			grid.Children.Add(content);
			grid.Children.Add(favorite);
			grid.Children.Add(activityIndicator);
			grid.Children.Add(bottomSeparator);
			grid.Children.Add(rightSeparator);

			return grid;
		}

		/// <summary>
		/// Vertical offset and horizontal padding come from the Label and Thickness resources and
		/// fall back to 0; the Thickness gives equal left and right padding and no vertical
		/// padding.
		/// </summary>
		private static Label RenderLabel()
		{
			return new Label
			{
				TranslationX = 0,
				TranslationY = XamlHelper.Resources()[nameof(Label)] as double? ?? default,
				VerticalTextAlignment = TextAlignment.Center,
				Padding = new Thickness(
					XamlHelper.Resources()[nameof(Thickness)] as double? ?? default,
					0),
				FormattedText = new FormattedString(),
				HorizontalTextAlignment = TextAlignment.Start
			};
		}

		/// <summary>
		/// Size comes from the HeightRequest and WidthRequest resources, each 0 when missing or not
		/// a double.
		/// </summary>
		private static ActivityIndicator RenderIAnimation()
		{
			return new ActivityIndicator
			{
				HeightRequest = XamlHelper.Resources()[nameof(HeightRequest)] as double? ?? default,
				WidthRequest = XamlHelper.Resources()[nameof(WidthRequest)] as double? ?? default,
				HorizontalOptions = LayoutOptions.Start
			};
		}
	}
}
