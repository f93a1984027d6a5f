/*
 * Creates and removes Civil 3D note labels that show assembly names. GenerateLabels places one
 * label per assembly and tags it in an extension dictionary entry with a marker flag and the
 * assembly's handle. DeleteLabels looks for that marker, so it erases only labels tagged this way.
 * Each method works in one transaction committed at the end, then prints the count on the command
 * line.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Aec.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using System.Linq;
using LabelingAssemblies.Properties;
using Path = System.IO.Path;

namespace LabelingAssemblies;

internal static class LabelHandler
{
  /// <summary>
  /// Entry name under which the marker and the handle are stored; AddExtendedData and
  /// IsAssemblyLabel must use the same name and keys.
  /// </summary>
  private const string ExtensionName = "LabelingAssemblies";
  private const string IsAssemblyLabelKey = "IsAssemblyLabel";
  private const string AssemblyHandleKey = "AssemblyLabel";

  /// <summary>
  /// One note label per assembly of the drawing, at its insertion point moved by the offsets, showing
  /// the assembly's name.
  /// </summary>
  public static void GenerateLabels(ObjectId<LabelStyle> styleId, string layerName, double xOffset, double yOffset)
  {
    var database = HostApplicationServices.WorkingDatabase;
    var offset = new Vector3d(xOffset, yOffset, 0);
    var count = 0;
    using var transaction = database.TransactionManager.StartTransaction();
    foreach (ObjectId assemblyId in CivilApplication.ActiveDocument.AssemblyCollection)
    {
      var assembly = (Assembly)transaction.GetObject(assemblyId, OpenMode.ForRead);
      var labelId = NoteLabel.Create(database, assembly.Location + offset, styleId, ObjectId.Null);
      var label = (NoteLabel)transaction.GetObject(labelId, OpenMode.ForWrite);
      label.Layer = layerName;
      // The style's first text component shows the assembly's name.
      var textComponentId = label.GetTextComponentIds().Cast<ObjectId>().FirstOrDefault();
      // FirstOrDefault on an empty list gives ObjectId.Null. A style with no text component
      // therefore leaves the label showing the style's own text.
      if (!textComponentId.IsNull) label.SetTextComponentOverride(textComponentId, assembly.Name);
      AddExtendedData(label, assembly.Handle);
      count++;
    }
    // Commit comes after the loop. If any step throws, the transaction is disposed without a
    // commit and none of the new labels is kept.
    transaction.Commit();
    WriteMessage(Resources.LabelsGeneratedMessage, count);
  }

  /// <summary>
  /// Erases every note label of model space that carries the assembly label marker.
  /// </summary>
  public static void DeleteLabels()
  {
    var database = HostApplicationServices.WorkingDatabase;
    var count = 0;
    using var transaction = database.TransactionManager.StartTransaction();
    // The ids are first copied into a list, so no label is erased while that enumeration is still
    // running.
    foreach (var labelId in database.GetAllObjectIdsOfType<NoteLabel>().ToList())
    {
      var label = labelId.GetObject(transaction, OpenMode.ForRead);
      if (!IsAssemblyLabel(label)) continue;
      // A label is opened for write only once it is known to carry the marker.
      label.UpgradeOpen();
      label.Erase();
      count++;
    }
    transaction.Commit();
    WriteMessage(Resources.LabelsDeletedMessage, count);
  }

  private static bool IsAssemblyLabel(NoteLabel label)
  {
    // Looked up before ExtensionDictionary.Get, which would add the entry to labels of others.
    if (label.ExtensionDictionary.IsNull) return false;
    var dictionary = (DBDictionary)label.ExtensionDictionary.GetObject(OpenMode.ForRead);
    if (!dictionary.Contains(ExtensionName)) return false;
    using var extensionDictionary = ExtensionDictionary.Get(label, ExtensionName, OpenMode.ForRead);
    return extensionDictionary.Get<bool>(IsAssemblyLabelKey);
  }

  private static void WriteMessage(string format, int count)
  {
    // The leading and trailing newlines keep the message on its own command-line line; the count
    // fills the format's first placeholder.
    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor
      .WriteMessage("\n" + string.Format(format, count) + "\n");
  }

  private static void AddExtendedData(NoteLabel label, Handle assemblyHandle)
  {
    using var extensionDictionary = ExtensionDictionary.Get(label, ExtensionName, OpenMode.ForWrite);

    // Each value is passed as a one-element collection. The assembly is stored as its handle's
    // numeric value, not as an ObjectId.
    extensionDictionary.Set(IsAssemblyLabelKey, [true]);
    extensionDictionary.Set(AssemblyHandleKey, [assemblyHandle.Value]);
  }
}
