/*
 * Runs a modal dialog loop that draws intersection sight triangles between a main and a secondary
 * alignment. Each time the dialog is confirmed, DoCreate runs its steps in a fixed order. It
 * validates the intersection sight distance, finds where the two alignments cross and places the
 * driver on the secondary alignment. It then finds where the offset alignments cross and builds
 * one triangle for each side. The triangles are driver position, intersection point and sight
 * distance point, stored in a named block with hatches and inserted into model space. Shared
 * fields carry stations, points and temporary offset object ids from step to step.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using SightDistances.Model;
using SightDistances.Properties;
using SightDistances.UI;
using System;
using System.Windows;
using AecEntity = Autodesk.Aec.DatabaseServices.Entity;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using MessageBox = System.Windows.MessageBox;

namespace SightDistances;

public partial class SightTriangles
{
    /// <summary>
    /// Smallest station difference, in drawing units, at which the driver is treated as distinct
    /// from the intersection.
    /// </summary>
    public const double Tolerance = 0.0001;
    private readonly CreateTrianglesModel _dialogData;
    private double _driverStation;
    private double _intersectionSightDistance;

    /// <summary>
    /// Opens a fresh dialog after every run and stops only when ShowModalWindow returns false or
    /// null. CleanUp and the regen run after DoCreate whatever it returns.
    /// </summary>
    public SightTriangles()
    {
        var dialog = new CreateTrianglesDialog();
        while (Application.ShowModalWindow(dialog) == true)
        {
            _dialogData = dialog.DialogData;
            var document = Application.DocumentManager.MdiActiveDocument;
            // Read again on each pass so the run targets whichever document is active when the
            // dialog closes.
            _database = document.Database;
            DoCreate();
            CleanUp();
            document.Editor.Regen();
            dialog = new CreateTrianglesDialog();
        }
    }

    /// <summary>
    /// Gives the static members, such as EraseExistingTriangleBlocks, a database before any
    /// instance exists.
    /// </summary>
    static SightTriangles()
    {
        _database = Application.DocumentManager.MdiActiveDocument.Database;
    }

    /// <summary>
    /// Each step reads fields set by the steps before it, so the order matters. The first failing
    /// step stops the run after showing its own message.
    /// </summary>
    private bool DoCreate()
    {
        if (!SetIntersectionSightDistance()) return false;
        if (!GetIntersection(out var intersectionPoint)) return false;
        if (!SetDriverStation(_dialogData.SecondaryAlignmentId.GetStation(intersectionPoint))) return false;
        SetOffsetsAndDriverPosition(intersectionPoint);
        if (!SetLeftRightIntersectionPoints()) return false;
        DrawTriangles();
        return true;
    }

    private bool SetIntersectionSightDistance()
    {
        // Rounded to three decimals before the check, so a value such as 0.0004 becomes 0 and is
        // rejected along with NaN.
        _intersectionSightDistance = Math.Round(_dialogData.GetIntersectionSightDistance(), 3);
        if (double.IsNaN(_intersectionSightDistance) || _intersectionSightDistance.Equals(0))
        {
            MessageBox.Show(Resources.ErrorInvalidIntersectionSD, Resources.TxtSDTriangles);
            return false;
        }

        return true;
    }

    private bool GetIntersection(out Point2d intersectionPoint)
    {
        // On failure intersectionPoint holds whatever GetIntersection wrote, and the caller stops
        // here.
        if (!_dialogData.MainAlignmentId.GetIntersection(_dialogData.SecondaryAlignmentId, out intersectionPoint))
        {
            MessageBox.Show(
                string.Format(
                    Resources.ErrorIntersectionPoint,
                    _dialogData.MainAlignmentName,
                    _dialogData.SecondaryAlignmentName),
                Resources.TitleSD,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
            return false;
        }

        var intersectionStation = _dialogData.SecondaryAlignmentId.GetStation(intersectionPoint);
        // Uses the same rule as SetDriverStation, applied only for the closeness check. For
        // example, intersection station 250 with distance 50 gives driver station 200.
        var driverStation = _dialogData.IsAtStation
            ? _dialogData.Station.Value
            : intersectionStation - _dialogData.DistanceToIntersection;
        // Shows the message when driver and intersection stations differ by less than Tolerance.
        // The method still returns true in this case.
        if (Math.Abs(intersectionStation - driverStation) <
            Tolerance)
        {
            MessageBox.Show(
                string.Format(Resources.ErrorTooCloseDriverPosition),
                Resources.TitleSD,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }

        return true;
    }

    /// <summary>
    /// A fixed station from the dialog is accepted without a range check. A distance-based station
    /// is accepted only if GetStationBetweenStartAndEnd returns it unchanged. For example,
    /// intersection 250 minus distance 300 gives −50, which fails when the alignment starts at 0.
    /// </summary>
    private bool SetDriverStation(double intersectingStation)
    {
        if (_dialogData.IsAtStation)
        {
            _driverStation = _dialogData.Station.Value;
            return true;
        }

        _driverStation = intersectingStation - _dialogData.DistanceToIntersection;
        if (_dialogData.SecondaryAlignmentId.GetStationBetweenStartAndEnd(_driverStation) == _driverStation)
        {
            return true;
        }

        MessageBox.Show(
            string.Format(
                Resources.ErrorDistaceToIntersectionTooMuch,
                _dialogData.SecondaryAlignmentName,
                _driverStation),
            Resources.TitleSD,
            MessageBoxButton.OK,
            MessageBoxImage.Error);
        return false;
    }

    /// <summary>
    /// Tries a direct alignment-to-alignment intersection first. If that fails, it falls back to an
    /// extended polyline of the offset secondary alignment, built once and reused by both sides.
    /// GetTriangle later uses that polyline, when it exists, in place of the offset alignment.
    /// </summary>
    private bool SetLeftRightIntersectionPoints()
    {
        if (!_offsetPrimaryAlignmentLeftId.GetIntersection(_offsetSecondaryAlignmentId, out _intersectionPointLeft))
        {
            if (_offsetSecondaryPolylineId.IsNull)
                _offsetSecondaryPolylineId =
                    _offsetSecondaryAlignmentId.GetExtendedPolylineId(_dialogData.OffsetMainAlignment);

            if (!_offsetPrimaryAlignmentLeftId.GetIntersectionWithPolylineId(_offsetSecondaryPolylineId,
                    out _intersectionPointLeft))
            {
                MessageBox.Show(Resources.ErrorOffsetIntersectionPoint, Resources.TitleSD,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                return false;
            }
        }

        // Same fallback as the left side. If the left side already built the polyline, it is not
        // rebuilt.
        if (!_offsetPrimaryAlignmentRightId.GetIntersection(_offsetSecondaryAlignmentId,
                out _intersectionPointRight))
        {
            if (_offsetSecondaryPolylineId.IsNull)
                _offsetSecondaryPolylineId =
                    _offsetSecondaryAlignmentId.GetExtendedPolylineId(_dialogData.OffsetMainAlignment);

            if (!_offsetPrimaryAlignmentRightId.GetIntersectionWithPolylineId(_offsetSecondaryPolylineId,
                    out _intersectionPointRight))
            {
                MessageBox.Show(Resources.ErrorOffsetIntersectionPoint, Resources.TitleSD,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns three curves that close a loop driver → intersection → sight distance point →
    /// driver, so the caller can hatch them as one boundary. The right side measures backward along
    /// its offset main alignment and the left side forward.
    /// </summary>
    private DBObjectCollection GetTriangle(bool right)
    {
        var output = new DBObjectCollection();
        Point2d intersectionPoint;
        ObjectId<Alignment> primaryALignmentId;
        var offsetTimes = 1;
        if (right)
        {
            intersectionPoint = _intersectionPointRight;
            primaryALignmentId = _offsetPrimaryAlignmentRightId;
            offsetTimes = -1;
        }
        else
        {
            intersectionPoint = _intersectionPointLeft;
            primaryALignmentId = _offsetPrimaryAlignmentLeftId;
        }

        // Station of the offset intersection on the chosen offset main alignment. For example, at
        // 500 with a sight distance of 120, the left point is at 620 and the right point at 380.
        // Both pass through GetStationBetweenStartAndEnd.
        var intersectingStationAccil = primaryALignmentId.GetStation(intersectionPoint);
        var stationSightDistance = primaryALignmentId.GetStationBetweenStartAndEnd(
            intersectingStationAccil + offsetTimes * _intersectionSightDistance);

        primaryALignmentId.GetPointLocation(stationSightDistance, 0, out var sightDistancePoint);
        // In the parallel case the first two edges are pieces split from the offset curves, so
        // they follow the alignment geometry. Otherwise they are straight lines.
        if (_dialogData.IsParallel)
        {
            if (!_offsetSecondaryPolylineId.IsNull)
                output.Add(
                    _offsetSecondaryPolylineId.SplitCurve(_driverPosition.ConvertTo2D(), intersectionPoint));
            else
                output.Add(_offsetSecondaryAlignmentId.SplitCurve(_driverPosition.ConvertTo2D(), intersectionPoint));

            output.Add(primaryALignmentId.SplitCurve(intersectionPoint, sightDistancePoint));
        }
        else
        {
            output.Add(new Line(_driverPosition, intersectionPoint.ConvertTo3D()));
            output.Add(new Line(intersectionPoint.ConvertTo3D(), sightDistancePoint.ConvertTo3D()));
        }

        // The closing sight line is always straight.
        output.Add(new Line(sightDistancePoint.ConvertTo3D(), _driverPosition));
        return output;
    }

    /// <summary>
    /// Erases the temporary offset alignments and polyline. It resets the polyline id to null so
    /// the next run's IsNull checks rebuild it.
    /// </summary>
    private void DeleteTemporaryObjects(Transaction ta)
    {
        _offsetPrimaryAlignmentLeftId.DeleteObject();
        _offsetPrimaryAlignmentRightId.DeleteObject();
        _offsetSecondaryAlignmentId.DeleteObject();
        _offsetSecondaryPolylineId.DeleteObject();
        _offsetSecondaryPolylineId = (ObjectId<Polyline>)ObjectId.Null;
    }

    /// <summary>
    /// Removes every block whose name starts with "SightTriangles". The references are erased
    /// before the definition that they point to.
    /// </summary>
    private static void EraseExistingTriangleBlocks(Transaction ta)
    {
        var blockTableId = _database.BlockTableId;
        foreach (ObjectId blockTableRecordId in (BlockTable)blockTableId.GetObject(OpenMode.ForWrite))
        {
            var blockTableRecord = (BlockTableRecord)blockTableRecordId.GetObject(OpenMode.ForRead);
            if (!blockTableRecord.Name.StartsWith("SightTriangles")) continue;
            foreach (ObjectId blockReferenceId in blockTableRecord.GetBlockReferenceIds(true, true))
                blockReferenceId.GetObject(OpenMode.ForWrite).Erase();
            // The record was opened for read for the name test, so it is upgraded before it is
            // erased.
            blockTableRecord.UpgradeOpen();
            blockTableRecord.Erase();
        }
    }

    /// <summary>
    /// Driver station is set again here from the real intersection. When the intersection lies at a
    /// lower station than the driver, the signs of both offsets and of the sight distance are
    /// flipped. This mutates the dialog data, so left and right and the measuring direction stay
    /// consistent with the driving direction.
    /// </summary>
    private void CreateOffsetAlignments(Transaction ta, Point2d intersectionPoint)
    {
        var alignmentStyleId = ((AecEntity)_dialogData.SecondaryAlignmentId.GetObject(OpenMode.ForRead)).StyleId;
        var intersectingStation = _dialogData.SecondaryAlignmentId.GetStation(intersectionPoint);
        if (!SetDriverStation(intersectingStation)) return;
        if (intersectingStation < _driverStation)
        {
            _dialogData.OffsetSecondaryAlignment *= -1;
            _intersectionSightDistance = _intersectionSightDistance * -1;
            _dialogData.OffsetMainAlignment *= -1;
        }

        _offsetSecondaryAlignmentId = _dialogData.SecondaryAlignmentId.CreateOffsetAlignment(
            $"dummySA_{_dialogData.SecondaryAlignmentName}",
            _dialogData.OffsetSecondaryAlignment,
            alignmentStyleId);
        // The driver sits on the secondary alignment at the driver station, shifted sideways by
        // the secondary offset.
        _dialogData.SecondaryAlignmentId.GetPointLocation(_driverStation, _dialogData.OffsetSecondaryAlignment,
            out var driverPosition);
        _driverPosition = driverPosition.ConvertTo3D();

        // The left copy uses the negated main offset and the right copy the offset as given, so
        // both sides of the main alignment are covered.
        _offsetPrimaryAlignmentLeftId = _dialogData.MainAlignmentId.CreateOffsetAlignment(
            $"dummyPALeft_{_dialogData.MainAlignmentName}",
            -_dialogData.OffsetMainAlignment,
            alignmentStyleId);
        _offsetPrimaryAlignmentRightId = _dialogData.MainAlignmentId.CreateOffsetAlignment(
            $"dummyPARight_{_dialogData.MainAlignmentName}",
            _dialogData.OffsetMainAlignment,
            alignmentStyleId);
    }

    /// <summary>
    /// Returns false only when the user declines to replace a block of the same name. The block
    /// origin and the reference insertion point are both the driver position.
    /// </summary>
    private bool CreateTrianglesBlock(Transaction ta, DBObjectCollection pointsRight, DBObjectCollection pointsLeft,
        double hatchAngle)
    {
        var bockTable = (BlockTable)_database.BlockTableId.GetObject(OpenMode.ForWrite);
        var model =
            (BlockTableRecord)bockTable[BlockTableRecord.ModelSpace].GetObject(OpenMode.ForWrite);
        var blockTableRecord = new BlockTableRecord();
        // The name joins the alignment names, offsets, driver station and sight distance. The same
        // inputs therefore produce the same name and trigger the replace prompt.
        var blockName = $@"SightTriangles_{_dialogData.SecondaryAlignmentName}_{_dialogData.OffsetSecondaryAlignment}" +
                        $@"{_dialogData.MainAlignmentName}_{_dialogData.OffsetMainAlignment}" +
                        $@"{_driverStation}{_dialogData.GetIntersectionSightDistance()}";
        blockName = blockName.ReplaceComma();
        if (bockTable.Has(blockName))
        {
            var result =
                MessageBox.Show(Resources.ErrorBlockExists, Resources.TitleSD, MessageBoxButton.YesNo,
                    MessageBoxImage.Question);
            if (result == MessageBoxResult.No) return false;
            var existingRecord = (BlockTableRecord)bockTable[blockName].GetObject(OpenMode.ForWrite);
            foreach (ObjectId blockReferenceId in existingRecord.GetBlockReferenceIds(true, true))
                blockReferenceId.GetObject(OpenMode.ForWrite).Erase();
            existingRecord.Erase();
        }

        blockTableRecord.Name = blockName;
        blockTableRecord.Origin = _driverPosition;
        var blockId = bockTable.Add(blockTableRecord);
        ta.AddNewlyCreatedDBObject(blockTableRecord, true);
        // Right side first, then left. Each side gets its own hatch built from that side's three
        // curve ids.
        DBObjectCollection[] newLines = { pointsRight, pointsLeft };
        foreach (var newLine in newLines)
        {
            var ids = new ObjectIdCollection();
            foreach (Curve curve in newLine)
            {
                var objId = blockTableRecord.AppendEntity(curve);
                ta.AddNewlyCreatedDBObject(curve, true);
                // Layer is set after the curve is in the database and the transaction.
                curve.Layer = _dialogData.Layer;
                ids.Add(objId);
            }

            CreateHatch(blockId, ids, hatchAngle);
        }

        var blockReference = new BlockReference(_driverPosition, blockId);
        model.AppendEntity(blockReference);
        ta.AddNewlyCreatedDBObject(blockReference, true);
        return true;
    }

    /// <summary>
    /// Adds a predefined-pattern, non-annotative hatch to the given block. The hatch is made
    /// database-resident before its loop of object ids is attached and evaluated.
    /// </summary>
    private void AppendHatch(Transaction ta, ObjectId blockId, ObjectIdCollection objIds, double hatchAngle)
    {
        var blockTableRecord = (BlockTableRecord)blockId.GetObject(OpenMode.ForWrite);
        var hatch = new Hatch();
        hatch.SetHatchPattern(HatchPatternType.PreDefined, _dialogData.Hatch);
        blockTableRecord.AppendEntity(hatch);
        ta.AddNewlyCreatedDBObject(hatch, true);
        hatch.Annotative = AnnotativeStates.False;
        hatch.Layer = _dialogData.LayerHatch;
        hatch.PatternAngle = hatchAngle;
        hatch.AppendLoop(HatchLoopTypes.Default, objIds);
        hatch.EvaluateHatch(true);
    }
}
