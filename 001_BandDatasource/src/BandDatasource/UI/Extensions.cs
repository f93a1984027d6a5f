/*
 * Helpers for the dialogs. One fixes a window's minimum size, and the rest store, read and delete
 * a typed object as XML in the temp folder, one file per type.
 */
using System;
using System.IO;
using System.Windows;
using System.Xml.Serialization;

namespace BandDatasource.UI
{
    internal static class Extensions
    {
        public const string FormDataPrefix = "AutoCAD_C3D_";

        public static void ResizeWindow(Window window)
        {
            // The current size becomes the minimum, and sizing switches to manual so the user can
            // enlarge the window.
            window.MinWidth = window.Width;
            window.MinHeight = window.Height;
            window.SizeToContent = SizeToContent.Manual;
        }

        public static void SerializeFormData<T>(this T obj)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StreamWriter writer = new StreamWriter(GetFormDataPath<T>()))
            {
                serializer.Serialize(writer, obj);
            }
        }

        public static void EraseFormData<T>()
        {
            var fi = new FileInfo(GetFormDataPath<T>());
            if (fi.Exists)
            {
                fi.Delete();
            }
        }

        public static T DeserializeFormData<T>()
        {
            XmlSerializer deserializer = new XmlSerializer(typeof(T));
            try
            {
                using (StreamReader reader = new StreamReader(GetFormDataPath<T>()))
                {
                    return (T)deserializer.Deserialize(reader);
                }
            }
            catch
            {
                return (T)Activator.CreateInstance(typeof(T));
            }
        }

        public static string GetFormDataPath<T>()
        {
            // For AssigningDatasourcesModel this is the temp folder joined with
            // AutoCAD_C3D_AssigningDatasourcesModel, with no extension.
            return Path.Combine(Path.GetTempPath(), FormDataPrefix + typeof(T).Name);
        }
    }
}
