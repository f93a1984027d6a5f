/*
 * Resizes and reworks the attributes of wedge block references tied to Civil 3D alignments.
 * ChangeWedgeHeight reads the current annotation scale value and derives one text height from the
 * stored TextHeight setting. It then calls ChangeHeight_BlockReference for each alignment and each
 * of the three wedge block names, all inside one transaction on the working database.
 * ChangeHeight_BlockReference finds references whose ACHSE attribute holds the alignment name,
 * sets their attributes to a fixed non-annotative height and hides a fixed set of tags. When a
 * paper layout is current, it also replaces the remaining attributes with new copies.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;

namespace TELNERIO.Wedge
{
    public class ChangeWedge
    {
        public static void ChangeWedgeHeight()
        {
            // The scale value is also stored in the settings, and the same system variable is read
            // again below to compute the height.
            Properties.Settings.Default.CannoScale = (double)Application.GetSystemVariable("CANNOSCALEVALUE");


            // The finally block disposes the transaction, which discards every change made in the
            // loop when an exception prevents Commit.
            Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
            try
            {

                //aktueller Maßstab
                double dNenner = (double)Application.GetSystemVariable("CANNOSCALEVALUE");


                // Example: a TextHeight of 2.5 with a scale value of 0.5 gives 5.0, so a smaller
                // scale value yields larger text.
                var dTextHeight = Properties.Settings.Default.TextHeight / dNenner;

                foreach (ObjectId id in CivilApplication.ActiveDocument.GetAlignmentIds())
                {
                    // Each alignment's name is later compared with the text of the ACHSE attribute
                    // in the wedge references.
                    Autodesk.Civil.DatabaseServices.Alignment acAlign = ta.GetObject(id, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Alignment;

                    //Anzeige im Blockreference ändern "Achse"
                    ChangeHeight_BlockReference(Properties.Settings.Default.Wedge, acAlign.Name, "ACHSE", ta, dTextHeight);
                    // The three block-name settings are handled in separate passes, so a reference
                    // whose block name contains more than one of them is processed once per
                    // matching name.
                    ChangeHeight_BlockReference(Properties.Settings.Default.WedgeL, acAlign.Name, "ACHSE", ta, dTextHeight);
                    ChangeHeight_BlockReference(Properties.Settings.Default.WedgeR, acAlign.Name, "ACHSE", ta, dTextHeight);
                }

                ta.Commit();
            }
            finally
            {
                ta?.Dispose();
            }
        }

        /// <summary>
        /// Works only through the caller's transaction. It processes every non-dynamic block
        /// definition whose name contains sBlockName. Both the tag and the alignment text are
        /// compared exactly, case included.
        /// </summary>
        public static void ChangeHeight_BlockReference(string sBlockName, string sAlignmentName, string sAttributName, Transaction tm, double dHeight)
        {
            // A failure inside this method reaches the caller, whose transaction then ends without
            // commit.
            try
            {
                bool bLayoutPaper = false;
                // Any layout name that does not contain MODEL, compared in upper case, counts as
                // paper space and enables the attribute rebuild further down.
                if (!LayoutManager.Current.CurrentLayout.ToUpper().Contains("MODEL"))
                {
                    bLayoutPaper = true;
                }


                //Tabelle holen
                var acBlkTbl = tm.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForRead) as BlockTable;
                if (acBlkTbl == null) return;

                // Each definition is opened for write before its name is tested, and Contains is a
                // substring match, so any name that merely includes sBlockName qualifies.
                foreach (ObjectId id in (SymbolTable)acBlkTbl)
                {
                    BlockTableRecord recordBlock = (BlockTableRecord)tm.GetObject(id, OpenMode.ForWrite);
                    if (recordBlock == null) continue;
                    if (!recordBlock.Name.Contains(sBlockName)) continue;
                    if (recordBlock.IsDynamicBlock) continue;

                    //Wedge-Blöcke
                    foreach (ObjectId objectId in recordBlock.GetBlockReferenceIds(true, false))
                    {
                        // Only direct references are fetched (first argument true), and each is
                        // opened for write because paper layouts append new attributes to it.
                        var blockReference = (BlockReference)tm.GetObject(objectId, OpenMode.ForWrite);

                        //Attribute prüfen
                        bool bAttributOkay = false;
                        foreach (ObjectId objectIdAttribut in blockReference.AttributeCollection)
                        {
                            // Attributes erased by an earlier rebuild in a paper layout stay listed.
                            if (objectIdAttribut.IsErased) continue;
                            var attRef = (AttributeReference)tm.GetObject(objectIdAttribut, OpenMode.ForRead);

                            //bist Du Achse LAYER ?
                            if (attRef.Tag.Equals(sAttributName) && attRef.TextString.Equals(sAlignmentName))
                            {
                                bAttributOkay = true;
                            }
                        }

                        var sAttToKill = new System.Collections.Generic.List<ObjectId>();

                        // A reference without an attribute carrying the given tag and the
                        // alignment name is skipped before any of its attributes is changed.
                        if (!bAttributOkay) continue;

                        foreach (ObjectId objectIdAttribut in blockReference.AttributeCollection)
                        {
                            if (objectIdAttribut.IsErased) continue;
                            var attRefsub = (AttributeReference)tm.GetObject(objectIdAttribut, OpenMode.ForRead);

                            // Every non-erased attribute, including the matching ACHSE one, is
                            // made non-annotative and given the computed height before its tag is
                            // checked.
                            attRefsub.UpgradeOpen();
                            attRefsub.Annotative = AnnotativeStates.False;
                            attRefsub.Height = dHeight; //Textgrösse [m]

                            bool bTodo = true;

                            // Tags listed here are only hidden and keep their text. Any other tag
                            // is collected, but only a paper layout acts on that list.
                            switch (attRefsub.Tag)
                            {
                                case "ACHSE":
                                case "LAYER":
                                case "STATION":
                                case "TYP":
                                case "DWL":
                                case "DWR":
                                case "DLH":
                                case "DRH":
                                case "CODE":
                                case "DH":
                                    //Attribute löschen, die nicht als normaler Text funktionieren (maximale Zeichenzahl im Block)
                                    attRefsub.Visible = false;
                                    bTodo = false;
                                    break;
                            }

                            if (bTodo)
                            {
                                sAttToKill.Add(objectIdAttribut);
                            }
                            attRefsub.DowngradeOpen();
                        }

                        //ändere Attribute im Layout
                        if (bLayoutPaper)
                        {
                            //Attribute löschen und als normalem Text neu erzeugen (Wegen Text in Layout bei ChangeDuplicate)
                            foreach (ObjectId objectIdAttToKill in sAttToKill)
                            {
                                var attRefto_delete =
                                    (AttributeReference)tm.GetObject(objectIdAttToKill, OpenMode.ForWrite);

                                // Only the properties named here are taken over from the old
                                // attribute. The replacement is built from its position, text, tag
                                // and text style.
                                var newBookMark = new AttributeReference(attRefto_delete.Position, attRefto_delete.TextString, attRefto_delete.Tag, attRefto_delete.TextStyleId)
                                {
                                    Visible = true, // (ist bei newBookMark händisch anzschalten)
                                    Rotation = attRefto_delete.Rotation,
                                    Layer = attRefto_delete.Layer,
                                    Annotative = AnnotativeStates.False,
                                    Height = dHeight,
                                    Justify = attRefto_delete.Justify,
                                    AlignmentPoint = attRefto_delete.AlignmentPoint
                                };

                                // SetDatabaseDefaults runs after the initializer, so the layer, style
                                // and height are set again afterwards.
                                newBookMark.SetDatabaseDefaults();
                                newBookMark.Layer = attRefto_delete.Layer;
                                newBookMark.TextStyleId = attRefto_delete.TextStyleId;
                                newBookMark.Height = dHeight;
                                // The copy is attached to the same reference and registered with
                                // the transaction before the old one is erased. The erased id
                                // stays in AttributeCollection, which both loops above skip. On a
                                // later run in a paper layout, the new attributes are collected
                                // and replaced again.
                                blockReference.AttributeCollection.AppendAttribute(newBookMark);
                                tm.AddNewlyCreatedDBObject(newBookMark, true);

                                attRefto_delete.Erase();
                                attRefto_delete.Dispose();
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
