/*
 * Turns existing entities into a new block definition and inserts one reference to it. Both
 * CreateBlock overloads do the same steps in one transaction on the active document: choose a free
 * name, add a BlockTableRecord at the base point, move the entities into it, insert a reference at
 * that point, and commit. They differ only in where the base point comes from: the start of a
 * given curve, or a given point. The returned id is whatever TryInsertBlockReference gives.
 */
namespace ConstructionSite.BlocksHelpers
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using AutoCAD.Extensions.DatabaseServices;
    using AutoCAD.Extensions.Geometry;
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
    public partial class BlockHelper
    {
        /// <summary>
        /// create a block in blocktable from curve data
        /// </summary>
        public static ObjectId CreateBlock(ObjectId EntityAttachedToId, ObjectIdCollection EntityIds, string Name)
        {
            ObjectId BlockReferenceID = ObjectId.Null;
            Document dwg = AcadApp.DocumentManager.MdiActiveDocument;

            using (Transaction ta = dwg.TransactionManager.StartTransaction())
            {
                // The curve is opened only to read its start point, which becomes both the block
                // origin and the insertion point.
                Curve Gcurve = (Curve)ta.GetObject(EntityAttachedToId, OpenMode.ForRead);
                Point3d BasePoint = new Point3d(Gcurve.StartPoint.X, Gcurve.StartPoint.Y, Gcurve.StartPoint.Z);

                Database db = dwg.Database;
                Editor ed = dwg.Editor;

                //Open the Block table for read
                BlockTable bltempTab = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);

                // check if this block is exist
                int Incrementnumber = 1;
                string Newname = Name;
                // Each pass rebuilds the candidate from the original name. With "Sign" and "Sign
                // (1)" taken, the loop tries "Sign (1)", then "Sign (2)", and stops there.
                while (bltempTab.Has(Newname))
                {
                    Newname = $"{Name} ({Incrementnumber})";
                    Incrementnumber++;
                }


                BlockTableRecord btr = new BlockTableRecord();
                btr.Name = Newname;
                btr.Origin = BasePoint;


                // The table was opened for read, so it must be write-enabled before Add.
                bltempTab.UpgradeOpen();
                bltempTab.Add(btr);
                ta.AddNewlyCreatedDBObject(btr, true);


                // AssumeOwnershipOf takes the entities away from their current owner, so
                // afterwards they belong only to the new definition.
                btr.AssumeOwnershipOf(EntityIds);



                // The insertion point equals the origin, so the block's contents show up where the
                // entities were.
                BlockReferenceID = dwg.TryInsertBlockReference(Newname, BasePoint, new Dictionary<string, string>(), "0");

                // An exception above skips Commit, so disposing the transaction rolls back the new
                // record and the exception reaches the caller.
                ta.Commit();
            }
            return BlockReferenceID;
        }

        /// <summary>
        /// create a block in blocktable from an origin point
        /// </summary>
        public static ObjectId CreateBlock(Point3d Origin, ObjectIdCollection EntityIds, string Name)
        {
            ObjectId BlockReferenceID = ObjectId.Null;
            Document dwg = AcadApp.DocumentManager.MdiActiveDocument;

            using (Transaction ta = dwg.TransactionManager.StartTransaction())
            {

                Database db = dwg.Database;
                Editor ed = dwg.Editor;

                //Open the Block table for read
                BlockTable bltempTab = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);

                // check if this block is exist
                int Incrementnumber = 1;
                string Newname = Name;
                while (bltempTab.Has(Newname))
                {
                    Newname = $"{Name} ({Incrementnumber})";
                    Incrementnumber++;
                }

                // Create the block table record
                BlockTableRecord btr = new BlockTableRecord();
                btr.Name = Newname;
                // The given point serves as the definition's base point and, below, as the
                // insertion point.
                btr.Origin = Origin;

                bltempTab.UpgradeOpen();
                bltempTab.Add(btr);
                ta.AddNewlyCreatedDBObject(btr, true);

                // assuem owenership after to ensure the symbol is there
                btr.AssumeOwnershipOf(EntityIds);

                BlockReferenceID = dwg.TryInsertBlockReference(Newname, Origin, new Dictionary<string, string>(), "0");

                ta.Commit();
            }
            return BlockReferenceID;
        }
    }
}
