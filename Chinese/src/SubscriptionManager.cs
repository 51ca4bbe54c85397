/*
 * Keeps the app's subscription tier in step with the in-app billing store. It maps store product
 * IDs to tiers, builds the offers shown for purchase, and turns active store purchases into a
 * receipt. That receipt is saved to a local "receipt" file, posted to a validatereceipt endpoint,
 * and applied to App.Settings. CheckLocalReceipt drives the check: it reads the saved file and
 * calls RestoreSubscription, which uses SetReceiptFields on each candidate purchase. Each billing
 * call connects first and disconnects in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using Xamarin.Forms;
using Chinese.Interfaces;
using Plugin.InAppBilling;
using Chinese.Parts.Parameters.Views;

using Device = Xamarin.Forms.Device;
using Forms9Patch;

namespace Chinese
{
    /// <summary>
    /// Its only field is the product map; the rest of the state is in App.Settings, the saved
    /// receipt file and the billing plugin.
    /// </summary>
    public class SubscriptionManager
    {
        /// <summary>
        /// Keys are the store product IDs sent to the store; values are the tiers stored in
        /// App.Settings. A returned product ID missing here would make the indexer lookups below
        /// throw, and the surrounding catch blocks would swallow that.
        /// </summary>
        private readonly Dictionary<string, Subscriptions> products;

        public SubscriptionManager()
        {
            // The iOS IDs differ from the others only in letter case, so the platform is checked
            // once per entry when the map is built.
            products = new Dictionary<string, Subscriptions> {
                { Device.RuntimePlatform == Device.iOS ? "ChineseGuru_Monthly" : "chineseguru_monthly", Subscriptions.Monthly },
                { Device.RuntimePlatform == Device.iOS ? "ChineseGuru_SixMonthly" : "chineseguru_sixmonthly", Subscriptions.SixMonthly },
                { Device.RuntimePlatform == Device.iOS ? "ChineseGuru_Yearly" : "chineseguru_yearly", Subscriptions.Yearly },
            };
        }

        /// <summary>
        /// Checks the saved receipt against the store and shows the non-feature popup when the
        /// subscription cannot be confirmed. iOS re-verifies only when the saved expiry is more
        /// than a day past or the last check is more than seven days old. Other platforms always
        /// query the store, acknowledge a purchase that needs it, and report a lapsed receipt to
        /// the server.
        /// </summary>
        public async Task CheckLocalReceipt()
        {
            var receiptData = DependencyService.Get<IPlatformSpecific>().LoadFile("receipt");
            // A free user with no saved receipt needs no check and gets no popup.
            if (App.Settings.Subscription == Subscriptions.Free && string.IsNullOrEmpty(receiptData)) return;
            // With no saved file the store is asked instead; RestoreSubscription writes a new file
            // whenever it finds a receipt.
            SubscriptionReceipt oldReceipt = string.IsNullOrEmpty(receiptData) ? await RestoreSubscription() : JsonConvert.DeserializeObject<SubscriptionReceipt>(receiptData);
            if (oldReceipt != null)
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    // An empty Token, which the serialization fallbacks can produce, triggers a
                    // store restore. If the restore finds nothing, the saved file is parsed again
                    // so the date checks still run on local data.
                    if (string.IsNullOrEmpty(oldReceipt.Token) && (oldReceipt = await RestoreSubscription()) == null)
                        oldReceipt = JsonConvert.DeserializeObject<SubscriptionReceipt>(receiptData);
                    if (oldReceipt != null)
                    {
                        TimeZoneInfo pacificTimeZone = TimeZoneInfo.FindSystemTimeZoneById("America/Los_Angeles");
                        DateTime now = TimeZoneInfo.ConvertTime(DateTime.Now, pacificTimeZone);
                        // A one-day grace follows expiry. Example: now 1 day and 6 hours after
                        // ExpiresDate gives 1.25 days, so the store is asked again; 20 hours after
                        // it gives about 0.83 and skips to the weekly check.
                        if ((now - oldReceipt.ExpiresDate).TotalDays > 1)
                        {
                            Console.WriteLine("-------------------- Checking subscription : expired");
                            // The popup appears only if a second store query also fails to confirm
                            // the subscription.
                            if (!await CheckReceiptAgain()) 
                            {
                                Console.WriteLine("-------------------- Checking subscription : really expired");
                                ShowMessage(false); 
                            }
                        }
                        else if ((now - oldReceipt.LastCheckDate).TotalDays > 7)
                        {
                            // Even an unexpired receipt is re-verified once LastCheckDate is over
                            // seven days old; a successful check stamps a new LastCheckDate.
                            Console.WriteLine("-------------------- Checking subscription : weekly check");
                            if (!await CheckReceiptAgain())
                            {
                                ShowMessage(false); 
                            }
                        }

                    }
                }
                else
                {
                    // The flag is read from the saved receipt before RestoreSubscription runs.
                    // That call overwrites the file and marks Purchased receipts as acknowledged,
                    // so reading it afterwards would hide the need to acknowledge.
                    var acknowledged = oldReceipt.IsAcknowledged;
                    SubscriptionReceipt receipt = await RestoreSubscription();
                    if (receipt != null)
                    {
                        // A Purchased receipt that was never acknowledged is acknowledged with its
                        // store token. An unacknowledged receipt in any other accepted state, such
                        // as PaymentPending, gets the pending-payment popup. Already acknowledged
                        // receipts need no action.
                        if (receipt.PurchaseState == PurchaseState.Purchased && !acknowledged)
                        {
                            var billing = CrossInAppBilling.Current;
                            try
                            {
                                if (await billing.ConnectAsync(true))
                                    await billing.AcknowledgePurchaseAsync(receipt.Token);
                            }
                            finally
                            {
                                // Disconnect is attempted even when connecting or acknowledging
                                // throws.
                                billing?.DisconnectAsync();
                            }
                        }
                        else if (!acknowledged)
                            ShowMessage(false, paymentPending: true);
                    }
                    else
                    {
                        // The store returned no qualifying receipt. If a receipt had been saved,
                        // it is posted to the validatereceipt endpoint with its State replaced,
                        // and the popup is shown either way.
                        if (!string.IsNullOrEmpty(receiptData))
                        {
                            SubscriptionReceipt item = JsonConvert.DeserializeObject<SubscriptionReceipt>(receiptData);
                            if (item != null) {
                                item.State = "Annulé";
                                string json = "";
                                // If serialization throws, the token is cleared and serialization
                                // is retried, the same fallback RestoreSubscription uses.
                                try {
                                    json = JsonConvert.SerializeObject(item);
                                } catch {
                                    item.Token = "";
                                    json = JsonConvert.SerializeObject(item);
                                }
                                try {
                                    // The post task is handed to Utils.Forget instead of being
                                    // awaited. The empty catch covers exceptions raised while
                                    // building the request, for example from JObject.Parse.
                                    Utils.Forget(App.Connection.PostAsync("zenrinia", "validatereceipt", new Newtonsoft.Json.Linq.JObject(new Newtonsoft.Json.Linq.JProperty("receipt", Newtonsoft.Json.Linq.JObject.Parse(json)))));
                                } catch { }
                            }
                        }
                        ShowMessage(false);
                    }
                    
                }
            }
            else if (App.Settings.Subscription != Subscriptions.Free && string.IsNullOrEmpty(receiptData))
                ShowMessage(false);
        }
        /// <summary>
        /// Asks the store again and returns true only when a receipt comes back whose ExpiresDate
        /// is not before the current Pacific time. On success it stamps LastCheckDate and saves the
        /// receipt, replacing the file RestoreSubscription has just written.
        /// </summary>
        private async Task<bool> CheckReceiptAgain() {
            Console.WriteLine("-------------------- Checking subscription again");
            SubscriptionReceipt oldReceipt = await RestoreSubscription();
            if (oldReceipt != null)
            {
                TimeZoneInfo pacificTimeZone = TimeZoneInfo.FindSystemTimeZoneById("America/Los_Angeles");
                DateTime now = TimeZoneInfo.ConvertTime(DateTime.Now, pacificTimeZone);
                if (now > oldReceipt.ExpiresDate)
                    return false;
                // The new LastCheckDate restarts the seven-day window that CheckLocalReceipt
                // measures.
                oldReceipt.LastCheckDate = DateTime.Now.ToUniversalTime();
                string data = JsonConvert.SerializeObject(oldReceipt);
                DependencyService.Get<IPlatformSpecific>().SaveFile("receipt", data);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Opens the subscription purchase popup over HomePage.Instance. lockedFeature picks the
        /// unlock icon rather than the subscription icon, and all three flags are passed on to
        /// SubscriptionMessageView.
        /// </summary>
        public void ShowMessage(bool lockedFeature = true, bool lockedWriting = false, bool paymentPending = false)
        {
            var subscriptions = new SubscriptionMessageView(lockedFeature, lockedWriting, paymentPending);
            BubblePopup popup = new BubblePopup(HomePage.Instance, new TimeSpan()) {
                Padding = new Thickness(0),
                HasShadow = true,
                OutlineWidth = 1,
                OutlineRadius = (float)Application.Current.Resources["groupCornerRadius"],
                OutlineColor = (Color)Application.Current.Resources["bubbleBorderColor"],
                BackgroundColor = Utils.BackgroundTintColor,

                IsAnimationEnabled = true,
                Content = new GroupView {
                    Icon = lockedFeature ? "unlock" : "subscription",
                    Title = Localization.Label.BuySubscription,
                    NoMargin = true,
                    InnerMargin = new Thickness(1),
                    View = subscriptions,
                },
            };
            // Background taps do not close the popup; the view gets the popup reference through
            // ModalPopup.
            popup.CloseWhenBackgroundIsClicked = false;
            subscriptions.ModalPopup = popup;
            popup.IsVisible = true;
        }

        /// <summary>
        /// Returns one Subscription for each product the store reports, with per-tier labels and
        /// badges. The tier stored in App.Settings is marked paid and preselected; if none is paid,
        /// the monthly offer is preselected. A failed connection returns an empty list, and an
        /// exception returns whatever items were added before it.
        /// </summary>
        public async Task<List<Subscription>> LoadSubscriptions()
        {
            List<Subscription> subscriptionItems = new List<Subscription>();
            try
            {
                var billing = CrossInAppBilling.Current;
                try
                {
                    if (!await billing.ConnectAsync(true)) return subscriptionItems;
                    // Only IDs from the product map are requested, so the products[item.ProductId]
                    // lookups below use keys the store was asked about.
                    var items = (await billing.GetProductInfoAsync(ItemType.Subscription, products.Keys.ToArray())).ToList();

                    if (items != null && items.ToList().Count > 0)
                    {
                        subscriptionItems = new List<Subscription>();
                        foreach (var item in items)
                        {
                            Subscription subscription = new Subscription {
                                InAppBillingProduct = item,
                                TrialLabel = Localization.Label.SubscriptionTrial,
                            };
                            if (products[item.ProductId] == Subscriptions.Monthly)
                            {
                                subscription.SubscriptionType = Subscriptions.Monthly;
                                subscription.RecurringLabel = Localization.Label.SubscriptionMonth;
                            }
                            else if (products[item.ProductId] == Subscriptions.SixMonthly)
                            {
                                subscription.SubscriptionType = Subscriptions.SixMonthly;
                                subscription.RecurringLabel = Localization.Label.Subscription6Month;
                                subscription.PopularLabel = Localization.Label.SubscriptionPopular;
                                subscription.IsVisiblePopularLabel = true;
                                // The discount badges are fixed strings and are not computed from
                                // store prices.
                                subscription.PercentageLabel = "-30%";
                                subscription.IsVisiblePercentageLabel = true;
                            }
                            else if (products[item.ProductId] == Subscriptions.Yearly)
                            {
                                subscription.SubscriptionType = Subscriptions.Yearly;
                                subscription.RecurringLabel = Localization.Label.SubscriptionYear;
                                subscription.PercentageLabel = "-40%";
                                subscription.IsVisiblePercentageLabel = true;
                            }

                            // IsPaid comes from the locally stored tier, not from a query of store
                            // purchases.
                            if (App.Settings.Subscription == products[item.ProductId])
                                subscription.IsPaid = true;

                            subscriptionItems.Add(subscription);
                        }

                        // The first paid item is selected; with none paid the monthly item is, and
                        // if neither is present nothing is selected.
                        var activeSub = subscriptionItems.FirstOrDefault(x => x.IsPaid);
                        if (activeSub != null) activeSub.IsSelected = true;
                        else
                        {
                            var defaultSub = subscriptionItems.FirstOrDefault(x => x.SubscriptionType == Subscriptions.Monthly);
                            if (defaultSub != null)
                                defaultSub.IsSelected = true;
                        }
                    }
                }
                catch(InAppBillingPurchaseException ex)
                {
                    Console.WriteLine("------------------------- SUBSCRIPTIONS Error : " + ex);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("------------------------- SUBSCRIPTIONS Exception : " + ex);
                }
                finally
                {
                    // Disconnect is awaited here; an exception it throws is swallowed by the outer
                    // catch.
                    await billing.DisconnectAsync();
                }
            }
            catch{ }
            return subscriptionItems;
        }

        /// <summary>
        /// Builds a receipt for each tokened subscription purchase in an accepted state and keeps
        /// those that SetReceiptFields marks valid. One receipt is chosen, saved, posted to the
        /// server and applied to App.Settings. Returns null if connecting fails, no receipt
        /// qualifies, or a non-iOS server answer flags fraud. If an exception is caught after a
        /// receipt was chosen, that receipt is still returned.
        /// </summary>
        public async Task<SubscriptionReceipt> RestoreSubscription()
        {
            SubscriptionReceipt itemReceipt = null;
            try
            {
                var purchases = CrossInAppBilling.Current;
                try
                {
                    if (!await purchases.ConnectAsync(true))
                    {
                        return null;
                    }
                    var items = (await purchases.GetProductInfoAsync(ItemType.Subscription, products.Keys.ToArray()))?.ToList();
                    if (items != null && items.ToList().Count > 0)
                    {
                        var purchased = (await purchases.GetPurchasesAsync(ItemType.Subscription))?.ToList();
                        List<SubscriptionReceipt> receipts = new List<SubscriptionReceipt>();

                        foreach (var item in items)
                        {
                            if (purchased != null && purchased.Any(p => p.ProductId == item.ProductId))
                            {
                                // Every purchase of the product is considered, and purchases
                                // without a token are skipped.
                                foreach (var subscription in purchased.Where(x => x.ProductId == item.ProductId))
                                {
                                    if (string.IsNullOrEmpty(subscription.PurchaseToken)) continue;
                                    // States not listed here, such as a cancelled purchase,
                                    // produce no receipt; pending and unknown states are kept.
                                    if (subscription.State == PurchaseState.Purchased || subscription.State == PurchaseState.Purchasing || subscription.State == PurchaseState.FreeTrial || subscription.State == PurchaseState.Unknown || subscription.State == PurchaseState.PaymentPending || subscription.State == PurchaseState.Restored)
                                    {
                                        SubscriptionReceipt receipt = new SubscriptionReceipt {
                                            Subscription = products[subscription.ProductId],
                                            ProductId = item.ProductId,
                                            PurchaseState = subscription.State,
                                            IsAutoRenewing = subscription.AutoRenewing,
                                            Token = subscription.PurchaseToken,
                                        };
                                        // On iOS, validity depends on the decoded expiry date; on
                                        // other platforms every receipt passes.
                                        SetReceiptFields(receipt, subscription.PurchaseToken, out bool valid);
                                        // SetReceiptFields fills dates and IDs only on iOS, so on
                                        // Android they come from the purchase record, and State
                                        // gets a fixed value.
                                        if (Device.RuntimePlatform == Device.Android)
                                        {
                                            receipt.State = "Actif";
                                            receipt.PurchaseDate = subscription.TransactionDateUtc;
                                            receipt.OriginalPurchaseDate = subscription.TransactionDateUtc;
                                            receipt.OriginalTransactionId = subscription.Id;
                                            receipt.TransactionId = subscription.Id;
                                        }
                                        if (valid)
                                            receipts.Add(receipt);
                                    }
                                }
                            }
                        }
                        if (receipts.Count > 0)
                        {
                            // With several receipts, the most recently purchased auto-renewing one
                            // wins, and the most recent of all is the fallback. Example: a
                            // non-renewing receipt bought later and an auto-renewing one bought
                            // earlier yields the auto-renewing one.
                            if (receipts.Count == 1) itemReceipt = receipts[0];
                            else
                            {
                                itemReceipt = receipts.Where(x => x.IsAutoRenewing).OrderByDescending(x => x.PurchaseDate).FirstOrDefault();
                                if (itemReceipt == null)
                                    itemReceipt = receipts.OrderByDescending(x => x.PurchaseDate).FirstOrDefault();
                            }
                        }
                        if (itemReceipt != null)
                        {
                            // This saved flag is what CheckLocalReceipt reads as already
                            // acknowledged on its next run.
                            if (Device.RuntimePlatform == Device.Android && itemReceipt.PurchaseState == PurchaseState.Purchased)
                                itemReceipt.IsAcknowledged = true;
                            
                            var json = "";
                            try {
                                json = JsonConvert.SerializeObject(itemReceipt);
                            } catch {
                                itemReceipt.Token = "";
                                json = JsonConvert.SerializeObject(itemReceipt);
                            }
                            DependencyService.Get<IPlatformSpecific>().SaveFile("receipt", json);
                            try {
                                // iOS posts without waiting for a reply. Elsewhere the reply is
                                // awaited, and a receipt field equal to "fraud" returns null; the
                                // file is already saved by then, but settings stay unchanged.
                                if (Device.RuntimePlatform == Device.iOS)
                                    Utils.Forget(App.Connection.PostAsync("zenrinia", "validatereceipt", new Newtonsoft.Json.Linq.JObject(new Newtonsoft.Json.Linq.JProperty("receipt", Newtonsoft.Json.Linq.JObject.Parse(json)))));
                                else {
                                    Newtonsoft.Json.Linq.JContainer response = await App.Connection.PostAsync("zenrinia", "validatereceipt", new Newtonsoft.Json.Linq.JObject(new Newtonsoft.Json.Linq.JProperty("receipt", Newtonsoft.Json.Linq.JObject.Parse(json))));
                                    if (response["receipt"] != null && response.Value<string>("receipt") == "fraud")
                                        return null;
                                }
                            } catch { }
                            // Network and parse errors are swallowed above, so settings are still
                            // updated. The chosen tier replaces the stored one, and both usage
                            // counters reset to zero.
                            App.Settings.Subscription = products[itemReceipt.ProductId];
                            App.Settings.FreeWriting = 0;
                            App.Settings.StudySessions = 0;
                            await App.Settings.Save();
                            // Nothing is refreshed when no parameters view exists.
                            HomePage.ParametersView?.CheckSubscription();
                        }
                    }
                        
                }
                catch(InAppBillingPurchaseException ex)
                {
                    Console.WriteLine("------------------------- SUBSCRIPTIONS Error : " + ex);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("------------------------- SUBSCRIPTIONS Exception : " + ex);
                }
                finally
                {
                    await purchases.DisconnectAsync();
                }
            }
            catch {}

            // Holds null unless a receipt was chosen; a receipt chosen before a caught exception
            // is still returned.
            return itemReceipt;
        }
        /// <summary>
        /// On iOS, decodes the token into sorted key/value pairs and copies the PST purchase,
        /// original purchase and expiry dates plus both transaction IDs onto the receipt. valid is
        /// true only if the expiry parses and is not before the current Pacific time. On other
        /// platforms valid is true and no fields change.
        /// </summary>
        public void SetReceiptFields(SubscriptionReceipt itemReceipt, string purchaseToken, out bool valid)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                valid = false;
                SortedDictionary<string, object> result = DependencyService.Get<IPlatformSpecific>().DecodeAppStoreToken(purchaseToken);
                foreach (var key in result.Keys)
                {
                    // Null values become empty strings, and date keys with empty values are
                    // skipped entirely.
                    string itemValue = result[key]?.ToString().Trim() ?? "";
                    if (key.Contains("date") && !string.IsNullOrEmpty(itemValue))
                    {
                        if (key == "expires-date-formatted-pst")
                        {
                            try
                            {
                                // Only the text before the last space is parsed, which drops a
                                // trailing zone suffix. Example: a value made of date, space,
                                // time, space, zone name parses as date and time. A value with no
                                // space makes Substring throw, and the catch below handles it.
                                itemReceipt.ExpiresDate = DateTime.Parse(itemValue.Substring(0, itemValue.Trim().LastIndexOf(" ", StringComparison.Ordinal)), null, System.Globalization.DateTimeStyles.AdjustToUniversal);
                                TimeZoneInfo pacificTimeZone = TimeZoneInfo.FindSystemTimeZoneById("America/Los_Angeles");
                                DateTime now = TimeZoneInfo.ConvertTime(DateTime.Now, pacificTimeZone);
                                if (now <= itemReceipt.ExpiresDate)
                                    valid = true;
                            }
                            catch
                            {
                                // An unparsable expiry leaves the default DateTime and marks the
                                // receipt invalid.
                                itemReceipt.ExpiresDate = new DateTime();
                                valid = false;
                            }
                        }
                        else if (key == "original-purchase-date-pst")
                        {
                            try
                            {
                                itemReceipt.OriginalPurchaseDate = DateTime.Parse(itemValue.Substring(0, itemValue.Trim().LastIndexOf(" ", StringComparison.Ordinal)), null, System.Globalization.DateTimeStyles.AdjustToUniversal);
                            }
                            catch
                            {
                                // A bad purchase date only resets that date and does not change
                                // validity.
                                itemReceipt.OriginalPurchaseDate = new DateTime();
                            }
                        }
                        else if (key == "purchase-date-pst")
                        {
                            try
                            {
                                itemReceipt.PurchaseDate = DateTime.Parse(itemValue.Substring(0, itemValue.Trim().LastIndexOf(" ", StringComparison.Ordinal)), null, System.Globalization.DateTimeStyles.AdjustToUniversal);
                            }
                            catch
                            {
                                itemReceipt.PurchaseDate = new DateTime();
                            }
                        }
                    }
                    else if (key == "original-transaction-id")
                        itemReceipt.OriginalTransactionId = itemValue;
                    else if (key == "transaction-id")
                        itemReceipt.TransactionId = itemValue;
                }
            }
            else
                valid = true;
        }
    }
}
