// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): the vertices of 2D and 3D polylines as objects
// owned by their polyline (made when a vertex is appended or when the vertices are first walked), closing a 3D
// polyline, a face of three corners, the MText format codes and bounding points.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class Vertex : Entity
    {
        private Point3d _position;
        public Point3d Position { get => _position; set { AssertWriteEnabled(); _position = value; } }
    }

    public class PolylineVertex3d : Vertex
    {
        public PolylineVertex3d() { }
        public PolylineVertex3d(Point3d position) { Position = position; }
    }

    public class Vertex2d : Vertex
    {
        private double _bulge;
        public Vertex2d() { }
        public Vertex2d(Point3d position, double bulge, double startWidth, double endWidth, double tangent) { Position = position; _bulge = bulge; }
        public double Bulge { get => _bulge; set { AssertWriteEnabled(); _bulge = value; } }
    }

    internal static class PolylineVertexObjects
    {
        /// <summary>The vertex objects of a polyline, made from its points where they are missing.</summary>
        internal static List<ObjectId> Of<T>(Curve polyline, List<Point3d> points, System.Func<Point3d, T> make) where T : Vertex
        {
            if (polyline.Database == null) return new List<ObjectId>();
            var owned = polyline.Database.AllObjects.OfType<T>().Where(v => v.OwnerId == polyline.ObjectId && !v.IsErased).ToList();
            if (owned.Count != points.Count)
            {
                foreach (var v in owned) polyline.Database.Remove(v);
                owned = points.Select(make).ToList();
                foreach (var v in owned) polyline.Database.AddObject(v, polyline.ObjectId);
            }
            return owned.Select(v => v.ObjectId).ToList();
        }
    }

    public partial class Polyline3d : IEnumerable
    {
        private bool _closed;

        public new bool Closed { get => _closed || base.Closed; set { AssertWriteEnabled(); _closed = value; } }

        public ObjectId AppendVertex(PolylineVertex3d vertex)
        {
            AssertWriteEnabled();
            _points.Add(vertex.Position);
            return Database != null ? Database.AddObject(vertex, ObjectId) : ObjectId.Null;
        }

        /// <summary>The ids of the vertices in order.</summary>
        public IEnumerator GetEnumerator() => PolylineVertexObjects.Of(this, _points, p => new PolylineVertex3d(p)).GetEnumerator();
    }

    public partial class Polyline2d : IEnumerable
    {
        /// <summary>The elevation of the polyline's plane (its points' Z).</summary>
        public double Elevation => _points.Count > 0 ? _points[0].Z : 0;
        /// <summary>The ids of the vertices in order (straight segments between them).</summary>
        public IEnumerator GetEnumerator() => PolylineVertexObjects.Of(this, _points, p => new Vertex2d(p, 0, 0, 0, 0)).GetEnumerator();
    }

    public partial class Face
    {
        /// <summary>A triangle: the fourth corner is the third.</summary>
        public Face(Point3d v0, Point3d v1, Point3d v2, bool e0, bool e1, bool e2, bool e3) : this(v0, v1, v2, v2, e0, e1, e2, e3) { }
    }

    public partial class MText
    {
        public const string BlockBegin = "{";
        public const string BlockEnd = "}";
        public const string UnderlineOn = "\\L";
        public const string UnderlineOff = "\\l";

        /// <summary>The corners of the text's box: top left, top right, bottom left, bottom right.</summary>
        public Point3dCollection GetBoundingPoints()
        {
            var p = BoundingPoints.ToList();
            double x0 = p[0].X, y0 = p[0].Y, x1 = p[1].X, y1 = p[1].Y, z = Location.Z;
            return new Point3dCollection(new[] { new Point3d(x0, y1, z), new Point3d(x1, y1, z), new Point3d(x0, y0, z), new Point3d(x1, y0, z) });
        }
    }
}
