/*
 * Converts an old-style 2D polyline into one StraightLine whose vertices are the positions of its
 * Vertex2d objects, read in order through the transaction.
 */
using Autodesk.AutoCAD.DatabaseServices;
using OKSTRA.Model.CivilHelper;

namespace OKSTRA.Model.CivilHelper;

internal class Poly2dObject(DBObject lineToExport) : LinesInfo(lineToExport)
{
    public override GeometryInfo GetSegments(Transaction ta)
    {
        GeometryInfo returnInfo = new();
        var polyLine2d = (Polyline2d)LineToExport;
        StraightLine straightLine = new();

        foreach (ObjectId vId in polyLine2d)
        {
            var vtx = (Vertex2d)ta.GetObject(vId, OpenMode.ForRead);
            straightLine.Vertices.Add(new Autodesk.AutoCAD.Geometry.Point3d(vtx.Position.X, vtx.Position.Y, vtx.Position.Z));
        }

        // A closed polyline repeats its first vertex at the end, so vertices A, B, C become A, B,
        // C, A and the closing edge is kept.
        if (polyLine2d.Closed)
        {
            straightLine.Vertices.Add(straightLine.Vertices.First());
        }

        returnInfo.LineObject.Add(straightLine);
        return returnInfo;
    }
}
