// Stand-in for the Civil 3D .NET API (Autodesk.Aec.DatabaseServices, Autodesk.Civil.DatabaseServices): the entity bases.
// An AEC entity is a curve of the AutoCAD stand-in; its pieces are empty unless the Civil object has a path (alignments).
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Aec.DatabaseServices
{
    public abstract class Entity : Curve
    {
        protected internal override IList<Piece> Pieces => new Piece[0];
    }
}

namespace Autodesk.Civil
{
    /// <summary>Thrown when a point lies beyond an alignment's ends or outside a surface.</summary>
    public class PointNotOnEntityException : InvalidOperationException
    {
        public PointNotOnEntityException(string message) : base(message) { }
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    public abstract class Entity : Autodesk.Aec.DatabaseServices.Entity
    {
        private string _name = string.Empty;
        private ObjectId _style;

        public string Name { get => _name; set { AssertWriteEnabled(); _name = value ?? string.Empty; } }
        public ObjectId StyleId { get => _style; set { AssertWriteEnabled(); _style = value; } }
    }

    public abstract class Feature : Entity { }
}
