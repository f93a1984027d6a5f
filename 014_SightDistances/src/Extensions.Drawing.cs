using System;
using System.Collections.Generic;
using System.Linq;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Entity = Autodesk.Civil.DatabaseServices.Entity;

namespace SightDistances
{
    /// <summary>
    /// The drawing side of the extensions: alignments, profiles and layers of the active drawing, and the
    /// alignment geometry the sight triangles are built from.
    /// </summary>
    public static partial class Extensions
    {
        private static Database ActiveDatabase => HostApplicationServices.WorkingDatabase;

        /// <summary>All alignments of the active drawing with their names.</summary>
        public static Dictionary<ObjectId<Alignment>, string> GetAllAlignments()
            => ActiveDatabase.Wrap(ta => CivilApplication.ActiveDocument.GetAlignmentIds().Cast<ObjectId>()
                .ToDictionary(id => (ObjectId<Alignment>)id, id => ((Alignment)ta.GetObject(id, OpenMode.ForRead)).Name), false);

        /// <summary>The profiles of the alignment with their names; none for a null alignment.</summary>
        public static Dictionary<ObjectId<Profile>, string> GetAllAlignmentsWithProfiles(this ObjectId<Alignment> alignmentId)
            => alignmentId.IsNull ? new Dictionary<ObjectId<Profile>, string>()
                : alignmentId.TheId.Database.Wrap(ta => ((Alignment)ta.GetObject(alignmentId, OpenMode.ForRead)).GetProfileIds().Cast<ObjectId>()
                    .ToDictionary(id => (ObjectId<Profile>)id, id => ((Profile)ta.GetObject(id, OpenMode.ForRead)).Name), false);

        /// <summary>The names of all layers of the active drawing.</summary>
        public static IEnumerable<string> GetAllLayers()
            => ActiveDatabase.Wrap(ta => ((LayerTable)ta.GetObject(ActiveDatabase.LayerTableId, OpenMode.ForRead)).Cast<ObjectId>()
                .Select(id => ((LayerTableRecord)ta.GetObject(id, OpenMode.ForRead)).Name).ToList(), false);

