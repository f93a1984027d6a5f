using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace AutoCAD.Extensions.Civil.ApplicationServices.Tag;

public static class CivilDocumentExtensions
{
  /// <summary>
  /// Every alignment of the document, of any type and with or without a corridor.
  /// </summary>
  public static List<ObjectId<Alignment>> GetAllAlignments(this CivilDocument civilDoc)
  {
    return civilDoc.GetAllAlignments(false, FlaggedAlignmentType.All);
  }
}
