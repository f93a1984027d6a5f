/*
 * Rebuilds a construction site's blocks from the model stored in the site block's extension data.
 * When the model's linked object id is null, the user is asked whether to relink. On Yes, the view
 * zooms to the site, the user picks a new entity, and the old references are deleted and inserted
 * again. With a valid link, the delete-and-insert happens directly. Temporary graphics are removed
 * at the end, and any exception ends the method silently.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Ribbon;
using ConstructionSite.FilterExtention;
using ConstructionSite.Helpers;
using ConstructionSite.Model;
using System.Collections.Generic;
using System.Windows;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace ConstructionSite.BlocksHelpers
{
    public class RefreshBlockReference
    {

        public ObjectId ConstructionSiteID { get; set; }
        public List<BlockEntity> AllSigns { get; set; }

        public RefreshBlockReference(ObjectId constructionSite)
        {
            ConstructionSiteID = constructionSite;
        }

        public void AssignMaterial(Transaction ta)
        {

            var ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            // Any exception, including a failed cast when the id is not a block reference, is
            // swallowed here.
            try
            {
                var brefOfconstructionSite
                    = (BlockReference)ta.GetObject(ConstructionSiteID, OpenMode.ForWrite);

                // The name is read before the deletion below, which is then followed by
                // reinsertion under this same name.
                string blockName = brefOfconstructionSite.Name;

                ConstrunctionSiteModel construnctionSiteModel = ExtendedData.ExtensionDataHelper.GetSiteData(ConstructionSiteID, true, false);
                var idWeg = construnctionSiteModel.SelectedObjectid;


                // A null SelectedObjectid is treated as a lost link to the picked object.
                if (idWeg.IsNull)
                {

                    if (System.Windows.MessageBox.Show($"Dynamic linking with the selected object is lost, Select Yes to create the linking again", $"{brefOfconstructionSite.Name}", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {

                        // Zooms to the site block's extents so it is in view while the user picks.
                        ConstructionSite.Helpers.CivilHelper.ZoomWin(ed, brefOfconstructionSite.GeometricExtents.MinPoint, brefOfconstructionSite.GeometricExtents.MaxPoint);
                        // A failure while picking or rebuilding is ignored, and the graphics are
                        // still removed afterwards.
                        try
                        {
                            construnctionSiteModel.PickEntity();
                            idWeg = new ObjectId();
                            CivilHelper.DeleteBlockReference(ConstructionSiteID, idWeg);
                            construnctionSiteModel.InsterBlocks(blockName, brefOfconstructionSite.LayerId, false);
                        }
                        catch
                        {

                        }

                        construnctionSiteModel.RemoveGraphics();

                    }
                }
                else
                {
                    idWeg = new ObjectId();
                    CivilHelper.DeleteBlockReference(ConstructionSiteID, idWeg);
                    construnctionSiteModel.InsterBlocks(blockName, brefOfconstructionSite.LayerId, false);
                }
                // Runs on every path that reaches it, including when the user answers No.
                construnctionSiteModel.RemoveGraphics();
            }
            catch
            {
            }
        }
    }

}
