/*
 * Builds one named block definition for a road marking, fills it with outline lines and a solid
 * hatch, and inserts a reference to it into model space with descriptive attributes. A constructor
 * takes either longitudinal-marking or cross-marking dialog data, derives the block name, removes
 * any block that already has that name and adds an empty definition under the given transaction.
 * Callers then draw geometry into that definition with CreateBoxLines, which traces a closed
 * outline and hatches it through AddHatch. They finish with the matching CreateBlock overload,
 * which places the reference and writes the attributes. All steps share the transaction, the block
 * table, the model-space record, the new definition and the two resolved layers held in fields.
 */
using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Aec.PropertyData.DatabaseServices;

namespace RoadMarkings
{
    public partial class RoadMarkingBlock
    {
        /// <summary>
        /// Name of the block definition this object creates. Each constructor sets it, and it is
        /// used both to find the definition again in CreateBlock and as the BLOCKIDENT attribute
        /// value.
        /// </summary>
        public string _blockName = "";

        /// <summary>
        /// Layer for the outline lines and the block reference, then the layer for the hatch. Both
        /// start as layer "0" and either constructor replaces them from the dialog data.
        /// </summary>
        public string Layerstring = "0";
        public string SchraffurLayer = "0";

        /// <summary>
        /// Source of the attribute tag names that CreateBlock writes. In the cross-marking
        /// constructor it also supplies the Selection_Frei value that the positioning is compared
        /// against.
        /// </summary>
        public RoadMarkingsFile RoadMarkingsFile;

        /// <summary>
        /// Sets up a longitudinal marking. The name encodes alignment, start station, end station
        /// and offset from the axis, so running the same marking again with the same values
        /// replaces the earlier block instead of adding a second one.
        /// </summary>
        public RoadMarkingBlock(DialogData_RoadMarkings dialog, Transaction tr)
        {
            m_Act_Trans_Block = tr;

            RoadMarkingsFile = dialog.RoadSignFile;
            SchraffurLayer = dialog.SchraffurLayer;

            Layerstring = dialog.Layer;
            // Each number is rounded to two places and any comma is replaced by an underscore.
            // Example under a culture with a decimal comma: alignment A1, start 123.456, end 250.5
            // and offset 3.75 give 123,46, 250,5 and 3,75, so the name ends in
            // _A1_123_46_250_5_3_75. Under a culture with a decimal point the dot stays. The casts
            // to double throw if a station or the offset has no value.
            _blockName = Properties.Resources.Blockname + "_" + dialog.AlignmentName + "_" +
                Math.Round((double)dialog.StartStation, 2).ToString().Replace(",", "_") + "_" +
                Math.Round((double)dialog.EndStation, 2).ToString().Replace(",", "_") + "_" +
                Math.Round((double)dialog.AbstandAchseLinie, 2).ToString().Replace(",", "_");

            // Resolved layer objects, used later to copy transparency, colour, lineweight and
            // linetype onto each entity. The null checks elsewhere allow for a missing layer, in
            // which case those properties keep their defaults.
            layer = Autocad_Functions.GetLayer(Layerstring);
            layerschraffur = Autocad_Functions.GetLayer(SchraffurLayer);

            // The block table rejects a second record with an existing name, so an earlier block
            // of the same name is deleted before the new definition is added below.
            if (Autocad_Functions.ExistBlock(_blockName, m_Act_Trans_Block))
            {
                Autocad_Functions.Delete_IDENT_Block(_blockName);
            }

            // Both tables are opened for write through this object's transaction and kept in
            // fields. CreateBlock appends references to the model-space record and looks up the
            // definition in the block table.
            _blocktable = HostApplicationServices.WorkingDatabase.BlockTableId.GetObject(OpenMode.ForWrite) as BlockTable;
            _modelTableRecord = _blocktable[BlockTableRecord.ModelSpace].GetObject(OpenMode.ForWrite) as BlockTableRecord;

            // This is the empty definition that CreateHatchLine and AddHatch fill. Registering it
            // with the transaction makes it commit or roll back together with everything drawn
            // into it.
            _newBlockTableRecord = new BlockTableRecord();
            _newBlockTableRecord.Name = _blockName;
            _blocktable.Add(_newBlockTableRecord);
            m_Act_Trans_Block.AddNewlyCreatedDBObject(_newBlockTableRecord, true);
        }

