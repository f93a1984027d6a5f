// Stand-in for the Civil 3D .NET API (Autodesk.Civil.ApplicationServices, Autodesk.Aec.ProductInformation): the Civil document of an AutoCAD drawing.
// It holds nothing itself: alignments, surfaces, networks, corridors and styles are objects of the drawing.
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using Autodesk.Civil.Settings;

namespace Autodesk.Aec
{
    public static class ProductInformation
    {
        /// <summary>The release id of the running Civil 3D; the stand-in reports a current release.</summary>
        public static double VersionIdAsDouble => 13.7;
    }
}

namespace Autodesk.Civil.ApplicationServices
{
    public static class CivilApplication
    {
        public static CivilDocument ActiveDocument => CivilDocument.GetCivilDocument(Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database);
    }

    public partial class CivilDocument : Autodesk.AutoCAD.Runtime.DisposableWrapper
    {
        private CivilDocument(Database db) { Database = db; }

        public static CivilDocument GetCivilDocument(Database db) => new CivilDocument(db);

        internal Database Database { get; }

        public ObjectIdCollection GetAlignmentIds() => CivilDb.Ids<Alignment>(Database);
        public ObjectIdCollection GetSitelessAlignmentIds() => CivilDb.Ids<Alignment>(Database, a => a.SiteId.IsNull);
        public ObjectIdCollection GetSurfaceIds() => CivilDb.Ids<Surface>(Database);
        public ObjectIdCollection GetPipeNetworkIds() => CivilDb.Ids<Network>(Database);
        public ObjectIdCollection GetPressurePipeNetworkIds() => CivilDb.Ids<PressurePipeNetwork>(Database);
        public CorridorCollection CorridorCollection => new CorridorCollection(Database);
        public AssemblyCollection AssemblyCollection => new AssemblyCollection(Database);
        public PointGroupCollection PointGroups => new PointGroupCollection(Database);
        public StylesRoot Styles => new StylesRoot(Database);
        public SettingsRoot Settings => new SettingsRoot(Database);
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    /// <summary>Finds the Civil objects of a drawing (all of them are objects of the AutoCAD drawing).</summary>
    internal static class CivilDb
    {
        internal static IEnumerable<T> All<T>(Database db) where T : DBObject
            => db.AllObjects.OfType<T>().Where(o => !o.IsErased).OrderBy(o => o.Handle.Value);

        internal static ObjectIdCollection Ids<T>(Database db, System.Func<T, bool> where = null) where T : DBObject
            => new ObjectIdCollection(All<T>(db).Where(o => where == null || where(o)).Select(o => o.ObjectId).ToArray());

        internal static ObjectId AppendToModelSpace(Database db, Autodesk.AutoCAD.DatabaseServices.Entity entity)
        {
            var ms = (BlockTableRecord)db.ModelSpaceId.GetObject(OpenMode.ForWrite);
            return ms.AppendEntity(entity);
        }

        internal static ObjectId Add(Database db, DBObject obj) => db.AddObject(obj, ObjectId.Null);
    }
}
