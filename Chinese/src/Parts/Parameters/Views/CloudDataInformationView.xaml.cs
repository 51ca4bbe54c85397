/*
 * Shows a cloud-modified notice with the caller's description and runs the caller's OK or cancel
 * callback when the matching button is tapped.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Parameters.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CloudDataInformationView : ContentView
    {
        readonly Action ok, cancel;
        readonly string message;

        public CloudDataInformationView(Action okAction, Action cancelAction, string description, bool showCancelButton)
        {
            InitializeComponent();

            ok = okAction;
            cancel = cancelAction;
            message = description;

            // Without a cancel button, OK spans both grid columns and the separator is hidden, so
            // one button fills the row.
            if (!showCancelButton)
            {
                cancelButton.IsVisible = false;
                Grid.SetColumnSpan(okButton, 2);
                SeparatorView.IsVisible = false;
            }

            BuildUI();
        }

        void BuildUI()
        {
            labelMessage.Text = Localization.Language[App.Language].CloudModified;
            labelDescription.Text = message;
            cancelButton.Text = Localization.Language[App.Language].CloudDataManagement;

            // Tablets get half the window width (a 1024-wide window gives 512); other idioms use
            // the full width.
            if (Device.Idiom == TargetIdiom.Tablet)
                WidthRequest = App.WindowSize.Width / 2;
            else
                WidthRequest = App.WindowSize.Width;
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            Button b = sender as Button;

            if (b == null)
                return;

            else if (b == okButton)
            {
                // Both buttons are disabled before ok runs, so repeated taps invoke it once;
                // nothing here re-enables them.
                if (okButton.IsEnabled)
                {
                    okButton.IsEnabled = false;
                    cancelButton.IsEnabled = false;

                    ok?.Invoke();
                }
            }

            else if (b == cancelButton)
            {
                // Cancel leaves the buttons enabled, so it can fire repeatedly.
                cancel?.Invoke();
            }
        }
    }
}
