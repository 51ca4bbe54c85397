/*
 * DrawView is the content view for the character-writing tab. Its two segments hold a local list
 * view and a server list view, each with a header card bound to its own HeaderData. BuildUI sets
 * up grouping, scroll hooks, search and header labels, and subscribes to the parent page's
 * Appearing and SelectedSegmentChanged events. The first appearance while tab 0 is active loads
 * the lists and may show the tutorial. Scrolling decides whether the floating FrameButtons and the
 * search separator are visible. UpdateMessages refreshes the header statistics from App.Settings
 * and App.ADO, resetting the daily counters when the date changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Badge.Plugin;
using Microsoft.AppCenter.Analytics;
using Chinese.Parts.Classes;
using SQLite;
using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;
using Syncfusion.ListView.XForms.Control.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Thickness = Xamarin.Forms.Thickness;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class DrawView : CustomContentView
    {
        /// <summary>
        /// True while the scrolled list has not moved past its header, less the floating buttons'
        /// height; ScrollChanged recomputes it and uses it to show or hide FrameButtons.
        /// </summary>
        private bool headerVisible = true;
        private DrawCharacterView drawCharacterView;
        private StudyCharacterView studyCharacterView;
        private bool handleDrawingListToggled = true;
        /// <summary>
        /// Local lists stay null until loaded; LoadCurrentElements skips its fallback while this is
        /// null.
        /// </summary>
        private List<DrawingList> lists;
        private ObservableCollection<DrawingList> listsView;
        /// <summary>
        /// Server lists stay null until first fetched; the segment handler fetches them only while
        /// this is still null.
        /// </summary>
        private List<DrawingList> listsServer;
        private ObservableCollection<DrawingList> listsViewServer;
        private DrawingList allElements;
        private DrawingList currentElements;
        private DrawingList knownElements;
        private DrawingList difficultElements;
        private DrawingList lastErrors;
        /// <summary>
        /// CheckTodayElements resets this entry's ENTRY_COUNT to 0 when the day changes, if it is
        /// set.
        /// </summary>
        private DrawingList todayElements;
        private DrawingList favoriteElements;
        /// <summary>
        /// Header data bound as the BindingContext of listViewLists; UpdateMessages,
        /// CheckLastSession, CheckTodayElements and SetProgressBars all write into it.
        /// </summary>
        private HeaderData listsHeaderData;
        /// <summary>
        /// Header data bound to listViewServerLists; UpdateServerLists reuses TodayValue to show
        /// the number of server lists.
        /// </summary>
        private HeaderData listsServerHeaderData;

        public StudyListView CurrentStudyListView { get; set; }

        public DoneSearchBar doneSearchBar { get; private set; }

        /// <summary>
        /// Set on the first OnAppearing that finds this tab active, so later appearances do not
        /// reload the lists.
        /// </summary>
        public bool loadedOnce;
        private bool searchOpen;
        private double searchBarHeight;

        /// <summary>
        /// The parent pages must be stored before BuildUI, which subscribes to ParentContentPage
        /// events and reads its SelectedSegment.
        /// </summary>
        public DrawView(CustomNavigationPage np, MainContentPage cp)
        {
            InitializeComponent();
            // OnAppearing compares this value with HomePage.Instance.Index to decide whether this
            // tab is the one showing.
            TabIndex = 0;
            ParentNavigationPage = np;
            ParentContentPage = cp;
            // The page title is copied to OriginalTitle before the view changes anything.
            cp.OriginalTitle = cp.Title;
            BuildUI();
        }

        private void BuildUI()
        {
            SetToolBarButtons(false, true);

            listViewLists.Type = typeof(MenuItem);
            // AllowDataShaping makes the grouping and sorting below apply again when items change.
            // Items are grouped first by MainGroup, then by GroupName, and sorted by NAME_SORT
            // inside each group.
            listViewLists.DataSource.LiveDataUpdateMode = LiveDataUpdateMode.AllowDataShaping;
            listViewLists.DataSource.GroupDescriptors.Add(new GroupDescriptor { PropertyName = "MainGroup" });
            listViewLists.DataSource.GroupDescriptors.Add(new GroupDescriptor { PropertyName = "GroupName" });
            listViewLists.DataSource.SortDescriptors.Add(new SortDescriptor { PropertyName = "NAME_SORT" });
            // A right swipe uncovers the edit panel.
            listViewLists.LeftSwipeTemplate = new DataTemplate(LoadSwipeTemplate);

            // Both list views send their scroll events to ScrollChanged along with the list that
            // scrolled, so visibility always follows the list that moved.
            SfListViewHelper.GetScrollView(listViewLists).Scrolled += (s, e) =>
            {
                ScrollChanged(listViewLists, e.ScrollY);
            };
            // On iOS both list grids get 8-unit side insets; other platforms use no padding.
            if (Device.RuntimePlatform == Device.iOS)
            {
                GridLocalLists.Padding = new Thickness(8, 0, 8, 0);
            }
            else
            {
                GridLocalLists.Padding = new Thickness(0, 0, 0, 0);
            }

            listViewServerLists.Type = typeof(MenuItem);
            // The server list uses the same two grouping levels but has no sort descriptor and
            // keeps the default live update mode.
            listViewServerLists.DataSource.GroupDescriptors.Add(new GroupDescriptor { PropertyName = "MainGroup" });
            listViewServerLists.DataSource.GroupDescriptors.Add(new GroupDescriptor { PropertyName = "GroupName" });
            SfListViewHelper.GetScrollView(listViewServerLists).Scrolled += (s, e) =>
            {
                ScrollChanged(listViewServerLists, e.ScrollY);
            };
            if (Device.RuntimePlatform == Device.iOS)
            {
                GridServerLists.Padding = new Thickness(8, 0, 8, 0);
            }
            else
            {
                GridServerLists.Padding = new Thickness(0, 0, 0, 0);
            }

            // Exposes the XAML search bar to other code through the doneSearchBar property.
            doneSearchBar = searchBar;
            searchBar.AlwaysShowCancelButton = true;
            searchBar.Placeholder = Localization.Language[App.Language].Search;
            // The bar starts unfocused with its cancel button hidden, and the cancel button hides
            // again whenever the text is empty.
            searchBar.Unfocus();
            searchBar.HideCancelButton?.Invoke();
            searchBar.HideCancelButtonOnTextEmpty = true;
            // Cancel always hides the button; only on phones without a notch does it also collapse
            // the search area through ToggleSearch.
            searchBar.CancelButtonPressed = async () =>
            {
                searchBar.HideCancelButton?.Invoke();
                if (!Utils.IsTablet() && !Utils.HasNotch())
                {
                    await ToggleSearch();
                }
            };

            // Android gets flat, theme-colored backgrounds and visible scroll bars. Other
            // platforms set the search grid's height from the search bar and use a brush resource
            // for the button frame.
            if (Device.RuntimePlatform == Device.Android)
            {
                listViewLists.IsScrollBarVisible = true;
                listViewServerLists.IsScrollBarVisible = true;

                ButtonFrame.HasShadow = false;
                ButtonFrame.BackgroundColor = App.IsDarkTheme ? (Color)Application.Current.Resources["modalBackgroundColor"] : Color.White;

                SearchSeparator.IsLight = false;
                gridSearch.BackgroundColor = App.IsDarkTheme ? (Color)Application.Current.Resources["modalBackgroundColor"] : Color.White;

                if (Utils.IsTablet())
                {
                    SeparatorDivider.IsVisible = true;
                }
            } 
            else
            {
                gridSearch.HeightRequest = searchBar.Height;
                ButtonFrame.Background = (Brush)Application.Current.Resources["cardTopBrush2"];
            }

            // Segment switches go to ParentContentPageOnSelectedSegmentChanged, which swaps the
            // visible grid.
            ParentContentPage.SelectedSegmentChanged += ParentContentPageOnSelectedSegmentChanged;

            listsHeaderData = new HeaderData();
            // Phones without a notch get a 4-unit top margin on the header.
            if (!Utils.IsTablet() && !Utils.HasNotch())
            {
                listsHeaderData.TopMargin = new Thickness(0, 4, 0, 0);
            }
            // Texts come from the Localization table for the current App.Language; SetProgressBars
            // and UpdateMessages overwrite some of them later.
            listsHeaderData.ButtonLabel = Localization.Language[App.Language].Writing;
            listsHeaderData.ButtonReviseLabel = Localization.Language[App.Language].Revise;
            listsHeaderData.TodayTitle = Localization.Language[App.Language].Today;
            listsHeaderData.CurrentTitle = Localization.Language[App.Language].CurrentItemsShort;
            listsHeaderData.LastTitle = Localization.Language[App.Language].LastWritten;
            listsHeaderData.ProgressLabelTitle1 = Localization.Language[App.Language].Write;
            listsHeaderData.ProgressLabelTitle2 = Localization.Language[App.Language].Tones;
            listsHeaderData.LastLengthTitle = Localization.Language[App.Language].LastPracticeLength;
            listsHeaderData.Button3Label = null;
            listViewLists.BindingContext = listsHeaderData;

            listsServerHeaderData = new HeaderData();
            if (!Utils.IsTablet() && !Utils.HasNotch())
            {
                listsServerHeaderData.TopMargin = new Thickness(0, 4, 0, 0);
            }
            // The server header uses different fields: Label1 for the title and CurrentTitle for
            // the request-list text.
            listsServerHeaderData.Label1 = Localization.Language[App.Language].ServerAvailableLists;
            listsServerHeaderData.CurrentTitle = Localization.Label.RequestList;

            listViewServerLists.BindingContext = listsServerHeaderData;

            ButtonWrite.Text = Localization.Language[App.Language].Writing;
            ButtonRevise.Text = Localization.Language[App.Language].Revise;
            LabelServerUnavailable.Text = Localization.Label.ServerUnavailable;
            
            // The Appearing handler is an async lambda, so the event returns without waiting for
            // the load.
            ParentContentPage.Appearing += async (s, e) => await OnAppearing();
        }

        /// <summary>
        /// Runs its body only once, and only while this tab is the selected home tab; if the page
        /// appears while another tab is active, nothing happens until a later appearance.
        /// </summary>
        public async Task OnAppearing()
        {
            if (!loadedOnce && HomePage.Instance.Index == TabIndex)
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    FrameButtons.Margin = new Thickness(8, 0, 8, 0);
                }
                else
                {
                    FrameButtons.Margin = new Thickness(0, 0, 0, 0);
                }
                // FrameButtons start hidden because the header is in view at the top of the list;
                // ScrollChanged shows them once the header scrolls away.
                FrameButtons.IsVisible = false;

                headerVisible = true;
                loadedOnce = true;
                // LoadLists must finish before UpdateView so that the list view shows the loaded
                // data.
                await LoadLists(null);
                listViewLists.UpdateView();

                // The tutorial is posted to the main thread instead of awaited, so OnAppearing
                // finishes without waiting for the modal.
                Device.BeginInvokeOnMainThread(async () => await ShowTutorial());
            }
        }

        // Tutorial
        private async Task ShowTutorial()
        {
            // Shows the writing introduction once, as a small modal form sheet that is animated
            // only on iOS.
            if (!App.Settings.TutorialDrawView)
            {
                var page = new MainContentPage(true, AppTab.None)
                {
                    SeparatorVisibility = SeparatorVisibility.None
                };
                var views = new List<Tutorial>
                {
                    Tutorial.Tutorials[TutorialParts.IntroductionWriting]
                };
                var tv = new TutorialView(ParentNavigationPage, page, views);
                page.Content = tv;
                await Navigation.PushModalAsync(new CustomNavigationPage(page, false, true)
                { RemoveSeparator = true, IsFormSheet = true, IsModal = true, IsSmall = true }, Device.RuntimePlatform == Device.iOS);

                // The flag is set and saved after PushModalAsync returns, so the tutorial is not
                // shown again even if the modal is closed at once.
                App.Settings.TutorialDrawView = true;
                await App.Settings.Save();
            }
        }
        
        /// <summary>
        /// The database read runs on a worker thread, and the badge update is posted back to the
        /// main thread. The badge shows the number of current elements, or 0 when badges are
        /// disabled.
        /// </summary>
        public async Task LoadCurrentElements()
        {
            await Task.Run(() =>
            {
                List<string> elements = App.ADO.GetCurrentElements();
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (App.Settings.BadgeEnabled)
                    {
                        CrossBadge.Current.SetBadge(elements.Count);
                    }
                    else
                    {
                        CrossBadge.Current.SetBadge(0);
                    }
                });

                // When no current elements exist but at least one list of type List is toggled,
                // the code rebuilds the current selection from the studies of those lists and
                // stores its size in CurrentElementsCount.
                if (lists != null)
                {
                    if ((elements?.Count ?? 0) == 0)
                    {
                        if (lists?.Count > 0)
                        {
                            if (lists.Exists(x => x.ListType == DrawingListType.List && x.IsToggled))
                            {
                                List<DrawingStudy> studyList = new List<DrawingStudy>();
                                // Builds a parenthesised id list for GetDrawingStudies. For
                                // toggled ids 3 and 7 it becomes "(3,7)": no comma comes before
                                // the first id, because toggled still equals "(" at that point.
                                string toggled = "(";
                                foreach (DrawingList l in lists.Where(x => x.ListType == DrawingListType.List && x.IsToggled))
                                {
                                    toggled += (toggled == "(" ? "" : ",") + l.LIST_ID.ToString();
                                }
                                toggled += ")";
                                List<DrawingStudy> list = App.ADO.GetDrawingStudies(null, false, null, toggled, false);
                                // The studies are shuffled before the included ones are kept, so
                                // LoadWordList receives them in random order.
                                list = Utils.RandomPermutation(list).ToList();
                                studyList.AddRange(list.Where(x => x.INCLUDED));

                                if (studyList.Count > 0)
                                {
                                    List<DrawingStudy> currentList = new List<DrawingStudy>();
                                    // All included studies start in restList; currentList and
                                    // finalList start empty and are filled by LoadWordList through
                                    // ref.
                                    List<DrawingStudy> restList = new List<DrawingStudy>(studyList);
                                    List<DrawingStudy> finalList = new List<DrawingStudy>();
                                    Utils.LoadWordList(ref currentList, ref restList, ref finalList, StudyElement.Current, true);
                                    App.Settings.CurrentElementsCount = finalList.Count;
                                    // The save is started without waiting for it, so the worker
                                    // thread does not wait for the disk write.
                                    Utils.Forget(App.Settings.Save());
                                }
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// headerVisible is read from the list's own scroll view. For example, with
        /// HeaderViewHeight 300 and a 50-high FrameButtons, the header counts as visible while
        /// ScrollY is at most 246.
        /// </summary>
        private void ScrollChanged(CustomListView listView, double scrollY)
        {
            headerVisible = listView.GetScrollView().ScrollY <= this.listsHeaderData.HeaderViewHeight - FrameButtons.Height - 4;
            // The separator value set here is only provisional: for segments 0 and 1, the block at
            // the end of the method sets it again and decides the final value.
            if (scrollY > 0)
            {
                if ((ParentContentPage.SelectedSegment == 0 && listView == listViewLists && !FrameButtons.IsVisible) ||
                    (ParentContentPage.SelectedSegment == 1 && listView == listViewServerLists))
                {
                    SearchSeparator.IsVisible = true;
                }
                else
                {
                    SearchSeparator.IsVisible = Device.RuntimePlatform != Device.iOS;
                }
            }
            else
            {
                SearchSeparator.IsVisible = Device.RuntimePlatform != Device.iOS;
            }

            // On the local segment the floating buttons appear once the header has scrolled out of
            // view; on the server segment they always stay hidden.
            if (ParentContentPage.SelectedSegment == 0)
            {
                if (!headerVisible)
                {
                    ShowHideButtons(true);
                }
                else
                {
                    ShowHideButtons(false);
                }
            }
            else if (ParentContentPage.SelectedSegment == 1)
            {
                FrameButtons.IsVisible = false;
            }

            // Final separator rule. On segment 0 it shows only when the list is scrolled and the
            // header is still visible. On segment 1 it shows whenever the server list is scrolled.
            // Otherwise it falls back to the platform default: shown off iOS, hidden on iOS.
            if (ParentContentPage.SelectedSegment == 0)
            {
                if (listViewLists.GetScrollView().ScrollY > 0 && headerVisible)
                {
                    SearchSeparator.IsVisible = true;
                }
                else
                {
                    SearchSeparator.IsVisible = Device.RuntimePlatform != Device.iOS;
                }
            }
            else if (ParentContentPage.SelectedSegment == 1)
            {
                if (listViewServerLists.GetScrollView().ScrollY > 0)
                {
                    SearchSeparator.IsVisible = true;
                }
                else
                {
                    SearchSeparator.IsVisible = Device.RuntimePlatform != Device.iOS;
                }
            }
        }

        /// <summary>
        /// When showing, the buttons appear and the separator on segment 0 takes the platform
        /// default. When hiding, the separator shows if the active list is scrolled down, and
        /// otherwise takes the platform default.
        /// </summary>
        private void ShowHideButtons(bool show)
        {
            if (show)
            {
                if (ParentContentPage.SelectedSegment == 0)
                {
                    SearchSeparator.IsVisible = Device.RuntimePlatform != Device.iOS;
                }
                FrameButtons.IsVisible = true;
            }
            else
            {
                FrameButtons.IsVisible = false;
                if (ParentContentPage.SelectedSegment == 0)
                {
                    if (listViewLists.GetScrollView().ScrollY > 0)
                    {
                        SearchSeparator.IsVisible = true;
                    }
                    else
                    {
                        SearchSeparator.IsVisible = Device.RuntimePlatform != Device.iOS;
                    }
                }
                else if (ParentContentPage.SelectedSegment == 1)
                {
                    if (listViewServerLists.GetScrollView().ScrollY > 0)
                    {
                        SearchSeparator.IsVisible = true;
                    }
                    else
                    {
                        SearchSeparator.IsVisible = Device.RuntimePlatform != Device.iOS;
                    }
                }
            }
        }
        
        /// <summary>
        /// async void because it is an event handler. Both grids are hidden first, and the chosen
        /// grid is shown only after ScrollChanged has recomputed the button and separator state for
        /// its list.
        /// </summary>
        private async void ParentContentPageOnSelectedSegmentChanged(object sender, int e)
        {
            SetIsEnabled(true);

            GridLocalLists.IsVisible = false;
            GridServerLists.IsVisible = false;
            SetToolBarButtons(false, false);
            
            if (ParentContentPage.SelectedSegment == 0)
            {
                ScrollChanged(listViewLists, listViewLists.GetScrollView().ScrollY);

                GridLocalLists.IsVisible = true;
            }
            else if (ParentContentPage.SelectedSegment == 1)
            {
                // Tracks the event under a fixed French label, whatever App.Language is, so
                // analytics names stay the same across interface languages.
                Analytics.TrackEvent(Localization.Language[Languages.French].Study + " : Listes téléchargeables");

                ScrollChanged(listViewServerLists, listViewServerLists.GetScrollView().ScrollY);
                GridServerLists.IsVisible = true;
                // The first time the server segment is shown, listsServer is still null, which
                // starts the fetch; later switches reuse the loaded lists.
                if (listsServer == null)
                {
                    await UpdateServerLists(true);
                }
            }

            // Applies the current selection again for the now-visible list, but only when that
            // list has entries.
            if (ParentContentPage.SelectedSegment == 0)
            {
                if (lists?.Count > 0)
                {
                    await SetListViewEntry(true, listViewLists.SelectedItem as DrawingList, true);
                }
            }
            else
            {
                if (listsServer?.Count > 0)
                {
                    await SetListViewEntry(true, listViewServerLists.SelectedItem as DrawingList, true);
                }
            }
        }

        /// <summary>
        /// Posts to the main thread because it updates bound header properties and the list view.
        /// It reads listsServer.Count, so listsServer must already be loaded.
        /// </summary>
        private void UpdateServerLists()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                listViewServerLists.UpdateView();
                listsServerHeaderData.Label2 = string.Format(Localization.Language[App.Language].ServerAvailableListsCount, listsServer.Count);
                listsServerHeaderData.TodayValue = listsServer.Count.ToString();
                listViewServerLists.RefreshView();
            });
        }
        
        /// <summary>
        /// Order matters: the session label is built first, then CurrentElementsCount is copied
        /// from App.ADO, and Label2 is formatted from that count. Periods are removed from the
        /// format text, and "s" is added to the noun when the count is above 1, so a count of 3
        /// gives the plural form.
        /// </summary>
        public async Task UpdateMessages()
        {
            await CheckLastSession();

            App.Settings.CurrentElementsCount = App.ADO.CurrentElements.Count;
            
            listsHeaderData.Label2Visible = false;
            listsHeaderData.Label2 = string.Format(
                Localization.Language[App.Language].NotificationMessage.Replace(".", ""),
                App.Settings.CurrentElementsCount,
                Localization.Language[App.Language].NotificationCharacter + (App.Settings.CurrentElementsCount > 1 ? "s" : ""));

            listsHeaderData.ButtonLabel = Localization.Language[App.Language].Writing;
            listsHeaderData.ButtonReviseLabel = Localization.Language[App.Language].Revise;

            // The daily counters are checked and possibly reset before the current-elements values
            // are written to the header.
            await CheckTodayElements();

            listsHeaderData.CurrentVisible = true;
            listsHeaderData.CurrentTitle = Localization.Language[App.Language].CurrentItemsShort;
            listsHeaderData.CurrentValue = App.ADO.CurrentElements.Count.ToString();
            listsHeaderData.CurrentTapVisible = App.ADO.CurrentElements.Count > 0;

            // ElapsedTime is read as ticks, and only the Hours, Minutes and Seconds parts are
            // formatted, each as two digits.
            TimeSpan time = new TimeSpan(App.Settings.ElapsedTime);
            listsHeaderData.LastLengthValue = $"{time.Hours:00}:{time.Minutes:00}:{time.Seconds:00}";
        }

        /// <summary>
        /// Does nothing until the header data exists. Whole hours since LastStudyDate are counted
        /// by truncation: 2.7 hours gives 2, shown as "2 " plus the plural of Hour. Under one hour
        /// it uses NotificationTitle2, and with no recorded date it uses NotificationNeverStarted.
        /// </summary>
        public async Task CheckLastSession()
        {
            if (listsHeaderData != null)
            {
                if (App.Settings.LastStudyDate.HasValue)
                {
                    DateTime date = App.Settings.LastStudyDate.Value;
                    TimeSpan elapsed = (DateTime.Now - date);
                    int value = (int)elapsed.TotalHours;
                    if (value >= 1)
                    {
                        listsHeaderData.Label1Visible = true;
                        listsHeaderData.Label1 = string.Format(
                            Localization.Language[App.Language].NotificationTitle.Replace(".", ""),
                            value + " " + Localization.Language[App.Language].Hour + (value > 1 ? "s" : ""));
                    }
                    else
                    {
                        listsHeaderData.Label1Visible = true;
                        listsHeaderData.Label1 = Localization.Language[App.Language].NotificationTitle2;
                    }
                }
                else
                {
                    listsHeaderData.Label1 = Localization.Language[App.Language].NotificationNeverStarted;
                    listsHeaderData.Label1Visible = true;
                }
            }
        }

        /// <summary>
        /// The day key is today's short date string. When it differs from the stored TodayDate, the
        /// key is updated and the written count and all session totals are reset to zero.
        /// </summary>
        public async Task CheckTodayElements()
        {
            if (listsHeaderData != null)
            {
                listsHeaderData.TodayVisible = true;
                listsHeaderData.TodayTitle = Localization.Language[App.Language].Today;
                if (App.Settings.TodayDate != DateTime.Today.ToShortDateString())
                {
                    App.Settings.TodayDate = DateTime.Today.ToShortDateString();
                    App.Settings.TodayWritten = 0;
                    if (todayElements != null)
                    {
                        todayElements.ENTRY_COUNT = 0;
                    }
                    listsHeaderData.TodayValue = "0";
                    App.Settings.SessionsCount = 0;
                    App.Settings.SessionsIncorrectElements = "";
                    App.Settings.SessionsToneElements = "";
                    App.Settings.SessionsTimeElapsed = 0;
                    App.Settings.SessionsTotalWritingRight = 0;
                    App.Settings.SessionsTotalWritingWrong = 0;
                    App.Settings.SessionsTotalPinyinRight = 0;
                    App.Settings.SessionsTotalPinyinWrong = 0;
                }

                // FreeWriting is reset whenever FreeWritingDate is not today; FreeWritingDate
                // itself is not changed here.
                if (App.Settings.FreeWritingDate != DateTime.Today.ToShortDateString())
                {
                    App.Settings.FreeWriting = 0;
                }

                // The settings are saved before the header shows the count; the tap area becomes
                // active only when something was written today.
                App.Settings.TodayElementsCount = App.Settings.TodayWritten;
                await App.Settings.Save();
                listsHeaderData.TodayValue = App.Settings.TodayElementsCount.ToString();
                listsHeaderData.TodayTapVisible = App.Settings.TodayElementsCount > 0;
            }
        }

        /// <summary>
        /// A single progress bar is used when tones are not learned or the two progressions are
        /// combined; the second column then collapses to zero width. Otherwise the two bars share
        /// the width, one for writing and one for tones.
        /// </summary>
        public void SetProgressBars(bool fromParameters = false)
        {
            if (!App.Settings.LearnTone || App.Settings.CombineProgression)
            {
                listsHeaderData.Progress2Visible = false;
                listsHeaderData.ColumnProgress = new GridLength(0, GridUnitType.Absolute);
                listsHeaderData.ProgressLabelTitle1 = Localization.Language[App.Language].Progress;
            }
            else
            {
                listsHeaderData.ProgressLabelTitle1 = Localization.Language[App.Language].Write;
                listsHeaderData.ProgressLabelTitle2 = Localization.Language[App.Language].Tones;
                listsHeaderData.ColumnProgress = new GridLength(1, GridUnitType.Star);
                if (App.Settings.LearnTone)
                {
                    listsHeaderData.Progress2Visible = true;
                    listsHeaderData.Progress1ColumnSpan = 1;
                }
                else
                {
                    listsHeaderData.Progress2Visible = false;
                    listsHeaderData.Progress1ColumnSpan = 2;
                }
            }
            // Only combined progression with tones gives the first bar the level color; every
            // other case uses the writing color.
            if (App.Settings.CombineProgression && App.Settings.LearnTone)
            {
                listsHeaderData.Progress1Color = (Color)Application.Current.Resources["levelColor"];
            }
            else
            {
                listsHeaderData.Progress1Color = (Color)Application.Current.Resources["writingColor"];
            }
            listsHeaderData.Progress2Color = (Color)Application.Current.Resources["pinyinColor"];

            // Called after a settings change: the selected entry of the visible list is applied
            // again without waiting for it.
            if (fromParameters)
            {
                if (ParentContentPage.SelectedSegment == 0)
                {
                    Utils.Forget(SetListViewEntry(false, listViewLists.SelectedItem as DrawingList, true));
                }
                else
                {
                    Utils.Forget(SetListViewEntry(false, listViewServerLists.SelectedItem as DrawingList, true));
                }
            }
        }
    }
}
