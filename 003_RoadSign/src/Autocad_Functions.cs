/*
 * Provides AutoCAD drawing helpers: parsing numbers from text, turning colors into greys,
 * importing a named block definition from a DWG file, deleting block references and definitions
 * chosen by attribute values, and drawing arcs, circles and lines in model space. Every method
 * that changes the drawing locks the active document and works inside a transaction. ImportBlocks
 * reads the source file into a side database and inspects the requested block's entities. For a UK
 * sign whose hatches sit on a background layer and that has no text, it hands the block name to
 * CopyBlock, which rebuilds the definition with border hatches first, background hatches next and
 * all other entities last. The Create methods return the new entity, whose ObjectId Delete_Entity
 * uses to reopen and erase it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace RoadSign
{
    public partial class Autocad_Functions
    {
        /// <summary>
        /// Parses text that may use either '.' or ',' as the decimal separator: every '.' becomes
        /// ',' and the text is parsed with ',' as NumberDecimalSeparator, so "12.5" and "12,5" both
        /// yield 12.5. Text that cannot be parsed, including an empty string, yields 0.0, because
        /// the exception is swallowed and num keeps its initial value.
        /// </summary>
        public static double ToDouble(string text)
        {
            double num = 0.0;
            string s = text.Replace(".", ",");
            var numberFormatInfo = new System.Globalization.NumberFormatInfo();
            numberFormatInfo.NumberDecimalSeparator = ",";

            try
            {
                num = Convert.ToDouble(s, numberFormatInfo);
            }
            catch
            {
            }

            return num;
        }

        /// <summary>
        /// Returns a grey true color with the weighted brightness of the input, or the input object
        /// unchanged when its color index resolves to 7. Colors with an RGB component above zero
        /// use those components directly. Otherwise the ACI index is looked up in the standard
        /// palette, and for a ByLayer color the index comes from GetLayer.
        /// </summary>
        public static Color ConvertToGrey(Color color, string layer)
        {
            // These defaults are used when the components cannot be determined. Because 0.299 +
            // 0.587 + 0.114 sums to 1, any failure inside the try ends as RGB(1,1,1); for example,
            // an index above 255 makes Convert.ToByte throw.
            var Red_Val = 1;
            var Green_Val = 1;
            var Blue_Val = 1;
            try
            {
                // An all-zero RGB is not used as black here; such a color is sent down the
                // index-based path below.
                if (color.Red > 0 || color.Green > 0 || color.Blue > 0)
                {
                    Red_Val = color.Red;
                    Green_Val = color.Green;
                    Blue_Val = color.Blue;
                }
                else
                {
                    short index = color.ColorIndex;
                    // Index 1 is the fallback palette entry when the color is neither ByLayer nor
                    // has a positive index, as with ByBlock (ACI 0). LookUpRgb(1) is the standard
                    // red, which gives grey 76.
                    var index_byte = Convert.ToByte(1);
                    // ByLayer is tested before the index because a ByLayer color's ColorIndex is
                    // 256, which does not fit into a byte; the layer's index is used instead.
                    if (color.ColorMethod.Equals(ColorMethod.ByLayer))
                    {
                        index = GetLayer(layer);
                        index_byte = Convert.ToByte(index);
                    }
                    else if (index > 0)
                    {
                        index_byte = Convert.ToByte(index);
                    }

                    // The test is on index rather than index_byte, so index 7 from either the
                    // color itself or its layer returns the original color object, whatever its
                    // color method.
                    if (index == 7)
                    {
                        // Weiß bleibt Weiß
                        return color;
                    }

                    // LookUpRgb packs the palette color into an int. On a little-endian machine
                    // GetBytes yields blue, green and red in bytes 0, 1 and 2, which the
                    // assignments below read.
                    var array = BitConverter.GetBytes(EntityColor.LookUpRgb(index_byte));

                    // if the system architecture is little-endian (that is, little end first),
                    // reverse the byte array.
                    if (!BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(array);
                    }

                    Red_Val = array[2];
                    Green_Val = array[1];
                    Blue_Val = array[0];
                }
            }
            catch
            {
            }

            // Weighted luminance with the BT.601 coefficients, rounded by Convert.ToInt32 to the
            // nearest integer (ties go to even). Example: RGB(255,255,0) gives 76.245 + 149.685 +
            // 0 = 225.93, so grey 226; RGB(255,0,0) gives 76. The weights sum to 1, so the result
            // stays within 0..255 and the byte casts keep it intact.
            var result = Convert.ToInt32(0.299 * Red_Val + 0.587 * Green_Val + 0.114 * Blue_Val);
            var newcol = new Color();
            return Color.FromRgb((byte) result, (byte) result, (byte) result);
        }

        /// <summary>
        /// Copies the definition named blkName from the DWG at sourceFileName into the active
        /// drawing's block table, unless a non-anonymous, non-layout record of exactly that name
        /// already exists. While it finds the block in the source, it records three things: whether
        /// the block holds text-like entities or non-constant attribute definitions, how many
        /// hatches it has, and whether any hatch sits on a layer whose name contains BACKGROUND.
        /// After the transaction commits, these facts decide whether CopyBlock rebuilds the
        /// imported definition.
        /// </summary>
        public static void ImportBlocks(string blkName, string sourceFileName, string countrypart)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            // The flags and cnt are set only while the source block is scanned. When the block
            // already exists they keep their defaults, so CopyBlock is then never called.
            bool blkExists = false;
            var backgroundlayer_exist = false;
            var TextExist = false;
            int cnt = 0;
            // Lock the new document
            using (var docLock = doc.LockDocument())
            using (var tr = db.TransactionManager.StartTransaction())
            {
                // Get the block table from the drawing
                var bt = (BlockTable) tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                // Check the block name, to see if it exists

                if (bt.Has(blkName))
                {
                    // Block exist
                    foreach (var btrId in bt)
                    {
                        var btr = (BlockTableRecord) tr.GetObject(btrId, OpenMode.ForRead);
                        // Anonymous and layout records are skipped, so only a regular block
                        // definition with this exact name counts; bt.Has alone is not taken as
                        // proof.
                        if (!btr.IsAnonymous && !btr.IsLayout)
                        {
                            // eigentlicher Block prüfen nicht Zusatzbloecke
                            if (btr.Name.Equals(blkName))
                            {
                                blkExists = true;
                            }
                        }

                        btr.Dispose();
                    }
                }

                if (!blkExists)
                {
                    // This is the same database as db; the clone below targets its block table.
                    var destDb = Application.DocumentManager.MdiActiveDocument.Database;
                    // A side database built without default objects (buildDefaultDrawing false)
                    // and with no document attached. It is used only to read the source file and
                    // is disposed in finally.
                    var sourceDb = new Database(false, true);
                    try
                    {
                        // Read the DWG into a side database
                        sourceDb.ReadDwgFile(sourceFileName, System.IO.FileShare.Read, true, "");
                        // CloseInput(true) reads all objects in and releases the file, so the file
                        // is no longer held open while the block is cloned.
                        sourceDb.CloseInput(true);
                        // Create a variable to store the list of block identifiers
                        var btrsourceId_List = new ObjectIdCollection();
                        // Create a transaction in the source database
                        var trsource = sourceDb.TransactionManager;
                        // tx is the top transaction of sourceDb, so trsource.GetObject and
                        // objid.GetObject below open their objects through it.
                        using (var tx = trsource.StartTransaction())
                        {
                            // Open the block table
                            bt = (BlockTable) trsource.GetObject(sourceDb.BlockTableId, OpenMode.ForWrite, false);
                            // Check the block name, to see if it exists                            

                            foreach (var btrsourceId in bt)
                            {
                                var btrsource = (BlockTableRecord) trsource.GetObject(btrsourceId, OpenMode.ForRead, false);
                                if (!btrsource.IsAnonymous && !btrsource.IsLayout)
                                {
                                    // eigentlicher Block prüfen nicht Zusatzbloecke

                                    if (btrsource.Name.Equals(blkName))
                                    {
                                        // Add the block's object ID to the array
                                        btrsourceId_List.Add(btrsourceId);

                                        // Scans every entity of the matching source block. Only
                                        // this one block is inspected, because the break below
                                        // ends the outer loop after it.
                                        foreach (var objid in btrsource)
                                        {
                                            var dbobj = objid.GetObject(OpenMode.ForRead);
                                            var ent2 = dbobj as Entity;
                                            // The entity type is detected from its ToString text
                                            // in upper case, so any type whose text includes TEXT,
                                            // such as DBText or MText, marks the block as
                                            // containing text.
                                            if (ent2.ToString().ToUpper().Contains("TEXT"))
                                            {
                                                TextExist = true;
                                            }

                                            // A non-constant attribute definition also counts as
                                            // text; constant ones leave TextExist unchanged.
                                            var AttDef2 = dbobj as AttributeDefinition;
                                            if (AttDef2 != null)
                                            {
                                                if (!AttDef2.Constant)
                                                {
                                                    TextExist = true;
                                                }
                                            }

                                            // This match is case-sensitive on "Hatch". Every hatch
                                            // raises cnt, and a hatch on a layer whose name
                                            // contains BACKGROUND in any letter case sets
                                            // backgroundlayer_exist.
                                            if (ent2.ToString().Contains("Hatch"))
                                            {
                                                cnt++;
                                                if (((Hatch) ent2).Layer.ToUpper().Contains("BACKGROUND"))
                                                {                                                    
                                                    backgroundlayer_exist = true;
                                                }
                                            }
                                        }

                                        // Exit the for-each loop
                                        break;
                                    }
                                }
                            }

                            tx.Commit();
                        }

                        // Copy the blocks from the source to the destination database
                        var mapping = new IdMapping();
                        // Clones the collected definition into the destination block table.
                        // DuplicateRecordCloning.Replace overwrites a record of the same name, and
                        // deferTranslation false completes the id translation within this call.
                        sourceDb.WblockCloneObjects(
                            btrsourceId_List, destDb.BlockTableId, mapping, DuplicateRecordCloning.Replace, false);
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        // Only AutoCAD runtime exceptions are caught and reported on the command
                        // line; the method then goes on to commit the outer transaction.
                        Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nError during copy: " +
                                                                                          ex.Message);
                    }
                    finally
                    {
                        sourceDb.Dispose();
                    }
                }

                tr.Commit();
            }

            // CopyBlock runs only after the import transaction has committed, so it sees the
            // cloned definition. It applies when countrypart contains UK, there are at least two
            // hatches, one of them is on a BACKGROUND layer, and there is no text. Example: a
            // block with one border hatch and one background hatch gives cnt 2 and triggers the
            // rebuild; one added DBText prevents it.
            if (backgroundlayer_exist && countrypart.Contains("UK") && cnt > 1 && !TextExist)
            {
                CopyBlock(blkName);
            }
        }

        /// <summary>
        /// In one transaction on the working database, erases block references whose attributes
        /// identify them by blockident and by a type value that fits the 2D or 3D mode. In 3D mode
        /// it also erases the block definitions it collected. A definition is collected when it has
        /// no references and its name equals blockname, when a matching reference's definition is
        /// named blockident, or when its name contains blockident followed by -3D.
        /// </summary>
        public static void Delete_IDENT_Block(RoadSignFile roadsignfile,string blockident, bool is2d, bool all = false, string blockname = "")
        {
            // Any exception is swallowed. Because the transaction is then left uncommitted, none
            // of the erasures made so far are kept.
            try
            {
                // References and definitions are collected first and erased only after the scan,
                // so the block table and the reference lists do not change while they are being
                // enumerated.
                var blocksToBeDeleted = new List<ObjectId>();
                var blockTableRecordsToRemove = new List<ObjectId>();

                #region Block im aktuellen Arbeitsblatt

                using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    using (var tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                    {
                        var BlockTableId = HostApplicationServices.WorkingDatabase.BlockTableId;
                        var AcBlkTbl = BlockTableId.GetObject(OpenMode.ForWrite) as BlockTable;
                        var BtrId = AcBlkTbl[BlockTableRecord.ModelSpace];
                        var modelSpace = BtrId.GetObject(OpenMode.ForWrite) as BlockTableRecord;

                        // Durchläuft alle Blöcke

                        foreach (var item in AcBlkTbl)
                        {
                            // Every record in the table is visited, layouts and anonymous blocks
                            // included.
                            var blockTableRecord = tr.GetObject(item, OpenMode.ForWrite) as BlockTableRecord;
                            if (blockTableRecord == null)
                            {
                                continue;
                            }

                            // directOnly true returns only references inserted directly, not ones
                            // nested inside other blocks; forceValidity true makes AutoCAD
                            // validate the list before returning it.
                            var bRefId = blockTableRecord.GetBlockReferenceIds(true, true);
                            // An unreferenced definition is queued only when blockname is given
                            // and equals its name exactly.
                            if (bRefId.Count <= 0)
                            {
                                if (blockname.Length > 0)
                                {
                                    if (blockname.Equals(blockTableRecord.Name))
                                    {
                                        if (!blockTableRecordsToRemove.Contains(blockTableRecord.ObjectId))
                                        {
                                            blockTableRecordsToRemove.Add(blockTableRecord.ObjectId);
                                        }
                                    }
                                }
                            }

                            foreach (ObjectId objId in bRefId)
                            {
                                var blkRef = tr.GetObject(objId, OpenMode.ForWrite) as BlockReference;
                                if (blkRef != null)
                                {
                                    var result1 = 0;
                                    var bidentfound = false;
                                    var typefound = false;

                                    // Each attribute is checked for both roles, so bidentfound and
                                    // typefound may come from different attributes of the same
                                    // reference, in any order.
                                    foreach (ObjectId attId in blkRef.AttributeCollection)
                                    {
                                        var attref = tr.GetObject(attId, OpenMode.ForRead) as AttributeReference;

                                        // Tags are matched with Contains, so any tag that includes
                                        // the configured identifier tag or VKZ_CIVIL3D qualifies,
                                        // unless it also includes MARKIERUNG_CIVIL3D.
                                        if (attref.Tag.Contains(roadsignfile.Attribut_BLOCKIDENT) || attref.Tag.Contains("VKZ_CIVIL3D"))
                                        {
                                            if (!attref.Tag.Contains("MARKIERUNG_CIVIL3D"))
                                            {
                                                // With all set in 3D mode the value is not compared,
                                                // so every identifying attribute matches; otherwise
                                                // the value must equal blockident exactly.
                                                if (attref.TextString.Equals(blockident) || (all && !is2d))
                                                {
                                                    result1 = 1;
                                                    bidentfound = true;
                                                }
                                            }
                                        }

                                        // Accepted type values are 2D-EINZEL, 2D-BEFESTIGUNG and
                                        // Text only when is2d, and 3D-GESAMT only when not is2d.
                                        // Example: with is2d false and a TYP value of 2D-EINZEL,
                                        // typefound stays false and the reference is kept.
                                        if (attref.Tag.Contains(roadsignfile.Attribut_TYP))
                                        {
                                            if (attref.TextString.Equals("2D-EINZEL"))
                                            {
                                                if (is2d)
                                                {
                                                    typefound = true;
                                                }
                                            }
                                            if (attref.TextString.Equals("2D-BEFESTIGUNG"))
                                            {
                                                if (is2d)
                                                {
                                                    typefound = true;
                                                }
                                            }
                                            
                                            if (attref.TextString.Equals("3D-GESAMT") && !is2d)
                                            {
                                                typefound = true;
                                            }

                                            if (attref.TextString.Equals("Text"))
                                            {
                                                if (is2d)
                                                {
                                                    typefound = true;
                                                }
                                            }
                                        }
                                    }

                                    // A reference is erased only when both an identifying
                                    // attribute and a fitting type were found on it.
                                    if (typefound)
                                    {
                                        if (bidentfound)
                                        {
                                            if (result1 == 1)
                                            {
                                                blocksToBeDeleted.Add(blkRef.ObjectId);

                                                // The definition is queued only when it is named
                                                // exactly blockident, or for any matching reference
                                                // when all is set in 3D mode; the Contains check
                                                // keeps each ObjectId in the list once.
                                                if (blockTableRecord.Name.Equals(blockident) || (all && !is2d))
                                                {                                                
                                                    if (!blockTableRecordsToRemove.Contains(blockTableRecord.ObjectId))
                                                    {
                                                        blockTableRecordsToRemove.Add(blockTableRecord.ObjectId);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // 3D definitions are matched by name alone, whether or not they are
                            // referenced. Example: blockident VZ12 gives VZ12-3D, which matches
                            // records named VZ12-3D or VZ12-3D-A. With all set, a name matches
                            // when it contains both -3D and the Position resource string.
                            if (!blockident.Equals(string.Empty))
                            {
                                var blockname4d = $"{blockident}-3D";
                                if (blockTableRecord.Name.Contains(blockname4d) || (all && blockTableRecord.Name.Contains("-3D") && blockTableRecord.Name.Contains(Properties.Resources.Position)))
                                {                                
                                    if (!blockTableRecordsToRemove.Contains(blockTableRecord.ObjectId))
                                    {
                                        blockTableRecordsToRemove.Add(blockTableRecord.ObjectId);
                                    }
                                }
                            }
                        }

                        foreach (var blkRef in blocksToBeDeleted)
                        {
                            var ent = tr.GetObject(blkRef,
                                OpenMode.ForWrite) as BlockReference;

                            // References are erased in both 2D and 3D mode.
                            ent.Erase();
                        }
                        // Definitions are erased only in 3D mode. In 2D mode the collected list is
                        // ignored and the definitions stay in the table.
                        if (!is2d)
                        {
                            foreach (var blkTabRec in blockTableRecordsToRemove)
                            {
                                var block = tr.GetObject(blkTabRec, OpenMode.ForWrite) as BlockTableRecord;
                                // Each definition's erase has its own catch, so a failure on one
                                // does not stop the others or the commit.
                                try
                                {
                                    if (block.IsWriteEnabled)
                                    {
                                        block.Erase();
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        tr.Commit();
                    }
                }

                #endregion
            }
            catch
            {
            }
        }


        /// <summary>
        /// Adds an arc to the model space of the active document and returns it. The angles are in
        /// radians, as the Arc constructor takes them. SetDatabaseDefaults first applies the
        /// drawing's current settings; the layer then overrides them, the color only when iColor is
        /// above 0, and the linetype only when sLinetyp is non-empty.
        /// </summary>
        public static Arc CreateArc(Point3d pCenter, double dRadius, double dStartAngle,
            double dEndAngle, string sLayer, short iColor = 0, string sLinetyp = "")
        {
            Arc res = null;
            var doc = Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                using (var tr = doc.TransactionManager.StartTransaction())
                {
                    var db = doc.Database;
                    // tr1 is nested inside the document transaction tr. Its commit becomes
                    // permanent only when tr commits, which happens right after it.
                    using (var tr1 = db.TransactionManager.StartTransaction())
                    {
                        var acBlkTbl = tr1.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        var acBlkTblRec =
                            tr1.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as
                                BlockTableRecord;

                        res = new Arc(pCenter, dRadius, dStartAngle, dEndAngle);
                        res.SetDatabaseDefaults();
                        res.Layer = sLayer;
                        if (iColor > 0)
                        {
                            res.Color = Color.FromColorIndex(ColorMethod.ByAci, iColor);
                        }

                        if (sLinetyp.Length > 0)
                        {
                            res.Linetype = sLinetyp;
                        }

                        // AppendEntity assigns the ObjectId that callers such as Delete_Entity use
                        // to reopen the arc later. AddNewlyCreatedDBObject hands the arc to tr1,
                        // so it is committed with it.
                        acBlkTblRec.AppendEntity(res);
                        tr1.AddNewlyCreatedDBObject(res, true);
                        tr1.Commit();
                    }

                    tr.Commit();
                }
            }

            return res;
        }


        /// <summary>
        /// Adds a circle with the given center and radius to model space. It uses the same lock,
        /// nested transactions and defaults-then-overrides order as CreateArc. The normal (0,0,1)
        /// places the circle in a plane parallel to the WCS XY plane.
        /// </summary>
        public static Circle CreateCircle(Point3d pCenter, double dRadius, string sLayer, short iColor = 0)
        {
            Circle res = null;
            var doc = Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                using (var tr = doc.TransactionManager.StartTransaction())
                {
                    var db = doc.Database;
                    using (var tr1 = db.TransactionManager.StartTransaction())
                    {
                        var acBlkTbl = tr1.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        var acBlkTblRec =
                            tr1.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as
                                BlockTableRecord;

                        res = new Circle(pCenter, new Vector3d(0, 0, 1), dRadius);
                        res.SetDatabaseDefaults();
                        res.Layer = sLayer;
                        if (iColor > 0)
                        {
                            res.Color = Color.FromColorIndex(ColorMethod.ByAci, iColor);
                        }

                        acBlkTblRec.AppendEntity(res);
                        tr1.AddNewlyCreatedDBObject(res, true);
                        tr1.Commit();
                    }

                    tr.Commit();
                }
            }

            return res;
        }
        
        /// <summary>
        /// Adds a line from p1 to p2 to model space, built the same way as CreateArc. The color,
        /// linetype and lineweight are set only when they are given.
        /// </summary>
        public static Line CreateLine(Point3d p1, Point3d p2, string sLayer, short iColor = 0, string sLinetype = "",
            LineWeight lineweight = LineWeight.ByLineWeightDefault)
        {
            Line res = null;
            var doc = Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                using (var tr = doc.TransactionManager.StartTransaction())
                {
                    var db = doc.Database;
                    using (var tr1 = db.TransactionManager.StartTransaction())
                    {
                        var acBlkTbl = tr1.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        var acBlkTblRec =
                            tr1.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as
                                BlockTableRecord;

                        res = new Line(p1, p2);
                        res.SetDatabaseDefaults();
                        res.Layer = sLayer;
                        if (iColor > 0)
                        {
                            res.Color = Color.FromColorIndex(ColorMethod.ByAci, iColor);
                        }

                        // A linetype that cannot be assigned is ignored, and the line keeps the
                        // default from SetDatabaseDefaults. When the assignment succeeds, the
                        // linetype scale is set to 0.05, so the pattern's dash lengths are scaled
                        // to one twentieth on top of the drawing's global scale.
                        if (sLinetype.Length > 0)
                        {
                            try
                            {
                                res.Linetype = sLinetype;
                                res.LinetypeScale = 0.05;
                            }
                            catch
                            {
                            }
                        }

                        // ByLineWeightDefault means no lineweight was given. Any other value,
                        // ByLayer included, replaces the default set by SetDatabaseDefaults.
                        if (lineweight != LineWeight.ByLineWeightDefault)
                        {
                            res.LineWeight = lineweight;
                        }

                        acBlkTblRec.AppendEntity(res);
                        tr1.AddNewlyCreatedDBObject(res, true);
                        tr1.Commit();
                    }

                    tr.Commit();
                }
            }

            return res;
        }

        /// <summary>
        /// Erases an entity already in the drawing, such as one returned by the Create methods, by
        /// reopening it for write through its ObjectId in a new transaction of the active document.
        /// A null argument returns at once. Any exception, such as one for an entity that is
        /// already erased, is swallowed, and the uncommitted transaction leaves the drawing
        /// unchanged.
        /// </summary>
        public static void Delete_Entity(Entity eEnt)
        {
            if (eEnt == null)
                return;
            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                var db = doc.Database;
                var x = eEnt.ObjectId;

                using (doc.LockDocument())
                {
                    using (var acTrans = db.TransactionManager.StartTransaction())
                    {
                        // Only the ObjectId of the passed object is used; the variable is replaced
                        // by the object opened in this transaction.
                        eEnt = (Entity) acTrans.GetObject(x, OpenMode.ForWrite);
                        eEnt.Erase();
                        eEnt.Dispose();
                        acTrans.Commit();
                    }
                }
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// Replaces the definition named blockname with a rebuilt one that holds copies of its
        /// entities in this order: hatches on a layer containing BORDER, then hatches on a layer
        /// containing BACKGROUND, then all other copies. Copies are made with CopyFrom into new
        /// objects that are not yet in any database. Non-constant attribute definitions are
        /// recreated on the layer given by Properties.Settings.Default.Layer. A first transaction
        /// erases the old record and commits, and a second one adds a new record with the same name
        /// and appends the copies.
        /// </summary>
        public static void CopyBlock(string blockname)
        {
            // viewportslist is the final, ordered list. The three hatchlist lists only group the
            // copies so they can be joined in the order border, background, motif.
            var viewportslist = new List<Entity>();
            var hatchlist_border = new List<Entity>();
            var hatchlist_background = new List<Entity>();
            var hatchlist_motiv = new List<Entity>();

            using (Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                using (var blockTransaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction
                           ())
                {
                    var blockTable =
                        blockTransaction.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId,
                            OpenMode.ForWrite) as BlockTable;

                    var modelSpace =
                        blockTransaction.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite)
                            as BlockTableRecord;
                    if (blockTable != null && blockTable.Has(blockname))
                    {
                        var btr =
                            blockTransaction.GetObject(blockTable[blockname], OpenMode.ForWrite) as
                                BlockTableRecord;
                        double minx = 1E+32;

                        // Ermittel minimalen x-Wert der Polylinien
                        if (btr != null)
                            foreach (ObjectId acObjId in btr)
                            {
                                var Entity = acObjId.GetObject(OpenMode.ForRead) as Entity;

                                if (Entity.ToString().Contains("Polyline"))
                                {
                                    var polyline = Entity as Curve;

                                    minx = Math.Min(polyline.GeometricExtents.MinPoint.X, minx);
                                }
                            }

                        var ids = new ObjectIdCollection();

                        // Second pass over the old definition: each entity is either recreated or
                        // copied into one of the lists, and the old record's contents are not
                        // modified.
                        foreach (ObjectId acObjId in btr)
                        {
                            var dbObj = acObjId.GetObject(OpenMode.ForWrite);

                            var Att = dbObj as AttributeDefinition;
                            // Constant attribute definitions skip this branch and go through the
                            // type checks below like any other entity.
                            if (Att != null && !Att.Constant)
                            {
                                Point3d point3d = Att.AlignmentPoint;
                                if (Att.Justify.Equals(AttachmentPoint.BaseRight) ||
                                    Att.Justify.Equals(AttachmentPoint.BottomRight) ||
                                    Att.Justify.Equals(AttachmentPoint.MiddleRight) ||
                                    Att.Justify.Equals(AttachmentPoint.TopRight))
                                {
                                    point3d = new Point3d(Att.AlignmentPoint.X, Att.AlignmentPoint.Y,
                                        Att.AlignmentPoint.Z);
                                }
                                if (Att.Justify.Equals(AttachmentPoint.BaseCenter) ||
                                    Att.Justify.Equals(AttachmentPoint.BottomCenter) ||
                                    Att.Justify.Equals(AttachmentPoint.MiddleCenter) ||
                                    Att.Justify.Equals(AttachmentPoint.TopMid))
                                {
                                    point3d = new Point3d(Att.AlignmentPoint.X, Att.AlignmentPoint.Y,
                                        Att.AlignmentPoint.Z);
                                }
                                // The prompt is set to the definition's current TextString, and
                                // both Position and AlignmentPoint take the old alignment point.
                                var attdef = new AttributeDefinition(point3d,
                                    Att.TextString, Att.Tag, Att.TextString, Att.TextStyleId)
                                {
                                    Rotation = Att.Rotation,
                                    Height = Att.Height,
                                    TextStyleId = Att.TextStyleId,
                                    Justify = Att.Justify,
                                    AlignmentPoint = point3d,
                                    Position = point3d,
                                    WidthFactor = Att.WidthFactor,
                                    Layer = Properties.Settings.Default.Layer
                                };
                                // SetDatabaseDefaults runs after the initializer, so the style,
                                // height and layer are assigned again to make sure the copied
                                // values are the ones that remain.
                                attdef.SetDatabaseDefaults();
                                attdef.TextStyleId = Att.TextStyleId;
                                attdef.Height = Att.Height;
                                attdef.Layer = Properties.Settings.Default.Layer;
                                hatchlist_motiv.Add(attdef);
                            }
                            else
                            {
                                var entity = dbObj as Entity;

                                // Types are told apart by Contains on the ToString text, so the
                                // order of the tests matters: Polyline is tested before Line
                                // because a polyline's text also contains Line. Anything that
                                // matches no test is reported and left out of the new block.
                                string eType = entity.ToString();
                                if (eType.Contains("Polyline"))
                                {
                                    var pline = entity as Polyline;

                                    Autodesk.AutoCAD.DatabaseServices.Polyline pl = new Autodesk.AutoCAD.DatabaseServices.Polyline();
                                    // The new Polyline is not in any database yet, so it can be
                                    // appended to the new record later.
                                    pl.CopyFrom(pline);
                                    hatchlist_motiv.Add(pl);
                                }
                                else if (eType.Contains("Arc"))
                                {
                                    var arc = entity as Autodesk.AutoCAD.DatabaseServices.Arc;

                                    Arc arc1 = new Arc();
                                    arc1.CopyFrom(arc);
                                    hatchlist_motiv.Add(arc1);
                                }
                                else if (eType.Contains("Line"))
                                {
                                    var line = entity as Line;

                                    Line line1 = new Line();
                                    line1.CopyFrom(line);
                                    hatchlist_motiv.Add(line1);
                                }
                                else if (eType.Contains("Circle"))
                                {
                                    var circle = entity as Circle;

                                    Circle circle1 = new Circle();
                                    circle1.CopyFrom(circle);
                                    hatchlist_motiv.Add(circle1);
                                }
                                else if (eType.Contains("MText"))
                                {
                                    var mtext = entity as MText;

                                    MText mtext1 = new MText();
                                    mtext1.CopyFrom(mtext);
                                    hatchlist_motiv.Add(mtext1);
                                }
                                else if (eType.Contains("DBText"))
                                {
                                    var dbtext = entity as DBText;

                                    DBText dbtext1 = new DBText();
                                    dbtext1.CopyFrom(dbtext);
                                    hatchlist_motiv.Add(dbtext1);
                                }
                                else if (eType.Contains("Hatch"))
                                {
                                    try
                                    {
                                        var hatch = entity as Hatch;

                                        var hatch1 = new Hatch();
                                        hatch1.CopyFrom(hatch);

                                        var layer1 = hatch1.Layer;
                                        // Hatches are sorted by layer name without regard to
                                        // letter case. If a name contains both words, BACKGROUND
                                        // wins over BORDER; any other layer puts the hatch in the
                                        // motif list.
                                        if (layer1.ToUpper()
                                            .Contains("BACKGROUND"))
                                        {
                                            hatchlist_background.Add(hatch1);
                                        }
                                        else if (layer1.ToUpper()
                                            .Contains("BORDER"))
                                        {
                                            hatchlist_border.Add(hatch1);
                                        }
                                        else
                                        {
                                            hatchlist_motiv.Add(hatch1);
                                        }

                                        continue;
                                    }
                                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                                    {
                                        // A hatch that fails to copy is reported on the command
                                        // line and left out; the loop goes on with the next
                                        // entity.
                                        Application.DocumentManager.MdiActiveDocument.Editor
                                            .WriteMessage(
                                                $"\nError during copy: {ex.Message}");
                                        continue;
                                    }
                                }
                                else
                                {
                                    // Unsupported entity types are reported by their type text and
                                    // are not carried into the rebuilt block.
                                    Application.DocumentManager.MdiActiveDocument.Editor
                                        .WriteMessage($"\nEntitytyp nicht berarbeitbar: {eType}");
                                }
                            }
                        }

                        // The order of joining becomes the order of entities in the rebuilt
                        // definition. Example: a block holding a DBText, a background hatch and a
                        // border hatch, in that order, is rebuilt as border hatch, background
                        // hatch, DBText.
                        viewportslist.AddRange(hatchlist_border);
                        viewportslist.AddRange(hatchlist_background);
                        viewportslist.AddRange(hatchlist_motiv);

                        // The old definition is erased only when at least one copy exists, so a
                        // block whose entities are all unsupported is left as it was.
                        if (viewportslist.Count > 0)
                        {
                            if (btr != null)
                            {
                                btr.Erase();
                            }
                        }
                    }

                    // Committing here completes the erase before the replacement record with the
                    // same name is added in the next transaction. When the block was not found,
                    // this commit changes nothing and the second transaction is skipped.
                    blockTransaction.Commit();
                }

                if (viewportslist.Count > 0)
                {
                    using (var blockTransaction =
                           HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                    {
                        var blockTable =
                            blockTransaction.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId,
                                OpenMode.ForWrite) as BlockTable;
                        var blockTableRecord =
                            blockTransaction.GetObject(blockTable[BlockTableRecord.ModelSpace],
                                OpenMode.ForWrite) as BlockTableRecord;

                        var newblockTableRecord = new BlockTableRecord();

                        newblockTableRecord.Name = blockname;


                        // The new record is added to the table and the transaction before any
                        // entity is appended to it.
                        blockTable.Add(newblockTableRecord);
                        blockTransaction.AddNewlyCreatedDBObject(newblockTableRecord, true);
                        foreach (var entity in viewportslist)
                        {
                            newblockTableRecord.AppendEntity(entity);
                            // Each copy joins the transaction as it is appended. The copies were
                            // never in a database, so this is what makes them part of the drawing
                            // when the transaction commits.
                            blockTransaction.AddNewlyCreatedDBObject(entity, true);

                            newblockTableRecord.UpdateAnonymousBlocks();
                        }


                        if (blockTable != null) blockTable.DowngradeOpen();
                        newblockTableRecord.DowngradeOpen();
                        // After this commit, blockname refers to the rebuilt definition with its
                        // entities in border, background, motif order.
                        blockTransaction.Commit();
                    }
                }
            }
        }
    }
}
