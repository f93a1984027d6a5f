/*
 * Moves one entity to the top of the draw order of the block table record that owns it, in the
 * current document. The document is locked for writing first, then a single transaction opens the
 * entity, its owner and the owner's draw order table. Nothing changes unless that transaction
 * commits.
 */
using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;

using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.DatabaseServices;

using AutoCAD.Extensions.Runtime;

using C3D.AutoCAD.EditorInput;
using C3D.AutoCAD.EditorInput.Selection;
namespace AutoCAD.Extensions.DatabaseServices
{
    public static class BlockExtension
    {
        /// <summary>
        /// Set based on the block id the block to the top.
        /// </summary>
        /// <param name="BlockID"></param>
        public static void SetBlockToTop(this ObjectId BlockID)
        {
            Document doc = AcApp.DocumentManager.CurrentDocument;

            using (doc.LockDocument(DocumentLockMode.ForceWrite, null, null, true))
            {
                Database db = doc.Database;

                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    Entity SelectedBlock = ta.GetObject(BlockID, OpenMode.ForRead) as Entity;

                    // Entity.BlockId is the owning space, such as model space, so the draw order
                    // changed is the one of the space holding the entity.
                    BlockTableRecord Block = ta.GetObject(SelectedBlock.BlockId, OpenMode.ForRead) as BlockTableRecord;

                    DrawOrderTable DrawOrderTable = ta.GetObject(Block.DrawOrderTableId, OpenMode.ForWrite) as DrawOrderTable;

                    // MoveToTop takes a collection, so the single id is wrapped in a one-element
                    // collection.
                    ObjectIdCollection Collection = new ObjectIdCollection();

                    Collection.Add(BlockID);
                    DrawOrderTable.MoveToTop(Collection);

                    ta.Commit();
                }
            }
        }
    }
}
