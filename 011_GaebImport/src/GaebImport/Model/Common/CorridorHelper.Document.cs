/*
 * Supplies the active document and its database to the corridor code, and reads an assembly's name
 * by its id inside the caller's transaction.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace GaebImport.Model.Common;

public partial class CorridorHelper
{
    /// <summary>The active document, whose corridors the outline is read from.</summary>
    private static Document LocalDoc => Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

    private static Database LocalDb => LocalDoc.Database;

    /// <summary>
    /// The caller's transaction must still be open, and the id must belong to an Assembly or the
    /// cast throws.
    /// </summary>
    private static string GetAssemblyNameByID(Transaction ta, ObjectId AssemblyId)
    {
        return ((Assembly)ta.GetObject(AssemblyId, OpenMode.ForRead)).Name;
    }
}
