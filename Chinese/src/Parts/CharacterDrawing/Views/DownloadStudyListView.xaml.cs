/*
 * Shows a dialog for saving an incoming drawing list. It prefills the list's name and group and
 * labels every control in the current language. It then checks whether a stored list already has
 * the same UUID. If one does and the editable box is unchecked, the OK button becomes Update and
 * overwrites that stored record. Otherwise the button reads Add and the incoming list itself is
 * added. The caller supplies the add, overwrite and cancel callbacks and decides what happens
 * after each.
 */
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.CharacterDrawing.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DownloadStudyListView : ContentView
    {
        /// <summary>
        /// Receives whether the editable box was checked; the caller works on the incoming list,
        /// whose name and group were already replaced.
        /// </summary>
        private readonly Action<bool> add;
        /// <summary>
        /// Receives the stored record after the incoming list's fields are copied onto it.
        /// </summary>
        private readonly Action<Classes.DrawingList> overwrite;
        private readonly Action cancel;

        /// <summary>
        /// Loaded from the database on first need and reused afterwards, so lists stored while this
        /// view is open are not seen.
        /// </summary>
        private List<Classes.DrawingList> lists;
        private Classes.DrawingList drawingList;

        public DownloadStudyListView(Classes.DrawingList list, Action<bool> addAction, Action<Classes.DrawingList> overwriteAction, Action cancelAction)
        {
            InitializeComponent();

            this.drawingList = list;
            add = addAction;
            overwrite = overwriteAction;
            cancel = cancelAction;

            lbwarning.Text = Localization.Language[App.Language].DrawingListExists;
            tbListName.Text = Localization.Language[App.Language].ListLabel;
            tbGroupName.Text = Localization.Language[App.Language].ListGroup;

            entryListName.Text = list.NAME;
            entryGroupeName.Text = list.GROUP_NAME;

            CheckBoxIsEditable.Text = Localization.Language[App.Language].EditableList;

            cancelButton.Text = Localization.Language[App.Language].Cancel;

            // A tablet gets half the window width; other devices get the full width.
            if (Device.Idiom == TargetIdiom.Tablet)
                WidthRequest = App.WindowSize.Width / 2;
            else
                WidthRequest = App.WindowSize.Width;

            BuildUI();

            // The entry gets focus only when a matching stored list exists.
            if (CheckDrawingListExists() != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    entryListName.Focus();
                });
            }
        }

        /// <summary>
        /// Recomputes the warning and the OK label; called at construction and on every text or
        /// checkbox change.
        /// </summary>
        void BuildUI()
        {
            // Checking the editable box hides the warning and switches to the add path even when a
            // match exists.
            lbwarning.IsVisible = (CheckDrawingListExists() != null && CheckBoxIsEditable.IsChecked != true);

            okButton.Text = "";

            // The label is set on the main thread, then the button grid is laid out again to fit
            // the new text.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (lbwarning.IsVisible && CheckBoxIsEditable.IsChecked != true)
                    okButton.Text = Localization.Language[App.Language].Update;
                else
                    okButton.Text = "     " + Localization.Language[App.Language].Add + "     ";

                GridButtons.ForceLayout();
            });
        }

        Chinese.Parts.Classes.DrawingList CheckDrawingListExists()
        {
            if (lists == null)
                lists = App.ADO.GetDrawingLists();

            // Match on UUID ignoring case and surrounding spaces; a list without one matches none.
            return string.IsNullOrEmpty(drawingList.UUID?.Trim()) ? null : lists.FirstOrDefault(x => x.UUID?.Trim().ToLower() == drawingList.UUID?.Trim().ToLower());
        }

        void Button_Clicked(object sender, System.EventArgs e)
        {
            var btn = sender as Xamarin.Forms.Button;

            if (btn == null)
                return;

            // The IsEnabled test stops a second tap from acting twice, since every control is
            // disabled before the callbacks run; nothing in this view enables them again.
            if (btn == okButton && okButton.IsEnabled)
            {
                okButton.IsEnabled = false;
                cancelButton.IsEnabled = false;
                entryListName.IsEnabled = false;
                entryGroupeName.IsEnabled = false;
                GridMain.Opacity = .5;
                ActivityIndicator.IsRunning = true;

                var dl = CheckDrawingListExists();

                // The stored record keeps its own identity, but its name, group, description, UUID
                // and dates are replaced by the incoming values. It is also marked as a study
                // list.
                if (dl != null && CheckBoxIsEditable.IsChecked != true)
                {
                    dl.NAME = entryListName.Text.Trim();
                    dl.GROUP_NAME = entryGroupeName.Text.Trim();
                    dl.DESCRIPTION = drawingList.DESCRIPTION.Trim();
                    dl.STUDY = true;
                    dl.UUID = drawingList.UUID;
                    dl.DATE_CREATION = drawingList.DATE_CREATION;
                    dl.DATE_UPDATE = drawingList.DATE_UPDATE;

                    overwrite?.Invoke(dl);
                }
                else
                {
                    // The add path stores this very list, so it takes the edited name and group.
                    drawingList.NAME = entryListName.Text.Trim();
                    drawingList.GROUP_NAME = entryGroupeName.Text.Trim();
                    add?.Invoke(CheckBoxIsEditable.IsChecked == true);
                }
            }
            else if (btn == cancelButton)
                cancel?.Invoke();
        }

        void Handle_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            var entry = sender as Xamarin.Forms.Entry;

            if (entry == null)
                return;

            // Only the entry that raised the event decides whether OK is enabled.
            if (string.IsNullOrEmpty(entry.Text))
                okButton.IsEnabled = false;
            else
                okButton.IsEnabled = true;

            BuildUI();
        }

        void CheckBoxIsEditable_OnStateChanged(object sender, StateChangedEventArgs e)
        {
            BuildUI();
        }
    }
}
