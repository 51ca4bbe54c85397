/*
 * Shows a popup message when a feature is locked or when a subscription has lapsed or has a
 * payment pending, and handles its restore, buy and close buttons. The constructor stores the
 * three flags and then calls BuildUI, which sets the localized texts and the width and picks the
 * message. In the lapsed or pending case, BuildUI also resets the stored subscription to Free,
 * saves the settings and refreshes the parameters view. Every button handler hides ModalPopup, so
 * the caller must assign it before the view is shown.
 */
using Chinese.Interfaces;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Parameters.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubscriptionMessageView : ContentView
	{
        #region Fields and Properties

        /// <summary>
        /// When true, the locked-feature message is shown; when false, the expired or pending
        /// branch runs.
        /// </summary>
        readonly bool isLockedFeature;
        /// <summary>
        /// Only read when isLockedFeature is true, to choose the second locked title.
        /// </summary>
        readonly bool isLockedWriting;
        /// <summary>
        /// Only read when isLockedFeature is false.
        /// </summary>
        readonly bool isPaymentPending;

        /// <summary>
        /// The popup that hosts this view; the button handlers hide it through IsVisible.
        /// </summary>
        public Forms9Patch.BubblePopup ModalPopup { get; set; }

        #endregion

        #region Constructor

        public SubscriptionMessageView (bool lockedFeature, bool lockedWriting = false, bool paymentPending = false)
		{
			InitializeComponent ();

            isLockedFeature = lockedFeature;
            isLockedWriting = lockedWriting;
            isPaymentPending = paymentPending;

            // BuildUI is async void, so the constructor returns before the settings save inside it
            // has finished.
            BuildUI();
        }

        #endregion

        #region Management

        async void BuildUI()
        {
            restoreButton.Text = Localization.Language[App.Language].SubscriptionRestore;
            subscriptionsButton.Text = Localization.Language[App.Language].BuySubscription;
            cancelButton.Text = Localization.Language[App.Language].Close;

            // Tablets get half the window width; other idioms get the full width.
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                WidthRequest = App.WindowSize.Width / 2;
            }
            else{
                WidthRequest = App.WindowSize.Width;
            }

            // For example, (true, true) shows LockedFeatureTitle2 with the lock icon and the trial
            // note, and changes no settings.
            if (isLockedFeature)
            {
                IconLock.IsVisible = true;
                
                if(!isLockedWriting)
                {
                    labelMessage.Text = Localization.Language[App.Language].LockedFeatureTitle;
                }
                else
                {
                    labelMessage.Text = Localization.Language[App.Language].LockedFeatureTitle2;
                }

                labelDescription.Text = Localization.Language[App.Language].LockedFeatureDescription;

                labelMessageInformation.Text = Localization.Label.SubscriptionTrial + "\r\n" + Localization.Label.SubscriptionCancel;
                labelMessageInformation.IsVisible = true;
            }
            else
            {
                labelMessage.Text = isPaymentPending ? Localization.Label.PaymentPending : Localization.Language[App.Language].SubscriptionExpired;
                // This runs before the subscription is reset to Free, so a lapsed Yearly plan
                // still shows SubscriptionYearly here.
                labelDescription.Text = GetSubscription();

                App.Settings.Subscription = Subscriptions.Free;
                await App.Settings.Save();

                // The receipt file is kept while a payment is pending and deleted only when the
                // subscription has expired.
                if(!isPaymentPending)
                {
                    DependencyService.Get<IPlatformSpecific>().DeleteFile("receipt");
                }

                HomePage.ParametersView.CheckSubscription();
            }
        }

        /// <summary>
        /// Free and any value without its own case both map to SubscriptionNone.
        /// </summary>
        string GetSubscription()
        {
            switch (App.Settings.Subscription)
            {
                case Subscriptions.Monthly:
                    return Localization.Label.SubscriptionMonthly;
                case Subscriptions.SixMonthly:
                    return Localization.Label.SubscriptionSixMonthly;
                case Subscriptions.Yearly:
                    return Localization.Label.SubscriptionYearly;
                case Subscriptions.Free:
                    return Localization.Label.SubscriptionNone;
                default:
                    return Localization.Label.SubscriptionNone;
            }
        }

        #endregion

        #region Events

        async void Button_Clicked(object sender, System.EventArgs e)
        {
            var button = sender as Button;
            if (button == null) return;

            if (button == restoreButton)
            {
                // Disables the buttons and shows the spinner so the restore cannot start a second
                // time while it is running.
                GridButtons.IsEnabled = false;
                ActivityIndicatorRestore.IsRunning = true;
                ActivityIndicatorRestore.IsVisible = true;
                restoreButton.IsEnabled = false;

                var receipt = await App.SubscriptionManager.RestoreSubscription();

                // A null receipt means nothing was found; in that case the popup stays open after
                // the alert.
                if (receipt != null)
                {
                    App.Settings.Subscription = receipt.Subscription;
                    await App.Settings.Save();

                    HomePage.ParametersView.CheckSubscription();

                    await HomePage.Instance.DisplayAlert(Localization.Label.BuySubscription, Localization.Label.SubscriptionFound, "OK");

                    ModalPopup.IsVisible = false;
                }
                else
                {
                    await HomePage.Instance.DisplayAlert(Localization.Label.SubscriptionNoneFoundTitle, Localization.Label.SubscriptionNoneFound, "OK");
                }

                // The buttons are re-enabled in both branches, even after the popup has been
                // hidden.
                GridButtons.IsEnabled = true;
                ActivityIndicatorRestore.IsRunning = false;
                ActivityIndicatorRestore.IsVisible = false;
                restoreButton.IsEnabled = true;

            }
            else if (button == subscriptionsButton)
            {
                // The popup is hidden before the subscription list opens.
                ModalPopup.IsVisible = false;
                await HomePage.ParametersView.ShowSubscriptions(null);
            }
            else if (button == cancelButton)
            {
                ModalPopup.IsVisible = false;
            }
        }

        #endregion
    }
}
