/*
 * Rescales text in the drawing's structure sketch blocks to the TextHeight setting within one
 * transaction. Each block definition whose name contains the PreTextStructure setting has its
 * LineAngularDimension2 dimensions replaced by new ones with the same geometry and style, and all
 * of its references are flagged for redraw. For non-dynamic definitions, each direct reference
 * then has its Property_ and HeadName_ attributes resized and restacked from the first entry.
 * Nested title block and north arrow references, found by exploding the reference, are then
 * resized or scaled. All changes are committed together at the end, or none of them if any step
 * throws.
 */
#region Using directives

using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices.Styles;
using Autodesk.Civil.Settings;

#endregion

namespace TELNERIO.StructureSketch
{
    public class ChangeStructureSketch
    {
        /// <summary>
        /// Change the Textheight of Textitems... in Structursketch
        /// </summary>
        public static void ChangeHeight_Structure()
        {
            // nscale divides TextHeight: it is 10 in a drawing whose units are feet and 1
            // otherwise, so a TextHeight of 2.5 becomes 0.25 in a feet drawing and stays 2.5
            // otherwise.
            var nscale = 10.0;

            // Prüfung des Zeichnungsmaßstabes


            if (CivilApplication.ActiveDocument.Settings.DrawingSettings.UnitZoneSettings.DrawingUnits.Equals(
                DrawingUnitType.Feet))
            {
                nscale = 10.0;
            }
            else
            {
                nscale = 1.0;
            }


            // Every change below belongs to this one transaction, so the dimension replacements
            // and the attribute edits are saved together or not at all.
            using (var m_tm = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                try
                {
                    // The block table and every record are opened ForWrite because definitions
                    // receive new dimensions and their references are modified.
                    if (m_tm.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForWrite) is BlockTable m_bt)
                    {
                        foreach (ObjectId item in m_bt)
                        {
                            if (m_tm.GetObject(item, OpenMode.ForWrite) is BlockTableRecord m_rc)
                            {
                                // Blöcke durchsuchen
                                if (m_rc.Name.Contains(Properties.Settings.Default.PreTextStructure))
                                {
                                    // Zuerst werden die Maßlinien entfernt und neu gezeichnet

                                    List<Entity> toDelete = new List<Entity>();
                                    // Dimensions are only collected in this loop and replaced
                                    // afterwards, so m_rc is not appended to while this foreach
                                    // enumerates it.
                                    foreach (ObjectId item2 in m_rc)
                                    {
                                        // The cast assumes that every item of a block record is an
                                        // Entity; it is opened ForWrite so the later Erase is
                                        // allowed.
                                        Entity item3 = (Entity)m_tm.GetObject(item2, OpenMode.ForWrite);
                                        // Maßlinien sammeln
                                        if (item3.GetType().Name == "LineAngularDimension2")
                                        {
                                            toDelete.Add(item3);
                                        }
                                    }

                                    // Maßlinien einzeln löschen
                                    for (int n = toDelete.Count - 1; n >= 0; n--)
                                    {
                                        Entity r = toDelete[n];
                                        if (r.GetType().Name == "LineAngularDimension2")
                                        {

                                            LineAngularDimension2 ldim = (LineAngularDimension2)r;

                                            // Die Maßlinie neu zeichnen

                                            LineAngularDimension2 oldDim = new LineAngularDimension2();
                                            // Database defaults are applied first, so the style
                                            // and the values assigned below are kept.
                                            oldDim.SetDatabaseDefaults();
                                            // Only the style, the geometry points and the values
                                            // set below are taken from the old dimension; every
                                            // other property comes from the database defaults.
                                            oldDim.DimensionStyle = ldim.DimensionStyle;

                                            var hTxt = Properties.Settings.Default.TextHeight / nscale;

                                            var dtst = hTxt;

                                            // Dimtxt is hTxt divided by itself, i.e. 1, and
                                            // Dimscale carries the height, so the displayed text
                                            // height is Dimtxt × Dimscale = hTxt; with TextHeight
                                            // 2.5 in a metric drawing this gives Dimtxt 1 and
                                            // Dimscale 2.5.
                                            oldDim.Dimtxt = hTxt / dtst;

                                            oldDim.Dimscale = dtst;

                                            // The two extension lines and the arc point fully
                                            // define an angular dimension, so copying them
                                            // reproduces the old dimension's measured angle and
                                            // position.
                                            oldDim.XLine1Start = ldim.XLine1Start;
                                            oldDim.XLine1End = ldim.XLine1End;
                                            oldDim.XLine2Start = ldim.XLine2Start;
                                            oldDim.XLine2End = ldim.XLine2End;
                                            oldDim.ArcPoint = ldim.ArcPoint;

                                            // 0 = Grad
                                            oldDim.Dimaunit = 0;

                                            // An AngleTyp setting of 0 selects gon (Dimaunit 2);
                                            // any other value keeps degrees (Dimaunit 0).
                                            if (Properties.Settings.Default.AngleTyp == 0)
                                            {
                                                // 2 = Gon
                                                oldDim.Dimaunit = 2;
                                            }


                                            // The new dimension is appended to the definition and
                                            // registered with the transaction so it is saved on
                                            // commit; the old one is erased only after all its
                                            // values have been read.
                                            m_rc.AppendEntity(oldDim);
                                            m_tm.AddNewlyCreatedDBObject(oldDim, true);

                                            // Alte Bemaßung löschen
                                            ldim.Erase();
                                        }
                                    }

                                    // Alle Block-Referenzen als grafisch geändert markieren
                                    foreach (ObjectId item3 in m_rc.GetBlockReferenceIds(false, true))
                                    {
                                        ((BlockReference)m_tm.GetObject(item3, OpenMode.ForWrite, false, true)).RecordGraphicsModified(true);
                                    }

                                    // Prüfen, ob es ein dynamischer Block ist
                                    if (!m_rc.IsDynamicBlock)
                                    {


                                        // nun alle Einzel-Instanzen holen
                                        foreach (ObjectId item2 in m_rc.GetBlockReferenceIds(true, false))
                                        {
                                            // Kleine Hilfsmittel für die Textplatzierung
                                            int mCnt = 0;   // Aktuelles Attribut
                                            // minPos is the anchor position, vorz the stacking
                                            // direction (−1 down, +1 up) and mCnt the slot
                                            // counter; all three are reset for each reference and
                                            // again at each first entry.
                                            Point3d minPos = Point3d.Origin;
                                            double vorz = -1.0;

                                            BlockReference m_br = (BlockReference)m_tm.GetObject(item2, OpenMode.ForWrite);
                                            // The layout depends on collection order: the first
                                            // entry (a tag containing Property_1_ or HeadName_1_)
                                            // has to come before the others, because until it is
                                            // seen minPos is the origin.
                                            foreach (ObjectId item3 in m_br.AttributeCollection)
                                            {
                                                AttributeReference m_ar = (AttributeReference)m_tm.GetObject(item3, OpenMode.ForWrite);

                                                // Hier nun nach den Einträgen schauen
                                                if (m_ar.Tag.Contains("Property_") || m_ar.Tag.Contains("HeadName_"))
                                                {
                                                    if (m_ar.Tag.Contains("HeadName_"))
                                                    {
                                                        m_ar.Height = Properties.Settings.Default.TextHeight / nscale;
                                                    }
                                                    else
                                                    {
                                                        m_ar.Height = Properties.Settings.Default.TextHeight / nscale;
                                                    }

                                                    // Prüfen, ob es sich um den ersten Eintrag handelt
                                                    // Wenn ja, dann mit-Vorzeichen bestimmen
                                                    if (m_ar.Tag.Contains("Property_1_") || m_ar.Tag.Contains("HeadName_1_"))
                                                    {
                                                        // The first entry keeps its position and becomes the
                                                        // anchor; mCnt 1 places the next entry one slot away
                                                        // from it.
                                                        mCnt = 1;
                                                        // Vorzeichen zurücksetzen
                                                        vorz = -1.0;
                                                        // minPos auf den ersten Eintrag setzen
                                                        minPos = m_ar.AlignmentPoint;
                                                    }
                                                    else
                                                    {
                                                        // Ist der ausgewählte Punkt höher als der Ausgangspunkt?
                                                        if (minPos.Y < m_ar.AlignmentPoint.Y)
                                                        {
                                                            // Once a later entry lies above the anchor, vorz
                                                            // stays +1 for the rest of the group, so every
                                                            // following entry stacks upward.
                                                            vorz = 1.0;
                                                        }

                                                        // Each entry moves to the anchor's X and Z and to Y
                                                        // = anchor Y + vorz × mCnt × 1.2 × height; with
                                                        // anchor Y 100, height 2.5 and vorz −1, the second
                                                        // entry goes to 97 and the third to 94.
                                                        Point3d pNeu = new Point3d(minPos.X, minPos.Y + vorz * mCnt * 1.2 * m_ar.Height, minPos.Z);
                                                        mCnt++;

                                                        // ausgewählten Punkt verschieben
                                                        m_ar.AlignmentPoint = pNeu;
                                                    }
                                                }
                                            }

                                            m_br.UpgradeOpen();
                                            DBObjectCollection m_obj = new DBObjectCollection();
                                            // Explode fills m_obj with new objects for the
                                            // reference's contents without changing the database;
                                            // they are only inspected to find nested block
                                            // references by name.
                                            m_br.Explode(m_obj);
                                            if (m_obj.Count > 0)
                                            {
                                                foreach (DBObject item4 in m_obj)
                                                {
                                                    // Only objects whose runtime type is exactly
                                                    // BlockReference are checked, and the name
                                                    // comparison with the TitleBlockName setting is
                                                    // case-sensitive.
                                                    if (item4.GetType().Name.Equals("BlockReference"))
                                                    {
                                                        BlockReference article = (BlockReference)item4;
                                                        if (article.Name.Equals(Properties.Settings.Default.TitleBlockName))
                                                        {
                                                            // Every direct reference of the title block
                                                            // definition in the drawing is adjusted, not only
                                                            // the one nested here, and only attributes whose tag
                                                            // contains ZEICHNUNGSNUMMER get the new height.
                                                            ObjectIdCollection m_ob2 = ((BlockTableRecord)m_tm.GetObject(article.BlockTableRecord,
                                                                OpenMode.ForWrite)).GetBlockReferenceIds(true, false);
                                                            foreach (ObjectId item5 in m_ob2)
                                                            {
                                                                BlockReference m_br2 = (BlockReference)m_tm.GetObject(item5, OpenMode.ForWrite);
                                                                foreach (ObjectId item6 in m_br2.AttributeCollection)
                                                                {
                                                                    AttributeReference m_ar = (AttributeReference)m_tm.GetObject(item6, OpenMode.ForWrite);

                                                                    // Hier nun nach den Einträgen schauen
                                                                    if (m_ar.Tag.Contains("ZEICHNUNGSNUMMER"))
                                                                    {
                                                                        m_ar.Height = Properties.Settings.Default.TextHeight / nscale;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // The same exploded object is checked a second time,
                                                    // now against the NorthArrow setting.
                                                    if (item4.GetType().Name.Equals("BlockReference"))
                                                    {
                                                        BlockReference article = (BlockReference)item4;
                                                        if (article.Name.Equals(Properties.Settings.Default.NorthArrow))
                                                        {
                                                            // All direct references of the north arrow
                                                            // definition get the fixed factor 0.02 on X, Y and
                                                            // Z, which replaces their previous scale.
                                                            ObjectIdCollection m_ob2 = ((BlockTableRecord)m_tm.GetObject(article.BlockTableRecord, OpenMode.ForWrite)).GetBlockReferenceIds(true, false);
                                                            foreach (ObjectId item5 in m_ob2)
                                                            {
                                                                BlockReference m_br2 = (BlockReference)m_tm.GetObject(item5, OpenMode.ForWrite);
                                                                // Eingefügten Nordpfeil verkleinern
                                                                var fak = 0.02;
                                                                m_br2.ScaleFactors = new Scale3d(fak, fak, fak);
                                                                // A failure to assign the Layer setting, for example
                                                                // a name not found in the layer table, is ignored
                                                                // and leaves the reference on its previous layer.
                                                                try
                                                                {
                                                                    m_br2.Layer = Properties.Settings.Default.Layer;
                                                                }
                                                                catch { }


                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // The reference is assigned the definition looked up
                                            // by m_rc's name, which is m_rc itself, since block
                                            // names are unique in the block table.
                                            m_br.BlockTableRecord = m_bt[m_rc.Name];
                                        }

                                    }
                                }

                            }
                        }
                    }
                    
                    // Commit is reached only if no step threw; otherwise the empty catch lets the
                    // transaction be disposed uncommitted, which discards every change from this
                    // run without any message.
                    m_tm.Commit();
                }
                catch
                { }
            }
        }
    }
}
