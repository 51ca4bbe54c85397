/*
 * Handles events on a settings list: it shows the cloud status text, applies tab choices made on
 * menu items, and filters the list from a search bar. Each of the three buttons writes its fixed
 * index to the item's TabViewSelectedIndex and passes that index to TabViewSelectionChanged. That
 * method saves voice speed, language or theme to App.Settings, depending on the item's kind.
 * Before a language or theme change it stores the list's scroll offset in ScrollY. Typing in the
 * search bar re-runs Search, which replaces and refreshes the data source filter.
 */
using System;
using System.Linq;
using Syncfusion.ListView.XForms.Control.Helpers;
using Chinese.Interfaces;
using Newtonsoft.Json;
using Syncfusion.Data.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Parameters;

public partial class ParametersView : CustomContentView
{

    #region Methods

    public void SetCloudEnabled(bool enabled)
    {
        if (tbCloudInformation != null)
        {
            tbCloudInformation.Text = enabled ? Localization.Language[App.Language].CloudAvailable : Localization.Language[App.Language].CloudUnavailable;
        }
    }

    public void SetCloudNotification(bool show)
    {
        if (cloudItem != null)
            cloudItem.ShowNotification = show;
    }

    public void SplitViewChanged()
    {
        // Resets every item's background to the theme's list colour; if itemsView is null, nothing
        // happens.
        itemsView?.ForEach(x => x.BackgroundColor = (Color) Application.Current.Resources["listViewItemBackgroundColor"]);
    }

    async void Button1_OnClicked(object sender, EventArgs e)
    {
        if (sender is Button {BindingContext: MenuItem menuItem})
        {
            menuItem.TabViewSelectedIndex = 0;
            // Button1, Button2 and Button3 map to indexes 0, 1 and 2, and the same index is stored
            // on the item and forwarded.
            TabViewSelectionChanged(menuItem, 0);
        }
    }

    async void Button2_OnClicked(object sender, EventArgs e)
    {
        if (sender is Button {BindingContext: MenuItem menuItem})
        {
            menuItem.TabViewSelectedIndex = 1;
            TabViewSelectionChanged(menuItem, 1);
        }
    }

    async void Button3_OnClicked(object sender, EventArgs e)
    {
        if (sender is Button {BindingContext: MenuItem menuItem})
        {
            menuItem.TabViewSelectedIndex = 2;
            TabViewSelectionChanged(menuItem, 2);
        }
    }

    async void TabViewSelectionChanged(MenuItem menuItem, int index)
    {
        if (menuItem.IsVoiceItem)
        {
            // Tapping the speed already in use does nothing, so nothing is saved, logged or
            // spoken.
            if (App.Settings.CurrentVoiceSpeed != index)
            {
                Microsoft.AppCenter.Analytics.Analytics.TrackEvent($"{Localization.Language[Languages.French].Parameters} : {Localization.Language[Languages.French].VoiceSpeed} de la voix");
                App.Settings.CurrentVoiceSpeed = index;
                await App.Settings.Save();
                // A sample is spoken only once the list has loaded and this view's tab is the one
                // shown on the home page.
                if (listLoaded && HomePage.Instance.Index == TabIndex)
                {
                    // Any speech in progress is stopped first, so the sample does not overlap it.
                    DependencyService.Get<ITextToSpeech>().Stop();
                    DependencyService.Get<ITextToSpeech>().Speak("你好", App.Settings.CurrentVoice);
                }
            }
        }
        else if (menuItem.IsLanguageItem)
        {
            // The index is cast straight to Languages, so the tab order must match the enum's
            // values.
            if (App.Settings.CurrentLanguage != (Languages) index)
            {
                Microsoft.AppCenter.Analytics.Analytics.TrackEvent($"{Localization.Language[Languages.French].Parameters} : Changement de langue");
                App.Settings.CurrentLanguage = (Languages) index;
                await App.Settings.Save();
                // Scroll position is captured before Reload, which sets the language and rebuilds
                // the UI, so the list can be put back where the user was.
                SaveScrollY();
                App.Instance.Reload();
            }
        }
        else if (menuItem.IsThemeItem)
        {
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent($"{Localization.Language[Languages.French].Parameters} : {Localization.Language[Languages.French].ColorThemeTitle}/{(index == 0 ? "clair" : index == 1 ? "sombre" : "système")}");
            // Index 2 follows the system theme and index 1 is dark; index 0 leaves both flags
            // false, which gives the light theme. Unlike voice and language, this is saved and
            // applied even when the choice has not changed.
            App.Settings.SystemTheme = index == 2;
            App.Settings.IsDarkTheme = index == 1;
            await App.Settings.Save();
            SaveScrollY();
            App.Instance.CheckTheme(true, true);
        }
    }

    void SaveScrollY()
    {
        ScrollY = tableView.GetScrollView().ScrollY;
    }

    void BindableObject_OnBindingContextChanged(object sender, EventArgs e)
    {
        if (sender is Grid grid && grid.BindingContext is MenuItem {Key: "share"})
        {
            // Keeps the row whose item key is "share" so other code can reach it.
            gridShareApp = grid;
        }
    }

    async void ButtonSource_OnClicked(object sender, EventArgs e)
    {
        // The button text is expected to be a label, a newline, then a target; "Label\n target"
        // opens "target".
        if (sender is Button {Text: { }} button && !string.IsNullOrEmpty(button.Text) && button.Text.Contains("\n"))
        {
            try
            {
                await Browser.OpenAsync(button.Text.Substring(button.Text.IndexOf("\n", StringComparison.Ordinal) + 1).Trim(),
                                        BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception exception)
            {
                // A failure to open the browser is only written to the console.
                Console.WriteLine(@$"---------------------- {exception}");
            }
        }
    }

    async void InformationTapGestureRecognizer_OnTapped(object sender, EventArgs e)
    {
    }

    void Handle_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (searchBar == null)
        {
            // The first sender seen becomes the search bar that Search and Handle_Unfocused read.
            searchBar = sender as DoneSearchBar;
        }

        Search();
    }

    void Handle_Unfocused(object sender, FocusEventArgs e)
    {
        // The cancel button is hidden only if the field is empty when focus leaves it.
        if (string.IsNullOrEmpty(searchBar?.Text))
        {
            searchBar?.HideCancelButton?.Invoke();
        }
    }

    void Search()
    {
        // Text that is null or only whitespace yields an empty or null value, which clears the
        // filter.
        string strSearch = searchBar.Text?.Trim().ToLower();

        if (!string.IsNullOrEmpty(strSearch))
        {
            // Matching is case-insensitive substring on the item's title or group, accents aside.
            tableView.DataSource.Filter = CreateSearchFilter(Utils.RemoveAccents(strSearch));
        }
        else
        {
            tableView.DataSource.Filter = null;
        }

        // The new or cleared filter takes effect only after RefreshFilter.
        tableView.DataSource.RefreshFilter();
    }

    #endregion

}
