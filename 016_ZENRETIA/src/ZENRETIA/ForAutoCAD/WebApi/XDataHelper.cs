/*
 * Keeps BIM keys as name and key string pairs in the xdata of AutoCAD objects, each call in its
 * own transaction. SetBIMKeys registers the application if needed, then writes its name followed
 * by the pairs. GetBIMKeys skips that name and pairs the rest, and HasBIMKey tests the key stored
 * under the empty name.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZENRETIA.ForAutoCAD.WebApi;

/// <summary>
/// The BIM keys in an object's xdata of application "ZENRETIA": name and key strings in turn.
/// </summary>
public static class XDataHelper
{
    public const string AppName = "ZENRETIA";

    public static bool HasBIMKey(ObjectId objectId, out BIMKeyDictionary bimKeys)
    {
        bimKeys = objectId.GetBIMKeys();
        return !string.IsNullOrEmpty(bimKeys[string.Empty]);
    }

    public static BIMKeyDictionary GetBIMKeys(this ObjectId objectId)
    {
        using var ta = objectId.Database.TransactionManager.StartTransaction();
        // An object with no xdata for this application gives an empty list; every value after the
        // application name is cast to string.
        var values = ta.GetObject(objectId, OpenMode.ForRead).GetXDataForApplication(AppName)?.AsArray().Skip(1).Select(value => (string)value.Value).ToList()
            ?? new List<string>();
        ta.Commit();
        // An odd count drops the last string: five strings give the pairs (0, 1) and (2, 3).
        return new BIMKeyDictionary(Enumerable.Range(0, values.Count / 2).Select(i => (values[2 * i], values[2 * i + 1])));
    }

    public static void SetBIMKeys(this ObjectId objectId, BIMKeyDictionary bimKeys)
    {
        using var ta = objectId.Database.TransactionManager.StartTransaction();
        var regApps = (RegAppTable)ta.GetObject(objectId.Database.RegAppTableId, OpenMode.ForRead);
        // Xdata that names an unregistered application cannot be set.
        if (!regApps.Has(AppName))
        {
            regApps.UpgradeOpen();
            var regApp = new RegAppTableRecord { Name = AppName };
            regApps.Add(regApp);
            ta.AddNewlyCreatedDBObject(regApp, true);
        }

        var values = new List<TypedValue> { new((int)DxfCode.ExtendedDataRegAppName, AppName) };
        foreach (var (name, bimKey) in bimKeys)
        {
            values.Add(new((int)DxfCode.ExtendedDataAsciiString, name));
            values.Add(new((int)DxfCode.ExtendedDataAsciiString, bimKey ?? string.Empty));
        }
        ta.GetObject(objectId, OpenMode.ForWrite).XData = new ResultBuffer(values.ToArray());
        ta.Commit();
    }
}
