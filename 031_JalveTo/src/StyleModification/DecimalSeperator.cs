/*
 * Rewrites the decimal-separator and digit-grouping codes embedded in the number formats of the
 * active drawing's label, table and band styles and its enhanced alignment abbreviations. Execute
 * opens one transaction, and StyleUpdater turns the two chosen enums into two-letter codes. It
 * then walks the style roots by reflection and by explicit getter calls, handing each collection
 * to an overload of ChangeDecimalSeperator. Every path ends in GetNewValue, which swaps codes
 * inside a format string and returns an empty string when nothing changed, so callers can skip the
 * write. Nearly every step sits in its own try with an empty catch, so a failing style is skipped
 * while the rest are still edited.
 */
namespace StyleModification;
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using Autodesk.Civil.Settings;

/// <summary>
/// Holds static helpers plus the nested StyleUpdater. The two code strings passed down every call
/// are the two-letter codes from GetReplaceDecimalString and GetReplaceDigitalGroupingString. The
/// Transaction argument is the one opened in Execute, through which styles are opened ForWrite.
/// </summary>
public class DecimalSeperator
{
    /// <summary>
    /// Rewrites the enhanced alignment abbreviations held in the drawing settings rather than in
    /// style objects, so no transaction is passed. Each value of AbbreviationAlignmentEnhancedType
    /// is read, run through GetNewValue and written back only when it changed.
    /// </summary>
    public static void HandleAlignmentGeoPointEntityData(string DecimalSeperatorType, string DigitalGroupingType)
    {
        // The settings object is fetched once and reused for every get and set in the loop below.
        var alignmentGeoPointEntityData = CivilApplication.ActiveDocument.Settings.DrawingSettings.AbbreviationsSettings.AlignmentGeoPointEntityData;
        // Enum.GetValues yields the values as objects, so each one is turned back into the typed
        // enum on the next lines by parsing its name.
        foreach (object n in Enum.GetValues(typeof(Autodesk.Civil.Settings.AbbreviationAlignmentEnhancedType)))
        {
            try
            {
                var ttype = (AbbreviationAlignmentEnhancedType)Enum.Parse(typeof(AbbreviationAlignmentEnhancedType), n.ToString());
                var newValue = GetNewValue(alignmentGeoPointEntityData.GetAlignmentEnhancedAbbreviation(ttype), DecimalSeperatorType, DigitalGroupingType);
                // GetNewValue returns "" for an unchanged string, so this check skips the setter
                // for abbreviations that hold no separator code or already hold the target code.
                if (!string.IsNullOrEmpty(newValue))
                {
                    alignmentGeoPointEntityData.SetAlignmentEnhancedAbbreviation(ttype, newValue);
                }
            }
            catch
            {
                // A failure for one abbreviation type, including a null abbreviation reaching
                // GetNewValue, shows a message naming that type, and the loop goes on to the next
                // one.
                System.Windows.MessageBox.Show("Unable to Change" + n.ToString());
            }
        }
    }
    /// <summary>
    /// Handles the pressure network label, table and band styles through explicit getter calls
    /// instead of the reflection pass in StyleUpdater. Each group sits in its own try, so a missing
    /// or failing group does not stop the later ones.
    /// </summary>
    public static void HandlePressurePipe(CivilDocument doc, String DecimalSeperatorType, String DigitalGroupingType, Autodesk.AutoCAD.DatabaseServices.Transaction ta)
    {
        try
        {
            try
            {
                // The null-conditional yields null when LabelStyles is null, and the check that
                // follows then skips the group without an exception.
                var pressureAppurtenanceLabelStyles = doc.Styles.LabelStyles?.GetPressureAppurtenanceLabelStyles() ?? null;
                if (pressureAppurtenanceLabelStyles != null)
                {
                    ChangeDecimalSeperator(pressureAppurtenanceLabelStyles.LabelStyles, DecimalSeperatorType, DigitalGroupingType, ta);
                }
            }
            catch
            {
            }
            try
            {
                var pressureFittingLabelStyles = doc.Styles.LabelStyles?.GetPressureFittingLabelStyles() ?? null;
                if (pressureFittingLabelStyles != null)
                {
                    ChangeDecimalSeperator(pressureFittingLabelStyles.LabelStyles, DecimalSeperatorType, DigitalGroupingType, ta);
                }
            }
            catch
            {
            }
            try
            {
                var pressurePipeLabelStyles = doc.Styles.LabelStyles?.GetPressurePipeLabelStyles() ?? null;
                if (pressurePipeLabelStyles != null)
                {
                    // These three collections share one try, so an exception raised while reading
                    // one of these properties skips the ones after it.
                    ChangeDecimalSeperator(pressurePipeLabelStyles.CrossingProfileLabelStyles, DecimalSeperatorType, DigitalGroupingType, ta);
                    ChangeDecimalSeperator(pressurePipeLabelStyles.CrossingSectionLabelStyles, DecimalSeperatorType, DigitalGroupingType, ta);
                    ChangeDecimalSeperator(pressurePipeLabelStyles.PlanProfileLabelStyles, DecimalSeperatorType, DigitalGroupingType, ta);
                }
            }
            catch
            {
            }
            try
            {
                var pressureAppurtenanceTableStyles = doc.Styles.TableStyles?.GetPressureAppurtenanceTableStyles() ?? null;
                if (pressureAppurtenanceTableStyles != null)
                {
                    ChangeDecimalSeperator(pressureAppurtenanceTableStyles, DecimalSeperatorType, DigitalGroupingType, ta);
                }
            }
            catch
            {
            }
            try
            {
                var pressureFittingTableStyles = doc.Styles.TableStyles?.GetPressureFittingTableStyles() ?? null;
                if (pressureFittingTableStyles != null)
                {
                    ChangeDecimalSeperator(pressureFittingTableStyles, DecimalSeperatorType, DigitalGroupingType, ta);
                }
            }
            catch
            {
            }
            try
            {
                var pressurePipeTableStyles = doc.Styles.TableStyles?.GetPressurePipeTableStyles() ?? null;
                if (pressurePipeTableStyles != null)
                {
                    ChangeDecimalSeperator(pressurePipeTableStyles, DecimalSeperatorType, DigitalGroupingType, ta);
                }
            }
            catch
            {
            }
            try
            {
                var profileViewPressureNetworkBandStyles = doc.Styles.BandStyles?.GetProfileViewPressureNetworkBandStyles() ?? null;
                if (profileViewPressureNetworkBandStyles != null)
                {
                    ChangeDecimalSeperator(profileViewPressureNetworkBandStyles, DecimalSeperatorType, DigitalGroupingType, ta);
                }
            }
            catch
            {
            }
        }
        catch
        {
        }
    }
    /// <summary>
    /// Applies ChangeLabelDecimalSeperator to every label style id in the collection. A null
    /// collection makes the foreach throw, and the catch turns that into doing nothing.
    /// </summary>
    public static void ChangeDecimalSeperator(LabelStyleCollection LabelIds, String ReplaceToDecimal, String ReplaceToDG, Autodesk.AutoCAD.DatabaseServices.Transaction ta)
    {
        try
        {
            foreach (ObjectId LabelID in LabelIds)
            {
                ChangeLabelDecimalSeperator(LabelID, ReplaceToDecimal, ReplaceToDG, ta);
            }
        }
        catch
        {
        }
    }
    /// <summary>
    /// Opens one label style and runs GetNewValue over the contents of its Text, TextForEach and
    /// ReferenceText components, writing back only changed contents. Each component kind has its
    /// own try, and each component has an inner try, so one bad component leaves the others to be
    /// edited. An id that cannot be opened, such as an unset id from a band style property, ends
    /// the method silently.
    /// </summary>
    public static void ChangeLabelDecimalSeperator(ObjectId LabelID, String ReplaceToDecimal, String ReplaceToDG, Autodesk.AutoCAD.DatabaseServices.Transaction ta)
    {
        try
        {
            // GetComponents returns object ids only; each component is then opened separately
            // through the same transaction.
            var label = (LabelStyle)ta.GetObject(LabelID, OpenMode.ForWrite);
            var ids = label.GetComponents(LabelStyleComponentType.Text);
            try
            {
                foreach (ObjectId id in ids)
                {
                    // Components are opened for write through the caller's transaction, so their
                    // edits are committed together with everything else when Execute commits.
                    var textComponent = (LabelStyleTextComponent)ta.GetObject(id, OpenMode.ForWrite);
                    var text = textComponent.Text;
                    try
                    {
                        var newstring = GetNewValue(text.Contents.Value, ReplaceToDecimal, ReplaceToDG);
                        // "" means GetNewValue found nothing to change, so the content is not
                        // written back.
                        if (newstring != "")
                        {
                            text.Contents.Value = newstring;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            try
            {
                // TextForEach components are handled like Text components, but each kind is cast
                // to its own component class.
                foreach (ObjectId id in label.GetComponents(LabelStyleComponentType.TextForEach))
                {
                    var textComponent = (LabelStyleTextForEachComponent)ta.GetObject(id, OpenMode.ForWrite);
                    var text = textComponent.Text;
                    try
                    {
                        var newstring = GetNewValue(text.Contents.Value, ReplaceToDecimal, ReplaceToDG);
                        if (newstring != "")
                        {
                            text.Contents.Value = newstring;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            try
            {
                foreach (ObjectId id in label.GetComponents(LabelStyleComponentType.ReferenceText))
                {
                    var textComponent = (LabelStyleReferenceTextComponent)ta.GetObject(id, OpenMode.ForWrite);
                    var text = textComponent.Text;
                    try
                    {
                        var newstring = GetNewValue(text.Contents.Value, ReplaceToDecimal, ReplaceToDG);
                        if (newstring != "")
                        {
                            text.Contents.Value = newstring;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }
        catch
        {
        }
    }
    /// <summary>
    /// For each table style, visits every column and rewrites its format string; the column's class
    /// decides where that string lives. Every table and every column has its own try, so one
    /// failure skips only that table or column.
    /// </summary>
    public static void ChangeDecimalSeperator(TableStyleCollection TabelIds, String ReplaceToDecimal, String ReplaceToDG, Autodesk.AutoCAD.DatabaseServices.Transaction ta)
    {
        try
        {
            foreach (ObjectId TabelID in TabelIds)
            {
                try
                {
                    var Tabel = (Autodesk.Civil.DatabaseServices.Styles.TableStyle)ta.GetObject(TabelID, OpenMode.ForWrite);
                    foreach (ColumnStyle Col in Tabel.ColumnStyles)
                    {
                        try
                        {
                            // Structure columns keep a list of components, each with its own
                            // Content string, instead of a single ContentStringFormatted.
                            if (Col is StructureColumnStyle)
                            {
                                var structureColumnStyle = (StructureColumnStyle)Col;
                                var Comps = structureColumnStyle.GetComponents();
                                // The index runs from 0 through Comps.Count - 1; with an empty
                                // list the body never runs.
                                for (int index = 0; index <= Comps.Count - 1; index++)
                                {
                                    try
                                    {
                                        var comp = Comps[index];
                                        var updatedval = GetNewValue(comp.Content, ReplaceToDecimal, ReplaceToDG);
                                        if (updatedval != "")
                                        {
                                            comp.Content = updatedval;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                                // Writes the edited component list back to the column once every
                                // component has been processed. This call runs even when no
                                // component changed.
                                structureColumnStyle.SetComponents(Comps);
                            }
                            else if (Col is SegmentColumnStyle)
                            {
                                var sagmentColumnSTyle = (SegmentColumnStyle)Col;
                                // Segment columns hold one formatted string per
                                // TableSegmentDataType. Only these three data types are read and
                                // rewritten, in this order, and an exception on one skips those
                                // after it for this column.
                                var updatedval = GetNewValue(sagmentColumnSTyle.GetContentStringFormatted(TableSegmentDataType.UpDownInclinationDirectionBasedOnStylesFormat), ReplaceToDecimal, ReplaceToDG);
                                if (updatedval != "")
                                {
                                    sagmentColumnSTyle.SetContentStringFormatted(TableSegmentDataType.UpDownInclinationDirectionBasedOnStylesFormat, updatedval);
                                }
                                updatedval = GetNewValue(sagmentColumnSTyle.GetContentStringFormatted(TableSegmentDataType.InclinationPercentBasedOnStylesFormat), ReplaceToDecimal, ReplaceToDG);
                                if (updatedval != "")
                                {
                                    sagmentColumnSTyle.SetContentStringFormatted(TableSegmentDataType.InclinationPercentBasedOnStylesFormat, updatedval);
                                }
                                updatedval = GetNewValue(sagmentColumnSTyle.GetContentStringFormatted(TableSegmentDataType.FlowDirectionSymbol), ReplaceToDecimal, ReplaceToDG);
                                if (updatedval != "")
                                {
                                    sagmentColumnSTyle.SetContentStringFormatted(TableSegmentDataType.FlowDirectionSymbol, updatedval);
                                }
                            }
                            else
                            {
                                // Any other column class exposes a single ContentStringFormatted,
                                // which is rewritten in place when GetNewValue reports a change.
                                var updatedval = GetNewValue(Col.ContentStringFormatted, ReplaceToDecimal, ReplaceToDG);
                                if (updatedval != "")
                                {
                                    Col.ContentStringFormatted = updatedval;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }
            }
        }
        catch
        {
        }
    }
    /// <summary>
    /// For each band style, rewrites the title label style and then, by BandType, the label styles
    /// that the matching band class references. A band type not listed here only gets its title
    /// label edited. Each band has its own try, so a failing cast or property read skips just that
    /// band.
    /// </summary>
    public static void ChangeDecimalSeperator(BandStyleCollection Bandstyleids, String ReplaceToDecimal, String ReplaceToDG, Autodesk.AutoCAD.DatabaseServices.Transaction ta)
    {
        try
        {
            foreach (ObjectId Bandstyleid in Bandstyleids)
            {
                try
                {
                    var baseBandStyle = (BandStyle)ta.GetObject(Bandstyleid, OpenMode.ForWrite);
                    try
                    {
                        // Runs before the BandType checks, so the title label of every band is
                        // processed whatever its type.
                        ChangeLabelDecimalSeperator(baseBandStyle.TitleTextLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                    }
                    catch
                    {
                    }
                    // Each branch casts to the class that goes with that BandType; if the runtime
                    // class differs, the cast throws and processing of this band ends at its
                    // catch.
                    if (baseBandStyle.BandType == BandType.Profile)
                    {
                        var profileDataBand = (ProfileDataBandStyle)baseBandStyle;
                        // Each referenced id goes to ChangeLabelDecimalSeperator, which opens the
                        // label style itself and swallows its own failures, so one unset id does
                        // not stop the next call.
                        ChangeLabelDecimalSeperator(profileDataBand.IncrementalDistanceLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(profileDataBand.StationEquationLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(profileDataBand.VGPLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(profileDataBand.HGPLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(profileDataBand.MinorIncrementLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(profileDataBand.MajorIncrementLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                    }
                    else if (baseBandStyle.BandType == BandType.ProfileVerticalGeometry)
                    {
                        var verticalGeometryBand = (VerticalGeometryBandStyle)baseBandStyle;
                        ChangeLabelDecimalSeperator(verticalGeometryBand.SagCurveLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(verticalGeometryBand.CrestCurveLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(verticalGeometryBand.DownhillTangentLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(verticalGeometryBand.UphillTangentLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                    }
                    else if (baseBandStyle.BandType == BandType.AlignmentGeometry)
                    {
                        var horizontalGeometryBand = (HorizontalGeometryBandStyle)baseBandStyle;
                        ChangeLabelDecimalSeperator(horizontalGeometryBand.PointOfIntersectionLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(horizontalGeometryBand.SpiralLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(horizontalGeometryBand.CurveLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(horizontalGeometryBand.TangentLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                    }
                    else if (baseBandStyle.BandType == BandType.Superelevation)
                    {
                        var superElevationBand = (SuperelevationDataBandStyle)baseBandStyle;
                        ChangeLabelDecimalSeperator(superElevationBand.SlopeTransitionRegionLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(superElevationBand.ShoulderCriticalPointsLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(superElevationBand.FullSuperLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(superElevationBand.ReverseCrownLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(superElevationBand.LevelCrownLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(superElevationBand.NormalCrownLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                    }
                    else if (baseBandStyle.BandType == BandType.SectionData)
                    {
                        var sectionDataBand = (SectionDataBandStyle)baseBandStyle;
                        ChangeLabelDecimalSeperator(sectionDataBand.IncrementalDistanceLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(sectionDataBand.GradeBreaksLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(sectionDataBand.SampleLineVerticesLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(sectionDataBand.CenterlineLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(sectionDataBand.MinorIncrementLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(sectionDataBand.MajorIncrementLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                    }
                    else if (baseBandStyle.BandType == BandType.SectionSegment)
                    {
                        var sectionSegmentBand = (SectionSegmentBandStyle)baseBandStyle;
                        ChangeLabelDecimalSeperator(sectionSegmentBand.SegmentsLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                    }
                    else if (baseBandStyle.BandType == BandType.ProfileViewPipeNetwork)
                    {
                        var profileviewpipe = (PipeNetworkBandStyle)baseBandStyle;
                        ChangeLabelDecimalSeperator(profileviewpipe.PipeLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(profileviewpipe.StructureLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                    }
                    else if (baseBandStyle.BandType == BandType.SectionView)
                    {
                        var sectionViewpipe = (SectionalDataBandStyle)baseBandStyle;
                        ChangeLabelDecimalSeperator(sectionViewpipe.IncrementalSectionDataLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(sectionViewpipe.SampleLineStationLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                    }
                    else if (baseBandStyle.BandType == BandType.ProfileViewPressureNetwork)
                    {
                        var profileViewPressureNetwork = (PressureNetworkBandStyle)baseBandStyle;
                        ChangeLabelDecimalSeperator(profileViewPressureNetwork.AppurtenanceLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(profileViewPressureNetwork.FittingLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                        ChangeLabelDecimalSeperator(profileViewPressureNetwork.PressurePipeLabelStyleId, ReplaceToDecimal, ReplaceToDG, ta);
                    }
                }
                catch
                {
                }
            }
        }
        catch
        {
        }
    }
    /// <summary>
    /// Maps the decimal separator choice to its format code: Comma gives "AC", Dot gives "AP" and
    /// SystemSettings gives "AL". Any other value falls to default and keeps the initial "AC".
    /// </summary>
    public static string GetReplaceDecimalString(DecimalTypes type)
    {
        string StringToReturn = "AC";
        switch (type)
        {
            case DecimalTypes.Comma:
                StringToReturn = "AC";
                break;
            case DecimalTypes.Dot:
                StringToReturn = "AP";
                break;
            case DecimalTypes.SystemSettings:
                StringToReturn = "AL";
                break;
            default:
                break;
        }
        return StringToReturn;
    }
    /// <summary>
    /// Maps the digit grouping choice to its code: Comma gives "GC", Dot "GP", SystemSettings "GL"
    /// and Space "GS". Any other value keeps the initial "GC".
    /// </summary>
    public static string GetReplaceDigitalGroupingString(DigitalGrouping type)
    {
        string StringToReturn = "GC";
        switch (type)
        {
            case DigitalGrouping.Comma:
                StringToReturn = "GC";
                break;
            case DigitalGrouping.Dot:
                StringToReturn = "GP";
                break;
            case DigitalGrouping.SystemSettings:
                StringToReturn = "GL";
                break;
            case DigitalGrouping.Space:
                StringToReturn = "GS";
                break;
            default:
                break;
        }
        return StringToReturn;
    }
    /// <summary>
    /// Replaces the decimal codes AP, AC, AL and the grouping codes GS, GC, GP, GL wherever they
    /// appear as "|X|", "|X)" or "(X|". Returns the new string, or "" when nothing changed. A null
    /// ActualValue throws at the first Contains, and an empty one returns "".
    /// </summary>
    public static string GetNewValue(string ActualValue, string DecimalType, string DigitalGroupingType)
    {
        // The original string is kept so that the end of the method can tell whether any
        // replacement altered it.
        string returnValue = ActualValue;
        // Within each delimiter pattern, the else-if chain picks only the first code found in the
        // listed order. Replace then rewrites every occurrence of that one code, and another code
        // in the same pattern is left as it was.
        if (ActualValue.Contains("|AP|") || ActualValue.Contains("|AC|") || ActualValue.Contains("|AL|"))
        {
            if (ActualValue.Contains("|AP|"))
            {
                ActualValue = ActualValue.Replace("|AP|", "|" + DecimalType + "|");
            }
            else if (ActualValue.Contains("|AC|"))
            {
                ActualValue = ActualValue.Replace("|AC|", "|" + DecimalType + "|");
            }
            else if (ActualValue.Contains("|AL|"))
            {
                ActualValue = ActualValue.Replace("|AL|", "|" + DecimalType + "|");
            }
        }
        // This pattern matches a code that closes a list, preceded by the "|" delimiter and
        // followed by ")".
        if (ActualValue.Contains("|AP)") || ActualValue.Contains("|AC)") || ActualValue.Contains("|AL)"))
        {
            if (ActualValue.Contains("|AP)"))
            {
                ActualValue = ActualValue.Replace("|AP)", "|" + DecimalType + ")");
            }
            else if (ActualValue.Contains("|AC)"))
            {
                ActualValue = ActualValue.Replace("|AC)", "|" + DecimalType + ")");
            }
            else if (ActualValue.Contains("|AL)"))
            {
                ActualValue = ActualValue.Replace("|AL)", "|" + DecimalType + ")");
            }
        }

        // This pattern matches a code that opens a list, followed by the "|" delimiter.
        if (ActualValue.Contains("(AP|") || ActualValue.Contains("(AC|") || ActualValue.Contains("(AL|"))
        {
            if (ActualValue.Contains("(AP|"))
            {
                ActualValue = ActualValue.Replace("(AP|", "(" + DecimalType + "|");
            }
            else if (ActualValue.Contains("(AC|"))
            {
                ActualValue = ActualValue.Replace("(AC|", "(" + DecimalType + "|");
            }
            else if (ActualValue.Contains("(AL|"))
            {
                ActualValue = ActualValue.Replace("(AL|", "(" + DecimalType + "|");
            }
        }
        // The grouping codes go through the same three patterns after the decimal ones. The codes
        // from GetReplaceDecimalString never begin with G, so text written by the decimal pass
        // cannot match here.
        if (ActualValue.Contains("|GS|") || ActualValue.Contains("|GC|") || ActualValue.Contains("|GP|") || ActualValue.Contains("|GL|"))
        {
            if (ActualValue.Contains("|GS|"))
            {
                ActualValue = ActualValue.Replace("|GS|", "|" + DigitalGroupingType + "|");
            }
            else if (ActualValue.Contains("|GC|"))
            {
                ActualValue = ActualValue.Replace("|GC|", "|" + DigitalGroupingType + "|");
            }
            else if (ActualValue.Contains("|GP|"))
            {
                ActualValue = ActualValue.Replace("|GP|", "|" + DigitalGroupingType + "|");
            }
            else if (ActualValue.Contains("|GL|"))
            {
                ActualValue = ActualValue.Replace("|GL|", "|" + DigitalGroupingType + "|");
            }
        }
        if (ActualValue.Contains("|GS)") || ActualValue.Contains("|GC)") || ActualValue.Contains("|GP)") || ActualValue.Contains("|GL)"))
        {
            if (ActualValue.Contains("|GS)"))
            {
                ActualValue = ActualValue.Replace("|GS)", "|" + DigitalGroupingType + ")");
            }
            else if (ActualValue.Contains("|GC)"))
            {
                ActualValue = ActualValue.Replace("|GC)", "|" + DigitalGroupingType + ")");
            }
            else if (ActualValue.Contains("|GP)"))
            {
                ActualValue = ActualValue.Replace("|GP)", "|" + DigitalGroupingType + ")");
            }
            else if (ActualValue.Contains("|GL)"))
            {
                ActualValue = ActualValue.Replace("|GL)", "|" + DigitalGroupingType + ")");
            }
        }



        if (ActualValue.Contains("(GS|") || ActualValue.Contains("(GC|") || ActualValue.Contains("(GP|") || ActualValue.Contains("(GL|"))
        {
            if (ActualValue.Contains("(GS|"))
            {
                ActualValue = ActualValue.Replace("(GS|", "(" + DigitalGroupingType + "|");
            }
            else if (ActualValue.Contains("(GC|"))
            {
                ActualValue = ActualValue.Replace("(GC|", "(" + DigitalGroupingType + "|");
            }
            else if (ActualValue.Contains("(GP|"))
            {
                ActualValue = ActualValue.Replace("(GP|", "(" + DigitalGroupingType + "|");
            }
            else if (ActualValue.Contains("(GL|"))
            {
                ActualValue = ActualValue.Replace("(GL|", "(" + DigitalGroupingType + "|");
            }
        }
        // A replacement that puts back the same code, such as "|AC|" for "|AC|", also ends as "".
        // Example: "(AP|GC)" with DecimalType "AC" and DigitalGroupingType "GS" becomes "(AC|GC)"
        // at the "(AP|" check, then "(AC|GS)" at the "|GC)" check. That differs from the input, so
        // "(AC|GS)" is returned.
        if (returnValue == ActualValue)
            returnValue = "";
        else
            returnValue = ActualValue;

        return returnValue;
    }
    /// <summary>
    /// Reads a public property by name through reflection. A dotted path is split at its first dot
    /// only, so "A.B.C" reads "A" and then recursively reads "B.C" on that value. A name with no
    /// matching property yields null; if that null is an intermediate value, the recursive call
    /// fails the src check with ArgumentException.
    /// </summary>
    public static object GetPropertyValue(object src, string propName)
    {
        if (src == null)
        {
            throw new System.ArgumentException("Value cannot be null.", nameof(src));
        }
        if (propName == null)
        {
            throw new System.ArgumentException("Value cannot be null.", nameof(propName));
        }
        if (propName.Contains("."))
        {
            var temp = propName.Split(new char[] { '.' }, 2);
            return GetPropertyValue(GetPropertyValue(src, temp[0]), temp[1]);
        }
        else
        {
            var prop = src.GetType().GetProperty(propName);
            return prop?.GetValue(src, null) ?? null;
        }
    }

    /// <summary>
    /// Gives the number formats of every label, table and band style of the active drawing the chosen decimal
    /// separator and digit grouping, in one transaction.
    /// </summary>
    public static void Execute(DecimalTypes decimalType, DigitalGrouping digitalGrouping)
    {
        var db = Application.DocumentManager.MdiActiveDocument.Database;
        // UpdateStyles catches all of its own exceptions, so the commit runs even after an early
        // stop, and the edits made up to that point are kept.
        using (var ta = db.TransactionManager.StartTransaction())
        {
            new StyleUpdater { Decimaltype = decimalType, DigitalGroupingtype = digitalGrouping }.UpdateStyles(ta);
            ta.Commit();
        }
    }

    /// <summary>
    /// Carries the two user choices into UpdateStyles, which converts them to codes once and passes
    /// the strings to every helper.
    /// </summary>
    private sealed class StyleUpdater
    {
        public DecimalTypes Decimaltype;
        public DigitalGrouping DigitalGroupingtype;

        internal void UpdateStyles(Autodesk.AutoCAD.DatabaseServices.Transaction ta)
        {
            // An exception in any step not guarded by its own try ends the whole update at this
            // outer catch, skipping every later step. Only the pressure and abbreviation calls at
            // the end have their own try.
            try
            {
                var doc = CivilApplication.ActiveDocument;
                var labelStyles = doc.Styles.LabelStyles;
                // GetNewValue works on the two-letter codes, not the enums, so the conversion is
                // done once here.
                var decimalType = GetReplaceDecimalString(Decimaltype);
                var digitalGroupingType = GetReplaceDigitalGroupingString(DigitalGroupingtype);
                var labelStylesType = typeof(LabelStylesRoot);
                // Public properties of LabelStylesRoot whose type name ends in "Collection" are
                // read directly. Those whose type name ends in "Root" are walked one level down
                // through a dotted path such as prop.Name + "." + subProp.Name. Roots nested
                // deeper than that are not visited by this loop.
                foreach (var prop in labelStylesType.GetProperties())
                {
                    if (prop.PropertyType.Name.EndsWith("Collection"))
                    {
                        ChangeDecimalSeperator((LabelStyleCollection)GetPropertyValue(labelStyles, prop.Name), decimalType, digitalGroupingType, ta);
                    }
                    else if (prop.PropertyType.Name.EndsWith("Root"))
                    {
                        foreach (var subProp in prop.PropertyType.GetProperties())
                        {
                            if (subProp.PropertyType.Name.EndsWith("Collection"))
                            {
                                ChangeDecimalSeperator((LabelStyleCollection)GetPropertyValue(labelStyles, prop.Name + "." + subProp.Name), decimalType, digitalGroupingType, ta);
                            }
                        }
                    }
                }
                // Also covers roots that are reachable only through methods. IsSpecialName filters
                // out property getters, which the loop above already handled. Each chosen method
                // is invoked with no arguments, and the collections on the root it returns are
                // processed.
                foreach (var method in labelStylesType.GetMethods())
                {
                    if (method.ReturnType.Name.EndsWith("Root") && !method.IsSpecialName)
                    {
                        var root = method.Invoke(labelStyles, new object[0]);
                        foreach (var prop in root.GetType().GetProperties())
                        {
                            if (prop.PropertyType.Name.EndsWith("Collection"))
                            {
                                ChangeDecimalSeperator((LabelStyleCollection)GetPropertyValue(root, prop.Name), decimalType, digitalGroupingType, ta);
                            }
                        }
                    }
                }
                var tableStyles = doc.Styles.TableStyles;
                // Table roots are scanned through the declared type TableStylesRoot, one level
                // only.
                foreach (var prop in typeof(TableStylesRoot).GetProperties())
                {
                    if (prop.PropertyType.Name.EndsWith("Collection"))
                    {
                        ChangeDecimalSeperator((TableStyleCollection)GetPropertyValue(tableStyles, prop.Name), decimalType, digitalGroupingType, ta);
                    }
                }
                var bandStyles = doc.Styles.BandStyles;
                // Band roots are scanned through the runtime type of the object, so properties
                // declared on a derived class are included as well.
                foreach (var prop in bandStyles.GetType().GetProperties())
                {
                    if (prop.PropertyType.Name.EndsWith("Collection"))
                    {
                        ChangeDecimalSeperator((BandStyleCollection)GetPropertyValue(bandStyles, prop.Name), decimalType, digitalGroupingType, ta);
                    }
                }
                // The pressure network styles and the abbreviations each get their own try, so a
                // failure in one still lets the other run. Pressure styles that the reflection
                // pass already rewrote come back unchanged here, because GetNewValue returns "" on
                // a second pass.
                try
                {
                    HandlePressurePipe(doc, decimalType, digitalGroupingType, ta);
                }
                catch
                {
                }
                try
                {
                    // Runs last and edits drawing settings rather than style objects, so it takes
                    // no transaction.
                    HandleAlignmentGeoPointEntityData(decimalType, digitalGroupingType);
                }
                catch
                {
                }
            }
            catch
            {
            }
        }
    }
}
