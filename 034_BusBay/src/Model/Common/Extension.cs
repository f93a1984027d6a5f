using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;

namespace BusBay.Model.Common
{
    public static class Extension
    {
        /// <summary>
        /// Rounds the corner at the vertex with an arc of the radius: the vertex moves back to where the arc
        /// leaves the incoming segment, and a vertex is inserted after it where the arc meets the outgoing one.
        /// clockwise gives the arc's turn (a negative bulge).
        /// </summary>
        public static void FilletAt(Polyline polyline, int index, double radius, bool clockwise)
        {
            var before = polyline.GetPoint2dAt(index - 1);
            var corner = polyline.GetPoint2dAt(index);
            var after = polyline.GetPoint2dAt(index + 1);
            var incoming = before.GetVectorTo(corner).GetNormal();
            var outgoing = corner.GetVectorTo(after).GetNormal();
            double deflection = incoming.GetAngleTo(outgoing);
            double tangent = radius * Math.Tan(deflection / 2);
            double bulge = (clockwise ? -1 : 1) * Math.Tan(deflection / 4);
            polyline.AddVertexAt(index + 1, corner + outgoing * tangent, polyline.GetBulgeAt(index), 0, 0);
            polyline.SetPointAt(index, corner - incoming * tangent);
            polyline.SetBulgeAt(index, bulge);
        }
    }
}
