/*
 * Reads text entities and text styles from the drawing and turns their properties into string
 * codes and markup for OKSTRA text export, and looks up a text style for import. Color, size,
 * alignment, font and content are each read by a separate private method. Each of these takes an
 * MText, a DBText, an attachment point or a style id and returns a plain value. The alignment
 * helpers encode positions as small numeric strings, with "0" as the fallback. GetTextStyleByName
 * maps a communication object's Status to a text style id and falls back to the first style.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Oklabi.NET.Wrapper;
using OKSTRA.Model.Mapper;
using OKSTRA.Model.Properties;
using OKSTRA.Model.SettingsDataBase;
using AutoCAD.Extensions.DatabaseServices;
using OKSTRA.Model.Export;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Web;

namespace OKSTRA.Model.CivilHelper
{
    public partial class TextHelper
    {
        /// <summary>
        /// A ByLayer color is taken from the layer's own color; if the layer cannot be opened, the
        /// result stays Color.Empty. Explicit, ACI and ByBlock colors return the color's own value.
        /// Any other color method, or a failure while reading the value, also yields Color.Empty.
        /// </summary>
        private static System.Drawing.Color GetTextColor(ObjectId layerid, Transaction ta, Autodesk.AutoCAD.Colors.Color Colour)
        {
            System.Drawing.Color color = new System.Drawing.Color();
            if (Colour.IsByLayer)
            {
                try
                {
                    color = ((LayerTableRecord)ta.GetObject(layerid, OpenMode.ForRead)).Color.ColorValue;
                }
                catch (Exception ex)
                {
                }
                return color;
            }
            if (Colour.IsByColor || Colour.IsByAci || Colour.IsByBlock)
            {
                try
                {
                   return Colour.ColorValue;
                }
                catch (Exception ex1)
                {
                }
            }
            return color;
        }

        /// <summary>
        /// Width is the distance between the first two bounding points, height between the second
        /// and fourth; each returns 0 when there are no bounding points.
        /// </summary>
        private static double GetWidth(MText text)
        {
            double length = 0;
            Point3dCollection points = text.GetBoundingPoints();
            if (points.Count != 0)
            {
                Point3d point1 = points[0];
                Point3d point2 = points[1];
                length = point1.DistanceTo(point2);
            }
            return length;
        }

        private static double GetHeight(MText text)
        {
            double length = 0;
            Point3dCollection points = text.GetBoundingPoints();
            if (points.Count != 0)
            {
                Point3d point1 = points[1];
                Point3d point2 = points[3];
                length = point1.DistanceTo(point2);
            }
            return length;
        }

        /// <summary>
        /// Numbers a 3×3 grid row by row from the top left: the top row gives 1–3, the middle row
        /// 4–6 and the bottom row 7–9, so MiddleRight gives 6. BaseMid counts as middle centre (5),
        /// while BaseLeft and BaseRight count as bottom (7 and 9). Any other value gives "0".
        /// </summary>
        private static string GetAttachment(AttachmentPoint att)
        {
            string result = "0";
            switch (att)
            {
                case AttachmentPoint.TopLeft:
                    result = "1";
                    break;

                case AttachmentPoint.TopCenter:
                case AttachmentPoint.TopMid:
                    result = "2";
                    break;

                case AttachmentPoint.TopRight:
                    result = "3";
                    break;

                case AttachmentPoint.MiddleLeft:
                    result = "4";
                    break;

                case AttachmentPoint.MiddleCenter:
                case AttachmentPoint.BaseMid:
                case AttachmentPoint.MiddleMid:
                    result = "5";
                    break;

                case AttachmentPoint.MiddleRight:
                    result = "6";
                    break;

                case AttachmentPoint.BottomLeft:
                case AttachmentPoint.BaseLeft:
                    result = "7";
                    break;

                case AttachmentPoint.BottomCenter:
                case AttachmentPoint.BottomMid:
                    result = "8";
                    break;

                case AttachmentPoint.BottomRight:
                case AttachmentPoint.BaseRight:
                    result = "9";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Left gives "1" and right "2". Centre and every other horizontal mode, such as aligned or
        /// fit, give "0", the same codes that GetAttachmentHorizontal uses.
        /// </summary>
        private static string GetHorizontalMode(DBText entDBText)
        {
            string result = "0";
            switch (entDBText.HorizontalMode)
            {
                case TextHorizontalMode.TextLeft:
                    result = "1";
                    break;

                case TextHorizontalMode.TextRight:
                    result = "2";
                    break;

                case TextHorizontalMode.TextCenter:
                    result = "0";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Top gives "1" and bottom "2". Baseline and middle both give "0", the same codes that
        /// GetAttachmentVertical uses.
        /// </summary>
        private static string GetVerticalMode(DBText entDBText)
        {
            string result = "0";
            switch (entDBText.VerticalMode)
            {
                case TextVerticalMode.TextBottom:
                    result = "2";
                    break;

                case TextVerticalMode.TextTop:
                    result = "1";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Reduces an attachment point to its column: left gives "1", right "2", and centre or mid
        /// "0".
        /// </summary>
        private static string GetAttachmentHorizontal(AttachmentPoint att)
        {
            string result = "0";
            switch (att)
            {
                case AttachmentPoint.TopLeft:
                case AttachmentPoint.MiddleLeft:
                case AttachmentPoint.BottomLeft:
                case AttachmentPoint.BaseLeft:
                    result = "1";
                    break;

                case AttachmentPoint.TopRight:
                case AttachmentPoint.MiddleRight:
                case AttachmentPoint.BottomRight:
                case AttachmentPoint.BaseRight:
                    result = "2";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Reduces an attachment point to its row: top gives "1" and bottom "2". Middle and base
        /// rows both give "0", so a base attachment is not told apart from a middle one.
        /// </summary>
        private static string GetAttachmentVertical(AttachmentPoint att)
        {
            string result = "0";
            switch (att)
            {
                case AttachmentPoint.TopLeft:
                case AttachmentPoint.TopCenter:
                case AttachmentPoint.TopRight:
                case AttachmentPoint.TopMid:
                    result = "1";
                    break;

                case AttachmentPoint.BottomLeft:
                case AttachmentPoint.BottomCenter:
                case AttachmentPoint.BottomRight:
                case AttachmentPoint.BottomMid:
                    result = "2";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns the typeface named in the style's font descriptor, reading the style record
        /// through the given transaction.
        /// </summary>
        private static string GetFontName(Transaction ta, ObjectId textStyleID)
        {
            return ((TextStyleTableRecord)ta.GetObject(textStyleID, OpenMode.ForWrite)).Font.TypeFace;
        }

        /// <summary>
        /// Splits MText content at paragraph breaks (\P) and wraps each paragraph in
        /// &lt;br&gt;…&lt;/br&gt;. An inline {…;…} format block is reduced to its text after the
        /// first ';', preceded by the text before the block and followed by whatever comes after
        /// the first '}'.
        /// </summary>
        private static string GetText(MText text)
        {
            // For example, the contents "Abc{\C1;Red}xyz\PLine2" split into two paragraphs. The
            // first becomes "AbcRedxyz" once its format block is reduced, and the second stays
            // "Line2".
            string[] results = text.Contents.Split(new[] { "\\P" }, StringSplitOptions.None);
            string sResult = "";
            try
            {
                foreach (var res in results)
                {
                    var colorString = res;
                    if (res.Contains(MText.BlockBegin) && res.Contains(MText.BlockEnd))
                    {
                        // Only the first block in a paragraph is reduced, and later blocks stay in
                        // the kept tail. Underline-on codes inside the block are removed. If the
                        // first ';' comes after the first '}', the substring length is negative,
                        // and the exception sends the whole text to the fallback below.
                        var LeftString = colorString.Substring(res.IndexOf(MText.BlockEnd) + 1);
                        var CharIndex1 = colorString.IndexOf(';');
                        var CharIndex2 = colorString.IndexOf('}');
                        var extractedColor = colorString.Substring(CharIndex1 + 1, CharIndex2 - CharIndex1 - 1).Replace(MText.UnderlineOn, "");
                        colorString = res.Substring(0, res.IndexOf(MText.BlockBegin)) + extractedColor + LeftString;
                    }
                    // The text is HTML-encoded twice, so '&' becomes "&amp;amp;". Downstream
                    // consumers must decode it twice.
                    sResult = sResult + "<br>" +  HttpUtility.HtmlEncode(HttpUtility.HtmlEncode(colorString)) + "</br>";
                }
            }
            catch
            {
                // The fallback replaces any paragraphs already built with the entity's plain Text,
                // also encoded twice but without the paragraph wrapping.
                sResult = HttpUtility.HtmlEncode(HttpUtility.HtmlEncode(text.Text));
            }
            return sResult;
        }        

        /// <summary>
        /// Compares only X and Y, using the default geometry tolerance, so (0, 0, 5) counts as the
        /// origin.
        /// </summary>
        static bool IsEqualToOrign(Point3d P1)
        {
            Point2d point = new Point2d(P1.X, P1.Y);
            if (point.IsEqualTo(Point2d.Origin))
            {
                return true;
            }
            return false;
        }

        #region Import

        /// <summary>
        /// Returns the key of the first GetTextStyles entry whose value equals the object's Status.
        /// A null object, an empty Status or no matching entry all return the first entry's key.
        /// When nothing matches, FirstOrDefault yields a default pair whose Key is ObjectId.Null,
        /// which triggers that fallback. An empty style collection makes First throw.
        /// </summary>
        public static ObjectId GetTextStyleByName(Kommunikationsobjekt CommunicationObject)
        {
            var Dictionary = GetTextStyles();

            if (CommunicationObject == null || string.IsNullOrEmpty(CommunicationObject.Status))
            {
                return Dictionary.First().Key;
            }
            var Key = Dictionary.FirstOrDefault(s => s.Value == CommunicationObject.Status).Key;
            if (Key.IsNull)
            {
                Key = Dictionary.First().Key;
            }

            return Key;

        }

        #endregion Import
    }
}
