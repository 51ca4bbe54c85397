/*
 * Backs up and restores the user's data, either through the cloud or through a local file, from a
 * view with CLOUD and LOCAL tabs. BuildUI localizes the texts and sets up the tabs; on Android the
 * tab bar is hidden and only the local tab is used. Button clicks go through Handle_Clicked to
 * ShowCloudActions, which builds a progress popup, keeps its label and progress bar in fields, and
 * passes the load and fileSystem flags on. UpdateUserData reads those fields, so ShowCloudActions
 * must have run first, while it writes a CloudData into the database and then refreshes the
 * drawing and dictionary views.
 */
using Chinese.Interfaces;
using Chinese.Parts.Classes;
using Forms9Patch;
using SkiaSharp;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ProgressBar;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Parameters.Views
{
    public partial class CloudDataManagementView : CustomContentView
    {
        /// <summary>
        /// Rebuilt on each ShowCloudActions call; UpdateUserData updates the label and progress bar
        /// of the most recent build.
        /// </summary>
        ModalPopup cloudPopup;
        SmallCapsLabel cloudLabel;
        GroupView cloudGroupView;
        SfLinearProgressBar progressBar;

        /// <summary>
        /// Static, so it is shared by every instance: set true when the parent page appears and
        /// false when the close toolbar item is tapped.
        /// </summary>
        public static bool IsShowing { get; set; } = false;

        public CloudDataManagementView(CustomNavigationPage parentNavigationPage, MainContentPage parentContentPage)
        {
            InitializeComponent();
            ParentNavigationPage = parentNavigationPage;
            ParentContentPage = parentContentPage;
            BuildUI();
        }

        void BuildUI()
        {
            if (Device.RuntimePlatform == Device.Android)
                ParentContentPage.IsEditing = true;

            ButtonLoad.Text = Localization.Language[App.Language].LoadCloud;
            ButtonSave.Text = Localization.Language[App.Language].SaveCloud;
            labelCloud.Text = Localization.Language[App.Language].CloudUnavailable;
            labelFile.Text = Localization.Language[App.Language].CloudLocalMessage;
            ButtonLoadFile.Text = Localization.Language[App.Language].FileOpen;
            ButtonSaveFile.Text = Localization.Language[App.Language].FileSave;

            TabView.HeightRequest = 45;
            var items = new List<SfSegmentItem>
            {
                new SfSegmentItem() { Text = "CLOUD", FontAttributes = FontAttributes.Bold },
                new SfSegmentItem() { Text = "LOCAL", FontAttributes = FontAttributes.Bold },
            };
            TabView.ItemsSource = new ObservableCollection<SfSegmentItem>(items);

            if (Device.RuntimePlatform == Device.Android)
            {
                // Pads the bottom by the height the platform reports for its navigation bar, so
                // the content stays above it.
                var bottomPadding = DependencyService.Get<IPlatformSpecific>().BottomNavifationBarHeight();
                Padding = new Thickness(0, 0, 0, bottomPadding);

                // Hiding the segment control and selecting index 1 leaves Android with only the
                // local file tab.
                GridTabView.IsVisible = false;
                TabView.SelectedIndex = 1;
                GridDataFileSystem.Padding = new Thickness(0, 0, 0, 0);

                if(Utils.IsTablet())
                {
                    // Wider side margins in landscape (200 each side) than in portrait (100) keep
                    // the file grid narrower on tablets.
                    if (HomePage.Instance.Width > HomePage.Instance.Height)
                        GridDataFileSystem.Margin = new Thickness(200, 0, 200, 0);
                    else GridDataFileSystem.Margin = new Thickness(100, 0, 100, 0);
                }
            }

            // Sets the save button and cloud label from App.Cloud.HasiCloud before any cloud reply
            // comes in.
            CloudEnabled(); // in case we offline at the start of the app
            // The handler is added once per constructor call and fires on every appearance,
            // rebuilding the toolbar each time.
            ParentContentPage.Appearing += (s, e) => { IsShowing = true; SetToolbarItems(true, true); };
        }

        void SetToolbarItems(bool show, bool showRefresh)
        {
            try
            {
                // Clearing first keeps repeated calls from stacking close items.
                ParentContentPage.ToolbarItems.Clear();

                if (show)
                {
                    // On iOS the icon argument is null, so only the text is given there.
                    var item = new ToolbarItem(Utils.Device.OnPlatform("close", "close", "close", null), Utils.Device.OS == Utils.TargetPlatform.iOS ? null : "close",
                    async () =>
                    {
                        IsShowing = false;
                        // Any exception from popping the modal is swallowed, so a failed close
                        // leaves the view without an error.
                        try { await Navigation.PopModalAsync(); } catch { }
                    });
                    ParentContentPage.ToolbarItems.Add(item);
                }

                // Runs the parent page's Action, if any, after the toolbar changes.
                ParentContentPage?.Action?.Invoke();
            }
            catch { }
        }

        public void CloudEnabled()
        {
            // Saving is allowed only when App.Cloud.HasiCloud is true; loading is enabled
            // separately by CloudHasData.
            ButtonSave.IsEnabled = App.Cloud.HasiCloud;
            if (!App.Cloud.HasiCloud)
                labelCloud.Text = Localization.Language[App.Language].CloudUnavailable;
            else labelCloud.Text = Localization.Language[App.Language].CloudEmpty;
        }

        /// <summary>
        /// With hasData true, the load button is enabled and data is shown as the label text;
        /// otherwise the label says the cloud is empty.
        /// </summary>
        public void CloudHasData(bool hasData, string data)
        {
            ButtonLoad.IsEnabled = hasData;
            if (hasData)
                labelCloud.Text = data;
            else labelCloud.Text = Localization.Language[App.Language].CloudEmpty;
        }

        void TabView_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            // Both grids are hidden first, so an index other than 0 or 1 leaves neither visible.
            GridDataCloud.IsVisible = false;
            GridDataFileSystem.IsVisible = false;

            if (TabView.SelectedIndex == 0)
            {
                GridDataCloud.IsVisible = true;
                SetToolbarItems(true, true);
            }
            else if (TabView.SelectedIndex == 1)
            {
                GridDataFileSystem.IsVisible = true;
                SetToolbarItems(true, false);
            }
        }

        async void Handle_Clicked(object sender, EventArgs e)
        {
            // Senders that are not Buttons are ignored.
            if (!(sender is Xamarin.Forms.Button b))
                return;

            // Both cloud buttons go to the cloud path; load is true only for ButtonLoad, so
            // ButtonSave saves.
            if(b==ButtonLoad||b==ButtonSave)
                await ShowCloudActions(sender == ButtonLoad);
            else if (b == ButtonSaveFile)
                await ShowCloudActions(false, true);
            else if (b == ButtonLoadFile)
                await ShowCloudActions(true, true);
        }

        /// <summary>
        /// Builds the progress popup, then saves (load false) or restores (load true) the user's
        /// data, through the cloud or, with fileSystem, through a file.
        /// </summary>
        async Task ShowCloudActions(bool load, bool fileSystem = false)
        {
            // Maximum starts at 1 here; UpdateUserData replaces it with the total number of items
            // to restore.
            progressBar = new SfLinearProgressBar
            {
                IsIndeterminate = false,
                HeightRequest = 14,
                TrackHeight = 14,
                CornerRadius = 4,
                Margin = new Thickness(10, 10, 10, 20),
                VerticalOptions = LayoutOptions.Center,
                ProgressColor = (Color)Application.Current.Resources["accentTextColor"],
                TrackColor = (Color)Application.Current.Resources["groupBackgroundColor"],
                Progress = 0,
                Minimum = 0,
                Maximum = 1,
                IsVisible = false,
            };

            cloudLabel = new SmallCapsLabel
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = 10,
                FontAttributes = FontAttributes.Bold,
                IsVisible = true,
                TextColor = (Color)Application.Current.Resources["defaultTextColor"],
            };

            cloudGroupView = new GroupView { Title = Localization.Language[App.Language].Synchronization, Icon = "cloud", Margin = new Thickness(0) };
            cloudGroupView.View = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(30),
                Children =
                {
                    new ActivityIndicator { IsRunning = true, HorizontalOptions = LayoutOptions.Center, Margin = new Thickness(10, 5, 10, 5), Color = (Color)Application.Current.Resources["defaultTextColor"] },
                    cloudLabel,
                    progressBar
                }
            };

            // The popup closes only when the code hides it.
            cloudPopup = new ModalPopup
            {
                Padding = new Thickness(0),
                HasShadow = true,
                OutlineWidth = 0,
                OutlineRadius = (float)Application.Current.Resources["groupCornerRadius"],
                OutlineColor = Color.Transparent,
                BackgroundColor = Utils.BackgroundTintColor,
                IsAnimationEnabled = true,
                Content = cloudGroupView,
                CloseWhenBackgroundIsClicked = false,
                WidthRequest = App.WindowSize.Width - 50
            };

            // The load and fileSystem flags are passed on unchanged.
            await CloudSendData(load, fileSystem);
        }

        #region Private

        /// <summary>
        /// Replaces the stored lists, studies, settings and history with those in dataDocument,
        /// showing progress in the popup built by ShowCloudActions, then reloads the views that
        /// show this data. Exceptions inside the background work are logged and shown in an alert,
        /// not rethrown.
        /// </summary>
        public async Task UpdateUserData(CloudData dataDocument)
        {
            // Remains null when the document has no lists, or when an exception occurs before the
            // first list is inserted; it is then passed as null to LoadLists.
            DrawingList firstDrawingList = null; 

            try
            {
                progressBar.IsVisible = true;
                progressBar.Progress = 0;
                // Adds an "s" only for counts above 1: 1 list and 4 studies give "1 " plus the
                // List word, then a new line and "4 " plus the Element word with "s".
                cloudLabel.Text = $"{dataDocument.lists.Count} {Localization.Language[App.Language].List}{(dataDocument.lists.Count > 1 ? "s" : "")}" +
                    $"\r\n{dataDocument.studies.Count} {Localization.Language[App.Language].Element}{(dataDocument.studies.Count > 1 ? "s" : "")}";
                // Kept awake while restoring; sleep is allowed again after both try blocks,
                // whether or not the restore threw.
                DependencyService.Get<IPlatformSpecific>().DisableSleep(true);

                // The database work runs off the UI thread, so every change to the progress bar is
                // posted back with BeginInvokeOnMainThread.
                await Task.Run(async() => {

                    try
                    {
                        Console.WriteLine("------------- SAVING SETTINGS");
                        await App.Settings.SaveCloudSettings(dataDocument.settings);

                        var sqlConnection = Chinese.Classes.ADO.GetConnection(false);
                        sqlConnection.BeginTransaction();

                        // All existing lists are deleted inside the same transaction as the
                        // inserts that follow.
                        App.ADO.DeleteAllDrawingList(sqlConnection);

                        var indexProgress = 0;
                        // One step per list, study and history row: 2 lists, 5 studies, 10 days, 3
                        // months and 1 year give a maximum of 21.
                        var maximum = dataDocument.lists.Count + dataDocument.studies.Count + dataDocument.historyDays.Count + dataDocument.historyMonths.Count + dataDocument.historyYears.Count;
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            progressBar.Maximum = maximum;
                        });

                        foreach (var list in dataDocument.lists)
                        {
                            // LIST_ID is the position in the restored document: 1 for the first
                            // list, 2 for the second, and so on (0 marks a list not yet stored).
                            // The ids written in the backup are ignored, and studies are linked
                            // through drawingList.LIST_ID.
                            var drawingList = new DrawingList { LIST_ID = indexProgress + 1, NAME = list.name, GROUP_NAME = list.group_name, GroupName = list.group_name, DESCRIPTION = list.description, 
                                DATE_CREATION = list.date_creation, DATE_UPDATE = list.date_update, STUDY = list.study, UUID = list.uuid ?? ""};
                            App.ADO.InsertDrawingLists(drawingList, true, sqlConnection);
                            var sections = list.sections;

                            // Each study's value in list.studies is an index into list.sections;
                            // an index out of range throws and is caught below, ending the
                            // restore.
                            foreach (var study in list.studies.Keys)
                                App.ADO.AddDrawingStudy(drawingList.LIST_ID, study, sections[list.studies[study]], sqlConnection);

                            Device.BeginInvokeOnMainThread(() =>
                            {
                                // The lambda captures indexProgress itself, not its value at this
                                // point, so it shows whatever value the variable has when the main
                                // thread runs it.
                                progressBar.Progress = indexProgress;
                            });

                            indexProgress++;

                            if (firstDrawingList == null)
                                firstDrawingList = drawingList;
                        }

                        var i = indexProgress;
                        foreach (var study in dataDocument.studies)
                        {
                            // Studies are updated rather than inserted; they are expected to exist
                            // already through the AddDrawingStudy calls above.
                            App.ADO.UpdateDrawingStudy(study, sqlConnection);
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                progressBar.Progress = indexProgress;
                            });

                            indexProgress++;
                        }

                        // Lists and studies are committed before the history is deleted, so an
                        // exception in the history phase does not undo them.
                        sqlConnection.Commit();
                        sqlConnection.BeginTransaction();

                        App.ADO.DeleteChartData(sqlConnection);

                        i = indexProgress;
                        foreach (var historyDay in dataDocument.historyDays)
                        {
                            var history = new HistoryData { HISTORY_YEAR = historyDay.year, HISTORY_DAY = historyDay.day, HISTORY_TIME = historyDay.time, PINYIN_RIGHT = historyDay.pinyin_right, PINYIN_WRONG = historyDay.pinyin_wrong, DRAWN_RIGHT = historyDay.drawn_right, DRAWN_WRONG = historyDay.drawn_wrong };
                            App.ADO.InsertChartData(ChartDataType.Day, history, sqlConnection);

                            Device.BeginInvokeOnMainThread(() =>
                            {
                                // i is incremented on the main thread, once for each history row,
                                // continuing from the count reached after the studies.
                                progressBar.Progress = i++;
                            });
                        }

                        foreach (var historyMonth in dataDocument.historyMonths)
                        {
                            var history = new HistoryData { HISTORY_YEAR = historyMonth.year, HISTORY_MONTH = historyMonth.month, HISTORY_TIME = historyMonth.time, PINYIN_RIGHT = historyMonth.pinyin_right, PINYIN_WRONG = historyMonth.pinyin_wrong, DRAWN_RIGHT = historyMonth.drawn_right, DRAWN_WRONG = historyMonth.drawn_wrong };
                            App.ADO.InsertChartData(ChartDataType.Month, history, sqlConnection);

                            Device.BeginInvokeOnMainThread(() =>
                            {
                                progressBar.Progress = i++;
                            });
                        }

                        foreach (var historyYear in dataDocument.historyYears)
                        {
                            var history = new HistoryData { HISTORY_YEAR = historyYear.year, HISTORY_TIME = historyYear.time, PINYIN_RIGHT = historyYear.pinyin_right, PINYIN_WRONG = historyYear.pinyin_wrong, DRAWN_RIGHT = historyYear.drawn_right, DRAWN_WRONG = historyYear.drawn_wrong };
                            App.ADO.InsertChartData(ChartDataType.Year, history, sqlConnection);

                            Device.BeginInvokeOnMainThread(() =>
                            {
                                progressBar.Progress = i++;
                            });
                        }

                        sqlConnection.Commit();
                        Console.WriteLine("------------- SETTINGS SAVE !");
                    }
                    catch (Exception e) { Console.WriteLine("------------------------------" + e);
                        Device.BeginInvokeOnMainThread(() =>{
                        // The alert shows the full exception text.
                        ParentContentPage.DisplayAlert("Error", e.ToString(), "OK");
                        });
                    }

                });   
            }
            catch (Exception  e) 
            { Console.WriteLine("--------------" + e); }

            // Every step from here on runs after both the success and the failure paths.
            DependencyService.Get<IPlatformSpecific>().DisableSleep(false);

            // The refresh below runs after a failed restore as well.
            App.ADO.ResetCurrentElements(false);
            if (HomePage.DrawView != null)
            {
                HomePage.DrawView.ParametersView?.ResetSettings();
                // Lists are reloaded, starting from the first restored list, only if the drawing
                // view has already loaded once.
                if (HomePage.DrawView.loadedOnce)
                {
                    await HomePage.DrawView.LoadLists(firstDrawingList);
                    await HomePage.DrawView.UpdateAll(true);
                }
            }

            // The dictionary search is refreshed only when that view exists and has loaded once.
            if (HomePage.DictionaryView != null && HomePage.DictionaryView.LoadedOnce)
                await HomePage.DictionaryView?.UpdateSearch();
        }
            #endregion
        }
}
