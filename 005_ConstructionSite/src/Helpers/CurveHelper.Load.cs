using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace ConstructionSite.Helpers
{
    public partial class CurveHelper
    {
        /// <summary>
        /// Draws the pick previews of the start and end points.
        /// </summary>
        private readonly TransientManager tm = TransientManager.CurrentTransientManager;

        /// <summary>
        /// The whole curve.
        /// </summary>
        public CurveHelper(ObjectId curveId)
        {
            CurveID = curveId;
            using Transaction ta = AcadApp.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction();
            LoadCurve(ta);
            ta.Commit();
        }

        /// <summary>
        /// The part of the curve between two distances from its start.
        /// </summary>
        public CurveHelper(ObjectId curveId, double startDistance, double endDistance)
        {
            CurveID = curveId;
            using Transaction ta = AcadApp.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction();
            LoadCurveByDistance(ta, startDistance, endDistance);
            ta.Commit();
        }

        /// <summary>
        /// The part between two distances, or the whole curve when isCompleteLength is set.
        /// </summary>
        public CurveHelper(ObjectId curveId, double startDistance, double endDistance, bool isCompleteLength)
        {
            CurveID = curveId;
            using Transaction ta = AcadApp.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction();
            LoadCurveRange(ta, startDistance, endDistance, isCompleteLength);
            ta.Commit();
        }

        /// <summary>
        /// The curve a placed set belongs to: id when it carries the unique ID, else the first curve of the drawing
        /// that does, else a null id.
        /// </summary>
        public static ObjectId GetValidCurveOlD(ObjectId id, long uniqueID)
        {
            ObjectId validCurve = id;
            using Transaction ta = AcadApp.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction();
            new CurveHelper(id).FindCurveByUniqueID(ta, id, uniqueID, ref validCurve);
            ta.Commit();
            return validCurve;
        }
    }
}
