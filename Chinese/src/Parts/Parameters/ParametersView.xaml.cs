/*
 * Builds the settings tab as a grouped, searchable list of menu rows, and keeps the subscription
 * and cloud status rows up to date. The list is built lazily. The page's Appearing handler calls
 * OnAppearing, which runs BuildUI once: the first time the page appears while the home page's
 * selected tab equals this view's TabIndex. BuildUI creates every row as a MenuItem in display
 * order and groups the rows by GroupTitle. It wires the switch rows to persist App.Settings and
 * record an analytics event. Rows and labels that change later are kept in fields, so
 * CheckSubscription and the cloud methods can restyle them after the list exists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Badge.Plugin;
using Chinese.Interfaces;
using Chinese.Parts.Parameters.Views;
using Microsoft.AppCenter.Analytics;
using Plugin.Connectivity;
using Syncfusion.Data.Extensions;
using Syncfusion.DataSource;
using Syncfusion.ListView.XForms.Control.Helpers;
using Xamarin.Forms;

namespace Chinese.Parts.Parameters
{
    public partial class ParametersView : CustomContentView
    {
        public DoneSearchBar searchBar { get; private set; }

        /// <summary>
        /// Takes the navigation page and content page that host this view. Only the Appearing
        /// subscription runs at construction; the menu list itself waits for BuildUI.
        /// </summary>
        public ParametersView(CustomNavigationPage np, MainContentPage cp)
        {
            InitializeComponent();
            // Fixed tab position of this view. OnAppearing compares it with
            // HomePage.Instance.Index, and ShowAppInformation passes it to GetDetailMDP to find
            // this tab's flyout page.
            TabIndex = 3;

            // The rows, group headers and search header are built in code.
            var templateSelector = (ParameterViewTemplateSelector)Resources["listViewTemplateSelector"];
            // Both templates the selector chooses between are created per row through factories.
            // Each MenuItemTemplate gets this view as root, so cells can call back into it.
            templateSelector.MenuItemTemplate = new DataTemplate(() => new MenuItemTemplate { root = this, parentValues = new object[] { this } }.LoadDataTemplate());
            templateSelector.SegmentItemTemplate = CreateMenuItemTemplate();
            // Group headers and the list header are built in code and also receive this view, so
            // they can reach its state when rendered.
            tableView.GroupHeaderTemplate = new DataTemplate(() => new GroupHeaderCell(this));
            tableView.HeaderTemplate = new DataTemplate(() => new HeaderTemplate { root = this }.LoadDataTemplate());
            // The parents are stored before the Appearing subscription below, because
            // ShowAppInformation reads ParentNavigationPage when that handler fires.
            ParentNavigationPage = np;
            ParentContentPage = cp;

            // Runs on every appearance, not just the first. OnAppearing builds the list only once,
            // but ShowAppInformation and the tap-count reset repeat each time.
            ParentContentPage.Appearing += async (s, e) =>
            {
                // BuildUI returns void and is not awaited, so this await completes once BuildUI
                // reaches its first await. ShowAppInformation can therefore run before a saved
                // scroll position has been restored.
                await OnAppearing();
                ShowAppInformation();
                // The information tap counter is zeroed whenever the page reappears and whenever
                // the list scrolls, so only taps made without leaving or scrolling accumulate.
                informationTapCount = 0;
            };
        }

        /// <summary>
        /// Backs the list's ItemsSource. CheckSubscription walks it to raise IsVisibleLockedFeature
        /// on every row, so it must be assigned before CheckSubscription runs.
        /// </summary>
        ObservableCollection<MenuItem> itemsView;

        /// <summary>
        /// The second line under the subscription and cloud titles. They are kept as fields so
        /// their text and style can be changed after the rows are built.
        /// </summary>
        Label tbCloudInformation;
        Label tbSubscriptionInformation;

        /// <summary>
        /// Set by BuildUI so later calls can reach specific rows. iconItem, audioItem and speedItem
        /// are created only on iOS and stay null elsewhere, so any code touching them must check
        /// for null.
        /// </summary>
        MenuItem subscriptionItem;
        MenuItem cloudItem;
        MenuItem sendItem;
        MenuItem mailItem;
        MenuItem systemThemeItem;
        MenuItem themeItem;
        MenuItem fontItem;
        MenuItem iconItem;
        MenuItem audioItem;
        MenuItem speedItem;
        MenuItem notificationItem;
        MenuItem badgeItem;
        MenuItem bugItem;
        MenuItem settingsItem;
        MenuItem languageItem;
        MenuItem rateItem;
        MenuItem shareItem;
        MenuItem siteItem;
        MenuItem facebookItem;
        MenuItem instagramItem;
        MenuItem tutorialItem;
        MenuItem privacyItem;
        MenuItem termsItem;

        Grid gridShareApp;

        MenuItem oldSelection;
        /// <summary>
        /// loadedOnce is set just before the list is built and is never cleared, so BuildUI runs at
        /// most once per instance. CheckSubscription also treats it as proof that the rows exist.
        /// </summary>
        bool loadedOnce;
        bool listLoaded;
        int informationTapCount;

        public async Task OnAppearing()
        {
            // Both conditions must hold. If the page appears while another tab is selected,
            // nothing is built, and the next appearance with Index equal to 3 builds it.
            if (!loadedOnce && HomePage.Instance.Index == TabIndex)
            {
                // The flag is set before BuildUI starts, so a second Appearing that fires during
                // the build cannot start another one.
                loadedOnce = true;

                BuildUI();
            }
        }

        /// <summary>
        /// Creates all rows, applies platform layout tweaks, binds the collection, then refreshes
        /// the cloud and subscription state. Finally it restores any saved scroll offset and hooks
        /// connectivity changes on iOS. Rows appear in the order they are added to listTable, split
        /// into sections by GroupTitle.
        /// </summary>
        async void BuildUI()
        {
            // On Android the main separator uses its dark style. Tablets there also show the
            // vertical divider.
            if (Device.RuntimePlatform == Device.Android)
            {
                MainSeparator.IsLight = false;

                if (Utils.IsTablet())
                    SeparatorDivider.IsVisible = true;
            }

            // SEARCHBAR
            HeaderData searchHeaderData = new HeaderData();
            // The header template is bound through the list's BindingContext, so Label1 supplies
            // the localized placeholder for the search header.
            searchHeaderData.Label1 = Localization.Language[App.Language].Search;

            tableView.BindingContext = searchHeaderData;

            // LIST INTERACTIONS
            tableView.Type = typeof(MenuItem);
            // Rows are sectioned by their GroupTitle value. Rows sharing a title, including the
            // empty title of the subscription and cloud rows, fall under one header.
            tableView.DataSource.GroupDescriptors.Add(new GroupDescriptor("GroupTitle"));

            // Scrolling shows the separator once the offset is positive. At the top it is hidden
            // on iOS and stays visible on other platforms. For example, ScrollY 12 shows it
            // everywhere, while ScrollY 0 hides it only on iOS.
            tableView.GetScrollView().Scrolled += (s, e) => 
            {
                informationTapCount = 0;

                if (e.ScrollY > 0)
                    MainSeparator.IsVisible = true;
                else
                    MainSeparator.IsVisible = Device.RuntimePlatform == Device.iOS ? false : true;
            };

            //CREATE MENU ITEMS

            List<MenuItem> listTable = new List<MenuItem>();

            // Starts with the no-subscription text. CheckSubscription, called at the end of
            // BuildUI, replaces the text and style to match App.Settings.Subscription.
            tbSubscriptionInformation = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = (Color)Application.Current.Resources["grayTextColor"],
                IsVisible = true,
                Margin = new Thickness(0, 5, 10, 2),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Text = Localization.Label.SubscriptionNone,
                LineBreakMode = LineBreakMode.WordWrap
            };

            // Uses custom content instead of the plain title: a title label above the status
            // label. IsTitleVisible is false so the title is not drawn twice. IsBigHeight makes
            // room for the second line.
            subscriptionItem = new MenuItem
            {
                Title = Localization.Language[App.Language].BuySubscription,
                IsTitleVisible = false,
                GroupTitle = "",

                Key = "subscription",
                TextColor = Color.White,
                HasCustomColor = true,
                IsIconVisible = true,
                IsPopup = true,
                Icon = "subscription",
                IsXamlVisible = true,
                IconBackgroundColor = Color.Orange,
                IsBigHeight = true,
                Xaml = new ContentView
                {
                    Content = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        VerticalOptions = LayoutOptions.Center,
                        Spacing = 0,
                        Children =
                            {
                                new Label
                                {
                                    Margin = new Thickness(0, 0, 0, 0),
                                    VerticalOptions = LayoutOptions.Center,
                                    TextColor = (Color)Application.Current.Resources["defaultTextColor"],
                                    Text = Localization.Language[App.Language].BuySubscription,
                                    FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label))
                                },
                                tbSubscriptionInformation,
                            }
                    }
                }
            };
            // The first row added, so it heads the list in the untitled group.
            listTable.Add(subscriptionItem);

            // Starts as the unavailable text; SetCloudEnabled receives the iCloud state after the
            // list is bound. TailTruncation keeps it to one line, unlike the wrapping subscription
            // label.
            tbCloudInformation = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = (Color)Application.Current.Resources["grayTextColor"],
                IsVisible = true,
                Margin = new Thickness(0, 5, 10, 2),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Text = Localization.Language[App.Language].CloudUnavailable,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            // The cloud status line is hidden on Android, leaving only the title in that row.
            if (Device.RuntimePlatform == Device.Android)
            {
                tbCloudInformation.IsVisible = false;
            }

            // Same two-line layout as the subscription row, with a platform-dependent icon name:
            // cloud on iOS, save elsewhere. CanLock marks it as a row whose locked-feature display
            // can change, which CheckSubscription refreshes.
            cloudItem = new MenuItem
            {
                Title = Localization.Language[App.Language].Synchronization,
                IsTitleVisible = false,
                GroupTitle = "",

                Key = "cloud",
                TextColor = Color.White,
                HasCustomColor = true,
                IsIconVisible = true,
                IsPopup = true,
                Icon = Device.RuntimePlatform == Device.iOS ? "cloud" : "save",
                IsXamlVisible = true,
                IconBackgroundColor = Color.MediumPurple,
                IsBigHeight = true,
                CanLock = true,
                Xaml = new ContentView
                {
                    Content = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        VerticalOptions = LayoutOptions.Center,
                        Spacing = 0,
                        Children =
                            {
                                new Label
                                {
                                    Margin = new Thickness(0, 0, 0, 0),
                                    VerticalOptions = LayoutOptions.Center,
                                    TextColor = (Color)Application.Current.Resources["defaultTextColor"],
                                    Text = Localization.Language[App.Language].Synchronization,
                                    FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label))
                                },
                                tbCloudInformation,
                            }
                    }
                }
            };
            listTable.Add(cloudItem);

            // -----

            settingsItem = new MenuItem("", Localization.Language[App.Language].ManageSettings, "settings")
            {
                IsIconVisible = true, 
                Icon = "appsettings",
                IconBackgroundColor = Color.DarkRed,
                IconColor = Color.White,
                IsPopup = true, 
                IsInteractive = false,
                ShowTapIcon = true,
                IsEnabled = true
            };
            // Uses the constructor with an empty first argument, like the two rows above with
            // GroupTitle empty. Not interactive, but it shows the tap indicator and opens a popup.
            listTable.Add(settingsItem);

            // -----

            sendItem = new MenuItem(Localization.Language[App.Language].Commentary, Localization.Language[App.Language].SendMessage, "message")
            {
                TextColor = Color.White,
                HasCustomColor = true,
                IsIconVisible = true,
                Icon = "message",
                IsXamlVisible = true,
                IsPopup = true,
                IconBackgroundColor = (Color)Application.Current.Resources["greenTextColor"]
            };
            listTable.Add(sendItem);

            mailItem = new MenuItem(Localization.Language[App.Language].Commentary, Localization.Language[App.Language].SendMail, "mail")
            {
                TextColor = Color.White,
                HasCustomColor = true,
                IsIconVisible = true,
                Icon = "mail",
                IsXamlVisible = true,
                IsPopup = true,
                IconBackgroundColor = (Color)Application.Current.Resources["greenTextColor"]
            };
            listTable.Add(mailItem);

            // -----

            themeItem = new MenuItem(Localization.Language[App.Language].ColorThemeTitle, 
                Localization.Language[App.Language].ColorThemeTitle, 
                "theme", false)
            {
                IsIconVisible = true,
                Icon = "displaysettings",
                IconBackgroundColor = (Color)Application.Current.Resources["accentTextColor"],
                IconColor = Color.White,
                IsPopup = true,
                IsInteractive = false, 
                ShowTapIcon = false,
                IsThemeItem = true,
                IsSegmentItem = true,
                TabViewSelectedIndex = App.Settings.SystemTheme ? 2 : App.Settings.IsDarkTheme ? 1 : 0,

                Label1Text = Localization.Label.LightLabel,
                Label2Text = Localization.Label.DarkLabel,
                Label3Text = Localization.Label.Automatic,
            };
            listTable.Add(themeItem);

            // The app-icon row exists only on iOS and is added right after the theme row.
            if (Device.RuntimePlatform == Device.iOS)
            {
                iconItem = new MenuItem(Localization.Language[App.Language].ColorThemeTitle, 
                        Localization.Language[App.Language].IconTitle, 
                        "icon", false)
                {
                    IsIconVisible = true,
                    Icon = "icon",
                    TextColor = Color.White,
                    IconBackgroundColor = (Color)Application.Current.Resources["accentTextColor"],
                    IsPopup = true,
                    CanLock = true
                };

                if (Device.RuntimePlatform == Device.Android)
                    iconItem.IconColor = Color.White;

                listTable.Add(iconItem);
            }
            
            // -----

            fontItem = new MenuItem(Localization.Language[App.Language].ColorThemeTitle, 
                Localization.Language[App.Language].Font, "font", false)
            {
                IsIconVisible = true,
                Icon = "font",
                IconBackgroundColor = (Color)Application.Current.Resources["accentTextColor"],
                IconColor = Color.White,
                IsPopup = true,
                CanLock = true
            };

            listTable.Add(fontItem);

            // A segment row with English, French and Automatic as indexes 0, 1 and 2. The cast of
            // CurrentLanguage means each enum value must equal the index of its label for the
            // right segment to be selected.
            languageItem = new MenuItem(Localization.Language[App.Language].ColorThemeTitle,
                    Localization.Language[App.Language].Language, "language", false)
            {
                IsIconVisible = true,
                Icon = "language",
                IconBackgroundColor = (Color)Application.Current.Resources["accentTextColor"],
                IconColor = Color.White,
                IsPopup = true,
                IsInteractive = false,
                ShowTapIcon = false,
                IsLanguageItem = true,
                IsSegmentItem = true,
                TabViewSelectedIndex = (int)App.Settings.CurrentLanguage,

                Label1Text = Localization.Label.English,
                Label2Text = Localization.Label.French,
                Label3Text = Localization.Label.Automatic,
            };
            listTable.Add(languageItem);

            // The voice and speed rows exist only on iOS, so Android's list goes from the language
            // row straight to the notification rows.
            if (Device.RuntimePlatform == Device.iOS)
            {
                audioItem = new MenuItem(Localization.Language[App.Language].Audio,
                        Localization.Language[App.Language].Voice, "voice", false)
                {
                    IsIconVisible = true,
                    Icon = "voice",
                    IconBackgroundColor = Color.FromHex("#8E8E92"),
                    IconColor = Color.White,
                    IsPopup = true,
                    CanLock = true
                };
                listTable.Add(audioItem);

                // A three-way segment for Slow, Normal and Fast. CurrentVoiceSpeed is used
                // directly as the selected index, so it has to stay in the range 0 to 2.
                speedItem = new MenuItem(Localization.Language[App.Language].Audio,
                        Localization.Language[App.Language].VoiceSpeed, "voicespeed", false)
                {
                    IsIconVisible = true,
                    Icon = "audiofull",
                    IconBackgroundColor = Color.FromHex("#8E8E92"),
                    IconColor = Color.White,
                    IsPopup = true,
                    IsInteractive = false,
                    ShowTapIcon = false,
                    IsVoiceItem = true,
                    IsSegmentItem = true,
                    TabViewSelectedIndex = App.Settings.CurrentVoiceSpeed,

                    Label1Text = Localization.Label.VoiceSlow,
                    Label2Text = Localization.Label.VoiceNormal,
                    Label3Text = Localization.Label.VoiceFast,
                };
                listTable.Add(speedItem);
            }

            // A switch row whose starting state comes from settings. Toggling it records the
            // change, saves settings, and unregisters notifications when switched off. Switching
            // on only saves the flag.
            notificationItem = new MenuItem(Localization.Language[App.Language].Notifications,
                    Localization.Language[App.Language].ShowNotifications, "notifications", false)
            {
                IsIconVisible = true,
                Icon = "notification",
                IconBackgroundColor = Color.Indigo,
                IconColor = Color.White,
                IsPopup = true,
                IsInteractive = false,
                ShowTapIcon = false,
                IsSwitchVisible = true,
                IsToggled = App.Settings.NotificationsEnabled,
                Toggled = async (toggled) =>
                {
                    // The event text is always built from the French strings with oui/non,
                    // regardless of App.Language, so a given toggle produces the same event name
                    // whatever the interface language.
                    Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + " : " +
                        Localization.Language[Languages.French].ShowNotifications + "/" + (toggled ? "oui" : "non"));

                    App.Settings.NotificationsEnabled = toggled;
                    // Settings are saved before the platform call, so the stored flag already
                    // reflects the switch even if unregistering fails.
                    await App.Settings.Save();

                    if (!toggled)
                        DependencyService.Get<IPlatformSpecific>().UnregisterNotification();
                }
            };
            listTable.Add(notificationItem);

            // Badge switch. Off clears the app icon badge to zero. On asks HomePage.DrawView to
            // reload its current elements, which is skipped when that view does not exist yet.
            badgeItem = new MenuItem(Localization.Language[App.Language].Notifications,
                    Localization.Language[App.Language].ShowIconBadge, "badge", false)
            {
                IsIconVisible = true,
                Icon = "badge",
                IconBackgroundColor = Color.Indigo,
                IconColor = Color.White,
                IsPopup = true,
                IsInteractive = false,
                ShowTapIcon = false,
                IsSwitchVisible = true,
                IsToggled = App.Settings.BadgeEnabled,
                Toggled = async (toggled) =>
                {
                    Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + " : " +
                        Localization.Language[Languages.French].ShowIconBadge + "/" + (toggled ? "oui" : "non"));

                    App.Settings.BadgeEnabled = toggled;
                    await App.Settings.Save();

                    if (!toggled)
                    {
                        CrossBadge.Current.SetBadge(0);
                    }
                    else if (HomePage.DrawView != null)
                    {
                        await HomePage.DrawView.LoadCurrentElements();
                    }
                }
            };
            listTable.Add(badgeItem);

            // Stores whether a notification about a previous crash should be shown. Toggling only
            // records, updates and saves the flag.
            bugItem = new MenuItem(Localization.Language[App.Language].Notifications,
                    Localization.Language[App.Language].PreviousCrashNotification, "bug", false)
            {
                IsIconVisible = true,
                Icon = "bug",
                IconBackgroundColor = Color.Indigo,
                IconColor = Color.White,
                IsPopup = true,
                IsInteractive = false,
                ShowTapIcon = false,
                IsSwitchVisible = true,
                IsToggled = App.Settings.ExceptionNotification,
                Toggled = async (toggled) =>
                {
                    Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + " : " +
                        Localization.Language[Languages.French].PreviousCrashNotification + "/" + (toggled ? "oui" : "non"));

                    App.Settings.ExceptionNotification = toggled;
                    await App.Settings.Save();
                }
            };
            listTable.Add(bugItem);

            // Not a switch. It shows the tap indicator, so it behaves as a plain action row within
            // the notification rows.
            tutorialItem = new MenuItem(Localization.Language[App.Language].Notifications,
                    Localization.Language[App.Language].TutorialReset, "tutorial", false)
            {
                IsIconVisible = true,
                Icon = "tutorial",
                IconBackgroundColor = Color.Indigo,
                IconColor = Color.White,
                IsPopup = true,
                IsInteractive = false,
                ShowTapIcon = true,
                IsSwitchVisible = false,
            };
            listTable.Add(tutorialItem);

            // -----

            listTable.Add(new MenuItem(Localization.Language[App.Language].Help, Localization.Language[App.Language].Study, "study")
            {
                IsIconVisible = true,
                IconBackgroundColor = Color.Coral,
                IconColor = Color.White,
                Icon = "study"
            });

            listTable.Add(new MenuItem(Localization.Language[App.Language].Help, Localization.Language[App.Language].Dictionary, "dictionary")
            {
                IsIconVisible = true,
                IconBackgroundColor = Color.Coral,
                IconColor = Color.White,
                Icon = "search"
            });

            // -----

            listTable.Add(new MenuItem(Localization.Language[App.Language].Reset,
                Localization.Language[App.Language].Reset, "reset")
            {
                TextColor = Color.White,
                HasCustomColor = true,
                IsIconVisible = true,
                IsPopup = true,
                Icon = "reset",
                IconBackgroundColor = (Color)Application.Current.Resources["redTextColor"],
                IsXamlVisible = true,
                Xaml = new ContentView()
                {
                    Content = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        VerticalOptions = LayoutOptions.Center,
                        Spacing = 0,
                        Children =
                            {
                                new Label
                                {
                                    Margin = new Thickness(0, 0, 0, 0),
                                    VerticalOptions = LayoutOptions.Center,
                                    TextColor = (Color)Application.Current.Resources["defaultTextColor"],
                                    Text = Localization.Language[App.Language].Reset,
                                    FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label))
                                },
                            }
                    }
                }
            });


            // -----

            rateItem = new MenuItem("Chinese Guru", Localization.Language[App.Language].RateAppStore, "rate")
            {
                TextColor = Color.White,
                HasCustomColor = true,
                IsIconVisible = true,
                Icon = "appscore",
                IsXamlVisible = true,
                IsPopup = true,
                IconBackgroundColor = (Color)Application.Current.Resources["greenTextColor"]
            };
            listTable.Add(rateItem);

            shareItem = new MenuItem("Chinese Guru", Localization.Language[App.Language].ShareApp, "share")
            {
                TextColor = Color.White,
                HasCustomColor = true,
                IsIconVisible = true,
                Icon = "appshare",
                IsXamlVisible = true,
                IsPopup = true,
                IconBackgroundColor = (Color)Application.Current.Resources["greenTextColor"]
            };
            listTable.Add(shareItem);

            siteItem = new MenuItem("Chinese Guru", Localization.Language[App.Language].Website, "website")
            {
                TextColor = Color.White,
                HasCustomColor = true,
                IsIconVisible = true,
                Icon = "website",
                IsXamlVisible = true,
                IsPopup = true,
                IconBackgroundColor = (Color)Application.Current.Resources["greenTextColor"]
            };
            listTable.Add(siteItem);

            facebookItem = new MenuItem("Chinese Guru", "Facebook", "facebook")
            {
                TextColor = Color.White,
                HasCustomColor = true,
                IsIconVisible = true,
                Icon = "facebook",
                IsXamlVisible = true,
                IsPopup = true,
                IconBackgroundColor = (Color)Application.Current.Resources["greenTextColor"]
            };
            listTable.Add(facebookItem);

            instagramItem = new MenuItem("Chinese Guru", "Instagram", "instagram")
            {
                TextColor = Color.White,
                HasCustomColor = true,
                IsIconVisible = true,
                Icon = "instagram",
                IsXamlVisible = true,
                IsPopup = true,
                IconBackgroundColor = (Color)Application.Current.Resources["greenTextColor"]
            };
            listTable.Add(instagramItem);

            privacyItem = new MenuItem("Chinese Guru", Localization.Language[App.Language].SubscriptionPrivacy, "privacy")
            {
                TextColor = Color.White,
                HasCustomColor = true,
                IsIconVisible = true,
                Icon = "privacy",
                IsXamlVisible = true,
                IsPopup = true,
                IconBackgroundColor = (Color)Application.Current.Resources["greenTextColor"]
            };
            listTable.Add(privacyItem);

            // On tablets the terms row gets rounded bottom corners and no bottom separator after
            // binding.
            termsItem = new MenuItem("Chinese Guru", Localization.Language[App.Language].SubscriptionCGU, "terms")
            {
                TextColor = Color.White,
                HasCustomColor = true,
                IsIconVisible = true,
                Icon = "terms",
                IsXamlVisible = true,
                IsPopup = true,
                IconBackgroundColor = (Color)Application.Current.Resources["greenTextColor"]
            };
            listTable.Add(termsItem);

            // The last row shows App.Version as its title. It is marked as the information row, is
            // not interactive and shows no tap indicator.
            listTable.Add(new MenuItem("Chinese Guru", App.Version, "information")
            {
                IsInformationItem = true,
                IsInteractive = false,
                ShowTapIcon = false
            });

            // iOS gets 8-unit side margins around the list; other platforms run edge to edge.
            if (Device.RuntimePlatform == Device.iOS)
            {
                tableView.Margin = new Thickness(8, 0, 8, 0);
            }
            else
            {
                tableView.Margin = new Thickness(0, 0, 0, 0);
            }

            // Bottom padding of 8 on the scroll view leaves space below the final row.
            tableView.GetScrollView().Padding = new Thickness(0, 0, 0, 8);

            // The collection is built from the finished list, so row order and grouping are fixed
            // here. Later changes go through item properties, not through adding or removing rows.
            itemsView = new ObservableCollection<MenuItem>(listTable);
            tableView.ItemsSource = itemsView;

            tableView.UpdateView();

            // On tablets the terms row's bottom corners take the groupCornerRadius resource. For
            // example, a value of 10 gives CornerRadius(0, 0, 10, 10), rounding only the
            // bottom-left and bottom-right.
            if (Utils.IsTablet())
            {
                try
                {
                    // If the resource is missing or is not an integer, the exception is swallowed
                    // and the row keeps its default corners and separator.
                    var cornerRadius = int.Parse(Application.Current.Resources["groupCornerRadius"].ToString());
                    termsItem.CornerRadius = new CornerRadius(0, 0, cornerRadius, cornerRadius);

                    termsItem.IsBottomSeparatorVisible = false;
                }
                catch { }
            }

            // These run only after itemsView and all fields are set. CheckSubscription depends on
            // them once loadedOnce is true.
            SetCloudEnabled(App.Cloud.HasiCloud);
            // The null-conditional makes the comparison false when Badges is null, and the count
            // check guards the index. For example, a list of three entries gives 3 > 3, false, so
            // Badges[3] is never read.
            SetCloudNotification(HomePage.Instance.Badges?.Count > 3 && !string.IsNullOrEmpty(HomePage.Instance.Badges[3]));
            CheckSubscription();

            // -1 means no saved position. A stored offset is applied once without animation and
            // then cleared, so later builds or scrolls do not jump back to it.
            if (ScrollY != -1)
            {
                await tableView.GetScrollView().ScrollToAsync(0, ScrollY, false);
                ScrollY = -1;
            }

            // The flag is queued to the main thread, so it becomes true only after work already
            // waiting there has run.
            Device.BeginInvokeOnMainThread(() => listLoaded = true);

            // The connectivity handler is attached here, and BuildUI runs once per instance, so it
            // is attached once. The immediate CheckConnection call sets the state before any
            // change event arrives.
            if (Utils.Device.OS == Utils.TargetPlatform.iOS)
            {
                CrossConnectivity.Current.ConnectivityChanged += (s, e) => CheckConnection();
                CheckConnection();
            }
        }

        /// <summary>
        /// On tablets, every appearance builds a new information page and puts it in the detail
        /// pane of this tab's flyout page. Any exception, such as the detail container not being a
        /// FlyoutPage, is swallowed and the pane is left as it was.
        /// </summary>
        void ShowAppInformation()
        {
            if (Utils.IsTablet())
            {
                try
                {
                    var cp = new MainContentPage(true, AppTab.None) { Title = "", SeparatorVisibility = SeparatorVisibility.None };

                    var view = new AppInformationView(ParentNavigationPage, cp);
                    cp.Content = view;

                    ((FlyoutPage)App.Instance.GetDetailMDP(TabIndex)).Detail = new CustomNavigationPage(cp, true, false) { RemoveSeparator = true };
                }
                catch { }
            }
        }

        /// <summary>
        /// Returns null until BuildUI has run.
        /// </summary>
        public MenuItem GetThemeItem()
        {
            return themeItem;
        }

        /// <summary>
        /// Restyles the subscription row from App.Settings.Subscription. For paid plans it also
        /// zeroes the free-writing and study-session counters. It then makes every row re-evaluate
        /// its locked-feature display and refreshes the dictionary search. Before the list is built
        /// it does nothing.
        /// </summary>
        public async void CheckSubscription()
        {
            if (loadedOnce)
            {
                // Check, notification and style are reset first, so moving from a paid plan back
                // to Free clears the bold green text and check. A value outside the four cases
                // keeps the current text but the plain style.
                subscriptionItem.ShowNotification = false;
                subscriptionItem.ShowCheck = false;
                tbSubscriptionInformation.FontAttributes = FontAttributes.None;
                tbSubscriptionInformation.TextColor = (Color)Application.Current.Resources["grayTextColor"];

                switch (App.Settings.Subscription)
                {
                    // Free shows the none text and the notification dot. Each paid plan shows its
                    // own text in bold green with a check instead. For example, Monthly gives the
                    // monthly text, bold, greenTextColor, ShowCheck true and ShowNotification
                    // false.
                    case Subscriptions.Free:
                        tbSubscriptionInformation.Text = Localization.Label.SubscriptionNone;
                        subscriptionItem.ShowNotification = true;
                        break;
                    case Subscriptions.Monthly:
                        tbSubscriptionInformation.Text = Localization.Label.SubscriptionMonthly;
                        tbSubscriptionInformation.FontAttributes = FontAttributes.Bold;
                        tbSubscriptionInformation.TextColor = (Color)Application.Current.Resources["greenTextColor"];
                        subscriptionItem.ShowCheck = true;
                        break;
                    case Subscriptions.SixMonthly:
                        tbSubscriptionInformation.Text = Localization.Label.SubscriptionSixMonthly;
                        tbSubscriptionInformation.FontAttributes = FontAttributes.Bold;
                        tbSubscriptionInformation.TextColor = (Color)Application.Current.Resources["greenTextColor"];
                        subscriptionItem.ShowCheck = true;
                        break;
                    case Subscriptions.Yearly:
                        tbSubscriptionInformation.Text = Localization.Label.SubscriptionYearly;
                        tbSubscriptionInformation.FontAttributes = FontAttributes.Bold;
                        tbSubscriptionInformation.TextColor = (Color)Application.Current.Resources["greenTextColor"];
                        subscriptionItem.ShowCheck = true;
                        break;
                }

                // Any paid plan resets the free-usage counters to zero and saves. This repeats on
                // every call while subscribed, not just the first time.
                if (App.Settings.Subscription != Subscriptions.Free)
                {
                    App.Settings.FreeWriting = 0;
                    App.Settings.StudySessions = 0;
                    await App.Settings.Save();
                }

                // IsVisibleLockedFeature is raised on every row, so rows such as cloud, icon, font
                // and voice can update their lock display for the new plan without rebuilding the
                // list.
                itemsView.ForEach((x) => x.NotifyPropertyChanged("IsVisibleLockedFeature"));

                // The dictionary view may not exist yet. When it does, its search is rerun so its
                // results reflect the current subscription.
                if (HomePage.DictionaryView != null)
                    await HomePage.DictionaryView.UpdateSearch();
            }
        }
    }
}
