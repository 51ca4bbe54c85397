/*
 * Provides Android SQLite connections and a line-based backup file, all under the personal folder.
 * The dictionary database ships as a zipped asset. CopyDatabases unpacks it on first use or on
 * request, before GetDictionaryConnection opens it read-write without the create flag. The
 * settings database is created empty when it is absent, or when forced, which deletes the old file
 * first. The backup methods save, read, check and delete a single text file, db_backup.sql, in a
 * Library subfolder, with one list entry per line.
 */
using System;
using SQLite;
using System.IO;
using System.Collections.Generic;
using System.IO.Compression;
using Chinese.Interfaces;

namespace Chinese.Droid.Classes
{
    public class SQLite_Droid : IDatabase
    {
        /// <summary>
        /// A forceCopy of true replaces the existing dictionary with the bundled copy, discarding
        /// any writes made to it.
        /// </summary>
        public SQLiteConnection GetDictionaryConnection(bool forceCopy)
        {
            var db = "database.sl3";

            CopyDatabases(db, forceCopy);

            var path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), db);
            // Opens without the Create flag, relying on CopyDatabases to have put the file in
            // place; the final true stores DateTime values as ticks.
            return new SQLiteConnection(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.SharedCache, true);
        }

        /// <summary>
        /// Copies the asset named db plus ".zip" to a temporary file, extracts it beside that file
        /// and deletes the temporary zip. This is skipped when the database already exists and no
        /// copy is forced.
        /// </summary>
        private void CopyDatabases(string db, bool forceCopy)
        { 
            var docFolder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
            if (!File.Exists(Path.Combine(docFolder, db)) | forceCopy)
            {
                var dbfile = MainActivity.Instance.GetAsset(db + ".zip");
                var tempZip = Path.Combine(docFolder, db + ".zip");

                if (File.Exists(tempZip))
                    File.Delete(tempZip);

                using (var outputStream = new FileStream(tempZip, FileMode.OpenOrCreate))
                {
                    var buffer = new byte[1024];
                    var length = buffer.Length;
                    int bytes;

                    while ((bytes = dbfile.Read(buffer, 0, length)) > 0)
                        outputStream.Write(buffer, 0, bytes);

                    outputStream.Flush();
                    outputStream.Close();
                    dbfile.Close();

                    // overwriteFiles: true lets a forced copy replace the existing database in
                    // place.
                    ZipFile.ExtractToDirectory(tempZip, docFolder, overwriteFiles: true);
                    File.Delete(tempZip);
                }
            }
        }

        /// <summary>
        /// Returns a connection to settings.db3. With forceCopy the old file is deleted first, so
        /// every stored setting is lost and the caller gets an empty database.
        /// </summary>
        public SQLiteConnection GetSettingsConnection(bool forceCopy)
        {
            var db = "settings.db3";

            var path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), db);
            var exists = System.IO.File.Exists(path);

            SQLiteConnection conn = null;
            if (!exists | forceCopy)
            {
                if (exists)
                {
                    System.IO.File.Delete(path);
                }

                // The Create flag is used only in this branch, where the file is known not to
                // exist.
                conn = new SQLiteConnection(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache, true);
            }
            else
            {
                conn = new SQLiteConnection(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.SharedCache, true);
            }

            return conn;
        }

        /// <summary>
        /// Rewrites the backup from scratch: any existing file is deleted first, so no old lines
        /// remain, and an empty list leaves an empty file.
        /// </summary>
        public void SaveDatabaseToFile(List<string> lines)
        {
            var file = "db_backup.sql";
            var folder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Library");

            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            var path = Path.Combine(folder, file);

            if (File.Exists(path))
                File.Delete(path);

            using (var writer = new StreamWriter(path))
            {
                foreach (var line in lines)
                    writer.WriteLine(line);
            }
        }

        /// <summary>
        /// Returns an empty list when the folder or file is missing, so callers need
        /// DatabaseFileExists to tell an absent backup from an empty one.
        /// </summary>
        public List<string> GetDatabaseFile()
        {
            var lines = new List<string>();
            var file = "db_backup.sql";
            var folder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Library");

            if (!Directory.Exists(folder))
                return lines;

            var path = Path.Combine(folder, file);
            if (File.Exists(path))
            {
                using (var reader = new StreamReader(path))
                {
                    // Peek returns -1 only at end of stream, so every line is read, including a
                    // last line without a newline.
                    while (reader.Peek() != -1)
                        lines.Add(reader.ReadLine());
                }
            }

            return lines;
        }

        /// <summary>
        /// A missing folder or file is not an error; the call simply returns.
        /// </summary>
        public void DeleteDatabaseFile()
        {
            var file = "db_backup.sql";
            var folder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Library");

            if (!Directory.Exists(folder))
                return;

            var path = Path.Combine(folder, file);

            if (File.Exists(path))
                File.Delete(path);
        }

        public bool DatabaseFileExists()
        {
            var file = "db_backup.sql";
            var folder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Library");

            if (!Directory.Exists(folder))
                return false;

            var path = Path.Combine(folder, file);

            if (File.Exists(path))
                return true;

            return false;
        }
    }
}
