/*
 * Turns 2D road-marking block references into 3D blocks, and can export those 3D blocks to a
 * drawing file or remove identified blocks. The constructor shows a modal dialog whose choices end
 * up in dialog_data, then runs Create3D. Create3D reads the attributes of every qualifying 2D
 * reference into a list of PictogramData. It then runs up to three steps in a fixed order:
 * building the 3D blocks (SearchSign → CreateSign3D), exporting (Export3DBlock) and deleting.
 * CreateSign3D assigns _newBlockTableRecord, and CreateSolid and CreateSolid2 append their solids
 * to it, so those two only work while a definition created there is open. RoadMarkingsFile,
 * assigned in Create3D, supplies the attribute tag names matched in every later step.
 */
using System;
using System.Windows;
using System.IO;
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using acApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.Colors;

namespace RoadMarkings
{
    public partial class CreateRoadMarkings3D : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Replaced with a fresh instance at the start of each Create3D run; its Attribut_* tag
        /// names decide which attributes are read and which references are picked up for export.
        /// </summary>
        public RoadMarkingsFile RoadMarkingsFile;
        private Create3D Dialog_Create3D;
        /// <summary>
        /// Filled by the Create3D dialog, which gets the same instance, and read after the dialog
        /// closes. Layer3D, CreateModel3D, CreateWBlock3D, Delete3D and WBlockFile steer every
        /// later step.
        /// </summary>
        private Create3D_Data dialog_data;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so a property setter can call
        /// this without arguments.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #region Steuerdaten
        /// <summary>
        /// Starts as "0" and is overwritten by CreateSign3D with each item's LayerAttribute before
        /// any attribute is written, so later items never reuse an earlier item's value.
        /// </summary>
        string layerattribute = "0";
        /// <summary>
        /// Does all the work during construction. The modal dialog must be confirmed (result true),
        /// unless Delete3D was set, in which case the run goes ahead even after a cancel.
        /// </summary>
        public CreateRoadMarkings3D()
        {
            dialog_data = new Create3D_Data();
            Dialog_Create3D = new Create3D(this, dialog_data);
            // ShowModalWindow returns a nullable bool, so comparing with true rejects both false
            // and null (window closed without a result).
            var result = acApp.ShowModalWindow(Dialog_Create3D);
            if (result == true || dialog_data.Delete3D)
            {
                // The chosen 3D layer is saved before Create3D runs, so the choice persists even
                // if a later step throws.
                Properties.Settings.Default.Layer3D = dialog_data.Layer3D;
                Properties.Settings.Default.Save();
                Create3D();
            }
        }
        #endregion
        
        #region Create3D