        /// <summary>
        /// Sets up a cross marking. Apart from how the block name is built, it follows the same
        /// steps as the longitudinal constructor: resolve layers, remove a block of the same name,
        /// add an empty definition.
        /// </summary>
        public RoadMarkingBlock(DialogData_RoadCrossmark dialog, Transaction tr)
        {
            m_Act_Trans_Block = tr;

            RoadMarkingsFile = dialog.RoadSignFile;
            Layerstring = dialog.Layer;
            SchraffurLayer = dialog.SchraffurLayer;

            // With free positioning, the name uses the start and end position strings as given,
            // only replacing commas. Otherwise it uses alignment, station and the two axis
            // offsets, each rounded to two places as in the longitudinal case, so the end station
            // plays no part here.
            if (dialog.Positionierung.Equals(RoadMarkingsFile.Selection_Frei))
            {
                _blockName = Properties.Resources.BlockQuer + "_" + RoadMarkingsFile.Selection_Frei + "_" +
                    dialog.Startposition.Replace(",", "_") + "_" +
                    dialog.Endposition.Replace(",", "_");
            }
            else
            {
                _blockName = Properties.Resources.BlockQuer + "_" + dialog.AlignmentName + "_" +
                    Math.Round((double)dialog.StartStation, 2).ToString().Replace(",", "_") + "_" +
                    Math.Round((double)dialog.AbstandAchseLinie, 2).ToString().Replace(",", "_") + "_" +
                    Math.Round((double)dialog.AbstandAchseLinie2, 2).ToString().Replace(",", "_");
            }

            layer = Autocad_Functions.GetLayer(Layerstring);
            layerschraffur = Autocad_Functions.GetLayer(SchraffurLayer);

            if (Autocad_Functions.ExistBlock(_blockName, m_Act_Trans_Block))
            {
                Autocad_Functions.Delete_IDENT_Block(_blockName);
            }

            _blocktable = HostApplicationServices.WorkingDatabase.BlockTableId.GetObject(OpenMode.ForWrite) as BlockTable;
            _modelTableRecord = _blocktable[BlockTableRecord.ModelSpace].GetObject(OpenMode.ForWrite) as BlockTableRecord;

            _newBlockTableRecord = new BlockTableRecord();
            _newBlockTableRecord.Name = _blockName;
            _blocktable.Add(_newBlockTableRecord);
            m_Act_Trans_Block.AddNewlyCreatedDBObject(_newBlockTableRecord, true);
        }

        /// <summary>
        /// Draws the outline of a marking band between a right and a left list of offset points and
        /// fills it. The calls trace one closed loop: across from right start to left start,
        /// forwards along the left side, across from left end to right end, then back along the
        /// right side to the start. Example with three points per side: R0-L0, L0-L1, L1-L2, L2-R2,
        /// R2-R1, R1-R0, which makes six lines. Both lists need at least one entry, since element 0
        /// and the last element are read directly.
        /// </summary>
        public void CreateBoxLines(List<OffsetPointS> offsetR, List<OffsetPointS> offsetL, double hdiff, double angle)
        {
            ObjectIdCollection acObjIdColl = new ObjectIdCollection();

            CreateHatchLine(offsetR[0].OffsetPoint, offsetL[0].OffsetPoint, acObjIdColl);
            CreateFromCollection(offsetL, acObjIdColl, true);
            CreateHatchLine(offsetL[offsetL.Count - 1].OffsetPoint, offsetR[offsetR.Count - 1].OffsetPoint, acObjIdColl);
            CreateFromCollection(offsetR, acObjIdColl, false);
            // The first id in the collection is the R0-L0 crossing line, which AddHatch uses as
            // the axis for tilting the hatch.
            AddHatch(acObjIdColl, hdiff, angle);
        }

