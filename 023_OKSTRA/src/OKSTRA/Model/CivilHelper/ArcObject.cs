/*
 * Turns an AutoCAD arc into export geometry. GetSegments casts LineToExport to Arc and wraps the
 * arc in one CircularObject inside a new GeometryInfo.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using OKSTRA.Model.CivilHelper;

namespace OKSTRA.Model.CivilHelper;

internal class ArcObject(DBObject lineToExport) : LinesInfo(lineToExport)
{
    public override GeometryInfo GetSegments(Transaction trans)
    {
        GeometryInfo returnInfo = new();
        var circleArc = (Autodesk.AutoCAD.DatabaseServices.Arc)LineToExport;
        // The third point lies at half the arc length, so it sits on the arc itself between the
        // start and end points.
        CircularObject temp = new(circleArc.StartPoint, circleArc.EndPoint, circleArc.GetPointAtDist(circleArc.Length / 2));
        returnInfo.LineObject.Add(temp);
        return returnInfo;
    }
}
