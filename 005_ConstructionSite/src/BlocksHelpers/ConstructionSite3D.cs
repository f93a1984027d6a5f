/*
 * Holds the ids of a block and a curve and provides two ways to place a block reference in 3D.
 * Transform3D moves the block to the origin, stands it up about an axis that lies in the current
 * UCS XY plane at the given angle, and then sets its position to the reference point's 3D
 * location. RotateBlock turns a block a quarter turn about its own X axis, or three quarters when
 * inverted, around its bottom-middle point.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using ConstructionSite.Helpers;
using ConstructionSite.Model;
using System;
using System.Linq;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace ConstructionSite.BlocksHelpers
{
    public class ConstructionSite3D
    {
        public ObjectId BlockID { get; set; }
        public ObjectId CurveID { get; set; }
        public ConstructionSite3D(ObjectId blockID, ObjectId curveID)
        {
            BlockID = blockID;
            CurveID = curveID;
        }

        private void Transform3D(BlockReference OrthognalBlock, Document acDoc, double rotation, ReferencePoint RPMain)
        {
            // Move the block to the origin by a displacement vector from block position to origin
            var VecToStart = OrthognalBlock.Position.GetVectorTo(Point3d.Origin);
            // Moving to the origin first means the rotation about an axis through the origin turns
            // the block in place rather than swinging it around.
            OrthognalBlock.TransformBy(Matrix3d.Displacement(VecToStart));

            var ccs = acDoc.Editor.CurrentUserCoordinateSystem.CoordinateSystem3d;

            // The rotation is in radians about the UCS Z axis, so a rotation of 0 gives the UCS X
            // axis itself.
            var AlgVec = ccs.Xaxis.RotateBy(rotation,  ccs.Zaxis);

            // Set alignedMatrix by creating an arbitrary rotation matrix
            const double deg90InRads = Math.PI * 1.5;

            // The angle is 1.5π radians (270°), and the rotation axis passes through the world
            // origin where the block now sits.
            Matrix3d alignedMatrix = Matrix3d.Rotation(deg90InRads, AlgVec, new Point3d(0, 0, 0));

            OrthognalBlock.TransformBy(alignedMatrix);


            var point = RPMain.GetLocationFor3DBlock();
            // Setting Position after the rotations keeps the new orientation and only moves the
            // insertion point onto the row-middle reference point.
            OrthognalBlock.Position = point;
        }

        private void RotateBlock(BlockReference cloneblock, bool IsInvert3D, ReferencePoint RPMain)
        {
            var cs3d = cloneblock.BlockTransform.CoordinateSystem3d;
            // π/2 is a quarter turn; inverting adds π, giving 3π/2.
            double degree = Math.PI / 2;
            if (IsInvert3D)
            {
                degree += Math.PI;
            }
            // Rotating about the block's own X axis through the bottom-middle point keeps that
            // point fixed.
            Matrix3d rotationMatrix = Matrix3d.Rotation(degree, cs3d.Xaxis, RPMain.GetBottomMiddleWCS());
            cloneblock.TransformBy(rotationMatrix);
        }
    }
}
