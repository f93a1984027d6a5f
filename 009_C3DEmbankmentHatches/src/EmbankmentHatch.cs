using EmbankmentHatches.Core;

namespace C3D.EmbankmentHatches
{
    using AutoCAD.Extensions.DatabaseServices;
    using AutoCAD.Extensions.Runtime;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.Runtime;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Builds one block holding an optional solid fill and the slope lines between the upper and
    /// lower curves, then inserts it and links it to those curves.
    /// </summary>
    public class EmbankmentHatch
    {
        private LinkManager _linkManager;
        private EditHatchDialogModel _model;
        private double _distance;
        private double _lengthLong;
        private double _lengthShort;

        public EmbankmentHatch(EditHatchDialogModel model, LinkManager linkManager)
        {
            _model = model;
            _linkManager = linkManager;
            _distance = _model.HatchDensity;
            // The percent settings become fractions, so 50 becomes 0.5 of the full line length.
            _lengthLong = _model.LengthLong / 100.0;
            _lengthShort = _model.LengthShort / 100.0;
        }

        /// <summary>
        /// Draw the hatching into a new block and insert a reference to it
        /// </summary>
        public void Draw()
        {
            TransactionHelper.Wrap(ta =>
            {
                // open the Block table for write
                var blockTable = (BlockTable)ta.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForWrite);
                // The name gets a random hex suffix so each hatch has its own block definition;
                // the "EmbankmentHatch" prefix is what the erase overrule matches.
                var block = new BlockTableRecord { Name = "EmbankmentHatch" + Guid.NewGuid().GetHashCode().ToString("X") };
                var blockId = blockTable.Add(block);
                ta.AddNewlyCreatedDBObject(block, true);

                if (_model.HatchOn)
                {
                    DrawHatch((ObjectId<BlockTableRecord>)blockId);
                }

                if (_model.LinesOn)
                {
                    DrawLines((ObjectId<BlockTableRecord>)blockId);
                }

                //add block reference in model space
                var modelBlockRef = new BlockReference(Point3d.Origin, blockId);
                var modelBlockRefId = modelBlockRef.AddToDatabase();

                // Every boundary curve is linked to the reference, so a change to either edge can
                // be traced back to this block.
                foreach(var upperId in _model.Boundary.UpperLine)
                {
                    _linkManager.Link(upperId, modelBlockRefId);
                }

                foreach (var lowerId in _model.Boundary.LowerLine)
                {
                    _linkManager.Link(lowerId, modelBlockRefId);
                }

                //write xdata
                _model.SaveTo(modelBlockRef);
            });
        }

        /// <summary>
        /// Function for drawing the solid hatching into the block
        /// </summary>
        /// <returns>The hatch object</returns>
        private Hatch DrawHatch(ObjectId<BlockTableRecord> blockId)
        {
            // Create the acHatch object and append it to the block table record
            var hatch = new Hatch();
            hatch.SetDatabaseDefaults();
            hatch.AddToDatabase(blockId);

            // Set the properties of the hatch object
            // Associative must be set after the hatch object is appended to the
            // block table record and before AppendLoop
            hatch.Associative = true;
            // HatchLayer must be set, because its object is opened to read the layer name.
            hatch.Layer = _model.HatchLayer!.Object.Name;
            hatch.Color = _model.HatchColor;
            hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
            hatch.AppendLoop(HatchLoopTypes.Outermost, _model.Boundary.BoundaryIds);
            if (_model.Boundary.InnerBoundaryIds.Count > 0)
            {
                hatch.AppendLoop(HatchLoopTypes.Default, _model.Boundary.InnerBoundaryIds);
            }
            // The hatch is evaluated before it is moved under the lines in the draw order.
            hatch.EvaluateHatch(true);

            _model.Boundary.DeleteFrontAndBacklines();
            MoveToBottom(hatch);

            return hatch;
        }

