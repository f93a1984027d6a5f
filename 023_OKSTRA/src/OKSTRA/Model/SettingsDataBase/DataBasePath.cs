/*
 * Works out where the settings SQLite file lives and records that folder in the saved application
 * settings. With no folder given, it uses an Autodesk\OKSTRA folder under the user's
 * application-data directory and creates it if needed; otherwise it uses the given folder.
 * IsDBExist checks the disk again on every read.
 */
using OKSTRA.Model.SettingsDataBase;
using OKSTRA.Model.Properties;
using System;
using System.IO;

namespace OKSTRA.Model.SettingsDataBase
{
    public class DataBasePath
    {
        private const string dbName = "OkstraSettings.sqlite";
        public DirectoryInfo? directoryDB { get; set; }
        public string? DbPath { get; set; }
        public bool IsDBExist
        {
            get
            {
                // File.Exists returns false for a null or empty path, so an unset DbPath reads as
                // no database.
                return File.Exists(DbPath);
            }
        }
        public DataBasePath(string? directory) {
            // Both null and "" fall back to the default folder.
            if (string.IsNullOrEmpty(directory))
            {
                AppDataPath();
            }
            else
            {
                NewAppData(directory);
            }
        }
        private void AppDataPath()
        {
            string appDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Autodesk\OKSTRA");
            // appDataの場所を定義する
            if (!Directory.Exists(appDataFolder))
            {
                // Directoryがない場合は生成する
                Directory.CreateDirectory(appDataFolder);
            }
            directoryDB = new DirectoryInfo(appDataFolder);
            DbPath = Path.Combine(appDataFolder, dbName);
            Settings.Default.DirectoryDB = directoryDB.FullName;
            Settings.Default.Save();
        }

        /// <summary>
        /// The given folder is not checked or created here, unlike the default folder, and it still
        /// overwrites the saved DirectoryDB setting.
        /// </summary>
        private void NewAppData(string directory)
        {
            directoryDB = new DirectoryInfo(directory);
            DbPath = Path.Combine(directory, dbName);
            Settings.Default.DirectoryDB = directoryDB.FullName;
            Settings.Default.Save();
        }
    }
}
