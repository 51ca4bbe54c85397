/*
 * Builds a dialog panel from a title, any content view and two button captions, then routes taps
 * to the caller's OK or cancel callback. The constructor fills the XAML-defined controls, and
 * Button_Clicked picks the callback by comparing the sender with the two buttons.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DialogView : ContentView
    {
        readonly Action cancel;
        readonly Action ok;

        public DialogView(string title, View content, string okText, string cancelText, Action okAction, Action cancelAction)
        {
            InitializeComponent();

            // A null or empty title hides the whole title row.
            if (string.IsNullOrEmpty(title))
                GridTitle.IsVisible = false;
            else
                LabelTitle.Text = title;
            // The cancel caption comes from the current app language unless cancelText is
            // non-null; even an empty string replaces it.
            cancelButton.Text = Localization.Language[App.Language].Cancel;
            ContentView.Content = content;
            okButton.Text = okText;
            if (cancelText != null)
                cancelButton.Text = cancelText;
            ok = okAction;
            cancel = cancelAction;
            // Overlay taps pass the button itself as sender, so they run the same callback as the
            // button.
            okOverlay.GestureRecognizers.Add(new TapGestureRecognizer((v) => Button_Clicked(okButton, null)));
            cancelOverlay.GestureRecognizers.Add(new TapGestureRecognizer((v) => Button_Clicked(cancelButton, null)));
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            var button = sender as Button;
            // Senders that are not buttons are ignored, and a null callback does nothing.
            if (button == null) return;
            if (button == okButton)
                if (ok != null) ok();
            if (button == cancelButton)
                if (cancel != null) cancel();
        }
    }
}
