/*
 * Shows a grouped, page-by-page list of example sentences read from the local database, filtered
 * by a search string that comes from the constructor or from the search bar. The constructor
 * stores the parent pages and the search, and BuildUI sets up templates, grouping and layout, then
 * hooks the parent page's Appearing event to start the first load. LoadExamples resets the
 * collection and the row counter, and LoadMore runs the query on a background thread, drops
 * repeated Chinese text within each batch and appends the rest. Scrolling near the end asks for
 * the next page, and each new search starts a fresh collection so late results from an older
 * search are thrown away.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Chinese.Classes;
using Chinese.Interfaces;
using Chinese.Parts.Classes;
using Microsoft.AppCenter.Analytics;
using P42.Utils;
using SQLite;
using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;
using Device = Xamarin.Forms.Device;
using FocusEventArgs = Xamarin.Forms.FocusEventArgs;
using ItemAppearingEventArgs = Syncfusion.ListView.XForms.ItemAppearingEventArgs;
using Thickness = Xamarin.Forms.Thickness;

namespace Chinese.Parts.Reference
{
    public partial class ExampleView : CustomContentView
    {
        /// <summary>
        /// Collection for the current search; LoadExamples replaces it, and LoadMore compares its
        /// saved reference against it to ignore results from a search that has since been replaced.
        /// </summary>
        ObservableCollection<DictionaryEntry> _viewExamples;
        /// <summary>
        /// Raw rows returned so far, including nulls and dropped duplicates, so the next query
        /// offset matches the database position.
        /// </summary>
        int fetchedCount;
        string strSearch;
        /// <summary>
        /// Makes the Appearing handler load and track analytics only on the page's first
        /// appearance.
        /// </summary>
        bool loadedOnce;

        public ExampleView(CustomNavigationPage np, MainContentPage cp, string search = null)
        {
            InitializeComponent();

            ParentNavigationPage = np;
            ParentContentPage = cp;
            strSearch = search;

            BuildUI();
        }

        void BuildUI()
        {
            // Update texts
            searchBar.Placeholder = Localization.Language[App.Language].Search;

            listViewExamples.ItemTemplate = CreateEntryTemplate();
            listViewExamples.GroupHeaderTemplate = new DataTemplate(new GroupHeaderTemplate().LoadDataTemplate);
            // Groups rows by the GroupName that LoadMore fills in, such as "HSK 3" or the
            // localized other group.
            listViewExamples.DataSource.GroupDescriptors.Add(new GroupDescriptor() { PropertyName = "GroupName" });
            listViewExamples.ItemGenerator = new ItemGeneratorExt(listViewExamples) { Items = false };
            listViewExamples.ItemAppearing += ListViewExamplesOnItemAppearing;

            if (Device.RuntimePlatform == "iOS")
            {
                GridExamples.Padding = new Thickness(8, 0, 8, 0);
            }
            else
            {
                gridSearch.BackgroundColor = App.IsDarkTheme ? (Color)Application.Current.Resources["modalBackgroundColor"] : Color.White;

                if (Utils.IsTablet())
                {
                    // A landscape tablet gets wide side margins; in portrait the margin depends on
                    // whether the view was opened with a search.
                    if (HomePage.Instance.Width > HomePage.Instance.Height)
                    {
                        GridExamples.Margin = new Thickness(200, 0, 200, 0);
                    }
                    else if (string.IsNullOrEmpty(strSearch))
                    {
                        GridExamples.Margin = new Thickness(0, 0, 0, 0);
                    }
                    else
                    {
                        GridExamples.Margin = new Thickness(100, 0, 100, 0);
                    }
                }
            }

            //Correct android tab bar position
            if (!string.IsNullOrEmpty(strSearch) && Device.RuntimePlatform == "Android")
            {
                // When opened with a search on Android, bottom padding equal to the navigation bar
                // height keeps content above it.
                var height = DependencyService.Get<IPlatformSpecific>().BottomNavifationBarHeight();
                Padding = new Thickness(0, 0, 0, height);
            }

            ParentContentPage.Appearing += async (s, e) =>
            {
                if (!loadedOnce)
                {
                    loadedOnce = true;
                    Analytics.TrackEvent(Localization.Language[Languages.French].Tables + " : " + ParentContentPage.Title);

                    // A search present at first appearance means the view was opened for a fixed
                    // query, so the search bar and separators are hidden and a close button is
                    // added instead.
                    if (strSearch != null)  //no tableview
                    {
                        gridSearch.IsVisible = false;
                        SeparatorView1.IsVisible = false;
                        SeparatorView2.IsVisible = false;
                        SetToolbarItems();
                    }

                    await LoadExamples();
                }
            };
        }

        void SetToolbarItems()
        {
            ParentContentPage.ToolbarItems.Clear();

            var closeItem = new ToolbarItem(Utils.Device.OnPlatform("close", "close", "close"),
                                            Utils.Device.OS != Utils.TargetPlatform.iOS ? "close" : null,
                                            async () =>
                                            {
                                                await Navigation.PopModalAsync();
                                            });
            ParentContentPage.ToolbarItems.Add(closeItem);

            ParentContentPage?.Action?.Invoke(); //to refresh bar menu
        }

        async void ListViewExamplesOnItemAppearing(object sender, ItemAppearingEventArgs e)
        {
            var itemData = e.ItemData;
            var items = listViewExamples.DataSource.DisplayItems;
            // Loading is triggered when the item fifth from the end appears; with 40 display items
            // that is index 35, and with fewer than five items nothing more loads.
            int index = items.Count - 5;
            if (index < 0)
                return;
            var itemDataVisibleSelected = items[index];

            if (itemData == itemDataVisibleSelected)
            {
                // The offset is the number of rows the query has already returned, including
                // duplicates dropped by LoadMore.
                await LoadMore(fetchedCount);
            }
        }

        async Task LoadExamples()
        {
            ActivityIndicator.IsVisible = true;
            var current = new ObservableCollection<DictionaryEntry>();
            _viewExamples = current;
            fetchedCount = 0;

            await LoadMore(0);

            // If another search replaced the collection during the await, this older load leaves
            // ItemsSource and the indicator for the newer one.
            if (current != _viewExamples)
                return;
            listViewExamples.ItemsSource = _viewExamples;
            ActivityIndicator.IsVisible = false;
        }

        async Task LoadMore(int from)
        {
            var connection = Chinese.Classes.ADO.GetConnection(false);

            try
            {
                List<DictionaryEntry> examples = null;
                var target = _viewExamples;
                await Task.Run(() =>
                {
                    examples = App.ADO.GetExamples(from, strSearch);
                });

                // Checked after the background query so a slow result for an old search is not
                // appended to the new list or counted.
                if (target != _viewExamples)
                    return;
                // Null results add zero, so the offset stays unchanged.
                fetchedCount += examples?.Count ?? 0;

                var listTempExamples = new List<DictionaryEntry>();
                var ids = new List<string>();
                if (examples?.Count > 0)
                {
                    foreach (var ex in examples)
                    {
                        if (ex != null && !ids.Contains(ex.CHINESE))
                        {
                            // A STRUCTURE_LEVEL of "3.2" gives group "HSK 3" and SortingField "0";
                            // an empty level goes to the other group with SortingField "1".
                            var tempEx = new DictionaryEntry()
                            {
                                GroupName = !string.IsNullOrEmpty(ex.STRUCTURE_LEVEL) ? "HSK " + ex.STRUCTURE_LEVEL?.Split('.')[0] : Localization.Language[App.Language].OtherGroup,
                                CHINESE = ex.CHINESE,
                                PINYIN = ex.PINYIN,
                                ENGLISH = ex.ENGLISH,
                                SortingField = !string.IsNullOrEmpty(ex.STRUCTURE_LEVEL) ? "0" : "1",
                            };
                            listTempExamples.Add(tempEx);
                            ids.Add(ex.CHINESE);
                        }
                    }

                    // Appends to the saved collection; on the first page this happens before
                    // LoadExamples binds it as ItemsSource.
                    target.AddRange(listTempExamples);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("-------------------------- " + ex);
            }
            finally
            {
                // Closed in finally so the connection is released even when the query throws and
                // the error is only written to the console.
                connection?.CloseConnection();
            }
        }

        void ListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            if (e.ItemData is DictionaryEntry vocItem)
            {
                // Current audio is stopped first so speech of the tapped entry's Chinese text does
                // not overlap it.
                DependencyService.Get<IAudioPlayer>().Stop();
                DependencyService.Get<ITextToSpeech>().Speak(vocItem.CHINESE);
            }
        }

        void Handle_TextChanged(object sender, TextChangedEventArgs e)
        {
            Search();
        }

        void Handle_Unfocused(object sender, FocusEventArgs e)
        {
            // The cancel button is hidden only if the bar was left empty.
            if (string.IsNullOrEmpty(searchBar.Text))
            {
                searchBar.HideCancelButton?.Invoke();
            }
        }

        async void Search()
        {
            // Trimmed and lowercased before querying; null text leaves strSearch null. Every text
            // change reloads from offset zero.
            strSearch = searchBar.Text?.Trim().ToLower();
            await LoadExamples();
        }
    }
}
