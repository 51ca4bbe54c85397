/*
 * Defines the backup snapshot sent to cloud storage, the small side record that identifies it, and
 * CloudController.Save, which hands both to the platform hooks in App.Cloud. Save turns the whole
 * CloudData into one JSON string, including its list, study and history documents and its settings
 * values, and turns the device and date pair into a second one. The document classes are plain
 * property bags. Newtonsoft's default naming makes their property names the JSON keys, so renaming
 * a property changes the written format.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Chinese
{
    /// <summary>
    /// Current data that can be saved and loaded from the cloud.
    /// </summary>
    public class CloudInformationData
    {
        public string device { get; set; }
        public DateTime date { get; set; }
    }

    /// <summary>
    /// Save copies device and date into a CloudInformationData, so the side record describes the
    /// same snapshot without carrying its full payload.
    /// </summary>
    public class CloudData
    {
        // Cloud Information
        public string device { get; set; }
        public DateTime date { get; set; }
        public string version { get; set; }
        public Languages localization { get; set; }

        // From database
        public List<DrawingListDocument> lists { get; set; }
        public List<DrawingStudyDocument> studies { get; set; }
        public List<HistoryDocument> historyDays { get; set; }
        public List<HistoryDocument> historyMonths { get; set; }
        public List<HistoryDocument> historyYears { get; set; }

        // From Settings
        public Classes.Settings settings { get; set; }
        public string addedDate { get; set; }
        public string addedWords { get; set; }

        public int selectedSearch { get; set; }
        public string elapsedTimeDate { get; set; }
        public long elapsedTime { get; set; }
        public long elapsedTimeTotal { get; set; }
        public bool charactersInActiveList { get; set; }
        public int dictionaryForm { get; set; }
        public string lastCharacters { get; set; }
        public bool decompositionExpanded { get; set; }
        /// <summary>
        /// Starts null and is written as JSON null until a study date is assigned.
        /// </summary>
        public DateTime? lastStudyDate { get; set; } = null;
    }

    /// <summary>
    /// Sends a backup to the cloud account through the platform's hooks (App.Cloud) and reports
    /// the result. Without a cloud backend the result is false.
    /// </summary>
    public static class CloudController
    {
        /// <summary>
        /// When App.Cloud.SaveData is set, data must not be null, because data.device is read
        /// before the hook runs. The hook receives the payload JSON first and the information JSON
        /// second.
        /// </summary>
        public static void Save(CloudData data, Action<bool> saved)
        {
            if (App.Cloud?.SaveData == null)
            {
                // The false result is delivered synchronously, before Save returns.
                saved?.Invoke(false);
                return;
            }

            // This is stored before SaveData runs, so a hook that completes synchronously can
            // already find it. App.Cloud holds a single DataSaved slot, so a second Save replaces
            // the callback of the first caller.
            App.Cloud.DataSaved = saved;
            var information = new CloudInformationData { device = data.device, date = data.date };
            App.Cloud.SaveData(JsonConvert.SerializeObject(data), JsonConvert.SerializeObject(information));
        }
    }

    public class DrawingListDocument
    {
        public int list_id { get; set; }
        public string uuid { get; set; }
        public string name { get; set; }
        public string group_name { get; set; }
        public string description { get; set; }
        public bool study { get; set; }
        public long date_creation { get; set; }
        public long date_update { get; set; }
        public Dictionary<string, int> studies { get; set; }
        /// <summary>
        /// Newtonsoft writes the int keys of sections as JSON strings, because JSON object keys
        /// must be strings.
        /// </summary>
        public Dictionary<int, string> sections { get; set; }
    }

    public class DrawingStudyDocument
    {
        public string study_id { get; set; }
        public bool favorite { get; set; }
        public object favorite_date { get; set; }
        public bool history { get; set; }
        public long history_date { get; set; }
        public long last_drawn { get; set; }
        public long last_drawn_right { get; set; }
        public long last_drawn_wrong { get; set; }
        public int drawing_level { get; set; }
        public long last_pinyin { get; set; }
        public long last_pinyin_right { get; set; }
        public long last_pinyin_wrong { get; set; }
        public int pinyin_level { get; set; }
        public bool added { get; set; }
        public long added_date { get; set; }
        public long drawn_right { get; set; }
        public long drawn_wrong { get; set; }
        public long pinyin_right { get; set; }
        public long pinyin_wrong { get; set; }
        public bool included { get; set; }
        public bool is_current { get; set; }
    }

    public class HistoryDocument
    {
        public int year { get; set; }
        public long day { get; set; }
        public int month { get; set; }
        public double time { get; set; }
        public long pinyin_right { get; set; }
        public long pinyin_wrong { get; set; }
        public long drawn_right { get; set; }
        public long drawn_wrong { get; set; }
    }
}
