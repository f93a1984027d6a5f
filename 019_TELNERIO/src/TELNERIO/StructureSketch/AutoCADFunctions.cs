/*
 * Wraps AutoCAD .NET calls for the active drawing. It imports whole DWG files and block
 * definitions from side databases, creates and deletes entities and block references, reads and
 * writes block attributes, and offers a few plane-geometry helpers. Many methods lock the active
 * document, open a transaction, work through the block table or model space, and commit.
 * CreateBlockReference and one Delete_Autocad_Block overload work inside a transaction the caller
 * owns and leave the commit to the caller. CircleIntersection and RoundDown build real temporary
 * circles or lines in model space through the Create methods, query them, and erase them again
 * with Delete_Entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace TELNERIO.StructureSketch
{
    /// <summary>
    /// Methoden um auf AutoCAD zurück zu greifen.
    /// </summary>
    public static partial class AutoCADFunctions
    {
        /// <summary>
        /// Gib mir den offenen Autocad-Drawing zurück.
        /// </summary>
        public static Document Drawing
        {
            get
            {
                // Returns the document manager's CurrentDocument. ReadAttribute and SetAttribute
                // also read CurrentDocument, while most other methods here go straight to
                // MdiActiveDocument.
                return Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument;
            }
        }

        /// <summary>
        /// Einlesen einer Autocad-Datei.
        /// </summary>
        public static void DWGInsert(string FileName, Point3d rPosition)
        {
            // The side database is created without a default drawing (buildDefaultDrawing false)
            // so that ReadDwgFile can fill it. It belongs to this method and is disposed after the
            // insert.
            Database db = new Database(false, true);
            // The file is opened with read sharing, and the file handle is closed once loading
            // ends (closeInput true). The password is empty.
            db.ReadDwgFile(FileName, System.IO.FileShare.Read, true, String.Empty);

            // The transform is built as identity × scaling × displacement. With the scale fixed at
            // 1, only the displacement has an effect.
            Matrix3d xfrm = Matrix3d.Identity;
            double sc = 1;
            // The Z of rPosition is dropped. For example, a position of (100, 50, 7) moves the
            // inserted content by (100, 50, 0).
            Vector3d xfLatestDrawing = new Vector3d(rPosition.X, rPosition.Y, 0.0);

            xfrm = xfrm * Matrix3d.Scaling(sc, Point3d.Origin) * Matrix3d.Displacement(xfLatestDrawing);

            // Database.Insert copies the side database's model space into the active drawing's
            // model space through the transform. The last argument keeps the source database
            // intact, so it can still be disposed normally afterwards.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.Insert(xfrm, db, true);
            db.Dispose();
        }

        /// <summary>
        /// Gib mir die Blockdefinition der gewünschten Blöcke zurück
        /// </summary>
        public static void ImportBlocks(List<String> listblknames, String sourceFileName)
        {
            // Collects the requested names that the active drawing does not define yet. Only these
            // names are looked up in the source file later.
            List<String> listoutblknames = new List<string>();
            Database blkdb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            bool bFound = false;

            using (Transaction blkTransaction = blkdb.TransactionManager.StartTransaction())
            {
                BlockTable blkTable;
                blkTable = (BlockTable)blkTransaction.GetObject(blkdb.BlockTableId, OpenMode.ForRead);

                // Each name is checked on its own and bFound is reset for each name. For example,
                // with names A and B, if the drawing defines A but not B, only B ends up in
                // listoutblknames.
                foreach (string sBlkName in listblknames)
                {
                    bFound = false;
                    // Has only tells whether some record carries the name. The scan below also
                    // demands a named, non-layout block, so a name that matches only a layout or
                    // anonymous record still counts as missing.
                    if (blkTable.Has(sBlkName))
                    {
                        foreach (ObjectId blkObjID in blkTable)
                        {
                            BlockTableRecord btr;
                            btr = (BlockTableRecord)blkTransaction.GetObject(blkObjID, OpenMode.ForRead, false);
                            if (!btr.IsAnonymous && !btr.IsLayout)
                            {
                                if (btr.Name.Equals(sBlkName))
                                {
                                    bFound = true;

                                }
                            }
                            // Each record opened in this scan is disposed right away, because only
                            // the match flag is kept.
                            btr.Dispose();
                        }
                    }
                    if (!bFound)
                    {
                        listoutblknames.Add(sBlkName);
                    }
                }
                // The source file is read only when at least one name is missing. If every
                // requested block is already defined, the method just commits the read-only
                // transaction.
                if (listoutblknames.Count > 0)
                {
                    Database blocksDB = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                    // The second Database object is a private copy of the source DWG. The finally
                    // block disposes it on every path, whether or not the read or the clone fails.
                    Database sourceDB = new Database(false, true);
                    try
                    {
                        sourceDB.ReadDwgFile(sourceFileName, System.IO.FileShare.Read, true, String.Empty);

                        ObjectIdCollection idCol = new ObjectIdCollection();

                        Autodesk.AutoCAD.DatabaseServices.TransactionManager tm = sourceDB.TransactionManager;
                        using (Transaction myT = tm.StartTransaction())
                        {
                            blkTable = (BlockTable)tm.GetObject(sourceDB.BlockTableId, OpenMode.ForRead, false);
                            // The outer loop runs over the missing names and the inner loop over
                            // every record of the source block table, so each match adds its id
                            // once per requested name. Names the source file lacks add nothing.
                            foreach (string sBlkName in listoutblknames)
                            {
                                foreach (ObjectId btrId in blkTable)
                                {
                                    BlockTableRecord btr =
                                         (BlockTableRecord)tm.GetObject(btrId, OpenMode.ForRead, false);
                                    if (!btr.IsAnonymous && !btr.IsLayout)
                                    {
                                        if (btr.Name.Equals(sBlkName))
                                        {
                                            idCol.Add(btrId);
                                        }
                                    }
                                }
                            }
                            myT.Commit();
                        }
                        IdMapping map = new IdMapping();
                        // WblockCloneObjects deep-clones the collected definitions into the active
                        // drawing's block table, together with what they depend on (layers, nested
                        // blocks and the like). DuplicateRecordCloning.Replace overwrites any
                        // same-named record already there. An empty idCol clones nothing.
                        sourceDB.WblockCloneObjects(idCol, blocksDB.BlockTableId, map, DuplicateRecordCloning.Replace, false);
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        // Only AutoCAD runtime exceptions are caught here, and they are written to
                        // the command line. Any other exception type passes through to the caller
                        // after sourceDB has been disposed.
                        Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nError during copy: " + ex.Message);
                    }
                    finally
                    {
                        sourceDB.Dispose();
                    }
                }
                // This commit closes the transaction on the active database that was opened for
                // the existence check. The clone itself runs through WblockCloneObjects and does
                // not rely on this transaction.
                blkTransaction.Commit();
            }
        }

        /// <summary>
        /// Looks up a named, non-anonymous, non-layout block definition in the active drawing. It
        /// returns the definition's ObjectId, or ObjectId.Null when there is none, and hands back
        /// the opened record through btrreturn, which is null when nothing is found.
        /// </summary>
        public static ObjectId ExistBlock(String sourceName, ref BlockTableRecord btrreturn)
        {
            btrreturn = null;
            ObjectId objectId = ObjectId.Null;
            Document dwg = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database blkdb = dwg.Database;

            using (dwg.LockDocument())
            {
                using (var acTrans = blkdb.TransactionManager.StartTransaction())
                {
                    BlockTable bt = (BlockTable)acTrans.GetObject(blkdb.BlockTableId, OpenMode.ForRead, false);

                    // When the name is absent, the scan is skipped and both results keep their
                    // empty values set above.
                    if (bt.Has(sourceName))
                    {
                        foreach (ObjectId btrId in bt)
                        {
                            BlockTableRecord btr = (BlockTableRecord)acTrans.GetObject(btrId, OpenMode.ForRead, false);
                            if (!btr.IsAnonymous && !btr.IsLayout)
                            {
                                if (btr.Name.Equals(sourceName))
                                {
                                    btrreturn = btr;
                                    objectId = btr.ObjectId;
                                }
                            }
                            // Every scanned record except the matched one is disposed. The matched
                            // record is kept open so it can be returned through btrreturn.
                            if (btr != btrreturn) btr.Dispose();
                        }
                    }
                    acTrans.Commit();
                }
            }
            return objectId;
        }
        /// <summary>
        /// Gib mir die Blockdefinition der gewünschten Blöcke zurück
        /// </summary>
        public static void ImportBlocks(String blkName, String sourceFileName)
        {
            Document dwg = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database blkdb = dwg.Database;
            bool bFound = false;

            using (dwg.LockDocument())
            {
                using (Transaction blkTransaction = blkdb.TransactionManager.StartTransaction())
                {
                    BlockTable blkTable;
                    blkTable = (BlockTable)blkTransaction.GetObject(blkdb.BlockTableId, OpenMode.ForRead);

                    // As in the list form, a name that only belongs to an anonymous or layout
                    // record leaves bFound false, and the block is then copied from the source
                    // file.
                    if (blkTable.Has(blkName))
                    {
                        foreach (ObjectId blkObjID in blkTable)
                        {
                            BlockTableRecord btr;
                            btr = (BlockTableRecord)blkTransaction.GetObject(blkObjID, OpenMode.ForRead, false);
                            if (!btr.IsAnonymous && !btr.IsLayout)
                            {
                                if (btr.Name.Equals(blkName))
                                {
                                    bFound = true;

                                }
                            }
                            btr.Dispose();
                        }
                    }
                    if (!bFound)
                    {
                        Database blocksDB = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                        Database sourceDB = new Database(false, true);
                        try
                        {
                            sourceDB.ReadDwgFile(sourceFileName, System.IO.FileShare.Read, true, String.Empty);

                            ObjectIdCollection idCol = new ObjectIdCollection();

                            Autodesk.AutoCAD.DatabaseServices.TransactionManager tm = sourceDB.TransactionManager;
                            using (Transaction myT = tm.StartTransaction())
                            {
                                blkTable = (BlockTable)tm.GetObject(sourceDB.BlockTableId, OpenMode.ForRead, false);
                                // Every named, non-layout record in the source whose name equals
                                // blkName is added. If the source does not define blkName, idCol
                                // stays empty and the clone below copies nothing.
                                foreach (ObjectId btrId in blkTable)
                                {
                                    BlockTableRecord btr =
                                         (BlockTableRecord)tm.GetObject(btrId, OpenMode.ForRead, false);
                                    if (!btr.IsAnonymous && !btr.IsLayout)
                                    {
                                        if (btr.Name.Equals(blkName))
                                        {
                                            idCol.Add(btrId);
                                        }
                                    }
                                }
                                myT.Commit();
                            }

                            IdMapping map = new IdMapping();
                            // Replace lets the cloned definition overwrite any record of the same
                            // name in the target block table.
                            sourceDB.WblockCloneObjects(idCol, blocksDB.BlockTableId, map, DuplicateRecordCloning.Replace, false);
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nError during copy: " + ex.Message);
                        }
                        finally
                        {
                            sourceDB.Dispose();
                        }
                    }
                    // The commit runs whether or not the import took place. An AutoCAD error
                    // during the copy has already been reported and does not stop this
                    // transaction.
                    blkTransaction.Commit();
                }
            }
        }

        /// <summary>
        /// Erzeuge einen Block im Autocad
        /// </summary>
        public static BlockReference CreateBlockReference(string blkName, Point3d rPosition, Transaction tr, double dAngle, double dScale)
        {
            // The caller's transaction must belong to the active drawing's database, because both
            // the block table and model space are opened through tr. The caller also has to commit
            // tr for the new reference to remain.
            Database blocksDB = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            BlockReference _br = null;
            BlockTable bt = (BlockTable)tr.GetObject(blocksDB.BlockTableId, OpenMode.ForRead);
            // Block table names are unique, so at most one record matches. When none matches, the
            // method returns null and adds nothing.
            foreach (ObjectId btrId in bt)
            {
                BlockTableRecord btr = (BlockTableRecord)tr.GetObject(btrId, OpenMode.ForWrite);
                if ((btr != null) && btr.Name.Equals(blkName))
                {
                    // Create the block reference and add it to the drawing.
                    BlockReference br = _br = new BlockReference(rPosition, btr.ObjectId);
                    try
                    {
                        ((BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite)).AppendEntity(br);
                        // The new reference is registered with the caller's transaction. Scale and
                        // rotation are set after that, so they become part of the same pending
                        // change.
                        tr.AddNewlyCreatedDBObject(br, true);

                        // Scale3d with one value scales X, Y and Z alike. The rotation is in
                        // radians about the reference's normal.
                        br.ScaleFactors = new Scale3d(dScale);
                        br.Rotation = dAngle;
                    }
                    catch
                    {
                        // If appending or registering fails, the reference is disposed before the
                        // exception is rethrown. This way the failure reaches the caller without
                        // leaving an orphan object.
                        br.Dispose();
                        throw;
                    }
                }
            }
            return _br;
        }

        /// <summary>
        /// Erzeuge ein AutoCAD-Text-Element
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="sText"></param>
        /// <param name="dHeight"></param>
        /// <param name="dRotation"></param>
        /// <param name="sLayer"></param>
        /// <param name="iColor"></param>
        /// <param name="pAtt"></param>
        /// <param name="showborder"></param>
        /// <returns></returns>
        public static MText CreateText(Point3d p1, string sText, double dHeight, double dRotation, string sLayer, short iColor = 0, AttachmentPoint pAtt = AttachmentPoint.MiddleCenter, bool showborder = false)
        {
            // Stays null only if an exception leaves the method. Otherwise it holds the committed
            // MText, which is already closed by the time it is returned.
            MText acEnt = null;

            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (acDoc.LockDocument())
            {
                Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

                // Start a transaction
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    // Open the Block table for read
                    BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead)
                                                       as BlockTable;

                    // Open the Block table record Model space for write
                    BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                                    OpenMode.ForWrite) as BlockTableRecord;
                    // SetDatabaseDefaults gives the MText the drawing's current layer, color, text
                    // style and similar defaults. The explicit settings below then override the
                    // properties they touch.
                    acEnt = new MText();
                    acEnt.SetDatabaseDefaults();
                    acEnt.Contents = sText;
                    // Any height below 0.01 falls back to 1. For example, a height of 0.005, 0 or
                    // -2 becomes 1, while 0.02 is kept.
                    if (dHeight < 0.01)
                    {
                        dHeight = 1;
                    }
                    acEnt.TextHeight = dHeight;
                    // The attachment point decides which part of the text box sits on Location.
                    // With the default MiddleCenter, the text is centred on p1.
                    acEnt.Attachment = pAtt;
                    Point3d insPt = new Point3d(p1.X, p1.Y, p1.Z);

                    acEnt.Location = insPt;
                    // ColorIndex is set even for the default 0, and ACI 0 means ByBlock. This
                    // differs from the arc, circle and line helpers, which change color only for
                    // positive indices.
                    acEnt.ColorIndex=iColor;
                    acEnt.Rotation = dRotation;
                    acEnt.ShowBorders = showborder;
                    // The layer name must already exist in the drawing. Otherwise the setter
                    // throws and the transaction is disposed without a commit.
                    acEnt.Layer = sLayer;

                    // Add the new object to Model space of the database
                    acBlkTblRec.AppendEntity(acEnt);

                    // Add the new object to the transaction
                    acTrans.AddNewlyCreatedDBObject(acEnt, true);
                    // Committing hands the text to the drawing. If an exception happens before
                    // this point, the transaction is disposed uncommitted and nothing is added.
                    acTrans.Commit();
                }
            }

            return acEnt;
        }
        /// <summary>
        /// Erzeuge ein DbText Element im Autocad
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="sText"></param>
        /// <param name="dHeight"></param>
        /// <param name="dRotation"></param>
        /// <param name="sLayer"></param>
        /// <param name="pAtt"></param>
        /// <returns></returns>
        public static DBText CreateDBText(Point3d p1, string sText, double dHeight, double dRotation, string sLayer, ObjectId TextStyleId, AttachmentPoint pAtt = AttachmentPoint.MiddleCenter)
        {
            // Builds single-line DBText the same way CreateText builds MText, but it also takes a
            // text style id.
            DBText acEnt = null;
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (acDoc.LockDocument())
            {
                Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

                // Start a transaction
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    // Open the Block table for read
                    BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead)
                                                       as BlockTable;

                    // Open the Block table record Model space for write
                    BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                                    OpenMode.ForWrite) as BlockTableRecord;

                    // Create the DBText object
                    acEnt = new DBText();
                    // Defaults are applied first, so the style, layer, height and position set
                    // below override the drawing's current settings.
                    acEnt.SetDatabaseDefaults();
                    acEnt.TextString = sText;
                    // As in CreateText, a height below 0.01 is replaced by 1. For example, 0
                    // becomes 1.
                    if (dHeight < 0.01)
                    {
                        dHeight = 1;
                    }
                    acEnt.Height = dHeight;
                    Point3d insPt = new Point3d(p1.X, p1.Y, p1.Z);
                    // Only Position is set. With the default left/baseline alignment this is where
                    // the text starts, and the pAtt parameter is not applied to the DBText.
                    acEnt.Position = insPt;
                    // TextStyleId must refer to a text style in the active drawing's database for
                    // the text to take that style.
                    acEnt.TextStyleId = TextStyleId;
                    acEnt.Rotation = dRotation;

                    acEnt.Layer = sLayer;

                    // Add the new object to Model space of the database
                    acBlkTblRec.AppendEntity(acEnt);

                    // Add the new object to the transaction
                    acTrans.AddNewlyCreatedDBObject(acEnt, true);
                    acTrans.Commit();
                }
            }
            return acEnt;
        }

        /// <summary>
        /// Lösche das Entity
        /// </summary>
        /// <param name="eEnt"></param>
        public static void Delete_Entity(Entity eEnt)
        {
            // A null entity is ignored, so callers may pass the result of a failed create without
            // checking it first.
            if (eEnt == null)
                return;
            // Only the id is used from the passed entity. The object is opened again for write in
            // a new transaction, so the caller's copy does not need to be open.
            ObjectId id = eEnt.ObjectId;

            try
            {
                Document dwg = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database db = dwg.Database;
                using (dwg.LockDocument())
                {
                    // Start Transaction
                    using (Transaction acTrans = db.TransactionManager.StartTransaction())
                    {
                        eEnt = (Entity)acTrans.GetObject(id, OpenMode.ForWrite);
                        eEnt.Erase();
                        // The transaction-opened object is disposed after Erase. The erase still
                        // takes effect through the commit on the next line.
                        eEnt.Dispose();
                        acTrans.Commit();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Locks the document, finds the block definition named sDeleteName, erases a reference to
        /// it and then the definition itself, all in one transaction of its own.
        /// </summary>
        public static void Delete_Autocad_Block(string sDeleteName)
        {
            Document dwg = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database blkdb = dwg.Database;

            using (dwg.LockDocument())
            {
                using (var acTrans = blkdb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        BlockTable bt = (BlockTable)acTrans.GetObject(blkdb.BlockTableId, OpenMode.ForRead, false);
                        foreach (ObjectId btrId in bt)
                        {
                            // Every block table record is opened for write while the name is
                            // searched, including layouts, because the match may need to be
                            // erased.
                            BlockTableRecord btr = (BlockTableRecord)acTrans.GetObject(btrId, OpenMode.ForWrite);
                            if ((btr != null) && btr.Name.Equals(sDeleteName))
                            {
                                // GetBlockReferenceIds(true, true) returns the direct references
                                // and forces their ids to be valid.
                                foreach (ObjectId brId in btr.GetBlockReferenceIds(true, true))
                                {
                                    BlockReference acBlkRef = (BlockReference)acTrans.GetObject(brId, OpenMode.ForWrite);
                                    acBlkRef.Erase();
                                    break;
                                }
                                // The break after the erase stops the scan of the block table,
                                // since a name can match only one record.
                                if (btr.IsWriteEnabled)
                                {
                                    btr.Erase();
                                    break;
                                }
                            }
                        }
                    }
                    catch { }
                    acTrans.Commit();
                }
            }
        }
        /// <summary>
        /// Same search and erase as the overload above, but done inside the caller's transaction
        /// without locking. The caller's commit or abort decides whether anything is erased.
        /// </summary>
        public static void Delete_Autocad_Block(string sDeleteName, Transaction tm)
        {
            try
            {
                BlockTable bt = tm.GetObject(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.BlockTableId, OpenMode.ForRead, false) as BlockTable;
                // If the block table cannot be read as a BlockTable, the method returns without
                // touching anything.
                if (bt == null)
                    return;
                foreach (ObjectId btrId in bt)
                {
                    BlockTableRecord btr = (BlockTableRecord)tm.GetObject(btrId, OpenMode.ForWrite);
                    if ((btr != null) && btr.Name.Equals(sDeleteName))
                    {
                        foreach (ObjectId brId in btr.GetBlockReferenceIds(true, true))
                        {
                            BlockReference acBlkRef = (BlockReference)tm.GetObject(brId, OpenMode.ForWrite);
                            acBlkRef.Erase();
                            break;
                        }
                        if (btr.IsWriteEnabled)
                        {
                            btr.Erase();
                            break;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Adds a two-line angular dimension to model space. The extension lines run p1→p2 and
        /// p3→p4, and pArc fixes where the dimension arc sits and so which of the angles between
        /// the lines is measured.
        /// </summary>
        public static void CreateAngularDimension(Point3d pArc, Point3d p1, Point3d p2, Point3d p3, Point3d p4)
        {
            Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            try
            {
                // Start a transaction
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    // Open the Block table for read
                    BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId,
                                                            OpenMode.ForRead) as BlockTable;

                    // Open the Block table record Model space for write
                    BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                                    OpenMode.ForWrite) as BlockTableRecord;

                    // Create the dimension
                    LineAngularDimension2 acLinAngDim = new LineAngularDimension2();
                    acLinAngDim.XLine1Start = p1;
                    acLinAngDim.XLine1End = p2;
                    acLinAngDim.XLine2Start = p3;
                    acLinAngDim.XLine2End = p4;
                    acLinAngDim.ArcPoint = pArc;

                    // The dimension takes the drawing's current dimension style.
                    acLinAngDim.DimensionStyle = acCurDb.Dimstyle;

                    // Add the new object to the block table record and the transaction
                    acBlkTblRec.AppendEntity(acLinAngDim);
                    acTrans.AddNewlyCreatedDBObject(acLinAngDim, true);
                    acTrans.Commit();
                }
            }
            catch { }
        }

        /// <summary>
        /// Creates an arc in model space and returns it after commit. Angles are in radians and run
        /// counter-clockwise from dStartAngle to dEndAngle in the arc's plane.
        /// </summary>
        public static Arc CreateArc(Point3d pCenter, double dRadius, double dStartAngle, double dEndAngle, string sLayer, short iColor = 0, String sLinetyp = "")
        {
            Arc acEnt = null;
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            using (acDoc.LockDocument())
            {
                // The document-level transaction wraps the database transaction started below. The
                // inner one commits first and the outer one after it, so the arc stays only if
                // both commits are reached.
                using (Transaction transactionactive = acDoc.TransactionManager.StartTransaction())
                {
                    Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

                    // Start a transaction
                    using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                    {
                        // Open the Block table for read
                        BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId,
                                                                OpenMode.ForRead) as BlockTable;

                        // Open the Block table record Model space for write
                        BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                                        OpenMode.ForWrite) as BlockTableRecord;

                        // Create the arc
                        acEnt = new Arc(pCenter, dRadius, dStartAngle, dEndAngle);
                        acEnt.SetDatabaseDefaults();
                        acEnt.Layer = sLayer;
                        // Color is overridden only for a positive ACI index. With the default 0,
                        // the arc keeps the color from SetDatabaseDefaults.
                        if (iColor > 0)
                        {
                            acEnt.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, iColor);
                        }
                        // An empty linetype name keeps the default linetype. A non-empty name must
                        // exist in the drawing, otherwise the setter throws and nothing is added.
                        if (sLinetyp.Length > 0)
                        {
                            acEnt.Linetype = sLinetyp;
                        }

                        // Add the new object to Model space of the database
                        acBlkTblRec.AppendEntity(acEnt);

                        // Add the new object to the transaction
                        acTrans.AddNewlyCreatedDBObject(acEnt, true);
                        acTrans.Commit();
                    }
                    transactionactive.Commit();
                }
            }

            return acEnt;
        }

        /// <summary>
        /// Creates a circle in model space with its normal along +Z, so it lies parallel to the XY
        /// plane through pCenter. It uses the same outer/inner transaction pair and color rule as
        /// CreateArc.
        /// </summary>
        public static Circle CreateCircle(Point3d pCenter, double dRadius, string sLayer, short iColor = 0)
        {
            Circle acEnt = null;
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            using (acDoc.LockDocument())
            {
                using (Transaction transactionactive = acDoc.TransactionManager.StartTransaction())
                {
                    Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

                    // Start a transaction
                    using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                    {
                        // Open the Block table for read
                        BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;

                        // Open the Block table record Model space for write
                        BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                        // Create the circle
                        acEnt = new Circle(pCenter, new Vector3d(0, 0, 1), dRadius);
                        acEnt.SetDatabaseDefaults();
                        acEnt.Layer = sLayer;
                        if (iColor > 0)
                        {
                            acEnt.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, iColor);
                        }

                        // Add the new object to Model space of the database
                        acBlkTblRec.AppendEntity(acEnt);

                        // Add the new object to the transaction
                        acTrans.AddNewlyCreatedDBObject(acEnt, true);
                        acTrans.Commit();
                    }
                    transactionactive.Commit();
                }
            }

            return acEnt;
        }

        /// <summary>
        /// Creates a line in model space with optional color, linetype and lineweight overrides.
        /// The geometry helpers below use it for temporary construction lines on layer "0".
        /// </summary>
        public static Line CreateLine(Point3d p1, Point3d p2, string sLayer, short iColor = 0, string sLinetype = "",
            Autodesk.AutoCAD.DatabaseServices.LineWeight lineweight = Autodesk.AutoCAD.DatabaseServices.LineWeight.ByLineWeightDefault)
        {
            Line acEnt = null;
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (acDoc.LockDocument())
            {
                using (Transaction transactionactive = acDoc.TransactionManager.StartTransaction())
                {
                    Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                    // Start a transaction
                    using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                    {
                        // Open the Block table for read
                        BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                        // Open the Block table record Model space for write
                        BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite)
                            as BlockTableRecord;
                        // Create the line
                        acEnt = new Line(p1, p2);
                        acEnt.SetDatabaseDefaults();
                        acEnt.Layer = sLayer;
                        if (iColor > 0)
                        {
                            acEnt.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, iColor);
                        }
                        // When a linetype is given, its scale is fixed at 0.05. If the linetype is
                        // not loaded, the exception is swallowed and the line keeps its default
                        // linetype and scale.
                        if (sLinetype.Length > 0)
                        {
                            try
                            {
                                acEnt.Linetype = sLinetype;
                                acEnt.LinetypeScale = 0.05;
                            }
                            catch
                            {
                            }
                        }
                        // ByLineWeightDefault is the marker for "leave unchanged". Any other value
                        // passed in is applied to the line.
                        if (lineweight != Autodesk.AutoCAD.DatabaseServices.LineWeight.ByLineWeightDefault)
                        {
                            acEnt.LineWeight = lineweight;
                        }

                        // Add the new object to Model space of the database
                        acBlkTblRec.AppendEntity(acEnt);
                        // Add the new object to the transaction
                        acTrans.AddNewlyCreatedDBObject(acEnt, true);
                        acTrans.Commit();
                    }
                    transactionactive.Commit();
                }
            }
            return acEnt;
        }

        /// <summary>
        /// Returns the block table id of an arrowhead block by name. An empty or unknown name
        /// leaves no entry, and the indexer then throws.
        /// </summary>
        public static ObjectId GetArrowObjectId(string newArrName)
        {
            ObjectId arrowId = ObjectId.Null;
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            string oldArrType = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("DIMBLK") as string;
            // Assigning DIMBLK makes AutoCAD add the named arrowhead block to the drawing's block
            // table, and the lookup below relies on that entry. The previous value is written back
            // only when it was non-empty.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("DIMBLK", newArrName);
            if (oldArrType.Length != 0)
            {
                Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("DIMBLK", oldArrType);
            }
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                // The BlockTable indexer returns the id for the name and throws if no record with
                // that name exists.
                arrowId = bt[newArrName];
                tr.Commit();
            }

            return arrowId;
        }

        /// <summary>
        /// Hole mir ein Arrow Id
        /// </summary>
        /// <param name="arrow"></param>
        /// <param name="newArrName"></param>
        /// <returns></returns>
        private static ObjectId GetArrowObjectId_dim(string arrow, string newArrName)
        {
            ObjectId arrowId = ObjectId.Null;
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            string oldArrType = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable(arrow) as string;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable(arrow, newArrName);
            if (oldArrType.Length != 0)
            {
                Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable(arrow, oldArrType);
            }
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                arrowId = bt[newArrName];
                tr.Commit();
            }

            return arrowId;
        }

        /// <summary>
        /// Gib mir den nächsten Namen innerhalb Autocad
        /// </summary>
        /// <param name="Settingname"></param>
        /// <returns></returns>
        public static string GetNextName(string Settingname)
        {
            string sReturn = Settingname;
            int iMax = 0;
            using (Transaction trans = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    BlockTable oBlockTable = trans.GetObject(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.BlockTableId, OpenMode.ForWrite) as BlockTable;
                    // If the block table cannot be read, Settingname is returned unchanged,
                    // without any number.
                    if (oBlockTable == null)
                        return sReturn;
                    foreach (ObjectId oId in oBlockTable)
                    {
                        BlockTableRecord oBlockTableRecord = trans.GetObject(oId, OpenMode.ForWrite) as BlockTableRecord;
                        if (oBlockTableRecord != null)
                        {
                            // Contains is only a first filter. GetiMax then checks that the name
                            // starts with Settingname before it reads any number.
                            if (oBlockTableRecord.Name.Contains(Settingname))
                            {
                                iMax = GetiMax(iMax, oBlockTableRecord.Name, Settingname);
                            }
                        }
                    }
                }
                catch
                {
                }
                // The commit runs even after a swallowed exception. Any suffixes gathered before
                // the failure still count toward iMax.
                trans.Commit();
            }
            iMax++;
            return Settingname + Convert.ToString(iMax);
        }

        /// <summary>
        /// Gib mir eine Maximum-Kennung
        /// </summary>
        /// <param name="iMax"></param>
        /// <param name="sName"></param>
        /// <param name="Settingname"></param>
        /// <returns></returns>
        private static int GetiMax(int iMax, string sName, string Settingname)
        {
            int iRt = iMax;
            try
            {
                if (sName.IndexOf(Settingname) == 0)
                {
                    int iFundAt;
                    // A name such as "_7" has its underscore at index 0 and is skipped.
                    if ((iFundAt = sName.LastIndexOf("_")) > 0)
                    {
                        string sNummerPart = sName.Substring(iFundAt + 1);
                        try
                        {
                            // A suffix that is not an integer, such as "Plan_A", makes
                            // Convert.ToInt32 throw. That is caught and leaves the maximum
                            // unchanged. An empty suffix after a trailing underscore converts to
                            // 0.
                            iRt = Math.Max(iRt, Convert.ToInt32(sNummerPart));
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
            return iRt;
        }

        /// <summary>
        /// Lese mir die Layer aus Autocad aus
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<LayerTableRecord> AllLayers()
        {
            return null;
        }

        /// <summary>
        /// Mappe in die AutoCAD-Welt.
        /// </summary>
        /// <param name="layername"></param>
        /// <returns></returns>
        public static SimpleEntity GetLayer(string layername)
        {
            // Compares each entry's Description with layername through an exact, case-sensitive
            // string comparison, and returns the first match or null.
            foreach (SimpleEntity se in AutoCADFunctions.GetAllLayer())
            {
                if (se.Description.Equals(layername))
                    return se;
            }
            return null;
        }

        /// <summary>
        /// Lösche mir einen Block aus Autocad
        /// </summary>
        /// <param name="sBlockName"></param>
        /// <param name="attributname"></param>
        /// <param name="attributvalue"></param>
        public static void Delete_BlockReference(string sBlockName, string attributname, string attributvalue)
        {

            Document dwg = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database blkdb = dwg.Database;

            using (dwg.LockDocument())
            {
                using (var acTrans = blkdb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        BlockTable bt = acTrans.GetObject(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.BlockTableId, OpenMode.ForRead, false) as BlockTable;
                        // An unreadable block table ends the method, and the transaction is
                        // disposed without a commit.
                        if (bt == null)
                            return;
                        foreach (ObjectId btrId in bt)
                        {
                            BlockTableRecord btr = (BlockTableRecord)acTrans.GetObject(btrId, OpenMode.ForWrite);
                            if ((btr != null) && btr.Name.Equals(sBlockName))
                            {
                                // GetBlockReferenceIds(true, false) returns only direct references
                                // and does not force their ids to be valid.
                                foreach (ObjectId brId in btr.GetBlockReferenceIds(true, false))
                                {
                                    BlockReference acBlkRef = (BlockReference)acTrans.GetObject(brId, OpenMode.ForWrite);
                                    foreach (ObjectId item in acBlkRef.AttributeCollection)
                                    {
                                        AttributeReference ar = (AttributeReference)acTrans.GetObject(item, OpenMode.ForRead);
                                        // Tag and value must both match exactly, including case.
                                        if (ar.Tag.Equals(attributname) && ar.TextString.Equals(attributvalue))
                                        {
                                            acBlkRef.Erase();
                                            // The commit comes before the return. The using block
                                            // then only disposes the already committed
                                            // transaction.
                                            acTrans.Commit();
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch { }
                    acTrans.Commit();
                }
            }
        }

        /// <summary>
        /// Gib mir die den Block aus der Autocad-Welt zurück
        /// </summary>
        /// <param name="m_Act_Trans"></param>
        /// <param name="bt"></param>
        /// <param name="sName"></param>
        /// <returns></returns>
        public static ObjectId GetBlockRecord(Transaction m_Act_Trans, BlockTable bt, string sName)
        {
            ObjectId oReturn = ObjectId.Null;
            try
            {
                foreach (ObjectId btrId in bt)
                {
                    BlockTableRecord btr = (BlockTableRecord)m_Act_Trans.GetObject(btrId, OpenMode.ForWrite);

                    if ((btr != null) && sName.Equals(btr.Name))
                    {
                        oReturn = btr.ObjectId;
                    }
                    // Each record is disposed after the comparison. Only the id is kept, so
                    // nothing opened here outlives the loop.
                    btr.Dispose();
                }
            }
            catch
            {
            }
            return oReturn;
        }

        /// <summary>
        /// Returns one of the two points where a tangent from pt touches the circle, the one nearer
        /// targetpoint. pt must lie outside the circle: when radius is greater than the distance,
        /// Math.Acos gets a value above 1 and gives NaN coordinates.
        /// </summary>
        public static Point3d TangentsToCircle(Point3d center, double radius, Point3d pt, Point3d targetpoint)
        {
            Point3d oReturn = Point3d.Origin;

            double winkel = MathFunctions.GetAngle(center, pt);
            double ad = MathFunctions.Distance2D(center, pt);
            // In the right triangle of center, pt and the tangent point, the angle at the center
            // is acos(radius / distance). For example, with radius 1 and distance 2 it is π/3, so
            // the two candidates sit 60° to either side of winkel.
            double all = Math.Acos(radius / ad);
            Point3d pr = new Point3d(center.X + Math.Cos(winkel + all) * radius, center.Y + Math.Sin(winkel + all) * radius, 0.0);
            Point3d pl = new Point3d(center.X + Math.Cos(winkel - all) * radius, center.Y + Math.Sin(winkel - all) * radius, 0.0);
            // On a tie, the point at winkel - all is kept, because the replacement below needs a
            // strictly smaller distance. Z is always 0.
            oReturn = pl;
            if (MathFunctions.Distance2D(pr, targetpoint) < MathFunctions.Distance2D(pl, targetpoint))
            {
                oReturn = pr;
            }
            return oReturn;
        }

        /// <summary>
        /// Ermittle mir die Schnittpunkte
        /// </summary>
        /// <param name="center1"></param>
        /// <param name="radius1"></param>
        /// <param name="center2"></param>
        /// <param name="radius2"></param>
        /// <param name="targetpoint"></param>
        /// <returns></returns>
        public static Point3d CircleIntersection(Point3d center1, double radius1, Point3d center2, double radius2, Point3d targetpoint)
        {
            Point3d oReturn = Point3d.Origin;
            Circle kreis1 = CreateCircle(center1, radius1, "0");
            Circle kreis2 = CreateCircle(center2, radius2, "0");
            Point3dCollection points = new Point3dCollection();
            System.IntPtr iptr = System.IntPtr.Zero;
            System.IntPtr iptr1 = System.IntPtr.Zero;
            using (Transaction tr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                Circle okreis1 = (Circle)tr.GetObject(kreis1.ObjectId, OpenMode.ForRead);
                Circle okreis2 = (Circle)tr.GetObject(kreis2.ObjectId, OpenMode.ForRead);
                // The circles are reopened by id in a new transaction, because CreateCircle has
                // already committed and closed its objects. For circles, ExtendBoth makes no
                // difference.
                okreis1.IntersectWith(okreis2, Autodesk.AutoCAD.DatabaseServices.Intersect.ExtendBoth, points, iptr, iptr1);
                tr.Commit();
            }
            // 1e32 serves as a start value larger than any real distance, so the first
            // intersection point is always taken.
            double dmin = 1e32;
            foreach (Point3d pt in points)
            {
                if (MathFunctions.Distance2D(pt, targetpoint) < dmin)
                {
                    dmin = MathFunctions.Distance2D(pt, targetpoint);
                    oReturn = pt;
                }
            }
            // The temporary circles are erased only after the points have been read, since the
            // intersection needs them in the database.
            AutoCADFunctions.Delete_Entity(kreis1);
            AutoCADFunctions.Delete_Entity(kreis2);
            return oReturn;
        }


        public static List<Point3d> IntersectionHelp(string sSolutionTemplate, Point3d oCenterPoint1, double dRadius1,
    Point3d oCenterPoint2, double dRadius2, double dRadius)
        {
            List<Point3d> listRet = new List<Point3d>();

            // Auf diesen Teil habe ich verzichtet

            return listRet;
        }



        /// <summary>
        /// Lade den Zeichnungsplan neu
        /// </summary>
        public static void RegenerateDrawing()
        {
            // Editor.Regen redraws the whole drawing from the database, so changes made through
            // transactions show up on screen.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.Regen();
        }

        /// <summary>
        /// Returns the text of attribute attname from references of block blockname whose attribute
        /// attribut equals attributvalue, or an empty string when none match. The break ends only
        /// the attribute loop, so when several references match, the last one scanned supplies the
        /// value.
        /// </summary>
        public static String ReadAttribute(string attname, string blockname, string attribut, string attributvalue)
        {
            String rReturn = String.Empty;
            Document dwg = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument;
            Database blkdb = dwg.Database;

            using (dwg.LockDocument())
            {
                using (var acTrans = blkdb.TransactionManager.StartTransaction())
                {
                    BlockTable bt = acTrans.GetObject(blkdb.BlockTableId, OpenMode.ForRead, false) as BlockTable;

                    foreach (ObjectId btrId in bt)
                    {
                        BlockTableRecord btr = (BlockTableRecord)acTrans.GetObject(btrId, OpenMode.ForRead, false);
                        // The name test comes before the anonymous and layout checks, so only a
                        // named definition called blockname goes further.
                        if (btr.Name.Equals(blockname))
                        {
                            if (!btr.IsAnonymous && !btr.IsLayout)
                            {
                                BlockReference br = null;
                                if (btr.GetBlockReferenceIds(true, true).Count > 0)
                                {
                                    foreach (ObjectId brId in btr.GetBlockReferenceIds(true, true))
                                    {
                                        br = (BlockReference)acTrans.GetObject(brId, OpenMode.ForRead);
                                        if (IsActKnoten(acTrans, br, attribut, attributvalue))
                                        {
                                            foreach (ObjectId item in br.AttributeCollection)
                                            {
                                                AttributeReference ar = (AttributeReference)acTrans.GetObject(item, OpenMode.ForRead);
                                                if (ar.Tag.Equals(attname))
                                                {
                                                    rReturn = ar.TextString;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    acTrans.Commit();
                }
            }
            return rReturn;
        }

        /// <summary>
        /// Writes newvalue into attribute attname of every reference of block blockname whose
        /// attribute attribut equals attributvalue. Within each reference, only the first attribute
        /// with that tag is changed.
        /// </summary>
        public static void SetAttribute(string attname, string blockname, string attribut, string attributvalue, string newvalue)
        {
            Document dwg = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument;
            Database blkdb = dwg.Database;
            using (dwg.LockDocument())
            {
                using (var acTrans = blkdb.TransactionManager.StartTransaction())
                {
                    BlockTable bt = acTrans.GetObject(blkdb.BlockTableId, OpenMode.ForRead, false) as BlockTable;

                    foreach (ObjectId btrId in bt)
                    {
                        BlockTableRecord btr = (BlockTableRecord)acTrans.GetObject(btrId, OpenMode.ForRead, false);
                        if (btr.Name.Equals(blockname) && !btr.IsAnonymous && !btr.IsLayout)
                        {
                            BlockReference br = null;
                            if (btr.GetBlockReferenceIds(true, true).Count > 0)
                            {
                                foreach (ObjectId brId in btr.GetBlockReferenceIds(true, true))
                                {
                                    // References are opened for write before it is known whether
                                    // they match, because a match then changes their attributes
                                    // inside the same transaction.
                                    br = (BlockReference)acTrans.GetObject(brId, OpenMode.ForWrite);
                                    if (IsActKnoten(acTrans, br, attribut, attributvalue))
                                    {
                                        foreach (ObjectId item in br.AttributeCollection)
                                        {
                                            AttributeReference ar = (AttributeReference)acTrans.GetObject(item, OpenMode.ForWrite);
                                            if (ar.Tag.Equals(attname))
                                            {
                                                ar.TextString = newvalue;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // All changes made during the scan take effect together through this single
                    // commit.
                    acTrans.Commit();
                }
            }

        }

        /// <summary>
        /// Returns true as soon as some attribute with tag attribut has TextString equal to
        /// comparename, and false when none does. comparename must not be null, because Equals is
        /// called on it.
        /// </summary>
        public static bool IsActKnoten(Transaction tr, BlockReference br,
            string attribut, string comparename)
        {
            foreach (ObjectId item in br.AttributeCollection)
            {
                AttributeReference ar = (AttributeReference)tr.GetObject(item, OpenMode.ForRead);
                if (ar.Tag.Equals(attribut))
                {
                    if (comparename.Equals(ar.TextString))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
		/// <summary>
		/// Returns a line parallel to start→end, offset by versatz to the side whose end point is
		/// nearer target. The line is added to model space on layer "0", so the caller owns it and
		/// has to delete it when it is only a construction aid.
		/// </summary>
		public static Line GetParallele(Point3d start, Point3d end, double versatz, Point3d target)
		{
			double winkel1 = MathFunctions.GetAngle(start, end);
			// Adding π/2 turns the direction by a right angle. The candidates at winkel and at
			// winkel + π are the two offsets on opposite sides of the original line.
			double winkel = winkel1 + Math.PI / 2.0;
			Point3d spl = new Point3d(start.X + Math.Cos(winkel) * versatz, start.Y + Math.Sin(winkel) * versatz, 0.0);
			Point3d epl = new Point3d(end.X + Math.Cos(winkel) * versatz, end.Y + Math.Sin(winkel) * versatz, 0.0);
			Point3d spr = new Point3d(start.X + Math.Cos(winkel + Math.PI) * versatz, start.Y + Math.Sin(winkel + Math.PI) * versatz, 0.0);
			Point3d epr = new Point3d(end.X + Math.Cos(winkel + Math.PI) * versatz, end.Y + Math.Sin(winkel + Math.PI) * versatz, 0.0);
			Line pl = null;
			// Only the offset end points are compared with target. On a tie, the side at winkel +
			// π is chosen.
			if (MathFunctions.Distance2D(epl, target) < MathFunctions.Distance2D(epr, target))
			{
				pl = AutoCADFunctions.CreateLine(spl, epl, "0");
			}
			else
			{
				pl = AutoCADFunctions.CreateLine(spr, epr, "0");
			}
			return pl;
		}


		/// <summary>
		/// Ermittle den Maximalen Punkt aller vorhandenen Elemente
		/// </summary>
		/// <returns></returns>
		public static bool GetMaxPoint(ref double xmax, ref double ymax)
        {
            xmax = -1e10;
            ymax = -1e10;
            Point3d stg;
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            using (Autodesk.AutoCAD.ApplicationServices.DocumentLock acLckDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                using (Transaction acTrans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                {
                    // Access the drawing database.
                    BlockTable acBlkTbl = (BlockTable)db.TransactionManager.GetObject(db.BlockTableId, OpenMode.ForRead, false);

                    // Access the model space.
                    BlockTableRecord acBlkTblRec = (BlockTableRecord)acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                    foreach (ObjectId item in acBlkTblRec)
                    {
                        try
                        {
                            Entity enty = (Entity)acTrans.GetObject(item, OpenMode.ForRead);
                            // Bounds is read before the type checks. An entity without extents
                            // throws at Value and is skipped by the catch below.
                            Extents3d ertents = enty.Bounds.Value;

                            // Entities are skipped by type name, so any type whose name contains
                            // "Attribute", "MText" or "DBText" leaves the extents untouched.
                            if (enty.GetType().Name.Contains("Attribute"))
                            {
                                continue;
                            }
                            if (enty.GetType().Name.Contains("MText"))
                            {
                                continue;
                            }
                            if (enty.GetType().Name.Contains("DBText"))
                            {
                                continue;
                            }
                            stg = ertents.MaxPoint;
                            xmax = Math.Max(xmax, stg.X);
                            ymax = Math.Max(ymax, stg.Y);
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Hole mir eine Eingabe
        /// </summary>
        /// <param name="editor"></param>
        /// <param name="promptMessage"></param>
        /// <param name="defaultValue"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public static PromptDoubleResult PromptForDouble(Editor editor, string promptMessage, double defaultValue = 0, string keyword = "")
        {
            PromptDoubleOptions promptOptions = new PromptDoubleOptions(promptMessage);
            // An exact zero counts as "no default". For example, 0.5 becomes the default shown,
            // but 0 does not.
            if (Math.Abs(defaultValue - 0) > double.Epsilon)
            {
                promptOptions.UseDefaultValue = true;
                promptOptions.DefaultValue = defaultValue;
                if (!string.IsNullOrEmpty(keyword))
                {
                    promptOptions.Keywords.Add(keyword);
                }
            }

            // The PromptDoubleResult is returned as is. The caller has to check its Status for OK,
            // a keyword or cancel before it reads Value.
            return editor.GetDouble(promptOptions);
        }

        /// <summary>
        /// Lese mir alle Blockdefinitionen aus AutoCAD aus
        /// </summary>
        /// <returns></returns>
        public static List<string> GetAllBlockDefinitions()
        {
            List<string> listreturn = new List<string>();
            using (Transaction tr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)tr.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForRead);
                foreach (ObjectId item in bt)
                {
                    BlockTableRecord btr = (BlockTableRecord)tr.GetObject(item, OpenMode.ForRead);
                    if (btr != null)
                    {
                        // An empty name is skipped before the first character is read, so Name[0]
                        // cannot go out of range.
                        if (btr.Name.Length > 0)
                        {
                            if (!btr.Name[0].Equals('*'))
                            {
                                listreturn.Add(btr.Name);
                            }
                        }
                    }
                }
                tr.Commit();
            }
            listreturn.Sort();
            return listreturn;
        }

        /// <summary>
        /// Hole mir alle Blöcke aus der Datei
        /// </summary>
        /// <param name="btrId"></param>
        public static void ChangeNestedEntities(ObjectId btrId)
        {
            Document ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

			using (Transaction transaction = ed.TransactionManager.StartTransaction())
            {
                BlockTableRecord btr = (BlockTableRecord)transaction.GetObject(btrId, OpenMode.ForRead);
                foreach (ObjectId entId in btr)
                {
                    Entity ent = transaction.GetObject(entId, OpenMode.ForRead) as Entity;

                    if (ent != null)
                    {
                        BlockReference blockReference = ent as BlockReference;
						if (blockReference != null)
                        {
                            // The recursion follows the definition of the nested reference, so
                            // blocks that are nested deeper are visited as well.
                            ChangeNestedEntities(blockReference.BlockTableRecord);
                        }
                        else
                        {
                            ent.UpgradeOpen();
                            //Block Inhalte nur im Block-Editor ändern
                            ent.DowngradeOpen();
                        }
					}
                }

                transaction.Commit();
            }
        }

        /// <summary>
        /// Löse mir die Blöcke auf
        /// </summary>
        /// <param name="listreference"></param>
        public static void EeditBlockDefinition(List<ObjectId> listreference)
        {
            using (Transaction tr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId oid in listreference)
                {
                    BlockReference br = (BlockReference)tr.GetObject(oid, OpenMode.ForWrite);
                    // The owner is the space or block that holds the reference, so the exploded
                    // entities stay where the reference was.
                    BlockTableRecord space = (BlockTableRecord)tr.GetObject(br.OwnerId, OpenMode.ForWrite);

                    DBObjectCollection objs = new DBObjectCollection();
                    // Explode only produces new entities in memory. They have to be appended and
                    // registered below to become part of the drawing.
                    br.Explode(objs);

                    if (objs.Count > 0)
                    {
                        foreach (object obj in objs)
                        {
                            Entity ent = (Entity)obj;
                            try
                            {
                                ent.Layer = "0";
                                // ACI color 0 with ColorMethod.ByBlock gives ByBlock color. A
                                // failure on layer or color is ignored, and the entity is still
                                // added.
                                ent.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByBlock, 0);
                            }
                            catch
                            {

                            }
                            space.AppendEntity(ent);
                            tr.AddNewlyCreatedDBObject(ent, true);
                        }
                    }
                    BlockTableRecord btr = (BlockTableRecord)tr.GetObject(br.BlockId, OpenMode.ForWrite);
                    String sName = btr.Name;
                    // The reference is erased after its parts have been added. If any step throws,
                    // the transaction is disposed without a commit and no reference in the list is
                    // exploded.
                    br.Erase();
                }
                // A single commit applies the explosions and erasures for the whole list together.
                tr.Commit();
            }
        }

        /// <summary>
        /// Finds a fillet of the given radius between the lines start→point1 and start→point2. It
        /// returns the arc center and sets startarc and endarc to the tangent points on each line,
        /// or returns Point3d.Origin and leaves them unset when the offset lines do not meet.
        /// </summary>
        public static Point3d RoundDown(Point3d start, Point3d point1, Point3d point2, double radius, ref Point3d startarc, ref Point3d endarc)
        {
            // The midpoint of point1 and point2 lies inside the corner, so GetParallele offsets
            // both lines toward the inside of the angle.
            Point3d target = new Point3d((point1.X + point2.X) / 2.0, (point1.Y + point2.Y) / 2.0, 0.0);

            Line pl = AutoCADFunctions.GetParallele(start, point1, radius, target);
            Line pr = AutoCADFunctions.GetParallele(start, point2, radius, target);

            Autodesk.AutoCAD.Geometry.Point3dCollection ppt = new Autodesk.AutoCAD.Geometry.Point3dCollection();
            System.IntPtr iptr = System.IntPtr.Zero;
            System.IntPtr iptr1 = System.IntPtr.Zero;

            // The offset lines are intersected while extended both ways. Their crossing is the
            // point at distance radius from both original lines, which is the arc center.
            pl.IntersectWith(pr, Autodesk.AutoCAD.DatabaseServices.Intersect.ExtendBoth, ppt, iptr, iptr1);
            // Both offset lines are temporary model-space entities and are deleted once the
            // crossing point has been read.
            Delete_Entity(pl);
            Delete_Entity(pr);

            if (ppt.Count > 0)
            {
                pl = CreateLine(start, point1, "0");
                // The closest point on the extended line start→point1 to the center is the foot of
                // the perpendicular, which is the tangent point. The same is done for the second
                // line, and each helper line is deleted afterwards.
                startarc = pl.GetClosestPointTo(ppt[0], true);
                Delete_Entity(pl);
                pl = CreateLine(start, point2, "0");
                endarc = pl.GetClosestPointTo(ppt[0], true);
                Delete_Entity(pl);

                return ppt[0];
            }
            return Point3d.Origin;
        }
    }
}
