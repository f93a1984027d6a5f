/*
 * Imports checked OKSTRA labels as drawing texts into the given block table record, within the
 * caller's transaction. For each checked text object, the layer and style mapping is saved first
 * if requested. Each linked label is then HTML-decoded and becomes an MText when it contains
 * line-break markup, otherwise a single-line DBText. SetAttachment turns the label's alignment
 * codes into an AutoCAD attachment point used by both kinds, and a label that fails to build is
 * skipped without stopping the rest.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.Mapper;
using Oklabi.NET.Wrapper;
using OKSTRA.Model.OklabiHelper;
using System;
using System.Web;

namespace OKSTRA.Model.Import
{
    public class ImportTexts
    {
        /// <summary>
        /// TableRecord must be open for write and belong to the database of ta, because every
        /// created entity is appended to it and registered with that transaction.
        /// </summary>
        public static void Execute(Transaction ta, ImportModel importModel, BlockTableRecord TableRecord)
        {

            foreach (ImportObject exText in importModel.TextToImport)
            {
                if (exText.IsChecked == true)
                {
                    // The mapping is saved once per checked object, before any of its labels are
                    // built, so it is stored even if every label later fails.
                    SaveToMappingDatabase(exText, importModel);
                    foreach (Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte.Beschriftung vmText in exText.LinkedTextObjects)
                    {
                        // Decoded twice so that doubly escaped markup such as "&amp;lt;br&amp;gt;"
                        // turns into a real "<br>".
                        string mText = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(vmText.Text));
                        if (IsTextWithMultipleLines(mText))
                        {
                            try
                            {
                                MText mt = new MText();
                                mt.SetDatabaseDefaults();
                                mt.Contents = ConvertToC3DContent(mText);
                                mt.Location = vmText.Punktgeometrie.ConvertPoint();
                                mt.LayerId = exText.layerID;
                                mt.Rotation = vmText.Drehwinkel;
                                // Without a Textausgestaltung the MText keeps its database-default
                                // height, width and colour, and SetAttachment falls back to
                                // BottomLeft.
                                if(vmText.Textausgestaltung != null)
                                {
                                    mt.Height = vmText.Textausgestaltung.Hoehe;
                                    mt.Width = vmText.Textausgestaltung.Breite;
                                    mt.ShowBorders = vmText.Textausgestaltung.Kasten;
                                    if (vmText.Textausgestaltung.Schriftfarbe != null)
                                    {
                                        Color c = new Color();
                                        // Convert.ToByte throws for colour components outside 0 to
                                        // 255, and the catch around this block then drops the
                                        // whole text.
                                        c = Color.FromRgb(Convert.ToByte(vmText.Textausgestaltung.Schriftfarbe.Farbwert_rot), Convert.ToByte(vmText.Textausgestaltung.Schriftfarbe.Farbwert_gruen), Convert.ToByte(vmText.Textausgestaltung.Schriftfarbe.Farbwert_blau));
                                        mt.Color = c;
                                    }
                                }
                                mt.Attachment = SetAttachment(vmText.Textausgestaltung);
                                mt.TextStyleId = exText.Style1;

                                // Any errors while building one text are swallowed so the
                                // remaining texts are still imported.
                                TableRecord.AppendEntity(mt);
                                ta.AddNewlyCreatedDBObject(mt, true);
                            }
                            catch { }
                        }
                        else
                        {
                            try
                            {
                                DBText dbtext = new DBText();
                                dbtext.SetDatabaseDefaults();
                                dbtext.TextString = mText;
                                Point3d pos = vmText.Punktgeometrie.ConvertPoint();
                                dbtext.LayerId = exText.layerID;
                                dbtext.Rotation = vmText.Drehwinkel;
                                // Wrapped on its own because Textausgestaltung may be null here,
                                // so a failure only leaves the default height instead of dropping
                                // the text. The single-line text reads Schrifthoehe, while the
                                // MText path reads Hoehe.
                                try
                                {
                                    dbtext.Height = vmText.Textausgestaltung.Schrifthoehe;
                                }
                                catch { }
                                if(vmText.Textausgestaltung != null && vmText.Textausgestaltung.Schriftfarbe != null)
                                {
                                    Color c = new Color();
                                    c = Color.FromRgb(Convert.ToByte(vmText.Textausgestaltung.Schriftfarbe.Farbwert_rot), Convert.ToByte(vmText.Textausgestaltung.Schriftfarbe.Farbwert_gruen), Convert.ToByte(vmText.Textausgestaltung.Schriftfarbe.Farbwert_blau));
                                    dbtext.Color = c;
                                }
                                dbtext.TextStyleId = exText.Style1;
                                // Stays at the origin unless a reference position exists and
                                // converts. A failed conversion is ignored, and the origin is
                                // kept.
                                Point3d ausrichtungspunkt = new Point3d();
                                if (vmText.Bezugsposition != null)
                                {
                                    try
                                    {
                                        ausrichtungspunkt = vmText.Bezugsposition.ConvertPoint();
                                    }
                                    catch { }
                                }

                                dbtext.Position = pos;
                                dbtext.Justify = SetAttachment(vmText.Textausgestaltung);
                                // A reference position at X = 0 and Y = 0 counts as absent, so the
                                // insertion point is used as the alignment point. Any other value
                                // is tried as the alignment point, and if AutoCAD rejects it the
                                // text keeps only its Position.
                                if (ausrichtungspunkt.X != 0 || ausrichtungspunkt.Y != 0)
                                {
                                    try
                                    {
                                        dbtext.AlignmentPoint = ausrichtungspunkt;
                                    }
                                    catch
                                    {
                                        
                                    }
                                }
                                else
                                {
                                    // Not wrapped like the branch above, so an exception here
                                    // falls to the outer catch and drops the text.
                                    dbtext.AlignmentPoint = pos;
                                }

                                
                                TableRecord.AppendEntity(dbtext);
                                ta.AddNewlyCreatedDBObject(dbtext, true);

                            }
                            catch
                            {

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps OKSTRA alignment codes to an attachment point, starting from BottomLeft, which is
        /// also the result for a null object. Horizontal codes 0, 1, 2 select center, left, right,
        /// and vertical codes 0, 1, 2 select middle, top, bottom. Einfuegeposition 1 to 9 then
        /// overrides that, counting left to right from the top row. For example, horizontal "2"
        /// with vertical "1" gives TopRight, but Einfuegeposition "7" changes it to BottomLeft.
        /// </summary>
        private static AttachmentPoint SetAttachment(Textausgestaltung Ausgestaltungsobjekt)
        {
            AttachmentPoint attachment = AttachmentPoint.BottomLeft;
            if (Ausgestaltungsobjekt == null)
            {
                return attachment;
            }

            // An unknown code in any of these switches leaves the current value, so horizontal "3"
            // keeps BottomLeft unless Einfuegeposition sets one.
            switch (Ausgestaltungsobjekt.horizontale_Ausrichtung)
            {
                case "0":
                    switch (Ausgestaltungsobjekt.vertikale_Ausrichtung)
                    {
                        case "0":
                            attachment = AttachmentPoint.MiddleCenter;
                            break;
                        case "1":
                            attachment = AttachmentPoint.TopCenter;
                            break;
                        case "2":
                            attachment = AttachmentPoint.BottomCenter;
                            break;
                    }
                    break;
                case "1":
                    switch (Ausgestaltungsobjekt.vertikale_Ausrichtung)
                    {
                        case "0":
                            attachment = AttachmentPoint.MiddleLeft;
                            break;
                        case "1":
                            attachment = AttachmentPoint.TopLeft;
                            break;
                        case "2":
                            attachment = AttachmentPoint.BottomLeft;
                            break;
                    }
                    break;
                case "2":
                    switch (Ausgestaltungsobjekt.vertikale_Ausrichtung)
                    {
                        case "0":
                            attachment = AttachmentPoint.MiddleRight;
                            break;
                        case "1":
                            attachment = AttachmentPoint.TopRight;
                            break;
                        case "2":
                            attachment = AttachmentPoint.BottomRight;
                            break;
                    }
                    break;
            }

            switch (Ausgestaltungsobjekt.Einfuegeposition)
            {
                case "1":
                    attachment = AttachmentPoint.TopLeft;
                    break;
                case "2":
                    attachment = AttachmentPoint.TopCenter;
                    break;
                case "3":
                    attachment = AttachmentPoint.TopRight;
                    break;
                case "4":
                    attachment = AttachmentPoint.MiddleLeft;
                    break;
                case "5":
                    attachment = AttachmentPoint.MiddleCenter;
                    break;
                case "6":
                    attachment = AttachmentPoint.MiddleRight;
                    break;
                case "7":
                    attachment = AttachmentPoint.BottomLeft;
                    break;
                case "8":
                    attachment = AttachmentPoint.BottomCenter;
                    break;
                case "9":
                    attachment = AttachmentPoint.BottomRight;
                    break;
            }
            return attachment;
        }

        /// <summary>
        /// Matches "&lt;br&gt;" and "&lt;/br&gt;" alike. A self-closing "&lt;br/&gt;" does not
        /// contain "br&gt;", so such text stays on the single-line path.
        /// </summary>
        private static bool IsTextWithMultipleLines(string Text)
        {
            return Text.Contains("br>");
        }

        /// <summary>
        /// "&lt;br&gt;" is dropped and "&lt;/br&gt;" becomes the MText paragraph break \P, so
        /// "&lt;br&gt;A&lt;/br&gt;&lt;br&gt;B&lt;/br&gt;" gives "A\PB\P".
        /// </summary>
        private static string ConvertToC3DContent(string Content)
        {
            return Content.Replace("<br>", "").Replace("</br>", "\\P");
        }

        /// <summary>
        /// Runs only when the model asks for mappings to be saved. It records the object's Fach
        /// name, the name of its layer record, the text style name and two empty fields under the
        /// Text data type, through the model's selected state.
        /// </summary>
        private static void SaveToMappingDatabase(ImportObject exText, ImportModel model)
        {
            if (model.IsSaveMapping)
            {
                MappingObject mapping = new MappingObject(exText.GetFachName(), ((SymbolTableRecord)exText.layerID.Object).Name, exText.Style1.GetTextStyleName(), "", "");
                model.SelectedState.SaveSettingData(mapping, FachDataType.Text);
            }
        }
    }
}
