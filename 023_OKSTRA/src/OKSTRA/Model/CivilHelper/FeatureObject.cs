/*
 * Exports a Civil 3D feature line by taking its BaseCurve, letting GetLineInfo pick the LinesInfo
 * for that curve, and returning that object's segments.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace OKSTRA.Model.CivilHelper;

internal class FeatureObject(DBObject lineToExport) : LinesInfo(lineToExport)
{
    public override GeometryInfo GetSegments(Transaction trans)
    {
        var featureLineToExport = (Autodesk.Civil.DatabaseServices.FeatureLine)LineToExport;
        LinesInfo temp = GetLineInfo(featureLineToExport.BaseCurve);
        return temp.GetSegments(trans);
    }
}
