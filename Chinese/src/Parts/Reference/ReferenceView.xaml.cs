/*
 * Shows the Reference tab as a grouped, searchable list of reference topics and opens the page for
 * the chosen topic. The constructor builds the fixed UI and hooks the parent page's Appearing
 * event. OnAppearing fills the list through LoadReference the first time this tab is the current
 * one, and after that only refreshes lock state through CheckLockedFeatures. Taps go through
 * ListView_ItemTapped to ShowList, which builds a page for the topic. On phones that page is
 * pushed; on tablets it becomes the detail of the tab's master-detail page, and the item's index
 * is saved in settings. Search text filters the list's DataSource by item title.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.ListView.XForms;
using Syncfusion.ListView.XForms.Control.Helpers;
using Syncfusion.DataSource;
using Syncfusion.Data.Extensions;
using Microsoft.AppCenter.Analytics;
using Chinese.Parts.Reference.Classes;

namespace Chinese.Parts.Reference
{
    // =========================================================================
    // 																	  Class
    // =========================================================================
    public partial class ReferenceView : CustomContentView
    {
        // =========================================================================
        // 																   Members
        // =========================================================================
        public DoneSearchBar searchBar { get; private set; }
        /// <summary>
        /// The topic items in display order. It stays null until LoadReference runs, so
        /// OnAppearing, CheckLockedFeatures and SplitViewChanged check it before use. Its indexes
        /// are the values LastReferenceIndex stores.
        /// </summary>
        ObservableCollection<MenuItem> viewReference;
        /// <summary>
        /// Set just before the first LoadReference call, so the list is built at most once for each
        /// view instance.
        /// </summary>
        bool loadedOnce = false;

        // =========================================================================
        // 															  Initialization
        // =========================================================================
        public ReferenceView(CustomNavigationPage np, MainContentPage cp)
        {
            InitializeComponent();
            // 2 identifies this tab. It is compared with HomePage.Instance.Index to tell whether
            // the tab is showing, and it is passed to GetDetailMDP to find the tab's detail page
            // on tablets.
            TabIndex = 2;

            // Both parents are stored before BuildUI, because BuildUI subscribes to
            // ParentContentPage.Appearing and ShowList later uses ParentNavigationPage.
            ParentNavigationPage = np;
            ParentContentPage = cp;

            BuildUI();
        }

        // =========================================================================
        // 															   Build UI 
        // =========================================================================
        void BuildUI()
        {
            // On Android the main separator uses its dark style, and on tablets the divider is
            // also made visible.
            if (Device.RuntimePlatform == Device.Android)
            {
                MainSeparator.IsLight = false;
                if (Utils.IsTablet())
                    SeparatorDivider.IsVisible = true;
            }

            // The header binds to Label1, which holds the localized search text.
            HeaderData viewData = new HeaderData
            {
                Label1 = Localization.Language[App.Language].Search
            };
            listViewReference.BindingContext = viewData;
            listViewReference.Type = typeof(MenuItem);
            // Items are grouped by their GroupName value. The first three items share an empty
            // GroupName, so they form one group of their own.
            listViewReference.DataSource.GroupDescriptors.Add(new GroupDescriptor() { PropertyName = "GroupName" });

            // The separator is shown once the list is scrolled down. Back at the top it is hidden
            // on iOS but kept on other platforms; for example, ScrollY 0 on Android leaves it
            // visible.
            listViewReference.GetScrollView().Scrolled += (s, e) =>
            {
                if (e.ScrollY > 0)
                    MainSeparator.IsVisible = true;
                else
                    MainSeparator.IsVisible = Device.RuntimePlatform != Device.iOS;
                   
            };

            if (Device.RuntimePlatform == Device.iOS)
                GridReference.Padding = new Thickness(8, 0, 8, 0);
            else
                GridReference.Padding = new Thickness(0, 0, 0, 0);

            // Each time the parent page appears, OnAppearing decides whether to build the list or
            // only refresh its lock state.
            ParentContentPage.Appearing += async (s, e) => { await OnAppearing(); };
        }

		// =========================================================================
		// 																Appearing
		// =========================================================================
		public async Task OnAppearing()
		{
			// The first load happens only while this tab is the selected one. If the parent page
			// appears while another tab is selected, the else branch runs with viewReference still
			// null and nothing happens until a later appearance on this tab.
			if (!loadedOnce && HomePage.Instance.Index == TabIndex)
			{
				loadedOnce = true;
				LoadReference();
			}
            else
            {
                if (viewReference != null)
                {
                    // Later appearances only re-check locks, because the set of items does not
                    // change after loading.
                    CheckLockedFeatures();
                }
            }
        }

        public void CheckLockedFeatures()
        {
            if (viewReference != null)
            {
                try
                {
                    // Raising the change notification makes each item's bindings re-read
                    // IsVisibleLockedFeature, so lock badges follow the current lock state without
                    // rebuilding any items.
                    viewReference.ForEach(x => x.NotifyPropertyChanged(nameof(MenuItem.IsVisibleLockedFeature)));

                    // Re-assigning the same collection and refreshing the DataSource rebuilds the
                    // grouping and the active filter so the list redraws. Any exception here is
                    // swallowed and the list stays as it was.
                    listViewReference.ItemsSource = viewReference;
                    listViewReference.DataSource.Refresh();
                }
                catch { }
            }
        }

        void LoadReference()
		{   
            // Items are added in display order. Each item's ReferenceType decides which view
            // ShowList opens, and its GroupName picks its section. AnalyticsTitle always takes the
            // French string, so analytics event names stay the same whatever App.Language is.
            viewReference = new ObservableCollection<MenuItem>();
            viewReference.Add(new MenuItem("", Localization.Language[App.Language].Pinyin, "pinyin", false, "")
            {
                ReferenceType = ReferenceType.Pinyin,
                GroupName = "",
                IsIconVisible = true,
                Icon = "pinyin",
                IconColor = Color.White,
                IconBackgroundColor = Color.FromHex("#9AD2AD"),
                AnalyticsTitle = Localization.Language[Languages.French].Pinyin
            });
            // HSK and Examples each get their own view in ShowList. From this item onward every
            // entry sets CanLock, unlike Pinyin above.
            viewReference.Add(new MenuItem("", Localization.Language[App.Language].HskGrammar, "hsk", false, "")
            {
                ReferenceType = ReferenceType.HSK,
                GroupName = "",
                IsIconVisible = true,
                Icon = "iconhsk",
                TextColor = Color.Transparent,
                IconBackgroundColor = Color.FromHex("#9AD2AD"),
                AnalyticsTitle = Localization.Language[Languages.French].HskGrammar,
                CanLock = true
            });
            viewReference.Add(new MenuItem("", Localization.Language[App.Language].ExampleSentences, "examples", false, "")
            {
                ReferenceType = ReferenceType.Examples,
                GroupName = "",
                IsIconVisible = true,
                Icon = "example",
                IconColor = Color.White,
                IconBackgroundColor = Color.FromHex("#9AD2AD"),
                AnalyticsTitle = Localization.Language[Languages.French].ExampleSentences,
                CanLock = true
            });
            // From here on, items also carry a Reference object. ShowList opens all of them in
            // GrammarView and passes only the ReferenceType.
            viewReference.Add(new MenuItem(Localization.Language[App.Language].Numbers, Localization.Language[App.Language].Numbers1, "numbers", false, "")
            {
                ReferenceType = ReferenceType.Numbers,
                GroupName = Localization.Language[App.Language].Numbers,
                IsIconVisible = true,
                Icon = "iconmeasure",
                IconColor = Color.White,
                IconBackgroundColor = Color.RoyalBlue,
                Reference = new Parts.Reference.Classes.Numbers(),
                AnalyticsTitle = Localization.Language[Languages.French].Numbers1,
                CanLock = true
            });
            // The six measure-word items share one group and one section title. They differ by the
            // index passed to Classifiers, 0 to 5, which pairs with Classifiers1 to Classifiers6.
            viewReference.Add(new MenuItem(Localization.Language[App.Language].MeasureWords, Localization.Language[App.Language].MeasureWords1, "classifiers", false, "")
            {
                ReferenceType = ReferenceType.Classifiers1,
                GroupName = Localization.Language[App.Language].MeasureWords,
                IsIconVisible = true,
                Icon = "iconcount",
                IconColor = Color.White,
                IconBackgroundColor = (Color)Application.Current.Resources["accentTextColor"],
                Reference = new Parts.Reference.Classes.Classifiers(0),
                AnalyticsTitle = Localization.Language[Languages.French].MeasureWords1,
                CanLock = true
            });
            viewReference.Add(new MenuItem(Localization.Language[App.Language].MeasureWords, Localization.Language[App.Language].MeasureWords2, "classifiers", false, "")
            {
                ReferenceType = ReferenceType.Classifiers2,
                GroupName = Localization.Language[App.Language].MeasureWords,
                IsIconVisible = true,
				Icon = "iconruler",
                IconColor = Color.White,
                IconBackgroundColor = (Color)Application.Current.Resources["accentTextColor"],
                Reference = new Parts.Reference.Classes.Classifiers(1),
                AnalyticsTitle = Localization.Language[Languages.French].MeasureWords2,
                CanLock = true
            });
			viewReference.Add(new MenuItem(Localization.Language[App.Language].MeasureWords, Localization.Language[App.Language].MeasureWords3, "classifiers", false, "")
            {
                ReferenceType = ReferenceType.Classifiers3,
                GroupName = Localization.Language[App.Language].MeasureWords,
                IsIconVisible = true,
                Icon = "iconweight",
                IconColor = Color.White,
                IconBackgroundColor = (Color)Application.Current.Resources["accentTextColor"],
                Reference = new Parts.Reference.Classes.Classifiers(2),
                AnalyticsTitle = Localization.Language[Languages.French].MeasureWords3,
                CanLock = true
            });
            viewReference.Add(new MenuItem(Localization.Language[App.Language].MeasureWords, Localization.Language[App.Language].MeasureWords4, "classifiers", false, "")
            {
                ReferenceType = ReferenceType.Classifiers4,
                GroupName = Localization.Language[App.Language].MeasureWords,
                IsIconVisible = true,
                Icon = "iconlength",
                IconColor = Color.White,
                IconBackgroundColor = (Color)Application.Current.Resources["accentTextColor"],
                Reference = new Parts.Reference.Classes.Classifiers(3),
                AnalyticsTitle = Localization.Language[Languages.French].MeasureWords4,
                CanLock = true
            });
            viewReference.Add(new MenuItem(Localization.Language[App.Language].MeasureWords, Localization.Language[App.Language].MeasureWords5, "classifiers", false, "")
            {
                ReferenceType = ReferenceType.Classifiers5,
                GroupName = Localization.Language[App.Language].MeasureWords,
                IsIconVisible = true,
                Icon = "iconmoney",
                IconColor = Color.White,
                IconBackgroundColor = (Color)Application.Current.Resources["accentTextColor"],
                Reference = new Parts.Reference.Classes.Classifiers(4),
                AnalyticsTitle = Localization.Language[Languages.French].MeasureWords5,
                CanLock = true
            });
            viewReference.Add(new MenuItem(Localization.Language[App.Language].MeasureWords, Localization.Language[App.Language].MeasureWords6, "classifiers", false, "")
            {
                ReferenceType = ReferenceType.Classifiers6,
                GroupName = Localization.Language[App.Language].MeasureWords,
                IsIconVisible = true,
                Icon = "iconverb",
                IconColor = Color.White,
                IconBackgroundColor = (Color)Application.Current.Resources["accentTextColor"],
                Reference = new Parts.Reference.Classes.Classifiers(5),
                AnalyticsTitle = Localization.Language[Languages.French].MeasureWords6,
                CanLock = true
            });
            viewReference.Add(new MenuItem(Localization.Language[App.Language].Locatives, Localization.Language[App.Language].CompoundLocatives, "locatives1", false, "")
            {
                ReferenceType = ReferenceType.Locatifs,
                GroupName = Localization.Language[App.Language].Locatives,
                IsIconVisible = true,
                Icon = "iconlocative",
                IconColor = Color.White,
                IconBackgroundColor = Color.DodgerBlue,
                Reference = new Parts.Reference.Classes.Locatives(),
                AnalyticsTitle = Localization.Language[Languages.French].CompoundLocatives,
                CanLock = true
            });
            viewReference.Add(new MenuItem(Localization.Language[App.Language].Locatives, Localization.Language[App.Language].DirectionalVerbs, "locatives2", false, "")
            {
                ReferenceType = ReferenceType.DirectionalVerbs,
                GroupName = Localization.Language[App.Language].Locatives,
                IsIconVisible = true,
                Icon = "directionalverbs",
                IconColor = Color.White,
                IconBackgroundColor = Color.DodgerBlue,
                Reference = new Parts.Reference.Classes.DirectionalVerbs(),
                AnalyticsTitle = Localization.Language[Languages.French].DirectionalVerbs,
                CanLock = true
            });
            // Pronouns indexes do not follow list order: classical (2) is listed last, after
            // indefinite (5).
            viewReference.Add(new MenuItem(Localization.Language[App.Language].Pronouns, Localization.Language[App.Language].PronounsPersonal, "pronouns1", false, "")
            {
                ReferenceType = ReferenceType.PronounsPersonal,
                GroupName = Localization.Language[App.Language].Pronouns,
                IsIconVisible = true,
                Icon = "pronounpersonal",
                IconColor = Color.White,
                IconBackgroundColor = Color.CornflowerBlue,
                Reference = new Parts.Reference.Classes.Pronouns(0),
                AnalyticsTitle = Localization.Language[Languages.French].PronounsPersonal,
                CanLock = true
            });
            viewReference.Add(new MenuItem(Localization.Language[App.Language].Pronouns, Localization.Language[App.Language].PronounsPossessive, "pronouns2", false, "")
            {
                ReferenceType = ReferenceType.PronounsPossessive,
                GroupName = Localization.Language[App.Language].Pronouns,
                IsIconVisible = true,
                Icon = "pronounpossessive",
                IconColor = Color.White,
                IconBackgroundColor = Color.CornflowerBlue,
                Reference = new Parts.Reference.Classes.Pronouns(1),
                AnalyticsTitle = Localization.Language[Languages.French].PronounsPossessive,
                CanLock = true
            });
            viewReference.Add(new MenuItem(Localization.Language[App.Language].Pronouns, Localization.Language[App.Language].PronounsDemonstrative, "pronouns4", false, "")
            {
                ReferenceType = ReferenceType.PronounsDemonstrative,
                GroupName = Localization.Language[App.Language].Pronouns,
                IsIconVisible = true,
                Icon = "pronoundemonstrative",
                IconColor = Color.White,
                IconBackgroundColor = Color.CornflowerBlue,
                Reference = new Parts.Reference.Classes.Pronouns(3),
                AnalyticsTitle = Localization.Language[Languages.French].PronounsDemonstrative,
                CanLock = true
            });
            viewReference.Add(new MenuItem(Localization.Language[App.Language].Pronouns, Localization.Language[App.Language].PronounsInterrogative, "pronouns5", false, "")
            {
                ReferenceType = ReferenceType.PronounsInterrogative,
                GroupName = Localization.Language[App.Language].Pronouns,
                IsIconVisible = true,
                Icon = "pronouninterrogative",
                IconColor = Color.White,
                IconBackgroundColor = Color.CornflowerBlue,
                Reference = new Parts.Reference.Classes.Pronouns(4),
                AnalyticsTitle = Localization.Language[Languages.French].PronounsInterrogative,
                CanLock = true
            });
            viewReference.Add(new MenuItem(Localization.Language[App.Language].Pronouns, Localization.Language[App.Language].PronounsIndefinite, "pronouns6", false, "")
            {
                ReferenceType = ReferenceType.PronounsIndefinite,
                GroupName = Localization.Language[App.Language].Pronouns,
                IsIconVisible = true,
                Icon = "pronounsindefinite",
                IconColor = Color.White,
                IconBackgroundColor = Color.CornflowerBlue,
                Reference = new Parts.Reference.Classes.Pronouns(5),
                AnalyticsTitle = Localization.Language[Languages.French].PronounsIndefinite,
                CanLock = true
            });
            viewReference.Add(new MenuItem(Localization.Language[App.Language].Pronouns, Localization.Language[App.Language].PronounsClassical, "pronouns3", false, "")
            {
                ReferenceType = ReferenceType.PronounsClassical,
                GroupName = Localization.Language[App.Language].Pronouns,
                IsIconVisible = true,
                Icon = "pronounclassical",
                IconColor = Color.White,
                IconBackgroundColor = Color.CornflowerBlue,
                Reference = new Parts.Reference.Classes.Pronouns(2),
                AnalyticsTitle = Localization.Language[Languages.French].PronounsClassical,
                CanLock = true
            });
            viewReference.Add(new MenuItem(Localization.Language[App.Language].GrammaticalWords, Localization.Language[App.Language].Adverbs, "adverbs", false, "")
            {
                ReferenceType = ReferenceType.Adverbs,
                GroupName = Localization.Language[App.Language].GrammaticalWords,
                IsIconVisible = true,
                Icon = "iconadverbs",
                IconColor = Color.White,
                IconBackgroundColor = Color.LightSkyBlue,
                Reference = new Parts.Reference.Classes.Adverbs(0),
                AnalyticsTitle = Localization.Language[Languages.French].Adverbs,
                CanLock = true
            });
            
            // The collection is bound only after every item is added, and UpdateView asks the list
            // to redraw with the new source.
            listViewReference.ItemsSource = viewReference;
            listViewReference.UpdateView();

            if (Utils.IsTablet())
            {
                // The stored index is used only for paid users; free users always start at the
                // first item, Pinyin, which has no CanLock flag. LastReferenceIndex must stay
                // below the item count (19), or the indexer throws; it is written from IndexOf in
                // ShowList, so reordering or removing items here changes which topic a saved index
                // restores.
                var selection = viewReference[App.Settings.Subscription == Subscriptions.Free ? 0 : App.Settings.LastReferenceIndex];
                listViewReference.SelectedItem = selection;
                selection.BackgroundColor = Utils.SelectionColor;

                // The returned task goes to Utils.Forget instead of being awaited. LoadReference
                // therefore carries on and hides the activity indicator while ShowList opens the
                // detail page.
                Utils.Forget(ShowList(selection));

                // The scroll is queued on the main thread rather than run inline, so it runs after
                // the current work has finished.
                this.Dispatcher.BeginInvokeOnMainThread(() => 
                {
                    listViewReference.ScrollTo(selection, Syncfusion.ListView.XForms.ScrollToPosition.Start, false);
                });
            }

			// The indicator is hidden at the end on both phones and tablets, whether or not a
			// selection was restored.
			ActivityIndicator.IsVisible = false;
		}

		// =========================================================================
		// 																		  Events
		// =========================================================================
        void Handle_SelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            // Passes the new selection and the first removed item, or null when nothing was
            // deselected, so CustomSelectionChanged sees both the old and the new item.
            if (sender is CustomListView customListView)
                customListView.CustomSelectionChanged(customListView.SelectedItem, e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null);
        }

        async void ListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            if (e.ItemData is MenuItem item)
            {
                // Locked items never open; the subscription message is shown instead.
                if (!item.IsVisibleLockedFeature)
                {
                    await ShowList(item);
                }
                else
                {
                    App.SubscriptionManager.ShowMessage(true, false, false);
                }
            }
        }

        public async Task ShowList(MenuItem selection = null)
        {
            try
            {
                // With no argument, the list's current selection is used. If nothing is selected
                // either, the method does nothing.
                if (selection == null)
                    selection = listViewReference.SelectedItem as MenuItem;

                if (selection != null)
                {
                    if (Utils.IsTablet())
                    {
                        try
                        {
                            // Errors from CustomItemTapped are ignored, so the index is still
                            // saved and the page still opens.
                            listViewReference.CustomItemTapped(selection);
                        }
                        catch { }
                        // Saves the tapped position so the next tablet load can select it again;
                        // for example, tapping the sixth item stores 5. The task returned by Save
                        // is not awaited.
                        App.Settings.LastReferenceIndex = viewReference.IndexOf(selection);
                        Utils.Forget(App.Settings.Save());
                    }

                    // The event name is the French Tables text, then " : ", then the item's French
                    // AnalyticsTitle.
                    Analytics.TrackEvent(Localization.Language[Languages.French].Tables + " : " + selection.AnalyticsTitle);

                    // Page creation and navigation are queued on the main thread, so the catch
                    // below covers only the steps before this call.
                    this.Dispatcher.BeginInvokeOnMainThread(async () =>
                    {
                        // Each call builds a fresh page and view; nothing is kept between taps.
                        var menuPage = new MainContentPage(false)
                        {
                            Title = selection.Title,
                            SeparatorVisibility = SeparatorVisibility.None,
                        };

                        ContentView previewView = null;
                        // Pinyin, HSK and Examples have their own views. Every other ReferenceType
                        // goes to GrammarView, which receives that type.
                        if (selection.ReferenceType == ReferenceType.HSK)
                        {
                            previewView = new HskView(ParentNavigationPage, menuPage); 
                        }
                        else if (selection.ReferenceType == ReferenceType.Examples)
                        {
                            previewView = new ExampleView(ParentNavigationPage, menuPage);
                        }
                        else if (selection.ReferenceType == ReferenceType.Pinyin)
                        {
                            previewView = new PinyinView(ParentNavigationPage, menuPage);
                        }
                        else
                        {
                            previewView = new GrammarView(ParentNavigationPage, menuPage, selection.ReferenceType);
                        }

                        menuPage.Content = previewView;

                        // Phones push the topic page onto this view's navigation stack. Tablets
                        // replace the detail of this tab's master-detail page, but only if this
                        // tab is still the selected one when the queued block runs.
                        if (!Utils.IsTablet())
                        {
                            await Navigation.PushAsync(menuPage);
                        }
                        else if (HomePage.Instance.Index == TabIndex)
                        {
                            var newReferenceNavigationPage = new CustomNavigationPage(menuPage, false, false)
                            {
                                RemoveSeparator = true,
                                Title = selection.Title
                            };
                            App.Instance.GetDetailMDP(TabIndex).Detail = newReferenceNavigationPage;
                        }

                        // Keeps the chosen item scrolled to the top of the list after navigation.
                        listViewReference.ScrollTo(selection, Syncfusion.ListView.XForms.ScrollToPosition.Start, false);
                    });
                }
            }
            catch(Exception ex)
            {
                // The alert shows the full exception text, which includes the stack trace.
                await ParentContentPage.DisplayAlert("Error", ex.ToString(), "OK");
            }
        }

		// =========================================================================
		// 																   Searching
		// =========================================================================
		void Handle_TextChanged(object sender, TextChangedEventArgs e)
		{
			// The search bar is only known once it raises TextChanged. It is kept from the first
			// sender, and both Search and Handle_Unfocused read it from this property.
			if (searchBar == null)
                searchBar = sender as DoneSearchBar;

            Search();
        }

        void Handle_Unfocused(object sender, FocusEventArgs e)
        {
            // When the text is empty or the bar is not yet known, the cancel button is hidden,
            // provided a handler for that has been set.
            if (string.IsNullOrEmpty(searchBar?.Text))
            {
                searchBar?.HideCancelButton?.Invoke();
            }
        }

        void Search()
        {
            // Surrounding whitespace is ignored; for example, "  Pro " becomes "pro". Null text
            // becomes the empty string.
            string strSearch = searchBar.Text?.Trim().ToLower() ?? "";

            if (!string.IsNullOrEmpty(strSearch))
            {
                // The filter is a local function that captures strSearch, so each keystroke
                // installs a filter for the new text. Empty text removes the filter and shows
                // every item.
                listViewReference.DataSource.Filter = attFilter;
            }
            else
            {
                listViewReference.DataSource.Filter = null;
            }

            // RefreshFilter makes the DataSource apply the new filter, or its removal, to the
            // items shown.
            listViewReference.DataSource.RefreshFilter();

			bool attFilter(object item)
			{
				MenuItem att = item as MenuItem;
				// Case is ignored, so "pro" matches any title that contains "Pro". A null Title
				// gives a null result, which is not greater than -1, so such items are hidden.
				return att.Title?.IndexOf(strSearch, StringComparison.OrdinalIgnoreCase) > -1;
			}
		}


		// =========================================================================
		// 															  Split Switching
		// =========================================================================
		public void SplitViewChanged()
        {
            // Resets every item to the default list background, which clears the highlight
            // LoadReference puts on the tablet selection. It does nothing before the list is
            // loaded.
            viewReference?.ForEach(x => x.BackgroundColor = (Color)Application.Current.Resources["listViewItemBackgroundColor"]);
        }
    }
}
