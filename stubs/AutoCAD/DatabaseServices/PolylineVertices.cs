// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): the vertices of old-style 2D / 3D polylines,
// which the code reads as objects owned by the polyline (enumerating a polyline gives their ids).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Vertex2d : Entity
    {
        private Point3d _position;
        public Point3d Position { get => _position; set { AssertWriteEnabled(); _position = value; } }
    }

    public class PolylineVertex3d : Entity
    {
        private Point3d _position;
        public Point3d Position { get => _position; set { AssertWriteEnabled(); _position = value; } }
    }

    internal static class PolylineVertices
    {
        /// <summary>The ids of the vertex objects the polyline owns, made from its points the first time.</summary>
        internal static IEnumerator Of<T>(Curve polyline, List<Point3d> points, System.Func<Point3d, T> create) where T : Entity
        {
            var db = polyline._database;
            var ids = db._objects.Values.OfType<T>().Where(v => v._owner == polyline.ObjectId && !v._erased).Select(v => v.ObjectId).ToList();
            if (ids.Count == 0)
                foreach (var point in points)
                {
                    var vertex = create(point);
                    ids.Add(db.AddObject(vertex, polyline.ObjectId));
                    vertex._writeEnabled = false;
                }
            return ids.GetEnumerator();
        }
    }

    public partial class Polyline2d : IEnumerable
    {
        /// <summary>The elevation of the polyline's plane (its points' Z).</summary>
        public double Elevation => _points.Count > 0 ? _points[0].Z : 0;
        public IEnumerator GetEnumerator() => PolylineVertices.Of(this, _points, p => new Vertex2d { Position = p });
    }

    public partial class Polyline3d : IEnumerable
    {
        public IEnumerator GetEnumerator() => PolylineVertices.Of(this, _points, p => new PolylineVertex3d { Position = p });
    }
}
