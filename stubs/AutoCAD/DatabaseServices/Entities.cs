// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): lines, polylines, texts, hatches and
// block references, with the geometry the project's code reads.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Line : Curve
    {
        private Point3d _startPoint, _endPoint;
        public Line() { }
        public Line(Point3d pointer1, Point3d pointer2) { _startPoint = pointer1; _endPoint = pointer2; }
        public override Point3d StartPoint { get => _startPoint; set => _startPoint = value; }
        public override Point3d EndPoint { get => _endPoint; set => _endPoint = value; }
        public double Length => _startPoint.DistanceTo(_endPoint);
        public Vector3d Delta => _endPoint - _startPoint;
        public double Angle { get { double a = Math.Atan2(_endPoint.Y - _startPoint.Y, _endPoint.X - _startPoint.X); return a < 0 ? a + 2 * Math.PI : a; } }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public double Thickness { get; set; }
        protected internal override IList<Piece> Pieces => new[] { Piece.Line(_startPoint, _endPoint) };
        protected override double ParamOf(int piece, double fraction) => fraction * Length;
        protected override void PieceOf(double param, out int piece, out double fraction) { piece = 0; fraction = Length == 0 ? 0 : param / Length; }
        public override void TransformBy(Matrix3d m) { AssertWriteEnabled(); _startPoint = _startPoint.TransformBy(m); _endPoint = _endPoint.TransformBy(m); }
        public override void ReverseCurve() { AssertWriteEnabled(); var p = _startPoint; _startPoint = _endPoint; _endPoint = p; }
        public override DBObjectCollection GetOffsetCurves(double offsetDist)
        {
            var d = (_endPoint - _startPoint).GetNormal();
            var n = new Vector3d(d.Y, -d.X, 0) * offsetDist; // positive offsets go to the right of the direction
            var line = new Line(_startPoint + n, _endPoint + n); line.SetPropertiesFrom(this);
            return new DBObjectCollection { line };
        }
        internal override DBObjectCollection SplitAt(IEnumerable<double> parameters)
        {
            var result = new DBObjectCollection();
            var cuts = new List<double> { 0 };
            cuts.AddRange(parameters.Where(p => p > 0 && p < Length).OrderBy(p => p));
            cuts.Add(Length);
            for (int i = 0; i + 1 < cuts.Count; i++) { var l = new Line(GetPointAtParameter(cuts[i]), GetPointAtParameter(cuts[i + 1])); l.SetPropertiesFrom(this); result.Add(l); }
            return result;
        }
    }

    /// <summary>Lightweight polyline: 2d vertices with bulges at one elevation.</summary>
    public class Polyline : Curve
    {
        public class Vertex { public Point2d Point; public double Bulge; public double StartWidth; public double EndWidth; }

        private List<Vertex> _vertices = new List<Vertex>();
        private bool _closed;

        public Polyline() { }
        public Polyline(int vertices) { }

        public int NumberOfVertices => _vertices.Count;
        public double Elevation { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public double ConstantWidth { get; set; }
        public double Thickness { get; set; }
        public bool Plinegen { get; set; }
        public new bool Closed { get => _closed; set => _closed = value; }
        public bool HasBulges => _vertices.Any(v => v.Bulge != 0);
        public bool IsOnlyLines => !HasBulges;
        public double Length => CurveLength;

        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth)
        {
            AssertWriteEnabled();
            _vertices.Insert(index, new Vertex { Point = pt, Bulge = bulge, StartWidth = startWidth, EndWidth = endWidth });
        }

        public void RemoveVertexAt(int index) { AssertWriteEnabled(); _vertices.RemoveAt(index); }
        /// <summary>Drops the vertices from index on (all when reuse is false).</summary>
        public void Reset(bool reuse, int vertices) { AssertWriteEnabled(); _vertices.RemoveRange(reuse ? vertices : 0, _vertices.Count - (reuse ? vertices : 0)); }
        public override void ReverseCurve()
        {
            AssertWriteEnabled();
            var bulges = _vertices.Select(v => -v.Bulge).ToList();
            _vertices.Reverse();
            for (int i = 0; i < _vertices.Count; i++) _vertices[i].Bulge = i + 1 < _vertices.Count ? bulges[_vertices.Count - 2 - i] : 0;
        }
        /// <summary>Lines and (counter-clockwise) arcs of the segments.</summary>
        public override void Explode(DBObjectCollection entitySet)
        {
            foreach (var p in Pieces)
            {
                Entity e = !p.IsArc ? new Line(p.Start, p.End)
                    : p.Sweep > 0 ? new Arc(p.Center, p.Radius, p.StartAngle, p.StartAngle + p.Sweep) : new Arc(p.Center, p.Radius, p.StartAngle + p.Sweep, p.StartAngle);
                e.SetPropertiesFrom(this);
                entitySet.Add(e);
            }
        }
        public Point2d GetPoint2dAt(int index) => _vertices[index].Point;
        public Point3d GetPoint3dAt(int index) => new Point3d(_vertices[index].Point.X, _vertices[index].Point.Y, Elevation);
        /// <summary>
        /// Sets the point without checking that the polyline is open for write, as do the other
        /// vertex setters below, unlike AutoCAD, which throws when the polyline is not open for
        /// write.
        /// </summary>
        public void SetPointAt(int index, Point2d pt) => _vertices[index].Point = pt;
        public double GetBulgeAt(int index) => _vertices[index].Bulge;
        public void SetBulgeAt(int index, double bulge) => _vertices[index].Bulge = bulge;
        public double GetStartWidthAt(int index) => _vertices[index].StartWidth;
        public double GetEndWidthAt(int index) => _vertices[index].EndWidth;
        public void SetStartWidthAt(int index, double w) => _vertices[index].StartWidth = w;
        public void SetEndWidthAt(int index, double w) => _vertices[index].EndWidth = w;
        /// <summary>
        /// Gives only Line, Arc or Empty in this stub, unlike AutoCAD, which also reports Point for
        /// a single-vertex polyline and Coincident for a zero-length segment.
        /// </summary>
        public SegmentType GetSegmentType(int index) => index >= SegmentCount ? SegmentType.Empty : _vertices[index].Bulge == 0 ? SegmentType.Line : SegmentType.Arc;
        public LineSegment2d GetLineSegment2dAt(int index) => new LineSegment2d(_vertices[index].Point, _vertices[(index + 1) % _vertices.Count].Point);
        public LineSegment3d GetLineSegmentAt(int index) => new LineSegment3d(GetPoint3dAt(index), GetPoint3dAt((index + 1) % _vertices.Count));
        /// <summary>The arc segment in the polyline's running sense (clockwise for a negative bulge).</summary>
        public CircularArc2d GetArcSegment2dAt(int index)
        {
            var a = GetArcSegmentAt(index);
            Point2d c = new Point2d(a.Center.X, a.Center.Y), s = _vertices[index].Point;
            bool clockwise = _vertices[index].Bulge < 0;
            double start = Math.Atan2(s.Y - c.Y, s.X - c.X);
            if (clockwise) start = -start;
            if (start < 0) start += 2 * Math.PI;
            double sweep = 4 * Math.Atan(Math.Abs(_vertices[index].Bulge));
            return new CircularArc2d(c, a.Radius, start, start + sweep, Vector2d.XAxis, clockwise);
        }

        /// <summary>Appends a polyline that starts or ends where this one starts or ends (reversed as needed), as one chain.</summary>
        public void JoinEntity(Entity secondaryEntity)
        {
            AssertWriteEnabled();
            // Only another polyline is accepted here, unlike AutoCAD, whose polyline join also
            // takes lines and arcs that meet it.
            var other = secondaryEntity as Polyline ?? throw new Exception(ErrorStatus.InvalidInput, "Only polylines can be joined here.");
            if (other.NumberOfVertices == 0) return;
            var tol = Tolerance.Global.EqualPoint;
            var verts = other._vertices.Select(v => new Vertex { Point = v.Point, Bulge = v.Bulge }).ToList();
            Point2d start = _vertices[0].Point, end = _vertices[_vertices.Count - 1].Point;
            Point2d oStart = verts[0].Point, oEnd = verts[verts.Count - 1].Point;
            if (end.GetDistanceTo(oEnd) <= tol || start.GetDistanceTo(oStart) <= tol) verts = Reversed(verts);
            oStart = verts[0].Point; oEnd = verts[verts.Count - 1].Point;
            if (end.GetDistanceTo(oStart) <= tol)
            {
                _vertices[_vertices.Count - 1].Bulge = verts[0].Bulge;
                _vertices.AddRange(verts.Skip(1));
            }
            else if (start.GetDistanceTo(oEnd) <= tol)
            {
                verts[verts.Count - 1].Bulge = _vertices[0].Bulge;
                _vertices.RemoveAt(0);
                _vertices.InsertRange(0, verts);
            }
            else throw new Exception(ErrorStatus.InvalidInput, "The polylines do not meet.");
        }

        private static List<Vertex> Reversed(List<Vertex> verts)
        {
            var result = new List<Vertex>();
            for (int i = verts.Count - 1; i >= 0; i--)
                result.Add(new Vertex { Point = verts[i].Point, Bulge = i > 0 ? -verts[i - 1].Bulge : 0 });
            return result;
        }

        public CircularArc3d GetArcSegmentAt(int index)
        {
            var p = Pieces[index];
            // a clockwise segment is an arc about -Z, so that it still starts at the segment's first vertex
            if (p.Sweep < 0) return new CircularArc3d(p.Center, Vector3d.ZAxis.Negate(), Vector3d.XAxis, p.Radius, -p.StartAngle, -p.StartAngle - p.Sweep);
            return new CircularArc3d(p.Center, Vector3d.ZAxis, Vector3d.XAxis, p.Radius, p.StartAngle, p.StartAngle + p.Sweep);
        }

        private int SegmentCount => _vertices.Count < 2 ? 0 : _closed ? _vertices.Count : _vertices.Count - 1;

        protected internal override IList<Piece> Pieces
        {
            get
            {
                var list = new List<Piece>();
                for (int i = 0; i < SegmentCount; i++)
                    list.Add(Piece.Bulge(GetPoint3dAt(i), GetPoint3dAt((i + 1) % _vertices.Count), _vertices[i].Bulge));
                if (list.Count == 0 && _vertices.Count == 1) list.Add(Piece.Line(GetPoint3dAt(0), GetPoint3dAt(0)));
                return list;
            }
        }

        public override void TransformBy(Matrix3d m)
        {
            AssertWriteEnabled();
            // a mirroring transform turns every arc the other way round
            var x = Vector3d.XAxis.TransformBy(m); var y = Vector3d.YAxis.TransformBy(m);
            bool mirrored = x.X * y.Y - x.Y * y.X < 0;
            foreach (var v in _vertices)
            {
                var p = new Point3d(v.Point.X, v.Point.Y, Elevation).TransformBy(m);
                v.Point = new Point2d(p.X, p.Y);
                if (mirrored) v.Bulge = -v.Bulge;
            }
            if (_vertices.Count > 0) Elevation = new Point3d(0, 0, Elevation).TransformBy(m).Z;
        }

        internal override DBObjectCollection SplitAt(IEnumerable<double> parameters)
        {
            var result = new DBObjectCollection();
            var cuts = new List<double> { StartParam };
            cuts.AddRange(parameters.Where(p => p > StartParam && p < EndParam).OrderBy(p => p));
            cuts.Add(EndParam);
            for (int i = 0; i + 1 < cuts.Count; i++)
            {
                var pl = new Polyline { Elevation = Elevation };
                pl.SetPropertiesFrom(this);
                double a = cuts[i], b = cuts[i + 1];
                var pts = new List<double> { a };
                for (int k = (int)Math.Floor(a) + 1; k < b; k++) pts.Add(k);
                pts.Add(b);
                for (int k = 0; k < pts.Count; k++)
                {
                    var p = GetPointAtParameter(pts[k]);
                    double bulge = 0;
                    if (k + 1 < pts.Count)
                    {
                        int seg = (int)Math.Floor(pts[k]);
                        double full = 4 * Math.Atan(_vertices[seg % _vertices.Count].Bulge);
                        bulge = Math.Tan(full * (pts[k + 1] - pts[k]) / 4);
                    }
                    pl.AddVertexAt(k, new Point2d(p.X, p.Y), bulge, 0, 0);
                }
                result.Add(pl);
            }
            return result;
        }

        public override DBObjectCollection GetOffsetCurves(double offsetDist)
        {
            // Each segment moves to its right by the distance (an arc keeps its centre and sweep, so its bulge); corners are mitred.
            int n = _vertices.Count;
            var pts = _vertices.Select(v => v.Point).ToList();
            var result = new Polyline { Elevation = Elevation, Closed = _closed };
            result.SetPropertiesFrom(this);
            // tangent of segment k at its start (end = false) or end, from the chord turned by half the arc's sweep
            Vector2d Tangent(int k, bool end)
            {
                var c = (pts[(k + 1) % n] - pts[k]).GetNormal();
                double half = 2 * Math.Atan(_vertices[k].Bulge);
                return c.RotateBy(end ? half : -half);
            }
            for (int i = 0; i < n; i++)
            {
                Vector2d? prev = i > 0 || _closed ? Tangent((i - 1 + n) % n, true) : (Vector2d?)null;
                Vector2d? next = i < n - 1 || _closed ? Tangent(i, false) : (Vector2d?)null;
                Vector2d np = prev.HasValue ? new Vector2d(prev.Value.Y, -prev.Value.X) : new Vector2d(next.Value.Y, -next.Value.X);
                Vector2d nn = next.HasValue ? new Vector2d(next.Value.Y, -next.Value.X) : np;
                var bis = np + nn;
                double scale = bis.Length < 1e-12 ? 1 : 2 / (bis.Length * bis.Length);
                var off = new Vector2d(bis.X * scale * offsetDist, bis.Y * scale * offsetDist);
                result.AddVertexAt(i, pts[i] + off, _vertices[i].Bulge, 0, 0);
            }
            return new DBObjectCollection { result };
        }
    }

    public enum SegmentType { Line = 0, Arc = 1, Coincident = 2, Point = 3, Empty = 4 }

    public enum AttachmentPoint { TopLeft = 1, TopCenter = 2, TopRight = 3, MiddleLeft = 4, MiddleCenter = 5, MiddleRight = 6, BottomLeft = 7, BottomCenter = 8, BottomRight = 9, BaseLeft = 10, BaseCenter = 11, BaseRight = 12, BaseAlign = 13, BottomAlign = 14, MiddleAlign = 15, TopAlign = 16, BaseFit = 17, BottomFit = 18, MiddleFit = 19, TopFit = 20, BaseMid = 21, BottomMid = 22, MiddleMid = 23, TopMid = 24 }

    public partial class MText : Entity
    {
        private string _contents = string.Empty;
        public Point3d Location { get; set; }
        public string Contents { get => _contents; set => _contents = value ?? string.Empty; }
        /// <summary>The contents without format codes.</summary>
        public string Text => System.Text.RegularExpressions.Regex.Replace(_contents.Replace("\\P", "\n"), @"\\[A-Za-z][^;\\]*;|[{}]", string.Empty);
        public double TextHeight { get; set; } = 2.5;
        public double Height { get => TextHeight * Math.Max(1, Text.Split('\n').Length); set => TextHeight = value / Math.Max(1, Text.Split('\n').Length); }
        public double Width { get; set; }
        /// <summary>
        /// Without a set width, the width is estimated from the longest line's character count
        /// times 0.8 of the text height, unlike AutoCAD, which measures the laid-out text in its
        /// style.
        /// </summary>
        public double ActualWidth => Width > 0 ? Width : Text.Split('\n').Max(l => l.Length) * TextHeight * 0.8;
        public double ActualHeight => Height;
        public double Rotation { get; set; }
        public AttachmentPoint Attachment { get; set; } = AttachmentPoint.TopLeft;
        public ObjectId TextStyleId { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public Vector3d Direction { get; set; } = Vector3d.XAxis;
        public double LineSpaceDistance { get; set; }
        public double LineSpacingFactor { get; set; } = 1;
        public bool BackgroundFill { get; set; }
        public bool ShowBorders { get; set; }
        public bool UseBackgroundColor { get; set; }
        public double BackgroundScaleFactor { get; set; } = 1.5;
        /// <summary>
        /// Only the location moves in this stub, unlike AutoCAD, where a transform also rotates the
        /// direction and scales the text height and width.
        /// </summary>
        public override void TransformBy(Matrix3d m) { AssertWriteEnabled(); Location = Location.TransformBy(m); }
        protected override IEnumerable<Point3d> BoundingPoints
        {
            get
            {
                // Extents by the attachment point: left/centre/right and top/middle/bottom of the text's box.
                int a = (int)Attachment; int col = (a - 1) % 3, row = (a - 1) / 3;
                double x0 = Location.X - col * ActualWidth / 2, y1 = Location.Y + Math.Min(row, 2) * ActualHeight / 2;
                yield return new Point3d(x0, y1 - ActualHeight, Location.Z);
                yield return new Point3d(x0 + ActualWidth, y1, Location.Z);
            }
        }
    }

    public enum HatchPatternType { UserDefined = 0, PreDefined = 1, CustomDefined = 2 }
    [Flags] public enum HatchLoopTypes { Default = 0, External = 1, Polyline = 2, Derived = 4, Textbox = 8, Outermost = 16, NotClosed = 32, SelfIntersecting = 64, TextIsland = 128, Duplicate = 256 }
    public enum HatchStyle { Normal = 0, Outer = 1, Ignore = 2 }
    public enum HatchObjectType { HatchObject = 0, GradientObject = 1 }

    public partial class HatchLoop
    {
        public HatchLoop() { }
        public HatchLoop(HatchLoopTypes type) { LoopType = type; }
        public HatchLoopTypes LoopType { get; set; }
        public BulgeVertexCollection Polyline { get; } = new BulgeVertexCollection();
        public bool IsPolyline => (LoopType & HatchLoopTypes.Polyline) != 0;
        /// <summary>The edges of a loop that is no polyline; loops here are kept as polylines, so it stays empty.</summary>
        public Autodesk.AutoCAD.Geometry.Curve2dCollection Curves { get; } = new Autodesk.AutoCAD.Geometry.Curve2dCollection();
    }

    public class BulgeVertex
    {
        public BulgeVertex(Point2d vertex, double bulge) { Vertex = vertex; Bulge = bulge; }
        public Point2d Vertex { get; set; }
        public double Bulge { get; set; }
    }

    public class BulgeVertexCollection : List<BulgeVertex> { }

    /// <summary>A hatch: its loops are kept as polylines of bulge vertices.</summary>
    public class Hatch : Entity
    {
        public class Loop { public int Type; public List<Point2d> Points = new List<Point2d>(); public List<double> Bulges = new List<double>(); }

        private List<Loop> _loops = new List<Loop>();
        public string PatternName { get; private set; } = "SOLID";
        public HatchPatternType PatternType { get; private set; } = HatchPatternType.PreDefined;
        public double PatternScale { get; set; } = 1;
        public double PatternAngle { get; set; }
        public double PatternSpace { get; set; } = 1;
        public bool PatternDouble { get; set; }
        public bool Associative { get; set; }
        private List<ObjectId> _associatedIds = new List<ObjectId>();
        /// <summary>The boundary objects an associative hatch follows.</summary>
        public ObjectIdCollection GetAssociatedObjectIds() => new ObjectIdCollection(_associatedIds.ToArray());
        public HatchStyle HatchStyle { get; set; }
        public HatchObjectType HatchObjectType { get; set; }
        public double Elevation { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public Point2d Origin { get; set; }
        public Autodesk.AutoCAD.Colors.Color BackgroundColor { get; set; }
        public bool IsSolidFill => string.Equals(PatternName, "SOLID", StringComparison.OrdinalIgnoreCase);
        public int NumberOfLoops => _loops.Count;
        public double Area => _loops.Sum(l => Math.Abs(ToPolyline(l).Area));

        public void SetHatchPattern(HatchPatternType patType, string patName) { PatternType = patType; PatternName = patName; }
        public void SetDatabaseDefaults2() { }
        /// <summary>
        /// Does nothing in this stub, unlike AutoCAD, which computes the pattern lines or fill from
        /// the loops.
        /// </summary>
        public void EvaluateHatch(bool underEstimateNumLines) { }
        /// <summary>
        /// Ignores both arguments in this stub, unlike AutoCAD, which sets the gradient type and
        /// name.
        /// </summary>
        public void SetGradient(GradientPatternType gradType, string gradName) { }

        public void AppendLoop(HatchLoopTypes loopType, ObjectIdCollection dbObjIds)
        {
            foreach (ObjectId id in dbObjIds)
            {
                var curve = (Curve)id.GetObject(OpenMode.ForRead);
                _loops.Add(FromCurve(curve, loopType));
            }
        }

        public void AppendLoop(HatchLoop hatchLoop)
        {
            var l = new Loop { Type = (int)hatchLoop.LoopType };
            foreach (var v in hatchLoop.Polyline) { l.Points.Add(v.Vertex); l.Bulges.Add(v.Bulge); }
            _loops.Add(l);
        }

        public HatchLoop GetLoopAt(int loopIndex)
        {
            var l = _loops[loopIndex];
            var loop = new HatchLoop((HatchLoopTypes)l.Type | HatchLoopTypes.Polyline);
            for (int i = 0; i < l.Points.Count; i++) loop.Polyline.Add(new BulgeVertex(l.Points[i], l.Bulges[i]));
            // As in AutoCAD, a polyline loop ends on its first vertex, so a polyline built from it is closed.
            if (l.Points.Count > 0 && !l.Points[0].IsEqualTo(l.Points[l.Points.Count - 1])) loop.Polyline.Add(new BulgeVertex(l.Points[0], 0));
            return loop;
        }

        public HatchLoopTypes LoopTypeAt(int loopIndex) => (HatchLoopTypes)_loops[loopIndex].Type;
        public void RemoveLoopAt(int loopIndex) => _loops.RemoveAt(loopIndex);

        private static Loop FromCurve(Curve curve, HatchLoopTypes type)
        {
            var l = new Loop { Type = (int)type };
            foreach (var p in curve.Pieces)
            {
                l.Points.Add(new Point2d(p.Start.X, p.Start.Y));
                l.Bulges.Add(p.IsArc ? Math.Tan(p.Sweep / 4) : 0);
            }
            return l;
        }

        private Polyline ToPolyline(Loop l)
        {
            var pl = new Polyline { Closed = true, Elevation = Elevation };
            for (int i = 0; i < l.Points.Count; i++) pl.AddVertexAt(i, l.Points[i], l.Bulges[i], 0, 0);
            return pl;
        }

        protected override IEnumerable<Point3d> BoundingPoints => _loops.SelectMany(l => l.Points.Count == 0 ? Enumerable.Empty<Point3d>() : ToPolyline(l).BoundingPointsOf());

        /// <summary>
        /// Only the loop vertices move in this stub, unlike AutoCAD, where a transform also carries
        /// the pattern angle and scale and the elevation with the boundary.
        /// </summary>
        public override void TransformBy(Matrix3d m)
        {
            AssertWriteEnabled();
            foreach (var l in _loops)
                for (int i = 0; i < l.Points.Count; i++)
                {
                    var p = new Point3d(l.Points[i].X, l.Points[i].Y, Elevation).TransformBy(m);
                    l.Points[i] = new Point2d(p.X, p.Y);
                }
        }
    }

    public enum GradientPatternType { PreDefinedGradient = 0, UserDefinedGradient = 1 }

    internal static class CurveBounds
    {
        internal static IEnumerable<Point3d> BoundingPointsOf(this Curve c) => c.Pieces.Count == 0 ? Enumerable.Empty<Point3d>() : new[] { c.GeometricExtents.MinPoint, c.GeometricExtents.MaxPoint };
    }

    public class AttributeCollection : IEnumerable<ObjectId>
    {
        private readonly BlockReference _owner;
        private readonly List<ObjectId> _ids;
        internal AttributeCollection(BlockReference owner, List<ObjectId> ids) { _owner = owner; _ids = ids; }
        public int Count => _ids.Count;
        public ObjectId this[int index] => _ids[index];
        public ObjectId AppendAttribute(AttributeReference attribute) => _owner.AppendAttribute(attribute);
        public IEnumerator<ObjectId> GetEnumerator() => _ids.ToList().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A block reference: the block's entities, moved, rotated and scaled to the reference.</summary>
    public class BlockReference : Entity
    {
        private ObjectId _blockTableRecord;
        private List<ObjectId> _attributes = new List<ObjectId>();
        [NonSerialized] private List<Entity> _inlineEntities;

        public BlockReference(Point3d position, ObjectId blockTableRecord) { Position = position; _blockTableRecord = blockTableRecord; }
        protected BlockReference() { }

        /// <summary>A reference whose block is not in a drawing: it holds its entities itself (what exploding a table gives).</summary>
        public static BlockReference FromEntities(Point3d position, IEnumerable<Entity> entities)
            => new BlockReference(position, ObjectId.Null) { _inlineEntities = entities.ToList() };

        public Point3d Position { get; set; }
        public double Rotation { get; set; }
        public Scale3d ScaleFactors { get; set; } = new Scale3d(1, 1, 1);
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public ObjectId BlockTableRecord { get => _blockTableRecord; set => _blockTableRecord = value; }
        public ObjectId DynamicBlockTableRecord => _blockTableRecord;
        /// <summary>
        /// Always null in this stub, unlike AutoCAD, which gives the anonymous block that a changed
        /// dynamic block reference uses.
        /// </summary>
        public ObjectId AnonymousBlockTableRecord => ObjectId.Null;
        /// <summary>
        /// Always false in this stub, unlike AutoCAD, which reports true for references to dynamic
        /// blocks.
        /// </summary>
        public bool IsDynamicBlock => false;
        public string Name => _blockTableRecord.IsNull ? "*T" : ((BlockTableRecord)_blockTableRecord.Database.Find(_blockTableRecord.OldId)).Name;
        public AttributeCollection AttributeCollection => new AttributeCollection(this, _attributes);
        public DynamicBlockReferencePropertyCollection DynamicBlockReferencePropertyCollection { get; } = new DynamicBlockReferencePropertyCollection();

        public ObjectId AppendAttribute(AttributeReference attribute)
        {
            var id = _database.AddObject(attribute, ObjectId);
            _attributes.Add(id);
            return id;
        }

        /// <summary>
        /// Uses only the X scale factor and ignores Normal in this stub, unlike AutoCAD, whose
        /// block transform applies all three scale factors and the reference's normal.
        /// </summary>
        public Matrix3d BlockTransform
        {
            get
            {
                var origin = _blockTableRecord.IsNull ? Point3d.Origin : ((BlockTableRecord)_blockTableRecord.Database.Find(_blockTableRecord.OldId)).Origin;
                return Matrix3d.Displacement(Position - Point3d.Origin)
                    * Matrix3d.Rotation(Rotation, Vector3d.ZAxis, Point3d.Origin)
                    * Matrix3d.Scaling(ScaleFactors.X, Point3d.Origin)
                    * Matrix3d.Displacement(Point3d.Origin - origin);
            }
        }

        private IEnumerable<Entity> BlockEntities()
        {
            if (_inlineEntities != null) return _inlineEntities;
            var btr = (BlockTableRecord)_blockTableRecord.Database.Find(_blockTableRecord.OldId);
            return btr.Select(id => (Entity)id.Database.Find(id.OldId));
        }

        public override void Explode(DBObjectCollection entitySet)
        {
            var m = BlockTransform;
            foreach (var e in BlockEntities())
            {
                if (e is AttributeDefinition) continue;
                var copy = (Entity)e.Clone();
                copy.TransformBy(m);
                entitySet.Add(copy);
            }
        }

        protected override IEnumerable<Point3d> BoundingPoints
        {
            get
            {
                var m = BlockTransform;
                foreach (var e in BlockEntities())
                {
                    var b = e.Bounds;
                    if (b == null) continue;
                    yield return b.Value.MinPoint.TransformBy(m);
                    yield return b.Value.MaxPoint.TransformBy(m);
                }
            }
        }

        /// <summary>
        /// Only the position and rotation follow the matrix in this stub, unlike AutoCAD, where a
        /// scaling or mirroring transform also changes the scale factors.
        /// </summary>
        public override void TransformBy(Matrix3d m)
        {
            AssertWriteEnabled();
            var x = (Position + Vector3d.XAxis.RotateBy(Rotation, Vector3d.ZAxis)).TransformBy(m);
            Position = Position.TransformBy(m);
            Rotation = Math.Atan2(x.Y - Position.Y, x.X - Position.X);
        }
    }

    public class DynamicBlockReferencePropertyCollection : List<DynamicBlockReferenceProperty> { }

    public class DynamicBlockReferenceProperty
    {
        public string PropertyName { get; set; }
        public object Value { get; set; }
        public bool ReadOnly { get; set; }
    }
}
