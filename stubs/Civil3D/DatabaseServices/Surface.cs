// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices): surfaces. A TIN surface is its points; its
// triangles are their Delaunay triangulation, elevations inside a triangle are interpolated on its plane.
// The elevation analysis (ranges and colours) is kept with the surface; surface labels are entities at a point.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil
{
    public enum TextJustificationType { Left = 1, Center = 2, Right = 3, MiddleCenter = 5, BottomLeft = 7 }
}

namespace Autodesk.Civil.Land
{
    public enum SurfaceType { TinSurface = 0, GridSurface = 1, TinVolumeSurface = 2, GridVolumeSurface = 3 }
}

namespace Autodesk.Civil.DatabaseServices
{
    public abstract class Surface : Feature
    {
        public abstract Autodesk.Civil.Land.SurfaceType SurfaceType { get; }

        private List<SurfaceAnalysisElevationData> _elevationAnalysis = new List<SurfaceAnalysisElevationData>();

        public SurfaceAnalysis Analysis => new SurfaceAnalysis(this);

        internal List<SurfaceAnalysisElevationData> ElevationAnalysis { get => _elevationAnalysis; set { AssertWriteEnabled(); _elevationAnalysis = value; } }

        public abstract double FindElevationAtXY(double x, double y);
    }

    public class SurfaceAnalysis
    {
        private readonly Surface _surface;
        internal SurfaceAnalysis(Surface surface) { _surface = surface; }
        public SurfaceAnalysisElevationData[] GetElevationData() => _surface.ElevationAnalysis.Select(d => new SurfaceAnalysisElevationData(d.MinimumElevation, d.MaximumElevation, d.Scheme)).ToArray();
        public void SetElevationData(SurfaceAnalysisElevationData[] data) => _surface.ElevationAnalysis = data.Select(d => new SurfaceAnalysisElevationData(d.MinimumElevation, d.MaximumElevation, d.Scheme)).ToList();
    }

    public class SurfaceAnalysisElevationData
    {
        private SurfaceAnalysisElevationData() { }
        public SurfaceAnalysisElevationData(double minimumElevation, double maximumElevation, Color scheme)
        {
            MinimumElevation = minimumElevation; MaximumElevation = maximumElevation; Scheme = scheme;
        }
        public double MinimumElevation { get; set; }
        public double MaximumElevation { get; set; }
        public Color Scheme { get; set; }
    }

    public partial class TinSurface : Surface
    {
        private List<Point3d> _points = new List<Point3d>();

        public override Autodesk.Civil.Land.SurfaceType SurfaceType => Autodesk.Civil.Land.SurfaceType.TinSurface;

        public static ObjectId Create(Database database, string surfaceName)
            => CivilDb.AppendToModelSpace(database, new TinSurface { Name = surfaceName });

        public void AddVertices(Point3dCollection locations)
        {
            AssertWriteEnabled();
            foreach (Point3d p in locations) _points.Add(p);
        }

        /// <summary>Present from Civil 3D 2020.1 on; 013 only looks it up (its version check), so solids are not made here.</summary>
        public ObjectIdCollection CreateSolidsAtDepth(double depth, string layerName, Color color) => throw new NotSupportedException("Solids from a surface are not made by the stand-in.");

        public TinSurfaceVertexCollection Vertices => new TinSurfaceVertexCollection(_points.Select(p => new TinSurfaceVertex(p)));

        public TinSurfaceTriangleCollection Triangles
        {
            get
            {
                var vertices = _points.Select(p => new TinSurfaceVertex(p)).ToList();
                return new TinSurfaceTriangleCollection(Triangulate().Select(t => new TinSurfaceTriangle(vertices[t[0]], vertices[t[1]], vertices[t[2]])));
            }
        }

        /// <summary>
        /// The flag is ignored and every triangle is returned, since this stub has no hidden
        /// triangles; Civil 3D leaves hidden triangles out when the flag is false.
        /// </summary>
        public TinSurfaceTriangleCollection GetTriangles(bool includeHiddenTriangles) => Triangles;

        public override double FindElevationAtXY(double x, double y)
        {
            foreach (var t in Triangulate())
            {
                Point3d a = _points[t[0]], b = _points[t[1]], c = _points[t[2]];
                double det = (b.Y - c.Y) * (a.X - c.X) + (c.X - b.X) * (a.Y - c.Y);
                double l1 = ((b.Y - c.Y) * (x - c.X) + (c.X - b.X) * (y - c.Y)) / det;
                double l2 = ((c.Y - a.Y) * (x - c.X) + (a.X - c.X) * (y - c.Y)) / det;
                double l3 = 1 - l1 - l2;
                if (l1 >= -1e-9 && l2 >= -1e-9 && l3 >= -1e-9) return l1 * a.Z + l2 * b.Z + l3 * c.Z;
            }
            throw new PointNotOnEntityException("The point is outside the surface.");
        }

