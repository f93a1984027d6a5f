/*
 * Shared helpers for the dialogs: file open and save pickers that start in a fitting folder, a
 * window sizing helper, and XML persistence of dialog models as form data in the temp folder. Each
 * model type T gets its own file, named from FormDataPrefix plus the type name. As a result,
 * SerializeFormData, DeserializeFormData and EraseFormData for the same T address the same file.
 * Deserialization falls back to a new instance when that file is missing or unreadable, so a first
 * run or an erased file starts from defaults.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Microsoft.Win32;
using SightDistances.Model;
using SightDistances.Properties;
using System;
using System.IO;
using System.Windows;
using System.Xml.Serialization;

namespace SightDistances.UI
{
    public static class Extensions
    {
        public const string DWGFilter = "(*.dwg)|*.dwg";
        public const string LayerFilter = "(*.las)|*.las";
        public const string TxtFilter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
        public const string TxtExtension = ".txt";
        public const string FormDataPrefix = "AutoCAD_C3D_";

        /// <summary>
        /// Returns the chosen path, or the passed-in name unchanged when the user cancels, so
        /// callers see a cancel as no change rather than as an empty result.
        /// </summary>
        public static string OpenDialog(string file)
        {
            OpenFileDialog dlg = new() { Multiselect = false };
            dlg.Filter = TxtFilter;
            dlg.InitialDirectory = GetInitialDirectory(file);
            if ((bool)dlg.ShowDialog())
                return dlg.FileName;
            return file;
        }

        /// <summary>
        /// Unlike OpenDialog, this picker and the two below preselect the given file name and
        /// return an empty string when cancelled.
        /// </summary>
        public static string OpenDrawingDialog(string file)
        {
            OpenFileDialog dlg = new() { FileName = file, Filter = DWGFilter };
            dlg.InitialDirectory = GetInitialDirectory(file);

            if ((bool)dlg.ShowDialog())
                return dlg.FileName;
            return string.Empty;
        }

        public static string OpenLayerDialog(string file)
        {
            OpenFileDialog dlg = new() { FileName = file, Filter = LayerFilter };
            dlg.InitialDirectory = GetInitialDirectory(file);

            if ((bool)dlg.ShowDialog())
                return dlg.FileName;
            return string.Empty;
        }

        public static string OpenSightDistanceDialog(string file)
        {
            OpenFileDialog dlg = new() { FileName = file, Filter = "Sichtweitendatei (*.txt;*xml)|*.txt;*xml|Alle Dateien (*.*)|*.*" };
            dlg.InitialDirectory = GetInitialDirectory(file);

            if ((bool)dlg.ShowDialog())
                return dlg.FileName;
            return string.Empty;
        }

        public static string GetInitialDirectory(string file)
        {
            // The folder of the given file is tried first, and a null or invalid path throws and
            // falls through. Next comes the folder of the active drawing if it has been saved
            // under a name, and otherwise My Documents.
            try
            {
                FileInfo f = new(file);
                return f.Directory.FullName; ;
            }
            catch { }

            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc.IsNamedDrawing)
                return new FileInfo(doc.Name).DirectoryName;

            return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        public static void ResizeWindow(this Window window)
        {
            // Fixes the current size as the minimum so the window can grow but never shrink below
            // its first layout; call it once the window has been sized, as the Loaded handlers do.
            window.MinWidth = window.Width;
            window.MinHeight = window.Height;
        }

        /// <summary>
        /// Like OpenDialog, returns the input name when cancelled; DefaultExt appends .txt when the
        /// user types a name without an extension.
        /// </summary>
        public static string SaveDialog(string file)
        {
            SaveFileDialog dlg = new() { FileName = file, DefaultExt = TxtExtension, Filter = TxtFilter };

            if ((bool)dlg.ShowDialog())
                return dlg.FileName;
            return file;
        }
        public static void SerializeFormData<T>(this T obj)
        {
            var writer = new XmlSerializer(typeof(T));

            // StreamWriter replaces any earlier form data stored for the same type.
            using (var sw = new StreamWriter(GetFormDataPath<T>()))
            {
                writer.Serialize(sw, obj);
            }
        }

        public static void EraseFormData<T>()
        {
            var fileInfo = new FileInfo(GetFormDataPath<T>());
            if (fileInfo.Exists)
                fileInfo.Delete();
        }

        public static T DeserializeFormData<T>()
        {
            var reader = new XmlSerializer(typeof(T));

            try
            {
                using (var sw = new StreamReader(GetFormDataPath<T>()))
                {
                    return (T)reader.Deserialize(sw);
                }
            }
            catch
            {
                // Any failure, including a missing file or XML that no longer matches the type,
                // yields a new default instance; T needs a public parameterless constructor for
                // this and for XmlSerializer.
                return (T)Activator.CreateInstance(typeof(T));
            }
        }

        /// <summary>
        /// For example, CreateTrianglesModel maps to the temp folder plus
        /// AutoCAD_C3D_CreateTrianglesModel, with no extension.
        /// </summary>
        public static string GetFormDataPath<T>()
                => Path.Combine(Path.GetTempPath(), FormDataPrefix + typeof(T).Name);

        public static void ShowIfInvalidCKMessage()
        {
            // The warning appears only when the resource directory does not exist.
            if (!SightDistances.Extensions.GetResourceDirectory().Exists)
                MessageBox.Show(Resources.ErrorInvalidCK, Resources.TitleSD, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
