/*
 * Lists the corridors of a Civil document in name order and lets the user pick one. PickCorridor
 * passes GetAllCorridorsFromActiveDwg as the list source to the editor's GetEntityId, so the list
 * reflects the active drawing when it is requested.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.EditorInput;
using AutoCAD.Extensions.UI.EditorInput;

namespace AutoCAD.Extensions.Civil.DatabaseServices;

public static class CorridorExtensions
{
  /// <summary>
  /// The corridors of the document, sorted by name.
  /// </summary>
  public static List<ObjectId<Corridor>> GetAllCorridors(this CivilDocument civilDoc)
  {
    return TransactionHelper.Wrap(ta => civilDoc.CorridorCollection
      .Select(id => new ObjectId<Corridor>(id))
      .OrderBy(id =>
      {
        using Corridor corridor = id.GetObject(ta, OpenMode.ForRead);
        return corridor.Name;
      })
      .ToList());
  }

  public static List<ObjectId<Corridor>> GetAllCorridorsFromActiveDwg()
  {
    return GetAllCorridors(CivilApplication.ActiveDocument);
  }

  public static PromptEntityIdResult<Corridor> PickCorridor(string message)
  {
    return Application.DocumentManager.CurrentDocument.Editor
      .GetEntityId<Corridor>(message, GetAllCorridorsFromActiveDwg, "Name");
  }
}
