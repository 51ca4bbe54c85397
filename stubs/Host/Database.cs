// This machine's IDatabase, modelled on src/Droid/Classes/SQLite_Droid.cs: the dictionary
// database.sl3 is built from the shipped database.sql (where Android unpacks its zip asset) when it
// is missing or a copy is forced; the backup file is Library/db_backup.sql of the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using Chinese.Interfaces;
using SQLite;

namespace Chinese.Host
{
    public class Database : IDatabase
    {
        private readonly string dataFolder;

        public Database(string dataFolder)
        {
            this.dataFolder = dataFolder;
        }

        private string BackupPath => Path.Combine(dataFolder, "Library", "db_backup.sql");

        public string DictionaryPath => Path.Combine(dataFolder, "database.sl3");

        public SQLiteConnection GetDictionaryConnection(bool forceCopy = false)
        {
            if (!File.Exists(DictionaryPath) || forceCopy)
            {
                CopyDatabase();
            }
            return new SQLiteConnection(DictionaryPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.SharedCache, true);
        }

        /// <summary>
        /// Builds the database from the script in a temporary file, then puts it in place.
        /// </summary>
        private void CopyDatabase()
        {
            var script = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "database.sql"));
            var temporary = DictionaryPath + ".tmp";
            if (File.Exists(temporary))
            {
                File.Delete(temporary);
            }
            using (var connection = new SQLiteConnection(temporary, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, true))
            {
                if (SQLitePCL.raw.sqlite3_exec(connection.Handle, script) != SQLitePCL.raw.SQLITE_OK)
                {
                    throw new InvalidOperationException("database.sql: " + SQLitePCL.raw.sqlite3_errmsg(connection.Handle).utf8_to_string());
                }
            }
            File.Copy(temporary, DictionaryPath, true);
            File.Delete(temporary);
        }

        public SQLiteConnection GetSettingsConnection(bool forceCopy)
        {
            var path = Path.Combine(dataFolder, "settings.db3");
            if (forceCopy && File.Exists(path))
            {
                File.Delete(path);
            }
            return new SQLiteConnection(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache, true);
        }

        public void SaveDatabaseToFile(List<string> lines)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(BackupPath));
            File.WriteAllLines(BackupPath, lines);
        }

        public List<string> GetDatabaseFile() => File.Exists(BackupPath) ? new List<string>(File.ReadAllLines(BackupPath)) : new List<string>();

        public void DeleteDatabaseFile()
        {
            if (File.Exists(BackupPath))
            {
                File.Delete(BackupPath);
            }
        }

        public bool DatabaseFileExists() => File.Exists(BackupPath);
    }
}
