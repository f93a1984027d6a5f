// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices): alignments.
// An alignment's path is a chain of vertices and bulges (as a polyline): bulge 0 gives a tangent (AlignmentLine),
// any other bulge an arc (AlignmentArc). Stations run from StartingStation along the path; offsets are positive right.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil.DatabaseServices
{
    public enum AlignmentType { Centerline = 1, Offset = 2, CurbReturn = 3, Utility = 4, Rail = 5 }

    public class Alignment : Feature
    {
        private List<Point2d> _vertices = new List<Point2d>();
        private List<double> _bulges = new List<double>();
        private double _startingStation;
        private AlignmentType _alignmentType = AlignmentType.Centerline;
        private ObjectId _site;
        private ObjectId _parentAlignment;
        private bool _dynamicOffset;

        protected internal override IList<Piece> Pieces
        {
            get
            {
                var pieces = new List<Piece>();
                for (int i = 0; i + 1 < _vertices.Count; i++)
                    pieces.Add(Piece.Bulge(new Point3d(_vertices[i].X, _vertices[i].Y, 0), new Point3d(_vertices[i + 1].X, _vertices[i + 1].Y, 0), i < _bulges.Count ? _bulges[i] : 0));
                return pieces;
            }
        }

        public AlignmentType AlignmentType => _alignmentType;
        public ObjectId SiteId => _site;
        public double StartingStation => _startingStation;
        public double Length => Pieces.Sum(p => p.Length);
        public double EndingStation => _startingStation + Length;

        public AlignmentEntityCollection Entities
        {
            get
            {
                var pieces = Pieces;
                double station = _startingStation;
                var entities = new List<AlignmentEntity>();
                for (int i = 0; i < pieces.Count; i++)
                {
                    var p = pieces[i];
                    AlignmentSubEntity sub = p.IsArc
                        ? new AlignmentSubEntityArc(p.Start, p.End, station, p.Length, p.Center, p.Radius, p.Sweep < 0)
                        : (AlignmentSubEntity)new AlignmentSubEntityLine(p.Start, p.End, station, p.Length);
                    entities.Add(p.IsArc ? new AlignmentArc(i + 1, (AlignmentSubEntityArc)sub) : (AlignmentEntity)new AlignmentLine(i + 1, (AlignmentSubEntityLine)sub));
                    station += p.Length;
                }
                return new AlignmentEntityCollection(entities);
            }
        }

        /// <summary>The station and the (right positive) offset of a point; throws when its foot lies beyond the ends.</summary>
        public void StationOffset(double easting, double northing, ref double station, ref double offset)
        {
            var pieces = Pieces;
            var p = new Point3d(easting, northing, 0);
            double best = double.MaxValue, along = 0, bestStation = 0, bestOffset = 0;
            bool found = false;
            foreach (var piece in pieces)
            {
                double t = piece.Project(p, false);
                if (t >= -1e-9 && t <= 1 + 1e-9)
                {
                    t = Math.Max(0, Math.Min(1, t));
                    var foot = piece.At(t);
                    double d = foot.DistanceTo(p);
                    if (d < best)
                    {
                        var tan = piece.Tangent(t);
                        double cross = tan.X * (p.Y - foot.Y) - tan.Y * (p.X - foot.X);
                        best = d; found = true;
                        bestStation = _startingStation + along + piece.Length * t;
                        bestOffset = cross > 0 ? -d : d;
                    }
                }
                along += piece.Length;
            }
            if (!found) throw new PointNotOnEntityException("The point is not on the alignment.");
            station = bestStation;
            offset = bestOffset;
        }

        /// <summary>The point at a station and a (right positive) offset.</summary>
        public void PointLocation(double station, double offset, ref double easting, ref double northing)
        {
            double dist = station - _startingStation;
            if (dist < -1e-9 || dist > Length + 1e-9) throw new ArgumentOutOfRangeException(nameof(station), "The station is not on the alignment.");
            var pieces = Pieces;
            for (int i = 0; i < pieces.Count; i++)
            {
                var piece = pieces[i];
                if (dist <= piece.Length || i == pieces.Count - 1)
                {
                    double t = piece.Length == 0 ? 0 : Math.Min(1, Math.Max(0, dist / piece.Length));
                    var at = piece.At(t);
                    var tan = piece.Tangent(t).GetNormal();
                    easting = at.X + tan.Y * offset;
                    northing = at.Y - tan.X * offset;
                    return;
                }
                dist -= piece.Length;
            }
        }

        public ObjectIdCollection GetProfileIds() => CivilDb.Ids<Profile>(Database, p => p.AlignmentId == ObjectId);
        public ObjectIdCollection GetProfileViewIds() => CivilDb.Ids<ProfileView>(Database, v => v.AlignmentId == ObjectId);
        public ObjectIdCollection GetSampleLineGroupIds() => CivilDb.Ids<SampleLineGroup>(Database, g => g.ParentAlignmentId == ObjectId);
        public ObjectIdCollection GetChildOffsetAlignmentIds(bool onlyDynamicUpdate)
            => CivilDb.Ids<Alignment>(Database, a => a._parentAlignment == ObjectId && a._alignmentType == AlignmentType.Offset && (!onlyDynamicUpdate || a._dynamicOffset));
    }

    public class AlignmentEntityCollection : IEnumerable<AlignmentEntity>
    {
        private readonly List<AlignmentEntity> _entities;
        internal AlignmentEntityCollection(List<AlignmentEntity> entities) { _entities = entities; }
        public int Count => _entities.Count;
        public AlignmentEntity this[int index] => _entities[index];
        public IEnumerator<AlignmentEntity> GetEnumerator() => _entities.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class AlignmentEntity
    {
        protected AlignmentEntity(int id) { EntityId = id; }
        public int EntityId { get; }
        public abstract int SubEntityCount { get; }
        public abstract AlignmentSubEntity this[int index] { get; }
    }

    public class AlignmentLine : AlignmentEntity
    {
        private readonly AlignmentSubEntityLine _line;
        internal AlignmentLine(int id, AlignmentSubEntityLine line) : base(id) { _line = line; }
        public override int SubEntityCount => 1;
        public override AlignmentSubEntity this[int index] => _line;
        public Point2d StartPoint => _line.StartPoint;
        public Point2d EndPoint => _line.EndPoint;
        public double Length => _line.Length;
        public double StartStation => _line.StartStation;
        public double EndStation => _line.EndStation;
    }

    public class AlignmentArc : AlignmentEntity
    {
        private readonly AlignmentSubEntityArc _arc;
        internal AlignmentArc(int id, AlignmentSubEntityArc arc) : base(id) { _arc = arc; }
        public override int SubEntityCount => 1;
        public override AlignmentSubEntity this[int index] => _arc;
        public Point2d StartPoint => _arc.StartPoint;
        public Point2d EndPoint => _arc.EndPoint;
        public Point2d CenterPoint => _arc.CenterPoint;
        public double Radius => _arc.Radius;
        public bool Clockwise => _arc.Clockwise;
        public double Length => _arc.Length;
        public double StartStation => _arc.StartStation;
        public double EndStation => _arc.EndStation;
    }

    // Spiral groups: an alignment of the stand-in has only tangents and arcs, so these never occur in a drawing.
    public abstract class AlignmentGroup : AlignmentEntity
    {
        protected AlignmentGroup() : base(0) { }
        public override int SubEntityCount => 0;
        public override AlignmentSubEntity this[int index] => throw new ArgumentOutOfRangeException(nameof(index));
    }
    public abstract class AlignmentCCRC : AlignmentGroup { public AlignmentSubEntityArc Arc1 { get; } public AlignmentSubEntityArc Arc2 { get; } public AlignmentSubEntityArc Arc3 { get; } }
    public abstract class AlignmentCRC : AlignmentGroup { public AlignmentSubEntityArc Arc1 { get; } public AlignmentSubEntityArc Arc2 { get; } }
    public abstract class AlignmentCTC : AlignmentGroup { public AlignmentSubEntityArc Arc1 { get; } public AlignmentSubEntityLine Tangent { get; } public AlignmentSubEntityArc Arc2 { get; } }
    public abstract class AlignmentSCS : AlignmentGroup { public AlignmentSubEntitySpiral SpiralIn { get; } public AlignmentSubEntityArc Arc { get; } public AlignmentSubEntitySpiral SpiralOut { get; } }
    public abstract class AlignmentSCSCS : AlignmentGroup { public AlignmentSubEntitySpiral Spiral1 { get; } public AlignmentSubEntityArc Arc1 { get; } public AlignmentSubEntitySpiral Spiral2 { get; } public AlignmentSubEntityArc Arc2 { get; } public AlignmentSubEntitySpiral Spiral3 { get; } }
    public abstract class AlignmentSCSSCS : AlignmentGroup { public AlignmentSubEntitySpiral Spiral1 { get; } public AlignmentSubEntityArc Arc1 { get; } public AlignmentSubEntitySpiral Spiral2 { get; } public AlignmentSubEntitySpiral Spiral3 { get; } public AlignmentSubEntityArc Arc2 { get; } public AlignmentSubEntitySpiral Spiral4 { get; } }
    public abstract class AlignmentSSCSS : AlignmentGroup { public AlignmentSubEntitySpiral Spiral1 { get; } public AlignmentSubEntitySpiral Spiral2 { get; } public AlignmentSubEntityArc Arc { get; } public AlignmentSubEntitySpiral Spiral3 { get; } public AlignmentSubEntitySpiral Spiral4 { get; } }
    public abstract class AlignmentSTS : AlignmentGroup { public AlignmentSubEntitySpiral SpiralIn { get; } public AlignmentSubEntityLine Tangent { get; } public AlignmentSubEntitySpiral SpiralOut { get; } }

    public abstract class AlignmentSubEntity
    {
        protected AlignmentSubEntity(Point3d start, Point3d end, double startStation, double length)
        {
            StartPoint = new Point2d(start.X, start.Y); EndPoint = new Point2d(end.X, end.Y);
            StartStation = startStation; Length = length;
        }
        public Point2d StartPoint { get; }
        public Point2d EndPoint { get; }
        public double StartStation { get; }
        public double EndStation => StartStation + Length;
        public double Length { get; }
    }

    public class AlignmentSubEntityLine : AlignmentSubEntity
    {
        internal AlignmentSubEntityLine(Point3d start, Point3d end, double startStation, double length) : base(start, end, startStation, length) { }
    }

    public class AlignmentSubEntityArc : AlignmentSubEntity
    {
        internal AlignmentSubEntityArc(Point3d start, Point3d end, double startStation, double length, Point3d center, double radius, bool clockwise)
            : base(start, end, startStation, length) { CenterPoint = new Point2d(center.X, center.Y); Radius = radius; Clockwise = clockwise; }
        public Point2d CenterPoint { get; }
        public double Radius { get; }
        public bool Clockwise { get; }
    }

    public abstract class AlignmentSubEntitySpiral : AlignmentSubEntity
    {
        protected AlignmentSubEntitySpiral() : base(Point3d.Origin, Point3d.Origin, 0, 0) { }
    }
}
