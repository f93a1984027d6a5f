/*
 * Works on the active AutoCAD drawing through static helpers. It copies block definitions out of
 * DWG files, merges a whole DWG at an offset, adds text, arcs, circles, lines, angular dimensions
 * and block references to model space, erases entities, blocks and references, and reads or writes
 * attribute values on references picked out by another attribute. Most creators lock the document,
 * open their own transaction, append to model space and commit, so the object they return belongs
 * to a transaction that is already closed. CircleIntersection and RoundDown draw real temporary
 * entities through CreateCircle, CreateLine and GetParallele, let AutoCAD intersect or project
 * them, and erase them again with Delete_Entity. Many members catch exceptions and return a
 * default value instead of reporting the failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Window = System.Windows.Window;

namespace PelsaVel.AutoCAD.Civil.TELNERIO.BasisFunctions
{
    public static partial class AutoCADFunctions
    {
        /// <summary>
        /// Looks the current document up on every read, so it follows document switches; most other
        /// members here go through MdiActiveDocument instead.
        /// </summary>
        public static Document Drawing => Application.DocumentManager.CurrentDocument;

        /// <summary>
        /// Merges the model space of the DWG file into the active drawing, shifted so the source
        /// origin lands on rPosition in the XY plane. Example: rPosition (100, 50, 7) moves every
        /// inserted object by (100, 50, 0), because the displacement vector drops the Z value. No
        /// document lock is taken here.
        /// </summary>
        public static void DWGInsert(string FileName, Point3d rPosition)
        {
            // An empty side database, built without default content and without a document, is the
            // target ReadDwgFile needs.
            Database sourceDb = new Database(false, true);
            // The file is opened with shared read access, code page conversion allowed and an
            // empty password.
            sourceDb.ReadDwgFile(FileName, FileShare.Read, true, String.Empty);
            Matrix3d matrix3D = Matrix3d.Identity;
            double scale = 1.0;
            Vector3d vector3d = new Vector3d(rPosition.X, rPosition.Y, 0.0);

            // With scale 1.0 the scaling about the world origin is the identity, so the product
            // reduces to the displacement alone.
            matrix3D = matrix3D * Matrix3d.Scaling(scale, Point3d.Origin) * Matrix3d.Displacement(vector3d);
            // Database.Insert copies the source model space into the active drawing's model space
            // under the transform; the final true keeps the source database intact, which is why
            // it is disposed separately afterwards.
            Application.DocumentManager.MdiActiveDocument.Database.Insert(matrix3D, sourceDb, true);
            sourceDb.Dispose();
        }

        /// <summary>
        /// Copies into the active drawing every listed block definition that is missing from it,
        /// taking the definitions from the DWG at sourceFileName. A first pass over the destination
        /// block table decides which names are missing, and the source file is only read when at
        /// least one is. The second pass then collects source records for every name in
        /// listblknames, not only the missing ones, and relies on DuplicateRecordCloning.Ignore to
        /// leave definitions already present untouched. Names absent from the source are skipped
        /// without a message. This overload takes no document lock.
        /// </summary>
        public static void ImportBlocks(List<string> listblknames, string sourceFileName)
        {
            List<string> to_import = new List<string>();
            Database destDb = Application.DocumentManager.MdiActiveDocument.Database;
            bool found = false;
            using (Transaction tr = destDb.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)tr.GetObject(destDb.BlockTableId, OpenMode.ForRead);
                foreach (string blockname in listblknames)
                {
                    // found must be reset for each name, otherwise one hit would mark all later
                    // names as present.
                    found = false;
                    // Has is a quick filter; the scan below also excludes anonymous and layout
                    // records, so a name that exists only as such a record still counts as
                    // missing.
                    if (bt.Has(blockname))
                    {
                        foreach (ObjectId btrId in bt)
                        {
                            BlockTableRecord btr = (BlockTableRecord)tr.GetObject(btrId, OpenMode.ForRead);
                            if (!btr.IsAnonymous && !btr.IsLayout)
                            {
                                if (btr.Name.Equals(blockname))
                                {
                                    found = true;
                                }
                            }

                            btr.Dispose();
                        }
                    }

                    if (!found)
                    {
                        to_import.Add(blockname);
                    }
                }

                // With nothing missing, the source file is never opened and the outer transaction
                // just commits.
                if (to_import.Count > 0)
                {
                    Database destinationDb = Application.DocumentManager.MdiActiveDocument.Database;
                    Database sourceDb = new Database(false, true);

                    try
                    {
                        // Reading or cloning failures of type Autodesk.AutoCAD.Runtime.Exception
                        // are reported on the command line below; other exception types propagate,
                        // and the finally block still disposes the side database.
                        sourceDb.ReadDwgFile(sourceFileName, FileShare.Read, true, String.Empty);
                        ObjectIdCollection blockIds = new ObjectIdCollection();

                        // Find the blocks for which we want the IDs and
                        // build the collection        
                        TransactionManager tmSource = sourceDb.TransactionManager;
                        using (Transaction tr1 = tmSource.StartTransaction())
                        {
                            // bt is reused for the source block table; the destination table is
                            // not needed again.
                            bt = (BlockTable)tmSource.GetObject(sourceDb.BlockTableId,
                                                  OpenMode.ForRead, false);

                            // Names and source records are compared in nested loops. Example:
                            // names {"A","B"} with only "A" in the source yield one id, and "B" is
                            // passed over.
                            foreach (string blockname in listblknames)
                            {
                                foreach (ObjectId btrId in bt)
                                {
                                    BlockTableRecord btr = (BlockTableRecord)tmSource.GetObject(btrId, OpenMode.ForRead, false);
                                    if (!btr.IsAnonymous && !btr.IsLayout)
                                    {
                                        if (btr.Name.Equals(blockname))
                                        {
                                            blockIds.Add(btrId);
                                        }
                                    }
                                }
                            }

                            tr1.Commit();
                        }

                        // Insert the blocks into the destination database
                        IdMapping mapping = new IdMapping();
                        {
                            // WblockCloneObjects copies the collected definitions, together with
                            // the objects they depend on, into the destination block table. Ignore
                            // keeps an existing definition of the same name instead of redefining
                            // it, and false means translation is not deferred.
                            sourceDb.WblockCloneObjects(blockIds, destinationDb.BlockTableId, mapping, DuplicateRecordCloning.Ignore, false);
                        }
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nError during copy: " + ex.Message);
                    }
                    finally
                    {
                        sourceDb.Dispose();
                    }
                }

                // The outer transaction only read the block table, so committing it just closes
                // it.
                tr.Commit();
            }
        }

        /// <summary>
        /// Looks for a non-anonymous, non-layout block definition named sourceName in the active
        /// drawing and returns its ObjectId, also handing the record back through btrreturn. When
        /// nothing matches, ObjectId.Null is returned and btrreturn stays null. The record was
        /// opened inside this method's own transaction, which is committed before the method
        /// returns.
        /// </summary>
        public static ObjectId ExistBlock(string sourceName, ref BlockTableRecord btrreturn)
        {
            btrreturn = null;
            ObjectId existObjectId = ObjectId.Null;
            Document oDoc = Application.DocumentManager.MdiActiveDocument;
            Database oDb = oDoc.Database;
            using (DocumentLock oDcLock = oDoc.LockDocument())
            {
                using (Transaction oTrActive = oDb.TransactionManager.StartTransaction())
                {
                    BlockTable bt = (BlockTable)oTrActive.GetObject(oDb.BlockTableId,
                                                   OpenMode.ForRead);
                    // A name that only exists as an anonymous or layout record passes Has but is
                    // rejected by the checks below.
                    if (bt.Has(sourceName))
                    {
                        foreach (ObjectId btrId in bt)
                        {
                            BlockTableRecord btr = (BlockTableRecord)oTrActive.GetObject(btrId, OpenMode.ForRead, false);
                            if (!btr.IsAnonymous && !btr.IsLayout)
                            {
                                if (btr.Name.Equals(sourceName))
                                {
                                    btrreturn = btr;
                                    existObjectId = btr.ObjectId;
                                }
                            }

                            // Every scanned record except the match is disposed; the match is kept
                            // because it is handed back to the caller.
                            if (btr != btrreturn) btr.Dispose();
                        }
                    }
                    oTrActive.Commit();
                }
            }
            return existObjectId;
        }

        /// <summary>
        /// Single-name version of the list overload, run under a document lock. The source file is
        /// read only when no non-anonymous, non-layout definition named blkName exists. A name
        /// missing from the source leaves the drawing unchanged without a message.
        /// </summary>
        public static void ImportBlocks(string blkName, string sourceFileName)
        {
            Document oDoc = Application.DocumentManager.MdiActiveDocument;
            Database destDb = oDoc.Database;
            bool found = false;
            using (DocumentLock oDcLock = oDoc.LockDocument())
            {
                using (Transaction oTrActive = destDb.TransactionManager.StartTransaction())
                {
                    BlockTable bt = (BlockTable)oTrActive.GetObject(destDb.BlockTableId,
                                                   OpenMode.ForRead);
                    if (bt.Has(blkName))
                    {
                        foreach (ObjectId btrId in bt)
                        {
                            BlockTableRecord btr = (BlockTableRecord)oTrActive.GetObject(btrId, OpenMode.ForRead, false);
                            if (!btr.IsAnonymous && !btr.IsLayout)
                            {
                                if (btr.Name.Equals(blkName))
                                {
                                    found = true;
                                }
                            }

                            btr.Dispose();
                        }
                    }

                    // As in the list overload, a name known only as an anonymous or layout record
                    // is treated as missing.
                    if (!found)
                    {
                        Database destinationDb = Application.DocumentManager.MdiActiveDocument.Database;
                        Database sourceDb = new Database(false, true);

                        try
                        {
                            sourceDb.ReadDwgFile(sourceFileName, FileShare.Read, true, String.Empty);
                            ObjectIdCollection blockIds = new ObjectIdCollection();

                            // Find the blocks for which we want the IDs and
                            // build the collection        
                            TransactionManager tmSource = sourceDb.TransactionManager;
                            using (Transaction tr1 = tmSource.StartTransaction())
                            {
                                bt = (BlockTable)tmSource.GetObject(sourceDb.BlockTableId,
                                                      OpenMode.ForRead, false);
                                foreach (ObjectId btrId in bt)
                                {
                                    BlockTableRecord btr = (BlockTableRecord)tmSource.GetObject(btrId, OpenMode.ForRead, false);
                                    if (!btr.IsAnonymous && !btr.IsLayout)
                                    {
                                        if (btr.Name.Equals(blkName))
                                        {
                                            blockIds.Add(btrId);
                                        }
                                    }
                                }

                                tr1.Commit();
                            }

                            // Insert the blocks into the destination database
                            IdMapping mapping = new IdMapping();
                            {
                                // Ignore keeps any same-named definition already in the drawing;
                                // otherwise the cloned definition and what it depends on are
                                // added.
                                sourceDb.WblockCloneObjects(blockIds, destinationDb.BlockTableId, mapping, DuplicateRecordCloning.Ignore, false);
                            }
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nError during copy: " + ex.Message);
                        }
                        finally
                        {
                            sourceDb.Dispose();
                        }
                    }
                    oTrActive.Commit();
                }
            }
        }

        /// <summary>
        /// Creates a reference to the definition named blkName in model space of the active
        /// drawing, inside the caller's transaction. That transaction has to belong to the active
        /// drawing and must be committed by the caller for the reference to persist. Every block
        /// table record, model and paper space included, is opened for write while scanning, and
        /// names are compared case-sensitively. dAngle is the rotation in radians, and dScale
        /// becomes the same factor on X, Y and Z.
        /// </summary>
        public static BlockReference CreateBlockReference(string blkName, Point3d rPosition, Transaction tr, double dAngle, double dScale)
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            BlockReference br = null;
            foreach (ObjectId o in (BlockTable)tr.GetObject(db.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead))
            {
                BlockTableRecord btr = (BlockTableRecord)tr.GetObject(o, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                if (btr != null && btr.Name.Equals(blkName))
                {
                    // The returned reference stays open in the caller's transaction. Null is
                    // returned when no definition has the name.
                    br = new BlockReference(rPosition, btr.ObjectId);
                    ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite)).AppendEntity(br);
                    tr.AddNewlyCreatedDBObject(br, true);
                    // Scale and rotation are set after the reference is registered with the
                    // transaction; the changes still land because the object stays open for write
                    // until the caller commits.
                    br.ScaleFactors = new Scale3d(dScale);
                    br.Rotation = dAngle;
                }
            }
            return br;
        }

        // Create any-angle multiline text entity.
        public static MText CreateText(Point3d p1, string sText, double dHeight, double dRotation, string sLayer, short iColor = (short)0, AttachmentPoint pAtt = AttachmentPoint.MiddleCenter, bool showborder = false)
        {
            MText mtTekst = null;

            Document docDocument = Application.DocumentManager.MdiActiveDocument;
            {
                using (DocumentLock dlLock = docDocument.LockDocument())
                {
                    Database dbDatabase = Application.DocumentManager.MdiActiveDocument.Database;
                    using (Transaction trTransaction = dbDatabase.TransactionManager.StartTransaction())
                    {
                        BlockTable btTabel = trTransaction.GetObject(dbDatabase.BlockTableId, OpenMode.ForRead) as
                        BlockTable;
                        BlockTableRecord ableRecord = trTransaction.GetObject(btTabel[BlockTableRecord.ModelSpace],
                        OpenMode.ForWrite) as BlockTableRecord;
                        mtTekst = new MText();
                        mtTekst.SetDatabaseDefaults();
                        mtTekst.Contents = sText;
                        // Heights below 0.01, including zero and negative ones, become 1.0; for
                        // example 0.005 is replaced by 1.0, while 2.5 is kept.
                        if (dHeight < 0.01)
                        { dHeight = 1.0; }

                        mtTekst.TextHeight = dHeight;

                        mtTekst.Attachment = pAtt;
                        // p is a plain copy of p1 with the same X, Y and Z.
                        Point3d p = new Point3d((p1.X), (p1.Y), (p1.Z));
                        mtTekst.Location = p;
                        mtTekst.ColorIndex = (int)iColor;
                        mtTekst.Rotation = dRotation;
                        mtTekst.ShowBorders = showborder;
                        mtTekst.Layer = sLayer;
                        // SetDatabaseDefaults is called before the layer and color are assigned,
                        // so the explicit values are kept.
                        ableRecord.AppendEntity(mtTekst);
                        trTransaction.AddNewlyCreatedDBObject(mtTekst, true);
                        trTransaction.Commit();
                    }
                }
            }
            // The returned MText was closed by the committed transaction; its ObjectId remains the
            // way to reach it later.
            return mtTekst;
        }

        /// <summary>
        /// Single-line counterpart of CreateText: adds a DBText to model space, placed at Position,
        /// using the text style given by TextStyleId and rotated by dRotation radians. The same
        /// height rule applies, so heights below 0.01 become 1.0. There is no colour argument, so
        /// the colour comes from SetDatabaseDefaults.
        /// </summary>
        public static DBText CreateDBText(Point3d p1, string sText, double dHeight, double dRotation, string sLayer, ObjectId TextStyleId, AttachmentPoint pAtt = AttachmentPoint.MiddleCenter)
        {
            DBText mtTekst = null;

            Document docDocument = Application.DocumentManager.MdiActiveDocument;
            using (DocumentLock dlLock = docDocument.LockDocument())
            {
                Database db = Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as
                    BlockTable;
                    BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace],
                    OpenMode.ForWrite) as BlockTableRecord;
                    mtTekst = new DBText();
                    mtTekst.SetDatabaseDefaults();
                    mtTekst.TextString = sText;
                    if (dHeight < 0.01)
                    { dHeight = 1.0; }

                    mtTekst.Height = dHeight;
                    Point3d p = new Point3d(p1.X, p1.Y, p1.Z);

                    // Position is the insertion point; with the default left justification no
                    // alignment point is needed.
                    mtTekst.Position = p;
                    mtTekst.TextStyleId = TextStyleId;

                    mtTekst.Rotation = dRotation;
                    mtTekst.Layer = sLayer;
                    btr.AppendEntity(mtTekst);
                    tr.AddNewlyCreatedDBObject(mtTekst, true);
                    tr.Commit();
                }
            }
            return mtTekst;
        }

        /// <summary>
        /// Erases an entity that is already in the active drawing by reopening it through its
        /// ObjectId in a fresh locked transaction, so the object passed in need not be open. A null
        /// argument returns at once. Any failure, for example an entity never added to a database
        /// or one already erased, is swallowed and leaves the drawing unchanged. CircleIntersection
        /// and RoundDown use this method to remove their temporary geometry.
        /// </summary>
        public static void Delete_Entity(Entity eEnt)
        {
            if (eEnt == null)
            {
                return;
            }

            ObjectId eEntObjectId = eEnt.ObjectId;

            try
            {
                Document docDocument = Application.DocumentManager.MdiActiveDocument;
                Database dbDatabase = docDocument.Database;
                ObjectId oId = eEnt.ObjectId;
                using (DocumentLock dlLock = docDocument.LockDocument())
                {
                    using (Transaction trTransaction = dbDatabase.TransactionManager.StartTransaction())
                    {
                        // The parameter is replaced by the write-open object from this
                        // transaction; the caller's variable is not affected.
                        eEnt = (Entity)trTransaction.GetObject(oId, OpenMode.ForWrite);
                        eEnt.Erase();
                        eEnt.Dispose();
                        trTransaction.Commit();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Erases the block definition named sDeleteName from bt inside the caller's transaction
        /// tm, which has to belong to bt's database and is neither committed nor aborted here. Each
        /// record is opened for write while scanning. For the matching record, the inner loop
        /// erases at most one reference, the first id returned by GetBlockReferenceIds. The
        /// definition is then erased and the scan stops. Exceptions are swallowed, so anything
        /// erased before a failure stays erased in tm.
        /// </summary>
        public static void Delete_Autocad_Block(BlockTable bt, string sDeleteName, Transaction tm)
        {
            try
            {
                IEnumerator myEnumerator = bt.GetEnumerator();
                while (myEnumerator.MoveNext())
                {
                    ObjectId btrecId = (ObjectId)myEnumerator.Current;
                    BlockTableRecord btrec = (BlockTableRecord)tm.GetObject(btrecId, OpenMode.ForWrite);
                    if (btrec != null)
                    {
                        if (btrec.Name.Equals(sDeleteName))
                        {
                            // GetBlockReferenceIds(true, true) returns direct references only and
                            // forces their validity first; the break leaves the loop after the
                            // first one.
                            foreach (ObjectId id in btrec.GetBlockReferenceIds(true, true))
                            {
                                BlockReference br = (BlockReference)tm.GetObject(id, OpenMode.ForWrite);
                                br.Erase();
                                break;
                            }

                            // The record was opened for write above; the break ends the table scan
                            // once the definition is erased.
                            if (btrec.IsWriteEnabled)
                            {
                                btrec.Erase();
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same as the overload above, but this one reads the active drawing's block table through
        /// tm, so tm has to be a transaction of the active drawing. If the block table cannot be
        /// cast, the method returns without changes.
        /// </summary>
        public static void Delete_Autocad_Block(string sDeleteName, Transaction tm)
        {
            try
            {
                BlockTable bt = tm.GetObject(Application.DocumentManager.MdiActiveDocument.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                if (bt == null)
                {
                    return;
                }

                IEnumerator myEnumerator = bt.GetEnumerator();
                while (myEnumerator.MoveNext())
                {
                    ObjectId btrecId = (ObjectId)myEnumerator.Current;
                    BlockTableRecord btrec = (BlockTableRecord)tm.GetObject(btrecId, OpenMode.ForWrite);
                    if (btrec != null)
                    {
                        if (btrec.Name.Equals(sDeleteName))
                        {
                            foreach (ObjectId id in btrec.GetBlockReferenceIds(true, true))
                            {
                                BlockReference br = (BlockReference)tm.GetObject(id, OpenMode.ForWrite);
                                br.Erase();
                                break;
                            }

                            if (btrec.IsWriteEnabled)
                            {
                                btrec.Erase();
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds a two-line angular dimension to model space. The first extension line runs from p1
        /// to p2 and the second from p3 to p4. pArc fixes where the dimension arc is drawn, and so
        /// which of the angles between the lines is measured. The dimension uses the drawing's
        /// current dimension style. No document lock is taken, and any error is swallowed, in which
        /// case nothing is added.
        /// </summary>
        public static void CreateAngularDimension(Point3d pArc, Point3d p1, Point3d p2, Point3d p3, Point3d p4)
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            try
            {
                using (Transaction tr1 = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = tr1.GetObject(db.BlockTableId, OpenMode.ForRead) as
                     BlockTable;
                    BlockTableRecord btr = tr1.GetObject(bt[BlockTableRecord.ModelSpace],
                    OpenMode.ForWrite) as BlockTableRecord;
                    LineAngularDimension2 line = new LineAngularDimension2();
                    line.XLine1Start = p1;
                    line.XLine1End = p2;
                    line.XLine2Start = p3;
                    line.XLine2End = p4;
                    line.ArcPoint = pArc;

                    line.DimensionStyle = db.Dimstyle;
                    btr.AppendEntity(line);
                    tr1.AddNewlyCreatedDBObject(line, true);
                    tr1.Commit();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds an arc to model space in its own locked transaction and returns it after commit.
        /// Angles are in radians, counterclockwise from the X axis; 0 to Math.PI / 2 gives a
        /// quarter arc from the point at 0 degrees to the point at 90 degrees. An iColor above zero
        /// sets an ACI colour; otherwise the colour from SetDatabaseDefaults stays. An empty
        /// sLinetyp likewise keeps the default linetype, and a non-empty one has to be loaded in
        /// the drawing.
        /// </summary>
        public static Arc CreateArc(Point3d pCenter, double dRadius, double dStartAngle, double dEndAngle, string sLayer, short iColor = 0, string sLinetyp = "")
        {
            Arc arc = null;
            Document docDocument = Application.DocumentManager.MdiActiveDocument;
            using (DocumentLock dlLock = docDocument.LockDocument())
            {
                // A document transaction wraps the database transaction. The inner one commits
                // first and then the outer one, and both commits are needed for the arc to
                // persist.
                Transaction trDocTransaction = docDocument.TransactionManager.StartTransaction();
                using (trDocTransaction)
                {
                    Database dbDatabase = docDocument.Database;
                    using (Transaction trTransaction = dbDatabase.TransactionManager.StartTransaction())
                    {
                        BlockTable btTabel = trTransaction.GetObject(dbDatabase.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord ableRecord = trTransaction.GetObject(btTabel[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                        arc = new Arc(pCenter, dRadius, dStartAngle, dEndAngle);
                        arc.SetDatabaseDefaults();
                        arc.Layer = sLayer;
                        if (iColor > 0)
                        {
                            arc.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, iColor);
                        }

                        if (sLinetyp.Length > 0)
                        {
                            arc.Linetype = sLinetyp;
                        }

                        ableRecord.AppendEntity(arc);
                        trTransaction.AddNewlyCreatedDBObject(arc, true);
                        trTransaction.Commit();
                    }

                    trDocTransaction.Commit();
                }
            }
            return arc;
        }

        /// <summary>
        /// Adds a circle with normal +Z, lying in a plane parallel to XY at the Z of pCenter. It
        /// uses the same locking, nested transactions and colour rule as CreateArc. The circle
        /// stays in the drawing until erased, which CircleIntersection relies on to compute with
        /// it.
        /// </summary>
        public static Circle CreateCircle(Point3d pCenter, double dRadius, string sLayer, short iColor = 0)
        {
            Circle circle = null;
            Document docDocument = Application.DocumentManager.MdiActiveDocument;
            using (DocumentLock dlLock = docDocument.LockDocument())
            {
                Transaction trDocTransaction = docDocument.TransactionManager.StartTransaction();
                using (trDocTransaction)
                {
                    Database dbDatabase = docDocument.Database;
                    using (Transaction trTransaction = dbDatabase.TransactionManager.StartTransaction())
                    {
                        BlockTable btTabel = trTransaction.GetObject(dbDatabase.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord ableRecord = trTransaction.GetObject(btTabel[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                        circle = new Circle(pCenter, new Vector3d(0, 0, 1), dRadius);
                        circle.SetDatabaseDefaults();
                        circle.Layer = sLayer;
                        if (iColor > 0)
                        {
                            circle.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, iColor);
                        }

                        ableRecord.AppendEntity(circle);
                        trTransaction.AddNewlyCreatedDBObject(circle, true);
                        trTransaction.Commit();
                    }

                    trDocTransaction.Commit();
                }
            }
            return circle;
        }

        /// <summary>
        /// Adds a line to model space with the same locking, nested transactions and colour rule as
        /// CreateArc. A non-empty sLinetype is applied together with a linetype scale of 0.05. If
        /// assigning the linetype fails, for example because it is not loaded, the exception is
        /// swallowed before the scale is set, so the line keeps both defaults. A lineweight other
        /// than ByLineWeightDefault replaces the default one.
        /// </summary>
        public static Line CreateLine(Point3d p1, Point3d p2, string sLayer, short iColor = 0, string sLinetype = "", LineWeight lineweight = LineWeight.ByLineWeightDefault)
        {
            Line line = null;
            Document docDocument = Application.DocumentManager.MdiActiveDocument;
            using (DocumentLock dlLock = docDocument.LockDocument())
            {
                Transaction trDocTransaction = docDocument.TransactionManager.StartTransaction();
                using (trDocTransaction)
                {
                    Database dbDatabase = docDocument.Database;
                    using (Transaction trTransaction = dbDatabase.TransactionManager.StartTransaction())
                    {
                        BlockTable btTabel = trTransaction.GetObject(dbDatabase.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord ableRecord = trTransaction.GetObject(btTabel[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                        line = new Line(p1, p2);
                        line.SetDatabaseDefaults();
                        line.Layer = sLayer;
                        if (iColor > 0)
                        {
                            line.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, iColor);
                        }

                        if (sLinetype.Length > 0)
                        {
                            try
                            {
                                line.Linetype = sLinetype;
                                line.LinetypeScale = 0.05;
                            }
                            catch
                            {
                            }
                        }

                        if (lineweight != LineWeight.ByLineWeightDefault)
                        {
                            line.LineWeight = lineweight;
                        }

                        ableRecord.AppendEntity(line);
                        trTransaction.AddNewlyCreatedDBObject(line, true);
                        trTransaction.Commit();
                    }

                    trDocTransaction.Commit();
                }
            }
            return line;
        }

        /// <summary>
        /// Returns the block table id of the arrowhead block newArrName after DIMBLK has been
        /// switched to it and back. The previous value is restored only when it was non-empty; if
        /// it was empty, the variable stays set to newArrName. The active drawing's dimension
        /// variable is changed while the call runs.
        /// </summary>
        public static ObjectId GetArrowObjectId(string newArrName)
        {
            ObjectId idNewArrow = ObjectId.Null;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            string oldArrow = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("DIMBLK") as string;

            // Set the dimblk sys var to the new arrow name. As soon as we do
            // this, the new arrow block is created in the blocks table and we
            // can get its ObjectId
            Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("DIMBLK", newArrName);

            // Then set it back to the old value
            if (oldArrow.Length != 0)
                Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("DIMBLK", oldArrow);

            // Open the block table...
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt =
                  (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);

                // ... and get the new arrow's ObjectId
                idNewArrow = bt[newArrName];

                tr.Commit();
            }

            return idNewArrow;
        }

        /// <summary>
        /// Same mechanism as GetArrowObjectId, but for whichever system variable arrow names.
        /// Again, the old value is restored only when it was non-empty.
        /// </summary>
        private static ObjectId GetArrowObjectId_dim(string arrow, string newArrName)
        {
            ObjectId idNewArrow = ObjectId.Null;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            string oldArrow = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable(arrow) as string;

            // Set the dimblk sys var to the new arrow name. As soon as we do
            // this, the new arrow block is created in the blocks table and we
            // can get its ObjectId
            Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable(arrow, newArrName);

            // Then set it back to the old value
            if (oldArrow.Length != 0)
                Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable(arrow, oldArrow);

            // Open the block table...
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt =
                  (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);

                // ... and get the new arrow's ObjectId
                idNewArrow = bt[newArrName];

                tr.Commit();
            }

            return idNewArrow;
        }

        /// <summary>
        /// Builds a new numbered name from Settingname by scanning all block names in the active
        /// drawing. For names starting with Settingname, GetiMax collects the number after the last
        /// underscore, and one more than the highest is appended. Example: with Settingname "Pipe_"
        /// and blocks "Pipe_3", "Pipe_7" and "Pipe_x", the highest number is 7 and the result is
        /// "Pipe_8"; with no numbered match, the result is "Pipe_1". The number is appended without
        /// a separator, so with a Settingname ending in an underscore, as in the example, the new
        /// name is counted again on a later call.
        /// </summary>
        public static string GetNextName(string Settingname)
        {
            string sRückgab = Settingname;
            int ie = 0;
            using (Transaction act_trans = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    BlockTable bt = act_trans.GetObject(Application.DocumentManager.MdiActiveDocument.Database.BlockTableId, OpenMode.ForWrite) as BlockTable;
                    if (bt == null)
                    {
                        // If the block table cannot be cast, Settingname is returned without any
                        // number.
                        return sRückgab;
                    }

                    IEnumerator myEnumerator = bt.GetEnumerator();
                    while (myEnumerator.MoveNext())
                    {
                        ObjectId btrecId = (ObjectId)myEnumerator.Current;
                        BlockTableRecord btrec = (BlockTableRecord)act_trans.GetObject(btrecId, OpenMode.ForWrite);
                        if (btrec != null)
                        {
                            // Contains is only a pre-filter; GetiMax additionally requires the
                            // name to start with Settingname.
                            if (btrec.Name.Contains(Settingname))
                            {
                                ie = GetiMax(ie, btrec.Name, Settingname);
                            }
                        }
                    }
                }
                catch
                {
                }
                // Errors while scanning are swallowed above, so the highest number found before a
                // failure is the one used.
                act_trans.Commit();
            }
            ie++;
            return (sRückgab + Convert.ToString(ie));
        }

        /// <summary>
        /// Returns the larger of iMax and the integer after the last underscore of sName, provided
        /// sName starts with Settingname and has an underscore after its first character. Example:
        /// with Settingname "Pipe_", sName "Pipe_12" gives 12 when iMax is below it, and "Pipe_A_3"
        /// gives 3. A suffix such as "x" fails to convert and iMax comes back unchanged, as it does
        /// for a name not starting with Settingname.
        /// </summary>
        private static int GetiMax(int iMax, string sName, string Settingname)
        {
            int iRückgab = iMax;
            try
            {
                if (sName.IndexOf(Settingname) == 0)
                {
                    int i;
                    if ((i = sName.LastIndexOf("_")) > 0)
                    {
                        string s = sName.Substring(i + 1);
                        try
                        {
                            iRückgab = Math.Max(iRückgab, Convert.ToInt32(s));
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
            return iRückgab;
        }

        public static IEnumerable<LayerTableRecord> AllLayers()
        {
            return null;
        }

        /// <summary>
        /// Searches the SimpleEntity items from GetAllLayer in order for one whose Description
        /// equals layername exactly, case included. The first such item is returned, or null when
        /// none matches.
        /// </summary>
        public static SimpleEntity GetLayer(string layername)
        {
            foreach (SimpleEntity l in GetAllLayer())
            {
                if (l.Description.Equals(layername))
                {
                    return l;
                }
            }

            return null;
        }

        /// <summary>
        /// Erases the first direct reference of block sBlockName that carries an attribute with tag
        /// attributname and text attributvalue, both compared case-sensitively, then commits and
        /// returns at once. At most one reference is therefore erased per call.
        /// GetBlockReferenceIds(true, false) supplies direct references without forcing their
        /// validity first. Any exception is swallowed and the transaction is still committed.
        /// </summary>
        public static void Delete_BlockReference(string sBlockName, string attributname, string attributvalue)
        {
            Document docDocument = Application.DocumentManager.MdiActiveDocument;
            Database dbDatabase = docDocument.Database;
            using (DocumentLock dlLock = docDocument.LockDocument())
            {
                using (Transaction trno = dbDatabase.TransactionManager.StartTransaction())
                {
                    try
                    {
                        BlockTable bt = trno.GetObject(Application.DocumentManager.MdiActiveDocument.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                        if (bt == null)
                        {
                            // Returning here leaves the using block without Commit, so the
                            // transaction is aborted with nothing changed.
                            return;
                        }

                        IEnumerator myEnumerator = bt.GetEnumerator();
                        while (myEnumerator.MoveNext())
                        {
                            ObjectId btrecId = (ObjectId)myEnumerator.Current;
                            BlockTableRecord btrec = (BlockTableRecord)trno.GetObject(btrecId, OpenMode.ForWrite);
                            if (btrec != null)
                            {
                                if (btrec.Name.Equals(sBlockName))
                                {
                                    foreach (ObjectId id in btrec.GetBlockReferenceIds(true, false))
                                    {
                                        BlockReference br = (BlockReference)trno.GetObject(id, OpenMode.ForWrite);

                                        foreach (ObjectId js in br.AttributeCollection)
                                        {
                                            AttributeReference attRef = (AttributeReference)trno.GetObject(js, OpenMode.ForRead);

                                            if (attRef.Tag.Equals(attributname) && attRef.TextString.Equals(attributvalue))
                                            {
                                                br.Erase();
                                                // Committing before the early return is needed;
                                                // leaving the using block without Commit would abort
                                                // the transaction and undo the erase.
                                                trno.Commit();
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                    trno.Commit();
                }
            }
        }

        /// <summary>
        /// Returns the ObjectId of the record in bt named sName, compared case-sensitively.
        /// ObjectId.Null is returned when there is no such record or when any exception occurs. The
        /// whole table is scanned even after a match, with each record opened for write through
        /// m_Act_Trans, which must be a transaction of bt's database. A null sName throws in Equals
        /// and ends up as ObjectId.Null.
        /// </summary>
        public static ObjectId GetBlockRecord(Transaction m_Act_Trans, BlockTable bt, string sName)
        {
            ObjectId retOId = ObjectId.Null;
            try
            {
                IEnumerator myEnumerator = bt.GetEnumerator();
                while (myEnumerator.MoveNext())
                {
                    ObjectId btrecId = (ObjectId)myEnumerator.Current;
                    BlockTableRecord btrec = (BlockTableRecord)m_Act_Trans.GetObject(btrecId, OpenMode.ForWrite);
                    if (btrec != null)
                    {
                        if (sName.Equals(btrec.Name))
                        {
                            retOId = btrec.ObjectId;
                        }
                    }

                    btrec.Dispose();
                }
            }
            catch
            {
            }
            return retOId;
        }

        /// <summary>
        /// Finds the two points where lines from pt touch the circle of the given radius around
        /// center, and returns the one nearer targetpoint. Taking winkel as the direction from
        /// center to pt, each tangent point lies at angle p = acos(radius / abstand) on either side
        /// of it, because the radius meets the tangent at a right angle. Example: with winkel 0,
        /// radius 1 and abstand 2, p is π/3 and the candidates are (0.5, 0.866) and (0.5, −0.866)
        /// relative to center; a target above the circle picks the first. Results have Z = 0.
        /// </summary>
        public static Point3d TangentsToCircle(Point3d center, double radius, Point3d pt, Point3d targetpoint)
        {
            Point3d tanpoint = Point3d.Origin;
            /*
             vom gemeinsamen mittelpunkt zum rohrmittelpunkt den winkel bestimmen
             (wurzel aus) quadratischen abstand müssen wir auch haben
             dazu die skalarprodukt
             */
            double winkel = MathFunctions.GetAngle(center, pt);
            double abstand = MathFunctions.Distance2D(center, pt);
            // For pt inside the circle, radius / abstand exceeds 1 and Math.Acos returns NaN, so
            // both candidates become NaN. For pt on the circle, p is 0 and both candidates
            // coincide.
            double p = Math.Acos(radius / abstand);
            Point3d ttt1 = new Point3d(center.X + Math.Cos(winkel + p) * radius,
                                      center.Y + Math.Sin(winkel + p) * radius, 0);
            Point3d ttt2 = new Point3d(center.X + Math.Cos(winkel - p) * radius,
                                      center.Y + Math.Sin(winkel - p) * radius, 0);
            tanpoint = ttt2;
            // On a tie, the second candidate, at winkel − p, is kept.
            if (MathFunctions.Distance2D(ttt1, targetpoint) < MathFunctions.Distance2D(ttt2, targetpoint))
            {
                tanpoint = ttt1;
            }

            return tanpoint;
        }

        /// <summary>
        /// Intersects two circles by adding them to model space on layer "0" with CreateCircle,
        /// asking AutoCAD for their intersections, and erasing both again with Delete_Entity. Of
        /// the zero, one or two intersection points, the one nearest targetpoint is returned; with
        /// none, Point3d.Origin is returned. Each temporary circle is committed in its own
        /// transaction, so both exist in the drawing while the intersection is computed.
        /// </summary>
        public static Point3d CircleIntersection(Point3d center1, double radius1, Point3d center2, double radius2, Point3d targetpoint)
        {
            Point3d solpoint = Point3d.Origin;
            Circle c1 = CreateCircle(center1, radius1, "0", 0);
            Circle c2 = CreateCircle(center2, radius2, "0", 0);
            Point3dCollection p = new Point3dCollection();
            using (Transaction tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                Circle oc1 = (Circle)tr.GetObject(c1.ObjectId, OpenMode.ForRead);
                Circle oc2 = (Circle)tr.GetObject(c2.ObjectId, OpenMode.ForRead);
                // OnBothOperands limits the results to points lying on both circles; the two zero
                // pointers pass no graphics system markers.
                oc1.IntersectWith(oc2, Intersect.OnBothOperands, p, (IntPtr)0, (IntPtr)0);
                tr.Commit();
            }
            // 1e32 is a start value far above any realistic distance, so the first point found
            // replaces it.
            double dist = 1e32;
            foreach (Point3d p1 in p)
            {
                if (MathFunctions.Distance2D(p1, targetpoint) < dist)
                {
                    dist = MathFunctions.Distance2D(p1, targetpoint);
                    solpoint = p1;
                }
            }

            Delete_Entity(c1);
            Delete_Entity(c2);
            return solpoint;
        }

        public static List<Point3d> IntersectionHelp(string sSolutionTemplate, Point3d oCenterPoint1, double dRadius1, Point3d oCenterPoint2, double dRadius2, double dRadius)
        {
            List<Point3d> retListe = new List<Point3d>();
            return retListe;
        }

        /// <summary>
        /// Regen rebuilds the display of the active drawing from its database.
        /// </summary>
        public static void RegenerateDrawing()
        {
            Application.DocumentManager.MdiActiveDocument.Editor.Regen();
        }

        /// <summary>
        /// Reads attribute attname on references of block blockname whose attribute attribut holds
        /// attributvalue, as decided by IsActKnoten. Every reference of every matching definition
        /// is visited and nothing ends the search early, so when several references match, the
        /// value from the last one visited is returned. An empty string is returned when no
        /// reference matches or the matching ones lack attname. This method works on
        /// DocumentManager.CurrentDocument.
        /// </summary>
        public static string ReadAttribute(string attname, string blockname, string attribut, string attributvalue)
        {
            string svalue = string.Empty;
            Document docDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument;
            Database dbDatabase = docDocument.Database;
            using (DocumentLock dlLock = docDocument.LockDocument())
            {
                using (Transaction trno = dbDatabase.TransactionManager.StartTransaction())
                {
                    BlockTable blkTbl = trno.GetObject(dbDatabase.BlockTableId, OpenMode.ForRead) as BlockTable;
                    foreach (ObjectId btrId in blkTbl)
                    {
                        BlockTableRecord btr = (BlockTableRecord)trno.GetObject(btrId, OpenMode.ForRead, false);
                        if (btr.Name.Equals(blockname) && !btr.IsAnonymous && !btr.IsLayout)
                        {
                            BlockReference br = null;
                            if (btr.GetBlockReferenceIds(true, true).Count > 0)
                            {
                                foreach (ObjectId id in btr.GetBlockReferenceIds(true, true))
                                {
                                    br = (BlockReference)trno.GetObject(id, OpenMode.ForRead);
                                    if (IsActKnoten(trno, br, attribut, attributvalue))
                                    {
                                        foreach (ObjectId js in br.AttributeCollection)
                                        {
                                            AttributeReference attRef = (AttributeReference)trno.GetObject(js, OpenMode.ForRead);

                                            if (attRef.Tag.Equals(attname))
                                            {
                                                svalue = attRef.TextString;

                                                // This break only leaves the attribute loop; the
                                                // scan continues with the next reference.
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    trno.Commit();
                }
            }
            return svalue;
        }

        /// <summary>
        /// Writes newvalue into attribute attname of every reference of block blockname whose
        /// attribute attribut holds attributvalue; unlike Delete_BlockReference, it does not stop
        /// at the first match. Example: two references both tagged ID = "K1" both receive the new
        /// value. References are opened for write before the check, and nothing changes when no
        /// reference matches. The break after the write only leaves the attribute loop.
        /// </summary>
        public static void SetAttribute(string attname, string blockname, string attribut, string attributvalue, string newvalue)
        {
            Document docDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument;
            Database dbDatabase = docDocument.Database;
            using (DocumentLock dlLock = docDocument.LockDocument())
            {
                using (Transaction trno = dbDatabase.TransactionManager.StartTransaction())
                {
                    BlockTable blkTbl = trno.GetObject(dbDatabase.BlockTableId, OpenMode.ForRead) as BlockTable;
                    foreach (ObjectId btrId in blkTbl)
                    {
                        BlockTableRecord btr = (BlockTableRecord)trno.GetObject(btrId, OpenMode.ForRead, false);
                        if (btr.Name.Equals(blockname) && !btr.IsAnonymous && !btr.IsLayout)
                        {
                            BlockReference br = null;
                            if (btr.GetBlockReferenceIds(true, true).Count > 0)
                            {
                                foreach (ObjectId id in btr.GetBlockReferenceIds(true, true))
                                {
                                    br = (BlockReference)trno.GetObject(id, OpenMode.ForWrite);
                                    if (IsActKnoten(trno, br, attribut, attributvalue))
                                    {
                                        foreach (ObjectId js in br.AttributeCollection)
                                        {
                                            AttributeReference attRef = (AttributeReference)trno.GetObject(js, OpenMode.ForWrite);

                                            if (attRef.Tag.Equals(attname))
                                            {
                                                attRef.TextString = newvalue;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    trno.Commit();
                }
            }
        }

        /// <summary>
        /// Returns true when br has an attribute whose tag equals attribut and whose text equals
        /// comparename, both compared case-sensitively. It returns false otherwise, including for a
        /// reference without attributes. tr must be able to open the attribute ids, and a null
        /// comparename throws.
        /// </summary>
        public static bool IsActKnoten(Transaction tr, BlockReference br, string attribut, string comparename)
        {
            foreach (ObjectId js in br.AttributeCollection)
            {
                AttributeReference attRef = (AttributeReference)tr
                 .GetObject(js, OpenMode.ForRead);

                if (attRef.Tag.Equals(attribut) && comparename.Equals(attRef.TextString))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds to model space, on layer "0", a copy of the segment from start to end moved
        /// sideways by versatz, on the side whose shifted end point lies nearer target, and returns
        /// it. The caller owns the line and erases it if it is only temporary, as RoundDown does.
        /// Example: start (0,0), end (10,0) and versatz 2, with GetAngle giving 0, produce the
        /// candidates (0,2)-(10,2) and (0,-2)-(10,-2); target (5,5) chooses the first. Z is set to
        /// 0.
        /// </summary>
        public static Line GetParallele(Point3d start, Point3d end, double versatz, Point3d target)
        {
            double dwinkel = MathFunctions.GetAngle(start, end) + Math.PI / 2.0;
            Point3d npoint1 = new Point3d(start.X + Math.Cos(dwinkel) * versatz, start.Y + Math.Sin(dwinkel) * versatz, 0);
            Point3d npoint2 = new Point3d(end.X + Math.Cos(dwinkel) * versatz, end.Y + Math.Sin(dwinkel) * versatz, 0);
            Point3d npoint3 = new Point3d(start.X + Math.Cos(dwinkel + Math.PI) * versatz, start.Y + Math.Sin(dwinkel + Math.PI) * versatz, 0);
            Point3d npoint4 = new Point3d(end.X + Math.Cos(dwinkel + Math.PI) * versatz, end.Y + Math.Sin(dwinkel + Math.PI) * versatz, 0);
            Line lret = null;

            // Only the shifted end points are compared; on a tie, the second candidate is used.
            if (MathFunctions.Distance2D(npoint2, target) < MathFunctions.Distance2D(npoint4, target))
            {
                lret = CreateLine(npoint1, npoint2, "0", 0);
            }
            else
            {
                lret = CreateLine(npoint3, npoint4, "0", 0);
            }

            return lret;
        }

        /// <summary>
        /// Fills xmax and ymax with the largest X and Y of the extents of model space entities in
        /// the active drawing, skipping attributes, MText and DBText by their type name. An entity
        /// without extents throws on Bounds.Value and is skipped by the catch. If nothing is
        /// counted, both stay at -1.0e10. The method returns true whenever it completes, so the
        /// result does not say whether a value was found.
        /// </summary>
        public static bool GetMaxPoint(ref double xmax, ref double ymax)
        {
            xmax = -1.0e10;
            ymax = -1.0e10;
            Point3d maxPoint;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            using (DocumentLock loc = doc.LockDocument())
            {
                using (Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                {
                    BlockTable blocktable = (BlockTable)db.TransactionManager.GetObject(db.BlockTableId, OpenMode.ForRead);
                    foreach (ObjectId id in (BlockTableRecord)tr.GetObject(blocktable[BlockTableRecord.ModelSpace], OpenMode.ForRead))
                    {
                        try
                        {
                            Entity entities = (Entity)tr.GetObject(id, OpenMode.ForRead);
                            // Bounds is read before the type checks, so a text entity without
                            // extents is skipped by the catch rather than by the checks.
                            Extents3d ext = entities.Bounds.Value;
                            // Name.Contains matches by substring, so any type whose name contains
                            // "Attribute", such as AttributeDefinition, is skipped as well.
                            if (entities.GetType().Name.Contains("Attribute"))
                            {
                                continue;
                            }

                            if (entities.GetType().Name.Contains("MText"))
                            {
                                continue;
                            }

                            if (entities.GetType().Name.Contains("DBText"))
                            {
                                continue;
                            }

                            maxPoint = ext.MaxPoint;
                            xmax = Math.Max(xmax, maxPoint.X);
                            ymax = Math.Max(ymax, maxPoint.Y);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            // The transaction was disposed without Commit, which aborts it; it only read data, so
            // nothing is lost.
            return true;
        }

        /// <summary>
        /// Prompts for a number on the given editor. A default is offered only when defaultValue
        /// differs from zero, and the keyword is added only together with such a default. With
        /// defaultValue 0 there is no default to accept with Enter. The caller checks the returned
        /// Status.
        /// </summary>
        public static PromptDoubleResult PromptForDouble(Editor editor, string promptMessage, double defaultValue = 0.0, string keyword = "")
        {
            PromptDoubleOptions doubleOptions = new PromptDoubleOptions(promptMessage);
            if (Math.Abs(defaultValue - 0.0) > double.Epsilon)
            {
                doubleOptions.UseDefaultValue = true;
                doubleOptions.DefaultValue = defaultValue;
                if (!string.IsNullOrEmpty(keyword))
                {
                    doubleOptions.Keywords.Add(keyword);
                }
            }

            PromptDoubleResult doubleResult = editor.GetDouble(doubleOptions);
            return doubleResult;
        }

        /// <summary>
        /// Returns the names of all block table records whose name does not begin with '*', which
        /// excludes model space, paper space and anonymous blocks. The names are sorted with the
        /// default string comparison. The table is read from
        /// HostApplicationServices.WorkingDatabase through a transaction of the active document's
        /// database, so both are expected to be the same database.
        /// </summary>
        public static List<string> GetAllBlockDefinitions()
        {
            List<string> lret = new List<string>();
            using (Transaction tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)tr.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForRead);

                foreach (ObjectId btrId in bt)
                {
                    BlockTableRecord btr = (BlockTableRecord)tr.GetObject(btrId, OpenMode.ForRead);
                    if (btr != null && btr.Name.Length > 0)
                    {
                        if (!btr.Name[0].Equals('*'))
                        {
                            lret.Add(btr.Name);
                        }
                    }
                }

                tr.Commit();
            }
            lret.Sort();
            return lret;
        }

        /// <summary>
        /// Walks the definition btrId and, recursively, every definition referenced inside it. Each
        /// other entity is upgraded to write mode and downgraded again without any property change.
        /// Each call runs in its own document transaction, nested in the caller's when recursing,
        /// and all of them commit. A definition reached through several references is visited once
        /// per reference.
        /// </summary>
        public static void ChangeNestedEntities(ObjectId btrId)
        {
            Document docDocument = Application.DocumentManager.MdiActiveDocument;
            Database dbDatabase = docDocument.Database;
            Editor edEditor = docDocument.Editor;
            using (Transaction trTransaction = docDocument.TransactionManager.StartTransaction())
            {
                BlockTableRecord btrDefinition = (BlockTableRecord)trTransaction.GetObject(btrId,
                                                     OpenMode.ForRead);
                foreach (ObjectId id in btrDefinition)
                {
                    Entity ent = trTransaction.GetObject(id, OpenMode.ForRead) as Entity;
                    if (ent != null)
                    {
                        BlockReference br = ent as BlockReference;
                        if (br != null)
                        {
                            ChangeNestedEntities(br.BlockTableRecord);
                        }
                        else
                        {
                            ent.UpgradeOpen();
                            ent.DowngradeOpen();
                        }
                    }
                }
                trTransaction.Commit();
            }
        }

        /// <summary>
        /// Explodes each given reference into the space that owns it and then erases the reference,
        /// all in one transaction committed at the end. Each id must be a BlockReference of the
        /// active drawing; otherwise the cast throws and, since nothing is committed, the whole
        /// batch is rolled back. An empty list commits without changes.
        /// </summary>
        public static void EeditBlockDefinition(List<ObjectId> listreference)
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId br in listreference)
                {
                    BlockReference bwr = (BlockReference)tr.GetObject(br, OpenMode.ForWrite);
                    BlockTableRecord space = (BlockTableRecord)tr.GetObject(bwr.OwnerId, OpenMode.ForWrite);
                    DBObjectCollection dbobjColl = new DBObjectCollection();
                    // The exploded entities take the reference's place in its space, on layer 0
                    // and coloured by block.
                    bwr.Explode(dbobjColl);
                    // Explode only returns new entities in memory; they reach the drawing through
                    // AppendEntity and AddNewlyCreatedDBObject below.
                    if (dbobjColl.Count > 0)
                    {
                        IEnumerator en = dbobjColl.GetEnumerator();
                        while (en.MoveNext())
                        {
                            Entity ent = (Entity)en.Current;
                            string s = ent.GetType().Name;
                            // If a property cannot be set, the entity is still appended, keeping
                            // its original layer or colour.
                            try
                            {
                                ent.Layer = "0";
                                ent.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByBlock, 0);
                            }
                            catch
                            {
                            }
                            space.AppendEntity(ent);
                            tr.AddNewlyCreatedDBObject(ent, true);
                        }
                    }

                    BlockTableRecord btr1 = (BlockTableRecord)tr.GetObject(bwr.BlockId, OpenMode.ForWrite);
                    string s1 = btr1.Name;
                    // Explode leaves the original reference in place, so it is erased explicitly;
                    // the block definition itself remains in the block table.
                    bwr.Erase();
                }

                tr.Commit();
            }
        }

        /// <summary>
        /// Computes a fillet of the given radius between the segments from start to point1 and from
        /// start to point2. It returns the arc centre and writes the two tangent points to startarc
        /// and endarc. Both segments are offset by radius towards the midpoint of point1 and
        /// point2, which lies inside the angle, and the intersection of the offsets is the centre;
        /// projecting it onto the two original lines gives the tangent points. Example: start
        /// (0,0), point1 (10,0), point2 (0,10) and radius 2 give centre (2,2), startarc (2,0) and
        /// endarc (0,2). When the offsets do not meet within their lengths, Point3d.Origin is
        /// returned and the ref points stay unchanged.
        /// </summary>
        public static Point3d RoundDown(Point3d start, Point3d point1, Point3d point2, double radius, ref Point3d startarc, ref Point3d endarc)
        {
            Point3d mpoint = new Point3d((point1.X + point2.X) / 2, (point1.Y + point2.Y) / 2, 0);
            Line l1 = GetParallele(start, point1, radius, mpoint);
            Line l2 = GetParallele(start, point2, radius, mpoint);

            Point3dCollection p = new Point3dCollection();
            // OnBothOperands keeps only an intersection lying on both offset segments; the
            // temporary lines are erased right after, since only the points are needed.
            l1.IntersectWith(l2, Intersect.OnBothOperands, p, (IntPtr)0, (IntPtr)0);
            Delete_Entity(l1);
            Delete_Entity(l2);
            if (p.Count > 0)
            {
                l1 = CreateLine(start, point1, "0", 0);
                // GetClosestPointTo with extend set to true projects the centre onto the infinite
                // line, so a tangent point may lie beyond point1; the helper line is erased right
                // after.
                startarc = l1.GetClosestPointTo(p[0], true);
                Delete_Entity(l1);
                l1 = CreateLine(start, point2, "0", 0);
                endarc = l1.GetClosestPointTo(p[0], true);
                Delete_Entity(l1);
                return (p[0]);
            }
            return Point3d.Origin;
        }
    }
}
