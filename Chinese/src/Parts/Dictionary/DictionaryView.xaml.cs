/*
 * Builds and drives the dictionary screen's interface. BuildUI runs once to set up the list views,
 * search bar, segment tabs and drawing buttons, adjusting them per platform and for tablet or
 * phone. It attaches the handlers that later carry control: tab and form changes lead to Search or
 * UpdateSearch, scroll events go to HandleScroll, and the page's Appearing event goes to
 * OnAppearing. OnAppearing does the first data load once, when this tab is the active one. The
 * search text, chosen form and chosen search language are persisted through App.Settings, and the
 * drawing grid style through the application Properties store.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.ComponentModel;
using Chinese.Proxy;
using System.Collections.ObjectModel;
using Syncfusion.XForms.Buttons;
using Chinese.Parts.Classes;
using Syncfusion.ListView.XForms;
using System.Runtime.CompilerServices;
using Syncfusion.ListView.XForms.Control.Helpers;
using Xamarin.Forms.Internals;
using SkiaSharp;
using Newtonsoft.Json;
using Syncfusion.DataSource;

namespace Chinese.Parts.Dictionary
{
    public partial class DictionaryView
    {
        /// <summary>
        /// Wires up every control of the dictionary page; it expects the XAML fields and
        /// ParentContentPage to exist already and does no data loading itself, which is left to
        /// OnAppearing.
        /// </summary>
        private void BuildUI()
        {
            TouchEffect.TouchAction += OnTouchEffectAction;

            ButtonGrid.Text = Utils.Grid;
            // SetToolBarButtons also sets a title from TabView.SelectedIndex, so the two lines
            // after it overwrite both titles with the dictionary label.
            SetToolBarButtons(false);
            ParentContentPage.Title = Localization.Label.Dictionary;
            ParentContentPage.CustomTitle = Localization.Label.Dictionary;

            if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
            {
                GridDictionary.Padding = new Thickness(8, 0, 8, 0);
            }

            listViewDictionary.Type = typeof(MenuItem);
            // All three main lists send their scroll events to OnScrolled, which passes the
            // current list rather than the sender to HandleScroll.
            listViewDictionary.GetScrollView().Scrolled += OnScrolled;
            listViewDictionary.ItemGenerator = new ItemGeneratorExt(listViewDictionary) { Items = false };
            // The descriptors are cleared first so that running this again does not stack a second
            // set of sort keys on the data source.
            listViewDictionary.DataSource.SortDescriptors.Clear();
            // Sort keys apply in order: entries sort by PINYIN2, ties are broken by SIMPLIFIED,
            // and remaining ties by GroupName ascending.
            listViewDictionary.DataSource.SortDescriptors.Add(new SortDescriptor("PINYIN2"));
            listViewDictionary.DataSource.SortDescriptors.Add(new SortDescriptor("SIMPLIFIED"));
            listViewDictionary.DataSource.SortDescriptors.Add(new SortDescriptor("GroupName", Syncfusion.DataSource.ListSortDirection.Ascending));

            if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
            {
                GridHistory.Padding = new Thickness(8, 0, 8, 0);
            }

            listViewHistory.Type = typeof(MenuItem);
            listViewHistory.GetScrollView().Scrolled += OnScrolled;
            listViewHistory.ItemGenerator = new ItemGeneratorExt(listViewHistory) { Items = false };

            if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
            {
                GridFavorites.Padding = new Thickness(8, 0, 8, 0);
            }

            listViewFavorites.Type = typeof(MenuItem);
            listViewFavorites.GetScrollView().Scrolled += OnScrolled;
            listViewFavorites.ItemGenerator = new ItemGeneratorExt(listViewFavorites) { Items = false };

            listViewCharacters.SelectionBackgroundColor = Color.Transparent;

            // The character list passes itself to HandleScroll, so its scrolling takes the shadow
            // branch there instead of the separator branch.
            listViewCharacters.GetScrollView().Scrolled += (s, e) => { HandleScroll(listViewCharacters, listViewCharacters.GetScrollView().ScrollY); };

            // Radicals show in a five-column grid, grouped into sections by their GroupName value;
            // the radical characters list below uses the same layout.
            listViewRadicals.LayoutManager = new GridLayout() { SpanCount = 5 };
            listViewRadicals.DataSource.GroupDescriptors.Add(new GroupDescriptor
            {
                PropertyName = "GroupName",
            });

            listViewRadicalCharacters.LayoutManager = new GridLayout() { SpanCount = 5 };
            listViewRadicalCharacters.DataSource.GroupDescriptors.Add(new GroupDescriptor
            {
                PropertyName = "GroupName",
            });

            if (Xamarin.Forms.Device.RuntimePlatform == "Android")
            {
                // The two radical grids are pulled up two units on Android only.
                listViewRadicals.Margin = new Thickness(0, -2, 0, 0);
                listViewRadicalCharacters.Margin = new Thickness(0, -2, 0, 0);
            }

            doneSearchBar = searchBar;

            searchBar.IsDictionary = true;
            searchBar.AlwaysShowCancelButton = true;
            searchBar.Placeholder = Localization.Language [ App.Language ].Search;
            searchBar.Unfocus();
            searchBar.HideCancelButton?.Invoke();
            searchBar.HideCancelButtonOnTextEmpty = true;
            // Pressing cancel only hides the cancel button; it does not clear or rerun the search
            // here.
            searchBar.CancelButtonPressed = () => { searchBar.HideCancelButton?.Invoke(); };
            // Called when the search language changes; with non-empty text it reruns the search
            // under a new id stored in currentSearchUuid, and with empty text it does nothing.
            searchBar.SetSelectedLanguage = new Action<int>((int i) =>
            {
                if (!string.IsNullOrEmpty(searchBar.Text))
                {
                    currentSearchUuid = Guid.NewGuid().ToString();
                    // The search task is handed to Utils.Forget instead of being awaited, so this
                    // callback returns at once.
                    Utils.Forget(Search(searchBar.Text, currentSearchUuid, false, true));
                }
            });

            if (Utils.Device.OS == Utils.TargetPlatform.Android)
            {
                listViewDictionary.IsScrollBarVisible = true;
                listViewHistory.IsScrollBarVisible = true;
                listViewFavorites.IsScrollBarVisible = true;

                // On dark theme the background comes from the modalBackgroundColor resource,
                // otherwise it is plain white; the same choice is made for the character and
                // writing views below.
                gridSearch.BackgroundColor = App.IsDarkTheme ? ( Color ) Application.Current.Resources [ "modalBackgroundColor" ] : Color.White;
                Forms9Patch.Grid.SetColumnSpan(searchBar, 1);
                Separator1.IsLight = false;
                Separator2.IsLight = false;

                Forms9Patch.Grid.SetColumnSpan(LabelSegment2, 7);
                Forms9Patch.Grid.SetColumn(LabelSegment2, 0);
                LabelSegment2.HorizontalOptions = LayoutOptions.Center;

                GridCharacter.BackgroundColor = App.IsDarkTheme ? ( Color ) Application.Current.Resources [ "modalBackgroundColor" ] : Color.White;
                GroupViewWriting.BackgroundColor = App.IsDarkTheme ? ( Color ) Application.Current.Resources [ "modalBackgroundColor" ] : Color.White;

                ButtonCharacterBackspace.BackgroundColor = Color.Transparent;
                ButtonCharacterBackspace.Margin = new Thickness(2, 4, -10, 4);
                ButtonCharacterBackspace2.Margin = new Thickness(4, 4, -15, 4);
                ButtonCancel.Margin = new Thickness(-15, 4, 4, 4);
                ButtonClear.Margin = new Thickness(-15, 4, 4, 4);

                var fontSize = 10.0;
                var segmentItems = new List<SfSegmentItem>()
                {
                    new SfSegmentItem() { Text = "汉子", FontAttributes = FontAttributes.Bold, FontSize = fontSize },
                    new SfSegmentItem() { Text = "Pīnyīn", FontAttributes = FontAttributes.Bold, FontSize = fontSize },
                    new SfSegmentItem() { Text = Utils.GetLanguage(), FontAttributes = FontAttributes.Bold, FontSize = fontSize },
                };
                // The Android search-language strip has three fixed-width segments, and its
                // selection is restored from App.Settings.SelectedSearch.
                TabViewAndroidKeyboard.SelectionIndicatorSettings.StrokeThickness = 3;
                TabViewAndroidKeyboard.SegmentPadding = 0;
                TabViewAndroidKeyboard.SegmentWidth = 45;
                TabViewAndroidKeyboard.ItemsSource = new ObservableCollection<SfSegmentItem>(segmentItems);
                TabViewAndroidKeyboard.VisibleSegmentsCount = 3;
                TabViewAndroidKeyboard.SelectedIndex = App.Settings.SelectedSearch;
                // On change the search bar is focused, the chosen index is saved, and only then is
                // the search rerun through SetSelectedLanguage, so the setting is stored before
                // the new search runs.
                TabViewAndroidKeyboard.SelectionChanged += async (s, e) =>
                {
                    if (!searchBar.IsFocused)
                    {
                        searchBar.Focus();
                    }
                    App.Settings.SelectedSearch = TabViewAndroidKeyboard.SelectedIndex;
                    await App.Settings.Save();

                    searchBar.SetSelectedLanguage(TabViewAndroidKeyboard.SelectedIndex);
                };
                if (Utils.IsTablet())
                {
                    SeparatorDivider.IsVisible = true;
                }
            }
            else
            {
                // Uses the search bar's height as it is at build time.
                gridSearch.HeightRequest = searchBar.Height;
            }

            List<SfSegmentItem> segmentItems2 = null;
            // The saved form is restored before the handler below is attached, so this assignment
            // does not reach SelectedSegmentChanged through that subscription.
            ParentContentPage.SelectedSegment = App.Settings.DictionaryForm;
            ParentContentPage.SelectedSegmentChanged += async (s, e) =>
            {
                await SelectedSegmentChanged();
            };

            if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
            {
                // On iOS the segments are drawn as text glyphs in the fontSolid resource font at
                // the segmentFont size.
                segmentItems2 = new List<SfSegmentItem>() {
                    new SfSegmentItem() { Text = "字", FontAttributes = FontAttributes.Bold, FontSize = (double) Application.Current.Resources["segmentFont"] },
                    new SfSegmentItem() { Text = "\uf002", FontAttributes = FontAttributes.Bold, FontFamily = (OnPlatform<string>) Application.Current.Resources["fontSolid"], FontSize = (double) Application.Current.Resources["segmentFont"] },
                    new SfSegmentItem() { Text = "\uf1da", FontAttributes = FontAttributes.Bold, FontFamily = (OnPlatform<string>) Application.Current.Resources["fontSolid"], FontSize = (double) Application.Current.Resources["segmentFont"] },
                    new SfSegmentItem() { Text = "\uf004", FontAttributes = FontAttributes.Bold, FontFamily = (OnPlatform<string>) Application.Current.Resources["fontSolid"], FontSize = (double) Application.Current.Resources["segmentFont"] },
                };
            }
            else
            {
                // Other platforms draw icon glyphs from this font file instead, coloured by theme:
                // the defaultTextColor resource on dark theme, a fixed gray on light theme.
                var fontAwesomeSolid = "FontAwesome5ProSolid.otf#FontAwesome5Pro-Solid";
                var iconSize = (double) Application.Current.Resources["segmentFont"];
                var iconColor = App.IsDarkTheme ? ( Color ) Application.Current.Resources [ "defaultTextColor" ] : Color.FromHex( "#666666" );
                segmentItems2 = new List<SfSegmentItem>() {
                    new SfSegmentItem() { IconFont = "\uf002", FontIconFontColor = iconColor, FontColor = iconColor, FontAttributes = FontAttributes.Bold, FontIconFontFamily = fontAwesomeSolid, FontIconFontSize = iconSize },
                    new SfSegmentItem() { IconFont = "\uf02d", FontIconFontColor = iconColor, FontColor = iconColor, FontAttributes = FontAttributes.Bold, FontIconFontFamily = fontAwesomeSolid, FontIconFontSize = iconSize },
                    new SfSegmentItem() { IconFont = "\uf1da", FontIconFontColor = iconColor, FontColor = iconColor, FontAttributes = FontAttributes.Bold, FontIconFontFamily = fontAwesomeSolid, FontIconFontSize = iconSize },
                    new SfSegmentItem() { IconFont = "\uf004", FontIconFontColor = iconColor, FontColor = iconColor, FontAttributes = FontAttributes.Bold, FontIconFontFamily = fontAwesomeSolid, FontIconFontSize = iconSize },
                };
                TabView.DisplayMode = SegmentDisplayMode.Text;
                TabView.FontIconFontFamily = fontAwesomeSolid;
                TabView.CornerRadius = 0;
            }
            // TabView has four segments, and its index is what SetParentContentPageTitle switches
            // on (0 to 3).
            TabView.ItemsSource = new ObservableCollection<SfSegmentItem>(segmentItems2);
            TabView.VisibleSegmentsCount = 4;
            TabView.SelectedIndex = 0;

            var segmentItems3 = new List<SfSegmentItem>();
            if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
            {
                segmentItems3 = new List<SfSegmentItem>() {
                    new SfSegmentItem() { Text = "\uf084", FontAttributes = FontAttributes.Bold, FontFamily = (OnPlatform<string>) Application.Current.Resources["fontSolid"], FontSize = (double) Application.Current.Resources["segmentFont"] },
                    new SfSegmentItem() { Text = "\uf0a6", FontAttributes = FontAttributes.Bold, FontFamily = (OnPlatform<string>) Application.Current.Resources["fontSolid"], FontSize = (double) Application.Current.Resources["segmentFont"] },
                };
            }
            else
            {
                var fontAwesomeSolid = "FontAwesome5ProSolid.otf#FontAwesome5Pro-Solid";
                var iconSize = (double) Application.Current.Resources["segmentFont"];
                var iconColor = App.IsDarkTheme ? ( Color ) Application.Current.Resources [ "defaultTextColor" ] : Color.FromHex( "#666666" );
                segmentItems3 = new List<SfSegmentItem>() {
                    new SfSegmentItem() { IconFont = "\uf084", FontIconFontColor = iconColor, FontColor = iconColor, FontAttributes = FontAttributes.Bold, FontIconFontFamily = fontAwesomeSolid, FontIconFontSize = iconSize },
                    new SfSegmentItem() { IconFont = "\uf0a6", FontIconFontColor = iconColor, FontColor = iconColor, FontAttributes = FontAttributes.Bold, FontIconFontFamily = fontAwesomeSolid, FontIconFontSize = iconSize },
                };
                TabViewSearch.DisplayMode = SegmentDisplayMode.Text;
                TabViewSearch.FontIconFontFamily = fontAwesomeSolid;
                TabViewSearch.CornerRadius = 0;
            }
            // The search tab strip has two segments and starts on the first.
            TabViewSearch.ItemsSource = new ObservableCollection<SfSegmentItem>(segmentItems3);
            TabViewSearch.VisibleSegmentsCount = 2;
            TabViewSearch.SelectedIndex = 0;

            var segmentItems4 = new List<SfSegmentItem>();
            if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
            {
                segmentItems4 = new List<SfSegmentItem>() {
                    new SfSegmentItem() { Text = "\uf084", FontAttributes = FontAttributes.Bold, FontFamily = (OnPlatform<string>) Application.Current.Resources["fontSolid"], FontSize = (double) Application.Current.Resources["segmentFont"] },
                };
            }
            else
            {
                var fontAwesomeSolid = "FontAwesome5ProSolid.otf#FontAwesome5Pro-Solid";
                var iconSize = (double) Application.Current.Resources["segmentFont"];
                var iconColor = App.IsDarkTheme ? ( Color ) Application.Current.Resources [ "defaultTextColor" ] : Color.FromHex( "#666666" );
                segmentItems4 = new List<SfSegmentItem>() {
                    new SfSegmentItem() { IconFont = "\uf084", FontIconFontColor = iconColor, FontColor = iconColor, FontAttributes = FontAttributes.Bold, FontIconFontFamily = fontAwesomeSolid, FontIconFontSize = iconSize },
                };

                // Off iOS the radical button row and its tab strip are fixed at 50 units high,
                // with a three-unit bottom selection line in the accentTextColor resource.
                GridRadicalButtons.HeightRequest = 50;
                TabViewRadicals.HeightRequest = 50;
                TabViewRadicals.VerticalOptions = LayoutOptions.Center;

                TabViewRadicals.DisplayMode = SegmentDisplayMode.Text;
                TabViewRadicals.FontIconFontFamily = fontAwesomeSolid;
                TabViewRadicals.CornerRadius = 0;
                TabViewRadicals.BackgroundColor = Color.Transparent;
                TabViewRadicals.BorderColor = Color.Transparent;
                TabViewRadicals.SelectionIndicatorSettings = new SelectionIndicatorSettings()
                {
                    StrokeThickness = 3,
                    Position = SelectionIndicatorPosition.Bottom,
                    Color = ( Color ) Application.Current.Resources [ "accentTextColor" ],
                    CornerRadius = 0,
                };
            }

            // A text segment with empty text is appended after the icon segment and kept in the
            // characterSegment field; it uses the medium label font size.
            characterSegment = new SfSegmentItem()
            {
                Text = "",
                FontAttributes = FontAttributes.Bold,
                FontSize = Xamarin.Forms.Device.GetNamedSize( NamedSize.Medium, typeof ( Xamarin.Forms.Label ) ),
            };
            segmentItems4.Add(characterSegment);

            TabViewRadicals.ItemsSource = new ObservableCollection<SfSegmentItem>(segmentItems4);
            TabViewRadicals.VisibleSegmentsCount = 4;
            TabViewRadicals.SelectedIndex = 0;

            ButtonCancel.Text = " \uf0e2 ";
            ButtonClear.Text = " \uf12D ";
            ButtonCharacterBackspace2.Text = " \uf55a ";
            ButtonCharacterDelete2.Text = " \uf2ed ";

            // These three buttons use the medium label size plus two.
            ButtonClear.FontSize = Xamarin.Forms.Device.GetNamedSize( NamedSize.Medium, typeof ( Xamarin.Forms.Label ) ) + 2;
            ButtonCharacterBackspace.FontSize = Xamarin.Forms.Device.GetNamedSize( NamedSize.Medium, typeof ( Xamarin.Forms.Label ) ) + 2;
            ButtonCharacterBackspace2.FontSize = Xamarin.Forms.Device.GetNamedSize( NamedSize.Medium, typeof ( Xamarin.Forms.Label ) ) + 2;

            // Tablets get narrower button padding and a five-column character grid; phones get
            // wider padding and a single horizontal character row at the bottom using the
            // PhoneCharacterTemplate resource.
            if (Utils.IsTablet())
            {
                ButtonCharacterBackspace.Text = "  \uf55a  ";
                ButtonCharacterDelete.Text = "  \uf2ed  ";
                ButtonOK.Text = "   OK   ";
                listViewCharacters.LayoutManager = new GridLayout() { SpanCount = 5 };
            }
            else
            {
                ButtonCharacterBackspace.Text = "    \uf55a    ";
                ButtonCharacterDelete.Text = "    \uf2ed    ";
                GridRow1.Height = GridLength.Star;
                GridRow2.Height = GridLength.Auto;
                listViewCharacters.Orientation = Syncfusion.ListView.XForms.Orientation.Horizontal;
                listViewCharacters.VerticalOptions = LayoutOptions.End;
                listViewCharacters.ItemTemplate = ( DataTemplate ) Resources [ "PhoneCharacterTemplate" ];
                // The history strip height is the xxlargeFont resource plus 20 (10 + 4 + 6); for
                // example, a font size of 30 gives 50.
                GridCharacterHistory.HeightRequest = ( double ) Application.Current.Resources [ "xxlargeFont" ] + 10 + 4 + 6;
            }

            // The last search is restored before TextChanged is subscribed, so filling in the text
            // does not fire Handle_TextChanged.
            searchBar.Text = App.Settings.LastSearch ?? "";
            searchBar.TextChanged += Handle_TextChanged;
            ParentContentPage.Appearing += async (s,e) => { await OnAppearing(); };
        }

        /// <summary>
        /// Runs when the page's form segment changes: it saves the new form, reruns or refreshes
        /// the search, and on tablets reselects the previously selected entry in the rebuilt list.
        /// </summary>
        private async Task SelectedSegmentChanged()
        {
            App.Settings.DictionaryForm = ParentContentPage.SelectedSegment;
            await App.Settings.Save();

            // The selection is read before searching because the search rebuilds the list contents
            // it came from.
            var selection = currentListView.SelectedItem as DictionaryEntry;
            if (!string.IsNullOrEmpty(searchBar.Text?.Trim()))
            {
                currentSearchUuid = Guid.NewGuid().ToString();
                // The search text is only used when the second TabView segment is selected;
                // otherwise an empty string is searched.
                string textSearch = TabView.SelectedIndex == 1 ? searchBar.Text : "";
                await Search(textSearch, currentSearchUuid, false, true);
            }
            else
            {
                await UpdateSearch();
            }
            // Reselection is tried only on a tablet, when this tab is the one shown in HomePage,
            // and when an entry was selected before.
            if (Utils.IsTablet() && HomePage.Instance.Index == TabIndex && selection != null)
            {
                // The old entry is matched in currentView by DICTIONARY_ID, since the rebuilt view
                // holds new objects; if no entry has that id, nothing is selected.
                var newSelection = currentView.FirstOrDefault( x => x.DICTIONARY_ID == selection.DICTIONARY_ID );
                if (newSelection != null)
                {
                    currentListView.UpdateView();
                    // handleKeyboard is cleared before the selection is applied, then the entry is
                    // highlighted, tapped, shown in the entry view and scrolled to the centre
                    // without animation.
                    handleKeyboard = false;
                    newSelection.BackgroundColor = Utils.SelectionColor;
                    currentListView.SelectedItem = newSelection;
                    currentListView.CustomItemTapped(newSelection);
                    await SetListViewEntry( false );
                    FirstSelectionDone = true;
                    currentListView.ScrollTo(newSelection, Syncfusion.ListView.XForms.ScrollToPosition.Center, false);
                }
            }
        }

        /// <summary>
        /// Does the first load of the page: it resets the interface, loads radicals, runs the
        /// initial search and refreshes history and counts.
        /// </summary>
        public async Task OnAppearing()
        {
            // Runs only once, and only while this tab is the active one in HomePage; on other tabs
            // it waits for a later Appearing event.
            if (!loadedOnce && HomePage.Instance.Index == TabIndex)
            {
                // The flag is set before the first await, so an Appearing event raised while the
                // load is still running does not start a second load.
                loadedOnce = true;
                ResetUI();
                await LoadRadicals();
                if (App.ADO.IsReadyMedians)
                {
                    SetReady();
                }
                currentSearchUuid = Guid.NewGuid().ToString();
                // The first search uses the restored search bar text, or an empty string if there
                // is none.
                await Search(searchBar.Text ?? "", currentSearchUuid, false, true);
                if (Utils.IsTablet())
                {
                    SetListViewEntry(false);
                }
                // The radicals button takes half the measured width of GridWriting, so this
                // depends on layout having run by the time the page appears.
                ButtonRadicals.WidthRequest = GridWriting.Width / 2;
                UpdateCharacterHistory();

                await UpdateCounts();
                // The first tab's panel is set up as a change of tab would.
                TabView_SelectionChanged(TabView, null);
            }
        }

        /// <summary>
        /// Dims and disables this tab's navigation page while an overlay is shown, on tablets only.
        /// </summary>
        private void ShowHideOverlay(bool show)
        {
            if (Utils.IsTablet())
            {
                if (( ( FlyoutPage ) App.Instance.GetDetailMDP ( TabIndex ) ).Detail is CustomNavigationPage nav)
                {
                    // Showing disables the navigation page and sets it and its current page to 0.6
                    // opacity; hiding restores both to full opacity.
                    nav.IsEnabled = !show;
                    nav.Opacity = nav.IsEnabled ? 1.0 : 0.6;
                    if (nav.CurrentPage is CustomContentPage page)
                    {
                        page.Opacity = nav.IsEnabled ? 1.0 : 0.6;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the toolbar from scratch: close false gives a menu button that opens the
        /// navigation drawer, close true gives a close button that closes it and a localized
        /// Parameters title.
        /// </summary>
        private void SetToolBarButtons(bool close = false, bool updateTitle = true)
        {
            ParentContentPage.ToolbarItems.Clear();
            if (!close)
            {
                ParentContentPage.ForceNavigationButton = true;
                ParentContentPage.CustomTitle = "";
                var toolbarElementMenu = new ToolbarItem(
                    "menu",
                    Xamarin.Forms.Device.RuntimePlatform == "iOS" ? null : "menu",
                    async () =>
                    {
                        await ParentContentPage.OpenNavigationDrawer(AppTab.Dictionary);
                    }, ToolbarItemOrder.Default, 0);
                ParentContentPage.ToolbarItems.Add(toolbarElementMenu);
                // The title is only recomputed from the selected tab when updateTitle is true;
                // otherwise CustomTitle stays empty.
                if (updateTitle)
                {
                    SetParentContentPageTitle(false);
                }
            }
            else
            {
                ParentContentPage.ForceNavigationButton = false;
                ParentContentPage.CustomTitle = Localization.Language [ App.Language ].Parameters;
                var toolbarElementClose = new ToolbarItem(
                     Localization.Language [ App.Language ].Close,
                     Utils.Device.OS == Utils.TargetPlatform.iOS ? null : "close",
                     async () =>
                     {
                         await ParentContentPage.CloseNavigationDrawer(false);
                     }, ToolbarItemOrder.Default, 0);
                ParentContentPage.ToolbarItems.Add(toolbarElementClose);
            }
            if (updateTitle)
            {
                ParentContentPage.TitleAction?.Invoke();
            }
            // Action is invoked in both modes, whatever updateTitle is.
            ParentContentPage.Action?.Invoke();
        }

        /// <summary>
        /// Sets the page title from the selected TabView segment: segment 1 gets no title but
        /// forces the navigation button, and any index outside 0 to 3 leaves an empty title without
        /// the forced button.
        /// </summary>
        private void SetParentContentPageTitle(bool action = true)
        {
            var title = "";
            var forceNavigationButton = false;
            switch (TabView.SelectedIndex)
            {
                case 0:
                    title = Localization.Label.Dictionary;
                    break;
                case 1:
                    forceNavigationButton = true;
                    break;
                case 2:
                    title = Localization.Label.TitleHistory;
                    break;
                case 3:
                    title = Localization.Label.TitleFavorites;
                    break;
            }
            ParentContentPage.ForceNavigationButton = forceNavigationButton;
            ParentContentPage.CustomTitle = title;
            ParentContentPage.TitleAction?.Invoke();
        }

        private void OnScrolled(object sender, ScrolledEventArgs e)
        {
            HandleScroll(currentListView, e.ScrollY);
        }

        /// <summary>
        /// Switches a separator or a shadow on or off from the scroll position of the given list.
        /// </summary>
        private void HandleScroll(CustomListView listView, double scrollY)
        {
            if (listView == listViewDictionary || listView == listViewHistory || listView == listViewFavorites)
            {
                // For the main lists without groups, the separator shows once the list is scrolled
                // down; at the top, and always for grouped lists, it shows on every platform
                // except iOS.
                if (listView.DataSource.GroupDescriptors.Count == 0)
                {
                    if (scrollY > 0)
                    {
                        Separator2.IsVisible = true;
                    }
                    else
                    {
                        Separator2.IsVisible = Xamarin.Forms.Device.RuntimePlatform != "iOS";
                    }
                }
                else
                {
                    Separator2.IsVisible = Xamarin.Forms.Device.RuntimePlatform != "iOS";
                }
            }
            else if (scrollY > 0)
            {
                // Other lists, such as the character list, show the shadow only on iOS and only
                // while scrolled away from the top.
                HistoryShadow.IsVisible = Xamarin.Forms.Device.RuntimePlatform == "iOS";
            }
            else
            {
                HistoryShadow.IsVisible = false;
            }
        }

        /// <summary>
        /// Steps the drawing grid style through 0, 1, 2, 3 and back to 0; for example, "3" becomes
        /// "0", and any other stored value becomes "1".
        /// </summary>
        private void ButtonGridHandle_Clicked(object sender, EventArgs e)
        {
            // The grid_style key must already exist in Properties, because reading a missing key
            // from that dictionary throws.
            var gridStyle = Application.Current.Properties [ "grid_style" ].ToString();
            if (gridStyle == "0")
            {
                gridStyle = "1";
            }
            else if (gridStyle == "1")
            {
                gridStyle = "2";
            }
            else if (gridStyle == "2")
            {
                gridStyle = "3";
            }
            else if (gridStyle == "3")
            {
                gridStyle = "0";
            }
            else
            {
                gridStyle = "1";
            }
            Application.Current.Properties [ "grid_style" ] = gridStyle;
            Application.Current.SavePropertiesAsync();
            // Redrawing the grid canvas makes the new style show at once.
            canvasGridView.InvalidateSurface();
        }

        /// <summary>
        /// Removes the last drawn stroke and its median, rechecks the strokes and redraws the
        /// drawing canvas.
        /// </summary>
        private void ButtonCancelHandle_Clicked(object sender, EventArgs e)
        {
            try
            {
                // With nothing drawn, RemoveAt(-1) throws, and the empty catch below makes the
                // click do nothing.
                completePaths.RemoveAt(completePaths.Count - 1);
                inProgressMedians.RemoveAt(inProgressMedians.Count - 1);

                Utils.Forget(CheckStrokes(null));
                canvasFingerView.InvalidateSurface();
            }
            catch { }
        }
    }
}
