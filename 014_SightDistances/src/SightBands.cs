/*
 * Draws sight-distance and stopping-distance graphs for a Civil 3D profile view as a block placed
 * under the view's bottom bands. The constructor shows the dialog again and again, and each
 * accepted dialog runs CreateSDBand. CreateSDBand picks the band style and the profile view whose
 * station range matches the dialog. AddSDBandToProfileView then adds the band if needed and works
 * out where it sits. CreateBlock scales the graph to the band height, builds a named block from
 * lines and MText through CreateBlockElements, CreateLine and CreateText, and inserts one
 * reference into model space.
 */
using System;
using System.Linq;
using System.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using AutoCAD.Extensions.DatabaseServices;
using AD = Autodesk.AutoCAD.ApplicationServices.Application;
using ADO = Autodesk.AutoCAD.DatabaseServices.ObjectId;

namespace SightDistances;

public class SightBands
{
    /// <summary>
    /// Style chosen by name in CreateSDBand; AddSDBandToProfileView and CreateBlock read its name,
    /// object id and band height, so it must be set before they run.
    /// </summary>
    private Model.BandStyleData _bandStyleData;

    private readonly Model.CreateBandsModel _dialogData;
    /// <summary>
    /// Multiplies band heights, gaps and the text height, and is the starting vertical scale that
    /// CreateBlock halves.
    /// </summary>
    private double _scale = 1;

    public SightBands()
    {
        // A fresh dialog is built on each pass; the loop ends at the first cancel, and each
        // accepted dialog attempts one more band block.
        for (var ui = new UI.CreateBandsDialog(); AD.ShowModalWindow(ui) == true; ui = new UI.CreateBandsDialog())
        {
            _dialogData = ui.DialogData;
            CreateSDBand();
        }
    }

    private void CreateBlockElements(Model.SightDistanceModel sdModel, double textHeight, double gap, double scale,
        BlockTableRecord btr, Transaction transaction)
    {
        var overlapStation = -1.0;
        // Moves row stations into block coordinates so the profile start station becomes x = 0;
        // with a profile starting at 100, a row at 250 lands at 150.
        sdModel.Rows.ToList().ForEach(r =>
        {
            r.Station -= _dialogData.ProfileStartStation;
        });

        // Each pass draws the segment between row i and row i + 1, so n rows give n - 1 segments
        // and a single row draws nothing.
        for (var i = 0; i < sdModel.Rows.Count - 1; i++)
        {
            var start = sdModel.Rows[i];
            var end = sdModel.Rows[i + 1];
            var profileLength = _dialogData.ProfileEndStation - _dialogData.ProfileStartStation;
            // Segments reaching beyond the profile are dropped: for a 200-long profile, forward
            // rows at 190 and 210 are skipped because the end exceeds 200, and backward rows are
            // tested with start and end swapped.
            if (sdModel.IsForward && (start.Station < 0 || end.Station > profileLength))
            {
                continue;
            }

            if (!sdModel.IsForward && (end.Station < 0 || start.Station > profileLength))
            {
                continue;
            }

            // Backward values are the default; the forward branch swaps the layers, shifts the
            // labels by gap and hangs the sight label from its top-left corner.
            var layerSightDistance = _dialogData.LayerSightDistanceBackward;
            var layerStoppingDistance = _dialogData.LayerStoppingDistanceBackward;
            double station = start.Station;
            var attachmentPoint = AttachmentPoint.BottomLeft;
            if (sdModel.IsForward)
            {
                layerSightDistance = _dialogData.LayerSightDistanceForward;
                layerStoppingDistance = _dialogData.LayerStoppingDistanceForward;
                station += gap;
                attachmentPoint = AttachmentPoint.TopLeft;
            }

            var location = new Point3d(station, gap, 0);

            // Both curves use the vertical scale that CreateBlock chose for the axis labels, so y
            // = distance × scale.
            CreateLine(new Point3d(start.Station, start.SightDistance * scale, 0),
                new Point3d(end.Station, end.SightDistance * scale, 0), layerSightDistance, btr, transaction);
            CreateLine(new Point3d(start.Station, start.StoppingDistance * scale, 0),
                new Point3d(end.Station, end.StoppingDistance * scale, 0), layerStoppingDistance, btr, transaction);

            // The sight distance label is turned a quarter turn and stands at the foot of the
            // band, at this segment's start.
            CreateText(location,
                attachmentPoint,
                textHeight,
                Math.Round(start.SightDistance).ToString(),
                Math.PI / 2,
                btr, transaction);

            var d = (int)Math.Round(start.StoppingDistance);
            // Stopping distance is labelled only when its rounded value differs from the previous
            // segment's; overlapStation starts at -1, so 120, 120, 125 yields labels for 120 and
            // 125 only.
            if (Math.Abs(overlapStation - d) > 0)
            {
                var str = $"{d} {Properties.Resources.SymbolMeter}";
                location = new Point3d(station, d * scale, 0);
                CreateText(location,
                    sdModel.IsForward ? AttachmentPoint.BottomLeft : AttachmentPoint.TopRight,
                    textHeight,
                    str,
                    0,
                    btr, transaction);
            }

            overlapStation = d;
        }
    }

