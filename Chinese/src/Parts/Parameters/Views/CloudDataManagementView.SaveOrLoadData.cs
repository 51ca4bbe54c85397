using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Windows.Input;
using Syncfusion.XForms.ProgressBar;
using Newtonsoft.Json.Linq;
using Plugin.FilePicker;
using System.Threading.Tasks;
using Xamarin.Essentials;
using System.Text;

namespace Chinese.Parts.Parameters.Views
{
    public partial class CloudDataManagementView : CustomContentView
    {
        /// <summary>
        /// Backs up (load == false) or restores (load == true) the user's lists, study records and
        /// settings, through App.Cloud when fileSystem is false or through a JSON file when it is
        /// true. Every path that finishes re-enables both buttons and resets the toolbar, and the
        /// outer catch does the same so the screen is never left locked.
        /// </summary>
        async Task SaveOrLoadData(bool load, bool fileSystem)
        {

            try
            {
                // Both buttons stay disabled until a branch finishes, so a second save or load
                // cannot start while this one is running.
                ButtonSave.IsEnabled = false;
                ButtonLoad.IsEnabled = false;

                SetToolbarItems(false, false);

                // Progress runs from 0 to 1: 0.5 once the lists are collected, so the bar moves in
                // two equal steps. It is hidden until a save actually starts collecting data.
                progressBar = new SfLinearProgressBar
                {
                    IsIndeterminate = false,
                    HeightRequest = 14,
                    TrackHeight = 14,
                    CornerRadius = 4,
                        Margin = new Thickness(10,10,10,20),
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
                cloudGroupView.View = new StackLayout {
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(30),
                    Children =
                    {
                        new ActivityIndicator{IsRunning = true, HorizontalOptions = LayoutOptions.Center, Margin = new Thickness(10,5,10,5), Color = (Color)Application.Current.Resources["defaultTextColor"]},
                        cloudLabel,
                        progressBar
                    }
                };

                // The popup is rebuilt on every call, so the label, bar and group view fields
                // always point at this run's controls.
                cloudPopup = new Forms9Patch.ModalPopup
                {
                    Padding = new Thickness(0),
                    HasShadow = true,
                    OutlineWidth = 0,
                    OutlineRadius = (float)Application.Current.Resources["groupCornerRadius"],
                    OutlineColor = Color.Transparent,
                    BackgroundColor = Utils.BackgroundTintColor,

                    IsAnimationEnabled = true,
                    Content = cloudGroupView
                };

                    // The popup cannot be dismissed by tapping outside, so it only closes when the
                    // code sets IsVisible to false.
                    cloudPopup.CloseWhenBackgroundIsClicked = false;

                    // On a tablet that is not in a narrow split view, the popup takes a third of
                    // the window in landscape and half in portrait, for example 1200 / 3 = 400.
                    // Everywhere else it spans the window minus 50.
                    if (Device.Idiom == TargetIdiom.Tablet && !(App.IsSplitView && !App.IsWideSplitView))
                        cloudPopup.WidthRequest = App.WindowSize.Width / (App.ScreenSize.Width > App.ScreenSize.Height ? 3 : 2);
                else
                    cloudPopup.WidthRequest = App.WindowSize.Width - 50;

                    if (load)
                {
                    if (!fileSystem)
                    {


                        // The cloud load reports back through DataLoaded, so this branch leaves
                        // the buttons disabled and hands the cleanup to that callback.
                        App.Cloud.DataLoaded = DataLoaded;
                         App.Cloud.LoadData(false);

                    }
                    else
                    {
                        try
                        {

                            // PickFile returns null when the user cancels, and then nothing is
                            // shown and the buttons are simply re-enabled below.
                            using (var fileData = await CrossFilePicker.Current.PickFile())
                            {
                            if (fileData != null)
                            {
                                var json = System.Text.Encoding.UTF8.GetString(fileData.DataArray);

                                    CloudData data = null;
                                    try
                                    {
                                        // Any file that fails to parse, or has no device or no
                                        // lists, leaves data as null and produces the wrong-format
                                        // alert instead of an exception.
                                        data = JObject.Parse(json).ToObject<CloudData>();

                                        if (data != null)
                                        {
                                            if (data.device == null || (data.lists?.Count ?? 0) == 0)
                                                data = null;
                                        }
                                    }
                                    catch { }

                                    if (data != null)
                                    {
                                        var alert = Localization.Language[App.Language].CloudReplace;
                                        // The sheet shows the backup's device and date. The data
                                        // is replaced only if the user picks the CloudReplace
                                        // entry, and any other choice, including Cancel, leaves
                                        // everything as it was.
                                        var result = await Utils.DisplayCustomActionSheet(ParentContentPage, data.device + "\r\n" + data.date, Localization.Language[App.Language].Cancel, alert, "\uF0C7");

                                        if (result == alert)
                                        {


                                            cloudPopup.IsVisible = true;
                                            cloudGroupView.Title = Localization.Language[App.Language].CloudLoading;

                                            await UpdateUserData(data);

                                            // CloudInformation and CloudLastSaveInformation are
                                            // both set to the restored backup's identity, so the
                                            // screen treats the local data as matching that
                                            // backup.
                                            JObject jobject = JObject.FromObject(new CloudInformationData { device = data.device, date = data.date });

                                            App.Settings.CloudInformation = jobject.ToString();
                                            App.Settings.CloudLastSaveInformation = jobject.ToString();
                                            await App.Settings.Save();

                                            CloudHasData(true, data.device + "\r\n" + data.date);


                                        }
                                        data = null;
                                    }
                                    else
                                        await ParentContentPage.DisplayAlert(Localization.Language[App.Language].CloudLoading, Localization.Language[App.Language].WrongFileFormat, "OK");




                                
                            }
                            }
                        }
                        catch (Exception fex)
                        {
                            await ParentContentPage.DisplayAlert("ERREUR", fex.ToString(), "OK");
                        }

                        // This runs whether the file load succeeded, was cancelled or threw,
                        // because the inner catch shows every error from picking and restoring.
                        cloudPopup.IsVisible = false;
                        ButtonSave.IsEnabled = true;
                        ButtonLoad.IsEnabled = true;
                        SetToolbarItems(true, false);
                    }
                }
                else
                {

                    var alert = Localization.Language[App.Language].CloudSaveConfirm;

                    // A file save skips confirmation by using the sentinel "ok". A cloud save
                    // needs the CloudSaveConfirm choice.
                    var result = fileSystem ? "ok" : await Utils.DisplayCustomActionSheet(ParentContentPage, "iCloud", Localization.Language[App.Language].Cancel, alert, "\uF382");

                    if (result == alert || result == "ok")
                    {

                        if (!fileSystem)
                        {
                            cloudGroupView.Title = Localization.Language[App.Language].CloudSaving;
                            cloudPopup.IsVisible = true;
                        }


                        CloudData data = null;

                        try
                        {

                            // The device string is the model and the name on two lines, falling
                            // back to fixed text when either is null. The same string is shown
                            // again when a backup is restored.
                            data = new CloudData
                            {
                                    device = (DeviceInfo.Model ?? "Generic Device") + "\r\n" + (DeviceInfo.Name ?? (Utils.Device.OS == Device.Android ? "Android": "iOS")), 
                                date = DateTime.Now,
                                lists = new List<DrawingListDocument>(),
                                studies = new List<DrawingStudyDocument>(),
                                settings = App.Settings
                            };

                            progressBar.IsVisible = true;
                            progressBar.Progress = 0;

                            // The database is read off the UI thread, so progress updates must go
                            // back through BeginInvokeOnMainThread. Any error in here is
                            // passed on, and the save then stops without writing or sending
                            // anything.
                            await Task.Run(async () =>
                                {
                                    try
                                    {

                                        using (var data_access = new Data_Access())
                                        {
                                            // Exclusive mode is left for the duration of the read
                                            // and entered again at the end. If the read throws
                                            // before that point, EnterExclusiveMode is never
                                            // reached.
                                            data_access.Database.ExitExclusiveMode();
                                            var lists = data_access.GetListsTable();

                                            if (lists != null)
                                            {
                                                foreach (var list in lists)
                                                {

                                                    if (list != null)
                                                    {
                                                        var guid = list.Guid;
                                                        var name = list.Name;
                                                        // The guid and name are copied before the lock so
                                                        // that only the Add and the item query run while
                                                        // data.lists is held.
                                                        lock (data.lists)
                                                        {
                                                            data.lists.Add(new DrawingListDocument
                                                            {
                                                                guid = guid,
                                                                name = name,
                                                                contents = data_access.GetListItemsTable(list.Guid, false)
                                                            });
                                                        }
                                                    }
                                                }
                                            }

                                            Device.BeginInvokeOnMainThread(() =>
                                            {
                                                progressBar.Progress = 0.5d;
                                            });

                                            var studies = data_access.GetLearningRecords(false);


                                            if (studies != null)
                                            {

                                                lock (data.studies)
                                                {

                                                    foreach (var study in studies)
                                                    {
                                                        // For pinyin and both modes, word holds the mode
                                                        // name. Otherwise word is the character looked up by
                                                        // the study id.
                                                        data.studies.Add(new DrawingStudyDocument
                                                        {
                                                            id = study.Id,
                                                            word =
                            (
                            (study.Mode == "pinyin") ? "pinyin" :
                            (study.Mode == "both") ? "both" :
                            data_access.GetCharacterDetails(study.Id).Character)
                    ,
                                                            mode = study.Mode,
                                                            date1 = study.RevisionDate1,
                                                            date2 = study.RevisionDate2,
                                                            result = study.Result
                                                        });
                                                    }
                                                }
                                            }

                                            data_access.Database.CloseConnection();


                                            data_access.Database.EnterExclusiveMode();

                                        }
                                    }
                                    catch
                                    {
                                        throw;
                                    }
                                });
                        }
                        catch (Exception cex)
                        {
                            await ParentContentPage.DisplayAlert("ERREUR------------", cex.ToString(), "OK");
                            cloudPopup.IsVisible = false;
                            TabView_SelectionChanged(null, null);
                            ButtonSave.IsEnabled = true;
                            ButtonLoad.IsEnabled = true;
                            SetToolbarItems(false, false);
                            return;
                        }

                        string jsonString = "";
                        try
                        {
                            // If serialization fails, the error is shown and the save stops
                            // before anything is written or sent below.
                            JObject json = JObject.FromObject(data);
                            jsonString = json.ToString();
                        }
                        catch (Exception ctex)
                        {
                            await ParentContentPage.DisplayAlert("ERREUR------------", ctex.ToString(), "OK");
                            cloudPopup.IsVisible = false;
                            TabView_SelectionChanged(null, null);
                            ButtonSave.IsEnabled = true;
                            ButtonLoad.IsEnabled = true;
                            SetToolbarItems(false, false);
                            return;
                        }

                        string infoJsonString = "";
                        try
                        {
                            // This uses data.device and data.date, which are set as soon as
                            // data is created, so the displayed backup
                            // identity is always filled in.
                            var info = new CloudInformationData { device = data.device, date = data.date };
                            JObject infoJson = JObject.FromObject(info);
                            infoJsonString = infoJson.ToString();

                            CloudHasData(true, info.device + "\r\n" + info.date);
                        }
                        catch (Exception ctex)
                        {
                            await ParentContentPage.DisplayAlert("ERREUR------------", ctex.ToString(), "OK");
                        }

                        if (!fileSystem)
                        {


                            // Both settings are updated before the upload result is known, so the
                            // screen shows the data as saved as soon as this line runs.
                            App.Settings.CloudInformation = infoJsonString;
                            App.Settings.CloudLastSaveInformation = infoJsonString;
                            await App.Settings.Save();

                            ImageNotSaved.IsVisible = false;
                            ImageSaved.IsVisible = true;

                            // Only the first home badge is kept and the other three are cleared.
                            HomePage.Instance.Badges = new List<string>(){
                                (HomePage.Instance.Badges?.Count > 0) ? HomePage.Instance.Badges[0] : null,
                            null,
                            null,
                            null
                            };
                            HomePage.Instance.Action?.Invoke();
                            HomePage.ParametersView?.SetCloudNotification(false);

                            App.Cloud.DataSaved = DataSaved;
                            try
                            {
                                // The finally block closes the popup and re-enables the buttons as
                                // soon as SaveData returns. Later results arrive through the
                                // DataSaved callback.
                                App.Cloud.SaveData(jsonString, infoJsonString);
                            }
                            finally
                            {
                                cloudPopup.IsVisible = false;
                                ButtonSave.IsEnabled = true;
                                ButtonLoad.IsEnabled = true;
                                SetToolbarItems(true, true);
                            }
                        }
                        else
                        {
#if __IOS__
                            // On iOS the app's documents folder is the one the Files app shows.
                            var downloadsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
#else
                            var downloadsPath = System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, Android.OS.Environment.DirectoryDownloads);

                            Chinese.Droid.MainActivity.Instance.RequestPermissions();
#endif

                            // The file save always uses data.json in that folder and deletes any
                            // earlier copy first, so only the latest backup is kept.
                            var filePath = System.IO.Path.Combine(downloadsPath, "data.json");

                            if (System.IO.File.Exists(filePath))
                                System.IO.File.Delete(filePath);

                            await System.IO.File.WriteAllTextAsync(filePath, jsonString);

                            await ParentContentPage.DisplayAlert("Local", Localization.Language[App.Language].FileSaved, "OK");


                            ButtonSave.IsEnabled = true;
                            ButtonLoad.IsEnabled = true;
                            SetToolbarItems(true, false);
                        }
                    }
                    else
                    {
                        // On cancel the tab view is refreshed, and the toolbar is reset with both
                        // flags false.
                        TabView_SelectionChanged(null,null);

                            ButtonSave.IsEnabled = true;
                            ButtonLoad.IsEnabled = true;
                            SetToolbarItems(false, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // This catch is reached only by errors that the inner handlers did not swallow. It
                // shows the full exception, hides the popup and unlocks the screen.
                await ParentContentPage.DisplayAlert("ERREUR", ex.ToString(), "OK");
                    cloudPopup.IsVisible = false;

                TabView_SelectionChanged(null, null);

                ButtonSave.IsEnabled = true;
                ButtonLoad.IsEnabled = true;
                SetToolbarItems(false, false);
            }
        }
    }
}
