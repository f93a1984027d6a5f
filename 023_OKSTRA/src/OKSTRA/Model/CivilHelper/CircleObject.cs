/*
 * Turns a full AutoCAD circle into export geometry made of two CircularObject half arcs, because a
 * circle's start and end points coincide.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using OKSTRA.Model.CivilHelper;

namespace OKSTRA.Model.CivilHelper;

internal class CircleObject(DBObject lineToExport) : LinesInfo(lineToExport)
{
    public override GeometryInfo GetSegments(Transaction trans)
    {
        GeometryInfo returnInfo = new();
        var circle = (Autodesk.AutoCAD.DatabaseServices.Circle)LineToExport;
        // Circle parameters are angles in radians. This half runs from parameter 0 to π through
        // π/2, and the next runs from π to 2π through 3π/2, so together they cover the circle
        // once.
        returnInfo.LineObject.Add(new CircularObject(circle.GetPointAtParameter(0), circle.GetPointAtParameter(Math.PI), circle.GetPointAtParameter(Math.PI / 2)));
        returnInfo.LineObject.Add(new CircularObject(circle.GetPointAtParameter(Math.PI), circle.GetPointAtParameter(2 * Math.PI), circle.GetPointAtParameter(3 * Math.PI / 2)));
        return returnInfo;
    }
}