        /// <summary>
        /// Creates the layer (line type when loaded, line weight, colour as read from a layer file) unless it
        /// exists, and makes it current; false when that fails.
        /// </summary>
        public static bool AddNewLayerAndSetCurrent(string layerName, string lineType, string weight, string color)
        {
            try
            {
                var db = ActiveDatabase;
                using (var ta = db.TransactionManager.StartTransaction())
                {
                    var layers = (LayerTable)ta.GetObject(db.LayerTableId, OpenMode.ForRead);
                    var layerId = layers.Has(layerName) ? layers[layerName] : ObjectId.Null;
                    if (layerId.IsNull)
                    {
                        var layer = new LayerTableRecord { Name = layerName, Color = GetColor(color), LineWeight = GetLineWeight(weight) };
                        var lineTypes = (LinetypeTable)ta.GetObject(db.LinetypeTableId, OpenMode.ForRead);
                        if (lineTypes.Has(lineType))
                            layer.LinetypeObjectId = lineTypes[lineType];
                        layers.UpgradeOpen();
                        layerId = layers.Add(layer);
                        ta.AddNewlyCreatedDBObject(layer, true);
                    }
                    db.Clayer = layerId;
                    ta.Commit();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>The name of a Civil object; empty for a null id.</summary>
        public static string GetName<T>(this ObjectId<T> id) where T : Entity
            => id.IsNull ? string.Empty : id.TheId.Database.Wrap(ta => ((T)ta.GetObject(id, OpenMode.ForRead)).Name, false);

        /// <summary>The alignment without site that has the name; null when there is none.</summary>
        public static ObjectId GetSitelessAlignmentId(this CivilDocument civilDocument, string alignmentName)
            => civilDocument.GetSitelessAlignmentIds().Cast<ObjectId>()
                .FirstOrDefault(id => ((Alignment)id.GetObject(OpenMode.ForRead)).Name == alignmentName);

        /// <summary>The first crossing of two alignments; false when they do not meet (or one is null).</summary>
        public static bool GetIntersection(this ObjectId<Alignment> alignmentId, ObjectId<Alignment> otherId, out Point2d intersectionPoint)
            => GetIntersection(alignmentId.TheId, otherId.TheId, out intersectionPoint);

        public static bool GetIntersectionWithPolylineId(this ObjectId<Alignment> alignmentId, ObjectId<Polyline> polylineId, out Point2d intersectionPoint)
            => GetIntersection(alignmentId.TheId, polylineId.TheId, out intersectionPoint);

        private static bool GetIntersection(ObjectId curveId, ObjectId otherId, out Point2d intersectionPoint)
        {
            intersectionPoint = Point2d.Origin;
            if (curveId.IsNull || otherId.IsNull)
                return false;
            var points = new Point3dCollection();
            curveId.Database.Wrap(ta =>
            {
                var curve = (Curve)ta.GetObject(curveId, OpenMode.ForRead);
                curve.IntersectWith((Curve)ta.GetObject(otherId, OpenMode.ForRead), Intersect.OnBothOperands, points, IntPtr.Zero, IntPtr.Zero);
                return true;
            }, false);
            if (points.Count == 0)
                return false;
            intersectionPoint = points[0].ConvertTo2D();
            return true;
        }

        /// <summary>The station of the point's foot on the alignment.</summary>
        public static double GetStation(this ObjectId<Alignment> alignmentId, Point2d point)
            => alignmentId.TheId.Database.Wrap(ta =>
            {
                double station = 0, offset = 0;
                ((Alignment)ta.GetObject(alignmentId, OpenMode.ForRead)).StationOffset(point.X, point.Y, ref station, ref offset);
                return station;
            }, false);

        /// <summary>The point at a station and a (right positive) offset of the alignment.</summary>
        public static void GetPointLocation(this ObjectId<Alignment> alignmentId, double station, double offset, out Point2d point)
        {
            double easting = 0, northing = 0;
            alignmentId.TheId.Database.Wrap(ta =>
            {
                ((Alignment)ta.GetObject(alignmentId, OpenMode.ForRead)).PointLocation(station, offset, ref easting, ref northing);
                return true;
            }, false);
            point = new Point2d(easting, northing);
        }

        /// <summary>An offset alignment of the given name and style beside the alignment.</summary>
        public static ObjectId<Alignment> CreateOffsetAlignment(this ObjectId<Alignment> alignmentId, string name, double offset, ObjectId styleId)
            => alignmentId.TheId.Database.Wrap(ta => (ObjectId<Alignment>)Alignment.CreateOffsetAlignment(name, alignmentId, offset, styleId), false);

        /// <summary>A polyline along the alignment, lengthened at both ends along its tangents.</summary>
        public static ObjectId<Polyline> GetExtendedPolylineId(this ObjectId<Alignment> alignmentId, double extension)
            => alignmentId.TheId.Database.Wrap(ta =>
            {
                var polylineId = ((Alignment)ta.GetObject(alignmentId, OpenMode.ForRead)).GetPolyline();
                var polyline = (Polyline)ta.GetObject(polylineId, OpenMode.ForWrite);
                extension = Math.Abs(extension);
                var start = polyline.StartPoint - polyline.GetFirstDerivative(polyline.StartParam).GetNormal() * extension;
                var end = polyline.EndPoint + polyline.GetFirstDerivative(polyline.EndParam).GetNormal() * extension;
                polyline.AddVertexAt(polyline.NumberOfVertices, end.ConvertTo2D(), 0, 0, 0);
                polyline.AddVertexAt(0, start.ConvertTo2D(), 0, 0, 0);
                return (ObjectId<Polyline>)polylineId;
            }, true);

        /// <summary>The part of the alignment between two of its points, as a new curve.</summary>
        public static Curve SplitCurve(this ObjectId<Alignment> alignmentId, Point2d from, Point2d to)
            => alignmentId.TheId.Database.Wrap(ta =>
            {
                var polylineId = ((Alignment)ta.GetObject(alignmentId, OpenMode.ForRead)).GetPolyline();
                var part = ((ObjectId<Polyline>)polylineId).SplitCurve(from, to);
                ta.GetObject(polylineId, OpenMode.ForWrite).Erase();
                return part;
            }, true);

        /// <summary>The part of the polyline between two of its points, as a new curve.</summary>
        public static Curve SplitCurve(this ObjectId<Polyline> polylineId, Point2d from, Point2d to)
            => polylineId.TheId.Database.Wrap(ta =>
            {
                var polyline = (Polyline)ta.GetObject(polylineId, OpenMode.ForRead);
                var a = polyline.GetClosestPointTo(from.ConvertTo3D(), false);
                var b = polyline.GetClosestPointTo(to.ConvertTo3D(), false);
                if (polyline.GetParameterAtPoint(a) > polyline.GetParameterAtPoint(b))
                    (a, b) = (b, a);
                var parts = polyline.GetSplitCurves(new Point3dCollection(new[] { a, b })).Cast<Curve>().ToList();
                return parts.First(c => c.StartPoint.IsEqualTo(a, Tolerance) && c.EndPoint.IsEqualTo(b, Tolerance));
            }, false);
    }
}