        /// <summary>
        /// Create the Lines for the hatching
        /// </summary>
        /// <returns>The list of lines</returns>
        private ICollection<Line> DrawLines(ObjectId<BlockTableRecord> blockId)
        {
            var i = 0;
            var variMaxValue = 1.0;
            ICollection<Line> list = new List<Line>();
            var distMaj = 0.0;
            //Schrittweise entlang der oberen Kante entlanggehen
            while (distMaj < _model.Boundary.UpperLine.GetLength())
            {
                var (pt, vector) = _model.Boundary.UpperLine.GetPointAndDirectionAtDistance(distMaj);
                // Turns the curve direction by 90 degrees in the plane, for a line crossing the
                // upper curve used to find the orthogonal end point.
                var orthoVec = new Vector3d(vector.Y, -vector.X, 0.0);
                var pt1 = pt.Add(orthoVec);
                var pt2 = pt.Add(orthoVec.Negate());
                var ortLine = new Line(pt1, pt2);

                Point3d? endpoint = null;
                //if _orthogonal, draw lines orthogonal else calculate 
                if (_model.Orthogonal)
                {
                    // If the cross line misses the lower curve, no line is drawn at this station
                    // and the loop moves on by the plain density step.
                    endpoint = _model.Boundary.LowerLine.IntersectWith(ortLine, pt);
                }
                else
                {
                    // Maps the position proportionally, for example 10 along an upper curve of 100
                    // with a lower curve of 80 gives 8.
                    var distMin = distMaj * _model.Boundary.LowerLine.GetLength() / _model.Boundary.UpperLine.GetLength();
                    // calculate the pt on the lower line at distance distMin from the start(reversed if necessary)
                    if (_model.Boundary.ReverseLower)
                    {
                        // A reversed lower curve is measured from its far end so the lines do not
                        // cross.
                        endpoint = _model.Boundary.LowerLine.GetPointAndDirectionAtDistance(_model.Boundary.LowerLine.GetLength() - distMin).Item1;
                    }
                    else
                    {
                        endpoint = _model.Boundary.LowerLine.GetPointAndDirectionAtDistance(distMin).Item1;
                    }
                }

                Line line = null;
                if (endpoint.HasValue)
                {
                    line = new Line(pt, endpoint.Value);
                    try
                    {
                        // draw the line, even and odd lines are shortened based on the lower and upper values
                        if (i % 2 != 0)
                        {
                            // even lines are shortened by lengthShort percent
                            Line line2 = new Line(pt, line.GetPointAtDist(line.Length * _lengthShort));
                            line2.Layer = _model.HatchLayer!.Object.Name;
                            line2.AddToDatabase(blockId);
                            list.Add(line2);
                        }
                        else
                        {
                            // odd lines are shortened by lengthLong percent
                            Line line2 = new Line(pt, line.GetPointAtDist(line.Length * _lengthLong));
                            line2.Layer = _model.HatchLayer!.Object.Name;
                            line2.AddToDatabase(blockId);
                            list.Add(line2);
                        }
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex) when (ex.ErrorStatus == ErrorStatus.Coincide)
                    {
                        EmbankmentHatchesAddIn.Instance!.Logger.Warn(Properties.Resources.warnCoincidenceStartEnd);
                    }
                }
                else
                {
                    distMaj += _distance;
                    i++;
                    continue;
                }

                if (_model.Variable)
                {
                    // In variable mode the first line sets the ratio, so later steps grow with
                    // line length, for example density 5 on a first line 10 long gives steps of
                    // half each line length.
                    if (i == 0 && line.Length > 0)
                    {
                        variMaxValue = _distance / line.Length;
                    }
                    var step = line.Length * variMaxValue;
                    distMaj += step > 0 ? step : _distance;
                }
                else
                {
                    distMaj += _distance;
                }
                i++;
            }
            return list;
        }

        /// <summary>
        /// Puts the fill under the lines in the draw order of the block it was added to.
        /// </summary>
        void MoveToBottom(Entity entity)
        {
            TransactionHelper.Wrap(ta =>
            {
                var blockTableRecord = ta.GetObject(entity.BlockId, OpenMode.ForRead) as BlockTableRecord;
                var drawOrderTable = ta.GetObject(blockTableRecord!.DrawOrderTableId, OpenMode.ForWrite) as DrawOrderTable;
                var idCol = new ObjectIdCollection();
                idCol.Add(entity.Id);
                drawOrderTable!.MoveToBottom(idCol);
            });
        }
    }
}
