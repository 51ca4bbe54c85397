using System.Collections.Generic;
using SQLite;

namespace Chinese.Interfaces
{
    /// <summary>
    /// The dictionary database (which also holds the user's progress) and the backup file used
    /// while it is replaced. Droid/Classes/SQLite_Droid.cs implements it on Android.
    /// </summary>
    public interface IDatabase
    {
        SQLiteConnection GetDictionaryConnection(bool forceCopy = false);
        SQLiteConnection GetSettingsConnection(bool forceCopy);
        void SaveDatabaseToFile(List<string> lines);
        List<string> GetDatabaseFile();
        void DeleteDatabaseFile();
        bool DatabaseFileExists();
    }
}
