/*
 * Places one road sign as a block reference in model space through the ta, _blocktable and
 * _modelTableRecord fields, which must be open before the call. Every dialog value is written as
 * an attribute via SetNetAttributs, and the new ids are gathered in colRef. The advanced center
 * returned through ref lets a caller stack several signs in a row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace RoadSign
{
    public partial class CreateRoadSign
    {
        // Open while ImportBloecke or CreateSign runs.
        private Transaction ta;
        private BlockTable _blocktable;
        private BlockTableRecord _modelTableRecord;

        /// <summary>
        /// Inserts the sign's block (its grey copy for a grey status) at center, turned by angle and
        /// scaled by Zeichenskalierung, with the hidden attributes RoadSignFromBlock reads back.
        /// center then moves on by the sign's height (down) or width (left/right), where the next
        /// sign of that direction goes. Each sign gets its label text, the last one the fastening table.
        /// </summary>
        public BlockReference CreateSignBlock(DialogData_RoadSign roadsign, ref Point3d center, double angle, double positionierungswinkel,
            double hoehe, double breite, bool isLast, List<ObjectId> colRef)
        {
            // The grey variant is a block of its own whose name carries the Selection_grau suffix,
            // and it must exist for the block table lookup below.
            string blkname = roadsign.ImageBlock.Block + (roadsign.StatusGrey ? RoadSignFile.Selection_grau : "");
            // vx points along the rotation and vy 90° to its left; for angle 0 they are (1,0) and
            // (0,1).
            Vector3d vx = new Vector3d(Math.Cos(angle), Math.Sin(angle), 0);
            Vector3d vy = new Vector3d(-Math.Sin(angle), Math.Cos(angle), 0);
            // position keeps the original point, because center is overwritten at the end while
            // the attributes, label and table all use the insertion point.
            Point3d position = center;
            BlockReference blockRef = new BlockReference(position, _blocktable[blkname]);
            blockRef.Rotation = angle;
            blockRef.ScaleFactors = new Scale3d(roadsign.Zeichenskalierung);
            blockRef.SetDatabaseDefaults();
            // The layer is set after SetDatabaseDefaults, which would otherwise put the current
            // layer on the reference.
            blockRef.Layer = roadsign.Layer;
            _modelTableRecord.AppendEntity(blockRef);
            ta.AddNewlyCreatedDBObject(blockRef, true);

            // The invariant culture writes numbers with a dot whatever the system locale, so 1.5
            // is written rather than 1,5.
            string N(double v) => v.ToString(CultureInfo.InvariantCulture);
            ObjectId txtid = Autocad_Functions.GetTextStyle(ta, roadsign.TextStyle);
            // Null values are written as empty strings, and every attribute sits at the insertion
            // point with the same text style and attribute layer.
            void Att(string value, string tag) => SetNetAttributs(blockRef, position, value ?? "", tag, txtid, roadsign.LayerAttribute);
            Att(RoadSignBlockIdent, RoadSignFile.Attribut_BLOCKIDENT);
            Att(roadsign.RoadSignBlockMember.ToString(), RoadSignFile.Attribut_BlOCKMEMBER);
            Att("2D-EINZEL", RoadSignFile.Attribut_TYP);
            Att(roadsign.ImageBlock.Block, RoadSignFile.Attribut_ZEICHEN);
            Att(roadsign.Kategorie, RoadSignFile.Attribut_Kategorie);
            Att(roadsign.ZeichenGroesse.ToString(), RoadSignFile.Attribut_ZeichenGroesse);
            Att(N(roadsign.Zeichenskalierung), RoadSignFile.Attribut_Zeichenskalierung);
            Att(N(roadsign.Skalierung), RoadSignFile.Attribut_Skalierung);
            Att(roadsign.Befestigung, RoadSignFile.Attribut_Befestigung);
            Att(roadsign.BefestigungClass?.Gesamtname, RoadSignFile.Attribut_BefestigungClass);
            Att(N(roadsign.Befestigunghoehe), RoadSignFile.Attribut_Befestigunghoehe);
            Att(roadsign.BefestigunghoeheManuell.ToString(), RoadSignFile.Attribut_BefestigunghoeheManuell);
            Att(roadsign.HoeheAuswahl, RoadSignFile.Attribut_HoeheAuswahl);
            Att(N(roadsign.HoeheGelaende), RoadSignFile.Attribut_HoeheGelaende);
            Att(N(roadsign.Rechtswert), RoadSignFile.Attribut_Rechtswert);
            Att(N(roadsign.Hochwert), RoadSignFile.Attribut_Hochwert);
            Att(N(position.X), RoadSignFile.Attribut_OriginX);
            Att(N(position.Y), RoadSignFile.Attribut_OriginY);
            Att(roadsign.Winkel, RoadSignFile.Attribut_Winkel);
            Att(roadsign.Beschriftung.ToString(), RoadSignFile.Attribut_Beschriftung);
            Att(roadsign.Status, RoadSignFile.Attribut_Status);
            Att(roadsign.StatusGrey.ToString(), RoadSignFile.Attribut_StatusGrey);
            Att(roadsign.Positionierung, RoadSignFile.Attribut_Positionierung);
            Att(N(roadsign.HalteStation.Value), RoadSignFile.Attribut_STATION);
            Att(roadsign.AlignmentName, RoadSignFile.Attribut_ACHSE);
            Att(roadsign.Richtung, RoadSignFile.Attribut_Anordnungsrichtung);
            Att(roadsign.RichtungRiegel, RoadSignFile.Attribut_RichtungRiegel);
            Att(N(roadsign.AbstandAchseZeichen.Value), RoadSignFile.Attribut_AbstandAchseZeichen);
            Att(N(positionierungswinkel), RoadSignFile.Attribut_Positionierungswinkel);
            // The sign's id comes first; the label and table calls below add theirs to the same
            // colRef.
            colRef.Add(blockRef.ObjectId);

            Text_List text_list = new Text_List(roadsign.ListZusatzdateien, RoadSignFile);
            if (roadsign.Beschriftung)
            {
                CreateVKZText(RoadSignBlockIdent + "_" + roadsign.RoadSignBlockMember, position, vx * breite, roadsign, txtid, angle, text_list, colRef);
            }
            if (isLast)
            {
                // The fastening table is written only for the last sign, one sign width along vx
                // from its insertion point.
                CreateTableText(RoadSignBlockIdent + "_" + Properties.Resources.Dialog_Befestigung, position + vx * breite, roadsign, txtid, angle, text_list, colRef);
            }

            // Example: for center (10,20), angle 0, hoehe 3 and breite 2, down gives (10,17), left
            // (8,20) and right (12,20). Any other direction leaves center where it is, so the next
            // sign lands on the same point.
            if (roadsign.Richtung.Equals(RoadSignFile.Selection_nach_unten))
            {
                center = position - vy * hoehe;
            }
            else if (roadsign.Richtung.Equals(RoadSignFile.Selection_nach_links))
            {
                center = position - vx * breite;
            }
            else if (roadsign.Richtung.Equals(RoadSignFile.Selection_nach_rechts))
            {
                center = position + vx * breite;
            }
            return blockRef;
        }
    }
}
