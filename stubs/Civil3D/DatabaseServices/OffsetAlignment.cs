// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices): offset alignments (their path is the parent's
// path moved sideways; widenings and transitions are kept as data), distances between alignments, unique names,
// moving alignments, and feature lines made from polylines.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil.DatabaseServices
{
    public partial class Alignment
    {
        private double _offset;
        private OffsetAlignmentInfo _offsetInfo;
        internal double NominalOffset => _offset;

        public OffsetAlignmentInfo OffsetAlignmentInfo
        {
            get
            {
                if (_alignmentType != AlignmentType.Offset) throw new InvalidOperationException("The alignment is no offset alignment.");
                if (_offsetInfo == null) _offsetInfo = new OffsetAlignmentInfo();
                _offsetInfo._alignment = this;
                return _offsetInfo;
            }
        }

        public static ObjectId CreateOffsetAlignment(string alignmentName, ObjectId parentAlignmentId, double offset, ObjectId styleId)
        {
            var parent = (Alignment)parentAlignmentId.GetObject(OpenMode.ForRead);
            return CreateOffsetAlignment(alignmentName, parentAlignmentId, offset, styleId, parent.StartingStation, parent.EndingStation);
        }

        /// <summary>An offset alignment (offset right positive) along the parent between the two stations.</summary>
        public static ObjectId CreateOffsetAlignment(string alignmentName, ObjectId parentAlignmentId, double offset, ObjectId styleId, double startStation, double endStation)
        {
            var parent = (Alignment)parentAlignmentId.GetObject(OpenMode.ForRead);
            var a = new Alignment { _alignmentType = AlignmentType.Offset, _parentAlignment = parentAlignmentId, _dynamicOffset = true, _offset = offset, _startingStation = startStation };
            a.SetDatabaseDefaults(parent.Database);
            a.Name = alignmentName;
            a.StyleId = styleId;
            // In this stub the path is laid out once from the parent's pieces, so later edits of
            // the parent do not move it, unlike Civil 3D, where a dynamic offset alignment follows
            // its parent.
            double along = parent._startingStation;
            foreach (var piece in parent.Pieces)
            {
                double s0 = along, s1 = along + piece.Length;
                along = s1;
                if (s1 <= startStation + 1e-9 || s0 >= endStation - 1e-9) continue;
                Point3d p0 = parent.At(Math.Max(s0, startStation), offset), p1 = parent.At(Math.Min(s1, endStation), offset);
                double part = (Math.Min(s1, endStation) - Math.Max(s0, startStation)) / piece.Length;
                if (a._vertices.Count == 0) a._vertices.Add(new Point2d(p0.X, p0.Y));
                a._bulges.Add(piece.IsArc ? Math.Tan(piece.Sweep * part / 4) : 0);
                a._vertices.Add(new Point2d(p1.X, p1.Y));
            }
            return CivilDb.AppendToModelSpace(parent.Database, a);
        }

        private Point3d At(double station, double offset)
        {
            double x = 0, y = 0;
            PointLocation(station, offset, ref x, ref y);
            return new Point3d(x, y, 0);
        }

        /// <summary>"name", or "name (n)" with the first n no alignment of the working drawing bears.</summary>
        public static string GetNextUniqueName(string baseName)
        {
            var names = new HashSet<string>(CivilDb.All<Alignment>(HostApplicationServices.WorkingDatabase).Select(a => a.Name));
            string name = baseName;
            for (int n = 1; names.Contains(name); n++) name = baseName + " (" + n + ")";
            return name;
        }

        /// <summary>The distance, along the normal at the station, to the other alignment (right positive), and the
        /// station on the other alignment where the normal meets it.</summary>
        public void DistanceToAlignment(double station, Alignment alignment, ref double distance, ref double alignmentStation)
        {
            var foot = At(station, 0);
            var normal = new Line(At(station, -1), At(station, 1));
            var hits = Curve.Intersections(normal, alignment, Intersect.ExtendThis);
            if (hits.Count == 0) throw new InvalidOperationException("The alignments do not face each other at this station.");
            var hit = hits.OrderBy(p => p.DistanceTo(foot)).First();
            double s = 0, o = 0;
            StationOffset(hit.X, hit.Y, ref s, ref o);
            distance = o;
            alignment.StationOffset(hit.X, hit.Y, ref s, ref o);
            alignmentStation = s;
        }

        public override void TransformBy(Matrix3d transform)
        {
            AssertWriteEnabled();
            for (int i = 0; i < _vertices.Count; i++)
            {
                var p = new Point3d(_vertices[i].X, _vertices[i].Y, 0).TransformBy(transform);
                _vertices[i] = new Point2d(p.X, p.Y);
            }
        }
    }

    /// <summary>The widenings and transitions of an offset alignment.</summary>
    public class OffsetAlignmentInfo
    {
        [NonSerialized] internal Alignment _alignment;
        internal OffsetAlignmentInfo() { }
        internal List<AlignmentWidening> _widenings = new List<AlignmentWidening>();
        internal List<AlignmentTransition> _transitions = new List<AlignmentTransition>();

        public double NominalOffset => _alignment.NominalOffset;

        public void AddWidening(double startStation, double endStation, double offset)
        {
            _alignment.AssertWriteEnabled();
            if (endStation <= startStation) throw new ArgumentException("The start station must lie before the end station.");
            // In this stub the widening is only recorded, unlike Civil 3D, where it reshapes the
            // offset alignment's path.
            _widenings.Add(new AlignmentWidening { StartStation = startStation, EndStation = endStation, Offset = offset });
        }

        public void AddTransition(AlignmentTransition transition) { _alignment.AssertWriteEnabled(); _transitions.Add(transition); }

        /// <summary>Removes the transitions that start at the station.</summary>
        public void RemoveTransition(double station)
        {
            _alignment.AssertWriteEnabled();
            _transitions.RemoveAll(t => Math.Abs(t.TransitionDescription.StartStation - station) < 1e-9);
        }

        public AlignmentTransition[] GetAlignmentTransitions() => _transitions.ToArray();
    }

    public class AlignmentWidening
    {
        public double StartStation;
        public double EndStation;
        public double Offset;
    }

    public class AlignmentTransition
    {
        public bool AllowClipping;
        public double Grade;
        public TransitionPosition StartPosition = new TransitionPosition();
        public TransitionPosition EndPosition = new TransitionPosition();
        public TransitionDescription TransitionDescription = new TransitionDescription();
    }

    public class TransitionPosition
    {
        public double U;
        public double D;
        public double Direction;
    }

    public class TransitionDescription
    {
        public double StartStation;
        public double EndStation;
    }

    public partial class FeatureLine
    {
        /// <summary>A feature line through the vertices of a polyline (arcs kept by their bulges).</summary>
        public static ObjectId Create(string featureLineName, ObjectId entityId)
        {
            var pl = (Polyline)entityId.GetObject(OpenMode.ForRead);
            var f = new FeatureLine();
            f.SetDatabaseDefaults(pl.Database);
            f.Name = featureLineName;
            f.LayerId = pl.LayerId;
            int n = pl.NumberOfVertices + (pl.Closed ? 1 : 0);
            for (int i = 0; i < n; i++)
            {
                f._points.Add(pl.GetPoint3dAt(i % pl.NumberOfVertices));
                if (i + 1 < n) f._bulges.Add(pl.GetBulgeAt(i));
            }
            return CivilDb.AppendToModelSpace(pl.Database, f);
        }

        /// <summary>Puts each point on the surface.</summary>
        public void AssignElevationsFromSurface(ObjectId surfaceId, bool includeIntersectionPoints)
        {
            AssertWriteEnabled();
            var surface = (Surface)surfaceId.GetObject(OpenMode.ForRead);
            // In this stub includeIntersectionPoints is ignored, unlike Civil 3D, which adds
            // elevation points where the line crosses TIN edges when it is true.
            _points = _points.Select(p => new Point3d(p.X, p.Y, surface.FindElevationAtXY(p.X, p.Y))).ToList();
        }

        public Point3dCollection GetPoints(Autodesk.Civil.FeatureLinePointType type) 
        {
            // In this stub the point type is ignored and every point is returned, unlike Civil 3D,
            // which returns only PI points or only elevation points when one kind is asked for.
            var points = new Point3dCollection();
            foreach (var p in _points) points.Add(p);
            return points;
        }
    }
}

namespace Autodesk.Civil
{
    public enum FeatureLinePointType { PIPoint = 1, ElevationPoint = 2, AllPoints = 3 }
}