    private void CreateLine(Point3d start, Point3d end, string layerName, BlockTableRecord btr, Transaction transaction)
    {
        using var line = new Autodesk.AutoCAD.DatabaseServices.Line(start, end);
        line.SetDatabaseDefaults();
        line.Visible = true;
        // An empty layer name falls back to the block layer instead of keeping the database
        // default.
        if (!string.IsNullOrEmpty(layerName))
        {
            line.Layer = layerName;
        }
        else
        {
            line.Layer = _dialogData.LayerBlock;
        }

        // The line joins the block definition and the transaction, so it is committed or discarded
        // along with them.
        btr.AppendEntity(line);
        transaction.AddNewlyCreatedDBObject(line, true);
        btr.UpdateAnonymousBlocks();
    }

    private MText CreateText(Point3d placement, AttachmentPoint attachmentPoint, double height, string content,
        double rotation, BlockTableRecord btr, Transaction transaction)
    {
        // Every text goes on the block layer, whatever layer the lines it annotates use.
        var txt = new MText
        {
            Contents = content,
            Location = placement,
            TextHeight = height,
            Layer = _dialogData.LayerBlock,
            Rotation = rotation,
            Attachment = attachmentPoint
        };

        btr.AppendEntity(txt);
        transaction.AddNewlyCreatedDBObject(txt, true);
        btr.UpdateAnonymousBlocks();
        return txt;
    }

    /// <summary>
    /// Add new band to profile view.
    /// </summary>
    private void AddSDBandToProfileView(ADO pvId)
    {
        // Create BandSet
        using var tr = new DocumentTransaction();
        var pv = pvId.GetObject(OpenMode.ForRead) as ProfileView;
        var bandSet = pv.Bands;
        var bottonBandItems = bandSet.GetBottomBandItems();
        var height = 0d;
        var bFind = false;
        // Adds band height plus gap for each bottom band, up to and including the first whose
        // style name matches, giving the distance from the view's bottom edge to the bottom of
        // that band.
        foreach (ProfileViewBandItem item in bottonBandItems)
        {
            if (bFind)
            {
                break;
            }
            var band = (BandStyle)item.BandStyleId.GetObject(OpenMode.ForRead);
            height += (band.BandHeight + item.Gap) * _scale;
            if (band.Name.Equals(_bandStyleData.Name))
            {
                bFind = true;
            }
        }

        // A missing band is appended as the last bottom band, and its height and its gap, StyleGap
        // / 1000, join the total: existing bands of 10 (gap 0) and 15 (gap 2) give 27, and a
        // 20-high band with StyleGap 5000 makes 27 + 20 + 5 = 52.
        if (!bFind)
        {
            pv.UpgradeOpen();
            bottonBandItems = bandSet.GetBottomBandItems();
            bottonBandItems.Add(_bandStyleData.BandObjectId);
            bandSet.SetBottomBandItems(bottonBandItems);
            height += _bandStyleData.BandHeight * _scale;
            foreach (ProfileViewBandItem item in bottonBandItems)
            {
                var band = (BandStyle)item.BandStyleId.GetObject(OpenMode.ForRead);
                if (band.Name.Equals(_bandStyleData.Name))
                {
                    item.Gap = _dialogData.StyleGap / 1000d;
                    height += item.Gap * _scale;
                    break;
                }
            }
            // Writing the list back again applies the gap just set on the matching item.
            bandSet.SetBottomBandItems(bottonBandItems);
        }

        // The base point is the view's lower-left corner moved down by the summed height, so the
        // graph's zero line sits on the bottom of the band.
        var extents = pv.Bounds.Value;
        var plotX = extents.MinPoint.X;
        var plotY = extents.MinPoint.Y - height;

        CreateBlock(new Point3d(plotX, plotY, 0));
    }

