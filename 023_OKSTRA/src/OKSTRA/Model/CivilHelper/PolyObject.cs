/*
 * Converts a lightweight AutoCAD polyline into export geometry by passing it to
 * GeometryInfo.GetPolylineSegments, whose result replaces the new object's LineObject list.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using OKSTRA.Model.CivilHelper;

namespace OKSTRA.Model.CivilHelper;

internal class PolyObject(DBObject lineToExport) : LinesInfo(lineToExport)
{
    public override GeometryInfo GetSegments(Transaction trans)
    {
        var poliToExport = (Autodesk.AutoCAD.DatabaseServices.Polyline)LineToExport;
        GeometryInfo returnInfo = new();
        returnInfo.LineObject = returnInfo.GetPolylineSegments(poliToExport);
        return returnInfo;
    }
}