        protected override IEnumerable<Point3d> BoundingPoints => _points;

        /// <summary>Delaunay triangles (Bowyer-Watson) of the points, as index triples, counter-clockwise.</summary>
        private List<int[]> Triangulate()
        {
            var pts = _points.Select(p => new Point2d(p.X, p.Y)).ToList();
            int n = pts.Count;
            if (n < 3) return new List<int[]>();
            double minX = pts.Min(p => p.X), minY = pts.Min(p => p.Y), maxX = pts.Max(p => p.X), maxY = pts.Max(p => p.Y);
            double d = Math.Max(maxX - minX, maxY - minY) * 20 + 1, mx = (minX + maxX) / 2, my = (minY + maxY) / 2;
            pts.Add(new Point2d(mx - d, my - d)); pts.Add(new Point2d(mx + d, my - d)); pts.Add(new Point2d(mx, my + d));
            var tris = new List<int[]> { new[] { n, n + 1, n + 2 } };
            for (int i = 0; i < n; i++)
            {
                var p = pts[i];
                var bad = tris.Where(t => InCircle(pts[t[0]], pts[t[1]], pts[t[2]], p)).ToList();
                var edges = bad.SelectMany(t => new[] { (t[0], t[1]), (t[1], t[2]), (t[2], t[0]) }).ToList();
                var boundary = edges.Where(e => edges.Count(o => o.Item1 == e.Item2 && o.Item2 == e.Item1) == 0).ToList();
                tris.RemoveAll(bad.Contains);
                foreach (var e in boundary) tris.Add(new[] { e.Item1, e.Item2, i });
            }
            return tris.Where(t => t.All(k => k < n) && Math.Abs(Cross(pts[t[0]], pts[t[1]], pts[t[2]])) > 1e-12).ToList();
        }

        private static double Cross(Point2d a, Point2d b, Point2d c) => (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);

        private static bool InCircle(Point2d a, Point2d b, Point2d c, Point2d p)
        {
            if (Cross(a, b, c) < 0) { var t = b; b = c; c = t; }
            double ax = a.X - p.X, ay = a.Y - p.Y, bx = b.X - p.X, by = b.Y - p.Y, cx = c.X - p.X, cy = c.Y - p.Y;
            return (ax * ax + ay * ay) * (bx * cy - cx * by) - (bx * bx + by * by) * (ax * cy - cx * ay) + (cx * cx + cy * cy) * (ax * by - bx * ay) > 1e-12;
        }
    }

    public partial class TinSurfaceVertex
    {
        internal TinSurfaceVertex(Point3d location) { Location = location; }
        public Point3d Location { get; }
    }

    public class TinSurfaceEdge
    {
        internal TinSurfaceEdge(TinSurfaceVertex v1, TinSurfaceVertex v2) { Vertex1 = v1; Vertex2 = v2; }
        public TinSurfaceVertex Vertex1 { get; }
        public TinSurfaceVertex Vertex2 { get; }
    }

    public partial class TinSurfaceTriangle
    {
        internal TinSurfaceTriangle(TinSurfaceVertex v1, TinSurfaceVertex v2, TinSurfaceVertex v3) { Vertex1 = v1; Vertex2 = v2; Vertex3 = v3; }
        public TinSurfaceVertex Vertex1 { get; }
        public TinSurfaceVertex Vertex2 { get; }
        public TinSurfaceVertex Vertex3 { get; }
        public TinSurfaceEdge Edge1 => new TinSurfaceEdge(Vertex1, Vertex2);
        public TinSurfaceEdge Edge2 => new TinSurfaceEdge(Vertex2, Vertex3);
        public TinSurfaceEdge Edge3 => new TinSurfaceEdge(Vertex3, Vertex1);
    }

