/*
 * Builds a feedback form shown as a modal view: an email field, a message field, a three-segment
 * smiley selector and a send button. The constructor applies per-platform layout, fills in
 * localized labels, and prefills the email from saved settings. A handler on the host page's
 * Appearing event rebuilds the toolbar and colors each time the page appears. Typing in the email
 * field and tapping send both switch the send button on and off. SendMessage saves the email,
 * posts a JSON payload with the message, selected smiley index, device model, app version and
 * platform, and restores the controls when it finishes.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Windows.Input;
using Syncfusion.XForms.Buttons;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using Chinese.Interfaces;
using Version.Plugin;
using Plugin.Connectivity;
using Plugin.DeviceInfo;

namespace Chinese.Parts.Parameters.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendMessageView : CustomContentView
    {
		/// <summary>
		/// The cast to Page on the next statement means cp must derive from Page at runtime, or
		/// construction throws InvalidCastException.
		/// </summary>
		public SendMessageView(CustomNavigationPage np, MainContentPage cp)
		{
			InitializeComponent();

            ParentNavigationPage = np;
            ParentContentPage = cp;

            ((Page)ParentContentPage).Appearing += (s, e) =>
            {
                // This runs on every appearance, so the toolbar and colors are rebuilt from the
                // current resource values each time the page comes back into view, not only once.
                SetToolbarItems();
                MainGrid.BackgroundColor = (Color)Application.Current.Resources["modalBackgroundColor"];
                GridTabView.BackgroundColor = (Color)Application.Current.Resources["groupTitleBackgroundColor"];
                MainSeparator.IsVisible = true;
            };

            if (Device.RuntimePlatform == "Android")
            {
                // On Android the view's bottom padding is set to the navigation bar height, and
                // the inner grid's padding is zeroed.
                double bottomNavigationBarHeight = DependencyService.Get<IPlatformSpecific>().BottomNavifationBarHeight();

                Padding = new Thickness(0, 0, 0, bottomNavigationBarHeight);
                mainGrid.Padding = new Thickness(0, 0, 0, 0);
                MainSeparator.IsLight = false;
                MainSeparator.IsVisible = false;
                SegmentSeparator1.IsVisible = true;
                TabView.CornerRadius = 0;
                // Tablet margins are chosen once, from the orientation at construction: landscape
                // (width greater than height) gets 200 on each side, portrait gets 100. Nothing
                // here recomputes them on rotation.
                if (Utils.IsTablet())
                {
                    if (HomePage.Instance.Width > HomePage.Instance.Height)
                    {
                        mainGrid.Margin = new Thickness(200, 0, 200, 0);
                    }
                    else 
                    {
                        mainGrid.Margin = new Thickness(100, 0, 100, 0);
                    }
                }
            }

            // Each segment's SelectionTextColor matches its FontColor (green, dark orange, red),
            // so a glyph keeps its color when selected. A segment's position (0, 1 or 2) is what
            // gets sent as "smiley".
            List<SfSegmentItem> listSegment = new List<SfSegmentItem>{
                new SfSegmentItem{ Text = "\uF118", FontAttributes = FontAttributes.Bold, FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["fontSolid"], FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)), FontColor = ((Color)Application.Current.Resources["greenTextColor"]), SelectionTextColor = ((Color)Application.Current.Resources["greenTextColor"])},
                new SfSegmentItem{ Text = "\uF11A", FontAttributes = FontAttributes.Bold, FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["fontSolid"], FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)), FontColor = Color.DarkOrange, SelectionTextColor = Color.DarkOrange},
                new SfSegmentItem{ Text = "\uF119", FontAttributes = FontAttributes.Bold, FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["fontSolid"], FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)), FontColor = ((Color)Application.Current.Resources["redTextColor"]), SelectionTextColor = ((Color)Application.Current.Resources["redTextColor"])},
            };
            TabView.ItemsSource = new ObservableCollection<SfSegmentItem>(listSegment);
            TabView.VisibleSegmentsCount = 3;
            TabView.SegmentHeight = 48;

            tbYourMail.Text = Localization.Language[App.Language].YourEmail;
            tbYourMessage.Text = Localization.Language[App.Language].YourMessage;
            entryMail.Placeholder = Localization.Language[App.Language].Email;
            entryMail.Keyboard = Keyboard.Email;
            sendButton.Text = Localization.Language[App.Language].Send;
            entryCommentary.Keyboard = Keyboard.Text;
            WaitingIndicator.Text = Localization.Language[App.Language].SendingMessage;

            // Trimming before the check makes a whitespace-only saved email count as empty. A
            // non-blank saved email enables sending without passing through IsValidEmail.
            if (!string.IsNullOrEmpty(App.Settings.UserEmail?.Trim()))
            {
                entryMail.Text = App.Settings.UserEmail?.Trim() ?? "";
                sendButton.IsEnabled = true;
            }
            else
            {
                sendButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Clearing first keeps repeated appearances from stacking duplicate close items. The host
        /// page's Action callback runs after the toolbar is rebuilt.
        /// </summary>
        void SetToolbarItems()
        {
            ParentContentPage.ToolbarItems.Clear();
            // iOS passes a null icon, and other platforms pass "close". Tapping the item pops this
            // modal with animation.
            var closeToolbarItem = new ToolbarItem(Utils.Device.OnPlatform("close", "close", "close"), Utils.Device.OS == Utils.TargetPlatform.iOS ? null : "close", async () =>
            {
                await Navigation.PopModalAsync(true);
            }, ToolbarItemOrder.Default, 0);
            ParentContentPage.ToolbarItems.Add(closeToolbarItem);
            ParentContentPage?.Action?.Invoke();
        }

        /// <summary>
        /// Taps from anything other than a Button, or from a button other than sendButton, are
        /// ignored.
        /// </summary>
        void Button_Clicked(object sender, EventArgs e)
        {
            var btn = sender as Button;

            if (btn == null)
                return;

            if (btn == sendButton)
            {
                if (btn.IsEnabled)
                {
                    // Disable before the await in SendMessage so a second tap can't start a
                    // parallel send. SendMessage turns it back on when it ends.
                    btn.IsEnabled = false;
                    SendMessage();
                }
            }
        }

        void Handle_TextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Entry;
            if (entry != null)
            {
                // The button is enabled only when the trimmed text is non-empty and IsValidEmail
                // accepts the text. For example, "a@b" or "   " disables it, depending on that
                // check.
                if (!string.IsNullOrEmpty(entry?.Text?.Trim()) && entry.Text.IsValidEmail())
                {
                    sendButton.IsEnabled = true;
                }
                else 
                {
                    sendButton.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Because this is async void, Button_Clicked regains control at the first await and does
        /// not wait for the send. Exceptions from the request are handled inside the try block.
        /// </summary>
        async void SendMessage()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                WaitingIndicator.IsVisible = true;
                // Disabling the scroll view blocks edits to the form while the request is in
                // flight.
                scrollView.IsEnabled = false;

                try
                {
                    // The email is saved before the request, so it persists even when sending
                    // fails. The task returned by Save is not awaited.
                    App.Settings.UserEmail = entryMail.Text;
                    App.Settings.Save().Forget();

                    var message = entryCommentary.Text ?? "";
                    string model = CrossDeviceInfo.Current.Model;
                    string version = CrossVersion.Current.Version;
                    // The email and message go through XORDecrypt before being placed in the
                    // payload. An empty message is sent as an empty string. smiley is
                    // TabView.SelectedIndex as the control reports it.
                    var dataObject = await App.Connection.PostAsync("zenrinia", "sendmessage",
                        new JObject(
                            new JProperty("user_mail", entryMail.Text.XORDecrypt()),
                            new JProperty("message", message.XORDecrypt()),
                            new JProperty("program", "chinese"),
                            new JProperty("smiley", TabView.SelectedIndex),
                            new JProperty("version", version),
                            new JProperty("device", model),
                            new JProperty("platform", Device.RuntimePlatform == "iOS" ? "iOS" : "Android"))
                    );

                    // Success requires both no "error" key and a true "response". A reply with
                    // neither shows no message at all, and only the finally block runs.
                    if (dataObject["error"] == null && dataObject.Value<bool>("response"))
                    {
                        Utils.ShowMessage(ParentContentPage, Localization.Language[App.Language].MessageSent, "");
                        // After success, phones close the modal, while tablets stay on the form.
                        if (!Utils.IsTablet())
                            await Navigation.PopModalAsync(true);
                    }
                    else if (dataObject["error"] != null)
                    {
                        Utils.ShowMessage(ParentContentPage, dataObject.Value<string>("error"), Localization.Language[App.Language].Error);
                    }
                }
                catch (Exception)
                {
                    // Any failure here, including a network error or a missing or non-boolean
                    // "response", shows the same generic error.
                    Utils.ShowMessage(ParentContentPage, Localization.Language[App.Language].Error, "");
                }
                finally
                {
                    // The finally block runs on every connected path, including success. This is
                    // what re-enables the send button that Button_Clicked turned off.
                    scrollView.IsEnabled = true;
                    WaitingIndicator.IsVisible = false;
                    sendButton.IsEnabled = true;
                }
            }
            else
            {
                // When offline, no request is made. The button is re-enabled right away so the
                // user can try again.
                Utils.ShowMessage(ParentContentPage, Localization.Language[App.Language].ConnectionError, "");
                sendButton.IsEnabled = true;
            }
        }

        private void TabView_OnSelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            // On iOS, the two separators are toggled by the selected index: 0 shows only separator
            // 2, 1 hides both, and 2 shows only separator 1. On Android, separator 1 stays as the
            // constructor set it.
            if (Device.RuntimePlatform == "iOS")
            {
                if (TabView.SelectedIndex == 0)
                {
                    SegmentSeparator1.IsVisible = false;
                    SegmentSeparator2.IsVisible = true;
                }
                else if (TabView.SelectedIndex == 1)
                {
                    SegmentSeparator1.IsVisible = false;
                    SegmentSeparator2.IsVisible = false;
                }
                else if (TabView.SelectedIndex == 2)
                {
                    SegmentSeparator1.IsVisible = true;
                    SegmentSeparator2.IsVisible = false;
                }
            }
        }
    }
}
