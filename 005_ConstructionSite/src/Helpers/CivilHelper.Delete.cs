using Autodesk.AutoCAD.DatabaseServices;
using ConstructionSite.ExtendedData;

namespace ConstructionSite.Helpers
{
    public partial class CivilHelper
    {
        /// <summary>
        /// Erases a placed set: the block reference and its block definition with the signs in it.
        /// </summary>
        public static void DeleteBlockReference(ObjectId blockReferenceId)
        {
            using (Transaction ta = blockReferenceId.Database.TransactionManager.StartTransaction())
            {
                var blockReference = (BlockReference)ta.GetObject(blockReferenceId, OpenMode.ForWrite);
                var definition = (BlockTableRecord)ta.GetObject(blockReference.BlockTableRecord, OpenMode.ForWrite);
                blockReference.Erase();
                definition.Erase();
                ta.Commit();
            }
        }

        /// <summary>
        /// Erases a placed set and, when a curve is given, the curve's link record.
        /// </summary>
        public static void DeleteBlockReference(ObjectId blockReferenceId, ObjectId curveId)
        {
            DeleteBlockReference(blockReferenceId);
            if (!curveId.IsNull)
                ExtensionDataHelper.RemoveExtension(curveId);
        }
    }
}
