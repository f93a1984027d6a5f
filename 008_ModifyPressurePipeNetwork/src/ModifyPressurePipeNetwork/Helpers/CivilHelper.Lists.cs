/*
 * Lists drawing objects as ObjectId-to-name dictionaries: TIN surfaces and layers are read in a
 * read-only transaction on the active document, and their dictionaries are rebuilt in name order.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

namespace ModifyPressurePipeNetwork.Helpers
{
    public partial class CivilHelper
    {
        /// <summary>
        /// The TIN surfaces of the drawing, by name.
        /// </summary>
        public static Dictionary<ObjectId, string> GetAllTinSurfaces()
        {
            Dictionary<ObjectId, string> surfaces = new Dictionary<ObjectId, string>();
            // The transaction is never committed; it only opens objects for reading and is
            // discarded on dispose.
            using (var ta = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                foreach (var surface in AllSurfaces())
                {
                    // AllSurfaces yields the surfaces; only those that open as TinSurface are
                    // kept.
                    if (ta.GetObject(surface.Key, OpenMode.ForRead) is TinSurface)
                        surfaces.Add(surface.Key, surface.Value);
                }
            }
            // Rebuilds the dictionary from the name-sorted pairs, so keys are added in name order.
            return surfaces.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// The layers of the drawing, by name.
        /// </summary>
        public static Dictionary<ObjectId, string> GetLayerIDS()
        {
            Dictionary<ObjectId, string> layers = new Dictionary<ObjectId, string>();
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (var ta = db.TransactionManager.StartTransaction())
            {
                var layerTable = (LayerTable)ta.GetObject(db.LayerTableId, OpenMode.ForRead);
                foreach (ObjectId layerId in layerTable)
                {
                    // Each layer id appears once in the table, so Add does not meet a duplicate
                    // key.
                    layers.Add(layerId, ((LayerTableRecord)ta.GetObject(layerId, OpenMode.ForRead)).Name);
                }
            }
            return layers.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// Returns the dictionary getAssemblies builds; the two methods below follow the same
        /// pattern with their own builders.
        /// </summary>
        public static Dictionary<ObjectId, string> GetAllAssembliesInDrawing(CivilDocument doc) => getAssemblies();

        public static Dictionary<ObjectId, string> GetCodeSetStyles(CivilDocument doc) => getCodeSetStyles();

        public static Dictionary<ObjectId, string> GetProfilelabelStyles(CivilDocument doc) => getProfileLabelSetStyles();
    }
}
