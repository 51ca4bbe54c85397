using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Chinese.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.FilePicker;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Parameters.Views
{
    public partial class CloudDataManagementView : CustomContentView
    {
        private async void ConfirmAndRestoreBackup(string data)
        {
            if (data is null)
            {
                await ParentContentPage.DisplayAlert(Localization.Language[App.Language].CloudLoading, Localization.Language[App.Language].CloudEmpty, "OK");
            }
            else
            {
                CloudData dataDocument = null;
                try
                {
                    dataDocument = JObject.Parse(data).ToObject<CloudData>();
                }
                catch (Exception e)
                {
                    await ParentContentPage.DisplayAlert("Error", e.ToString(), "OK");
                }

                if (dataDocument is not null)
                {
                    string action = Localization.Language[App.Language].CloudReplace;
                    string description = string.Concat(dataDocument.device, "\r\n", dataDocument.date.ToString());

                    // display action sheet
                    if (await Chinese.Utils.DisplayCustomActionSheet(ParentContentPage, description, Localization.Language[App.Language].Cancel, action, "\uF381") == action)
                    {
                        try
                        {
                            cloudPopup.IsVisible = true;

                            Device.BeginInvokeOnMainThread(() =>
                            {
                                cloudGroupView.Title = Localization.Language[App.Language].CloudLoading;
                            });
                            await UpdateUserData(dataDocument);

                            var informationData = new CloudInformationData
                            {
                                device = dataDocument.device,
                                date = dataDocument.date
                            };
                            var json = JObject.FromObject(informationData);
                            App.Settings.CloudInformation = json.ToString();
                            App.Settings.CloudLastSaveInformation = json.ToString();
                            await App.Settings.Save();

                            Device.BeginInvokeOnMainThread(() =>
                            {
                                ImageNotSaved.IsVisible = false;
                                ImageSaved.IsVisible = true;

                                HomePage.Instance.Badges = new List<string> { HomePage.Instance.Badges?.Count > 0 ? HomePage.Instance.Badges[0] : null, null, null, null };
                                HomePage.Instance.Action?.Invoke();
                                HomePage.ParametersView?.SetCloudNotification(false);

                                CloudHasData(true, string.Concat(dataDocument.device, "\r\n", dataDocument.date.ToString()));
                            });
                        }
                        catch (Exception e)
                        {
                            await ParentContentPage.DisplayAlert("Error", e.ToString(), "OK");
                        }
                    }
                }
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                cloudPopup.IsVisible = false;
                ButtonSave.IsEnabled = true;
                ButtonLoad.IsEnabled = true;
                SetToolbarItems(true, true);
            });
        }

        private async Task CloudSendData(bool load, bool fileSystem)
        {
            try
            {
                var data = new CloudData { lists = new List<DrawingListDocument>(), studies = new List<DrawingStudyDocument>(), settings = App.Settings };

                var nameComputer = string.Concat(DeviceInfo.Model, " (", DeviceInfo.Name, ")");
                data.device = nameComputer;
                data.version = await Chinese.Utils.GetTrueVersionCode();
                data.localization = App.Language;
                data.date = DateTime.Now;

                await Device.InvokeOnMainThreadAsync(() => { progressBar.Maximum = 1; });
                await Device.InvokeOnMainThreadAsync(() => { progressBar.Progress = 0; });

                await Task.Run(async () =>
                {
                    var lists = App.ADO.GetDrawingLists(-1);
                    var count = lists.Count + 4;
                    _ = await Device.InvokeOnMainThreadAsync(() => { return progressBar.Maximum = count; });

                    var i = 0;
                    foreach (var dl in lists)
                    {
                        await Device.InvokeOnMainThreadAsync(() => { progressBar.Progress = i++; });

                        if (dl.IsEmpty is false)
                        {
                            var studiesDico = new Dictionary<string, int>();
                            var sectionsDico = new Dictionary<int, string>();

                            var j = 0;
                            foreach (var item in App.ADO.GetSections(dl.LIST_ID))
                            {
                                sectionsDico.Add(j, item);
                                studiesDico.Add(item, j++);
                            }

                            var list = new DrawingListDocument
                            {
                                list_id = dl.LIST_ID,
                                name = dl.GetName(),
                                group_name = dl.GetGroupName(),
                                description = dl.GetDescription(),
                                study = dl.STUDY,
                                date_creation = dl.DATE_CREATION,
                                date_update = dl.DATE_UPDATE,
                                studies = new Dictionary<string, int>(),
                                sections = sectionsDico,
                                uuid = dl.UUID
                            };

                            foreach (var item in App.ADO.GetDrawingStudiesForCloud(dl))
                            {
                                list.studies.Add(item.STUDY_ID, studiesDico[item.SECTION]);
                            }

                            data.lists.Add(list);
                        }
                    }

                    var allStudies = App.ADO.GetAllDrawingStudies().Where(ds => ds.ADDED || ds.ADDED_DATE != 0 || ds.DRAWING_LEVEL != 0 || ds.DRAWN_RIGHT != 0 || ds.DRAWN_WRONG != 0 || ds.LAST_DRAWN_RIGHT != 0 || ds.LAST_DRAWN_WRONG != 0 || ds.LAST_DRAWN != 0 || ds.LAST_DRAWN_DATE != 0 || ds.LAST_PINYIN != 0 || ds.PINYIN_LEVEL != 0 || ds.PINYIN_RIGHT != 0 || ds.PINYIN_WRONG != 0 || ds.FAVORITE || ds.HISTORY || ds.IS_CURRENT).ToList();

                    await Device.InvokeOnMainThreadAsync(() => { progressBar.Progress = i++; });
                    foreach (var item in allStudies)
                    {
                        var study = new DrawingStudyDocument
                        {
                            study_id = item.STUDY_ID,
                            added_date = item.ADDED_DATE,
                            added = item.ADDED,
                            drawing_level = item.DRAWING_LEVEL,
                            drawn_right = item.DRAWN_RIGHT,
                            drawn_wrong = item.DRAWN_WRONG,
                            last_drawn = item.LAST_DRAWN,
                            last_drawn_right = item.LAST_DRAWN_RIGHT,
                            last_drawn_wrong = item.LAST_DRAWN_WRONG,
                            last_pinyin = item.LAST_PINYIN,
                            pinyin_level = item.PINYIN_LEVEL,
                            last_pinyin_right = item.LAST_PINYIN_RIGHT,
                            last_pinyin_wrong = item.LAST_PINYIN_WRONG,
                            pinyin_right = item.PINYIN_RIGHT,
                            pinyin_wrong = item.PINYIN_WRONG,
                            favorite = item.FAVORITE,
                            favorite_date = item.FAVORITE_DATE,
                            included = item.INCLUDED,
                            history = item.HISTORY,
                            history_date = item.HISTORY_DATE,
                            is_current = item.IS_CURRENT
                        };

                        data.studies.Add(study);
                    }

                    var historyDays = App.ADO.GetChartData(ChartDataType.Day);
                    await Device.InvokeOnMainThreadAsync(() => { progressBar.Progress = i++; });
                    data.historyDays = new List<HistoryDocument>();
                    foreach (var item in historyDays)
                    {
                        var history = new HistoryDocument
                        {
                            year = item.HISTORY_YEAR,
                            day = item.HISTORY_DAY,
                            time = item.HISTORY_TIME,
                            pinyin_right = item.PINYIN_RIGHT,
                            pinyin_wrong = item.PINYIN_WRONG,
                            drawn_right = item.DRAWN_RIGHT,
                            drawn_wrong = item.DRAWN_WRONG
                        };

                        data.historyDays.Add(history);
                    }

                    var historyMonths = App.ADO.GetChartData(ChartDataType.Month);
                    await Device.InvokeOnMainThreadAsync(() => { progressBar.Progress = i++; });
                    data.historyMonths = new List<HistoryDocument>();
                    foreach (var item in historyMonths)
                    {
                        var history = new HistoryDocument
                        {
                            year = item.HISTORY_YEAR,
                            month = item.HISTORY_MONTH,
                            time = item.HISTORY_TIME,
                            pinyin_right = item.PINYIN_RIGHT,
                            pinyin_wrong = item.PINYIN_WRONG,
                            drawn_right = item.DRAWN_RIGHT,
                            drawn_wrong = item.DRAWN_WRONG
                        };

                        data.historyMonths.Add(history);
                    }

                    var historyYears = App.ADO.GetChartData(ChartDataType.Year);
                    await Device.InvokeOnMainThreadAsync(() => { progressBar.Progress = i++; });
                    data.historyYears = new List<HistoryDocument>();
                    foreach (var item in historyYears)
                    {
                        var history = new HistoryDocument
                        {
                            year = item.HISTORY_YEAR,
                            time = item.HISTORY_TIME,
                            pinyin_right = item.PINYIN_RIGHT,
                            pinyin_wrong = item.PINYIN_WRONG,
                            drawn_right = item.DRAWN_RIGHT,
                            drawn_wrong = item.DRAWN_WRONG
                        };

                        data.historyYears.Add(history);
                    }
                });

                cloudPopup.IsVisible = true;

                if (load is true)
                {
                    var file = await CrossFilePicker.Current.PickFile();
                    if (file != null)
                    {
                        var content = System.Text.Encoding.UTF8.GetString(file.DataArray);
                        ConfirmAndRestoreBackup(content);
                    }
                    else Device.BeginInvokeOnMainThread(() =>
                    {
                        cloudPopup.IsVisible = false;
                        ButtonSave.IsEnabled = true;
                        ButtonLoad.IsEnabled = true;
                        SetToolbarItems(true, true);
                    });
                }
                else
                {
                    try
                    {
                        if (fileSystem is true)
                        {
                            var fileName = 
#if BETA
                            "Chinese_BETA.cys";
#else
                            "Chinese.cys";
#endif
                            var content = JsonConvert.SerializeObject(data);

                            var filePicker = DependencyService.Get<ISaveFilePicker>();
                            var location = await filePicker.SaveFileAsync(fileName, content);

                            if (string.IsNullOrWhiteSpace(location) is false)
                            {
                                try
                                {
                                    filePicker.SaveSettings(location);
                                }
                                catch (NotImplementedException)
                                {
                                    _ = Device.InvokeOnMainThreadAsync(async () => { await Launcher.OpenAsync(location); });
                                }
                            }
                            else Device.BeginInvokeOnMainThread(() =>
                            {
                                cloudPopup.IsVisible = false;
                                ButtonSaveFile.IsEnabled = true;
                                ButtonLoadFile.IsEnabled = true;
                            });
                        }
                        else
                        {
                            var informationData = new CloudInformationData
                            {
                                device = data.device,
                                date = data.date
                            };
                            var json = JObject.FromObject(informationData);
                            App.Settings.CloudInformation = json.ToString();
                            await App.Settings.Save();

                            Chinese.CloudController.Save(data, async (ok) =>
                            {
                                cloudPopup.IsVisible = false;

                                if (ok)
                                {
                                    try
                                    {
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            CloudEnabled();
                                            CloudHasData(true, string.Concat(data.device, "\r\n\r\n", data.date.ToString()));
                                        });
                                    }
                                    catch (Exception e)
                                    {
                                        await ParentContentPage.DisplayAlert("ERREUR------------", e.ToString(), "OK");
                                    }
                                }
                                else await ParentContentPage.DisplayAlert("Cloud", Localization.Language[App.Language].CloudSaveFailed, "OK");
                            });
                        }
                    }
                    catch (Exception e)
                    {
                        await ParentContentPage.DisplayAlert("ERREUR------------", e.ToString(), "OK");
                    }
                    finally
                    {
                        cloudPopup.IsVisible = false;
                    }
                }

                GC.Collect();
            }
            catch (Exception ex)
            {
                await ParentContentPage.DisplayAlert("Erreur", ex.ToString(), "OK");
            }
        }
    }
}
