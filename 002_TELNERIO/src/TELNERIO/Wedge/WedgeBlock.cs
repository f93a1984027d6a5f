/*
 * Computes three wedge heights from the left and right widths, cross-slope angles and a configured
 * factor, then places a solid-hatched wedge block in model space at a given point and rotation.
 * The constructor drives everything. Calculate fills the height fields first, because ExistBlock
 * and SetAttribute both read them. ExistBlock looks for a reusable definition whose stored
 * attribute defaults match those heights. If none matches, a nested transaction builds one from
 * outline lines, a hatch and attribute definitions, shared through _newBlockTableRecord and
 * m_Act_Trans_Block. The static Delete_Alignment_BlockReference later erases references by
 * alignment name and station range.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.DatabaseServices;
using System;
using System.Globalization;

namespace TELNERIO.Wedge
{
    public partial class WedgeBlock
    {
        #region Parameter
        /// <summary>
        /// Station record whose m_dStation and m_sTyp values are written into the STATION and TYP
        /// attributes of the inserted reference.
        /// </summary>
        private StationData _oStationData;
        private string _blockName = "";
        private string _CodeName = "";
        /// <summary>
        /// Insertion rotation of the reference in radians; _dAngleL and _dAngleR are slope angles
        /// in radians, since Calculate passes them to Math.Tan.
        /// </summary>
        private double _dAngle;
        private double _dAngleL;
        private double _dAngleR;
        /// <summary>
        /// _dWL is the extent along +Y of block space and _dWR the extent along −Y; a value of
        /// exactly 0.0 selects the one-sided branches in Calculate.
        /// </summary>
        private double _dWidth;
        private double _dWL;
        private double _dWR;
        /// <summary>
        /// dH is the outline height at Y = 0, and dLH and dRH are the heights at the left and right
        /// edges. Calculate sets them and SetAttribute stores them; ExistBlock compares against
        /// them.
        /// </summary>
        private double dH;
        private double dLH;
        private double dRH;
        /// <summary>
        /// Cross slopes in percent (tan × 100), used in the slope labels and in the one-sided
        /// branches of Calculate.
        /// </summary>
        private double dCrossL;
        private double dCrossR;
        /// <summary>
        /// Height difference across each side: tan(angle) × width × the Ueberhoehung setting. For
        /// example, tan 0.025 with a width of 3 and a factor of 1 gives 0.075.
        /// </summary>
        private double dCrossL_H;
        private double dCrossR_H;
        private Point3d _rPosition = Point3d.Origin;
        private string _AlignmentName = "";
        private Delimiter _selectedDelimiter;
        /// <summary>
        /// Decides whether numbers written to attributes use "." or ","; IsEqualAttribute and the
        /// delete routine accept either form when they read them back.
        /// </summary>
        private readonly NumberFormatInfo _numberFormatInfo;

        #endregion
        /// <summary>
        /// The order of steps matters: heights are calculated, then a matching definition is reused
        /// or built in its own committed transaction, then a reference is inserted and its
        /// attributes are filled in the caller's transaction Act_Trans. The caller must commit
        /// Act_Trans for the insertion to persist.
        /// </summary>
        public WedgeBlock(Transaction Act_Trans, string alignmentname, StationData oStationData, string blockName, string CodeName,
                                         Point3d rPosition, double dAngle, double dAngleL, double dAngleR, double dWidth, double dWL, double dWR, Delimiter selectedDelimiter)
        {
            m_Act_Trans = Act_Trans;
            _AlignmentName = alignmentname;
            _oStationData = oStationData;
            _CodeName = CodeName;
            _rPosition = rPosition;
            _dAngle = dAngle;
            _dAngleL = dAngleL;
            _dAngleR = dAngleR;
            _dWidth = dWidth;
            _dWL = dWL;
            _dWR = dWR;
            _blockName = blockName;
            _selectedDelimiter = selectedDelimiter;
            // Point selects "." and any other Delimiter value selects ",".
            _numberFormatInfo = new NumberFormatInfo { NumberDecimalSeparator = _selectedDelimiter == Delimiter.Point ? "." : "," };
            // Must run before ExistBlock and SetAttribute, which read dH, dLH and dRH.
            Calculate();
            // Text height in model units: the configured height divided by the current annotation
            // scale value. For example, 2.5 with CANNOSCALEVALUE 0.5 gives 5.0.
            double dTextH = Properties.Settings.Default.TextHeight / (double)Application.GetSystemVariable("CANNOSCALEVALUE");
            // Both tables are opened through the top transaction of the working database, so they
            // stay usable after the nested block transaction below commits.
            _blocktable = HostApplicationServices.WorkingDatabase.BlockTableId.GetObject(OpenMode.ForWrite) as BlockTable;
            _modelTableRecord = _blocktable[BlockTableRecord.ModelSpace].GetObject(OpenMode.ForWrite) as BlockTableRecord;

            // Nested transaction that holds only the block definition, so the definition is
            // committed before the reference is inserted into it.
            using (m_Act_Trans_Block = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                //create boundaries
                _newBlockTableRecord = ExistBlock(blockName, m_Act_Trans_Block);
                if (_newBlockTableRecord == null)
                {
                    // The new record is named from CivilHelper.GetNextName(blockName) rather than
                    // blockName itself.
                    string newName = CivilHelper.GetNextName(blockName);
                    _newBlockTableRecord = new BlockTableRecord();
                    _newBlockTableRecord.Name = newName;
                    _blocktable.Add(_newBlockTableRecord);
                    m_Act_Trans_Block.AddNewlyCreatedDBObject(_newBlockTableRecord, true);

                    // Collects the ids of the boundary lines in drawing order; AddHatch uses them
                    // as one outer loop, so each outline's lines must join end to end.
                    ObjectIdCollection acObjIdColl = new();

                    //create wedge
                    if (blockName.Contains(Properties.Settings.Default.Wedge))
                    {
                        // Full wedge, a closed pentagon with X as height and Y as width: (0,−WR) →
                        // (0,WL) → (dLH,WL) → (dH,0) → (dRH,−WR) → back to the start.
                        CreateBoundLine(new Point3d(0.0, -_dWR, rPosition.Z), new Point3d(0.0, _dWL, rPosition.Z), acObjIdColl); //Rand1
                        CreateBoundLine(new Point3d(0.0, _dWL, rPosition.Z), new Point3d(dLH, _dWL, rPosition.Z), acObjIdColl); //Rand2
                        CreateBoundLine(new Point3d(dLH, _dWL, rPosition.Z), new Point3d(dH, 0.0, rPosition.Z), acObjIdColl); //Rand3
                        CreateBoundLine(new Point3d(dH, 0.0, rPosition.Z), new Point3d(dRH, -_dWR, rPosition.Z), acObjIdColl); //Rand4
                        CreateBoundLine(new Point3d(dRH, -_dWR, rPosition.Z), new Point3d(0.0, -_dWR, rPosition.Z), acObjIdColl); //Rand5
                    }
                    // The three name checks are independent, so every setting text contained in
                    // blockName adds its outline to the same collection. This check builds only
                    // the left half, a quadrilateral from the axis at Y = 0 to the left edge.
                    if (blockName.Contains(Properties.Settings.Default.WedgeL))
                    {
                        CreateBoundLine(new Point3d(0.0, 0, rPosition.Z), new Point3d(0.0, _dWL, rPosition.Z), acObjIdColl); //Rand1
                        CreateBoundLine(new Point3d(0.0, _dWL, rPosition.Z), new Point3d(dLH, _dWL, rPosition.Z), acObjIdColl); //Rand2
                        CreateBoundLine(new Point3d(dLH, _dWL, rPosition.Z), new Point3d(dH, 0.0, rPosition.Z), acObjIdColl); //Rand3
                        CreateBoundLine(new Point3d(dH, 0.0, rPosition.Z), new Point3d(0.0, 0.0, rPosition.Z), acObjIdColl); //Rand4
                    }
                    //create wedge
                    if (blockName.Contains(Properties.Settings.Default.WedgeR))
                    {
                        // Right half only: a quadrilateral from the axis at Y = 0 down to the
                        // right edge at −WR.
                        CreateBoundLine(new Point3d(0.0, -_dWR, rPosition.Z), new Point3d(0.0, 0, rPosition.Z), acObjIdColl); //Rand1
                        CreateBoundLine(new Point3d(0.0, 0, rPosition.Z), new Point3d(dH, 0.0, rPosition.Z), acObjIdColl); //Rand2
                        CreateBoundLine(new Point3d(dH, 0.0, rPosition.Z), new Point3d(dRH, -_dWR, rPosition.Z), acObjIdColl); //Rand2
                        CreateBoundLine(new Point3d(dRH, -_dWR, rPosition.Z), new Point3d(0.0, -_dWR, rPosition.Z), acObjIdColl); //Rand3
                    }
                    // The hatch is built only after all boundary lines exist, because it consumes
                    // their ids as its loop.
                    AddHatch(acObjIdColl);
                    // Receives the constructor arguments, which are the same values as _dWL and
                    // _dWR.
                    SetAttribute(dWL, dWR);

                    // Releases write access that is no longer needed before the nested transaction
                    // commits.
                    _blocktable.DowngradeOpen();
                    _newBlockTableRecord.DowngradeOpen();
                }
                // Commits whether a new definition was built or an existing one was found.
                m_Act_Trans_Block.Commit();
            }

            //Exist block define
            _newBlockTableRecord = ExistBlock(blockName, m_Act_Trans);
            if (_blocktable[_newBlockTableRecord.Name].GetObject(OpenMode.ForRead) is BlockTableRecord id)
            {
                //insert block
                using BlockReference acBlkRef = new BlockReference(rPosition, id.ObjectId);
                // Applies a zero rotation about rPosition; the actual orientation comes from the
                // Rotation set on the next line.
                acBlkRef.TransformBy(Matrix3d.Rotation(0.0, Vector3d.ZAxis, rPosition));
                acBlkRef.Rotation = dAngle;
                acBlkRef.SetDatabaseDefaults();
                // Any exception from assigning the configured layer is ignored, leaving the layer
                // chosen by SetDatabaseDefaults.
                try
                {
                    acBlkRef.Layer = Properties.Settings.Default.Layer;
                }
                catch { }
                // The reference must be in model space and in the transaction before attribute
                // references can be appended to it.
                _modelTableRecord.AppendEntity(acBlkRef);
                m_Act_Trans.AddNewlyCreatedDBObject(acBlkRef, true);

                // Creates one attribute reference for each non-constant attribute definition in
                // the block, in the record's own order.
                foreach (ObjectId idChild in id)
                {

                    if (idChild.GetObject(OpenMode.ForWrite) is AttributeDefinition acAttDef)
                    {
                        // Constant definitions are shown from the definition itself and need no
                        // reference.
                        if (acAttDef == null || acAttDef.Constant) continue;
                        using (AttributeReference subAtt = new AttributeReference())
                        {
                            // The definition is copied through the block transform first; the tag
                            // then decides the text, and for most tags Position is replaced by the
                            // fixed point given here. BREITE, CROSSL and CROSSR keep the copied
                            // position and take the current text height dTextH.
                            switch (acAttDef.Tag)
                            {
                                case "ACHSE":
                                    subAtt.SetAttributeFromBlock(acAttDef, acBlkRef.BlockTransform);
                                    subAtt.Position = new Point3d(0.4, 0.0, 0.0);
                                    subAtt.TextString = _AlignmentName; break;
                                case "STATION":
                                    subAtt.SetAttributeFromBlock(acAttDef, acBlkRef.BlockTransform);
                                    subAtt.Position = new Point3d(0.1, 0.0, 0.0);
                                    // The station is formatted with the chosen decimal separator,
                                    // e.g. 1234.5 becomes "1234,5" for the comma delimiter.
                                    subAtt.TextString = Convert.ToString(_oStationData.m_dStation, _numberFormatInfo); break;
                                case "TYP":
                                    subAtt.SetAttributeFromBlock(acAttDef, acBlkRef.BlockTransform);
                                    subAtt.Position = new Point3d(0.2, 0.0, 0.0);
                                    subAtt.TextString = _oStationData.m_sTyp; break;
                                case "CODE":
                                    subAtt.SetAttributeFromBlock(acAttDef, acBlkRef.BlockTransform);
                                    subAtt.Position = new Point3d(0.3, 0.0, 0.0);
                                    subAtt.TextString = _CodeName; break;
                                case "LAYER":
                                    subAtt.SetAttributeFromBlock(acAttDef, acBlkRef.BlockTransform);
                                    subAtt.Position = new Point3d(0.1, 0.0, 0.0);
                                    subAtt.TextString = Properties.Settings.Default.Layer; break;
                                case "DWL":
                                    subAtt.SetAttributeFromBlock(acAttDef, acBlkRef.BlockTransform);
                                    // No TextString is set here, so the value is whatever
                                    // SetAttributeFromBlock copied from the definition.
                                    subAtt.Position = new Point3d(0.1, 0.0, 0.0); break;
                                case "DWR":
                                    subAtt.SetAttributeFromBlock(acAttDef, acBlkRef.BlockTransform);
                                    subAtt.Position = new Point3d(0.1, 0.0, 0.0);
                                    subAtt.TextString = _dWR.ToString(_numberFormatInfo); break;
                                case "DH":
                                    subAtt.SetAttributeFromBlock(acAttDef, acBlkRef.BlockTransform);
                                    subAtt.Position = new Point3d(0.1, 0.0, 0.0);
                                    subAtt.TextString = dH.ToString(_numberFormatInfo); break;
                                case "DLH":
                                    subAtt.SetAttributeFromBlock(acAttDef, acBlkRef.BlockTransform);
                                    subAtt.Position = new Point3d(0.1, 0.0, 0.0);
                                    subAtt.TextString = dLH.ToString(_numberFormatInfo); break;
                                case "DRH":
                                    subAtt.SetAttributeFromBlock(acAttDef, acBlkRef.BlockTransform);
                                    subAtt.Position = new Point3d(0.1, 0.0, 0.0);
                                    subAtt.TextString = dRH.ToString(_numberFormatInfo); break;
                                case "BREITE":
                                    subAtt.SetAttributeFromBlock(acAttDef, acBlkRef.BlockTransform);
                                    subAtt.Height = dTextH;
                                    break;
                                case "CROSSL":
                                    // Mirrors SetAttribute, which defines CROSSL only when the
                                    // left width is at least 0.1. Below that, the reference is
                                    // still appended, but without copying the definition.
                                    if (dWL < 0.1) break;
                                    subAtt.SetAttributeFromBlock(acAttDef, acBlkRef.BlockTransform);
                                    subAtt.Height = dTextH;
                                    break;
                                case "CROSSR":
                                    if (dWR < 0.1) break;
                                    subAtt.SetAttributeFromBlock(acAttDef, acBlkRef.BlockTransform);
                                    subAtt.Height = dTextH;
                                    break;
                                // Tags not listed get an empty reference without copying any
                                // definition properties.
                                default:
                                    subAtt.TextString = string.Empty; break;
                            }
                            // Marks the reference non-annotative and then adds every annotation
                            // scale context of the active drawing through the internal
                            // ObjectContexts API.
                            subAtt.Annotative = AnnotativeStates.False;
                            foreach (ObjectContext context in Application.DocumentManager.MdiActiveDocument.Database.ObjectContextManager.GetContextCollection("ACDB_ANNOTATIONSCALES"))
                            {
                                Autodesk.AutoCAD.Internal.ObjectContexts.AddContext(subAtt, context);
                            }
                            // Appending to the reference's collection and registering with the
                            // same transaction makes the attribute belong to acBlkRef.
                            acBlkRef.AttributeCollection.AppendAttribute(subAtt);
                            m_Act_Trans.AddNewlyCreatedDBObject(subAtt, true);
                        }
                    }
                }
                // Refreshes anonymous block references in model space after the insertion.
                _modelTableRecord.UpdateAnonymousBlocks();
            }
        }
        /// <summary>
        /// Walks the active drawing's block table and returns the first non-anonymous, non-layout
        /// record whose name contains sourceName and whose attribute defaults match the current
        /// values. Returns null when none matches. Tags other than the six checked, and tags a
        /// record lacks, do not affect the match.
        /// </summary>
        private BlockTableRecord ExistBlock(string sourceName, Transaction trans)
        {
            foreach (ObjectId blkId in (BlockTable)trans.GetObject(Application.DocumentManager.MdiActiveDocument.Database.BlockTableId, OpenMode.ForRead))
            {
                BlockTableRecord currentRecord = (BlockTableRecord)trans.GetObject(blkId, OpenMode.ForRead, false);
                if (!currentRecord.IsAnonymous
                && !currentRecord.IsLayout
                && currentRecord.Name.Contains(sourceName))
                {
                    bool isGoodBlock = true;
                    //check union insert point and attributes
                    foreach (ObjectId idChild in currentRecord)
                    {

                        // Child entities are opened through the database's top transaction rather
                        // than through trans.
                        if (idChild.GetObject(OpenMode.ForWrite) is AttributeDefinition acAttDef)
                        {
                            if (acAttDef == null || acAttDef.Constant) continue;
                            // A LAYER default must equal the configured layer exactly; numeric
                            // defaults are compared with a tolerance by IsEqualAttribute.
                            switch (acAttDef.Tag)
                            {
                                case "LAYER":
                                    if (acAttDef.TextString.Equals(Properties.Settings.Default.Layer)) break;
                                    isGoodBlock = false;
                                    break;
                                case "DWL":
                                    if (IsEqualAttribute(acAttDef.TextString, _dWL)) break;
                                    isGoodBlock = false;
                                    break;
                                case "DWR":
                                    if (IsEqualAttribute(acAttDef.TextString, _dWR)) break;
                                    isGoodBlock = false;
                                    break;
                                case "DH":
                                    if (IsEqualAttribute(acAttDef.TextString, dH)) break;
                                    isGoodBlock = false;
                                    break;
                                case "DLH":
                                    if (IsEqualAttribute(acAttDef.TextString, dLH)) break;
                                    isGoodBlock = false;
                                    break;
                                case "DRH":
                                    if (IsEqualAttribute(acAttDef.TextString, dRH)) break;
                                    isGoodBlock = false;
                                    break;

                            }
                        }
                    }
                    // A qualifying record is returned without being disposed, so the caller can
                    // use it.
                    if (isGoodBlock) return currentRecord;
                }
                // Records that are skipped or rejected are disposed before the next one is
                // examined.
                currentRecord.Dispose();
            }
            return null;
        }
        /// <summary>
        /// Parses an attribute text that may use "." or "," as its decimal separator and checks
        /// that it lies within 0.001 of dd. For example, "0.075" becomes "0,075", parses to 0.075
        /// and matches 0.0754. Unparsable text yields false.
        /// </summary>
        private bool IsEqualAttribute(string tag, double dd)
        {
            try
            {
                // All dots become commas so that both Delimiter choices parse with the single
                // comma format below.
                string stagValue = tag.Replace(".", ",");
                NumberFormatInfo format = new NumberFormatInfo
                {
                    NumberDecimalSeparator = ","
                };
                try
                {
                    //To convert
                    double h = Convert.ToDouble(stagValue, format);
                    if (Math.Abs(dd - h) < 0.001)
                    {
                        return true;
                    }
                }
                catch (FormatException ex)
                {
                    int ierr = ex.HResult;
                }
            }
            catch { }
            return false;
        }
        /// <summary>
        /// Sets dH, dLH and dRH from the side heights dCrossL_H and dCrossR_H. The minimum height
        /// starts at 0.02 and drops to 0.001 when the slopes alone already exceed 0.02. The later
        /// zero-width blocks override the two-sided results, and if both widths are 0.0, the _dWR
        /// block runs last and wins.
        /// </summary>
        private void Calculate()
        {

            //Calculation wedge
            double dLHHmin = 0.02;
            // Start value for every case that the branches below leave untouched.
            dH = dLHHmin;
            dLH = dLHHmin;
            dRH = dLHHmin;

            //Min. height wedge =0.02
            //Cross slope in percent
            dCrossL = Math.Tan(_dAngleL) * 100.0;
            dCrossR = Math.Tan(_dAngleR) * 100.0;
            // Signed height over each side's full width, scaled by the configured factor; the sign
            // of the angle gives the direction of the slope.
            dCrossL_H = Math.Tan(_dAngleL) * _dWL * Properties.Settings.Default.Ueberhoehung;
            dCrossR_H = Math.Tan(_dAngleR) * _dWR * Properties.Settings.Default.Ueberhoehung;

            // The minimum drops to 0.001 when both side heights exceed 0.02, or when one width is
            // zero and the other side exceeds 0.02. For example, 0.075 and −0.075 trigger it.
            if ((Math.Abs(dCrossL_H) > dLHHmin && Math.Abs(dCrossR_H) > dLHHmin) || (_dWL.Equals(0.0) && Math.Abs(dCrossR_H) > dLHHmin) || (_dWR.Equals(0.0) && Math.Abs(dCrossL_H) > dLHHmin)) dLHHmin = 0.001;

            //Possibility1: Left and right there is cross slope with dH=min
            //Possibility2: Left or right there is a cross slope with dH!=min
            //Possibility3: Left or right there is no cross slope, than dH=dCrossR or dH=dCrossL
            //Possibility4: No cross slope at all... dH=min, dLH=min, dRH=min

            if (!_dWL.Equals(0.0) && !_dWR.Equals(0.0))
            {
                //Possibility1               
                if ((Math.Abs(dCrossL_H) < dLHHmin) || (Math.Abs(dCrossR_H) < dLHHmin))
                {
                    // These four ifs are independent, so when both side heights are below the
                    // minimum several can run and the last one wins. Example with a minimum of
                    // 0.02, left 0.01 and right −0.06: dH = dLH = 0.08 and dRH = 0.03.
                    if (Math.Abs(dCrossL_H) < dLHHmin && dCrossR_H < 0.0)
                    {
                        dH = dLHHmin + Math.Abs(dCrossR_H);
                        dLH = dH;
                        dRH = dLHHmin + dCrossL_H;
                    }
                    // Right side rises: the axis stays at the minimum and the right edge is lifted
                    // by the right height.
                    if (Math.Abs(dCrossL_H) < dLHHmin && dCrossR_H > 0.0)
                    {
                        dH = dLHHmin;
                        dLH = dH + dCrossL_H;
                        dRH = dLHHmin + dCrossR_H;
                    }

                    // Mirror of the first case with the sides swapped: the left side falls, so the
                    // axis and the right edge are raised by the left height.
                    if (Math.Abs(dCrossR_H) < dLHHmin && dCrossL_H < 0.0)
                    {
                        dH = dLHHmin + Math.Abs(dCrossL_H);
                        dLH = dLHHmin + dCrossR_H;
                        dRH = dH;
                    }
                    // Left side rises: the axis stays at the minimum and the left edge is lifted
                    // by the absolute left height.
                    if (Math.Abs(dCrossR_H) < dLHHmin && dCrossL_H > 0.0)
                    {
                        dH = dLHHmin;
                        dLH = dLHHmin + Math.Abs(dCrossL_H);
                        dRH = dH + dCrossR_H;
                    }


                }
                else
                {
                    //Possibility2
                    dH = Math.Min(Math.Abs(dCrossL_H), Math.Abs(dCrossR_H));
                    // Here dH is the smaller absolute side height, and each edge is dH plus its
                    // signed height, but at least the minimum. Example with 0.075 and −0.075: dH =
                    // 0.075, dLH = 0.15 and dRH = 0.001.
                    dLH = Math.Max(dLHHmin, (dH + dCrossL_H));
                    dRH = Math.Max(dLHHmin, (dH + dCrossR_H));
                    // If both edges lie above the axis, the axis drops to the minimum. Example
                    // with 0.06 and 0.06: the values first become 0.06, 0.12 and 0.12, then 0.001,
                    // 0.061 and 0.061.
                    if (dH < dLH && dH < dRH)
                    {
                        dH = dLHHmin;
                        dLH = dLHHmin + dCrossL_H;
                        dRH = dLHHmin + dCrossR_H;
                    }
                }
            }
            // With no left side, all heights reset. A slope percent of at least the minimum raises
            // the right edge, and a negative percent raises the axis instead. Example with width 3
            // and tan 0.03: dRH = 0.09 and dH = dLH = 0.001.
            if (_dWL.Equals(0.0))
            {
                dH = dLHHmin;
                dLH = dLHHmin;
                dRH = dLHHmin;
                // This compares the slope in percent against the minimum height; percent values
                // from 0 up to the minimum leave all three heights at the minimum.
                if (dCrossR >= dLHHmin)
                {
                    dH = dLHHmin;
                    dRH = Math.Abs(dCrossR_H);
                }
                if (dCrossR < 0.0)
                {
                    dH = Math.Abs(dCrossR_H);
                    dRH = dLHHmin;
                }

            }
            // Mirror for a missing right side. Unlike the left case, the second test is against
            // the minimum rather than 0.0, so every percent takes one of the two branches.
            if (_dWR.Equals(0.0))
            {
                dH = dLHHmin;
                dLH = dLHHmin;
                dRH = dLHHmin;
                if (dCrossL >= dLHHmin)
                {
                    dH = dLHHmin;
                    dLH = Math.Abs(dCrossL_H);
                }

                if (dCrossL < dLHHmin)
                {
                    dH = Math.Abs(dCrossL_H);
                    dLH = dLHHmin;
                }
            }
        }

        /// <summary>
        /// Adds one line on the configured layer to the definition being built and records its id
        /// for the hatch loop. The line is registered with the nested block transaction, so this
        /// may only be called while that transaction is open.
        /// </summary>
        private void CreateBoundLine(Point3d p1, Point3d p2, ObjectIdCollection acObjIdColl)
        {
            using (Line acLine = new Line(p1, p2))
            {
                acLine.SetDatabaseDefaults();
                acLine.Visible = true;
                try
                {
                    acLine.Layer = Properties.Settings.Default.Layer;
                }
                catch { }
                _newBlockTableRecord.AppendEntity(acLine);
                m_Act_Trans_Block.AddNewlyCreatedDBObject((DBObject)acLine, true);
                _newBlockTableRecord.UpdateAnonymousBlocks();
                // The ObjectId is valid once the line has been appended; the id remains usable
                // after the managed wrapper is disposed at the end of the using block.
                acObjIdColl.Add(acLine.ObjectId);
            }
        }
        /// <summary>
        /// Adds an MText on the configured layer to _newBlockTableRecord and registers it with the
        /// outer transaction m_Act_Trans, not the block transaction.
        /// </summary>
        private void CreateMText(Point3d p1, ObjectId idtext, string textstring, double dTextH, double dAngle)
        {
            using MText mtext = new MText()
            {
                TextStyleId = idtext,
                Contents = textstring,
                Height = dTextH,
                Location = p1,
                Rotation = dAngle
            };
            // Style and height are assigned again after SetDatabaseDefaults so that the defaults
            // do not replace them.
            mtext.SetDatabaseDefaults();
            mtext.TextStyleId = idtext;
            mtext.Height = dTextH;
            mtext.Visible = true;
            try
            {
                mtext.Layer = Properties.Settings.Default.Layer;
            }
            catch { }
            _newBlockTableRecord.AppendEntity(mtext);
            m_Act_Trans.AddNewlyCreatedDBObject(mtext, true);
            _newBlockTableRecord.UpdateAnonymousBlocks();
        }
        /// <summary>
        /// Fills the outline given by the collected line ids with a SOLID associative hatch in the
        /// definition being built.
        /// </summary>
        public void AddHatch(ObjectIdCollection acObjIdColl)
        {
            using Hatch acHatch = new Hatch();
            // The hatch is added to the record and the transaction before becoming associative and
            // getting its loop, since associativity with the boundary lines needs a hatch that is
            // already in the database.
            _newBlockTableRecord.AppendEntity(acHatch);
            m_Act_Trans_Block.AddNewlyCreatedDBObject(acHatch, true);
            acHatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
            acHatch.Associative = true;
            // All ids form one outermost loop, so the lines must describe a single closed chain.
            acHatch.AppendLoop(HatchLoopTypes.Outermost, acObjIdColl);
            acHatch.EvaluateHatch(true);
        }

        /// <summary>
        /// Adds an attribute definition to the definition being built, with sValue as both prompt
        /// and default text. AlignmentPoint is set to the same point because justified, non-left
        /// text is placed by its alignment point.
        /// </summary>
        private void SetNetAttributs(string name, string sValue,
           AttachmentPoint justify, double height, Point3d point, double rotation, ObjectId txtid)
        {
            AttributeDefinition acAtt = new AttributeDefinition(point, sValue, name, sValue, txtid)
            {
                Rotation = rotation,
                TextString = sValue,
                Height = height,
                Annotative = AnnotativeStates.False,
                Justify = justify,
                AlignmentPoint = point
            };
            // Style and height are assigned again after SetDatabaseDefaults so that the defaults
            // do not replace them.
            acAtt.SetDatabaseDefaults();
            acAtt.TextStyleId = txtid;
            acAtt.Height = height;
            acAtt.Layer = Properties.Settings.Default.Layer;
            _newBlockTableRecord.AppendEntity(acAtt);
            m_Act_Trans_Block.AddNewlyCreatedDBObject(acAtt, true);
        }
        /// <summary>
        /// Writes the block's attribute definitions in two groups. Tiny 0.0001-high attributes
        /// store identifying values that ExistBlock later compares. Visible labels are the width
        /// (BREITE) and the cross slopes (CROSSL and CROSSR). The label positions come from the
        /// computed heights, so Calculate must have run first.
        /// </summary>
        private void SetAttribute(double dWL, double dWR)
        {
            ObjectId acTextStyleTable;
            double dTextH = Properties.Settings.Default.TextHeight / (double)Application.GetSystemVariable("CANNOSCALEVALUE");
            double cPosx;
            double cPosY;
            acTextStyleTable = GetTextStyle();
            // The stored values sit at small X offsets on the axis and are rotated by 90°; at a
            // height of 0.0001 they are practically invisible. DRH and LAYER share the same point.
            SetNetAttributs("ACHSE", "", AttachmentPoint.BottomCenter, 0.0001, new Point3d(0.040, 0.0, 0.0), Math.PI / 2.0, acTextStyleTable);
            SetNetAttributs("STATION", "", AttachmentPoint.BottomCenter, 0.0001, new Point3d(0.030, 0.0, 0.0), Math.PI / 2.0, acTextStyleTable);
            SetNetAttributs("TYP", "", AttachmentPoint.BottomCenter, 0.0001, new Point3d(0.020, 0.0, 0.0), Math.PI / 2.0, acTextStyleTable);
            SetNetAttributs("CODE", "", AttachmentPoint.BottomCenter, 0.0001, new Point3d(0.010, 0.0, 0.0), Math.PI / 2.0, acTextStyleTable);
            SetNetAttributs("DWL", _dWL.ToString(_numberFormatInfo), AttachmentPoint.BottomCenter, 0.0001, new Point3d(0.050, 0.0, 0.0), Math.PI / 2.0, acTextStyleTable);
            SetNetAttributs("DWR", _dWR.ToString(_numberFormatInfo), AttachmentPoint.BottomCenter, 0.0001, new Point3d(0.060, 0.0, 0.0), Math.PI / 2.0, acTextStyleTable);
            SetNetAttributs("DH", dH.ToString(_numberFormatInfo), AttachmentPoint.BottomCenter, 0.0001, new Point3d(0.070, 0.0, 0.0), Math.PI / 2.0, acTextStyleTable);
            SetNetAttributs("DLH", dLH.ToString(_numberFormatInfo), AttachmentPoint.BottomCenter, 0.0001, new Point3d(0.080, 0.0, 0.0), Math.PI / 2.0, acTextStyleTable);
            SetNetAttributs("DRH", dRH.ToString(_numberFormatInfo), AttachmentPoint.BottomCenter, 0.0001, new Point3d(0.090, 0.0, 0.0), Math.PI / 2.0, acTextStyleTable);
            SetNetAttributs("LAYER", Properties.Settings.Default.Layer, AttachmentPoint.BottomCenter, 0.0001, new Point3d(0.090, 0.0, 0.0), Math.PI / 2.0, acTextStyleTable);
            string sText = "";
            // When DrawWidth is off, BREITE is still defined, but with empty text.
            if (Properties.Settings.Default.DrawWidth)
            {
                sText = GetBlockString(_dWidth, Properties.Settings.Default.DecimalPlacesWidht, _numberFormatInfo);
            }

            // The width label sits just outside the X = 0 edge, one third of a text height away.
            cPosx = -dTextH / 3.0;
            // Midway between the edges at +dWL and −dWR; for example, 3 and 2 give Y = 0.5.
            cPosY = (dWL - dWR) / 2.0;
            SetNetAttributs("BREITE", sText, AttachmentPoint.TopCenter, dTextH, new Point3d(cPosx, cPosY, 0.0), -Math.PI / 2.0, acTextStyleTable);

            // When both sides are at least 0.1 wide and the two percent slopes cancel within
            // 0.001, one CROSSL label is used and CROSSR is not defined at all.
            if (_dWL >= 0.1 && _dWR >= 0.1 && Math.Abs(dCrossL + dCrossR) < 0.001)
            {
                // X is the average of the two side-edge midpoints and Y is half the midpoint
                // between the edge centres.
                cPosx = (Math.Abs(dH + dLH) / 2.0 + Math.Abs(dH + dRH) / 2.0) / 2.0;
                cPosY = ((dWL / 2.0) - (dWR / 2.0)) / 2.0;
                sText = GetBlockString(Math.Abs(dCrossL), Properties.Settings.Default.DecimalPlacesSlope, _numberFormatInfo) + "%";

                // Rotates the label to follow the slanted edge from (dH,0) to (dLH,WL); the extra
                // −90° matches the block's axis layout. Example with a rise of 0.075 over 3: the
                // slope angle is about −0.025 rad.
                double dAngle = -Math.Atan((dLH - dH) / _dWL);
                SetNetAttributs("CROSSL", sText, AttachmentPoint.BottomCenter, dTextH, new Point3d(cPosx, cPosY, 0.0), dAngle - Math.PI / 2.0, acTextStyleTable);

            }
            else
            {
                // A side narrower than 0.1 gets no slope label.
                if (_dWL >= 0.1)
                {
                    // Midpoint of the left slanted edge, from (dH,0) to (dLH,WL).
                    cPosx = Math.Abs(dH + dLH) / 2.0;
                    cPosY = _dWL / 2.0;
                    sText = GetBlockString(Math.Abs(dCrossL), Properties.Settings.Default.DecimalPlacesSlope, _numberFormatInfo) + "%";
                    double dAngle = -Math.Atan((dLH - dH) / _dWL);
                    SetNetAttributs("CROSSL", sText, AttachmentPoint.BottomCenter, dTextH, new Point3d(cPosx, cPosY, 0.0), dAngle - Math.PI / 2.0, acTextStyleTable);

                }
                // Same rule for the right side, whose slanted edge runs from (dH,0) to (dRH,−WR).
                if (_dWR >= 0.1)
                {
                    cPosx = Math.Abs(dH + dRH) / 2.0;
                    cPosY = -_dWR / 2.0;
                    sText = GetBlockString(Math.Abs(dCrossR), Properties.Settings.Default.DecimalPlacesSlope, _numberFormatInfo) + "%";
                    // The sign is the opposite of the left side because the right edge lies in −Y.
                    double dAngle = Math.Atan((dRH - dH) / _dWR);
                    SetNetAttributs("CROSSR", sText, AttachmentPoint.BottomCenter, dTextH, new Point3d(cPosx, cPosY, 0.0), dAngle - Math.PI / 2.0, acTextStyleTable);
                }

            }

        }
        /// <summary>
        /// Formats value with exactly count decimals using the given separator. For example, 2.5
        /// with count 2 and a comma separator gives "2,50".
        /// </summary>
        private string GetBlockString(double value, int count, NumberFormatInfo format)
        {
            string sCount = "";
            // Builds count zero placeholders for the fractional part of the format string.
            for (int i = 0; i < count; i++)
            {
                sCount += "0";
            }
            // Rounds first, using Math.Round's default midpoint rule, and then pads with the zero
            // placeholders.
            return Math.Round(value, count).ToString("0." + sCount, format);

        }
        /// <summary>
        /// Erases the block references that carry attribute sAttributName equal to the alignment's
        /// name, optionally only those whose STATION lies within station1..station2 inclusive.
        /// Definitions left with no direct references are erased too. Any exception ends the whole
        /// pass without being reported.
        /// </summary>
        public static void Delete_Alignment_BlockReference(string sBlockName, Alignment alignment, string sAttributName, Transaction tm, bool isstation, double station1, double station2)
        {
            string strAlignmentName = alignment.Name;

            double dSAttribValue = 0.0;
            try
            {
                // Returns at once if the block table cannot be obtained as a BlockTable.
                if (tm.GetObject(Application.DocumentManager.MdiActiveDocument.Database.BlockTableId, OpenMode.ForRead) is not BlockTable blockTable)
                {
                    return;
                }
                foreach (ObjectId objectId in blockTable)
                {
                    // Every record whose name contains sBlockName is opened for write, so its
                    // definition can be erased at the end.
                    if (tm.GetObject(objectId, OpenMode.ForWrite) is BlockTableRecord blockTableRecord && blockTableRecord.Name.Contains(sBlockName))
                    {
                        // Dynamic blocks are skipped entirely.
                        if (!blockTableRecord.IsDynamicBlock)
                        {
                            // Only direct references are returned (directOnly true), and
                            // forceValidity is false.
                            ObjectIdCollection blockReferenceIds = blockTableRecord.GetBlockReferenceIds(true, false);
                            if (blockReferenceIds != null && blockReferenceIds.Count >= 0)
                            {
                                foreach (ObjectId objectId2 in blockReferenceIds)
                                {
                                    //Get the block reference from the object id
                                    BlockReference blockReference = (BlockReference)tm.GetObject(objectId2, OpenMode.ForWrite);
                                    // Here flag marks a matching alignment name; isCorrectblock
                                    // starts true and is cleared only when a STATION attribute
                                    // exists, isstation is set and the station is outside the
                                    // range.
                                    bool flag = false;
                                    bool isCorrectblock = true;
                                    foreach (ObjectId objectId3 in blockReference.AttributeCollection)
                                    {
                                        AttributeReference attributeReference = (AttributeReference)tm.GetObject(objectId3, OpenMode.ForRead);
                                        // Tag and alignment name must match exactly, including
                                        // letter case.
                                        if (attributeReference.Tag.Equals(sAttributName) && attributeReference.TextString.Equals(strAlignmentName))
                                        {
                                            flag = true;
                                        }
                                        //check station
                                        if (attributeReference.Tag.Equals("STATION"))
                                        {
                                            // Without the station filter, the STATION value is
                                            // ignored and any reference with a matching alignment
                                            // name is erased.
                                            if (isstation)
                                            {
                                                isCorrectblock = false;
                                                try
                                                {
                                                    // Dots and commas are both accepted, as in
                                                    // IsEqualAttribute; for example, "150.5" parses to
                                                    // 150.5, which lies within 100..200.
                                                    string atagValue = attributeReference.TextString.Replace(".", ",");
                                                    NumberFormatInfo format = new NumberFormatInfo
                                                    {
                                                        NumberDecimalSeparator = ","
                                                    };
                                                    try
                                                    {
                                                        //To convert
                                                        dSAttribValue = Convert.ToDouble(atagValue, format);
                                                        // Both bounds are inclusive, and text that cannot be
                                                        // parsed leaves the reference unerased.
                                                        if (dSAttribValue >= station1 && dSAttribValue <= station2)
                                                        { isCorrectblock = true; }
                                                    }
                                                    catch (FormatException ex)
                                                    {
                                                        int ierr = ex.HResult;
                                                    }
                                                }
                                                catch { }
                                            }
                                        }
                                    }
                                    // A reference whose alignment attribute does not match is left
                                    // untouched, whatever its station.
                                    if (!flag) continue;
                                    if (isCorrectblock)
                                    { blockReference.Erase(); }

                                }
                                // The reference ids are fetched again after erasing, to decide
                                // whether the definition is still in use.
                                blockReferenceIds = blockTableRecord.GetBlockReferenceIds(true, false);
                                if (blockReferenceIds == null || blockReferenceIds.Count <= 0)
                                {
                                    // The definition is erased only when no reference ids remain
                                    // and the record is open for write.
                                    if (blockTableRecord.IsWriteEnabled)
                                    {
                                        blockTableRecord.Erase();
                                    }
                                }
                            }
                        }

                    }
                }
            }
            catch { }
        }
    }
}
