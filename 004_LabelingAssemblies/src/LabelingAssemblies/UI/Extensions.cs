/*
 * Helpers for the dialog. The form model is kept as XML in the temp folder, one file per type
 * name, and the window's minimum size is fixed.
 */
using System;
using System.Windows;
using System.Xml.Serialization;
using System.IO;
using Path = System.IO.Path;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;

namespace LabelingAssemblies.UI;

internal static class Extensions
{
  public const string FormDataPrefix = "AutoCAD_C3D_";

  public static void ResizeWindow(System.Windows.Window window)
  {
    // The size that SizeToContent produced becomes the minimum. Switching to manual sizing then
    // lets the user enlarge the window but not shrink it below that size.
    window.MinWidth = window.Width;
    window.MinHeight = window.Height;
    window.SizeToContent = SizeToContent.Manual;
  }

  public static void SerializeFormData<T>(this T obj)
  {
    var ser = new XmlSerializer(typeof(T));
    using var sw = new StreamWriter(GetFormDataPath<T>());
    ser.Serialize(sw, obj);
  }

  public static void EraseFormData<T>()
  {
    var fi = new FileInfo(GetFormDataPath<T>());
    if (fi.Exists)
      fi.Delete();
  }

  public static T DeserializeFormData<T>()
  {
    var ser = new XmlSerializer(typeof(T));
    try
    {
      using var sr = new StreamReader(GetFormDataPath<T>());
      return (T)ser.Deserialize(sr);
    }
    catch
    {
      // Any failure, such as a missing file or unreadable XML, yields a new instance, so T needs a
      // parameterless constructor.
      return (T)Activator.CreateInstance(typeof(T));
    }
  }

  /// <summary>
  /// For GenerateAssemblyLabelsModel the file is AutoCAD_C3D_GenerateAssemblyLabelsModel in the
  /// temp folder, with no extension.
  /// </summary>
  public static string GetFormDataPath<T>() => Path.Combine(Path.GetTempPath(), FormDataPrefix + typeof(T).Name);

  public static string GetStyleName(ObjectId<LabelStyle> styleId) => styleId.IsNull ? null : styleId.Object.Name;

}
