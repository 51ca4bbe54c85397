/*
 * A two-step subscription screen shown inside a modal page: a presentation card lists the
 * benefits, then a plan list lets the user pick, buy or restore a store plan. Each time the parent
 * page appears, the toolbar is rebuilt and plans are reloaded through App.SubscriptionManager, and
 * a trailing details row shows price text for the selected plan. The shared subscriptions list and
 * detail row are changed by taps, restore and purchase, and CheckActiveView or SetDetails must run
 * after each change so the Next button matches the visible grid. Moving between the two grids goes
 * through AnimateCardDrawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using Chinese.Interfaces;
using Syncfusion.ListView.XForms;
using Syncfusion.ListView.XForms.Control.Helpers;

namespace Chinese.Parts.Parameters.Views
{
    public partial class SubscriptionView : CustomContentView
    {
        /// <summary>
        /// The parent pages are stored before BuildUI because BuildUI subscribes to
        /// ParentContentPage.Appearing, which would throw on a null page if the order were swapped.
        /// </summary>
        public SubscriptionView(CustomNavigationPage parentNavigationPage, MainContentPage parentContentPage)
        {
            InitializeComponent();
            ParentNavigationPage = parentNavigationPage;
            ParentContentPage = parentContentPage;
            BuildUI();
        }

        private void BuildUI()
        {
            // On Android the bottom padding equals the height from BottomNavifationBarHeight,
            // which keeps the bottom buttons clear of the system bar, and the two secondary
            // buttons get the small named font size.
            if (Device.RuntimePlatform == Device.Android)
            {
                var height = DependencyService.Get<IPlatformSpecific>().BottomNavifationBarHeight();
                Padding = new Thickness(0, 0, 0, height);
                ButtonPrevious.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Xamarin.Forms.Label));
                ButtonRestore.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Xamarin.Forms.Label));
            }

            // This handler fires on every appearance and is never removed, so the toolbar is
            // cleared and re-added and the plans are fetched again each time.
            ParentContentPage.Appearing += async (s, e) =>
            {
                SetToolbarItems();
                await LoadSubscriptions();
            };

            if (Utils.IsTablet())
                GridContent.Margin = new Thickness(20, 0, 20, 0);

            ButtonRestore.Text = Localization.Label.SubscriptionRestore;
            ButtonNext.Text = Localization.Label.SubscriptionButtonSee;
            ButtonPrevious.Text = Localization.Label.TutorialButtonPrevious;
            LabelUnlock.Text = Localization.Label.SubscriptionUnlock;
            LabelLoadingError.Text = Localization.Label.SubscriptionLoadingError;

            // Both the presentation scroll view and the list's inner scroll view feed the same
            // shadow, so whichever grid is visible controls it.
            ScrollView.Scrolled += (s, e) => { CheckScroll(e.ScrollY); };
            ListViewSubscriptions.GetScrollView().Scrolled += (s, e) => { CheckScroll(e.ScrollY); };

            var parts = new Tutorial
            {
                Parts = new List<TutorialPart>()
                {
                    new TutorialPart
                    {
                        Image = "strokesfill",
                        Title = Localization.Label.SubscriptionUnlimitedWritingTitle,
                        Description = Localization.Label.SubscriptionUnlimitedWriting
                    },
                    new TutorialPart
                    {
                        TextIcon = "\uF0AE",
                        Title = Localization.Label.SubscriptionUlimitedListsTitle,
                        Description = Localization.Label.SubscriptionUlimitedLists
                    },
                    new TutorialPart
                    {
                        Image = "serverlists",
                        Title = Localization.Label.SubscriptionUnlimitedDownloadsTitle,
                        Description = Localization.Label.SubscriptionUnlimitedDownloads
                    },
                    new TutorialPart
                    {
                        Image = "share",
                        Title = Localization.Label.SubscriptionUnlimitedWritingSheetsTitle,
                        Description = Localization.Label.SubscriptionUnlimitedWritingSheets
                    },
                    new TutorialPart
                    {
                        Image = "progress",
                        Title = Localization.Label.SubscriptionUnlimitedStatisticsTitle,
                        Description = Localization.Label.SubscriptionUnlimitedStatistics
                    },
                    new TutorialPart
                    {
                        Image = "settings",
                        Title = Localization.Label.SubscriptionSettingsTitle,
                        Description = Localization.Label.SubscriptionSettings
                    },
                    new TutorialPart
                    {
                        Image = "favorite",
                        Title = Localization.Label.SubscriptionSupportTitle,
                        Description = Localization.Label.SubscriptionSupport
                    }
                }
            };

            // Colours are assigned by index, so they rely on the order of the seven parts above;
            // adding or reordering a part means updating these indexes.
            parts.Parts[0].ImageColor = Color.MediumPurple;
            parts.Parts[1].ImageColor = Utils.TintColor;
            parts.Parts[2].ImageColor = Color.DarkOrange;
            parts.Parts[3].ImageColor = (Color)Application.Current.Resources["greenTextColor"];
            parts.Parts[4].ImageColor = (Color)Application.Current.Resources["redTextColor"];
            parts.Parts[5].ImageColor = (Color)Application.Current.Resources["pinyinColor"];
            parts.Parts[6].ImageColor = (Color)Application.Current.Resources["pinkTextColor"];
            // Only the last benefit row hides its separator line.
            parts.Parts[parts.Parts.Count - 1].SeparatorVisible = false;
            // The plan cards and the benefit rows are built in code.
            ((SubscriptionListViewTemplateSelector)Resources["listViewTemplateSelector"]).SubscriptionTemplate = new DataTemplate(() => new SubscriptionTemplate().LoadDataTemplate());
            BindableLayout.SetItemTemplate(StackLayoutParts, new DataTemplate(() => new TutorialTemplateLoader().LoadDataTemplate()));
            GroupView.BindingContext = parts;

            // Sets the initial button text, colour and enabled state for whichever grid the layout
            // starts with.
            CheckActiveView();
        }

        /// <summary>
        /// Holds the store plans followed by one details entry; null until the first load finishes.
        /// </summary>
        List<Subscription> subscriptions;
        /// <summary>
        /// The non-plan details row, recreated on every normal load; SetDetails writes the price
        /// text into it.
        /// </summary>
        private Subscription detail;

        private void CheckScroll(double scrollY)
        {
            // The shadow shows only once content is scrolled away from the top: a ScrollY of 0
            // hides it, 12 shows it.
            if (scrollY > 0)
                ShadowFrame.IsVisible = true;
            else
                ShadowFrame.IsVisible = false;
        }

        private void SetToolbarItems()
        {
            try
            {
                // Cleared first because this runs on every Appearing; without it the close and
                // store items would pile up.
                ParentContentPage.ToolbarItems.Clear();

                var toolbaritemClose = new ToolbarItem(Utils.Device.OnPlatform("close", "close", "close"),
                    Utils.Device.OS != Utils.TargetPlatform.iOS ? "close" : null,
                    async () =>
                    {
                        // Close and store actions are ignored while the purchase spinner runs.
                        if (!ActivityIndicatorPurchase.IsRunning)
                            await Navigation.PopModalAsync();
                    });
                ParentContentPage.ToolbarItems.Add(toolbaritemClose);

                var toolbaritemStore = new ToolbarItem(
                    Utils.Device.OnPlatform("appstore", "playstore", "appstore"),
                    Utils.Device.OS != Utils.TargetPlatform.iOS ? "playstore" : null,
                    () =>
                    {
                        if (!ActivityIndicatorPurchase.IsRunning)
                            ShowAppStore();
                    });
                ParentContentPage.ToolbarItems.Add(toolbaritemStore);

                // The page's Action runs after the items are rebuilt; any exception here is
                // swallowed, leaving whatever items were already added.
                ParentContentPage?.Action?.Invoke();
            }
            catch { }
        }

        private void ShowAppStore()
        {
            // iOS opens the system subscription management page through OpenApp; every other
            // platform calls RateApp instead.
            if (Device.RuntimePlatform == Device.iOS)
            {
                const string address = "itms-apps://apps.apple.com/account/subscriptions";
                DependencyService.Get<IPlatformSpecific>().OpenApp(address);
            }
            else
            {
                DependencyService.Get<IPlatformSpecific>().RateApp();
            }
        }

        /// <summary>
        /// Normal mode fetches the plans, retrying once on an empty result: the first call gets 0
        /// plans, calls itself with retry false, gets 0 again and shows the error label. Restore
        /// mode only works on plans already loaded and updates paid and selected flags from the
        /// store receipt.
        /// </summary>
        private async Task LoadSubscriptions(bool restorePurchase = false, bool retry = true)
        {
            ActivityIndicator.IsRunning = true;
            ActivityIndicator.IsVisible = true;

            try
            {
                if (!restorePurchase)
                {
                    LabelLoadingError.IsVisible = false;
                    subscriptions = await App.SubscriptionManager.LoadSubscriptions();
                    if (subscriptions.Count > 0)
                    {
                        // The details row is appended after the plans so it renders last, and
                        // detail must be assigned before SetDetails writes into it.
                        detail = new Subscription
                        {
                            IsDetails = true
                        };

                        subscriptions.Add(detail);
                        SetDetails();

                        // The trial label appears on plan rows only for Free users; the details
                        // row is skipped.
                        if (App.Settings.Subscription != Subscriptions.Free)
                            subscriptions?.ForEach(x => { if (!x.IsDetails) x.IsVisibleTrialLabel = false; });
                        else
                            subscriptions?.ForEach(x => { if (!x.IsDetails) x.IsVisibleTrialLabel = true; });

                        ListViewSubscriptions.ItemsSource = subscriptions;
                    }
                    else
                    {
                        if (retry)
                            await LoadSubscriptions(false, false);
                        else
                            LabelLoadingError.IsVisible = true;
                    }
                }
                else
                {
                    // Restore with nothing loaded returns silently; the finally block still hides
                    // the spinner.
                    if (subscriptions == null || subscriptions.Count == 0)
                    {
                        return;
                    }

                    if (App.Settings.Subscription != Subscriptions.Free)
                        subscriptions?.ForEach(x => { if (!x.IsDetails) x.IsVisibleTrialLabel = false; });
                    else
                        subscriptions?.ForEach(x => { if (!x.IsDetails) x.IsVisibleTrialLabel = true; });

                    // With a receipt, the plan whose ProductId matches becomes both paid and
                    // selected and every other plan is cleared; if none matches, no plan is
                    // selected. Settings are not changed on this branch.
                    var receipt = await App.SubscriptionManager.RestoreSubscription();
                    if (receipt != null)
                    {
                        var productId = receipt.ProductId;

                        subscriptions.ForEach(x =>
                        {
                            if (!x.IsDetails)
                            {
                                x.IsPaid = x.InAppBillingProduct.ProductId == productId;
                                x.IsSelected = x.InAppBillingProduct.ProductId == productId;
                            }
                        });
                    }
                    else
                    {
                        // With no receipt, all plans are cleared, the first one is reselected, the
                        // stored plan drops to Free, settings are saved and the parameters view
                        // refreshed before the alert.
                        subscriptions.ForEach(x =>
                        {
                            if (!x.IsDetails)
                            {
                                x.IsPaid = false;
                                x.IsSelected = false;
                            }
                        });
                        subscriptions[0].IsSelected = true;

                        App.Settings.Subscription = Subscriptions.Free;
                        await App.Settings.Save();
                        HomePage.ParametersView.CheckSubscription();

                        await ParentContentPage.DisplayAlert(Localization.Label.SubscriptionNoneFoundTitle, Localization.Label.SubscriptionNoneFound, "OK");
                    }

                    // Refreshes the Next button and details text for the updated flags.
                    CheckActiveView();
                }
            }
            finally
            {
                ActivityIndicator.IsRunning = false;
                ActivityIndicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Builds the details text from the selected plan. For Free users a trial prefix is added,
        /// with "puis" in French and "then" otherwise: a trial label "7 days free", price "$4.99"
        /// and recurring label "/month" give "7 days free, then $4.99/month." followed by a new
        /// line and the cancel notice.
        /// </summary>
        private void SetDetails()
        {
            LabelLoadingError.IsVisible = false;
            ButtonNext.IsEnabled = true;

            // Null entries and the details row are skipped, so only a real selected plan is used.
            var subscription = subscriptions?.FirstOrDefault(x => x != null && !x.IsDetails && x.IsSelected);
            if (subscription != null)
            {
                detail.Information =
                    (App.Settings.Subscription == Subscriptions.Free
                        ? subscription.TrialLabel + ", " + ((App.Language == Languages.French) ? "puis " : "then ") : "")
                        + subscription.InAppBillingProduct.LocalizedPrice + subscription.RecurringLabel + ".\r\n" + Localization.Label.SubscriptionCancel + ".";

                // On the plan list the button shows the price, and is disabled when the chosen
                // plan is already paid.
                if (GridSubscriptionsList.IsVisible)
                {
                    ButtonNext.Text = Localization.Label.SubscriptionButtonSave + " (" +
                                      subscription.InAppBillingProduct.LocalizedPrice + ")";

                    if (subscription.IsPaid)
                        ButtonNext.IsEnabled = false;
                }
            }

            if (subscriptions == null || subscriptions.Count == 0)
                LabelLoadingError.IsVisible = true;
        }

        /// <summary>
        /// The list side sets a red save label and then calls SetDetails, which may replace the
        /// label with one carrying the price and disable it; the presentation side shows the orange
        /// see label and disables Previous.
        /// </summary>
        private void CheckActiveView()
        {
            if (GridSubscriptionsList.IsVisible)
            {
                ButtonNext.Text = Localization.Label.SubscriptionButtonSave;
                ButtonNext.TextColor = (Color)Application.Current.Resources["redTextColor"];
                ButtonPrevious.IsEnabled = true;
                SetDetails();

                CheckScroll(ListViewSubscriptions.GetScrollView().ScrollY);
            }
            else
            {
                ButtonNext.Text = Localization.Label.SubscriptionButtonSee;
                ButtonNext.TextColor = Color.Orange;
                ButtonPrevious.IsEnabled = false;
                ButtonNext.IsEnabled = true;

                CheckScroll(ScrollView.ScrollY);
            }
        }

        /// <summary>
        /// Kept as async void because it is an event handler; the work is in NextPage so restore
        /// can reuse it.
        /// </summary>
        private async void ButtonNext_OnClicked(object sender, EventArgs e)
        {
            await NextPage();
        }

        private async Task NextPage()
        {
            if (GridSubscriptionsList.IsVisible)
            {
                // Only a selected plan that is not yet paid is bought; selecting the current paid
                // plan does nothing.
                var subscription = subscriptions?.FirstOrDefault(x => x.IsSelected && !x.IsPaid);
                if (subscription != null)
                {
                    await BuySubscription(subscription);
                }
            }
            else
            {
                // Passing false slides the card left, toward the plan list.
                await AnimateCardDrawing(GridSubscriptionsPresentation, GridSubscriptionsList, false);
                ButtonPrevious.IsEnabled = true;
                ButtonNext.IsEnabled = true;
            }

            CheckActiveView();
        }

        private async void ButtonPrevious_OnClicked(object sender, EventArgs e)
        {
            await AnimateCardDrawing(GridSubscriptionsList, GridSubscriptionsPresentation, true);
            CheckActiveView();
        }

        /// <summary>
        /// Fades out while sliding 50 units away (left when reverse is false), swaps grid
        /// visibility at the midpoint, jumps to the opposite side and slides back to 0 while fading
        /// in. FadeTo is not awaited, so each fade runs alongside its 250 ms slide, about 500 ms in
        /// all; TranslationY is kept.
        /// </summary>
        public async Task AnimateCardDrawing(Grid scrollViewToHide, Grid scrollViewToShow, bool reverse)
        {
            var card = GridContent;
            var max = 50;
            card.FadeTo(0, 250);
            await card.TranslateTo(!reverse ? -max : max, card.TranslationY, 250);
            scrollViewToHide.IsVisible = false;
            scrollViewToShow.IsVisible = true;
            card.TranslationX = !reverse ? max : -max;
            card.FadeTo(1, 250);
            await card.TranslateTo(0, card.TranslationY, 250);
        }

        private async Task CheckAndEnableSubscription(Subscription subscription, SubscriptionReceipt receipt = null)
        {
            // Uses the receipt passed in, or asks the store to restore one; with no data nothing
            // changes and the modal stays open.
            var data = receipt ?? await App.SubscriptionManager.RestoreSubscription();
            if (data != null)
            {
                var productId = data.ProductId;

                // Trial labels are hidden on every plan, and only the receipt's plan is marked
                // paid and selected.
                subscriptions.ForEach(x =>
                {
                    if (!x.IsDetails)
                    {
                        x.IsVisibleTrialLabel = false;
                        x.IsPaid = x.InAppBillingProduct.ProductId == productId;
                        x.IsSelected = x.InAppBillingProduct.ProductId == productId;
                    }
                });

                // Switching to a paid plan resets the free-usage counters to zero before saving
                // and closing the modal. The plan is the receipt's, which may differ from the
                // tapped one when the store reports a plan already owned.
                App.Settings.Subscription = data.Subscription;
                App.Settings.StudySessions = 0;
                App.Settings.FreeWriting = 0;
                await App.Settings.Save();
                HomePage.ParametersView?.CheckSubscription();
                await Navigation.PopModalAsync();
            }
        }

        /// <summary>
        /// Only enabled plan rows react; the details row is ignored. Single selection is enforced
        /// by clearing every other entry's IsSelected before the details are rebuilt.
        /// </summary>
        private void ListViewSubscriptions_OnItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            if (subscriptions != null)
            {
                var item = e.ItemData as Subscription;
                if (item != null)
                {
                    if (!item.IsDetails && item.IsEnabled)
                    {
                        item.IsSelected = true;

                        foreach (var sub in subscriptions)
                        {
                            if (sub != item)
                                sub.IsSelected = false;
                        }

                        SetDetails();
                    }
                }
            }
        }

        /// <summary>
        /// The list's own selection is cleared at once, so only the IsSelected flags mark the
        /// chosen plan.
        /// </summary>
        private void ListViewSubscriptions_OnSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
                e.AddedItems.Clear();
        }

        /// <summary>
        /// Restore first switches to the plan list if needed, then locks the controls while the
        /// store is queried.
        /// </summary>
        private async void ButtonRestore_OnClicked(object sender, EventArgs e)
        {
            if (!GridSubscriptionsList.IsVisible)
                await NextPage();

            ListViewSubscriptions.IsEnabled = false;
            ButtonNext.IsEnabled = false;
            ButtonRestore.IsEnabled = false;
            ButtonPrevious.IsEnabled = false;

            await LoadSubscriptions(true);

            // ButtonNext is not re-enabled here; only the CheckActiveView call on the restore path
            // sets it again.
            ListViewSubscriptions.IsEnabled = true;
            ButtonRestore.IsEnabled = true;
            ButtonPrevious.IsEnabled = true;
        }

        /// <summary>
        /// Same store action as the toolbar item, but without the spinner check.
        /// </summary>
        private void ButtonStore_OnClicked(object sender, EventArgs e)
        {
            ShowAppStore();
        }

        /// <summary>
        /// Failures to open the browser are written to the console rather than left to escape this
        /// async void handler.
        /// </summary>
        private async void ButtonPrivacy_OnClicked(object sender, EventArgs e)
        {
            try
            {
                await Browser.OpenAsync("https://www.zenrinia.example?page=privacy-policy");
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("---------------------- " + ex);
            }
        }

        /// <summary>
        /// Opens the terms page the same way as the privacy page, logging any failure to the
        /// console.
        /// </summary>
        private async void ButtonCGU_OnClicked(object sender, EventArgs e)
        {
            try
            {
                await Browser.OpenAsync("https://www.zenrinia.example?page=cgu");
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("---------------------- " + ex);
            }
        }
    }
}