    public class TinSurfaceVertexCollection : IEnumerable<TinSurfaceVertex>
    {
        private readonly List<TinSurfaceVertex> _items;
        internal TinSurfaceVertexCollection(IEnumerable<TinSurfaceVertex> items) { _items = items.ToList(); }
        public int Count => _items.Count;
        public IEnumerator<TinSurfaceVertex> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class TinSurfaceTriangleCollection : IEnumerable<TinSurfaceTriangle>
    {
        private readonly List<TinSurfaceTriangle> _items;
        internal TinSurfaceTriangleCollection(IEnumerable<TinSurfaceTriangle> items) { _items = items.ToList(); }
        public int Count => _items.Count;
        public IEnumerator<TinSurfaceTriangle> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A label entity: its style, its place and its text overrides.</summary>
    public abstract class Label : Entity
    {
        private ObjectId _feature;
        private Point3d _location;
        private string _textOverride;
        private Dictionary<string, string> _componentOverrides = new Dictionary<string, string>();
        public ObjectId FeatureId => _feature;
        public Point3d LabelLocation => _location;
        internal void Place(ObjectId feature, Point3d location, ObjectId style) { _feature = feature; _location = location; StyleId = style; }
        public ObjectIdCollection GetTextComponentIds()
        {
            var style = StyleId.IsNull ? null : StyleId.GetObject(OpenMode.ForRead) as Styles.LabelStyle;
            return style == null ? new ObjectIdCollection() : style.GetComponents(Styles.LabelStyleComponentType.Text);
        }
        /// <summary>
        /// The justification argument is ignored and only the text is stored, whereas Civil 3D also
        /// applies the justification to that component.
        /// </summary>
        public void SetTextComponentOverride(ObjectId componentId, string textOverride, TextJustificationType justification) { AssertWriteEnabled(); _textOverride = textOverride; _componentOverrides[componentId.Handle.ToString()] = textOverride; }
        /// <summary>The override of that text component (the last override set when it has none of its own).</summary>
        public string GetTextComponentOverride(ObjectId componentId) => _componentOverrides.TryGetValue(componentId.Handle.ToString(), out var text) ? text : _textOverride;
        /// <summary>
        /// This overload stores the text only as the label's last override, not under the
        /// component. GetTextComponentOverride therefore returns it for any component that has no
        /// override of its own, whereas Civil 3D sets it on the given component.
        /// </summary>
        public void SetTextComponentOverride(ObjectId componentId, string textOverride) { AssertWriteEnabled(); _textOverride = textOverride; }
        public string TextOverride => _textOverride;
        protected override IEnumerable<Point3d> BoundingPoints => new[] { _location };
    }

    public class SurfaceElevationLabel : Label
    {
        /// <summary>
        /// The marker style is ignored, and the label sits at elevation zero; Civil 3D gives the
        /// label that marker style.
        /// </summary>
        public static ObjectId Create(ObjectId surfaceId, Point2d location, ObjectId labelStyleId, ObjectId markerStyleId)
        {
            var label = new SurfaceElevationLabel();
            label.Place(surfaceId, new Point3d(location.X, location.Y, 0), labelStyleId);
            return CivilDb.AppendToModelSpace(surfaceId.Database, label);
        }
        public static ObjectId[] GetAvailableSurfaceElevationLabelIds(ObjectId surfaceId)
            => CivilDb.All<SurfaceElevationLabel>(surfaceId.Database).Where(l => l.FeatureId == surfaceId).Select(l => l.ObjectId).ToArray();
    }

    public class SurfaceSlopeLabel : Label
    {
        private Point3d _secondPoint;
        public static ObjectId Create(ObjectId surfaceId, Point2d point1, Point2d point2, ObjectId labelStyleId)
        {
            var label = new SurfaceSlopeLabel { _secondPoint = new Point3d(point2.X, point2.Y, 0) };
            label.Place(surfaceId, new Point3d(point1.X, point1.Y, 0), labelStyleId);
            return CivilDb.AppendToModelSpace(surfaceId.Database, label);
        }
        public static ObjectId[] GetAvailableSurfaceSlopeLabelIds(ObjectId surfaceId)
            => CivilDb.All<SurfaceSlopeLabel>(surfaceId.Database).Where(l => l.FeatureId == surfaceId).Select(l => l.ObjectId).ToArray();
    }

    public class NoteLabel : Label
    {
        /// <summary>
        /// The marker style is ignored here, unlike Civil 3D, which applies it to the note label.
        /// </summary>
        public static ObjectId Create(Database database, Point3d location, ObjectId labelStyleId, ObjectId markerStyleId)
        {
            var label = new NoteLabel();
            label.Place(ObjectId.Null, location, labelStyleId);
            return CivilDb.AppendToModelSpace(database, label);
        }

        public static ObjectId Create(Point3d location, ObjectId labelStyleId, ObjectId markerStyleId)
            => Create(HostApplicationServices.WorkingDatabase, location, labelStyleId, markerStyleId);
    }
}