        /// <summary>
        /// Collects the data inside one read transaction, then acts outside it. The order matters:
        /// SearchSign runs before Export3DBlock, so the "3D-GESAMT-MARKINGS" references created in
        /// this run are already in the drawing when the export scans for them.
        /// </summary>
        public void Create3D()
        {
            List<PictogramData> identlist = new List<PictogramData>();
            RoadMarkingsFile = new RoadMarkingsFile(false);
            using (var tr = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                var btr = tr.GetObject(acApp.DocumentManager.MdiActiveDocument.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                // Returning here skips all three actions and the regen. The transaction only read
                // data, so disposing it without a commit loses nothing.
                if (btr == null) { return; }
                foreach (var BTrId in btr)
                {
                    var br = tr.GetObject(BTrId, OpenMode.ForRead) as BlockTableRecord;

                    // The arguments are directOnly true and forceValidity false, so only
                    // references placed directly in a space or block are visited, not ones reached
                    // through nested blocks.
                    foreach (var BRId in br.GetBlockReferenceIds(true, false))
                    {
                        var bref = tr.GetObject(BRId, OpenMode.ForRead) as BlockReference;
                        // A reference qualifies only if it has a non-empty BLOCKIDENT attribute
                        // and a TYP attribute whose text is exactly "2D-EINZEL-MARKINGS". Equals
                        // is case-sensitive, and if a tag appears twice the last value wins.
                        bool istines2D = false;
                        string ident = "";
                        foreach (ObjectId attId in bref.AttributeCollection)
                        {
                            var attRef = tr.GetObject(attId, OpenMode.ForRead) as AttributeReference;
                            if (attRef.Tag.Equals(RoadMarkingsFile.Attribut_BLOCKIDENT))
                            {
                                ident = attRef.TextString;
                            }
                            if (attRef.Tag.Equals(RoadMarkingsFile.Attribut_TYP))
                            {
                                if (attRef.TextString.Equals("2D-EINZEL-MARKINGS"))
                                {
                                    istines2D = true;
                                }
                            }
                        }
                        if (ident.Length > 0)
                        {
                            if (istines2D)
                            {
                                bool bDicke = false;
                                double dicke = 0;
                                // One data object per qualifying reference. Anzahl defaults to 1,
                                // and ListZusatzdateien is first filled from the file's
                                // Zusatzdateien so that unknown tags can be matched against it
                                // below.
                                DialogData_RoadPictogram data = new DialogData_RoadPictogram();
                                data.ListZusatzdateien = new System.Collections.ObjectModel.ObservableCollection<Zusatzdateien>();
                                data.RoadSignFile = RoadMarkingsFile;
                                Autocad_Functions.GetZusatzdateien(data.ListZusatzdateien, data.RoadSignFile.Zusatzdateien);
                                data.Anzahl = 1;
                                data.Markierung_Gesamt_Name = ident;
                                // A second pass over the same attributes. In the else-if chain
                                // only the first matching branch runs, so a tag equal to two
                                // configured names fills only the earlier one.
                                foreach (ObjectId attId in bref.AttributeCollection)
                                {
                                    var attRef = tr.GetObject(attId, OpenMode.ForRead) as AttributeReference;
                                    if (attRef.Tag.Equals(RoadMarkingsFile.Attribut_Layer))
                                    {
                                        data.Layer = attRef.TextString;
                                    }
                                    else if (attRef.Tag.Equals(RoadMarkingsFile.Attribut_SchraffurLayer))
                                    {
                                        data.SchraffurLayer = attRef.TextString;
                                    }
                                    else if (attRef.Tag.Equals(RoadMarkingsFile.Attribut_LayerAttribute))
                                    {
                                        data.LayerAttribute = attRef.TextString;
                                    }
                                    else if (attRef.Tag.Equals(RoadMarkingsFile.Attribut_Hochwert))
                                    {
                                        data.Hochwert = MathFunctions.ToDouble(attRef.TextString);
                                    }
                                    else if (attRef.Tag.Equals(RoadMarkingsFile.Attribut_Rechtswert))
                                    {
                                        data.Rechtswert = MathFunctions.ToDouble(attRef.TextString);
                                    }
                                    else if (attRef.Tag.Equals(RoadMarkingsFile.Attribut_Materialdicke))
                                    {
                                        data.Materialdicke = MathFunctions.ToDouble(attRef.TextString);
                                    }
                                    else if (attRef.Tag.Equals(RoadMarkingsFile.Attribut_Oberflaeche))
                                    {
                                        data.Oberflaeche = attRef.TextString;
                                    }
                                    else if (attRef.Tag.Equals(RoadMarkingsFile.Attribut_Markierungstyp))
                                    {
                                        data.Markierungstyp = attRef.TextString;
                                    }
                                    else if (attRef.Tag.Equals(RoadMarkingsFile.Attribut_Markierungsart))
                                    {
                                        data.Markierungsart = attRef.TextString;
                                    }
                                    else if (attRef.Tag.Equals(RoadMarkingsFile.Attribut_Gesamtlaenge))
                                    {
                                        data.Gesamtlaenge = MathFunctions.ToDouble(attRef.TextString);
                                    }
                                    else if ((attRef.Tag.Equals("MarkierungsLaenge")) || attRef.Tag.Equals(RoadMarkingsFile.Attribut_Laenge))
                                    {
                                        data.Laenge = MathFunctions.ToDouble(attRef.TextString);
                                    }
                                    else if ((attRef.Tag.Equals("MarkierungsAbstand")) || attRef.Tag.Equals(RoadMarkingsFile.Attribut_Abstand))
                                    {
                                        data.Abstand = MathFunctions.ToDouble(attRef.TextString);
                                    }
                                    else if (attRef.Tag.Equals("MarkierungsBreite"))
                                    {
                                        bDicke = true;
                                        dicke = MathFunctions.ToDouble(attRef.TextString);
                                    }
                                    else if (attRef.Tag.Equals(RoadMarkingsFile.Attribut_Breite))
                                    {
                                        data.Breite = MathFunctions.ToDouble(attRef.TextString);
                                    }
                                    else if (attRef.Tag.Equals(RoadMarkingsFile.Attribut_Positionierungswinkel))
                                    {
                                        data.Positionierungswinkel = MathFunctions.ToDouble(attRef.TextString);
                                    }
                                    else if (attRef.Tag.Equals(RoadMarkingsFile.Attribut_VerhaeltnisStrichLuecke))
                                    {
                                        data.VerhaeltnisStrichLuecke = MathFunctions.ToDouble(attRef.TextString);
                                    }
                                    else if (attRef.Tag.Equals(RoadMarkingsFile.Attribut_Anzahl))
                                    {
                                        // Text that is not an integer ("2.5", empty) throws inside
                                        // Convert.ToInt32, and the exception is swallowed, so
                                        // Anzahl stays 1; "3" gives 3.
                                        try
                                        {
                                            data.Anzahl = Convert.ToInt32(attRef.TextString);
                                        }
                                        catch { }
                                    }
                                    else
                                    {
                                        // A tag that matches none of the known names is copied
                                        // into every entry of this item's ListZusatzdateien that
                                        // has the same name.
                                        foreach (Zusatzdateien d in data.ListZusatzdateien)
                                        {
                                            if (attRef.Tag.Equals(d.Name))
                                            {
                                                d.Data = attRef.TextString;
                                            }
                                        }
                                    }
                                }
                                if (bDicke)
                                {
                                    data.Breite = dicke;
                                }
                                // The insertion point and rotation (radians) of the 2D reference
                                // are kept with the data. CreateSign3D later uses OriginDrawPoint
                                // to place the 3D block in model space.
                                data.OriginDrawPoint = new Point3d(bref.Position.X, bref.Position.Y, bref.Position.Z);
                                data.PositionierungswinkelRadian = bref.Rotation;
                                // The source block's name is stored so CreateSign3D can look its
                                // definition up by name in the block table.
                                data.ImageBlock = new PicClass { Block = bref.Name };
                                // References sharing an ident each add their own entry; nothing
                                // here merges them.
                                identlist.Add(new PictogramData(ident, data));
                            }
                        }
                    }
                }
                // Committing a transaction that only read objects changes nothing in the drawing.
                tr.Commit();
            }
            if (dialog_data.CreateModel3D)
            {
                SearchSign(identlist);
            }
            if (dialog_data.CreateWBlock3D)
            {
                Export3DBlock();
            }
            if (dialog_data.Delete3D)
            {
                // Runs after creation and export. Its empty name and flag arguments are handled by
                // CreateRoadPictogram.
                CreateRoadPictogram.Delete_IDENT_Block(RoadMarkingsFile, string.Empty, false, true);
            }
            // Regenerates the editor view so created or deleted blocks show up.
            acApp.DocumentManager.MdiActiveDocument.Editor.Regen();
        }
        

        /// <summary>
        /// Processes items in collection order. Each CreateSign3D call uses its own transactions,
        /// so a failure on one item leaves the earlier items committed.
        /// </summary>
        public void SearchSign(List<PictogramData> identlist)
        {
            foreach(PictogramData pd in identlist)
            {
                CreateSign3D(pd.ident, pd.data);
            }
        }

        /// <summary>
        /// Works in two transactions. The first creates a definition named ident + "-3D" (ident
        /// "M12" gives "M12-3D"), puts a reference to the source block at its origin, tags it and
        /// builds solids into it. The second inserts that definition at the 2D reference's position
        /// in model space. The second must follow the first's commit, because it finds the
        /// definition by name.
        /// </summary>
        private void CreateSign3D(string ident, DialogData_RoadPictogram data)
        {
            // A null data object means there is nothing to build, so no block is deleted or
            // created.
            if (data == null) { return; }
            string blockname = ident + "-3D";
            // Called with the target name before bt.Add. The block table rejects a name it already
            // holds, so a definition of that name left from an earlier run would otherwise stop
            // the add.
            CreateRoadPictogram.Delete_IDENT_Block(RoadMarkingsFile, blockname, false, false);
            Matrix3d matrix = Matrix3d.Identity;
            layerattribute = data.LayerAttribute;
            BlockTableRecord btr;
            double Scale = 1;
            // When the working database's insertion units are feet, the source block goes into the
            // new definition at 1/12 scale; in every other unit the scale stays 1.
            if (HostApplicationServices.WorkingDatabase.Insunits.Equals(UnitsValue.Feet))
            {
                Scale = 1.0 / 12.0;
            }
            using (m_Act_Trans_Block = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                // ObjectId.GetObject opens through the top transaction, which here is
                // m_Act_Trans_Block. The block table is opened for write because a record is added
                // to it.
                BlockTable bt = HostApplicationServices.WorkingDatabase.BlockTableId.GetObject(OpenMode.ForWrite) as BlockTable;
                BlockTableRecord ms = bt[BlockTableRecord.ModelSpace].GetObject(OpenMode.ForRead) as BlockTableRecord;
                _newBlockTableRecord = new BlockTableRecord();
                _newBlockTableRecord.Name = (blockname);
                ms.UpgradeOpen();
                bt.Add(_newBlockTableRecord);
                m_Act_Trans_Block.AddNewlyCreatedDBObject(_newBlockTableRecord, true);
                Point3d origin = new Point3d(0, 0, 0);
                Database dbX = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                // The indexer looks the source block up by the name captured in Create3D and
                // throws if no record has that name.
                btr = bt[data.ImageBlock.Block].GetObject(OpenMode.ForWrite) as BlockTableRecord;
                {
                    // Inserted at the origin so the source geometry keeps its own local
                    // coordinates inside the new definition; the model-space position is supplied
                    // by the second transaction.
                    using (BlockReference br = new BlockReference(origin, btr.ObjectId))
                    {
                        br.SetDatabaseDefaults();
                        br.Visible = true;
                        br.Layer = dialog_data.Layer3D;
                        double m_scale = Scale;
                        br.ScaleFactors = new Scale3d(m_scale);
                        _newBlockTableRecord.AppendEntity(br);
                        m_Act_Trans_Block.AddNewlyCreatedDBObject(br, true);
                        ObjectId idtext = CreateRoadMarkings.GetTextStyle(m_Act_Trans_Block);
                        // The inner reference gets two attributes: the 3D block name under the
                        // MARKIERUNG_CIVIL3D tag, and "3D-EINZEL" under the TYP tag.
                        CreateRoadPictogram.SetNetAttributs(br, br.Position, blockname, data.RoadSignFile.Attribut_MARKIERUNG_CIVIL3D, idtext, layerattribute);
                        CreateRoadPictogram.SetNetAttributs(br, br.Position, "3D-EINZEL", data.RoadSignFile.Attribut_TYP, idtext, layerattribute);
                        // Runs while this transaction is open and _newBlockTableRecord points to
                        // the new definition, which is where CreateSolid appends its solids.
                        CreateSolidFromBlock(m_Act_Trans_Block, br, data);
                    }
                    ms.UpdateAnonymousBlocks();
                    bt.DowngradeOpen();
                    _newBlockTableRecord.DowngradeOpen();
                    m_Act_Trans_Block.Commit();
                }
            }
            ObjectId newidblock = ObjectId.Null;
            using (m_Act_Trans_Block = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                BlockTable bt = HostApplicationServices.WorkingDatabase.BlockTableId.GetObject(OpenMode.ForRead) as BlockTable;
                BlockTableRecord ms = bt[BlockTableRecord.ModelSpace].GetObject(OpenMode.ForWrite) as BlockTableRecord;
                // Looking the definition up by name only works because the first transaction has
                // already committed it.
                btr = bt[blockname].GetObject(OpenMode.ForRead) as BlockTableRecord;
                using (BlockReference br = new BlockReference(data.OriginDrawPoint, btr.ObjectId))
                {
                    br.SetDatabaseDefaults();
                    br.Layer = dialog_data.Layer3D;
                    // TransformBy with the identity matrix leaves the reference as created: at
                    // OriginDrawPoint, with default rotation and scale.
                    matrix = Matrix3d.Identity;
                    br.TransformBy(matrix);
                    ms.AppendEntity(br);
                    m_Act_Trans_Block.AddNewlyCreatedDBObject(br, true);
                    ObjectId idtext = CreateRoadMarkings.GetTextStyle(m_Act_Trans_Block);
                    CreateRoadPictogram.SetNetAttributs(br, br.Position, ident, data.RoadSignFile.Attribut_MARKIERUNG_CIVIL3D, idtext, layerattribute);
                    // "3D-GESAMT-MARKINGS" is the TYP value Export3DBlock looks for, so only these
                    // outer model-space references are exported.
                    CreateRoadPictogram.SetNetAttributs(br, br.Position, "3D-GESAMT-MARKINGS", data.RoadSignFile.Attribut_TYP, idtext, layerattribute);
                    // The ObjectId stays valid after the commit and after the wrapper is disposed,
                    // so it can be handed on to Extended_List.
                    newidblock = br.Id;
                    ms.UpdateAnonymousBlocks();
                }
                m_Act_Trans_Block.Commit();
            }
            Extended_List extended_List = new Extended_List(newidblock, ident, data);
        }
       
        /// <summary>
        /// For each collection of curves, builds a region from the curves, extrudes it by dicke
        /// into _newBlockTableRecord and records a reference point. It then picks the solid with
        /// the largest surface area and subtracts from it every other solid on the same layer whose
        /// reference point lies in or on it.
        /// </summary>
        public void CreateSolid2(List<ObjectIdCollection> dbHatchIds, Transaction tr, double dicke, String layer, Color color)
        {
            List<DBObjectCollection> solidObjects = new List<DBObjectCollection>();
            List<Solid3dData> solidList = new List<Solid3dData>();
            Solid3d solid = null;
            foreach (DBObjectCollection col in solidObjects)
            {
                using (DBObjectCollection regCol = Region.CreateFromCurves(col))
                {
                    using (Region r = (Region)regCol[0])
                    {
                        using (solid = new Solid3d())
                        {
                            // Extrude takes a height and a taper angle, so a taper of 0 gives
                            // straight sides.
                            solid.Extrude(r, dicke, 0);
                            try
                            {
                                solid.Layer = layer;
                                if(layer!=null)
                                {
                                    solid.Material = "Standard";
                                }
                                if(color!=null)
                                {
                                    solid.Color = color;
                                }
                            }
                            catch { }
                            _newBlockTableRecord.AppendEntity(solid);
                            tr.AddNewlyCreatedDBObject(solid, true);
                            Point3d minPt = Point3d.Origin;
                            ObjectId[] objIds = { solid.ObjectId };
                            FullSubentityPath fpath = new FullSubentityPath(objIds, new SubentityId(SubentityType.WholeEntity, IntPtr.Zero));
                            List<SubentityId> subids = new List<SubentityId>();
                            // The ±1e32 seeds mean any real Z value replaces them on the first
                            // comparison.
                            Double minval = 1e32;
                            Double maxval = -1e32;
                            bool bMin = false;
                            using (Brep brep = new Brep(fpath))
                            {
                                foreach (Edge edge in brep.Edges)
                                {
                                    // Only the first brep edge is read (see the break). The point
                                    // keeps that edge's start X and Y, and Z is set midway between
                                    // its ends: an edge from Z 0 to 0.003 gives Z 0.0015.
                                    minPt = edge.Curve.StartPoint;
                                    minval = Math.Min(minval, Math.Min(edge.Curve.StartPoint.Z, edge.Curve.EndPoint.Z));
                                    maxval = Math.Max(maxval, Math.Max(edge.Curve.StartPoint.Z, edge.Curve.EndPoint.Z));
                                    bMin = true;
                                    break;
                                }
                            }
                            if(bMin)
                            {
                                minPt = new Point3d(minPt.X, minPt.Y, (minval+maxval)/2);
                            }
                            Solid3dData data = new Solid3dData(solid.ObjectId, minPt);
                            solidList.Add(data);
                        }
                    }
                }
            }
            Solid3d originalSolid = null;
            ObjectId originalSolidId = ObjectId.Null;
            // Area on a Solid3d is its surface area. If no solid has an area above 0,
            // originalSolid stays null.
            double maxArea = 0;
            foreach (Solid3dData data in solidList)
            {
                ObjectId id = data.SolidId;
                solid = tr.GetObject(id, OpenMode.ForWrite) as Solid3d;
                if (solid.Area > maxArea)
                {
                    originalSolid = solid;
                    originalSolidId = id;
                    maxArea = solid.Area;
                }
            }
            foreach (Solid3dData data in solidList)
            {
                ObjectId id = data.SolidId;
                solid = tr.GetObject(id, OpenMode.ForWrite) as Solid3d;
                if (!solid.ObjectId.Equals(originalSolidId))
                {
                    if (PointInSolid(originalSolid, data.Point))
                    {
                        // Only solids on the same layer as the largest one are subtracted; solids
                        // on other layers are left as separate bodies.
                        if (solid.Layer.Equals(originalSolid.Layer))
                        {
                            // BoolSubtract removes the volume of solid from originalSolid, which
                            // is how inner shapes become holes in the outer marking.
                            originalSolid.BooleanOperation(BooleanOperationType.BoolSubtract, solid);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens its own transaction on the active document and builds a brep of the solid's whole
        /// entity. It returns true when GetPointContainment reports Inside or OnBoundary, and false
        /// when the point is outside or any exception occurs, since the catch swallows it. For
        /// example, a point halfway up a 3 mm extrusion and within its outline counts as inside.
        /// </summary>
        public bool PointInSolid(Solid3d per, Point3d pt)
        {
            bool retVal = false;
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var sol = tr.GetObject(per.ObjectId, OpenMode.ForRead) as Solid3d;
                    if (sol != null)
                    {
                        ObjectId[] objIds = { per.ObjectId };
                        using (Brep br = new Brep(new FullSubentityPath(objIds, new SubentityId(SubentityType.WholeEntity, IntPtr.Zero))))
                        {
                            PointContainment pc = new PointContainment();
                            using (br.GetPointContainment(pt, out pc))
                            {
                                if(pc == PointContainment.Inside || pc == PointContainment.OnBoundary)
                                {
                                    return true;
                                }
                            } 
                        }
                    }
                }
                catch { }
                tr.Commit();
            }
            return retVal;
        }

        /// <summary>
        /// Collects the entities behind the ids, turns them into a region and extrudes it by dicke
        /// into _newBlockTableRecord. The layer is set; the "Standard" material is set only when a
        /// layer is given, and the color only when one is passed. Failures while setting these
        /// properties are ignored, so the solid is still appended.
        /// </summary>
        public Solid3d CreateSolid(ObjectIdCollection dbCollection, Transaction tr, double dicke,string layer, Color color = null)
        {
            Solid3d solid = null;
            DBObjectCollection solidObject = new DBObjectCollection();
            foreach (ObjectId objId in dbCollection)
            {
                var ent = tr.GetObject(objId, OpenMode.ForRead) as Entity;
                solidObject.Add(ent);
            }
            // With an empty id collection no region is attempted and null is returned.
            if (solidObject.Count > 0)
            {
                try
                {
                    using (DBObjectCollection regCol = Region.CreateFromCurves(solidObject))
                    {
                        // Only the first region from CreateFromCurves is extruded; when the curves
                        // form several closed loops, the other regions get no solid.
                        using (Region r = (Region)regCol[0])
                        {
                            using (solid = new Solid3d())
                            {
                                solid.Extrude(r, dicke, 0);
                                try
                                {
                                    solid.Layer = layer;
                                    if (layer != null)
                                    {
                                        solid.Material = "Standard";
                                    }
                                    if (color != null)
                                    {
                                        solid.Color = color;
                                    }
                                }
                                catch { }
                                _newBlockTableRecord.AppendEntity(solid);
                                tr.AddNewlyCreatedDBObject(solid, true);
                            }
                        }
                    }
                }
                catch (Autodesk.AutoCAD.Runtime.Exception es)
                {
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(es.Message);
                }
            }
            return solid;
        }

        /// <summary>
        /// Collects every reference whose TYP text is "3D-GESAMT-MARKINGS" and that has a tag
        /// containing BLOCKIDENT or MARKIERUNG_CIVIL3D. It writes those references into a new
        /// database and saves that database as the file named in dialog_data.WBlockFile.
        /// </summary>
        public void Export3DBlock()
        {
            Document acDoc = acApp.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            // The document lock is held for the whole scan and file write.
            using (acDoc.LockDocument())
            {
                using (Transaction tr = acCurDb.TransactionManager.StartTransaction())
                {
                    BlockTable bt = (BlockTable)tr.GetObject(
                       HostApplicationServices.WorkingDatabase.BlockTableId,
                        OpenMode.ForWrite);

                    BlockTableRecord btr;

                    ObjectIdCollection bIdsToWblock = new ObjectIdCollection();

                    foreach (ObjectId btrOid in bt)
                    {
                        btr = (BlockTableRecord)tr.GetObject(btrOid, OpenMode.ForRead);
                        if (btr != null)
                        {
                            // Unlike the scan in Create3D, forceValidity is true here.
                            foreach (ObjectId id in btr.GetBlockReferenceIds(
                                true, // directOnly
                                true  //forceValidity
                                ))
                            {
                                var bref = tr.GetObject(id, OpenMode.ForRead) as BlockReference;
                                bool bBlockRef = false;
                                bool istines3D = false;
                                foreach (ObjectId attid in bref.AttributeCollection)
                                {
                                    var att = tr.GetObject(attid, OpenMode.ForRead) as AttributeReference;
                                    // Contains matches tag names as substrings, so a tag that
                                    // merely includes BLOCKIDENT also counts; Create3D compares
                                    // tags with Equals instead.
                                    if (att.Tag.Contains(RoadMarkingsFile.Attribut_BLOCKIDENT))
                                    {
                                        bBlockRef = true;
                                    }
                                    if (att.Tag.Contains(RoadMarkingsFile.Attribut_MARKIERUNG_CIVIL3D))
                                    {
                                        bBlockRef = true;
                                    }
                                    if (att.Tag.Contains(RoadMarkingsFile.Attribut_TYP))
                                    {
                                        if(att.TextString.Equals("3D-GESAMT-MARKINGS"))
                                        {
                                            istines3D = true;
                                        }
                                    }
                                }
                                // A reference is exported only if both tests pass: the 3D TYP
                                // value and at least one identifying tag.
                                if (istines3D)
                                {
                                    if (bBlockRef)
                                    {
                                        bIdsToWblock.Add(id);
                                    }
                                }
                            }
                        }
                    }
                    // An existing file at the target path is deleted first, so SaveAs writes a
                    // fresh file there.
                    if (File.Exists(dialog_data.WBlockFile))
                    {
                        File.Delete(dialog_data.WBlockFile);
                    }
                    // The constructor arguments give a database with default drawing contents that
                    // is not tied to an open document, serving as the empty target for Wblock.
                    using (Database db = new Database(true, false))
                    {
                        using (Transaction tr2 = db.TransactionManager.StartTransaction())
                        {
                            // The selected references are copied relative to the origin, so their
                            // coordinates in the file match those in the current drawing.
                            // DuplicateRecordCloning.Ignore keeps records already in the new
                            // database when names clash.
                            acCurDb.Wblock(db, bIdsToWblock, Point3d.Origin, DuplicateRecordCloning.Ignore);
                            // Saved in the AC1032 DWG format; the confirmation message appears
                            // only once SaveAs has returned without an exception.
                            db.SaveAs(dialog_data.WBlockFile, DwgVersion.AC1032);
                            MessageBox.Show(Properties.Resources.erstellt);
                            tr2.Commit();
                        }
                    }
                    tr.Commit();
                }
            }
        }
        #endregion
    }
}
