// Stand-in for the Civil 3D .NET API (Autodesk.Aec.DatabaseServices, Autodesk.Civil.DatabaseServices): the entity bases.
// An AEC entity is a curve of the AutoCAD stand-in; its pieces are empty unless the Civil object has a path (alignments).
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Aec.DatabaseServices
{
    public abstract class Entity : Curve
    {
        private ObjectId _style;
        protected internal override IList<Piece> Pieces => new Piece[0];
        public ObjectId StyleId { get => _style; set { AssertWriteEnabled(); _style = value; } }
    }
}

namespace Autodesk.Civil
{
    /// <summary>Thrown when a point lies beyond an alignment's ends or outside a surface.</summary>
    public class PointNotOnEntityException : InvalidOperationException
    {
        public PointNotOnEntityException(string message) : base(message) { }
    }

    /// <summary>How an offset alignment follows its parent alignment.</summary>
    public enum AlignmentUpdateModeType { Static = 0, Dynamic = 1 }
}

namespace Autodesk.Civil.DatabaseServices
{
    public abstract partial class Entity : Autodesk.Aec.DatabaseServices.Entity
    {
        private string _name = string.Empty;

        public string Name { get => _name; set { AssertWriteEnabled(); _name = value ?? string.Empty; } }
    }

    public abstract class Feature : Entity { }

    /// <summary>A feature line: a 3D chain of pieces through its points, straight or arcs (by their bulges).</summary>
    public partial class FeatureLine : Feature
    {
        private List<Autodesk.AutoCAD.Geometry.Point3d> _points = new List<Autodesk.AutoCAD.Geometry.Point3d>();
        private List<double> _bulges = new List<double>();

        protected internal override IList<Piece> Pieces
        {
            get
            {
                var pieces = new List<Piece>();
                for (int i = 1; i < _points.Count; i++) pieces.Add(Piece.Bulge(_points[i - 1], _points[i], i - 1 < _bulges.Count ? _bulges[i - 1] : 0));
                return pieces;
            }
        }

        public double Length2D
        {
            get
            {
                double length = 0;
                for (int i = 1; i < _points.Count; i++) length += new Autodesk.AutoCAD.Geometry.Point2d(_points[i - 1].X, _points[i - 1].Y).GetDistanceTo(new Autodesk.AutoCAD.Geometry.Point2d(_points[i].X, _points[i].Y));
                return length;
            }
        }

        public double Length3D
        {
            get
            {
                double length = 0;
                for (int i = 1; i < _points.Count; i++) length += _points[i - 1].DistanceTo(_points[i]);
                return length;
            }
        }
    }
}
