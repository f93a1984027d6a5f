using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using System.Collections.Generic;

namespace SurfaceOffset
{
    public static class GeometryModification
    {
        /// <summary>
        /// Creates a new TIN surface whose vertices lie the offset value away from the picked
        /// surface, each along its vertex normal (the area-weighted mean of the normals of the
        /// triangles around it, pointing up); a null id does nothing.
        /// </summary>
        public static void ExecuteAlgorithm(ObjectId SurfaceID, double Value)
        {
            if (SurfaceID.IsNull)
                return;

            var doc = Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            using (Transaction ta = doc.Database.TransactionManager.StartTransaction())
            {
                TinSurface surface = (TinSurface)ta.GetObject(SurfaceID, OpenMode.ForRead);

                var normals = new Dictionary<Point3d, Vector3d>();
                foreach (TinSurfaceTriangle triangle in surface.Triangles)
                {
                    Point3d p1 = triangle.Vertex1.Location, p2 = triangle.Vertex2.Location, p3 = triangle.Vertex3.Location;
                    // The cross product's length is twice the triangle's area, so larger triangles weigh more.
                    Vector3d normal = (p2 - p1).CrossProduct(p3 - p1);
                    if (normal.Z < 0)
                        normal = normal.Negate();
                    foreach (Point3d p in new[] { p1, p2, p3 })
                        normals[p] = normals.TryGetValue(p, out Vector3d sum) ? sum + normal : normal;
                }

                var points = new Point3dCollection();
                foreach (TinSurfaceVertex vertex in surface.Vertices)
                {
                    Vector3d direction = normals.TryGetValue(vertex.Location, out Vector3d sum) ? sum.GetNormal() : Vector3d.ZAxis;
                    points.Add(vertex.Location + direction * Value);
                }

                ObjectId offsetId = TinSurface.Create(doc.Database, $"{surface.Name} Offset {Value}");
                TinSurface offset = (TinSurface)ta.GetObject(offsetId, OpenMode.ForWrite);
                offset.AddVertices(points);
                ta.Commit();
            }
        }
    }
}
