/*
 * Places copies of a sign block at regular distances along a curve, turns and offsets each copy,
 * and merges them into one block reference. AddBlocksOnEntity works in one outer transaction,
 * while TranslateBlock moves each copy in transactions nested inside it. When the merged reference
 * is highlighted, its id is kept in TransBlockID so RemoveGraphics can erase the highlight and
 * delete it.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Windows.Interop;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.GraphicsInterface;
using AutoCAD.Extensions.DatabaseServices;
using ConstructionSite.Helpers;
using ConstructionSite.Model;

namespace ConstructionSite.BlocksHelpers
{
    public partial class BlocksOnEntity
    {
        public BlocksOnEntity()
        {
            TransBlockID = new ObjectId();
        }

        /// <summary>
        /// Offsets are in drawing units and rotationAngle is in degrees. Distances whose placement
        /// throws are skipped silently, and the surviving copies are merged under EndBlockName,
        /// whose reference id is returned.
        /// </summary>
        public ObjectId AddBlocksOnEntity(CurveHelper curveHelper, double interval, double xOffset, double yoffset, bool isInvert, bool isAngleCurve, double rotationAngle, string SignName, ReferencePointType referencePoint, int skipInterval, int addInterval, int skipInStart, int skipInEnd, string EndBlockName, ObjectId prevLayerid, bool IsAddHighlight, bool IsZoom)
        {
            var aDoc = AcApp.DocumentManager.MdiActiveDocument;
            var ed = AcApp.DocumentManager.MdiActiveDocument.Editor;
            using Transaction ta = curveHelper.CurveID.Database.TransactionManager.StartTransaction();
            Curve curve = (Curve)ta.GetObject(curveHelper.CurveID, OpenMode.ForRead);

            foreach (var item in curveHelper.GetIntervals(interval, skipInterval, addInterval, skipInStart, skipInEnd))
            {
                try
                {
                    Point3d pt2 = curve.GetPointAtDist(item); // Get point on curve
                    // Called for every distance, but it copies the definition only the first time
                    // because it returns early once the name exists.
                    BlockReader.ImportBlockFromDwg(SignName);

                    ObjectId<BlockReference> btrId = aDoc.TryInsertBlockReference(SignName, pt2, new Dictionary<string, string>(), "0");
                    BlockReference btr = (BlockReference)ta.GetObject((ObjectId)btrId, OpenMode.ForWrite);

                    if (isAngleCurve)
                    {
                        // Only the derivative's direction matters: angles come from GetAngleTo,
                        // and offset directions are unit vectors built by rotating XAxis, so its
                        // length never scales the offsets.
                        Vector3d unitTangent = curve.GetFirstDerivative(pt2);
                        if (isInvert) unitTangent = -unitTangent;
                        Vector3d yAxis = Autodesk.AutoCAD.Geometry.Vector3d.ZAxis;

                        double angle = Autodesk.AutoCAD.Geometry.Vector3d.XAxis.GetAngleTo(unitTangent, yAxis);
                        // Example: a tangent along +Y gives π/2, and rotationAngle 90 adds another
                        // π/2, so the sign points along -X.
                        angle = angle + ((rotationAngle * Math.PI) / 180);

                        btr.Rotation = angle;

                        var rotated2 = unitTangent.RotateBy(Math.PI / 2, Autodesk.AutoCAD.Geometry.Vector3d.ZAxis);
                        // Unit vector 90° counter-clockwise from the tangent, so a positive
                        // yoffset moves the sign to the left of the direction of travel.
                        var vd2 = Autodesk.AutoCAD.Geometry.Vector3d.XAxis.RotateBy(Autodesk.AutoCAD.Geometry.Vector3d.XAxis.GetAngleTo(rotated2, Autodesk.AutoCAD.Geometry.Vector3d.ZAxis), Autodesk.AutoCAD.Geometry.Vector3d.ZAxis);
                        var movependicularDistance = vd2.MultiplyBy(yoffset);
                        TranslateBlock(btr.ObjectId, movependicularDistance);

                        // Unit vector along the tangent, so xOffset shifts the sign forward along
                        // the curve.
                        rotated2 = Autodesk.AutoCAD.Geometry.Vector3d.XAxis.RotateBy(Autodesk.AutoCAD.Geometry.Vector3d.XAxis.GetAngleTo(unitTangent, Autodesk.AutoCAD.Geometry.Vector3d.ZAxis), Autodesk.AutoCAD.Geometry.Vector3d.ZAxis);
                        movependicularDistance = rotated2.MultiplyBy(xOffset);
                        TranslateBlock(btr.ObjectId, movependicularDistance);
                    }
                    else
                    {
                        var vd2 = Autodesk.AutoCAD.Geometry.Vector3d.YAxis.MultiplyBy(yoffset);
                        TranslateBlock(btr.ObjectId, vd2);
                        var vd3 = Autodesk.AutoCAD.Geometry.Vector3d.XAxis.MultiplyBy(xOffset);
                        TranslateBlock(btr.ObjectId, vd3);

                        // Example: rotationAngle 30 gives π/6, or π/6 + π when inverted, which
                        // turns the sign around.
                        btr.Rotation = (isInvert == true) ? ((rotationAngle * Math.PI) / 180) + Math.PI : (rotationAngle * Math.PI) / 180;
                    }
                    var refPoint = new ReferencePoint(btr, referencePoint);
                    // Moves the block by the vector from refPoint.Location to its position, so
                    // whatever was at that location ends at the insertion point held before this
                    // shift.
                    if (!refPoint.Location.Equals(btr.Position))
                        TranslateBlock(btr.ObjectId, refPoint.Location.GetVectorTo(btr.Position));
                    btr.Position = new Point3d(btr.Position.X, btr.Position.Y, btr.Position.Z);

                    result.Add(btr.ObjectId);
                }
                catch { continue; }
            }

            // Merges all placed copies into one block named EndBlockName, passing the curve id
            // along.
            MainBlockID = (ObjectId)BlockHelper.CreateABlockFromEntites(result, EndBlockName, curveHelper.CurveID);
            var blockToAddSign = (BlockReference)ta.GetObject(MainBlockID, OpenMode.ForRead);

            if (IsAddHighlight)
            {
                // Draws the merged reference as a highlight transient and remembers its id so
                // RemoveGraphics can erase it.
                TransientManager.CurrentTransientManager.AddTransient(blockToAddSign, TransientDrawingMode.Highlight, 128, new Autodesk.AutoCAD.Geometry.IntegerCollection());
                TransBlockID = MainBlockID;
            }
            if (IsZoom)
            {
                var extents = curve.GeometricExtents;
                extents.AddExtents(blockToAddSign.GeometricExtents);
                CivilHelper.ZoomWin(ed, extents.MinPoint, extents.MaxPoint);
            }
            // A null prevLayerid keeps the layer the merged reference was created on.
            if (!prevLayerid.IsNull) blockToAddSign.LayerId = prevLayerid;
            ta.Commit();
            return MainBlockID;
        }

        /// <summary>
        /// Moves a block reference in block space based on a displacement vector.
        /// </summary>
        /// <param name="blockid">The block reference ID.</param>
        /// <param name="directionVector">The direction vector to move the block.</param>
        public void TranslateBlock(ObjectId blockid, Vector3d directionVector)
        {
            using Transaction ta = blockid.Database.TransactionManager.StartTransaction();
            var btr2 = (BlockReference)ta.GetObject(blockid, OpenMode.ForWrite);
            btr2.TransformBy(Matrix3d.Displacement(directionVector));
            ta.Commit();
        }

        /// <summary>
        /// Erases the highlight transient and deletes the remembered reference while ignoring
        /// errors. TransBlockID is reset either way, so a second call does nothing.
        /// </summary>
        public void RemoveGraphics()
        {
            var db = AcApp.DocumentManager.MdiActiveDocument.Database;
            using Transaction ta = db.TransactionManager.StartTransaction();
            try
            {
                if (TransBlockID.IsNull == false)
                {
                    DBObject obj = ta.GetObject(TransBlockID, OpenMode.ForWrite);
                    var IntegerCollection = new Autodesk.AutoCAD.Geometry.IntegerCollection();
                    TransientManager.CurrentTransientManager.EraseTransient(obj, IntegerCollection);

                    CivilHelper.DeleteBlockReference(TransBlockID);
                }
            }
            catch
            {
            }

            TransBlockID = new ObjectId();
            ta.Commit();
        }
    }
}