    private void CreateSDBand()
    {
        // With no style matching the dialog's name, nothing is created.
        _bandStyleData = _dialogData.StylesList.FirstOrDefault(s => s.Name == _dialogData.BandStyle);
        if (_bandStyleData == null)
        {
            return;
        }
        using var tr = new DocumentTransaction();
        var profileview =((Alignment)tr.GetObject(_dialogData.Alignment.ObjectId, OpenMode.ForRead)).GetProfileViewIds();
        foreach (ADO oid in profileview)
        {
            var pv = (ProfileView)oid.GetObject(OpenMode.ForRead);
            // Station ranges are compared after rounding to four decimals, and only the first
            // matching profile view gets the band.
            if (Math.Round(pv.StationEnd,4).Equals(Math.Round(_dialogData.ProfileEndStation,4)) && Math.Round(pv.StationStart,4).Equals(Math.Round(_dialogData.ProfileStartStation,4)))
            {
                AddSDBandToProfileView(oid);
                break;
            }
        }
    }

    private void CreateBlock(Point3d basePoint)
    {
        var gap = 0d;
        var textHeight = 1d * _scale;
        // The largest sight or stopping distance in either direction sets the graph's top;
        // Enumerable.Max throws if either row list is empty.
        var dMaxHeight = Math.Max(_dialogData.SightDistancesBackward.Rows.Max(r => Math.Max(r.StoppingDistance, r.SightDistance)),
            _dialogData.SightDistancesForward.Rows.Max(r => Math.Max(r.StoppingDistance, r.SightDistance)));
        // scale for graph to fit the band height
        var dScaleHeight = _scale;

        // Halves the vertical scale until the top value fits strictly inside the band: a maximum
        // of 250 in a 40-high band at scale 1 goes 250, 125, 62.5, 31.25, ending at scale 0.125.
        while (true)
        {
            if (dMaxHeight * dScaleHeight < _bandStyleData.BandHeight)
            {
                break;
            }

            dScaleHeight /= 2;
        }

        using var tr = new DocumentTransaction();
        var curDb = HostApplicationServices.WorkingDatabase;
        var bt = (BlockTable)curDb.BlockTableId.GetObject(OpenMode.ForWrite);

        var modelSpace =
            (BlockTableRecord)bt[BlockTableRecord.ModelSpace].GetObject(OpenMode.ForWrite);

        // Each run adds a new block definition under the dialog's band name, so that name must not
        // already be in the block table.
        var btr = new BlockTableRecord
        {
            Name = _dialogData.NameBand
        };
        bt.Add(btr);
        tr.AddNewlyCreatedDBObject(btr, true);

        // Axis labels: 0 at the bottom-left and the rounded maximum at the scaled top, moved right
        // by one text height.
        String str = $"0 {Properties.Resources.SymbolMeter}";
        var p = new Point3d(gap, gap, 0);
        CreateText(p, AttachmentPoint.BottomLeft, textHeight, str, 0, btr,tr);

        str = $"{Math.Round(dMaxHeight, 0)} {Properties.Resources.SymbolMeter}";
        p = new Point3d(textHeight, dMaxHeight * dScaleHeight - gap, 0);
        CreateText(p, AttachmentPoint.TopLeft, textHeight, str, 0, btr, tr);

        // Both directions draw into the same block at the same scale, so the forward and backward
        // curves share one axis.
        CreateBlockElements(_dialogData.SightDistancesForward, textHeight, gap, dScaleHeight, btr, tr);
        CreateBlockElements(_dialogData.SightDistancesBackward, textHeight, gap, dScaleHeight, btr, tr);
        bt.DowngradeOpen();
        btr.DowngradeOpen();

        // Create Block
        using var blkRef = new BlockReference(basePoint, btr.ObjectId);
        // The reference goes on the block layer when one is given, and is added to model space in
        // the same transaction.
        blkRef.SetDatabaseDefaults();
        if (!string.IsNullOrEmpty(_dialogData.LayerBlock))
        {
            blkRef.Layer = _dialogData.LayerBlock;
        }

        modelSpace.AppendEntity(blkRef);
        tr.AddNewlyCreatedDBObject(blkRef, true);
        modelSpace.UpdateAnonymousBlocks();
    }
}
