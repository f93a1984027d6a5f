using Autodesk.AutoCAD.DatabaseServices;

namespace ConstructionSite.ExtendedData
{
    public static class ObjectIdExtensions
    {
        /// <summary>
        /// The unique ID stored on a curve by AddDataToCurve, or null.
        /// </summary>
        public static long? GetUniqueID(this ObjectId id)
        {
            if (id.IsNull)
                return null;
            using Transaction ta = id.Database.TransactionManager.StartTransaction();
            return UpdateExtensionDictionary.GetCurveUniqueid(id, ta);
        }
    }
}
