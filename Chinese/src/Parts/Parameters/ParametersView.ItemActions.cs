/*
 * Handles taps on the settings list and carries out what each row does. ListView_ItemTapped
 * filters out locked features, then SelectionChanged dispatches on the item's Key to modal pages,
 * browser links, the share sheet, email, resets or one of three picker popups (font, icon, voice).
 * Each picker builds a list of MenuItem rows and shows it in a bubble popup; choosing a different
 * row writes to App.Settings and saves it, and a font change also rebuilds the UI after
 * SaveScrollY. The oldSelection field is the shared state: SelectionChanged records it and
 * SelectOldSelection re-selects it on tablets after a popup or modal finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Chinese.Interfaces;
using Chinese.Parts.Parameters.Views;
using Plugin.Connectivity;
using Syncfusion.ListView.XForms.Control.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Analytics;
using Chinese.Parts.Parameters;

namespace Chinese.Parts.Parameters
{
    public partial class ParametersView : CustomContentView
    {
        /// <summary>
        /// Runs fire-and-forget from the icon picker callback and waits one second before touching
        /// settings. All three logo flags are cleared first, so at most one is true afterwards. For
        /// example, key "darkicon" sets only DarkLogo and raises AppIconChanged with AppIcon.Dark.
        /// A key matching no case leaves all three false, and that state is still saved.
        /// </summary>
        private async void SetIcon(MenuItem menuItem)
        {
            await Task.Delay(1000);
            App.Settings.ClassicLogo = false;
            App.Settings.DarkLogo = false;
            App.Settings.LightLogo = false;

            switch (menuItem.Key)
            {
                case "classicicon":
                    App.Settings.ClassicLogo = true;
                    // AppIconChanged is null-conditional, so with no subscriber only the stored
                    // flags change.
                    App.Instance.AppIconChanged?.Invoke(menuItem, AppIcon.Normal);
                    break;
                case "darkicon":
                    App.Settings.DarkLogo = true;
                    App.Instance.AppIconChanged?.Invoke(menuItem, AppIcon.Dark);
                    break;
                case "lighticon":
                    App.Settings.LightLogo = true;
                    App.Instance.AppIconChanged?.Invoke(menuItem, AppIcon.Light);
                    break;
            }

            await App.Settings.Save();
        }

        /// <summary>
        /// Fire-and-forget from the font picker, started only when the chosen row differs from the
        /// current one. The family is written both to App.Settings.ChineseFont and to the
        /// "chineseFont" application resource before saving. The empty-family row stores an empty
        /// name the same way.
        /// </summary>
        private async void SetFont(MenuItem menuItem)
        {
            await Task.Delay(1000);

            App.Settings.ChineseFont = menuItem.FontFamily;
            Application.Current.Resources["chineseFont"] = menuItem.FontFamily;
            await App.Settings.Save();
            // Captures the list's scroll position before the view is rebuilt by CheckTheme or
            // Reload.
            SaveScrollY();
            // iOS rebuilds through CheckTheme(true, true) and other platforms through Reload.
            // ResetScores and ResetTutorials follow the same pattern.
            if (Device.RuntimePlatform == Device.iOS)
            {
                App.Instance.CheckTheme(true, true);
            }
            else
            {
                App.Instance.Reload();
            }
        }

        /// <summary>
        /// Builds the cloud row's info label from Application.Current.Properties. When
        /// "isConnected" is true, the label has two spans: the bold user name followed by a bullet,
        /// then the mail address. Otherwise the label is hidden.
        /// </summary>
        public void SetConnectedUser()
        {
            if ((bool)Application.Current.Properties["isConnected"] == true)
            {
                tbCloudInformation.FormattedText = new FormattedString
                {
                    Spans =
                        {
                            new Span { Text = Application.Current.Properties["userName"]?.ToString() + " " + Utils.Bullet + " ", FontAttributes=FontAttributes.Bold, FontSize=12 },
                            new Span { Text = Application.Current.Properties["userMail"].ToString(), FontAttributes=FontAttributes.None, FontSize=12 },
                        }
                };
                tbCloudInformation.IsVisible = true;
            }
            else
            {
                tbCloudInformation.IsVisible = false;
            }

            // cloudItem may not exist yet when this runs. When it does, raising "Xaml" and
            // refreshing the data source makes the list redraw the row with the new label state.
            if (cloudItem != null)
            {
                cloudItem.NotifyPropertyChanged("Xaml");
                tableView.DataSource.Refresh();
            }
        }

        /// <summary>
        /// Enables the cloud row only when the connectivity plugin reports a connection. cloudItem
        /// must already be assigned before this runs.
        /// </summary>
        void CheckConnection()
        {
            if (CrossConnectivity.Current.IsConnected == true)
            {
                cloudItem.IsEnabled = true;
            }
            else
            {
                cloudItem.IsEnabled = false;
            }
        }

        void Handle_SelectionChanged(object sender, Syncfusion.ListView.XForms.ItemSelectionChangedEventArgs e)
        {
            // Passes the new selection, plus the first removed item (or null when nothing was
            // deselected), to the list's custom selection handling.
            tableView.CustomSelectionChanged(tableView.SelectedItem, e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null);
        }

        /// <summary>
        /// Ignores taps whose data is not a MenuItem. Rows flagged as a locked feature show the
        /// subscription message instead of running their action.
        /// </summary>
        async void ListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            if (!(e.ItemData is MenuItem vc))
                return;
            if (!vc.IsVisibleLockedFeature)
                await SelectionChanged(vc);
            else
                App.SubscriptionManager.ShowMessage();
        }
        /// <summary>
        /// Tells the list about the tap first, then acts. Switch rows only flip IsToggled and never
        /// reach the Key checks, so a switch row keyed "cloud" would not open the cloud page. Only
        /// "subscription" and unmatched keys overwrite oldSelection, so popup and modal rows leave
        /// the earlier selection in place for SelectOldSelection to restore.
        /// </summary>
        private async Task SelectionChanged(MenuItem vc)
        {
            tableView.CustomItemTapped(vc);
            if (vc.IsSwitchVisible)
            {
                vc.IsToggled = !vc.IsToggled;
            }
            else if (vc.Key == "subscription")
            {
                oldSelection = vc;
                await ShowSubscriptions();
            }
            else if (vc.Key == "message")
            {
                // Analytics event names always use the French strings, whatever App.Language is,
                // while the page title uses the current language.
                Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + " : " + Localization.Language[Languages.French].SendMessage);
                var mcp = new MainContentPage(true, AppTab.None) { Title = Localization.Language[App.Language].SendMessage, SeparatorVisibility = SeparatorVisibility.None };
                var messageView = new SendMessageView(ParentNavigationPage, mcp);
                mcp.Content = messageView;
                // The message page is pushed modally inside a small form-sheet
                // CustomNavigationPage.
                await Navigation.PushModalAsync(new CustomNavigationPage(mcp, true) { RemoveSeparator = true, IsFormSheet = true, IsModal = true, IsSmall = true });
            }
            else if (vc.Key == "cloud")
            {
                Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + " : " + Localization.Language[Languages.French].Synchronization);
                var mcp = new MainContentPage(true, AppTab.None) { Title = Localization.Language[App.Language].Synchronization, SeparatorVisibility = SeparatorVisibility.None };
                var messageView = new CloudDataManagementView(ParentNavigationPage, mcp);
                mcp.Content = messageView;
                await Navigation.PushModalAsync(new CustomNavigationPage(mcp, true) { RemoveSeparator = true, IsFormSheet = true, IsModal = true, IsSmall = true });
                // Runs once the PushModalAsync task completes, re-selecting the earlier row on
                // tablets.
                SelectOldSelection(oldSelection);
            }
            else if (vc.Key == "font")
            {
                // The three pickers open popups and return at once. Their popup callbacks handle
                // saving and restoring the selection.
                ChooseFont();
            }
            else if (vc.Key == "icon")
            {
                ChooseIcon();
            }
            else if (vc.Key == "voice")
            {
                ChooseVoice();
            }
            else if (vc.Key == "mail")
            {
                SendEmail();

            }
            else if (vc.Key == "settings")
            {
                DependencyService.Get<IPlatformSpecific>().OpenAppSettings();
            }
            else if (vc.Key == "rate")
            {
                // iOS opens a store review link through the platform service; other platforms call
                // RateApp.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    DependencyService.Get<IPlatformSpecific>().OpenApp("itms-apps://itunes.apple.com/app/idAPP_STORE_ID?action=write-review");
                }
                else
                {
                    DependencyService.Get<IPlatformSpecific>().RateApp();
                }
            }
            else if (vc.Key == "share")
            {
                // The share anchor defaults to an empty rectangle. On tablets with gridShareApp
                // present, it is the grid's absolute bounds shifted by the negative scroll offset,
                // so the anchor follows what is on screen. For example, if the list is scrolled
                // down 300 units, the bounds are offset by -300.
                var shareBounds = new Rectangle();
                if (Utils.IsTablet() && gridShareApp != null)
                    shareBounds = Utils.GetAbsoluteBounds(gridShareApp, -tableView.GetScrollView().ScrollY);
                // The store link differs by platform. PresentationSourceBounds positions the share
                // sheet relative to the anchor computed above.
                var request = new ShareTextRequest
                {
                    Uri = Device.RuntimePlatform == Device.iOS ? "itms-apps://itunes.apple.com/app/idAPP_STORE_ID" : "https://play.google.com/store/apps/details?id=PLAY_STORE_APP_ID",
                    Title = Localization.Label.AppInformation,
                    Text = Localization.Label.AppInformation,
                    PresentationSourceBounds = Utils.ToSystemRectangle(shareBounds)
                };
                await Share.RequestAsync(request);
            }
            else if (vc.Key == "website") await OpenBrowser("https://www.vendor.example");
            else if (vc.Key == "facebook") await OpenBrowser("https://www.facebook.com/vendorpage");
            else if (vc.Key == "instagram") await OpenBrowser("https://www.instagram.com/vendorpage/");
            else if (vc.Key == "tutorial") await ResetTutorials();
            else if (vc.Key == "study" || vc.Key == "dictionary")
            {
                // "study" shows two tutorial pages (lists, then list view), while "dictionary"
                // shows only the search tutorial.
                var tutorials = new List<Tutorial>();
                if (vc.Key == "study")
                    tutorials = new List<Tutorial>() { Tutorial.Tutorials[TutorialParts.StudyLists], Tutorial.Tutorials[TutorialParts.StudyListView] };
                else
                    tutorials = new List<Tutorial>() { Tutorial.Tutorials[TutorialParts.DictionarySearch] };
                await ShowTutorial(tutorials);
            }
            else if (vc.Key == "reset") await ResetScores();
            else if (vc.Key == "privacy") await OpenBrowser("https://www.vendor.example/index.php?page=privacy-policy&lang=" + (App.Language == Languages.French ? "fr" : "en"));
            else if (vc.Key == "terms") await OpenBrowser("https://www.vendor.example/index.php?page=cgu&lang=" + (App.Language == Languages.French ? "fr" : "en"));
            else
            {
                // Any other key only records the row as the selection to restore later.
                oldSelection = vc;
            }
        }
        /// <summary>
        /// Public so other code can open the subscription sheet. When navigationPage is null,
        /// ParentNavigationPage is handed to SubscriptionView. Unlike the other sheets, it is
        /// pushed with IsSmall false and false as the CustomNavigationPage flag.
        /// </summary>
        public async Task ShowSubscriptions(CustomNavigationPage navigationPage = null)
        {
            Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + " : Abonnements");
            var mcp = new MainContentPage(true, AppTab.None) { Title = Localization.Language[App.Language].BuySubscription, SeparatorVisibility = SeparatorVisibility.None };
            var subscriptionView = new SubscriptionView(navigationPage ?? ParentNavigationPage, mcp);
            mcp.Content = subscriptionView;
            await Navigation.PushModalAsync(new CustomNavigationPage(mcp, false) { RemoveSeparator = true, IsFormSheet = true, IsModal = true, IsSmall = false });
        }
        /// <summary>
        /// Asks for confirmation through a custom action sheet and continues only when the returned
        /// text equals the localized reset label. Cancel or dismissal returns something else and
        /// does nothing. On confirm, it shows the spinner and disables the list and home page, then
        /// resets data and counters off the UI thread. After that it rebuilds the UI the same way a
        /// font change does.
        /// </summary>
        async Task ResetScores()
        {
            var reset = Localization.Language[App.Language].ResetItems;
            var result = await Utils.DisplayCustomActionSheet(this.ParentContentPage, Localization.Label.Reset, Localization.Language[App.Language].Cancel, reset, "\uF2F9");
            if (result == reset)
            {
                ActivityIndicator.IsVisible = true;
                ActivityIndicator.IsRunning = true;
                tableView.IsEnabled = false;
                HomePage.Instance.IsEnabled = false;
                // Task.Run keeps the database reset and settings save off the UI thread. The outer
                // await waits for the inner save, so the rebuild only starts after it completes.
                await Task.Run(async () =>
                {
                    App.ADO.ResetScores();
                    // Clears the cached current elements so they are not reused after the scores
                    // are reset.
                    App.ADO.CurrentElements = null;

                    App.Settings.AllElementsCount = 0;
                    App.Settings.CurrentElementsCount = 0;
                    App.Settings.ErrorElementsCount = 0;
                    App.Settings.KnownElementsCount = 0;
                    App.Settings.UnknownElementsCount = 0;
                    // Text counters are reset to empty strings, LastStudyDate to null, and numeric
                    // counters to zero.
                    App.Settings.TodayDate = "";
                    App.Settings.TodayWritten = 0;
                    App.Settings.LastStudyDate = null;
                    App.Settings.LastSessionIncorrectElements = "";
                    App.Settings.LastSessionTimeElapsed = 0;
                    App.Settings.LastSessionToneElements = "";
                    App.Settings.LastSessionTotalPinyinRight = 0;
                    App.Settings.LastSessionTotalPinyinWrong = 0;
                    App.Settings.LastSessionTotalWritingRight = 0;
                    App.Settings.LastSessionTotalWritingWrong = 0;
                    App.Settings.SessionsCount = 0;
                    App.Settings.SessionsIncorrectElements = "";
                    App.Settings.SessionsTimeElapsed = 0;
                    App.Settings.SessionsToneElements = "";
                    App.Settings.SessionsTotalPinyinRight = 0;
                    App.Settings.SessionsTotalPinyinWrong = 0;
                    App.Settings.SessionsTotalWritingRight = 0;
                    App.Settings.SessionsTotalWritingWrong = 0;
                    await App.Settings.Save();
                });
                SaveScrollY();
                if (Device.RuntimePlatform == Device.iOS)
                    App.Instance.CheckTheme(true, true);
                else
                    App.Instance.Reload();
            }
        }
        /// <summary>
        /// Shows the given tutorial pages in a small modal sheet. After the push, it marks
        /// TutorialDictionaryView as seen and saves, whichever tutorials were passed in.
        /// </summary>
        async Task ShowTutorial(List<Tutorial> tutorials)
        {
            var mcp = new MainContentPage(true, AppTab.None) { SeparatorVisibility = SeparatorVisibility.None };
            var tutorialView = new TutorialView(ParentNavigationPage, mcp, tutorials);
            mcp.Content = tutorialView;
            await Navigation.PushModalAsync(new CustomNavigationPage(mcp, false) { RemoveSeparator = true, IsFormSheet = true, IsModal = true, IsSmall = true } );
            App.Settings.TutorialDictionaryView = true;
            await App.Settings.Save();
        }

        /// <summary>
        /// Clears eight tutorial-seen flags and saves. It then waits for the user to dismiss the
        /// alert before saving the scroll position and rebuilding the UI.
        /// </summary>
        async Task ResetTutorials()
        {
            App.Settings.TutorialWelcome = false;
            App.Settings.TutorialDictionaryView = false;
            App.Settings.TutorialDrawView = false;
            App.Settings.TutorialReferenceView = false;
            App.Settings.TutorialDrawCharacterView = false;
            App.Settings.TutorialStudyCharacterView = false;
            App.Settings.TutorialStudyListView = false;
            App.Settings.TutorialWordDetailView = false;
            await App.Settings.Save();
            await this.ParentContentPage.DisplayAlert(Localization.Label.Tutorials, Localization.Label.TutorialShowAgain, "OK");
            SaveScrollY();
            if (Device.RuntimePlatform == Device.iOS)
                App.Instance.CheckTheme(true, true);
            else
                App.Instance.Reload();
        }

        /// <summary>
        /// Opens the URL with the system-preferred browser. Any exception is written to the console
        /// instead of reaching the tap handler.
        /// </summary>
        public async Task OpenBrowser(string url)
        {
            try
            {
                await Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("---------------------- " + ex);
            }
        }

        /// <summary>
        /// Composes a mail to a fixed address. The body starts with four blank lines, a "---"
        /// separator and a line holding the app version, the device model (or "Generic Device" when
        /// the model is null), the OS name and the OS version. The OS name is "Android" on Android
        /// and "iOS" on anything else. Any exception, such as having no mail client, shows a
        /// localized alert.
        /// </summary>
        async void SendEmail()
        {
            try
            {
                Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + " : " + Localization.Language[Languages.French].SendMail);
                var deviceInformation = "\r\n\r\n\r\n\r\n---"
                    + "\r\nChinese Guru " + App.Version + " - " + (DeviceInfo.Model ?? "Generic Device") + " (" + (Utils.Device.OS == Utils.TargetPlatform.Android ? "Android" : "iOS") + " " + DeviceInfo.Version + ")";
                var message = new EmailMessage
                {
                    To = new List<string>() { "contact@vendor.example" },
                    Subject = "Chinese Guru",
                    Body = deviceInformation
                };
                await Email.ComposeAsync(message);
            }
            catch (Exception)
            {
                await this.ParentContentPage.DisplayAlert("", Localization.Language[App.Language].NoMailClient, "OK");
            }
        }

        /// <summary>
        /// Builds the font options and shows them in a bubble popup. There are four rows on iOS and
        /// three elsewhere, because the third row is added only on iOS. Each family comes from an
        /// OnPlatform&lt;string&gt; resource cast to string, which gives the current platform's
        /// value. A row starts toggled when its family equals App.Settings.ChineseFont.
        /// </summary>
        void ChooseFont()
        {
            Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + " : " + Localization.Language[Languages.French].Font);
            var menus = new List<MenuItem>();
            var appFontMenu1 = new MenuItem(Localization.Language[App.Language].Font, "汉语 - 中文字体", "font6")
            {
                IsIconVisible = false,
                Icon = "font",
                IsInteractive = false,
                IsSwitchVisible = true,
                IconBackgroundColor = Color.RoyalBlue,
                IconColor = Color.White,
                IsEnabled = true,
                FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["chineseFontKaiti"],
                IsToggled = App.Settings.ChineseFont == (string)(OnPlatform<string>)Application.Current.Resources["chineseFontKaiti"],
                ShowTapIcon = false,
            };
            menus.Add(appFontMenu1);

            var appFontMenu2 = new MenuItem(Localization.Language[App.Language].Font, "汉语 - 中文字体", "font2")
            {
                IsIconVisible = false,
                Icon = "font",
                IsInteractive = false,
                IsSwitchVisible = true,
                IconBackgroundColor = Color.CornflowerBlue,
                IconColor = Color.White,
                IsEnabled = true,
                FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["chineseFontFangsong"],
                IsToggled = App.Settings.ChineseFont == (string)(OnPlatform<string>)Application.Current.Resources["chineseFontFangsong"],
                ShowTapIcon = false,
            };
            menus.Add(appFontMenu2);

            if (Device.RuntimePlatform == Device.iOS)
            {
                var appFontMenu3 = new MenuItem(Localization.Language[App.Language].Font, "汉语 - 中文字体", "font3")
                {
                    IsIconVisible = false,
                    Icon = "font",
                    IsInteractive = false,
                    IsSwitchVisible = true,
                    IconBackgroundColor = Color.DodgerBlue,
                    IconColor = Color.White,
                    IsEnabled = true,
                    FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["chineseSongti"],
                    IsToggled = App.Settings.ChineseFont == (string)(OnPlatform<string>)Application.Current.Resources["chineseSongti"],
                    ShowTapIcon = false,
                };
                menus.Add(appFontMenu3);
            }

            // The last row uses an empty family name and is toggled when the stored font is also
            // empty.
            var appFontMenu4 = new MenuItem(Localization.Language[App.Language].Font, "汉语 - 中文字体", "font10")
            {
                IsIconVisible = false,
                Icon = "font",
                IsInteractive = false,
                IsSwitchVisible = true,
                IconBackgroundColor = Color.RoyalBlue,
                IconColor = Color.White,
                IsEnabled = true,
                FontFamily = "",
                IsToggled = App.Settings.ChineseFont == "",
                ShowTapIcon = false,
            };
            menus.Add(appFontMenu4);


            // currentSelection is null when the stored font matches no row, and then any pick
            // counts as a change.
            var currentSelection = menus.FirstOrDefault(x => x.IsToggled == true);
            Forms9Patch.BubblePopup bubble = null;
            // bubble is declared as null first so the close lambda can capture the variable and
            // hide this popup later.
            bubble = new Forms9Patch.BubblePopup(HomePage.Instance)
            {
                Padding = new Thickness(0),
                HasShadow = true,
                OutlineWidth = 1,
                OutlineRadius = (float)Application.Current.Resources["groupCornerRadius"],
                OutlineColor = (Color)Application.Current.Resources["bubbleBorderColor"],
                BackgroundColor = Utils.BackgroundTintColor,
                IsAnimationEnabled = true,
                Content = new GroupView
                {
                    Icon = "font",
                    Title = Localization.Language[App.Language].Font,
                    NoMargin = true,
                    InnerMargin = new Thickness(1),
                    View = new MenuItemPickerView(menus, (menuItem) => {
                        // Re-picking the current font skips SetFont, which avoids the delay and
                        // the UI rebuild. The earlier selection is restored either way.
                        if (menuItem != currentSelection)
                            SetFont(menuItem);
                        SelectOldSelection(oldSelection);
                    },
                    () => {
                        if (bubble != null)
                            bubble.IsVisible = false;
                        SelectOldSelection(oldSelection);
                    }, false)
                }
            };
            bubble.IsVisible = true;
            // Tapping the background does not close the popup; it closes through the picker's
            // close callback.
            bubble.CloseWhenBackgroundIsClicked = false;
        }

        /// <summary>
        /// Builds one row for each of the three logo flags, each toggled from its stored flag, and
        /// shows them in the same kind of popup as the font picker. A pick differing from the
        /// current row goes to SetIcon.
        /// </summary>
        void ChooseIcon()
        {
            Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + " : " + Localization.Language[Languages.French].IconTitle);
            var menus = new List<MenuItem>();
            var classicMenu = new MenuItem(Localization.Language[App.Language].ColorThemeTitle, Localization.Language[App.Language].DefaultIcon, "classicicon")
            {
                IsIconVisible = true,
                Icon = "icon",
                IsInteractive = false,
                IsSwitchVisible = true,
                IsToggled = App.Settings.ClassicLogo,
                IsEnabled = true,
                TextColor = Color.White,
                IconBackgroundColor = (Color)Application.Current.Resources["accentTextColor"],
                ShowTapIcon = false,
            };
            menus.Add(classicMenu);
            var darkMenu = new MenuItem(Localization.Language[App.Language].ColorThemeTitle, Localization.Language[App.Language].DarkLogo, "darkicon")
            {
                IsIconVisible = true,
                Icon = "icon",
                IsInteractive = false,
                IsSwitchVisible = true,
                IsToggled = App.Settings.DarkLogo,
                IsEnabled = true,
                TextColor = Color.Transparent,
                IconBackgroundColor = App.IsDarkTheme ? (Color)Application.Current.Resources["buttonBackgroundColor"] : Color.FromHex("#171719"),
                ShowTapIcon = false,
            };
            menus.Add(darkMenu);
            var lightMenu = new MenuItem(Localization.Language[App.Language].ColorThemeTitle, Localization.Language[App.Language].LightLogo, "lighticon")
            {
                IsIconVisible = true,
                Icon = "icon",
                IsInteractive = false,
                IsSwitchVisible = true,
                IsToggled = App.Settings.LightLogo,
                IsEnabled = true,
                TextColor = Color.Transparent,
                IconBackgroundColor = !App.IsDarkTheme ? (Color)Application.Current.Resources["buttonBackgroundColor"] : Color.White,
                ShowTapIcon = false,
            };
            menus.Add(lightMenu);
            // Null when no logo flag is set, in which case any pick calls SetIcon.
            var currentSelection = menus.FirstOrDefault(x => x.IsToggled == true);
            Forms9Patch.BubblePopup bubble = null;
            bubble = new Forms9Patch.BubblePopup(HomePage.Instance)
            {
                Padding = new Thickness(0),
                HasShadow = true,
                OutlineWidth = 1,
                OutlineRadius = (float)Application.Current.Resources["groupCornerRadius"],
                OutlineColor = (Color)Application.Current.Resources["bubbleBorderColor"],
                BackgroundColor = Utils.BackgroundTintColor,
                IsAnimationEnabled = true,
                Content = new GroupView
                {
                    Icon = "icon",
                    Title = Localization.Language[App.Language].IconTitle,
                    NoMargin = true,
                    InnerMargin = new Thickness(1),
                    View = new MenuItemPickerView(menus, (menuItem) => {
                        if (menuItem != currentSelection)
                            SetIcon(menuItem);
                        SelectOldSelection(oldSelection);
                    },
                    () => {
                        if (bubble != null)
                            bubble.IsVisible = false;
                        SelectOldSelection(oldSelection);
                    }, false)
                }
            };
            bubble.IsVisible = true;
            bubble.CloseWhenBackgroundIsClicked = false;
        }

        /// <summary>
        /// Lists every voice returned by the platform text-to-speech service. All rows share the
        /// key "voice" and are told apart by Tag, which holds the voice identifier. A row starts
        /// toggled when its identifier equals App.Settings.CurrentVoice.
        /// </summary>
        void ChooseVoice()
        { 
            Analytics.TrackEvent(Localization.Language[Languages.French].Parameters + " : " + Localization.Language[Languages.French].Voice);
            var menus = new List<MenuItem>();
            var voices = DependencyService.Get<ITextToSpeech>().GetVoices();
            foreach (var voice in voices)
            {
                // Description example: gender "female" and language "zh-CN" give "
                // (female)\r\nzh-CN". An empty gender gives "\r\nzh-CN".
                var gender = !string.IsNullOrEmpty(voice.Gender) ? " (" + voice.Gender + ")" : "";
                var voiceItem = new MenuItem(Localization.Language[App.Language].ColorThemeTitle, voice.Name, "voice")
                {
                    IsIconVisible = true,
                    Icon = "audiofull",
                    IsInteractive = false,
                    IsSwitchVisible = true,
                    IsToggled = voice.Identifier == App.Settings.CurrentVoice,
                    IsEnabled = true,
                    TextColor = Color.White,
                    IconBackgroundColor = (Color)Application.Current.Resources["accentTextColor"],
                    ShowTapIcon = false,
                    Tag = voice.Identifier,
                    Description = gender + "\r\n" + voice.Language,
                };
                // voiceItem is declared inside the loop body, so each lambda captures its own row.
                // Toggling on stops any current speech and speaks a fixed sample phrase with that
                // row's voice; toggling off does nothing.
                voiceItem.Toggled = (toggled) =>
                    {
                        if (toggled)
                        {
                            DependencyService.Get<ITextToSpeech>().Stop();
                            DependencyService.Get<ITextToSpeech>().Speak("你好", voiceItem.Tag);
                        }
                    };
                // Clicking the row previews the voice the same way, without needing a toggle.
                voiceItem.Clicked = () =>
                {
                    DependencyService.Get<ITextToSpeech>().Stop();
                    DependencyService.Get<ITextToSpeech>().Speak("你好", voiceItem.Tag);
                };
                menus.Add(voiceItem);
            }

            // When the stored voice matches no identifier, this is null and any pick is saved.
            var currentSelection = menus.FirstOrDefault(x => x.IsToggled == true);
            Forms9Patch.BubblePopup bubble = null;
            bubble = new Forms9Patch.BubblePopup(HomePage.Instance)
            {
                Padding = new Thickness(0),
                HasShadow = true,
                OutlineWidth = 1,
                OutlineRadius = (float)Application.Current.Resources["groupCornerRadius"],
                OutlineColor = (Color)Application.Current.Resources["bubbleBorderColor"],
                BackgroundColor = Utils.BackgroundTintColor,
                IsAnimationEnabled = true,
                Content = new GroupView
                {
                    Icon = "speakpinyin",
                    Title = Localization.Language[App.Language].Voice,
                    NoMargin = true,
                    InnerMargin = new Thickness(1),
                    View = new MenuItemPickerView(menus, async (menuItem) => {
                        // Only a different voice is written to CurrentVoice and saved. The earlier
                        // selection is restored in both cases.
                        if (menuItem != currentSelection)
                        {
                            App.Settings.CurrentVoice = menuItem.Tag;
                            await App.Settings.Save();
                        }
                        SelectOldSelection(oldSelection);
                    },
                    () => {
                        if (bubble != null)
                            bubble.IsVisible = false;
                        SelectOldSelection(oldSelection);
                    }, false)
                }
            };
            bubble.IsVisible = true;
            bubble.CloseWhenBackgroundIsClicked = false;
        }

        /// <summary>
        /// Runs only on tablets and only for a non-null item; on phones it does nothing. It
        /// recolors the row with the selection color, makes it the list's SelectedItem and repeats
        /// the custom tap handling so the tablet's selection is shown again.
        /// </summary>
        void SelectOldSelection(MenuItem old)
        {
            if (Utils.IsTablet() && old != null)
            {
                old.BackgroundColor = Utils.SelectionColor;
                tableView.SelectedItem = old;
                tableView.CustomItemTapped(old);
            }

        }
    }
}
