// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): the entity base and the curve base.
// Curves describe themselves as a chain of line and arc pieces; lengths, points at a distance or parameter,
// closest points and intersections are computed from those pieces.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum Intersect { OnBothOperands = 0, ExtendThis = 1, ExtendArgument = 2, ExtendArg1 = ExtendArgument, ExtendBoth = 3 }

    public struct Transparency
    {
        private readonly byte _alpha;
        private readonly int _method;
        public Transparency(byte alpha) { _alpha = alpha; _method = 3; }
        public Transparency(TransparencyMethod method) { _alpha = 255; _method = (int)method; }
        public byte Alpha => _alpha;
        public bool IsByAlpha => _method == 3;
        public bool IsByLayer => _method == 0;
        public bool IsByBlock => _method == 1;
        public bool IsClear => _alpha == 0;
        public bool IsSolid => _alpha == 255;
    }

    public enum TransparencyMethod { ByLayer = 0, ByBlock = 1, ByAlpha = 2, ErrorValue = 3 }

    public abstract class Entity : DBObject
    {
        private string _layer = "0";
        private Color _color = Color.FromColorIndex(ColorMethod.ByLayer, 256);
        private string _linetype = "ByLayer";

        public string Layer
        {
            get => _layer;
            set
            {
                if (_database != null && !((LayerTable)_database.Find(_database.LayerTableId.OldId)).Has(value)) throw new Exception(ErrorStatus.InvalidLayer, "eKeyNotFound: " + value);
                _layer = value;
            }
        }

        public ObjectId LayerId
        {
            get => Db == null ? ObjectId.Null : ((LayerTable)Db.Find(Db.LayerTableId.OldId))[_layer];
            set => _layer = ((LayerTableRecord)value.Database.Find(value.OldId)).Name;
        }

        private Database Db => _database ?? HostApplicationServices.WorkingDatabase;

        internal bool IsOnLockedLayer => _database?.Find(_database.LayerTableId.OldId) is LayerTable layers && layers.Has(_layer) && ((LayerTableRecord)_database.Find(layers[_layer].OldId)).IsLocked;

        public Color Color { get => _color; set => _color = value; }
        public int ColorIndex { get => _color.ColorIndex; set => _color = Color.FromColorIndex(value == 256 ? ColorMethod.ByLayer : value == 0 ? ColorMethod.ByBlock : ColorMethod.ByAci, (short)value); }
        public string Linetype { get => _linetype; set => _linetype = value; }
        public ObjectId LinetypeId
        {
            get => Db == null ? ObjectId.Null : ((LinetypeTable)Db.Find(Db.LinetypeTableId.OldId)).Has(_linetype) ? ((LinetypeTable)Db.Find(Db.LinetypeTableId.OldId))[_linetype] : ObjectId.Null;
            set => _linetype = ((LinetypeTableRecord)value.Database.Find(value.OldId)).Name;
        }
        public double LinetypeScale { get; set; } = 1.0;
        public LineWeight LineWeight { get; set; } = LineWeight.ByLayer;
        public Transparency Transparency { get; set; }
        public bool Visible { get; set; } = true;
        public string PlotStyleName { get; set; } = "ByLayer";
        public ObjectId BlockId => OwnerId;
        public string BlockName => OwnerId.IsNull ? null : ((BlockTableRecord)OwnerId.Database.Find(OwnerId.OldId)).Name;
        public virtual bool IsPlanar => true;
        public virtual Plane GetPlane() => new Plane(Point3d.Origin, Vector3d.ZAxis);
        public virtual string Material { get; set; } = "ByLayer";

        public void SetDatabaseDefaults() => SetDatabaseDefaults(HostApplicationServices.WorkingDatabase);
        public void SetDatabaseDefaults(Database db)
        {
            if (db == null) return;
            var clayer = (LayerTableRecord)db.Find(db.Clayer.OldId);
            if (clayer != null) _layer = clayer.Name;
        }

        public void SetPropertiesFrom(Entity other)
        {
            _layer = other._layer; _color = other._color; _linetype = other._linetype;
            LinetypeScale = other.LinetypeScale; LineWeight = other.LineWeight; Transparency = other.Transparency;
        }

        /// <summary>The points that bound the entity; the extents are taken from them.</summary>
        protected virtual IEnumerable<Point3d> BoundingPoints => Enumerable.Empty<Point3d>();

        public virtual Extents3d GeometricExtents
        {
            get
            {
                var pts = BoundingPoints.ToList();
                if (pts.Count == 0) throw new Exception(ErrorStatus.InvalidInput, "eInvalidExtents");
                return new Extents3d(new Point3d(pts.Min(p => p.X), pts.Min(p => p.Y), pts.Min(p => p.Z)), new Point3d(pts.Max(p => p.X), pts.Max(p => p.Y), pts.Max(p => p.Z)));
            }
        }

        public Extents3d? Bounds { get { try { return GeometricExtents; } catch (Exception) { return null; } } }

        /// <summary>
        /// An entity class that does not override this throws in the stub. AutoCAD transforms any
        /// transformable entity.
        /// </summary>
        public virtual void TransformBy(Matrix3d transform) => throw new Exception(ErrorStatus.NotImplementedYet, "TransformBy is not available for " + GetType().Name);

        public virtual Entity GetTransformedCopy(Matrix3d transform)
        {
            var copy = (Entity)Clone();
            copy.TransformBy(transform);
            return copy;
        }

        public virtual void Explode(DBObjectCollection entitySet) => throw new Exception(ErrorStatus.NotApplicable, "eCannotExplodeEntity");

        public void ExplodeToOwnerSpace()
        {
            using (var pieces = new DBObjectCollection())
            {
                Explode(pieces);
                var owner = (BlockTableRecord)_database.Find(OwnerId.OldId);
                foreach (Entity e in pieces) owner.AppendEntity(e);
            }
        }

        public void IntersectWith(Entity entityPointer, Intersect intersectType, Point3dCollection points, IntPtr thisGraphicSystemMarker, IntPtr otherGraphicSystemMarker)
            => IntersectWith(entityPointer, intersectType, points, 0L, 0L);

        /// <summary>
        /// Points are found only when both entities are curves, so any other pair adds nothing
        /// here. AutoCAD also intersects other entity types.
        /// </summary>
        public void IntersectWith(Entity entityPointer, Intersect intersectType, Point3dCollection points, long thisGraphicSystemMarker, long otherGraphicSystemMarker)
        {
            if (this is Curve a && entityPointer is Curve b)
                foreach (var p in Curve.Intersections(a, b, intersectType)) points.Add(p);
        }

        public void IntersectWith(Entity entityPointer, Intersect intersectType, Plane projectionPlane, Point3dCollection points, IntPtr thisGraphicSystemMarker, IntPtr otherGraphicSystemMarker)
            => IntersectWith(entityPointer, intersectType, points, 0L, 0L);

        /// <summary>
        /// The projection plane is ignored in this stub, and the operands are intersected as they
        /// lie. AutoCAD projects them onto the plane first.
        /// </summary>
        public void IntersectWith(Entity entityPointer, Intersect intersectType, Plane projectionPlane, Point3dCollection points, long thisGraphicSystemMarker, long otherGraphicSystemMarker)
            => IntersectWith(entityPointer, intersectType, points, 0L, 0L);

        /// <summary>
        /// Highlighting and drawing do nothing here, unlike AutoCAD, which updates the display.
        /// </summary>
        public void Highlight() { }
        public void Unhighlight() { }
        public void Draw() { }
        public void RecordGraphicsModified(bool setModified) { }
    }
}
