/*
 * Builds, stores and writes the header rows that label each structure in a sketch.
 * GetTextDefinitionList turns the saved settings into eleven rows for the dialog. SetSettings
 * copies the edited rows back into the same settings. WriteStructureAttribut walks the rows in
 * list order and calls GetValue for each one, then stacks the visible ones downward as attribute
 * definitions in a block table record. InternalName is the key that links all of these steps: the
 * same strings are matched in both switches and are built into each attribute tag, so a key must
 * be spelled identically everywhere.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using TELNERIO.StructureSketch.Properties;

namespace TELNERIO.StructureSketch
{
    /// <summary>
    /// One labelled structure property of a sketch's header, as PipeTextDefinition is for the pipes: its fixed
    /// internal key, the user-edited label text, whether it is drawn and how many decimals its value gets.
    /// </summary>
    public class StructureTextDefinition : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the three properties that raise PropertyChanged; DescriptionName,
        /// InternalName and IsDecimalPlace are auto-properties and never notify.
        /// </summary>
        private string displayName;
        private bool drawing;
        private int decimalPlace;

        /// <summary>
        /// Defaults are two decimals, decimals allowed and empty strings; the property setters run
        /// here but raise nothing, since no handler can be attached yet.
        /// </summary>
        public StructureTextDefinition(bool drawing = true)
        {
            this.Drawing = drawing;
            this.DescriptionName = string.Empty;
            this.InternalName = string.Empty;
            this.DisplayName = string.Empty;
            this.DecimalPlace = 2;
            this.IsDecimalPlace = true;
        }

        /// <summary>
        /// Raised on every set of DisplayName, Drawing or DecimalPlace, even when the new value
        /// equals the old one.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DisplayName))); }
        }
        public bool Drawing
        {
            get { return drawing; }
            set { drawing = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Drawing))); }
        }
        /// <summary>
        /// No range check; a negative count or one above fifteen makes Math.Round throw inside
        /// GetValue, where it is caught, so that row yields null and is left out.
        /// </summary>
        public int DecimalPlace
        {
            get { return decimalPlace; }
            set { decimalPlace = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DecimalPlace))); }
        }
        /// <summary>
        /// Filled from the localized resources for the dialog only; SetSettings does not write it
        /// back.
        /// </summary>
        public string DescriptionName { get; set; }
        /// <summary>
        /// The key matched by SetSettings and GetValue; an unknown key changes no setting and gives
        /// a null value, so the row is never drawn.
        /// </summary>
        public string InternalName { get; set; }
        /// <summary>
        /// true wenn Kommastellen zulässig
        /// </summary>
        public bool IsDecimalPlace { get; set; }

        /// <summary>
        /// The eleven header rows from the saved settings, in the order they are written. Empty when the network
        /// name yields no network.
        /// </summary>
        public static List<StructureTextDefinition> GetTextDefinitionList(string sNetwork)
        {
            List<StructureTextDefinition> oList = new List<StructureTextDefinition>();
            // The returned structure is used only as a guard and is then discarded.
            if (StructureData.GetStructure(sNetwork) == null)
                return oList;

            // Name and Type are plain text, so IsDecimalPlace is false; their Count settings are
            // still loaded and saved, but GetValue ignores DecimalPlace for them.
            oList.Add(new StructureTextDefinition(Settings.Default.StrukturbezeichnungDraw)
            {
                DisplayName = Settings.Default.Strukturbezeichnung,
                InternalName = "Name",
                DescriptionName = Resources.Schachtbezeichnung_Text,
                DecimalPlace = Settings.Default.StrukturbezeichnungCount,
                IsDecimalPlace = false
            });

            oList.Add(new StructureTextDefinition(Settings.Default.StrukturtypDraw)
            {
                DisplayName = Settings.Default.Strukturtyp,
                InternalName = "Type",
                DescriptionName = Resources.Schachttyp_Text,
                DecimalPlace = Settings.Default.StrukturtypCount,
                IsDecimalPlace = false
            });

            // Easting and Northing are the X and Y of the structure's position.
            oList.Add(new StructureTextDefinition(Settings.Default.StrukturRechtswertDraw)
            {
                DisplayName = Settings.Default.StrukturRechtswert,
                InternalName = "Easting",
                DescriptionName = Resources.Rechtswert_Mitte_Text,
                DecimalPlace = Settings.Default.StrukturRechtswertCount,
                IsDecimalPlace = true
            });

            oList.Add(new StructureTextDefinition(Settings.Default.StrukturHochwertDraw)
            {
                DisplayName = Settings.Default.StrukturHochwert,
                InternalName = "Northing",
                DescriptionName = Resources.Hochwert_Mitte_Text,
                DecimalPlace = Settings.Default.StrukturHochwertCount,
                IsDecimalPlace = true
            });

            oList.Add(new StructureTextDefinition(Settings.Default.StrukturhoeheDraw)
            {
                DisplayName = Settings.Default.Strukturhoehe,
                InternalName = "RimElevation",
                DescriptionName = Resources.Deckelhoehe_Text,
                DecimalPlace = Settings.Default.StrukturhoeheCount,
                IsDecimalPlace = true
            });

            oList.Add(new StructureTextDefinition(Settings.Default.StruktursohleDraw)
            {
                DisplayName = Settings.Default.Struktursohle,
                InternalName = "SumpElevation",
                DescriptionName = Resources.Schachtsohle_Text,
                DecimalPlace = Settings.Default.StruktursohleCount,
                IsDecimalPlace = true
            });

            // Only some of the three size rows apply to a given structure, depending on its
            // bounding shape; GetValue returns null for the rest.
            oList.Add(new StructureTextDefinition(Settings.Default.StrukturDiameterOrWidthDraw)
            {
                DisplayName = Settings.Default.StrukturDiameterOrWidth,
                InternalName = "DiameterOrWidth",
                DescriptionName = Resources.Schachtdurchmesser_Text,
                DecimalPlace = Settings.Default.StrukturDiameterOrWidthCount,
                IsDecimalPlace = true
            });

            // Height has no stored property of its own; GetValue computes it as rim minus sump.
            oList.Add(new StructureTextDefinition(Settings.Default.StrukturHeightDraw)
            {
                DisplayName = Settings.Default.StrukturHeight,
                InternalName = "Height",
                DescriptionName = Resources.Schachthoehe_Text,
                DecimalPlace = Settings.Default.StrukturHeightCount,
                IsDecimalPlace = true
            });

            oList.Add(new StructureTextDefinition(Settings.Default.StrukturInnerLengthDraw)
            {
                DisplayName = Settings.Default.StrukturInnerLength,
                InternalName = "InnerLength",
                DescriptionName = Resources.Schachtlaenge_Text,
                DecimalPlace = Settings.Default.StrukturInnerLengthCount,
                IsDecimalPlace = true
            });

            oList.Add(new StructureTextDefinition(Settings.Default.StrukturInnerWidthDraw)
            {
                DisplayName = Settings.Default.StrukturInnerWidth,
                InternalName = "InnerWidth",
                DescriptionName = Resources.Schachtbreite_Text,
                DecimalPlace = Settings.Default.StrukturInnerWidthCount,
                IsDecimalPlace = true
            });

            oList.Add(new StructureTextDefinition(Settings.Default.StrukturFrameDiameterDraw)
            {
                DisplayName = Settings.Default.StrukturFrameDiameter,
                InternalName = "FrameDiameter",
                DescriptionName = Resources.Deckeldurchmesser_Text,
                DecimalPlace = Settings.Default.StrukturFrameDiameterCount,
                IsDecimalPlace = true
            });

            // The list order is the order the rows are drawn from top to bottom.
            return oList;
        }

        /// <summary>
        /// Copies each entry back into the saved settings by its internal key; saving to disk is left to the caller.
        /// </summary>
        public static void SetSettings(DialogData dialogdata)
        {
            // Only entries in the list are written; a setting with no matching entry keeps its
            // value, and if a key appears twice, the last entry wins.
            foreach (StructureTextDefinition oDefinition in dialogdata.StructureTextDefinitionList)
            {
                switch (oDefinition.InternalName)
                {
                    case "Name":
                        Settings.Default.StrukturbezeichnungDraw = oDefinition.Drawing;
                        Settings.Default.Strukturbezeichnung = oDefinition.DisplayName;
                        Settings.Default.StrukturbezeichnungCount = oDefinition.DecimalPlace;
                        break;
                    case "Type":
                        Settings.Default.StrukturtypDraw = oDefinition.Drawing;
                        Settings.Default.Strukturtyp = oDefinition.DisplayName;
                        Settings.Default.StrukturtypCount = oDefinition.DecimalPlace;
                        break;
                    case "Easting":
                        Settings.Default.StrukturRechtswertDraw = oDefinition.Drawing;
                        Settings.Default.StrukturRechtswert = oDefinition.DisplayName;
                        Settings.Default.StrukturRechtswertCount = oDefinition.DecimalPlace;
                        break;
                    case "Northing":
                        Settings.Default.StrukturHochwertDraw = oDefinition.Drawing;
                        Settings.Default.StrukturHochwert = oDefinition.DisplayName;
                        Settings.Default.StrukturHochwertCount = oDefinition.DecimalPlace;
                        break;
                    case "RimElevation":
                        Settings.Default.StrukturhoeheDraw = oDefinition.Drawing;
                        Settings.Default.Strukturhoehe = oDefinition.DisplayName;
                        Settings.Default.StrukturhoeheCount = oDefinition.DecimalPlace;
                        break;
                    case "SumpElevation":
                        Settings.Default.StruktursohleDraw = oDefinition.Drawing;
                        Settings.Default.Struktursohle = oDefinition.DisplayName;
                        Settings.Default.StruktursohleCount = oDefinition.DecimalPlace;
                        break;
                    case "DiameterOrWidth":
                        Settings.Default.StrukturDiameterOrWidthDraw = oDefinition.Drawing;
                        Settings.Default.StrukturDiameterOrWidth = oDefinition.DisplayName;
                        Settings.Default.StrukturDiameterOrWidthCount = oDefinition.DecimalPlace;
                        break;
                    case "Height":
                        Settings.Default.StrukturHeightDraw = oDefinition.Drawing;
                        Settings.Default.StrukturHeight = oDefinition.DisplayName;
                        Settings.Default.StrukturHeightCount = oDefinition.DecimalPlace;
                        break;
                    case "InnerLength":
                        Settings.Default.StrukturInnerLengthDraw = oDefinition.Drawing;
                        Settings.Default.StrukturInnerLength = oDefinition.DisplayName;
                        Settings.Default.StrukturInnerLengthCount = oDefinition.DecimalPlace;
                        break;
                    case "InnerWidth":
                        Settings.Default.StrukturInnerWidthDraw = oDefinition.Drawing;
                        Settings.Default.StrukturInnerWidth = oDefinition.DisplayName;
                        Settings.Default.StrukturInnerWidthCount = oDefinition.DecimalPlace;
                        break;
                    case "FrameDiameter":
                        Settings.Default.StrukturFrameDiameterDraw = oDefinition.Drawing;
                        Settings.Default.StrukturFrameDiameter = oDefinition.DisplayName;
                        Settings.Default.StrukturFrameDiameterCount = oDefinition.DecimalPlace;
                        break;
                }
            }
        }

        /// <summary>
        /// The value of one header row; null when the structure has no such value (a frame or box size it lacks).
        /// </summary>
        public static string GetValue(Structure oStructure, StructureTextDefinition oDefinition)
        {
            // Builds a custom format string with one zero per decimal, for example "0.00" for two
            // decimals, so trailing zeros are kept.
            string strZahl = "0.";
            for (int x = 0; x < oDefinition.DecimalPlace; x++)
                strZahl += "0";
            // Rounds first and then formats with the current culture, so the decimal separator
            // follows the user's locale; with two decimals, 12.3456 becomes "12.35".
            Func<double, string> number = d => Math.Round(d, oDefinition.DecimalPlace).ToString(strZahl);
            // Box structures report length and width, while other shapes report a diameter or
            // width.
            bool isBox = oStructure.BoundingShape.Equals(BoundingShapeType.Box);
            // Any exception from reading a Civil property or from rounding is swallowed, and the
            // method falls through to null, so the row is skipped instead of stopping the sketch.
            try
            {
                switch (oDefinition.InternalName)
                {
                    case "Name": return oStructure.Name;
                    case "Type": return oStructure.PartSizeName;
                    case "Easting": return number(oStructure.Position.X);
                    case "Northing": return number(oStructure.Position.Y);
                    case "RimElevation": return number(oStructure.RimElevation);
                    case "SumpElevation": return number(oStructure.SumpElevation);
                    // For a box, the same InnerDiameterOrWidth property is shown under InnerWidth
                    // instead, so it never appears twice.
                    case "DiameterOrWidth": return isBox ? null : number(oStructure.InnerDiameterOrWidth);
                    // For example, a rim at 105.30 and a sump at 102.10 give 3.20 with two
                    // decimals.
                    case "Height": return number(oStructure.RimElevation - oStructure.SumpElevation);
                    case "InnerLength": return isBox ? number(oStructure.InnerLength) : null;
                    case "InnerWidth": return isBox ? number(oStructure.InnerDiameterOrWidth) : null;
                    case "FrameDiameter": return number(oStructure.FrameDiameter);
                }
            }
            catch { }
            // Reached for unknown keys and after a caught exception.
            return null;
        }

        /// <summary>
        /// Writes the header of a structure's cell: one attribute definition "label: value" per drawn row, from the
        /// top of the cell downward, on the left, in the middle or on the right as StructureDataPosition says.
        /// Tags are Structure_&amp;&amp;S_&lt;structure&gt;_&amp;&amp;N_&lt;key&gt;. Returns the height the rows take, in
        /// sheet units (before the unit factor), so the structure is drawn below them.
        /// </summary>
        public static double WriteStructureAttribut(Structure oStructure, Point3d rPosStart, double dRasterHorizontal, DialogData m_oDialogData, string sTextStyle, BlockTableRecord m_btr, Transaction m_Act_Trans, double dScaleTextHeight)
        {
            // If the user turned every row off, all of them are written, as for the pipes.
            bool bDrawing = m_oDialogData.StructureTextDefinitionList.Exists(d => d.Drawing);
            // By default the text is left-aligned and inset by RowDistance from the cell's left
            // edge. With a start X of 100, a raster of 40 and a RowDistance of 5, left text sits
            // at 105, centred text at 120 and right text at 135.
            double dX = rPosStart.X + Settings.Default.RowDistance;
            AttachmentPoint attachmentPoint = AttachmentPoint.TopLeft;
            switch (Settings.Default.StructureDataPosition)
            {
                case StructureDataPosition.ObenMittig:
                    dX = rPosStart.X + dRasterHorizontal / 2;
                    attachmentPoint = AttachmentPoint.TopCenter;
                    break;
                case StructureDataPosition.ObenRechts:
                    dX = rPosStart.X + dRasterHorizontal - Settings.Default.RowDistance;
                    attachmentPoint = AttachmentPoint.TopRight;
                    break;
            }
            // Falls back to the resource's standard style name when no style was given or the
            // drawing does not contain it.
            if (sTextStyle.Length <= 0 || !AutoCADFunctions.GetTextStyle().Contains(sTextStyle))
                sTextStyle = Resources.Standard;
            ObjectId textStyleId = AutoCADFunctions.GetTextStyleId(sTextStyle);
            int iRowNumber = 0;
            foreach (StructureTextDefinition oDefinition in m_oDialogData.StructureTextDefinitionList)
            {
                // A row is skipped only when it is switched off and at least one other row is on.
                if (!oDefinition.Drawing && bDrawing) continue;
                string sValue = GetValue(oStructure, oDefinition);
                // A null value does not increase the row number, so hidden size rows leave no gap.
                if (sValue == null) continue;
                iRowNumber++;
                // An empty label writes the value alone, without a colon.
                string sOut = oDefinition.DisplayName.Length > 0 ? oDefinition.DisplayName + ": " + sValue : sValue;
                // For a structure named S1 and the key Easting, the tag becomes
                // Structure_&&S_S1_&&N_Easting, so each tag names both the structure and the row.
                string sTag = "Structure_&&S_" + oStructure.Name + "_&&N_" + oDefinition.InternalName;
                // Row n sits n RowDistances below the start, so with a start Y of 200 and a
                // RowDistance of 5, rows fall at 195, 190 and so on. Both coordinates are then
                // divided by the unit factor.
                Point3d position = new Point3d(dX / m_oDialogData.m_Unitfactor, (rPosStart.Y - Settings.Default.RowDistance * iRowNumber) / m_oDialogData.m_Unitfactor, 0);
                AttributeDefinition attributeDefinition = new AttributeDefinition(position, sOut, sTag, sOut, textStyleId);
                attributeDefinition.SetDatabaseDefaults();
                // Replaces the style set in the constructor with the sketch's chosen style when
                // that can be read; if it fails, the style from the constructor stays.
                try { attributeDefinition.TextStyleId = m_oDialogData.SketchTextStyle.OId; }
                catch { }
                attributeDefinition.Height = Settings.Default.TextHeight / m_oDialogData.m_Unitfactor;
                // An invalid or missing layer name leaves the database default layer set just
                // above.
                try { attributeDefinition.Layer = Settings.Default.Layer; }
                catch { }
                attributeDefinition.Justify = attachmentPoint;
                // Centred and right-justified text is placed by its alignment point, so it is set
                // to the same point as the position.
                attributeDefinition.AlignmentPoint = position;
                // The entity must be appended to the record before the transaction is told about
                // it, so that the transaction commits or rolls it back together with the record.
                m_btr.AppendEntity(attributeDefinition);
                m_Act_Trans.AddNewlyCreatedDBObject(attributeDefinition, true);
            }
            // Reserves one extra row below the last one as spacing; for example, four written rows
            // with a RowDistance of 5 give 25.
            return (iRowNumber + 1) * Settings.Default.RowDistance;
        }
    }
}
