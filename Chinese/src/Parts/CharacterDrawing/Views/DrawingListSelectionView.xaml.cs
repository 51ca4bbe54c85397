/*
 * Lets the user choose which drawing lists one word belongs to, and mark or unmark it as a
 * favorite, from a modal page. The constructor stores the parent pages, the study and an optional
 * details view, and BuildUI then sets the layout, the header buttons, grouping and sorting, and
 * hooks the page's Appearing and Disappearing events. Each appearance reloads the lists and takes
 * a snapshot in originalList, while taps write each add or remove to the database at once. On
 * Disappearing, or through Close, Save compares the toggled ids with the snapshot and refreshes
 * other views only when they differ.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Chinese.Interfaces;
using Chinese.Parts.Classes;
using Microsoft.AppCenter.Analytics;
using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;
using Syncfusion.ListView.XForms.Control.Helpers;
using Utils = Chinese.Utils;
using ItemTappedEventArgs = Syncfusion.ListView.XForms.ItemTappedEventArgs;
using SwipeDirection = Syncfusion.ListView.XForms.SwipeDirection;
using SwipeStartedEventArgs = Syncfusion.ListView.XForms.SwipeStartedEventArgs;
using SwipeEndedEventArgs = Syncfusion.ListView.XForms.SwipeEndedEventArgs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing.Views
{
    public partial class DrawingListSelectionView : CustomContentView
    {
        #region Fields

        /// <summary>
        /// Snapshot taken by LoadLists, holding each list's id, type and whether the word was in it
        /// (STUDY); it stays null until the first load, and Save does nothing while it is null.
        /// </summary>
        private List<DrawingList> originalList;
        /// <summary>
        /// Live lists whose IsToggled and ENTRY_COUNT are changed by taps; Save reads the toggled
        /// state from here.
        /// </summary>
        private List<DrawingList> lists;
        /// <summary>
        /// Observable copy of lists that is bound as ItemsSource; deleting a list removes it here
        /// and from the data source.
        /// </summary>
        private ObservableCollection<DrawingList> listsView;
        private readonly DrawingStudy drawingStudy;
        /// <summary>
        /// Set only by Close, so that the Disappearing handler does not run Save a second time.
        /// </summary>
        private bool closeButtonPressed;
        /// <summary>
        /// BindingContext of the list view: it holds the header labels and which of the two
        /// favorite buttons shows.
        /// </summary>
        private HeaderData headerData;
        /// <summary>
        /// May be null; UpdateFavorite then skips notifying it.
        /// </summary>
        private WordDetailsView wordDetailsView;

        #endregion
        
        #region Constructors 

        public DrawingListSelectionView(CustomNavigationPage np, MainContentPage cp, DrawingStudy study, WordDetailsView detailsView = null)
        {
            InitializeComponent();
            // The rows are the ones the code builds: a list's name, count and check mark.
            listViewLists.ItemTemplate = new DataTemplate(() => new ListItemTemplate().LoadDataTemplate());

            // The parent pages must be set before BuildUI, which sets the page title, subscribes
            // to its events and adds toolbar items to it.
            ParentNavigationPage = np;
            ParentContentPage = cp;

            drawingStudy = study;
            wordDetailsView = detailsView;

            BuildUI();
        }
        
        #endregion
        
        #region Methods

        private void BuildUI()
        {
            // On Android the bottom padding equals the navigation bar height, and the separator
            // stays visible at all times.
            if (Device.RuntimePlatform == Device.Android)
            {
                var spacing = DependencyService.Get<IPlatformSpecific>().BottomNavifationBarHeight();
                Padding = new Thickness(0, 0, 0, spacing);
                
                GridLists.Padding = new Thickness(0, 0, 0, 0);
                
                MainSeparator.IsLight = false;
                MainSeparator.IsVisible = true;
                
                if (Utils.IsTablet())
                {
                    // Orientation is read once, when the view is built: landscape gets a margin of
                    // 200 on each side and portrait gets 100.
                    if (HomePage.Instance.Width > HomePage.Instance.Height)
                    {
                        GridLists.Margin = new Thickness(200, 0, 200, 0);
                    }
                    else
                    {
                        GridLists.Margin = new Thickness(100, 0, 100, 0);
                    }
                }
            }
            else
            {
                GridLists.Padding = new Thickness(8, 0, 8, 0);

                if (DependencyService.Get<IPlatformSpecific>().HasNotch() || Utils.IsTablet())
                {
                    GridSafeArea.IsVisible = true;
                }
                else
                {
                    GridSafeArea.IsVisible = false;
                }
                
                // On other platforms the separator follows the scroll position: a ScrollY of 0
                // hides it, and any positive offset shows it.
                listViewLists.GetScrollView().Scrolled += (s, e) =>
                {
                    if (e.ScrollY > 0)
                    {
                        MainSeparator.IsVisible = true;   
                    }
                    else
                    {
                        MainSeparator.IsVisible = false;
                    }
                };
            }

            ParentContentPage.Title = Localization.Label.ManageLists;

            LabelWord.Text = drawingStudy.WORD;
            
            headerData = new HeaderData();
            listViewLists.BindingContext = headerData;
            headerData.Label1 = Localization.Label.AddFavorites;
            headerData.Label2 = Localization.Label.RemoveFavorites;
            
            // Exactly one favorite button shows: Button2, the add action, when the word is not a
            // favorite, and Button3, the remove action, when it is.
            if (drawingStudy.FAVORITE)
            {
                headerData.Button2Visible = false;
                headerData.Button3Visible = true;
            }
            else
            {
                headerData.Button2Visible = true;
                headerData.Button3Visible = false;
            }

            // With AllowDataShaping the data source applies grouping and sorting again when item
            // properties change.
            listViewLists.Type = typeof(MenuItem);
            listViewLists.DataSource.LiveDataUpdateMode = LiveDataUpdateMode.AllowDataShaping;
            
            // Rows are grouped by MainGroup, then by GroupName (copied from GROUP_NAME in
            // LoadLists), and sorted by NAME_SORT inside each group.
            listViewLists.DataSource.GroupDescriptors.Add(new GroupDescriptor() { PropertyName = "MainGroup" });
            listViewLists.DataSource.GroupDescriptors.Add(new GroupDescriptor() { PropertyName = "GroupName" });
            listViewLists.DataSource.SortDescriptors.Add(new SortDescriptor() { PropertyName = "NAME_SORT" });

            // Lists and the snapshot are rebuilt on every appearance, so the baseline Save
            // compares against is the state at the last appearance.
            ParentContentPage.Appearing += async (s, e) =>
            {
                Analytics.TrackEvent(Localization.Language[Languages.French].Study + " : Sélection des listes");
                
                ShadowFrameBottom2.IsVisible = Device.RuntimePlatform == Device.iOS;
                
                await LoadLists();
            };
            
            // Changes are kept in the database as they are made, so this Save only refreshes other
            // views; it is skipped when Close has already run it.
            ParentContentPage.Disappearing += async (s, e) =>
            {
                if (closeButtonPressed == false)
                {
                    await Save();
                }
            };
            
            SetToolBarItems();
        }

        private void SetToolBarItems()
        {
            var close = new ToolbarItem(Utils.Device.OnPlatform<string>("close", "close", "close", null),
                Utils.Device.OS != Utils.TargetPlatform.iOS ? "close" : null,
                async () => await Close(),
                ToolbarItemOrder.Primary, 0);
            ParentContentPage.ToolbarItems.Add(close);
            
            var add = new ToolbarItem(Utils.Device.OnPlatform<string>("add", "add", "add", null),
                Utils.Device.OS != Utils.TargetPlatform.iOS ? "add" : null,
                async () =>
                {
                    // The add button does nothing while this view is disabled.
                    if (IsEnabled)
                    {
                        await ShowEditionView();
                    }
                },
                ToolbarItemOrder.Primary, 0);
            ParentContentPage.ToolbarItems.Add(add);
        }

        private async Task ShowEditionView(DrawingList drawingList = null)
        {
            // Free subscriptions get the subscription message instead of the editor, both for new
            // and existing lists.
            if (App.Settings.Subscription != Subscriptions.Free)
            {
                // A null list opens the editor for a new list; otherwise the existing list is
                // passed in with its words.
                if (drawingList == null)
                {
                    MainContentPage page = new MainContentPage(true, AppTab.None)
                    {
                        SeparatorVisibility = SeparatorVisibility.None,
                        Title = Localization.Language[App.Language].NewList
                    };

                    page.Content = new StudyListViewEdition(ParentNavigationPage, page, null, null, null);
            
                    // When the editor closes the lists are reloaded, so a new or edited list shows
                    // here.
                    page.Disappearing += async (s1, e1) =>
                    {
                        await LoadLists();
                    };
            
                    await Navigation.PushModalAsync(new CustomNavigationPage(page, true, true)
                    {
                        IsSmall = true,
                        IsFormSheet = true,
                        RemoveSeparator = true,
                        IsModal = true
                    });   
                }
                else
                {
                    MainContentPage page = new MainContentPage(true, AppTab.None)
                    {
                        SeparatorVisibility = SeparatorVisibility.None,
                        Title = Localization.Language[App.Language].Edition
                    };

                    // The list's words are handed over as text, one word per line with duplicates
                    // dropped; e.g. studies for words A, B, A give "A" and "B" on two lines.
                    var studies = App.ADO.GetDrawingStudies(drawingList);
                    StringBuilder sb = new StringBuilder();
                    foreach (var study in studies.Select(x => x.WORD).Distinct())
                    {
                        sb.AppendLine(study);
                    }
                    
                    page.Content = new StudyListViewEdition(ParentNavigationPage, page, drawingList, sb, null);
                    
                    page.Disappearing += async (s1, e1) =>
                    {
                        await LoadLists();
                    };
            
                    await Navigation.PushModalAsync(new CustomNavigationPage(page, true, true)
                    {
                        IsSmall = true,
                        IsFormSheet = true,
                        RemoveSeparator = true,
                        IsModal = true
                    });   
                }
            }
            else
            {
                App.SubscriptionManager.ShowMessage();
            }
        }

        private async Task Close()
        {
            // Both flags are set before Save and PopModalAsync, so the Disappearing handler raised
            // by the pop does not save again.
            CloseOK = true;
            closeButtonPressed = true;
            await Save();
            await Navigation.PopModalAsync();
        }

        private async Task Save()
        {
            try
            {
                // The activity indicator stays visible while other views refresh and is hidden at
                // the end.
                ActivityIndicator.IsVisible = true;

                if (originalList != null)
                {
                    // The selection is reduced to a sorted id string so the same set of lists
                    // always yields the same text; e.g. toggled lists 7, 3 and 12 give "3,7,12".
                    var currentIds = string.Join(",",
                        lists.Where(x => x.IsToggled).OrderBy(x => x.LIST_ID).Select(x => x.LIST_ID.ToString()));
                
                    var originalIds = string.Join(",",
                        originalList.Where(x => x.STUDY).OrderBy(x => x.LIST_ID).Select(x => x.LIST_ID.ToString()));

                    // Equal id strings mean the same set of lists as at load time, so nothing
                    // outside this view is refreshed.
                    if (currentIds != originalIds)
                    {
                        if (StudyListView.CurrentStudyListView != null)
                        {
                            // The open study list reloads its words only when it is a local list
                            // that is either the All list or one of the lists loaded here.
                            if (StudyListView.CurrentStudyListView.DrawingList.IsLocalList)
                            {
                                if (StudyListView.CurrentStudyListView.DrawingList.ListType == DrawingListType.All ||
                                    lists.Exists(x => x.LIST_ID == StudyListView.CurrentStudyListView.DrawingList.LIST_ID) ||
                                    originalList.Exists(x => x.LIST_ID == StudyListView.CurrentStudyListView.DrawingList.LIST_ID))
                                {
                                    await StudyListView.CurrentStudyListView.LoadWords();
                                }
                            }
                        }

                        if (HomePage.DrawView != null)
                        {
                            await HomePage.DrawView?.UpdateAll(false);
                        }   
                    }
                }
            
                ActivityIndicator.IsVisible = false;
            }
            catch (Exception ex)
            {
                
            }
        }
        
        private async Task LoadLists()
        {
            // Database reads run off the main thread; ItemsSource is set after the await.
            await Task.Run(() =>
            {
                var studies = App.ADO.GetDrawingStudiesFromId(drawingStudy.WORD, true);
                lists = App.ADO.GetDrawingLists();
                originalList = new List<DrawingList>();
                lists.ForEach(x =>
                {
                    x.GroupName = x.GROUP_NAME;
                    // A list starts toggled when the word already has a study in it, and it is
                    // locked when it has a non-empty UUID.
                    x.IsToggled = studies.Exists(y => y.LIST_ID == x.LIST_ID);
                    x.IsLocked = string.IsNullOrEmpty(x.UUID) == false;
                    // The snapshot copies only the id, the type and the initial toggle state, so
                    // later taps on the live lists do not change it.
                    originalList.Add(new DrawingList
                    {
                        LIST_ID = x.LIST_ID, ListType = x.ListType, STUDY = x.IsToggled
                    });
                });
            });
            
            listsView = new ObservableCollection<DrawingList>(lists); 
            listViewLists.ItemsSource = listsView;
            
            // UpdateView is posted to the main thread so the list applies grouping and sorting to
            // the new source.
            Device.BeginInvokeOnMainThread(() =>
            {
                listViewLists.UpdateView();
            });
            
            ActivityIndicator.IsVisible = false;
        }

        private async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var data = e.ItemData;
            if (data is DrawingList selection)
            {
                // Taps on locked lists are ignored.
                if (selection.IsLocked == false)
                {
                    // Adding writes the study and increments the count at once; removing first
                    // asks for confirmation, and it goes ahead only when the chosen action equals
                    // the RemoveItem label.
                    if (selection.IsToggled == false)
                    {
                        App.ADO.AddDrawingStudy(selection.LIST_ID, drawingStudy.WORD, drawingStudy.SECTION);
                        selection.ENTRY_COUNT++;
                    }
                    else
                    {
                        var action = Localization.Language[App.Language].RemoveItem;
                        if (await Utils.DisplayCustomActionSheet(ParentContentPage, drawingStudy.WORD, 
                            Localization.Language[App.Language].Cancel, action, "\uF056") == action)
                        {
                            App.ADO.RemoveDrawingStudy(selection.LIST_ID, drawingStudy.WORD);
                            selection.ENTRY_COUNT--;
                        }
                        else
                        {
                            return;
                        }
                    }
                    // The toggle follows the change; a cancelled removal leaves it as it was.
                    selection.IsToggled = !selection.IsToggled;
                    // The home drawing view gets the new count for this list, e.g. an ENTRY_COUNT
                    // of 4 becomes 5 after an add.
                    HomePage.DrawView?.UpdateListCount(selection.LIST_ID, selection.ENTRY_COUNT);
                }
            }
        }

        /// <summary>
        /// Only items of type List can be swiped; for any other row the swipe is reset and
        /// cancelled before it starts.
        /// </summary>
        private void ListViewLists_OnSwipeStarted(object sender, SwipeStartedEventArgs e)
        {
            var item = e.ItemData as DrawingList;
            if (item == null || item.ListType != DrawingListType.List)
            {
                listViewLists.ResetSwipe(false);
                e.Cancel = true;
            }
        }

        private async void ListViewLists_OnSwipeEnded(object sender, SwipeEndedEventArgs e)
        {
            // A swipe must travel at least 100 to act: an offset of 80 only snaps back, while 120
            // to the right opens the editor and 120 to the left asks to delete.
            if (e.SwipeOffset >= 100)
            {
                var item = e.ItemData as DrawingList;

                if (item != null && item.ListType == DrawingListType.List)
                {
                    if (e.SwipeDirection == SwipeDirection.Right)
                    {
                        await ShowEditionView(item);
                    }
                    else
                    {
                        await DeleteEditionView(item);
                    }   
                }
            }

            // The row is reset after every swipe, whether or not an action ran.
            e.SwipeOffset = 0;
            listViewLists.ResetSwipe(false);
        }
        
        private async Task DeleteEditionView(DrawingList drawingList)
        {
            // Deletion is also limited to paid subscriptions.
            if (App.Settings.Subscription != Subscriptions.Free)
            {
                var action = Localization.Language[App.Language].DeleteList;
                if (await Utils.DisplayCustomActionSheet(ParentContentPage, drawingList.NAME, 
                    Localization.Language[App.Language].Cancel, action, "\uF2ED") == action)
                {
                    // After confirmation the list is deleted from the database and removed from
                    // both the data source items and the bound collection, and then the view is
                    // refreshed.
                    App.ADO.DeleteDrawingList(drawingList.LIST_ID);
                    listViewLists.DataSource.Items.Remove(drawingList);
                    listsView.Remove(drawingList);
                    listViewLists.UpdateView();

                    if (HomePage.DrawView != null)
                    {
                        // The home drawing view reloads its lists so that the deleted one
                        // disappears there too.
                        await HomePage.DrawView.LoadLists();
                    }
                }   
            }
            else
            {
                App.SubscriptionManager.ShowMessage();
            }
        }

        private async void ButtonAddFavorite_OnClicked(object sender, EventArgs e)
        {
            // The buttons swap before UpdateFavorite flips FAVORITE, so they show the state the
            // word is about to have.
            headerData.Button2Visible = false;
            headerData.Button3Visible = true;

            await UpdateFavorite();
        }

        private async void ButtonRemoveFavorite_OnClicked(object sender, EventArgs e)
        {
            headerData.Button2Visible = true;
            headerData.Button3Visible = false;

            await UpdateFavorite();
        }

        private async Task UpdateFavorite()
        {
            Analytics.TrackEvent(Localization.Language[Languages.French].Dictionary + " : Favoris");
            
            // The flag is flipped and then saved, and the favorite count is recomputed from the
            // database and stored in the settings.
            drawingStudy.FAVORITE = !drawingStudy.FAVORITE;
            App.ADO.SetFavorite(drawingStudy);

            App.Settings.FavoriteElementsCount = App.ADO.GetFavoriteCount();
            await App.Settings.Save();
            
            // Each open view that shows favorites is told about the change, and views that are
            // null are skipped.
            if (HomePage.DrawView != null)
            {
                await HomePage.DrawView.UpdateCustomDrawingLists(false);
            }

            if (HomePage.DictionaryView != null)
            {
                HomePage.DictionaryView.UpdateFavorites(drawingStudy.WORD, drawingStudy.FAVORITE);
            }
            
            // When the open study list is the Favorites list it reloads its words, because the
            // word joins or leaves it; any other list only updates this word's favorite state.
            if (StudyListView.CurrentStudyListView?.DrawingList?.ListType == DrawingListType.Favorites)
            {
                StudyListView.CurrentStudyListView?.LoadWords();
            }
            else
            {
                StudyListView.CurrentStudyListView?.UpdateFavorites(drawingStudy);
            }

            wordDetailsView?.UpdateAllFavorites(drawingStudy);
        }

        private void Swipe_BindingContextChanged(object sender, EventArgs e)
        {
            // The swipe frame takes the corner radii of the row side it covers: a left frame keeps
            // the top-left and bottom-left radii, a right frame keeps the right ones, and both
            // copy the row's bottom margin.
            if (sender is CustomListViewItemFrame itemFrame &&
                itemFrame.BindingContext is MenuItem menuItem)
            {
                if (itemFrame.Direction == SwipeDirection.Left)
                {
                    itemFrame.CornerRadius = new CornerRadius(menuItem.CornerRadius.TopLeft, 0,
                        menuItem.CornerRadius.BottomLeft, 0);
                    itemFrame.Margin = new Thickness(0, 0, 0, menuItem.ItemMargin.Bottom);
                }
                else
                {
                    itemFrame.CornerRadius = new CornerRadius(0, menuItem.CornerRadius.TopRight, 0,
                        menuItem.CornerRadius.BottomRight);
                    itemFrame.Margin = new Thickness(0, 0, 0, menuItem.ItemMargin.Bottom);
                }
            }
        }
        
        #endregion
    }
}
