// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): layout viewports and groups.
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A paper-space viewport: a Width x Height rectangle at CenterPoint showing model space around ViewCenter.</summary>
    public class Viewport : Entity
    {
        public Point3d CenterPoint { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public Point2d ViewCenter { get; set; }
        public Point3d ViewTarget { get; set; }
        public Vector3d ViewDirection { get; set; } = Vector3d.ZAxis;
        public double TwistAngle { get; set; }
        /// <summary>Paper units per model unit.</summary>
        public double CustomScale { get; set; } = 1;

        protected override IEnumerable<Point3d> BoundingPoints
        {
            get
            {
                yield return new Point3d(CenterPoint.X - Width / 2, CenterPoint.Y - Height / 2, CenterPoint.Z);
                yield return new Point3d(CenterPoint.X + Width / 2, CenterPoint.Y + Height / 2, CenterPoint.Z);
            }
        }
    }

    /// <summary>A named set of entities kept in the group dictionary; erased members drop out.</summary>
    public class Group : DBObject
    {
        private List<ObjectId> _entities = new List<ObjectId>();

        public Group() { }
        public Group(string description, bool selectable) { Description = description; Selectable = selectable; }

        public string Description { get; set; }
        public bool Selectable { get; set; } = true;
        public string Name => (_database?.Find(OwnerId.OldId) as DBDictionary)?.NameAt(ObjectId);
        public int NumEntities => GetAllEntityIds().Length;

        public ObjectId[] GetAllEntityIds() => _entities.Where(id => !id.IsErased).ToArray();

        public void Append(ObjectIdCollection ids) { AssertWriteEnabled(); foreach (ObjectId id in ids) _entities.Add(id); }
    }
}
