/*
 * Runs the purchase flow for one chosen subscription plan. Users on Free first get a restore
 * check, and a matching restored receipt ends the flow without buying. Otherwise the code connects
 * to in-app billing, buys the product, and builds a SubscriptionReceipt from an accepted purchase.
 * A receipt that SetReceiptFields reports as valid is saved as a file and posted to the server,
 * then handed to CheckAndEnableSubscription. Disconnecting from billing and re-enabling the
 * controls both sit in finally blocks, so they run on every return and exception.
 */
using System;
using System.Threading.Tasks;
using Chinese.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.InAppBilling;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Parameters.Views
{
    public partial class SubscriptionView: CustomContentView
    {
        private async Task BuySubscription(Subscription subscription)
        {
            try
            {
                // These controls stay locked while awaits are pending so no second purchase or
                // navigation can start; the outer finally unlocks them again.
                ListViewSubscriptions.IsEnabled = false;
                ButtonRestore.IsEnabled = false;
                ButtonPrevious.IsEnabled = false;
                ActivityIndicatorPurchase.IsRunning = true;
                ActivityIndicatorPurchase.IsVisible = true;
                LabelLoadingError.IsVisible = false;
                ButtonNext.IsEnabled = false;
                
                SubscriptionReceipt receipt = null;
                // Only Free users check for an existing receipt first. If its ProductId equals the
                // selected plan's, the list is updated and the flow stops without contacting
                // billing.
                if (App.Settings.Subscription == Subscriptions.Free)
                {
					receipt = await App.SubscriptionManager.RestoreSubscription();
					if (receipt != null && receipt.ProductId == subscription.InAppBillingProduct.ProductId)
					{
						var productId = receipt.ProductId;
						// Rows with IsDetails are skipped. Every other row gets IsPaid and
						// IsSelected true when its product id matches the receipt's, and false
						// otherwise.
						subscriptions.ForEach(x =>
						{
							if (!x.IsDetails)
							{
								x.IsPaid = x.InAppBillingProduct.ProductId == productId;
								x.IsSelected = x.InAppBillingProduct.ProductId == productId;
							}
						});

						await ParentContentPage.DisplayAlert(Localization.Label.BuySubscription, Localization.Label.SubscriptionAlreadyPurchased, "OK");
						return;
					}	
                }

                var billing = CrossInAppBilling.Current;
				// This try/finally makes DisconnectAsync run after the connection attempt,
				// including on every early return below.
				try
				{
					try
					{
						if (!await billing.ConnectAsync(true))
						{
							await ParentContentPage.DisplayAlert(Localization.Label.BuySubscription, Localization.Label.SubscriptionPurchaseError, "OK");
							return;
						}
						
						var purchase = await billing.PurchaseAsync(subscription.InAppBillingProduct.ProductId, ItemType.Subscription, null);
						// A purchase with a null or empty token counts as failed. A non-null
						// purchase still reaches FinishTransaction below.
						if (purchase == null || String.IsNullOrEmpty(purchase.PurchaseToken))
						{
							await ParentContentPage.DisplayAlert(Localization.Label.BuySubscription, Localization.Label.SubscriptionPurchaseError, "OK");
						}
						else
						{
							Console.WriteLine("----------------------- BUYING SUBSCRIPTION : " + purchase.State);
							// Purchased and Restored are accepted on every platform, and
							// PaymentPending only on Android. Any other state shows no alert and
							// goes straight to FinishTransaction.
							if (purchase.State == PurchaseState.Purchased || purchase.State == PurchaseState.Restored ||
							    (Device.RuntimePlatform == Device.Android && purchase.State == PurchaseState.PaymentPending))
							{
								receipt = new SubscriptionReceipt();
								receipt.Subscription = subscription.SubscriptionType;
								receipt.ProductId = subscription.InAppBillingProduct.ProductId;
								receipt.PurchaseState = purchase.State;
								receipt.IsAutoRenewing = purchase.AutoRenewing;
								receipt.Token = purchase.PurchaseToken;
								// SetReceiptFields reports validity through isValid. Only a valid
								// receipt is saved, posted and enabled.
								App.SubscriptionManager.SetReceiptFields(receipt, purchase.PurchaseToken, out var isValid);

								if (Device.RuntimePlatform == Device.Android)
								{
									// On Android, a pending payment leaves State unset. Both the
									// original and current date and id fields take the same
									// purchase values.
									if(purchase.State != PurchaseState.PaymentPending)
										receipt.State = "Actif";
									receipt.OriginalPurchaseDate = purchase.TransactionDateUtc;
									receipt.PurchaseDate = purchase.TransactionDateUtc;
									receipt.OriginalTransactionId = purchase.Id;
									receipt.TransactionId = purchase.Id;
								}

								if (isValid)
								{
									var json = "";
									try
									{
										// If serializing fails, the token is cleared and
										// serialization is retried. A second failure reaches the
										// generic catch further down, which shows the error alert.
										json = JsonConvert.SerializeObject( receipt); 
									}
									catch
									{
										receipt.Token = "";
										json = JsonConvert.SerializeObject( receipt);
									}
									
									// The JSON is written to the "receipt" file before server
									// validation. A "fraud" reply deletes that file.
									DependencyService.Get<IPlatformSpecific>().SaveFile("receipt" , json);

									try
									{
										// On iOS the post is not awaited, so the server's reply
										// cannot change the outcome. Elsewhere a "fraud" reply
										// resets settings to Free, saves them and refreshes
										// ParametersView, then returns without calling
										// FinishTransaction.
										if (Device.RuntimePlatform == Device.iOS)
										{
											Utils.Forget(App.Connection.PostAsync( "zenrinia",  "validatereceipt", new JObject(new JProperty("receipt", JObject.Parse(json)))));
										}
										else
										{
											var result = await App.Connection.PostAsync( "zenrinia",  "validatereceipt", new JObject(new JProperty("receipt", JObject.Parse(json))));
											if (result["receipt"] != null && result.Value<string>("receipt") == "fraud")
											{
												DependencyService.Get<IPlatformSpecific>().DeleteFile("receipt");
												await ParentContentPage.DisplayAlert(Localization.Label.BuySubscription, Localization.Label.InvalidSubscription, "OK");
												App.Settings.Subscription = Subscriptions.Free;
												await App.Settings.Save();
												HomePage.ParametersView?.CheckSubscription();
												return;
											}
										}
									}
									catch {}
									
									if (Device.RuntimePlatform == Device.Android && purchase.State == PurchaseState.PaymentPending)
									{
										// A pending payment unlocks nothing: the message names the plan
										// and leaves the user on Free.
										App.Settings.Subscription = subscription.SubscriptionType;
										App.SubscriptionManager.ShowMessage(false, false, true);
									}
									else
									{
										// Android acknowledgement runs only after
										// CheckAndEnableSubscription finishes without throwing.
										await CheckAndEnableSubscription(subscription, receipt);

										if (Device.RuntimePlatform == Device.Android)
											await billing.AcknowledgePurchaseAsync(purchase.PurchaseToken);
									}
								}
								else
								{
									//Most likely refunded : try restoring once
									try
									{
										Console.WriteLine("--------------------------------------- PAID SUBSCRIPTION Bought but not valid - Try restoring");
										await ParentContentPage.DisplayAlert(Localization.Label.ExpiredSubscriptionTitle, Localization.Label.ExpiredSubscription, "OK");
										ShowAppStore();
									}
									catch(Exception ex1)
									{
										Console.WriteLine("--------------------------------------- PAID SUBSCRIPTION Bought but not valid - Try restoring - Error : " + ex1);
									}
								}
							}
						}

						if (purchase != null)
						{
							try
							{
								// Errors from finishing the transaction are swallowed so they
								// cannot cancel an outcome already reached.
								await billing.FinishTransaction(purchase);
							}
                            catch {}
						}

						purchase = null;
					}
					catch (InAppBillingPurchaseException pEx)
					{
						Console.WriteLine("--------------------------------------- PAID SUBSCRIPTION Error : " + pEx);
						// AlreadyOwned is the only billing error that does not end the flow. It
						// retries enabling with a null receipt instead.
						if (pEx.PurchaseError != PurchaseError.AlreadyOwned)
						{
							await ParentContentPage.DisplayAlert(Localization.Label.BuySubscription, Localization.Label.SubscriptionPurchaseError, "OK");
							return;
						}

						//Purchase exists but not returned by server. Let server refresh purchases and try again
						try
						{
							Console.WriteLine("--------------------------------------- PAID SUBSCRIPTION Already own but not valid - Try restoring");
							await CheckAndEnableSubscription(subscription, null);
						}
						catch(Exception ex1)
						{
							Console.WriteLine("--------------------------------------- PAID SUBSCRIPTION Already own but not valid - Try restoring - Error : " + ex1);
						}
					}
					catch (Exception ex1)
					{
						Console.WriteLine("--------------------------------------- PAID SUBSCRIPTION Exception : " + ex1);
						await ParentContentPage.DisplayAlert(Localization.Label.BuySubscription, Localization.Label.SubscriptionPurchaseError, "OK");
						return;
					}
				}
				finally
				{
                    // If disconnecting throws, the outer catch shows the purchase-error alert.
                    await billing.DisconnectAsync();
                }
            }
            catch(Exception ex1)
            {
                Console.WriteLine("--------------------------------------- PAID SUBSCRIPTION General Exception : " + ex1);
				await ParentContentPage.DisplayAlert(Localization.Label.BuySubscription, Localization.Label.SubscriptionPurchaseError, "OK");
				return;
			}
            finally
            {
				// LabelLoadingError is not restored here, so it stays hidden after the flow ends.
				ListViewSubscriptions.IsEnabled = true;
				ActivityIndicatorPurchase.IsRunning = false;
				ActivityIndicatorPurchase.IsVisible = false;
				ButtonNext.IsEnabled = true;
				ButtonRestore.IsEnabled = true;
	            ButtonPrevious.IsEnabled = true;
            }
        }
    }
}
