// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): single-line texts, attributes, points,
// circles and arcs.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum TextHorizontalMode { TextLeft = 0, TextCenter = 1, TextRight = 2, TextAlign = 3, TextMid = 4, TextFit = 5 }
    public enum TextVerticalMode { TextBase = 0, TextBottom = 1, TextVerticalMid = 2, TextTop = 3 }

    public class DBText : Entity
    {
        private string _textString = string.Empty;
        public Point3d Position { get; set; }
        public Point3d AlignmentPoint { get; set; }
        public string TextString { get => _textString; set => _textString = value ?? string.Empty; }
        public double Height { get; set; } = 2.5;
        public double Rotation { get; set; }
        public double WidthFactor { get; set; } = 1;
        public double Oblique { get; set; }
        public ObjectId TextStyleId { get; set; }
        public string TextStyleName => TextStyleId.IsNull ? "Standard" : ((TextStyleTableRecord)TextStyleId.Database.Find(TextStyleId.OldId)).Name;
        public TextHorizontalMode HorizontalMode { get; set; }
        public TextVerticalMode VerticalMode { get; set; }
        /// <summary>
        /// Stored apart from the two mode properties here, whereas in AutoCAD setting Justify also
        /// sets HorizontalMode and VerticalMode.
        /// </summary>
        public AttachmentPoint Justify { get; set; } = AttachmentPoint.BaseLeft;
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public double Thickness { get; set; }
        public bool IsDefaultAlignment => HorizontalMode == TextHorizontalMode.TextLeft && VerticalMode == TextVerticalMode.TextBase;
        /// <summary>
        /// Ignores the database and only copies the position into the alignment point for
        /// left-baseline text. For other justifications AutoCAD recomputes the position from the
        /// alignment point, but this stub leaves both points unchanged.
        /// </summary>
        public void AdjustAlignment(Database alignmentDb) { if (IsDefaultAlignment) AlignmentPoint = Position; }
        /// <summary>
        /// Moves only the two points, whereas AutoCAD's TransformBy also changes the height,
        /// rotation and normal when the matrix scales or turns the text.
        /// </summary>
        public override void TransformBy(Matrix3d m) { AssertWriteEnabled(); Position = Position.TransformBy(m); AlignmentPoint = AlignmentPoint.TransformBy(m); }
        protected override IEnumerable<Point3d> BoundingPoints
        {
            get
            {
                double w = _textString.Length * Height * WidthFactor * 0.8;
                var dir = new Vector3d(Math.Cos(Rotation), Math.Sin(Rotation), 0);
                var up = new Vector3d(-Math.Sin(Rotation), Math.Cos(Rotation), 0);
                yield return Position;
                yield return Position + dir * w;
                yield return Position + up * Height;
                yield return Position + dir * w + up * Height;
            }
        }
    }

    public class AttributeDefinition : DBText
    {
        public AttributeDefinition() { }
        public AttributeDefinition(Point3d position, string text, string tag, string prompt, ObjectId style) { Position = position; TextString = text; Tag = tag; Prompt = prompt; TextStyleId = style; }
        public string Tag { get; set; }
        public string Prompt { get; set; }
        public bool Constant { get; set; }
        public bool Invisible { get; set; }
        public bool Verifiable { get; set; }
        public bool Preset { get; set; }
        public bool LockPositionInBlock { get; set; }
    }

    public class AttributeReference : DBText
    {
        public AttributeReference() { }
        public AttributeReference(Point3d position, string text, string tag, ObjectId style) { Position = position; TextString = text; Tag = tag; TextStyleId = style; }
        public string Tag { get; set; }
        public bool Invisible { get; set; }
        /// <summary>
        /// Always false in this stub, unlike AutoCAD, where it tells whether the attribute is
        /// constant.
        /// </summary>
        public bool IsConstant => false;
        /// <summary>
        /// Copies height and rotation without applying the transform and skips width factor and
        /// oblique, unlike AutoCAD, which transforms the whole definition.
        /// </summary>
        public void SetAttributeFromBlock(AttributeDefinition attribute, Matrix3d transform)
        {
            Tag = attribute.Tag; TextString = attribute.TextString; Height = attribute.Height; Rotation = attribute.Rotation;
            TextStyleId = attribute.TextStyleId; Position = attribute.Position.TransformBy(transform); AlignmentPoint = attribute.AlignmentPoint.TransformBy(transform);
            HorizontalMode = attribute.HorizontalMode; VerticalMode = attribute.VerticalMode; Invisible = attribute.Invisible; Layer = attribute.Layer;
        }
    }

    public class DBPoint : Entity
    {
        public DBPoint() { }
        public DBPoint(Point3d position) { Position = position; }
        public Point3d Position { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public override void TransformBy(Matrix3d m) { AssertWriteEnabled(); Position = Position.TransformBy(m); }
        protected override IEnumerable<Point3d> BoundingPoints { get { yield return Position; } }
    }

    public class Circle : Curve
    {
        public Circle() { }
        public Circle(Point3d center, Vector3d normal, double radius) { Center = center; Normal = normal; Radius = radius; }
        public Point3d Center { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public double Radius { get; set; }
        public double Diameter { get => 2 * Radius; set => Radius = value / 2; }
        public double Circumference => 2 * Math.PI * Radius;
        public double Thickness { get; set; }
        public override bool Closed => true;
        protected internal override IList<Piece> Pieces => new[] { Piece.Arc(Center, Radius, 0, 2 * Math.PI, Center.Z, Center.Z) };
        protected override double ParamOf(int piece, double fraction) => fraction * 2 * Math.PI;
        protected override void PieceOf(double param, out int piece, out double fraction) { piece = 0; fraction = param / (2 * Math.PI); }
        /// <summary>
        /// Only the center and radius follow the matrix and the normal stays as it was, whereas
        /// AutoCAD's transform also turns the normal.
        /// </summary>
        public override void TransformBy(Matrix3d m)
        {
            AssertWriteEnabled();
            var r = (Center + Vector3d.XAxis * Radius).TransformBy(m);
            Center = Center.TransformBy(m);
            Radius = Center.DistanceTo(r);
        }
        public override DBObjectCollection GetOffsetCurves(double offsetDist) => new DBObjectCollection { new Circle(Center, Normal, Radius + offsetDist) };
    }

    public class Arc : Curve
    {
        public Arc() { }
        public Arc(Point3d center, double radius, double startAngle, double endAngle) { Center = center; Radius = radius; StartAngle = startAngle; EndAngle = endAngle; }
        public Arc(Point3d center, Vector3d normal, double radius, double startAngle, double endAngle) : this(center, radius, startAngle, endAngle) { Normal = normal; }
        public Point3d Center { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public double Radius { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        public double Thickness { get; set; }
        /// <summary>Arcs run counter-clockwise from the start angle to the end angle.</summary>
        public double TotalAngle { get { double a = EndAngle - StartAngle; while (a <= 0) a += 2 * Math.PI; while (a > 2 * Math.PI) a -= 2 * Math.PI; return a; } }
        public double Length => TotalAngle * Radius;
        protected internal override IList<Piece> Pieces => new[] { Piece.Arc(Center, Radius, StartAngle, TotalAngle, Center.Z, Center.Z) };
        protected override double ParamOf(int piece, double fraction) => StartAngle + fraction * TotalAngle;
        protected override void PieceOf(double param, out int piece, out double fraction) { piece = 0; fraction = (param - StartAngle) / TotalAngle; }
        /// <summary>
        /// As in Circle, the normal is left unchanged here, unlike AutoCAD.
        /// </summary>
        public override void TransformBy(Matrix3d m)
        {
            AssertWriteEnabled();
            var s = GetPointAtParameter(StartParam).TransformBy(m);
            var e = GetPointAtParameter(EndParam).TransformBy(m);
            var r = (Center + Vector3d.XAxis * Radius).TransformBy(m);
            Center = Center.TransformBy(m);
            Radius = Center.DistanceTo(r);
            double a0 = Math.Atan2(s.Y - Center.Y, s.X - Center.X), a1 = Math.Atan2(e.Y - Center.Y, e.X - Center.X);
            if (m.CoordinateSystem3d.Xaxis.CrossProduct(m.CoordinateSystem3d.Yaxis).Z < 0) { var t = a0; a0 = a1; a1 = t; }
            StartAngle = a0 < 0 ? a0 + 2 * Math.PI : a0; EndAngle = a1 < 0 ? a1 + 2 * Math.PI : a1;
        }
        public override DBObjectCollection GetOffsetCurves(double offsetDist) => new DBObjectCollection { new Arc(Center, Normal, Radius + offsetDist, StartAngle, EndAngle) };
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A 3D face of four corners.</summary>
    public partial class Face : Entity
    {
        private Point3d[] _vertices = new Point3d[4];
        public Face() { }
        /// <summary>
        /// The four edge-visibility flags are ignored in this stub, whereas AutoCAD's Face keeps
        /// them.
        /// </summary>
        public Face(Point3d v0, Point3d v1, Point3d v2, Point3d v3, bool e0, bool e1, bool e2, bool e3) { _vertices = new[] { v0, v1, v2, v3 }; }
        public Point3d GetVertexAt(short index) => _vertices[index];
        protected override IEnumerable<Point3d> BoundingPoints => _vertices;
    }

    /// <summary>A polygon of loops taken from closed polylines; tells which loops hold a point.</summary>
    public class MPolygon : Entity
    {
        private List<Polyline> _loops = new List<Polyline>();

        public int NumMPolygonLoops => _loops.Count;

        /// <summary>
        /// Ignores excludeCrossing and tolerance, which AutoCAD uses when it builds the loop.
        /// </summary>
        public void AppendLoopFromBoundary(Polyline pline, bool excludeCrossing, double tolerance) => _loops.Add((Polyline)pline.Clone());

        /// <summary>The indexes of the loops that hold the point; a point on a loop's border (within the tolerance) counts.</summary>
        public Autodesk.AutoCAD.Geometry.IntegerCollection IsPointInsideMPolygon(Point3d worldPoint, double tolerance)
        {
            var result = new Autodesk.AutoCAD.Geometry.IntegerCollection();
            for (int i = 0; i < _loops.Count; i++)
            {
                var loop = _loops[i];
                if (loop.GetClosestPointTo(worldPoint, false).DistanceTo(worldPoint) <= tolerance) { result.Add(i); continue; }
                // Ray casting on the loop's pieces, arcs taken by their chords' fine subdivision.
                bool inside = false;
                var pts = new List<Point3d>();
                foreach (var piece in loop.Pieces)
                {
                    int n = piece.IsArc ? 32 : 1;
                    for (int k = 0; k < n; k++) pts.Add(piece.At((double)k / n));
                }
                for (int a = 0, b = pts.Count - 1; a < pts.Count; b = a++)
                    if ((pts[a].Y > worldPoint.Y) != (pts[b].Y > worldPoint.Y) &&
                        worldPoint.X < (pts[b].X - pts[a].X) * (worldPoint.Y - pts[a].Y) / (pts[b].Y - pts[a].Y) + pts[a].X)
                        inside = !inside;
                if (inside) result.Add(i);
            }
            return result;
        }

        protected override IEnumerable<Point3d> BoundingPoints => System.Linq.Enumerable.SelectMany(_loops, l => l.BoundingPointsOf());
    }
}
