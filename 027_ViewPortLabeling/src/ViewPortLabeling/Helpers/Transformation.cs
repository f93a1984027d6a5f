/*
 * Maps points between a viewport's paper space and model space with composed matrices, uses them
 * to carry lengths across, and rotates an entity about any point.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ViewPortLabeling.Helpers
{
    public class Transformation
    {
        public static Matrix3d GetMatrixFromPaperSpaceToModelSpace(Viewport vp)
        {
            return vp.DCS2WCS() * vp.PSDCS2DCS();
        }

        public static Matrix3d GetMatrixFromModelSpaveToPaperSpace(Viewport vp)
        {
            return vp.DCS2PSDCS() * vp.WCS2DCS();
        }

        public static double GetLengthInPaperSpaceFromModelSpace(Viewport vp, double lengthInModelSpace)
        {
            // The length is carried over by transforming a segment of that length from the origin
            // along X and reading its length back.
            Line msLine = new Line(Point3d.Origin, new Point3d(lengthInModelSpace, 0, 0));
            var m = GetMatrixFromModelSpaveToPaperSpace(vp);
            msLine.TransformBy(m);
            return msLine.Length;
        }
        public static double GetLengthInModelSpaceFromPaperSpace(Viewport vp, double lengthInPaperSpace)
        {
            Line msLine = new Line(Point3d.Origin, new Point3d(lengthInPaperSpace, 0, 0));
            var m = GetMatrixFromPaperSpaceToModelSpace(vp);
            msLine.TransformBy(m);
            return msLine.Length;
        }

        public static void TransformEntity(Entity entity, Point3d rotationAround, double angle) 
        {
            Vector3d vec = rotationAround.GetVectorTo(Point3d.Origin);
            entity.TransformBy(Matrix3d.Displacement(vec));
            // Shifting rotationAround to the origin, rotating about Z there and shifting back
            // rotates about rotationAround: with (10,0) and angle π/2, a point at (11,0) goes to
            // (1,0), then (0,1), then (10,1).
            entity.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis, Point3d.Origin));
            entity.TransformBy(Matrix3d.Displacement(-vec));
        }
    }
}
