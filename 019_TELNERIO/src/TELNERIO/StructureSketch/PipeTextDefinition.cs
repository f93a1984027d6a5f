/*
 * Builds the list of pipe label rows for structure sketches, stores edited rows back into the user
 * settings, and writes the rows as attribute definitions into a block definition.
 * GetPipeTextDefinitionList turns the settings into ten PipeTextDefinition entries in a fixed
 * order. SetSettings copies edited entries back to the same settings, matched by InternalName.
 * WritePipeAttribut and WritePressurePipeAttribut walk that list and add one text row per entry
 * next to a pipe end. The InternalName strings are shared keys and must match in the list builder,
 * in SetSettings and in both writers' switch statements; GetStructure supplies the structure at
 * the pipe's other end, and CreateBlock picks the next free numbered block name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using TELNERIO.StructureSketch.Properties;
using Autodesk.AutoCAD.Runtime;

namespace TELNERIO.StructureSketch
{
    /// <summary>
    /// One configurable label row: InternalName selects which pipe value is written, DisplayName is
    /// the label written in front of it, DecimalPlace controls rounding and Drawing says whether
    /// the row is written at all.
    /// </summary>
    public class PipeTextDefinition
    {
        /// <summary>
        /// Backing fields for the three properties whose setters raise PropertyChanged; the other
        /// properties are auto-properties without notification.
        /// </summary>
        private string displayName;
        private bool drawing;
        private int decimalPlace;

        /// <summary>
        /// Strings start empty rather than null, so the writers' Length, IndexOf and concatenation
        /// calls work on a freshly built instance; two decimal places and IsDecimalPlace true are
        /// the defaults until the list builder overwrites them.
        /// </summary>
        public PipeTextDefinition(bool drawing = true)
        {
            this.Drawing = drawing;
            this.DescriptionName = string.Empty;
            this.InternalName = string.Empty;
            this.DisplayName = string.Empty;
            this.DecimalPlace = 2;
            this.IsDecimalPlace = true;
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised only by the DisplayName, Drawing and DecimalPlace setters, after the field is
        /// assigned and even when the new value equals the old one; changes to DescriptionName,
        /// InternalName or IsDecimalPlace raise nothing.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// Label text written before the value in the label column, followed by ": ". For the
        /// Target row it may hold two labels separated by "/", and the writers pick one of them
        /// from their bOut argument.
        /// </summary>
        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs("DisplayName")); }
        }
        /// <summary>
        /// When at least one entry in the list has Drawing set, only those entries are written;
        /// when none has it, the writers write every entry.
        /// </summary>
        public bool Drawing
        {
            get { return drawing; }
            set { drawing = value; if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs("Drawing")); }
        }
        /// <summary>
        /// Number of digits kept after rounding. The writers also build the format string from it,
        /// so 2 yields the pattern "0.00" and values are padded to exactly two decimals.
        /// </summary>
        public int DecimalPlace
        {
            get { return decimalPlace; }
            set { decimalPlace = value; if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs("DecimalPlace")); }
        }
        /// <summary>
        /// DescriptionName comes from the resources and only describes the row. InternalName is the
        /// key that SetSettings and the writers switch on, so a value not listed there is ignored
        /// by SetSettings and skipped by the writers.
        /// </summary>
        public string DescriptionName { get; set; }
        public string InternalName { get; set; }
        /// <summary>
        /// true wenn Kommastellen zulässig
        /// </summary>
        public bool IsDecimalPlace { get; set; }

        /// <summary>
        /// Returns an empty list when StructureData has no structure for sNetwork; otherwise
        /// returns ten entries filled from Settings.Default. The list order is the row order the
        /// writers use, from top to bottom. Each entry's DisplayName, DecimalPlace and Drawing come
        /// from a pair of settings named after the row, and SetSettings writes the same settings
        /// back, so changes here must be mirrored there.
        /// </summary>
        public static List<PipeTextDefinition> GetPipeTextDefinitionList(string sNetwork)
        {
            List<PipeTextDefinition> oList = new List<PipeTextDefinition>();

            if (StructureData.GetStructure(sNetwork) == null)
                return oList;

            PipeTextDefinition oPipeTextDefinition;

            // Name row: the pipe's name is text, so IsDecimalPlace is false. DecimalPlace is still
            // loaded, so a round trip through SetSettings keeps the stored count.
            oPipeTextDefinition = new PipeTextDefinition();
            oPipeTextDefinition.DisplayName = Settings.Default.PipeName;
            oPipeTextDefinition.InternalName = "Name";
            oPipeTextDefinition.DescriptionName = Resources.Name;
            oPipeTextDefinition.DecimalPlace = Settings.Default.PipeNameCount;
            oPipeTextDefinition.IsDecimalPlace = false;
            oPipeTextDefinition.Drawing = Settings.Default.PipeNameDraw;
            oList.Add(oPipeTextDefinition);

            // Target row: the writers fill it with the name of the structure at the other end of
            // the pipe.
            oPipeTextDefinition = new PipeTextDefinition();
            oPipeTextDefinition.DisplayName = Settings.Default.PipeTarget;
            oPipeTextDefinition.InternalName = "Target";
            oPipeTextDefinition.DescriptionName = Resources.von_nach;
            oPipeTextDefinition.DecimalPlace = Settings.Default.PipeTargetCount;
            oPipeTextDefinition.Drawing = Settings.Default.PipeTargetDraw;
            oPipeTextDefinition.IsDecimalPlace = false;
            oList.Add(oPipeTextDefinition);


            // Material row: a text value read from the pipe's part data, so it is not rounded.
            oPipeTextDefinition = new PipeTextDefinition();
            oPipeTextDefinition.DisplayName = Settings.Default.PipeMaterial;
            oPipeTextDefinition.InternalName = "Material";
            oPipeTextDefinition.DescriptionName = Resources.Material;
            oPipeTextDefinition.DecimalPlace = Settings.Default.PipeMaterialCount;
            oPipeTextDefinition.IsDecimalPlace = false;
            oPipeTextDefinition.Drawing = Settings.Default.PipeMaterialDraw;
            oList.Add(oPipeTextDefinition);

            // Profilart row: the writers map the pipe's cross-section shape to a resource text.
            oPipeTextDefinition = new PipeTextDefinition();
            oPipeTextDefinition.DisplayName = Settings.Default.PipeProfil;
            oPipeTextDefinition.InternalName = "Profilart";
            oPipeTextDefinition.DescriptionName = Resources.Profilart;
            oPipeTextDefinition.DecimalPlace = Settings.Default.PipeProfilCount;
            oPipeTextDefinition.IsDecimalPlace = false;
            oPipeTextDefinition.Drawing = Settings.Default.PipeProfilDraw;
            oList.Add(oPipeTextDefinition);

            // Inner diameter row: numeric and rounded to DecimalPlace, except for PEHD material in
            // the gravity-pipe writer, where the text is cut out of the part size name.
            oPipeTextDefinition = new PipeTextDefinition();
            oPipeTextDefinition.DisplayName = Settings.Default.PipeInnerDM;
            oPipeTextDefinition.InternalName = "PipeInnerDiameter";
            oPipeTextDefinition.DescriptionName = Resources.Innendurchmesser;
            oPipeTextDefinition.DecimalPlace = Settings.Default.PipeInnerDMCount;
            oPipeTextDefinition.IsDecimalPlace = true;
            oPipeTextDefinition.Drawing = Settings.Default.PipeInnerDMDraw;
            oList.Add(oPipeTextDefinition);

            // Inner height and inner width rows come from the part data of gravity pipes; the
            // pressure-pipe writer never writes them.
            oPipeTextDefinition = new PipeTextDefinition();
            oPipeTextDefinition.DisplayName = Settings.Default.PipeInnerHeight;
            oPipeTextDefinition.InternalName = "PipeInnerHeight";
            oPipeTextDefinition.DescriptionName = Resources.Profilhoehe;
            oPipeTextDefinition.DecimalPlace = Settings.Default.PipeInnerHeightCount;
            oPipeTextDefinition.IsDecimalPlace = true;
            oPipeTextDefinition.Drawing = Settings.Default.PipeInnerHeightDraw;
            oList.Add(oPipeTextDefinition);

            oPipeTextDefinition = new PipeTextDefinition();
            oPipeTextDefinition.DisplayName = Settings.Default.PipeInnerWidth;
            oPipeTextDefinition.InternalName = "PipeInnerWidth";
            oPipeTextDefinition.DescriptionName = Resources.Profilbreite;
            oPipeTextDefinition.DecimalPlace = Settings.Default.PipeInnerWidthCount;
            oPipeTextDefinition.IsDecimalPlace = true;
            oPipeTextDefinition.Drawing = Settings.Default.PipeInnerWidthDraw;
            oList.Add(oPipeTextDefinition);

            // Slope row: DecimalPlace applies to the number after it is scaled according to
            // Settings.Default.SlopeType, not to the raw slope.
            oPipeTextDefinition = new PipeTextDefinition();
            oPipeTextDefinition.DisplayName = Settings.Default.PipeGefaelle;
            oPipeTextDefinition.InternalName = "Gefaelle";
            oPipeTextDefinition.DescriptionName = Resources.Gefaelle;
            oPipeTextDefinition.DecimalPlace = Settings.Default.PipeGefaelleCount;
            oPipeTextDefinition.Drawing = Settings.Default.PipeGefaelleDraw;
            oPipeTextDefinition.IsDecimalPlace = true;
            oList.Add(oPipeTextDefinition);

            // Height row: the writers format the dHeight value passed in by the caller.
            oPipeTextDefinition = new PipeTextDefinition();
            oPipeTextDefinition.DisplayName = Settings.Default.PipeHoehe;
            oPipeTextDefinition.InternalName = "Height";
            oPipeTextDefinition.DescriptionName = Resources.Rohrsohle_Mitte;
            oPipeTextDefinition.DecimalPlace = Settings.Default.PipeHoeheCount;
            oPipeTextDefinition.IsDecimalPlace = true;
            oPipeTextDefinition.Drawing = Settings.Default.PipeHoeheDraw;
            oList.Add(oPipeTextDefinition);

            // HeightInnen row reads and writes the Wandung settings, while its value comes from
            // the caller's dHeightInnen.
            oPipeTextDefinition = new PipeTextDefinition();
            oPipeTextDefinition.DisplayName = Settings.Default.PipeWandung;
            oPipeTextDefinition.InternalName = "HeightInnen";
            oPipeTextDefinition.DescriptionName = Resources.Rohrsohle_Innen;
            oPipeTextDefinition.DecimalPlace = Settings.Default.PipeWandungCount;
            oPipeTextDefinition.Drawing = Settings.Default.PipeWandungDraw;
            oPipeTextDefinition.IsDecimalPlace = true;
            oList.Add(oPipeTextDefinition);




            // Ten entries in fixed order; the writers reverse the index when the rows stack
            // upward, so the first entry always ends up on top.
            return oList;
        }

        /// <summary>
        /// Finds the structure at the other end of oPipe, seen from structure, and returns null
        /// when there is none. The first pass searches by connection name and the second by
        /// position. Both passes scan every pipe network in the active Civil document and skip any
        /// structure whose name equals structure.Name, so the given structure itself is never
        /// returned.
        /// </summary>
        public static Structure GetStructure(Pipe oPipe, Structure structure)
        {
            string sStructureName = structure.Name;
            string sPipeName = oPipe.Name;
            // The transaction only reads. Returning from inside the using block disposes it
            // uncommitted, which aborts it in AutoCAD; that is harmless here because nothing is
            // opened for write.
            using (Autodesk.AutoCAD.DatabaseServices.Transaction tm = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                // All pipe networks of the drawing are searched, not only the network that owns
                // oPipe, so a structure elsewhere that lists a pipe with the same name can match
                // first.
                ObjectIdCollection objectIdCollection = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.GetPipeNetworkIds();
                foreach (ObjectId objectId in objectIdCollection)
                {
                    Network net = tm.GetObject(objectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Network;
                    // Strukturen holen
                    for (int i = 0; i < net.GetStructureIds().Count; i++)
                    {
                        // GetStructureIds is called again on every iteration, both for the loop
                        // bound and for the index.
                        ObjectId struId = net.GetStructureIds()[i];
                        Structure stru = tm.GetObject(struId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Structure;
                        // Names are compared with ordinal, case-sensitive Equals.
                        if (!stru.Name.Equals(sStructureName))
                        {
                            // die erste Konnektierung auf die gleiche Leitung holen.
                            foreach (string connPipe in stru.GetConnectedPipeNames())
                            {
                                // The first other structure that lists the pipe by name among its
                                // connected pipes wins, in network order and then structure order.
                                if (connPipe.Equals(oPipe.Name))
                                {
                                    return stru;
                                }
                            }
                        }
                    }
                }

                // letzer Versuch - versuche Struktur z.B. über Netzwerkeditor
                foreach (ObjectId objectId in objectIdCollection)
                {
                    // Fallback for a pipe that neither structure lists by name: an end point that
                    // coincides in XY with a structure's position counts as a connection.
                    Network net = tm.GetObject(objectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Network;
                    // Strukturen holen
                    for (int i = 0; i < net.GetStructureIds().Count; i++)
                    {
                        ObjectId struId = net.GetStructureIds()[i];
                        Structure stru = tm.GetObject(struId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Structure;
                        // Match rule with a 0.01 tolerance in XY only: this structure sits at one
                        // pipe end and the given structure at the other. Example: pipe from (0,0)
                        // to (10,0), given structure at (10,0), candidate at (0.005,0) → the first
                        // condition holds (0.005 < 0.01 and 0 < 0.01).
                        if (!stru.Name.Equals(sStructureName))
                        {
                            // sehr ähnliche XY-Position ist eine Konnektierung auf die gleiche Leitung.
                            if ((MathFunctions.Distance2D(stru.Position, oPipe.StartPoint) < 0.01 && MathFunctions.Distance2D(structure.Position, oPipe.EndPoint) < 0.01) ||
                               (MathFunctions.Distance2D(stru.Position, oPipe.EndPoint) < 0.01 && MathFunctions.Distance2D(structure.Position, oPipe.StartPoint) < 0.01))
                            {
                                // The geometric match is used only when the given structure does
                                // not list the pipe among its connected pipes; if it does, the
                                // first pass would already have found the partner through its
                                // name, and the candidate is passed over.
                                bool bEqual = false;
                                foreach (string connPipe in structure.GetConnectedPipeNames())
                                {
                                    if (connPipe.Equals(oPipe.Name))
                                    {
                                        bEqual = true;
                                    }
                                }

                                if (!bEqual)
                                {
                                    return stru;
                                }
                            }
                        }
                    }
                }
                // Reached only when neither pass found a structure; the method then returns null
                // and the writers leave the Target text empty.
                tm.Commit();
            }

            return null;
        }
        /// <summary>
        /// Copies each edited entry's Drawing, DisplayName and DecimalPlace into the pair of
        /// settings named after its row, the reverse of GetPipeTextDefinitionList. IsDecimalPlace
        /// and DescriptionName are not stored.
        /// </summary>
        public static void SetSettings(DialogData dialogdata)
        {
            for (int i = 0; i < dialogdata.PipeTextDefinitionList.Count; i++)
            {
                PipeTextDefinition pipeTextDefinition = dialogdata.PipeTextDefinitionList[i];

                // Matched by InternalName: an unknown key is ignored, and if two entries share a
                // key the later one's values remain.
                switch (pipeTextDefinition.InternalName)
                {
                    case "Name":
                        Settings.Default.PipeNameDraw = pipeTextDefinition.Drawing;
                        Settings.Default.PipeName = pipeTextDefinition.DisplayName;
                        Settings.Default.PipeNameCount = pipeTextDefinition.DecimalPlace;
                        break;
                    case "Target":
                        Settings.Default.PipeTargetDraw = pipeTextDefinition.Drawing;
                        Settings.Default.PipeTarget = pipeTextDefinition.DisplayName;
                        Settings.Default.PipeTargetCount = pipeTextDefinition.DecimalPlace;
                        break;
                    case "Material":
                        Settings.Default.PipeMaterialDraw = pipeTextDefinition.Drawing;
                        Settings.Default.PipeMaterial = pipeTextDefinition.DisplayName;
                        Settings.Default.PipeMaterialCount = pipeTextDefinition.DecimalPlace;
                        break;
                    case "Profilart":
                        Settings.Default.PipeProfilDraw = pipeTextDefinition.Drawing;
                        Settings.Default.PipeProfil = pipeTextDefinition.DisplayName;
                        Settings.Default.PipeProfilCount = pipeTextDefinition.DecimalPlace;
                        break;
                    case "PipeInnerDiameter":
                        Settings.Default.PipeInnerDMDraw = pipeTextDefinition.Drawing;
                        Settings.Default.PipeInnerDM = pipeTextDefinition.DisplayName;
                        Settings.Default.PipeInnerDMCount = pipeTextDefinition.DecimalPlace;
                        break;
                    case "PipeInnerHeight":
                        Settings.Default.PipeInnerHeightDraw = pipeTextDefinition.Drawing;
                        Settings.Default.PipeInnerHeight = pipeTextDefinition.DisplayName;
                        Settings.Default.PipeInnerHeightCount = pipeTextDefinition.DecimalPlace;
                        break;
                    case "PipeInnerWidth":
                        Settings.Default.PipeInnerWidthDraw = pipeTextDefinition.Drawing;
                        Settings.Default.PipeInnerWidth = pipeTextDefinition.DisplayName;
                        Settings.Default.PipeInnerWidthCount = pipeTextDefinition.DecimalPlace;
                        break;
                    case "Gefaelle":
                        Settings.Default.PipeGefaelleDraw = pipeTextDefinition.Drawing;
                        Settings.Default.PipeGefaelle = pipeTextDefinition.DisplayName;
                        Settings.Default.PipeGefaelleCount = pipeTextDefinition.DecimalPlace;
                        break;
                    case "Height":
                        Settings.Default.PipeHoeheDraw = pipeTextDefinition.Drawing;
                        Settings.Default.PipeHoehe = pipeTextDefinition.DisplayName;
                        Settings.Default.PipeHoeheCount = pipeTextDefinition.DecimalPlace;
                        break;
                    case "HeightInnen":
                        Settings.Default.PipeWandungDraw = pipeTextDefinition.Drawing;
                        Settings.Default.PipeWandung = pipeTextDefinition.DisplayName;
                        Settings.Default.PipeWandungCount = pipeTextDefinition.DecimalPlace;
                        break;
                }
            }
        }

        /// <summary>
        /// Returns sourceName + "_" + (highest number found + 1). The number comes from block table
        /// records whose names contain sourceName + "_". Example: records "S1_1" and "S1_3" exist →
        /// highest 3 → returns "S1_4". When no such record exists, iNameNr stays 0 and the result
        /// is "S1_1". The method only reads the block table; it does not create the block.
        /// </summary>
        public static string CreateBlock(string sourceName)
        {
            string blockName = sourceName + "_";

            int iNameNr = 0;
            Document oActiv = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database oDBase = oActiv.Database;

            // The document stays locked for the whole read transaction and is released only after
            // the transaction has been committed and disposed.
            using (oActiv.LockDocument())
            {
                using (Autodesk.AutoCAD.DatabaseServices.Transaction tm = oDBase.TransactionManager.StartTransaction())
                { // Blocktabelle für Read öffnen
                    // Enumerating the BlockTable yields the ObjectId of every block table record.
                    foreach (ObjectId btrId in (BlockTable)tm.GetObject(oDBase.BlockTableId, OpenMode.ForRead))
                    { // Blocktabelle durchsuchen
                        BlockTableRecord btr = (BlockTableRecord)tm.GetObject(btrId, OpenMode.ForRead, false);
                        // IndexOf matches the pattern anywhere in the name, not only as a prefix,
                        // so "XS1_2" is also counted for sourceName "S1".
                        if (btr.Name.IndexOf(blockName) >= 0) // Blockname gefunden?
                        {
                            try
                            {
                                string ID = string.Empty;
                                // The number is the text after the first underscore in the
                                // record's name. When that text is not a plain integer, for
                                // example because sourceName itself contains an underscore,
                                // Convert.ToInt32 throws, the empty catch skips the record, and it
                                // adds nothing to the maximum.
                                ID = btr.Name.Substring(btr.Name.IndexOf("_") + 1);
                                iNameNr = Math.Max(iNameNr, Convert.ToInt32(ID));  // Nummer hochzählen.
                            }
                            catch { }
                        }
                        // Each record opened here is disposed explicitly once its name has been
                        // checked.
                        btr.Dispose();
                    }
                    tm.Commit();
                }
            }

            // Example: with "S1_9" present, iNameNr is 9 and the returned name is "S1_10".
            return sourceName + "_" + Convert.ToString(iNameNr + 1);
        }
        /// <summary>
        /// Erases at most one block table record whose name contains sDeleteName + "_" and that has
        /// no block references. It runs inside the caller's transaction and does not commit it, so
        /// the erase takes effect only if the caller commits. Any exception is swallowed, and the
        /// method then simply returns.
        /// </summary>
        private static void Delete_BlockObsolete(string sDeleteName, Autodesk.AutoCAD.DatabaseServices.Transaction tm)
        {
            try
            {
                BlockTable bt = tm.GetObject(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.BlockTableId, OpenMode.ForRead) as BlockTable;

                if (bt == null)
                    return;

                System.Collections.IEnumerator btEnum = bt.GetEnumerator();
                while (btEnum.MoveNext())
                {
                    ObjectId btrId = (ObjectId)btEnum.Current;
                    // Every record is opened for write, not only the matching ones, so the
                    // caller's transaction must allow write access to the block table records.
                    BlockTableRecord btr = tm.GetObject(btrId, OpenMode.ForWrite) as BlockTableRecord;

                    if (btr != null && btr.Name.IndexOf(sDeleteName + "_") >= 0)
                    {
                        // GetBlockReferenceIds(true, true) asks for direct references only and
                        // forces validity. A record counts as free only when no reference is
                        // returned.
                        ObjectIdCollection objectIdCollection = btr.GetBlockReferenceIds(true, true);
                        if (objectIdCollection == null || objectIdCollection.Count <= 0)
                        {
                            if (btr.IsWriteEnabled)
                            {
                                btr.Erase();
                                // The loop stops after the first erase, so each call removes at
                                // most one record.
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
        #region WritePipeAttribut
        /// <summary>
        /// Writes the label rows for a gravity pipe into m_btr as attribute definitions in two
        /// columns, a label column and a value column, starting near oLineEnd. dAngle picks the
        /// side and the direction in which the rows stack. Every definition is appended to m_btr
        /// and registered with m_Act_Trans, so the caller owns and commits that transaction. bOut
        /// picks which half of a "/"-split Target label is used. Lengths are divided by
        /// m_oDialogData.m_Unitfactor.
        /// </summary>
        public static void WritePipeAttribut(Pipe oPipe, Structure oStructure, bool bOut, DialogData m_oDialogData, double dAngle, double dSlope, double dHeight, double dHeightInnen, Point3d oLineEnd, string sTextStyle, BlockTableRecord m_btr, Autodesk.AutoCAD.DatabaseServices.Transaction m_Act_Trans)
        {
            bool bRotated = true;
            // The non-rotated range widens each quarter boundary by 0.05 radians. Examples: dAngle
            // 0.785 ≤ 1.621 → not rotated; dAngle 5.5 ≥ 4.662 → not rotated; dAngle 2.5 or 4.0 →
            // rotated, and the label column then moves to the left of the values.
            if ((dAngle <= 0.5 * Math.PI + 0.05) || (dAngle >= 3 * Math.PI / 2 - 0.05))
            {
                bRotated = false;
            }
            double dPhi = 0;
            Autodesk.AutoCAD.DatabaseServices.AttachmentPoint attachmentPoint = AttachmentPoint.BottomLeft;

            // Choice of justification and stacking direction: dAngle up to π/2+0.05 gives
            // BottomLeft and rows going up (dPhi π/2); from 3π/2−0.05 gives TopLeft and rows going
            // down; 2.5 (≤ π) gives BottomRight going up; 4.0 gives TopRight going down.
            if (dAngle <= 0.5 * Math.PI + 0.05)
            {
                attachmentPoint = AttachmentPoint.BottomLeft;
                dPhi = 0.5 * Math.PI;
            }
            else if (dAngle >= 3 * Math.PI / 2 - 0.05)
            {
                attachmentPoint = AttachmentPoint.TopLeft;
                dPhi = 3 * Math.PI / 2;
            }
            else if (dAngle <= Math.PI)
            {
                attachmentPoint = AttachmentPoint.BottomRight;
                dPhi = 0.5 * Math.PI;
            }
            else
            {
                attachmentPoint = AttachmentPoint.TopRight;
                dPhi = 3 * Math.PI / 2;
            }

            string sOut = string.Empty;
            string sTag = string.Empty;
            string sAttValue = string.Empty;
            PartDataRecord oPartData = oPipe.PartData;

            string sValue = string.Empty;
            string sValueOut = string.Empty;
            double dOffset = 0.0;

            // prüfen, ob Zeichnung vorliegt
            bool bDrawing = false;
            // bDrawing is true when any entry is flagged Drawing. If none is flagged, the test
            // below lets every entry through, so nothing is ever hidden completely.
            for (int i = 0; i < m_oDialogData.PipeTextDefinitionList.Count; i++)
            {
                if (m_oDialogData.PipeTextDefinitionList[i].Drawing)
                {
                    bDrawing = true;
                }
            }
            string strOut = "";
            // The other end's structure name, shown in the Target row; it stays empty when
            // GetStructure returns null.
            Structure oStructureOut = GetStructure(oPipe, oStructure);
            if (oStructureOut != null)
                strOut = oStructureOut.Name;

            // Pass j = 0 writes the left column and pass j = 1 the right column, shifted by
            // dOffset. dOffset is the widest text measured in pass 0, so pass 0 must run
            // completely before pass 1.
            for (int j = 0; j <= 1; j++)
            {
                int iRowNumber = 1;
                Point3d insertionPoint = new Point3d(oLineEnd.X, oLineEnd.Y, oLineEnd.Z);

                if (j == 1)
                {
                    // Adds half a text height as a gap. Example: widest pass-0 text 20 units,
                    // TextHeight 2.5, unit factor 1 → dOffset 21.25.
                    dOffset = dOffset + ((Settings.Default.TextHeight / (2 * m_oDialogData.m_Unitfactor)));
                }


                if (j == 1)
                {
                    // In pass 1 the column moves right by dOffset, or left when rotated, so the
                    // right-justified labels sit left of the values.
                    insertionPoint = new Point3d((oLineEnd.X + dOffset), oLineEnd.Y, oLineEnd.Z);
                    if (bRotated)
                    {
                        insertionPoint = new Point3d((oLineEnd.X - dOffset), oLineEnd.Y, oLineEnd.Z);
                    }
                }

                // dann hoch
                if (iRowNumber == 1)
                {
                    // iRowNumber is still 1 here, so the base point always moves by RowDistance −
                    // TextHeight along dPhi. Example: RowDistance 5, TextHeight 2.5, factor 1 →
                    // 2.5 units above the line end when dPhi is π/2, or below when it is 3π/2.
                    insertionPoint = new Point3d(insertionPoint.X + Math.Cos(dPhi) * (Settings.Default.RowDistance - Settings.Default.TextHeight) / m_oDialogData.m_Unitfactor, insertionPoint.Y + Math.Sin(dPhi) * (Settings.Default.RowDistance - Settings.Default.TextHeight) / m_oDialogData.m_Unitfactor, insertionPoint.Z);
                }



                // Walks every definition once per pass, in the same order and with the same
                // filters, so row n of the label column and row n of the value column belong to
                // the same entry.
                for (int i = 0; i < m_oDialogData.PipeTextDefinitionList.Count; i++)
                {
                    int k = i;
                    if (dAngle <= Math.PI)
                    {
                        // When rows stack upward (dAngle ≤ π), the index is reversed so the first
                        // list entry lands in the highest row. Example with 3 entries: i = 0
                        // writes entry 2 in row 1, the lowest, and entry 0 goes in row 3. Downward
                        // stacking keeps list order.
                        k = m_oDialogData.PipeTextDefinitionList.Count - 1 - i;
                    }

                    PipeTextDefinition oPipeTextDefinition = m_oDialogData.PipeTextDefinitionList[k];

                    // Skips undrawn entries unless no entry is flagged at all, in which case
                    // bDrawing is false and every entry is written.
                    if (oPipeTextDefinition.Drawing || !bDrawing)
                    {
                        bool bTrue = true;

                        // Custom numeric format "0." plus DecimalPlace zeros. With DecimalPlace 2,
                        // 1.5 becomes "1.50"; the decimal separator follows the current culture.
                        string strZahl = "0.";
                        for (int x = 0; x < oPipeTextDefinition.DecimalPlace; x++)
                        {
                            strZahl += "0";
                        }
                        // Each case sets sValue; bTrue false drops the row. The row is then
                        // missing from both columns, and later rows move up because iRowNumber is
                        // not advanced.
                        switch (oPipeTextDefinition.InternalName)
                        {
                            case "Target":
                                sValue = strOut;
                                break;
                            case "Name":
                                sValue = oPipe.Name;
                                break;
                            case "Profilart":
                                // CircularEggShaped and CircularSquatted share the same elliptical
                                // resource text; System maps to "undefined".
                                switch (oPipe.CrossSectionalShape)
                                {
                                    case SweptShapeType.Circular:
                                        sValue = Resources.Kreisförmig;
                                        break;
                                    case SweptShapeType.CircularEggShaped:
                                        sValue = Resources.Ellipsenförmig;
                                        break;
                                    case SweptShapeType.CircularSquatted:
                                        sValue = Resources.Ellipsenförmig;
                                        break;
                                    case SweptShapeType.Rectangular:
                                        sValue = Resources.Rechteckig;
                                        break;
                                    case SweptShapeType.Egg:
                                        sValue = Resources.Eiförmig;
                                        break;
                                    case SweptShapeType.Curved:
                                        sValue = Resources.Gekrümmt;
                                        break;
                                    case SweptShapeType.System:
                                        sValue = Resources.undefiniert;
                                        break;
                                }
                                break;
                            case "Material":
                                // The material is read from the part data's Material context field
                                // and converted to text.
                                PartDataField oField = oPartData.GetDataFieldBy(PartContextType.Material);
                                sValue = Convert.ToString(oField.Value);
                                break;
                            case "PipeInnerDiameter":
                                oField = oPartData.GetDataFieldBy(PartContextType.Material);
                                sValue = Convert.ToString(oField.Value);

                                // For material text containing "PEHD", the diameter shown is cut
                                // out of the pipe's part size name instead of being read from the
                                // numeric field.
                                string srtValue = "PEHD";
                                if (sValue.Contains(srtValue))
                                {
                                    try
                                    {
                                        oField = oPartData.GetDataFieldBy(PartContextType.PipeInnerDiameter);
                                        if (oField != null)
                                        {
                                            try
                                            {
                                                string strDMValue = oPipe.PartSizeName;

                                                if (!strDMValue.Contains("-"))
                                                {
                                                    // With no dash, the text from index 5 onward is
                                                    // kept, skipping the four letters "PEHD" and one
                                                    // separator character.
                                                    sValue = strDMValue.Substring(srtValue.Length + 1);
                                                }
                                                else
                                                {
                                                    // With a dash, the substring starts at index 5 and
                                                    // is LastIndexOf('-') − 6 characters long, so the
                                                    // last character kept sits two positions before the
                                                    // last dash.
                                                    sValue = strDMValue.Substring(srtValue.Length + 1, strDMValue.LastIndexOf('-') - (srtValue.Length + 2));
                                                }
                                            }
                                            catch
                                            {
                                                bTrue = false;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        // When the part data lookup throws, the whole part size
                                        // name is used instead; if that fails too, the row is
                                        // dropped.
                                        try
                                        {
                                            sValue = oPipe.PartSizeName;
                                        }
                                        catch
                                        {
                                            bTrue = false;
                                        }
                                    }
                                    // Ends the case for PEHD material, so the numeric rounding
                                    // below applies only to other materials.
                                    break;
                                }
                                try
                                {
                                    oField = oPartData.GetDataFieldBy(PartContextType.PipeInnerDiameter);
                                    if (oField != null)
                                    {
                                        // The field value is converted to double, rounded and
                                        // padded to DecimalPlace. A failed conversion drops the
                                        // row.
                                        sValue = Math.Round(Convert.ToDouble(oField.Value), oPipeTextDefinition.DecimalPlace).ToString(strZahl);
                                    }
                                }
                                catch
                                {
                                    bTrue = false;
                                }

                                break;
                            case "PipeInnerHeight":
                                try
                                {
                                    oField = oPartData.GetDataFieldBy(PartContextType.PipeInnerHeight);
                                    if (oField != null)
                                    {
                                        // Same rounding as the inner diameter: padded to
                                        // DecimalPlace digits, with the row dropped if the value
                                        // cannot be converted.
                                        sValue = Math.Round(Convert.ToDouble(oField.Value), oPipeTextDefinition.DecimalPlace).ToString(strZahl);
                                    }
                                }
                                catch
                                {
                                    bTrue = false;
                                }
                                break;

                            case "PipeInnerWidth":
                                try
                                {
                                    oField = oPartData.GetDataFieldBy(PartContextType.PipeInnerWidth);
                                    if (oField != null)
                                    {
                                        sValue = Math.Round(Convert.ToDouble(oField.Value), oPipeTextDefinition.DecimalPlace).ToString(strZahl);
                                    }
                                }
                                catch
                                {
                                    bTrue = false;
                                }
                                break;
                            case "Gefaelle":
                                string strSymbol;
                                sValue = "";
                                double dValue;
                                // Slope text by SlopeType, always from the absolute slope. Example
                                // with dSlope −0.015 and DecimalPlace 2: Prozent gives "1.50%",
                                // Promille "15.00‰", HoeheLaenge "1:66.67" (1/0.015 = 66.666…). A
                                // type not listed leaves the text empty.
                                switch (Settings.Default.SlopeType)
                                {
                                    case SlopeType.Prozent:
                                        strSymbol = "%";
                                        dValue = Math.Abs(dSlope) * 100;
                                        sValue = Math.Round(dValue, oPipeTextDefinition.DecimalPlace).ToString(strZahl) + strSymbol;
                                        break;
                                    case SlopeType.Promille:
                                        strSymbol = "‰";
                                        dValue = Math.Abs(dSlope) * 1000;
                                        sValue = Math.Round(dValue, oPipeTextDefinition.DecimalPlace).ToString(strZahl) + strSymbol;
                                        break;
                                    case SlopeType.HoeheLaenge:
                                        // A slope below 1E-07 would give an enormous ratio, so the
                                        // text stays empty. The row is still written, showing only
                                        // its label.
                                        if (Math.Abs(dSlope) < 1E-07)
                                        {
                                            sValue = ""; // keine
                                            break;
                                        }
                                        dValue = 1 / Math.Abs(dSlope);
                                        sValue = "1:" + Math.Round(dValue, oPipeTextDefinition.DecimalPlace).ToString(strZahl);
                                        break;
                                }
                                break;

                            case "Height":
                                // Height values are the caller's numbers, only rounded and
                                // formatted here.
                                sValue = Math.Round(dHeight, oPipeTextDefinition.DecimalPlace).ToString(strZahl);
                                break;
                            case "HeightInnen":
                                sValue = Math.Round(dHeightInnen, oPipeTextDefinition.DecimalPlace).ToString(strZahl);
                                break;
                            default:
                                // An unknown InternalName skips the entry without writing a row or
                                // advancing iRowNumber.
                                continue;
                        }

                        if (bTrue)
                        {
                            // The tag combines structure name, pipe name and InternalName behind
                            // fixed "&&S_", "&&P_" and "&&N_" markers, so each row can be traced
                            // back to its pipe. The label and value definitions of the same row
                            // share this tag.
                            sTag = "Property_&&S_" + oStructure.Name + "_&&P_" + oPipe.Name + "_&&N_" + oPipeTextDefinition.InternalName;
                            sOut = sValue;
                            if ((sValue.Length > 0) && (sValueOut.Length > 0))
                            {
                                sOut += "/";
                            }
                            sOut += sValueOut;
                            // Decides which column shows labels: without rotation the label column
                            // is pass 0 and the values go in pass 1, to the right; with rotation
                            // the values are in pass 0 and the labels go in pass 1, to the left.
                            // In a label pass the text is replaced by "DisplayName: ".
                            if ((j == 0) && (!bRotated) || ((j == 1) && (bRotated == true)))
                            {
                                if (oPipeTextDefinition.InternalName.Length > 0)
                                {
                                    if (oPipeTextDefinition.InternalName == "Target")
                                    {
                                        // A Target label with "/" holds two labels. With
                                        // DisplayName "A/B", bOut false gives "A: " and true gives
                                        // "B: ". A slash at the start with bOut false, or at the
                                        // end with bOut true, leaves the label empty.
                                        int x = oPipeTextDefinition.DisplayName.IndexOf("/");
                                        if (x < 0)
                                        {
                                            sOut = oPipeTextDefinition.DisplayName + ": ";
                                        }
                                        else
                                        {
                                            sOut = "";
                                            if (!bOut)
                                            {
                                                if (x > 0)
                                                    sOut = oPipeTextDefinition.DisplayName.Substring(0, x) + ": ";
                                            }
                                            else
                                            {
                                                if (oPipeTextDefinition.DisplayName.Length > x + 1)
                                                    sOut = oPipeTextDefinition.DisplayName.Substring(x + 1) + ": ";
                                            }
                                        }
                                    }
                                    else
                                    {
                                        sOut = oPipeTextDefinition.DisplayName + ": ";
                                    }
                                }
                            }

                            sAttValue = sOut;
                            sValue = string.Empty;
                            sValueOut = string.Empty;

                            // Falls back to the Standard style resource when no style is given or
                            // the name is not among the drawing's text styles. The fallback
                            // changes the parameter, so it also applies to later rows.
                            if (sTextStyle.Length <= 0 || !AutoCADFunctions.GetTextStyle().Contains(sTextStyle))
                            {
                                sTextStyle = Resources.Standard;
                            }
                            ObjectId textStyleId = ObjectId.Null;
                            try
                            {
                                textStyleId = AutoCADFunctions.GetTextStyleId(sTextStyle);
                            }
                            catch
                            {
                            }
                            // A lookup failure leaves the id as ObjectId.Null. Prompt, tag and
                            // default value are set from sOut and sTag.
                            AttributeDefinition attributeDefinition = new AttributeDefinition(insertionPoint, sOut, sTag, sAttValue, textStyleId);
                            attributeDefinition.SetDatabaseDefaults();
                            try
                            {
                                // The sketch text style from the dialog replaces the style chosen
                                // above whenever it can be assigned; if assigning it throws, the
                                // earlier style stays.
                                attributeDefinition.TextStyleId = m_oDialogData.SketchTextStyle.OId;
                            }
                            catch { }
                            // Text height, like every length here, is divided by the unit factor
                            // to convert settings into drawing units.
                            attributeDefinition.Height = Settings.Default.TextHeight / m_oDialogData.m_Unitfactor;
                            attributeDefinition.Visible = true;
                            try
                            {
                                attributeDefinition.Layer = Settings.Default.Layer;
                            }
                            catch { }

                            attributeDefinition.TextString = sOut;
                            attributeDefinition.Justify = attachmentPoint;
                            // Because Justify is not left/baseline, AutoCAD places the text at
                            // AlignmentPoint. Row n sits (n − 1) × RowDistance further along dPhi.
                            // Example: RowDistance 5, factor 1 → rows at 2.5, 7.5, 12.5 units from
                            // the line end.
                            attributeDefinition.AlignmentPoint = new Point3d(insertionPoint.X + (iRowNumber - 1) * Math.Cos(dPhi) * Settings.Default.RowDistance / m_oDialogData.m_Unitfactor, insertionPoint.Y + (iRowNumber - 1) * Math.Sin(dPhi) * Settings.Default.RowDistance / m_oDialogData.m_Unitfactor, insertionPoint.Z);
                            if (j == 0)
                            {
                                try
                                {
                                    // A temporary DBText measures the width of each pass-0 text at
                                    // the final height and style; its X extent feeds dOffset, and
                                    // the text is deleted again. If the measurement fails, that
                                    // text does not widen the column gap.
                                    DBText txt = AutoCADFunctions.CreateDBText(insertionPoint, sOut, attributeDefinition.Height, 0, "0", attributeDefinition.TextStyleId, AttachmentPoint.MiddleCenter);
                                    dOffset = Math.Max(dOffset, (txt.GeometricExtents.MaxPoint.X - txt.GeometricExtents.MinPoint.X));
                                    AutoCADFunctions.Delete_Entity(txt);
                                }
                                catch { }
                            }

                            // Both calls are needed: AppendEntity adds the definition to the block
                            // record, and AddNewlyCreatedDBObject makes the caller's transaction
                            // take ownership of it.
                            m_btr.AppendEntity(attributeDefinition);
                            m_Act_Trans.AddNewlyCreatedDBObject(attributeDefinition, true);

                            // The row counter advances only for written rows, so dropped entries
                            // leave no gap.
                            iRowNumber = iRowNumber + 1;
                        }
                    }
                }

            }
        }
        #endregion
        #region WritePressurePipeAttribut
        /// <summary>
        /// Pressure-pipe version of the gravity-pipe writer, with the same angle handling,
        /// two-column layout, row stacking, tags and text styling. The values come from the
        /// pressure part's properties instead of part data fields. Target, Profilart,
        /// PipeInnerHeight and PipeInnerWidth are never written here, and no structure lookup is
        /// made.
        /// </summary>
        public static void WritePressurePipeAttribut(PressurePipe oPipe, Structure oStructure, bool bOut, DialogData m_oDialogData, double dAngle, double dSlope, double dHeight, double dHeightInnen, Point3d oLineEnd, string sTextStyle, BlockTableRecord m_btr, Autodesk.AutoCAD.DatabaseServices.Transaction m_Act_Trans)
        {
            bool bRotated = true;
            if ((dAngle <= 0.5 * Math.PI + 0.05) || (dAngle >= 3 * Math.PI / 2 - 0.05))
            {
                bRotated = false;
            }
            double dPhi = 0;
            Autodesk.AutoCAD.DatabaseServices.AttachmentPoint attachmentPoint = AttachmentPoint.BottomLeft;

            if (dAngle <= 0.5 * Math.PI + 0.05)
            {
                attachmentPoint = AttachmentPoint.BottomLeft;
                dPhi = 0.5 * Math.PI;
            }
            else if (dAngle >= 3 * Math.PI / 2 - 0.05)
            {
                attachmentPoint = AttachmentPoint.TopLeft;
                dPhi = 3 * Math.PI / 2;
            }
            else if (dAngle <= Math.PI)
            {
                attachmentPoint = AttachmentPoint.BottomRight;
                dPhi = 0.5 * Math.PI;
            }
            else
            {
                attachmentPoint = AttachmentPoint.TopRight;
                dPhi = 3 * Math.PI / 2;
            }

            string sOut = string.Empty;
            string sTag = string.Empty;
            string sAttValue = string.Empty;
            // The part data is cast to PressureNetworkPartData so its properties can be enumerated
            // below.
            PressureNetworkPartData oPartData = (PressureNetworkPartData)oPipe.PartData;

            string sValue = string.Empty;
            string sValueOut = string.Empty;
            double dOffset = 0.0;

            // prüfen, ob Zeichnung vorliegt
            bool bDrawing = false;
            for (int i = 0; i < m_oDialogData.PipeTextDefinitionList.Count; i++)
            {
                if (m_oDialogData.PipeTextDefinitionList[i].Drawing)
                {
                    bDrawing = true;
                }
            }
            // strOut is never filled in this method, so the Target case below always drops its
            // row.
            string strOut = "";

            for (int j = 0; j <= 1; j++)
            {
                int iRowNumber = 1;
                Point3d insertionPoint = new Point3d(oLineEnd.X, oLineEnd.Y, oLineEnd.Z);

                if (j == 1)
                {
                    dOffset = dOffset + ((Settings.Default.TextHeight / (2 * m_oDialogData.m_Unitfactor)));
                }


                if (j == 1)
                {
                    insertionPoint = new Point3d((oLineEnd.X + dOffset), oLineEnd.Y, oLineEnd.Z);
                    if (bRotated)
                    {
                        insertionPoint = new Point3d((oLineEnd.X - dOffset), oLineEnd.Y, oLineEnd.Z);
                    }
                }

                // dann hoch
                if (iRowNumber == 1)
                {
                    insertionPoint = new Point3d(insertionPoint.X + Math.Cos(dPhi) * (Settings.Default.RowDistance - Settings.Default.TextHeight) / m_oDialogData.m_Unitfactor, insertionPoint.Y + Math.Sin(dPhi) * (Settings.Default.RowDistance - Settings.Default.TextHeight) / m_oDialogData.m_Unitfactor, insertionPoint.Z);
                }

                string strModelName = "";
                string strMaterialName = "";
                // Scans the pressure part properties: ID_MATERIAL supplies the material text, and
                // a non-empty MODEL_NAME replaces the numeric inner diameter. Both values are read
                // again at the start of each pass.
                foreach (PressurePartProperty oProperty in oPartData)
                {
                    if (oProperty.Name.Equals("ID_MATERIAL"))
                    {
                        strMaterialName = (string)oProperty.Value;
                    }
                    if (oProperty.Name.Equals("MODEL_NAME") && oProperty.Name != null)
                    {
                        string strValue = (string)oProperty.Value;
                        if (strValue.Length > 0)
                        {
                            strModelName = strValue;
                        }
                    }
                }
                // Entries are reversed for upward stacking exactly as in the gravity-pipe writer,
                // so the first entry ends up in the top row.
                for (int i = 0; i < m_oDialogData.PipeTextDefinitionList.Count; i++)
                {
                    int k = i;
                    if (dAngle <= Math.PI)
                    {
                        k = m_oDialogData.PipeTextDefinitionList.Count - 1 - i;
                    }

                    PipeTextDefinition oPipeTextDefinition = m_oDialogData.PipeTextDefinitionList[k];

                    if (oPipeTextDefinition.Drawing || !bDrawing)
                    {
                        bool bTrue = true;

                        string strZahl = "0.";
                        for (int x = 0; x < oPipeTextDefinition.DecimalPlace; x++)
                        {
                            strZahl += "0";
                        }
                        switch (oPipeTextDefinition.InternalName)
                        {
                            // Rows with empty text are dropped here, unlike the gravity version,
                            // which would write an empty value.
                            case "Target":
                                sValue = strOut;
                                if (sValue.Length <= 0)
                                    bTrue = false;
                                break;
                            case "Name":
                                sValue = oPipe.Name;
                                break;
                            // Cross-section shape is not shown for pressure pipes, so the row is
                            // always dropped.
                            case "Profilart":
                                sValue = Resources.undefiniert;
                                bTrue = false;
                                break;
                            // Material comes from the ID_MATERIAL property; the row is dropped
                            // when the property was missing or empty.
                            case "Material":
                                sValue = strMaterialName;
                                if (sValue.Length <= 0)
                                    bTrue = false;
                                break;
                            case "PipeInnerDiameter":
                                sValue = "";
                                try
                                {
                                    // InnerDiameter is multiplied by 1000 before rounding.
                                    // Example: 0.2 with DecimalPlace 0 gives 200 before
                                    // formatting.
                                    sValue = Math.Round(oPipe.InnerDiameter * 1000, oPipeTextDefinition.DecimalPlace).ToString(strZahl);
                                }
                                catch
                                {
                                    sValue = "";
                                }
                                // A non-empty MODEL_NAME replaces the computed diameter text; the
                                // row is dropped only when both are empty.
                                if (strModelName.Length > 0)
                                {
                                    sValue = strModelName;
                                }
                                if (sValue.Length <= 0)
                                    bTrue = false;
                                break;
                            case "PipeInnerHeight":
                                // Pressure pipes have no inner height or width value here, so both
                                // rows are always dropped.
                                bTrue = false;

                                break;

                            case "PipeInnerWidth":
                                bTrue = false;

                                break;
                            case "Gefaelle":
                                string strSymbol;
                                sValue = "";
                                double dValue;
                                // Same slope formatting as the gravity version: percent, per
                                // mille, or a 1:n ratio that is left empty below a slope of 1E-07.
                                switch (Settings.Default.SlopeType)
                                {
                                    case SlopeType.Prozent:
                                        strSymbol = "%";
                                        dValue = Math.Abs(dSlope) * 100;
                                        sValue = Math.Round(dValue, oPipeTextDefinition.DecimalPlace).ToString(strZahl) + strSymbol;
                                        break;
                                    case SlopeType.Promille:
                                        strSymbol = "‰";
                                        dValue = Math.Abs(dSlope) * 1000;
                                        sValue = Math.Round(dValue, oPipeTextDefinition.DecimalPlace).ToString(strZahl) + strSymbol;
                                        break;
                                    case SlopeType.HoeheLaenge:
                                        if (Math.Abs(dSlope) < 1E-07)
                                        {
                                            sValue = ""; // keine
                                            break;
                                        }
                                        dValue = 1 / Math.Abs(dSlope);
                                        sValue = "1:" + Math.Round(dValue, oPipeTextDefinition.DecimalPlace).ToString(strZahl);
                                        break;
                                }
                                break;
                            case "Height":
                                sValue = Math.Round(dHeight, oPipeTextDefinition.DecimalPlace).ToString(strZahl);
                                break;
                            case "HeightInnen":
                                sValue = Math.Round(dHeightInnen, oPipeTextDefinition.DecimalPlace).ToString(strZahl);
                                break;
                            default:
                                continue;
                        }

                        if (bTrue)
                        {
                            // Same tag pattern as for gravity pipes, so both pipe kinds produce
                            // the same tags for the same structure, pipe and row key.
                            sTag = "Property_&&S_" + oStructure.Name + "_&&P_" + oPipe.Name + "_&&N_" + oPipeTextDefinition.InternalName;
                            sOut = sValue;
                            if ((sValue.Length > 0) && (sValueOut.Length > 0))
                            {
                                sOut += "/";
                            }
                            sOut += sValueOut;
                            // Label/value column choice and the "/" split of the Target label
                            // follow the same rules as in the gravity-pipe writer.
                            if ((j == 0) && (!bRotated) || ((j == 1) && (bRotated == true)))
                            {
                                if (oPipeTextDefinition.InternalName.Length > 0)
                                {
                                    if (oPipeTextDefinition.InternalName == "Target")
                                    {
                                        int x = oPipeTextDefinition.DisplayName.IndexOf("/");
                                        if (x < 0)
                                        {
                                            sOut = oPipeTextDefinition.DisplayName + ": ";
                                        }
                                        else
                                        {
                                            sOut = "";
                                            if (!bOut)
                                            {
                                                if (x > 0)
                                                    sOut = oPipeTextDefinition.DisplayName.Substring(0, x) + ": ";
                                            }
                                            else
                                            {
                                                if (oPipeTextDefinition.DisplayName.Length > x + 1)
                                                    sOut = oPipeTextDefinition.DisplayName.Substring(x + 1) + ": ";
                                            }
                                        }
                                    }
                                    else
                                    {
                                        sOut = oPipeTextDefinition.DisplayName + ": ";
                                    }
                                }
                            }

                            sAttValue = sOut;
                            sValue = string.Empty;
                            sValueOut = string.Empty;

                            // Style fallback, override by the sketch style, height, layer and
                            // placement follow the gravity-pipe writer step for step.
                            if (sTextStyle.Length <= 0 || !AutoCADFunctions.GetTextStyle().Contains(sTextStyle))
                            {
                                sTextStyle = Resources.Standard;
                            }
                            ObjectId textStyleId = ObjectId.Null;
                            try
                            {
                                textStyleId = AutoCADFunctions.GetTextStyleId(sTextStyle);
                            }
                            catch
                            {
                            }
                            AttributeDefinition attributeDefinition = new AttributeDefinition(insertionPoint, sOut, sTag, sAttValue, textStyleId);
                            attributeDefinition.SetDatabaseDefaults();
                            try
                            {
                                attributeDefinition.TextStyleId = m_oDialogData.SketchTextStyle.OId;
                            }
                            catch { }
                            attributeDefinition.Height = Settings.Default.TextHeight / m_oDialogData.m_Unitfactor;
                            attributeDefinition.Visible = true;
                            try
                            {
                                attributeDefinition.Layer = Settings.Default.Layer;
                            }
                            catch { }

                            attributeDefinition.TextString = sOut;
                            attributeDefinition.Justify = attachmentPoint;
                            attributeDefinition.AlignmentPoint = new Point3d(insertionPoint.X + (iRowNumber - 1) * Math.Cos(dPhi) * Settings.Default.RowDistance / m_oDialogData.m_Unitfactor, insertionPoint.Y + (iRowNumber - 1) * Math.Sin(dPhi) * Settings.Default.RowDistance / m_oDialogData.m_Unitfactor, insertionPoint.Z);
                            if (j == 0)
                            {
                                try
                                {
                                    // The pass-0 width measurement sets dOffset for the second
                                    // column, as in the gravity-pipe writer.
                                    DBText txt = AutoCADFunctions.CreateDBText(insertionPoint, sOut, attributeDefinition.Height, 0, "0", attributeDefinition.TextStyleId, AttachmentPoint.MiddleCenter);
                                    dOffset = Math.Max(dOffset, (txt.GeometricExtents.MaxPoint.X - txt.GeometricExtents.MinPoint.X));
                                    AutoCADFunctions.Delete_Entity(txt);
                                }
                                catch { }
                            }

                            // The definition is added to the caller's block record and its
                            // transaction, which the caller commits.
                            m_btr.AppendEntity(attributeDefinition);
                            m_Act_Trans.AddNewlyCreatedDBObject(attributeDefinition, true);

                            iRowNumber = iRowNumber + 1;
                        }
                    }
                }

            }
        }
        #endregion
    }
}
