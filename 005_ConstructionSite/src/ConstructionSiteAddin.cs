using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using ConstructionSite.BlocksHelpers;
using ConstructionSite.ExtendedData;
using ConstructionSite.Model;
using ConstructionSite.Views.Windows;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace ConstructionSite
{
    /// <summary>
    /// The add-in AutoCAD loads; its assembly's folder locates the bundled sign drawing. One command per job: place,
    /// edit, refresh and 3D.
    /// </summary>
    public class ConstructionSiteAddin : AutoCADAddin
    {
        public ConstructionSiteAddin() : base(typeof(ConstructionSiteAddin))
        {
        }

        /// <summary>
        /// Places signs along a picked curve through the window in insert mode.
        /// </summary>
        [CommandMethod("ConstructionSite")]
        public void Insert() => ShowWindow(new ConstrunctionSiteModel(), ObjectId.Null);

        /// <summary>
        /// Picks a placed set and opens the window in edit mode with its stored settings.
        /// </summary>
        [CommandMethod("ConstructionSiteEdit")]
        public void Edit()
        {
            var edit = new EditEntity();
            if (edit.GetObject() != null)
                ShowWindow(edit._Model, edit.ConstructionSiteId);
        }

        /// <summary>
        /// Rewrites the stored data of all placed sets (dropping those whose curve is gone), then rebuilds each set.
        /// </summary>
        [CommandMethod("ConstructionSiteRefresh")]
        public void Refresh()
        {
            UpdateExtensionDictionary.UpdateAllForgeConstructionSiteExtension();
            var db = AcadApp.DocumentManager.MdiActiveDocument.Database;
            using (var ta = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId<BlockReference> id in db.GetAllObjectIdsOfType<BlockReference>().ToList())
                    if (ExtensionDataHelper.IsConstructionSite(id))
                        new RefreshBlockReference(id).AssignMaterial(ta);
                ta.Commit();
            }
        }

        /// <summary>
        /// Turns the signs of a picked set into 3D blocks of extruded solids.
        /// </summary>
        [CommandMethod("ConstructionSite3D")]
        public void To3D()
        {
            var siteId = BlockReader.SelectConstructionSite();
            if (siteId.IsNull)
                return;
            using (var ta = siteId.Database.TransactionManager.StartTransaction())
            {
                var site = (BlockReference)ta.GetObject(siteId, OpenMode.ForRead);
                var space = (BlockTableRecord)ta.GetObject(siteId.Database.CurrentSpaceId, OpenMode.ForWrite);
                foreach (ObjectId id in ((BlockTableRecord)ta.GetObject(site.BlockTableRecord, OpenMode.ForRead)).Cast<ObjectId>().ToList())
                    if (ta.GetObject(id, OpenMode.ForRead) is BlockReference)
                        new BlockToSolid(id, ta, space);
                ta.Commit();
            }
        }

        private static void ShowWindow(ConstrunctionSiteModel model, ObjectId constructionSiteId) => AcadApp.ShowModalWindow(new ConstructionSiteWindow(model, constructionSiteId));
    }
}
