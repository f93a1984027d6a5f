using Autodesk.AutoCAD.DatabaseServices;
using ConstructionSite.Model;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace ConstructionSite.ExtendedData
{
    public partial class ExtensionDataHelper
    {
        /// <summary>
        /// True when the entity carries construction site data.
        /// </summary>
        public static bool IsConstructionSite(ObjectId Id) => CheckIfExtensionAlreadyExist(Id);

        /// <summary>
        /// Reads the site data stored on a placed set (the positional record AddData writes); null when there is
        /// none or its curve handle no longer resolves.
        /// </summary>
        public static ConstrunctionSiteModel GetSiteData(ObjectId Id, bool isrefresh, bool IsReadSigns)
        {
            using (Transaction ta = AcadApp.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
            {
                var model = UpdateExtensionDictionary.GetSiteData(Id, ta, isrefresh, IsReadSigns);
                ta.Commit();
                return model;
            }
        }

        /// <summary>
        /// Gives the curve a unique ID unless it has one, and returns the ID it carries.
        /// </summary>
        public static int? AddDataToCurve(ObjectId Id)
        {
            AddDataToCurve(Id, null);
            using (Transaction ta = AcadApp.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
            {
                return UpdateExtensionDictionary.GetCurveUniqueid(Id, ta);
            }
        }

        /// <summary>
        /// Writes the curve record; a curve that already has an ID keeps it.
        /// </summary>
        public static void AddDataToCurve(ObjectId Id, int? UniqueID) => UpdateExtensionDictionary.AddDataToCurve(Id, UniqueID);
    }
}
