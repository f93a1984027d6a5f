using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Aec.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using Path = System.IO.Path;

namespace LabelingAssemblies;

internal static class LabelHandler
{
  private const string ExtensionName = "LabelingAssemblies";
  private const string IsAssemblyLabelKey = "IsAssemblyLabel";
  private const string AssemblyHandleKey = "AssemblyLabel";

  private static void AddExtendedData(NoteLabel label, Handle assemblyHandle)
  {
    // Labels carry a marker flag and the assembly's handle value in their own extension
    // dictionary, so they can be found later without keeping any list of labels.
    using var extensionDictionary = ExtensionDictionary.Get(label, ExtensionName, OpenMode.ForWrite);

    extensionDictionary.Set(IsAssemblyLabelKey, [true]);
    // The handle is stored as its numeric value, which stays the same across save and reopen,
    // unlike an ObjectId.
    extensionDictionary.Set(AssemblyHandleKey, [assemblyHandle.Value]);
  }
}
