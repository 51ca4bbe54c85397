/*
 * Holds the hooks a platform supplies for cloud storage: status flags and a URL, delegates for
 * checking, loading and saving, and callback slots that receive load and save results.
 */
using System;
using System.Threading.Tasks;

namespace Chinese
{
    public class Cloud
    {
        //Variables
        public bool CheckingForiCloud { get; set; }
        public bool HasiCloud { get; set; }
        public string iCloudUrl { get; set; }

        //Functions
        public Func<Task<bool>> CheckCloudAvailable { get; set; }
        public Action<bool> LoadData { get; set; }
        public Action<string, string> SaveData { get; set; }

        //Events
        public Action<string> DataLoaded { get; set; }
        public Action<bool> DataSaved { get; set; }
    }
}