        /// <summary>
        /// Inserts a reference to the longitudinal marking's definition at the dialog's origin
        /// point and attaches the attributes that describe it. Nothing happens if no block of this
        /// object's name exists, so it is meant to follow the constructor and the drawing calls.
        /// </summary>
        public void CreateBlock(Transaction m_Act_Trans, DialogData_RoadMarkings dialogdata)
        {
            Point3d insertionPoint = dialogdata.OriginDrawPoint;

            if (Autocad_Functions.ExistBlock(_blockName, m_Act_Trans))
            {
                BlockTableRecord acBlkTblRecNested = _blocktable[_blockName].GetObject(OpenMode.ForWrite) as BlockTableRecord;
                // The reference goes into model space with rotation 0. Its layer and layer-derived
                // properties are copied the same way as for the outline lines.
                using (BlockReference acBlkRef = new BlockReference(dialogdata.OriginDrawPoint, acBlkTblRecNested.ObjectId))
                {
                    acBlkRef.TransformBy(Matrix3d.Rotation(0, new Vector3d(0, 0, 1), dialogdata.OriginDrawPoint));
                    acBlkRef.Rotation = 0;
                    acBlkRef.SetDatabaseDefaults();

                    // If setting the layer or its properties throws, the reference is still added,
                    // keeping the properties that SetDatabaseDefaults gave it.
                    try
                    {
                        acBlkRef.Layer = Layerstring;

                        if (layer != null)
                        {
                            acBlkRef.Transparency = layer.Transparency;
                            acBlkRef.Color = layer.Color;
                            acBlkRef.LineWeight = layer.LineWeight;
                            acBlkRef.LinetypeId = layer.LinetypeObjectId;
                        }
                    }
                    catch
                    {

                    }

                    _modelTableRecord.AppendEntity(acBlkRef);
                    m_Act_Trans.AddNewlyCreatedDBObject(acBlkRef, true);
                    _modelTableRecord.UpdateAnonymousBlocks();

                    // Each following call passes the reference, the insertion point, a value, a
                    // tag name from RoadMarkingsFile, the text style and the attribute layer to
                    // SetNetAttributs. The fixed values 2D-EINZEL-MARKINGS and LAENGS mark the
                    // block type and its longitudinal kind; the cross-marking overload writes QUER
                    // instead.
                    ObjectId acTextStyleId = CreateRoadPictogram.GetTextStyle(m_Act_Trans);

                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, _blockName, RoadMarkingsFile.Attribut_BLOCKIDENT, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, "2D-EINZEL-MARKINGS", RoadMarkingsFile.Attribut_TYP, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, "LAENGS", RoadMarkingsFile.Attribut_MARKINGSTYP, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Linientyp, RoadMarkingsFile.Attribut_ZEICHEN, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Materialdicke.ToString(), RoadMarkingsFile.Attribut_Materialdicke, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Oberflaeche, RoadMarkingsFile.Attribut_Oberflaeche, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Layer, RoadMarkingsFile.Attribut_Layer, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.SchraffurLayer, RoadMarkingsFile.Attribut_SchraffurLayer, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.LayerAttribute, RoadMarkingsFile.Attribut_LayerAttribute, acTextStyleId, dialogdata.LayerAttribute);

                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Kategorie, RoadMarkingsFile.Attribut_Kategorie, acTextStyleId, dialogdata.LayerAttribute);

                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.HoeheAuswahl.ToString(), RoadMarkingsFile.Attribut_HoeheAuswahl, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.HoeheGelaende.ToString(), RoadMarkingsFile.Attribut_HoeheGelaende, acTextStyleId, dialogdata.LayerAttribute);

                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Ausrichtung, RoadMarkingsFile.Attribut_Ausrichtung, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Positionierung, RoadMarkingsFile.Attribut_Positionierung, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Strassentyp, RoadMarkingsFile.Attribut_Strassentyp, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Linientyp, RoadMarkingsFile.Attribut_Linientyp, acTextStyleId, dialogdata.LayerAttribute);

                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.AlignmentName, RoadMarkingsFile.Attribut_ACHSE, acTextStyleId, dialogdata.LayerAttribute);

                    // Here the origin coordinates are written twice: Y under both the OriginY and
                    // Hochwert tags, and X under both OriginX and Rechtswert. The cross-marking
                    // overload takes Hochwert and Rechtswert from separate dialog fields instead.
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.OriginDrawPoint.Y.ToString(), RoadMarkingsFile.Attribut_OriginY, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.OriginDrawPoint.X.ToString(), RoadMarkingsFile.Attribut_OriginX, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.OriginDrawPoint.Y.ToString(), RoadMarkingsFile.Attribut_Hochwert, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.OriginDrawPoint.X.ToString(), RoadMarkingsFile.Attribut_Rechtswert, acTextStyleId, dialogdata.LayerAttribute);

                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Breite.ToString(), RoadMarkingsFile.Attribut_Breite, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Laenge.ToString(), RoadMarkingsFile.Attribut_Laenge, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Abstand.ToString(), RoadMarkingsFile.Attribut_Abstand, acTextStyleId, dialogdata.LayerAttribute);

                    // Value on these nullable numbers throws InvalidOperationException when they
                    // are empty, so start station, end station and axis offset must be set before
                    // this call.
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.StartStation.Value.ToString(), RoadMarkingsFile.Attribut_STATION, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.EndStation.Value.ToString(), RoadMarkingsFile.Attribut_STATION2, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.AbstandAchseLinie.Value.ToString(), RoadMarkingsFile.Attribut_AbstandAchseLinie, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Markierungsart, RoadMarkingsFile.Attribut_Markierungsart, acTextStyleId, dialogdata.LayerAttribute);

                    // Each additional entry becomes an attribute whose tag is the entry's Name and
                    // whose value is its Data, so the set of tags depends on the dialog's list.
                    foreach (Zusatzdateien item in dialogdata.ListZusatzdateien)
                    {
                        CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, item.Data, item.Name, acTextStyleId, dialogdata.LayerAttribute);
                    }

                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.VerhaeltnisStrichLuecke.ToString(), RoadMarkingsFile.Attribut_VerhaeltnisStrichLuecke, acTextStyleId, dialogdata.LayerAttribute);

                    // This writes back into the caller's dialog data: after this call,
                    // Markierungstyp equals Linientyp on that object as well.
                    dialogdata.Markierungstyp = dialogdata.Linientyp;
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Markierungstyp, RoadMarkingsFile.Attribut_Markierungstyp, acTextStyleId, dialogdata.LayerAttribute);

                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Gesamtlaenge.ToString(), RoadMarkingsFile.Attribut_Gesamtlaenge, acTextStyleId, dialogdata.LayerAttribute);
                }
            }
        }

        /// <summary>
        /// Cross-marking counterpart of CreateBlock, with the same insertion and layer handling. It
        /// writes QUER as marking type and the cross-marking string as sign and type. It also
        /// writes the second terrain height, the transition width, two coordinate pairs and the
        /// second axis offset, and no end station.
        /// </summary>
        public void CreateBlock(Transaction m_Act_Trans, DialogData_RoadCrossmark dialogdata)
        {
            Point3d insertionPoint = dialogdata.OriginDrawPoint;

            if (Autocad_Functions.ExistBlock(_blockName, m_Act_Trans))
            {
                BlockTableRecord acBlkTblRecNested = _blocktable[_blockName].GetObject(OpenMode.ForWrite) as BlockTableRecord;
                using (BlockReference acBlkRef = new BlockReference(dialogdata.OriginDrawPoint, acBlkTblRecNested.ObjectId))
                {
                    acBlkRef.TransformBy(Matrix3d.Rotation(0, new Vector3d(0, 0, 1), dialogdata.OriginDrawPoint));
                    acBlkRef.Rotation = 0;
                    acBlkRef.SetDatabaseDefaults();

                    try
                    {
                        acBlkRef.Layer = Layerstring;

                        if (layer != null)
                        {
                            acBlkRef.Transparency = layer.Transparency;
                            acBlkRef.Color = layer.Color;
                            acBlkRef.LineWeight = layer.LineWeight;
                            acBlkRef.LinetypeId = layer.LinetypeObjectId;
                        }
                    }
                    catch
                    {

                    }

                    _modelTableRecord.AppendEntity(acBlkRef);
                    m_Act_Trans.AddNewlyCreatedDBObject(acBlkRef, true);
                    _modelTableRecord.UpdateAnonymousBlocks();

                    ObjectId acTextStyleId = CreateRoadPictogram.GetTextStyle(m_Act_Trans);

                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, _blockName, RoadMarkingsFile.Attribut_BLOCKIDENT, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, "2D-EINZEL-MARKINGS", RoadMarkingsFile.Attribut_TYP, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, "QUER", RoadMarkingsFile.Attribut_MARKINGSTYP, acTextStyleId, dialogdata.LayerAttribute);

                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.ActStringQuermarkierung, RoadMarkingsFile.Attribut_ZEICHEN, acTextStyleId, dialogdata.LayerAttribute);

                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Materialdicke.ToString(), RoadMarkingsFile.Attribut_Materialdicke, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Oberflaeche, RoadMarkingsFile.Attribut_Oberflaeche, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Layer, RoadMarkingsFile.Attribut_Layer, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.LayerAttribute, RoadMarkingsFile.Attribut_LayerAttribute, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.SchraffurLayer, RoadMarkingsFile.Attribut_SchraffurLayer, acTextStyleId, dialogdata.LayerAttribute);

                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.HoeheAuswahl.ToString(), RoadMarkingsFile.Attribut_HoeheAuswahl, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.HoeheGelaende.ToString(), RoadMarkingsFile.Attribut_HoeheGelaende, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.HoeheGelaende2.ToString(), RoadMarkingsFile.Attribut_HoeheGelaende2, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.BreiteUebergang.ToString(), RoadMarkingsFile.Attribut_BreiteUebergang, acTextStyleId, dialogdata.LayerAttribute);

                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Breite.ToString(), RoadMarkingsFile.Attribut_Breite, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Laenge.ToString(), RoadMarkingsFile.Attribut_Laenge, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Abstand.ToString(), RoadMarkingsFile.Attribut_Abstand, acTextStyleId, dialogdata.LayerAttribute);

                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.ActStringQuermarkierung, RoadMarkingsFile.Attribut_ActStringQuermarkierung, acTextStyleId, dialogdata.LayerAttribute);

                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Positionierung, RoadMarkingsFile.Attribut_Positionierung, acTextStyleId, dialogdata.LayerAttribute);

                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.AlignmentName, RoadMarkingsFile.Attribut_ACHSE, acTextStyleId, dialogdata.LayerAttribute);

                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.OriginDrawPoint.Y.ToString(), RoadMarkingsFile.Attribut_OriginY, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.OriginDrawPoint.X.ToString(), RoadMarkingsFile.Attribut_OriginX, acTextStyleId, dialogdata.LayerAttribute);

                    // Unlike the longitudinal overload, the coordinate tags here take the dialog's
                    // own Hochwert and Rechtswert and their second pair, not the origin point.
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Hochwert.ToString(), RoadMarkingsFile.Attribut_Hochwert, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Rechtswert.ToString(), RoadMarkingsFile.Attribut_Rechtswert, acTextStyleId, dialogdata.LayerAttribute);

                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Hochwert2.ToString(), RoadMarkingsFile.Attribut_Hochwert2, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Rechtswert2.ToString(), RoadMarkingsFile.Attribut_Rechtswert2, acTextStyleId, dialogdata.LayerAttribute);

                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.StartStation.Value.ToString(), RoadMarkingsFile.Attribut_STATION, acTextStyleId, dialogdata.LayerAttribute);
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.AbstandAchseLinie.Value.ToString(), RoadMarkingsFile.Attribut_AbstandAchseLinie, acTextStyleId, dialogdata.LayerAttribute);
                    // Start station and both axis offsets are read through Value and must
                    // therefore be set.
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.AbstandAchseLinie2.Value.ToString(), RoadMarkingsFile.Attribut_AbstandAchseLinie2, acTextStyleId, dialogdata.LayerAttribute);

                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Markierungsart, RoadMarkingsFile.Attribut_Markierungsart, acTextStyleId, dialogdata.LayerAttribute);
                    foreach (Zusatzdateien item in dialogdata.ListZusatzdateien)
                    {
                        CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, item.Data, item.Name, acTextStyleId, dialogdata.LayerAttribute);
                    }

                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.VerhaeltnisStrichLuecke.ToString(), RoadMarkingsFile.Attribut_VerhaeltnisStrichLuecke, acTextStyleId, dialogdata.LayerAttribute);

                    // As in the longitudinal overload, this also changes the caller's dialog data,
                    // setting Markierungstyp to the cross-marking string.
                    dialogdata.Markierungstyp = dialogdata.ActStringQuermarkierung;
                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Markierungstyp, RoadMarkingsFile.Attribut_Markierungstyp, acTextStyleId, dialogdata.LayerAttribute);

                    CreateRoadPictogram.SetNetAttributs(acBlkRef, insertionPoint, dialogdata.Gesamtlaenge.ToString(), RoadMarkingsFile.Attribut_Gesamtlaenge, acTextStyleId, dialogdata.LayerAttribute);
                }
            }
        }

        /// <summary>
        /// Draws one side of the outline as consecutive segments. With direction true it walks from
        /// the first point to the last; with false it walks from the last back to the first, which
        /// lets the right side close the loop started on the left. A list of n points gives n-1
        /// lines, and one point or none gives no lines.
        /// </summary>
        void CreateFromCollection(List<OffsetPointS> offsetpoints, ObjectIdCollection acObjIdColl, bool direction)
        {
            if (direction)
            {
                for (int i = 0; i < offsetpoints.Count - 1; i++)
                {
                    CreateHatchLine(offsetpoints[i].OffsetPoint, offsetpoints[i + 1].OffsetPoint, acObjIdColl);
                }
            }
            else
            {
                for (int i = offsetpoints.Count - 1; i > 0; i--)
                {
                    CreateHatchLine(offsetpoints[i].OffsetPoint, offsetpoints[i - 1].OffsetPoint, acObjIdColl);
                }
            }
        }

        /// <summary>
        /// Adds one line from p1 to p2 to the block definition, not to model space, and records its
        /// id for the hatch boundary. If any step throws, the line's id is not added and the method
        /// returns normally, so the collection can hold fewer lines than the outline calls made.
        /// </summary>
        void CreateHatchLine(Point3d p1, Point3d p2, ObjectIdCollection acObjIdColl)
        {
            try
            {
                Point3d pnt1 = new Point3d(p1.X, p1.Y, p1.Z);
                Point3d pnt2 = new Point3d(p2.X, p2.Y, p2.Z);

                using (Line acLine = new Line(pnt1, pnt2))
                {
                    if (acLine != null)
                    {
                        acLine.SetDatabaseDefaults();
                        acLine.Visible = true;

                        try
                        {
                            // Same layer handling as for the block reference: if this throws, the
                            // line keeps its defaults but is still appended.
                            acLine.Layer = Layerstring;

                            if (layer != null)
                            {
                                acLine.Transparency = layer.Transparency;
                                acLine.Color = layer.Color;
                                acLine.LineWeight = layer.LineWeight;
                                acLine.LinetypeId = layer.LinetypeObjectId;
                            }
                        }
                        catch
                        {

                        }

                        _newBlockTableRecord.AppendEntity(acLine);
                        m_Act_Trans_Block.AddNewlyCreatedDBObject(acLine, true);
                        _newBlockTableRecord.UpdateAnonymousBlocks();

                        // The id is read after the line has been added to the database. The
                        // collection keeps the drawing order, which the hatch loop and the axis
                        // choice in AddHatch depend on.
                        acObjIdColl.Add(acLine.ObjectId);
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Fills the outline with a solid hatch on the hatch layer, then tilts it by angle about
        /// the first outline line and lifts it by hdiff along Z. Only the hatch is moved; the
        /// outline lines keep their position.
        /// </summary>
        public void AddHatch(ObjectIdCollection acObjIdColl, double hdiff, double angle)
        {
            using (Hatch acHatch = new Hatch())
            {
                // The hatch is added to the definition and the transaction before its loop is
                // appended, because an associative hatch refers to boundary objects that are
                // already in the database.
                _newBlockTableRecord.AppendEntity(acHatch);
                m_Act_Trans_Block.AddNewlyCreatedDBObject(acHatch, true);
                acHatch.SetHatchPattern(HatchPatternType.PreDefined, "Solid");
                acHatch.Layer = SchraffurLayer;

                if (layerschraffur != null)
                {
                    acHatch.Transparency = layerschraffur.Transparency;
                    acHatch.Color = layerschraffur.Color;
                    acHatch.LineWeight = layerschraffur.LineWeight;
                    acHatch.LinetypeId = layerschraffur.LinetypeObjectId;
                }

                acHatch.Associative = true;
                // If the boundary cannot form a loop or the hatch cannot be evaluated, a message
                // is shown and the method carries on with the rotation and the lift.
                try
                {
                    acHatch.AppendLoop(HatchLoopTypes.Outermost, acObjIdColl);
                    acHatch.EvaluateHatch(true);
                }
                catch
                {
                    Autocad_Functions.ShowMessage(Properties.Resources.SchraffurNo, Properties.Resources.CreateText);
                }

                // When called through CreateBoxLines, the first id belongs to the line from the
                // first right point to the first left point. Reading element 0 throws if the
                // collection is empty.
                ObjectId BorderID = acObjIdColl[0];
                Line borderLine = (Line)m_Act_Trans_Block.GetObject(BorderID, OpenMode.ForRead);

                Point3d CenterPoint = new Point3d(((borderLine.StartPoint.X + borderLine.EndPoint.X) / 2),
                    ((borderLine.StartPoint.Y + borderLine.EndPoint.Y) / 2), ((borderLine.StartPoint.Z + borderLine.EndPoint.Z) / 2));
                // The axis runs along that line in the XY plane, with Z set to 0, through the
                // line's midpoint. Example: a line from (0,0,0) to (0,3,0) gives axis (0,-3,0)
                // through (0,1.5,0), so the hatch turns about a line parallel to Y.
                // Matrix3d.Rotation takes the angle in radians.
                Vector3d RotDirection = new Vector3d(borderLine.StartPoint.X - borderLine.EndPoint.X, borderLine.StartPoint.Y - borderLine.EndPoint.Y, 0);

                acHatch.TransformBy(Matrix3d.Rotation(angle, RotDirection, CenterPoint));
                // This is applied after the rotation, so the lift is straight along world Z by
                // hdiff whatever the tilt.
                acHatch.TransformBy(Matrix3d.Displacement(new Vector3d(0, 0, hdiff)));
            }
        }
    }
}
