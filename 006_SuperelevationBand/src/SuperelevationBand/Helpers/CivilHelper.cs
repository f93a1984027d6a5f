/*
 * Flattens a four-cornered 3D face into a closed 2D polyline.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.Geometry;
using System.Collections.Generic;
namespace SuperelevationBand.Helpers
{
    public partial class CivilHelper
    {
        public static Polyline ConvertFaceToPolyline(Face face, Transaction ta)
        {
            List<double> elevations = new List<double>();
            var polyline = new Polyline();
            // Each corner's Z is dropped, and zero bulge and widths give straight, thin edges. The
            // polyline is new and not in any database, so the caller has to add it to one or
            // dispose it.
            polyline.AddVertexAt(0, face.GetVertexAt(0).To2d(), 0, 0, 0);
            polyline.AddVertexAt(1, face.GetVertexAt(1).To2d(), 0, 0, 0);
            polyline.AddVertexAt(2, face.GetVertexAt(2).To2d(), 0, 0, 0);
            polyline.AddVertexAt(3, face.GetVertexAt(3).To2d(), 0, 0, 0);
            polyline.Closed = true;
            return polyline;
        }
    }
}
