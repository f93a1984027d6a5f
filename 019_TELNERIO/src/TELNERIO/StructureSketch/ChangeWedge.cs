/*
 * Resizes the attribute text of the Wedge, WedgeL and WedgeR blocks that belong to Civil 3D
 * alignments, within one transaction. ChangeWedgeHeight reads the current annotation scale and
 * derives the height from the TextHeight setting. For every alignment in the active document it
 * then calls ChangeHeight_BlockReference once per block name. That method scans the block table,
 * finds references of the named block, reaching dynamic blocks through their anonymous
 * definitions, and changes the attribute heights of those whose ACHSE attribute equals the
 * alignment name.
 */
#region Using directives

using System;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

#endregion

namespace TELNERIO.StructureSketch
{
    public class ChangeWedge
    {
        // Die Bemaßungsvorlage Text ändern
        public static void ChangeWedgeHeight()
        {
            // The current annotation scale is also stored in the CannoScale setting; only the
            // in-memory setting value changes, because Save is not called.
            Properties.Settings.Default.CannoScale = (double)(Application.GetSystemVariable("CANNOSCALEVALUE"));
            using (Transaction m_tm = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                // The height is TextHeight divided by CANNOSCALEVALUE; for example, a TextHeight
                // of 2.5 with a scale value of 0.5 gives 5.
                double wdg_height = Properties.Settings.Default.TextHeight / (double)(Application.GetSystemVariable("CANNOSCALEVALUE"));

                // Each alignment triggers three full scans of the block table, one per wedge block
                // name, so the work grows with the number of alignments times the number of
                // blocks.
                foreach (ObjectId item2 in CivilApplication.ActiveDocument.GetAlignmentIds())
                {
                    Alignment m_align = m_tm.GetObject(item2, OpenMode.ForRead) as Alignment;

                    // The ACHSE attribute ties a wedge reference to an alignment: only references
                    // whose ACHSE text equals this alignment's name are changed.
                    ChangeHeight_BlockReference("Wedge", m_align.Name, "ACHSE", m_tm, wdg_height);
                    ChangeHeight_BlockReference("WedgeL", m_align.Name, "ACHSE", m_tm, wdg_height);
                    ChangeHeight_BlockReference("WedgeR", m_align.Name, "ACHSE", m_tm, wdg_height);
                }

                // Commit runs only if every call returned normally; an exception leaves the using
                // block, and the transaction is disposed without saving any heights.
                m_tm.Commit();
            }
        }

        /// <summary>
        /// Sets dHeight on every attribute of each reference of block sBlockName that carries the
        /// attribute sAttributName with exactly the alignment name. The comparison is
        /// case-sensitive. An exception reaches the caller, whose transaction then ends without commit.
        /// </summary>
        public static void ChangeHeight_BlockReference(string sBlockName, string sAlignmentName, string sAttributName, Transaction tm, double dHeight)
        {
            try
            {
                if (tm.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForRead) is BlockTable m_bt)
                {
                    foreach (ObjectId item in m_bt)
                    {
                        if (tm.GetObject(item, OpenMode.ForWrite) is BlockTableRecord m_rc)
                        {
                            // The name must match exactly and case-sensitively; unlike the
                            // structure sketch search, a substring is not accepted.
                            if (m_rc.Name.Equals(sBlockName))
                            {
                                if (!m_rc.IsDynamicBlock)
                                {
                                    ObjectIdCollection _bcol = m_rc.GetBlockReferenceIds(true, false);
                                    foreach (ObjectId item3 in _bcol)
                                    {
                                        BlockReference m_br = (BlockReference)tm.GetObject(item3, OpenMode.ForWrite);
                                        // bIsIt becomes true if any attribute matches; the heights
                                        // are set in a separate second pass, so attributes that
                                        // come before the ACHSE attribute are resized too.
                                        bool bIsIt = false;
                                        foreach (ObjectId item2 in m_br.AttributeCollection)
                                        {
                                            AttributeReference m_ar = (AttributeReference)tm.GetObject(item2, OpenMode.ForRead);
                                            if (m_ar.Tag.Equals(sAttributName) && m_ar.TextString.Equals(sAlignmentName))
                                            {
                                                bIsIt = true;
                                            }
                                        }
                                        if (bIsIt)
                                        {
                                            foreach (ObjectId item2 in m_br.AttributeCollection)
                                            {
                                                AttributeReference m_ar = (AttributeReference)tm.GetObject(item2, OpenMode.ForWrite);
                                                // Every attribute of a matching reference gets
                                                // dHeight, not only the ACHSE attribute.
                                                m_ar.Height = dHeight;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Der Wedge ist ein anonymer dynamischer Block und muss gesondert behandelt werden
                                    ObjectIdCollection _bcol = m_rc.GetAnonymousBlockIds();

                                    // References to a dynamic block point to anonymous copies of
                                    // its definition, so each anonymous record is opened and its
                                    // own references are searched.
                                    foreach (ObjectId item2 in _bcol)
                                    {
                                        ObjectIdCollection _bcol2 = ((BlockTableRecord)tm.GetObject(item2,
                                            OpenMode.ForWrite)).GetBlockReferenceIds(true, true);
                                        foreach (ObjectId item3 in _bcol2)
                                        {
                                            BlockReference m_br = (BlockReference)tm.GetObject(item3, OpenMode.ForWrite);
                                            bool bIsIt = false;
                                            foreach (ObjectId item4 in m_br.AttributeCollection)
                                            {
                                                AttributeReference m_ar = (AttributeReference)tm.GetObject(item4, OpenMode.ForRead);
                                                if (m_ar.Tag.Equals(sAttributName) && m_ar.TextString.Equals(sAlignmentName))
                                                {
                                                    bIsIt = true;
                                                }
                                            }
                                            if (bIsIt)
                                            {
                                                foreach (ObjectId item4 in m_br.AttributeCollection)
                                                {
                                                    AttributeReference m_ar = (AttributeReference)tm.GetObject(item4, OpenMode.ForWrite);
                                                    m_ar.Height = dHeight;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { throw; }
        }
    }
}
