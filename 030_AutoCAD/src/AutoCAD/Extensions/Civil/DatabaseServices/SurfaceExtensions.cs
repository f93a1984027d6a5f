/*
 * Lists and picks surfaces filtered by type. GetFlagged turns a surface's SurfaceType into a flag
 * so it can be tested against a combined FlaggedSurfaceType mask. GetSurfaceIds applies that test
 * and sorts by name, and PickSurface hands it to the editor as the list source.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.Land;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.EditorInput;
using AutoCAD.Extensions.UI.EditorInput;

namespace AutoCAD.Extensions.Civil.DatabaseServices;

public static class SurfaceExtensions
{
  /// <summary>
  /// Any type not listed here, including TinSurface itself, maps to TinSurface, so such a surface
  /// passes exactly when the mask holds the TinSurface flag.
  /// </summary>
  public static FlaggedSurfaceType GetFlagged(this SurfaceType surfaceType)
  {
    switch (surfaceType)
    {
      case SurfaceType.GridSurface:
        return FlaggedSurfaceType.GridSurface;
      case SurfaceType.GridVolumeSurface:
        return FlaggedSurfaceType.GridVolumeSurface;
      case SurfaceType.TinVolumeSurface:
        return FlaggedSurfaceType.TinVolumeSurface;
      default:
        return FlaggedSurfaceType.TinSurface;
    }
  }

  /// <summary>
  /// The surfaces of the document whose type is one of the allowed types, sorted by name.
  /// </summary>
  public static List<ObjectId<Surface>> GetSurfaceIds(this CivilDocument civilDoc, FlaggedSurfaceType allowedTypes)
  {
    return TransactionHelper.Wrap(ta => civilDoc.GetSurfaceIds().Cast<ObjectId>()
      .Select(id => new ObjectId<Surface>(id))
      .Select(id =>
      {
        using Surface surface = id.GetObject(ta, OpenMode.ForRead);
        // HasFlag is true when the mask contains the surface's flag. For example, with a mask of
        // GridSurface | TinSurface, a TinVolumeSurface gives false and is dropped. The name is
        // read here while the surface is open, so sorting needs no second open.
        return (id, surface.Name, allowed: allowedTypes.HasFlag(surface.SurfaceType.GetFlagged()));
      })
      .Where(s => s.allowed)
      .OrderBy(s => s.Name)
      .Select(s => s.id)
      .ToList());
  }

  /// <summary>
  /// This is an extension on the prompt string, so the call reads as message.PickSurface(types).
  /// </summary>
  public static PromptEntityIdResult<Surface> PickSurface(this string message, FlaggedSurfaceType allowedTypes)
  {
    return Application.DocumentManager.CurrentDocument.Editor
      .GetEntityId<Surface>(message, () => CivilApplication.ActiveDocument.GetSurfaceIds(allowedTypes), "Name");
  }
}
