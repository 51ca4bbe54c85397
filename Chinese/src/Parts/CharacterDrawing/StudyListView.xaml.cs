/*
 * Shows one drawing study list in two segments, items and characters, and switches between them
 * with a segmented tab. The constructor registers the list templates and calls BuildUI, which sets
 * up the search bar for each platform and calls SetUI to fill the shared headerData from
 * DrawingList. Content is loaded only when the parent page first appears: LoadPage loads either
 * the local words or the server list and then builds the toolbar through SetToolbarItemsButtons.
 * Refresh swaps in another DrawingList and repeats SetUI and LoadPage, then refreshes the selected
 * tab. The static CurrentStudyListView, loadedOnce, currentUuid and headerData carry state between
 * these steps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Forms9Patch;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Buttons;
using Chinese.Parts.Classes;
using Chinese.Parts.CharacterDrawing.Views;

namespace Chinese.Parts.CharacterDrawing
{
    public partial class StudyListView : CustomContentView
    {
        #region Public variables

        /// <summary>
        /// The list whose type, local or server flag and update flag decide the header buttons,
        /// grouping and toolbar items; Refresh replaces it.
        /// </summary>
        public DrawingList DrawingList { get; set; }

        #endregion

        #region Private variables

        private Dictionary<DrawingStudy, bool> wordsBackup;
        private Dictionary<DrawingStudy, bool> charactersBackup;
        private List<DrawingStudy> characters;
        private ObservableCollection<DrawingStudy> charactersView;
        private List<SfSegmentItem> segments;
        private StringBuilder sbWords = new StringBuilder();
        /// <summary>
        /// Points to the instance shown last; it is set each time the parent page appears and on
        /// every Refresh.
        /// </summary>
        public static StudyListView CurrentStudyListView { get; set; }
        private List<DrawingStudy> words;
        private ObservableCollection<DrawingStudy> wordsView;
        private List<string> serverWordList;
        /// <summary>
        /// Header state bound to listViewWords at the end of SetUI; it is created only once, so
        /// later SetUI calls change the same object.
        /// </summary>
        private HeaderData headerData;
        private DownloadStudyListView editionView;
        private BubblePopup bubble = null;
        /// <summary>
        /// Lets the Appearing handler call LoadPage only the first time; Refresh calls LoadPage
        /// directly whatever this holds.
        /// </summary>
        private bool loadedOnce = false;
        private bool IsCharactersOnly;
        private bool downloading;
        private bool isWordDetailsViewOpened;
        private bool searchOpen = false;
        private double searchBarHeight = 0;

        /// <summary>
        /// A new GUID is made for each load of a local list and passed to LoadWords and
        /// TabViewSelectionChanged; for server lists LoadPage does not assign it, so it keeps its
        /// last value, null if none was set.
        /// </summary>
        private string currentUuid;

        #endregion

        #region Constructor

        public StudyListView(CustomNavigationPage np, MainContentPage cp, DrawingList list)
        {
            // Must run first, because the XAML-named controls used below stay null until the
            // markup is loaded.
            InitializeComponent();

            // The group headers, items and swipe panel that the code builds.
            Resources["GroupHeaderTemplate"] = new DataTemplate(LoadDataTemplate);
            // The check header loader is given this view as root so its headers can reach this
            // instance.
            Resources["GroupHeaderCheckTemplate"] = new DataTemplate(() => new GroupHeaderCheckTemplateLoader { root = this }.LoadDataTemplate());
            // One item template is shared by both lists, and all four platform and type keys point
            // to the same instance, so any resource lookup by those keys gets the same layout.
            var itemTemplate = new DataTemplate(() => new StudyItemTemplate().LoadDataTemplate());
            Resources["AndroidWordTemplate"] = itemTemplate;
            Resources["iOSWordTemplate"] = itemTemplate;
            Resources["AndroidCharacterTemplate"] = itemTemplate;
            Resources["iOSCharacterTemplate"] = itemTemplate;
            listViewWords.GroupHeaderTemplate = (DataTemplate)Resources["GroupHeaderTemplate"];
            listViewCharacters.ItemTemplate = itemTemplate;
            // Only the words list gets a left swipe panel; the characters list has none set here.
            listViewWords.LeftSwipeTemplate = CreateSwipeTemplate();

            ParentNavigationPage = np;
            ParentContentPage = cp;
            DrawingList = list;

            // BuildUI reads ParentContentPage and DrawingList, so these assignments have to come
            // before it.
            BuildUI();
        }

        #endregion

        #region UI

        // Initialize the UI of the page
        private void BuildUI()
        {
            if (Device.RuntimePlatform == Device.iOS)
                TabViewSeparator1.IsVisible = false;

            listViewWords.Type = typeof(MenuItem);
            listViewCharacters.Type = typeof(MenuItem);

            // The Syncfusion helper returns each list's inner scroll view, and both lists report
            // to the same OnScrolled handler.
            var scrollView1 = Syncfusion.ListView.XForms.Control.Helpers.SfListViewHelper.GetScrollView(listViewWords);
            scrollView1.Scrolled += OnScrolled;
            var scrollView2 = Syncfusion.ListView.XForms.Control.Helpers.SfListViewHelper.GetScrollView(listViewCharacters);
            scrollView2.Scrolled += OnScrolled;

            // Both lists start with empty collections so they have a non-null source until
            // LoadPage fills them.
            listViewWords.ItemsSource = new ObservableCollection<DrawingStudy>(new List<DrawingStudy>());
            listViewCharacters.ItemsSource = new ObservableCollection<DrawingStudy>(new List<DrawingStudy>());

            searchBar.Placeholder = Localization.Language[App.Language].Search;
            searchBar.IsDictionary = false;
            searchBar.AlwaysShowCancelButton = true;
            searchBar.HideCancelButtonOnTextEmpty = true;

            // Cancel always hides the cancel button; on phones it also collapses the search area
            // through ToggleSearch, while on tablets the bar stays open.
            searchBar.CancelButtonPressed = async () =>
            {
                searchBar.HideCancelButton?.Invoke();
                if (!Utils.IsTablet())
                    await ToggleSearch();
            };

            // On Android the search grid is shown at once with its separator, and its background
            // follows the theme, modal color when dark and white otherwise.
            if (Utils.Device.OS == Utils.TargetPlatform.Android)
            {
                gridSearch.BackgroundColor = Color.Transparent;
                GridTabView.Margin = 0;
                TabViewSeparator1.IsLight = false;
                TabViewSeparator2.IsLight = false;
                LabelCharacterInfo.TextColor = Utils.TintColor;

                gridSearch.BackgroundColor = App.IsDarkTheme ? (Color)Application.Current.Resources["modalBackgroundColor"] : Color.White;
                searchBar.Opacity = 1;
                searchBar.ClearValue(VisualElement.HeightRequestProperty);
                SearchBarSeparator.IsVisible = true;
            }
            else
            {
                // Setting and then clearing the text makes the platform create the cancel button;
                // any exception is ignored, and the button is hidden again right away.
                try
                {
                    // This allow to create the cancel button
                    searchBar.Text = Localization.Language[App.Language].Search;
                    searchBar.Text = null;
                    searchBar.Unfocus();
                    searchBar.HideCancelButton?.Invoke();
                }
                catch { }
            }

            // Counts use the micro size minus two points, so a micro size of 12 gives 10.
            var fontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Xamarin.Forms.Label)) - 2;
            LabelWordCount.FontSize = fontSize;
            LabelCharacterCount.FontSize = fontSize;
            LabelCharacterCount2.FontSize = fontSize;
            // Drops the last character of the tutorial text; a 10-character text keeps its first
            // 9.
            LabelItemsIncluded.Text = Localization.Label.TutorialStudyListInclusions.Substring(0,
                Localization.Label.TutorialStudyListInclusions.Length - 1);
            // SetUI is async void, so BuildUI goes on before SetUI's awaited list informations
            // finish.
            SetUI();

            // Loading waits for the page's first appearance; later appearances only set
            // CurrentStudyListView again.
            ParentContentPage.Appearing += async (s, e) =>
            {
                CurrentStudyListView = this;
                if (!loadedOnce)
                    await LoadPage();
            };
        }

        // Set UI informations
        private async void SetUI()
        {
            if (headerData == null)
                headerData = new HeaderData();

            // On tablets ShowProgressionButtons is left as it was; on phones it is true only for
            // List, All and Favorites lists.
            if (!Utils.IsTablet())
            {
                if ((DrawingList.ListType == DrawingListType.List) ||
                    (DrawingList.ListType == DrawingListType.All) ||
                    (DrawingList.ListType == DrawingListType.Favorites))
                {
                    headerData.ShowProgressionButtons = true;
                }
                else
                {
                    headerData.ShowProgressionButtons = false;
                }
            }

            // Button3 is reset on every call, so it shows again only for a local list with an
            // update available.
            headerData.Button3Visible = false;
            headerData.Button3Enabled = false;
            if (DrawingList.IsLocalList)
            {
                headerData.ButtonLabel = Localization.Language[App.Language].Writing;
                headerData.ButtonReviseLabel = Localization.Language[App.Language].Revise;

                ButtonCheckDoneExclusions.Text = Localization.Language[App.Language].Cancel;

                if (DrawingList.UpdateAvailable)
                {
                    headerData.Button3Label = Localization.Language[App.Language].Update;
                    headerData.Button3Visible = true;
                    headerData.Button3Enabled = true;
                }
                headerData.AddedLevel = DrawingList.AddedLevel;
            }
            else
            {
                // Server lists hide element 1 and the switch and show button 2, which reads
                // "Update" when an update is available and offers the audio download otherwise.
                headerData.Element1Visible = false;
                headerData.SwitchVisible = false;
                headerData.Button2Visible = true;

                if (!DrawingList.UpdateAvailable)
                    headerData.Button2Label = Localization.Language[App.Language].DownloadAudio;
                else
                    headerData.Button2Label = Localization.Language[App.Language].Update;
            }

            headerData.IsBottomSeparatorVisible = false;

            // Lists of other types than List take their icon from DrawingList, and grouping is
            // cleared first so repeated SetUI calls do not stack descriptors; only Errors lists
            // are then grouped by GroupNameError.
            if (DrawingList.ListType != DrawingListType.List)
            {
                headerData.Icon = DrawingList.Icon;
                headerData.IconText = DrawingList.IconText;
                headerData.IsIconVisible = DrawingList.IsIconVisible;
                headerData.IconColor = DrawingList.IconColor;
                headerData.IconBackgroundColor = DrawingList.IconBackgroundColor;

                listViewWords.DataSource.GroupDescriptors.Clear();

                if (DrawingList.ListType == DrawingListType.Errors)
                {
                    listViewWords.DataSource.GroupDescriptors.Add(new Syncfusion.DataSource.GroupDescriptor()
                    {
                        PropertyName = "GroupNameError"
                    });
                    headerData.IsBottomSeparatorVisible = false;
                }
            }
            else
            {
                headerData.IsIconVisible = false;
                // The cloud mark appears only for a local list that has a non-empty UUID.
                headerData.ShowCloud = DrawingList.IsLocalList && !string.IsNullOrEmpty(DrawingList.UUID);
            }
            SetProgressBars(false);

            // Awaited so the list informations are set before the columns are laid out.
            await SetDrawingListInformations(false);
            SetListViewColumns();

            // Element1Visible is shown for local lists and stays hidden for server lists.
            headerData.Element1Visible = DrawingList.IsLocalList;
            headerData.Icon = DrawingList.Icon;
            headerData.IconText = DrawingList.IconText;
            headerData.TintColor = DrawingList.TintColor;
            listViewWords.BindingContext = headerData;

            // Hide Important inclusions popup as default
            GridExclusions.IsVisible = false;
            // Taken before the segments are rebuilt: if GridCharactersInfo is visible, the
            // selection is set back to the first segment below.
            bool changedTab = GridCharactersInfo.IsVisible;

            var fontSizeSegments = Device.GetNamedSize(NamedSize.Medium, typeof(Forms9Patch.Label));
            if (Device.RuntimePlatform == Device.Android)
            {
                fontSizeSegments = (double)Application.Current.Resources["segmentFont"];
                LabelCharacterInfo.FontSize = fontSizeSegments;
            }
            // Rebuilt on each call; index 0 is the items segment and index 1 the characters
            // segment.
            segments = new List<SfSegmentItem>() {
                new SfSegmentItem(){ Text = Localization.Language[App.Language].Items, FontAttributes = FontAttributes.Bold, FontSize = fontSizeSegments },
                new SfSegmentItem(){ Text = Localization.Language[App.Language].Characters, FontAttributes = FontAttributes.Bold, FontSize = fontSizeSegments }
            };
            if (Device.RuntimePlatform == Device.Android)
            {
                TabView.CornerRadius = 0;
            }

            TabView.ItemsSource = new ObservableCollection<SfSegmentItem>(segments);
            TabView.VisibleSegmentsCount = 2;
            // -1 means nothing is selected yet, as on the first call.
            if ((TabView.SelectedIndex == -1) || changedTab)
                TabView.SelectedIndex = 0;

            LabelCharacterInfo.Text = Localization.Language[App.Language].Items;

            // On iOS the dark theme uses a fixed grey and the light theme the shared list item
            // color; the other platforms take the styling branch below.
            if (Device.RuntimePlatform == Device.iOS)
                GridCharactersInner.BackgroundColor = App.IsDarkTheme ? Color.FromHex("#5B5B60") : (Color)Application.Current.Resources["listViewItemBackgroundColor"];
            else
            {
                listViewWords.BackgroundColor = (Color)Application.Current.Resources["listViewItemBackgroundColor"];
                listViewCharacters.BackgroundColor = (Color)Application.Current.Resources["listViewItemBackgroundColor"];
                GridExclusions.Background = null;
                GridExclusions.BackgroundColor = App.IsDarkTheme ? (Color)Application.Current.Resources["modalBackgroundColor"] : Color.White;
                FrameExclusions.Background = null;
                FrameExclusions.BackgroundColor = App.IsDarkTheme ? (Color)Application.Current.Resources["modalBackgroundColor"] : Color.White;
                FrameExclusions.Margin = 4.0;
                GridCharactersInner.BackgroundColor = (Color)Application.Current.Resources["groupTitleBackgroundColor"];
                listViewWords.IsScrollBarVisible = true;
                listViewCharacters.IsScrollBarVisible = true;

                ButtonCheckAllExclusions.Text = Localization.Label.CheckAll;
                ButtonCheckAllExclusions.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Forms9Patch.Label));
                // Clearing the width request lets each button size to its text, with its image
                // placed above the label.
                ButtonCheckAllExclusions.ClearValue(WidthRequestProperty);
                ButtonCheckAllExclusions.ContentLayout = new Xamarin.Forms.Button.ButtonContentLayout(Xamarin.Forms.Button.ButtonContentLayout.ImagePosition.Top, 0);
                ButtonCheckAllExclusions.Padding = 0;

                ButtonUncheckAllExclusions.Text = Localization.Label.UncheckAll;
                ButtonUncheckAllExclusions.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Forms9Patch.Label));
                ButtonUncheckAllExclusions.ClearValue(WidthRequestProperty);
                ButtonUncheckAllExclusions.ContentLayout = new Xamarin.Forms.Button.ButtonContentLayout(Xamarin.Forms.Button.ButtonContentLayout.ImagePosition.Top, 0);
                ButtonUncheckAllExclusions.Padding = 0;

                ButtonSortExclusions.Text = Localization.Label.SortAll;
                ButtonSortExclusions.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Forms9Patch.Label));
                ButtonSortExclusions.ClearValue(WidthRequestProperty);
                ButtonSortExclusions.ContentLayout = new Xamarin.Forms.Button.ButtonContentLayout(Xamarin.Forms.Button.ButtonContentLayout.ImagePosition.Top, 0);
                ButtonSortExclusions.Padding = 0;
            }
        }

        #endregion

        #region List informations management

        // Load contents
        private async Task LoadPage()
        {
            // Set before any await so that another Appearing during the load does not start a
            // second load.
            loadedOnce = true;

            if (DrawingList.IsLocalList)
            {
                // Each local load gets a new id, which is then used for the words load and the tab
                // refresh.
                currentUuid = Guid.NewGuid().ToString();
                await LoadWords(currentUuid);
            }
            else
            {
                await LoadServerList(currentUuid);
            }

            SetToolbarItemsButtons();
        }

        /// <summary>
        /// Clears the toolbar and runs the page action, makes this view current, takes the new list
        /// and rebuilds the header; SetUI is not awaited, while LoadPage and the tab refresh are
        /// awaited in turn.
        /// </summary>
        public async Task Refresh(DrawingList list)
        {
            ParentContentPage.ToolbarItems.Clear();
            ParentContentPage.Action?.Invoke();
            CurrentStudyListView = this;
            DrawingList = list;
            SetUI();
            await LoadPage();
            await TabViewSelectionChanged(currentUuid);
        }

        #endregion

        #region Toolbar management

        // Set the list of toolbar items
        private void SetToolbarItemsButtons(bool editing = false)
        {
            // The toolbar is rebuilt from scratch on each call, so switching between normal and
            // editing mode leaves no stale items.
            ParentContentPage.ToolbarItems.Clear();

            // Phones other than Android get a toolbar item that toggles search; tablets and
            // Android keep the search bar shown all the time.
            if (!Utils.IsTablet() && Device.RuntimePlatform != Device.Android)
            {
                // OnPlatform picks the item text per platform; iOS gets a null icon and the other
                // platforms the "search" image.
                var search = new ToolbarItem(Utils.Device.OnPlatform<string>("parameters", "search", "Search"), Utils.Device.OS != Utils.TargetPlatform.iOS ? "search" : null, async () =>
                {
                    await ToggleSearch();
                }, ToolbarItemOrder.Primary, 0);
                ParentContentPage.ToolbarItems.Add(search);
            }
            else
            {
                searchBar.Opacity = 1;
                searchBar.ClearValue(VisualElement.HeightRequestProperty);
                if (Device.RuntimePlatform == Device.Android)
                    SearchBarSeparator.IsVisible = true;
            }

            if (DrawingList.IsLocalList)
            {
                // Grouping is offered only when some word has a non-blank SECTION in a List, or a
                // non-blank GroupNameError in an Errors list; a null words list gives false.
                if (words?.Exists(x => (DrawingList.ListType == DrawingListType.List && !string.IsNullOrEmpty(x.SECTION?.Trim())) ||
                    (DrawingList.ListType == DrawingListType.Errors && !string.IsNullOrEmpty(x.GroupNameError?.Trim()))) ?? false)
                {
                    var grouping = new ToolbarItem(Utils.Device.OnPlatform<string>("grouping", "grouping", "grouping"), Utils.Device.OS != Utils.TargetPlatform.iOS ? "grouping" : null, async () =>
                    {
                        await ToggleGrouping(true);
                    }, ToolbarItemOrder.Primary, 0);
                    ParentContentPage.ToolbarItems.Add(grouping);
                }

                // In normal mode the toolbar offers share, check to enter editing and, for List
                // lists only, informations; in editing mode it has only the accept item.
                if (!editing)
                {
                    if (DrawingList.IsLocalList)
                    {
                        // Tablets use the "_left" image variant, so "share" becomes "share_left".
                        var image = Utils.IsTablet() ? "_left" : "";
                        var export = new ToolbarItem(Utils.Device.OnPlatform<string>("share"+ image, "share" + image, "share" + image), Utils.Device.OS != Utils.TargetPlatform.iOS ? "share" + image : null, async () =>
                        {
                            await ExportButtonPressed();
                        }, ToolbarItemOrder.Primary, 0);
                        ParentContentPage.ToolbarItems.Add(export);

                        var edition = new ToolbarItem(Utils.Device.OnPlatform<string>("check", "check", "check"), Utils.Device.OS != Utils.TargetPlatform.iOS ? "check" : null, () =>
                        {
                            // Entering editing turns the edit controls on, flags the page as
                            // editing and updates the view to match.
                            EnableDisable(true);
                            ParentContentPage.IsEditing = true;
                            SetEditionView();
                        }, ToolbarItemOrder.Primary, 0);
                        ParentContentPage.ToolbarItems.Add(edition);

                        if (DrawingList.ListType == DrawingListType.List)
                        {
                            var informations = new ToolbarItem(Utils.Device.OnPlatform<string>("edit", "edit", "Informations"), Utils.Device.OS != Utils.TargetPlatform.iOS ? "edit" : null, async () =>
                            {
                                await ShowEditionView();
                            }, ToolbarItemOrder.Primary, 0);
                            ParentContentPage.ToolbarItems.Add(informations);
                        }
                    }
                }
                else
                {
                    var accept = new ToolbarItem(Utils.Device.OnPlatform<string>("ok", "ok", "ok"), Utils.Device.OS != Utils.TargetPlatform.iOS ? "ok" : null, () =>
                    {
                        EnableDisable(false);
                        // After editing, the main button of study lists and of lists other than
                        // List is enabled only if wordsView holds at least one INCLUDED item.
                        if (DrawingList.STUDY || (DrawingList.ListType != DrawingListType.List))
                            headerData.ButtonEnabled = (wordsView != null) && (wordsView.Count(x => x.INCLUDED) > 0);
                        // Utils.Forget starts the update of the whole drawing view without
                        // awaiting it, so the toolbar switches back at once.
                        Utils.Forget(HomePage.DrawView.UpdateAll(false));
                        ParentContentPage.IsEditing = false;
                        SetEditionView();
                    }, ToolbarItemOrder.Primary, 0);
                    ParentContentPage.ToolbarItems.Add(accept);
                }
            }

            // The page action runs after the toolbar items are rebuilt, in both modes.
            ParentContentPage.Action?.Invoke();
        }

        #endregion
    }
}
