/*
 * Shared helpers for an AutoCAD and Civil 3D add-in, kept in one static partial class: resource
 * file handling, logging setup, angle and colour conversion, 2D point and polyline geometry, and
 * database edits on objects and alignments. Resource lookups go through GetResourceFileInfo, which
 * puts files in GetResourceDirectory and fills missing ones from embedded defaults through
 * CopyDefaultResources. Database helpers take an ObjectId and open the object inside
 * TransactionManager.InTransaction, so callers need no open transaction of their own. The Civil 3D
 * helpers read and edit alignments by station and point, and copy subassembly targets between
 * baseline regions.
 */
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.DatabaseServices;
using NLog;
using Alignment = Autodesk.Civil.DatabaseServices.Alignment;
using BaselineRegion = Autodesk.Civil.DatabaseServices.BaselineRegion;
using SubassemblyLogicalNameType = Autodesk.Civil.DatabaseServices.SubassemblyLogicalNameType;
using SubassemblyTargetInfo = Autodesk.Civil.DatabaseServices.SubassemblyTargetInfo;

namespace TurningSystems.Extensions;

public static partial class Extensions {

    #region Variables

    public const string DefaultResourcesNameSpace = $"TurningSystems.Resources.Default";
    public const string Resources = "Resources";
    /// <summary>
    /// Global equal-vector tolerance, read once when the class is initialised.
    /// </summary>
    public static double Tol = Tolerance.Global.EqualVector;
    /// <summary>
    /// Reference plane for every AngleOnPlane call here, so tangent angles are measured in world XY
    /// about the Z axis.
    /// </summary>
    public static PlanarEntity XYPlane = new Plane(Point3d.Origin, Vector3d.ZAxis);

    #endregion

    #region AutoCAD

    public static void Add(this ObjectIdCollection collection, ObjectIdCollection ids) {
        foreach (ObjectId v in ids) {
            collection.Add(v);
        }
    }

    /// <summary>
    /// When the file is absent, the embedded default is written to that path. A new FileInfo is
    /// then built because FileInfo caches its state, and the old instance would still report Exists
    /// as false.
    /// </summary>
    public static FileInfo GetResourceFileInfo(string resourceName) {
        var file = new FileInfo(Path.Combine(GetResourceDirectory().FullName, resourceName));
        if (!file.Exists) {
            CopyDefaultResources(file, resourceName);
            file = new(file.FullName);
        }
        return file;
    }

    public static Point2d ConvertTo2D(this Point3d p) => new (p.X, p.Y);
    public static Point3d ConvertTo3D(this Point2d p) => new (p.X, p.Y, 0);

    public static FileInfo CopyDefaultResources(FileInfo fileInfo, string resourceName) {
        // The manifest name is DefaultResourcesNameSpace plus the requested name, so "a.xml" is
        // looked up as TurningSystems.Resources.Default.a.xml. FileMode.Create overwrites any file
        // already at the target.
        using (var resource = Assembly.GetExecutingAssembly().GetManifestResourceStream($"{DefaultResourcesNameSpace}.{resourceName}")) {
            using (var fileStream = new FileStream(fileInfo.FullName, FileMode.Create, FileAccess.Write)) {
                resource.CopyTo(fileStream);
            }
        }
        return fileInfo;
    }

    /// <summary>
    /// The collection is cleared after the erase loop, so the caller never keeps ids of erased
    /// objects.
    /// </summary>
    public static void DeleteObject(ref ObjectIdCollection ids) {
        if (ids == null) return;
        if (ids.Count == 0) return;
        for (int i = 0; i < ids.Count; i++) {
            var id = ids[i];
            // A creator that made nothing (no new corridor) leaves a Null id in the collection.
            if (id.IsNull) continue;
            id.DeleteObject();
        }
        ids.Clear();
    }
    /// <summary>
    /// The caller's variable is reset to ObjectId.Null after the erase, so a later IsNull check
    /// skips it.
    /// </summary>
    public static void DeleteObject(ref ObjectId id) {
        id.DeleteObject();
        id = ObjectId.Null;
    }
    public static DirectoryInfo GetResourceDirectory() {

        // Resources live in a folder named after the add-in, under the current profile's data
        // directory. The folder is created on first use.
        var directory = new DirectoryInfo(
            Path.Combine(
                AutoCAD.Extensions.UI.Runtime.Profile.Current.DataDir.FullName,
                Addin.Instance.AddinName
            )
        );

        if (!directory.Exists) {
            directory.Create();
        }
        return directory;
    }

    public static Stream GetDefaultResources(string resourceName)
        => Assembly.GetExecutingAssembly().GetManifestResourceStream($"{DefaultResourcesNameSpace}.{resourceName}");

    /// <summary>
    /// For every source target of type eType whose upper-cased group name contains sDirection, its
    /// target ids are appended to the first matching destination target, or to every match when all
    /// is true. An empty sDirection matches every group, and sDirection has to be upper case to
    /// match because only the group name is upper-cased.
    /// </summary>
    public static void CopySurfaceTargets(BaselineRegion oBaselineRegionOrigin, BaselineRegion oBaselineRegion, string sDirection, SubassemblyLogicalNameType eType, bool all = false) {
        var fromEnum = oBaselineRegionOrigin.GetTargets().GetEnumerator();
        while (fromEnum.MoveNext()) {
            var item = (SubassemblyTargetInfo)fromEnum.Current;
            if (item == null) continue;
            if (!item.TargetType.Equals(eType)) continue;
            if (!(item.AssemblyGroupName.ToUpper().IndexOf(sDirection) >= 0 || sDirection.Equals(string.Empty))) continue;

            // The destination targets are fetched again for each source item, so ids added by an
            // earlier SetTargets are included.
            var toTargets = oBaselineRegion.GetTargets();
            var toEnum = toTargets.GetEnumerator();
            while (toEnum.MoveNext()) {
                var info = (SubassemblyTargetInfo)toEnum.Current;
                if (info == null) continue;
                if (!info.TargetType.Equals(eType)) continue;
                if (!(info.AssemblyGroupName.ToUpper().IndexOf(sDirection) >= 0 || sDirection.Equals(string.Empty))) continue;

                var ids = info.TargetIds;
                foreach (ObjectId id in item.TargetIds)
                    ids.Add(id);
                info.TargetIds = ids;
                // The edited collection is written back to the region right away. Otherwise the
                // change would stay on the local copy only.
                oBaselineRegion.SetTargets(toTargets);
                if (!all) break;
            }

        }
    }

    public static LogFactory CreateLogFactory(this Type addinType) {
        var assemblyPath = addinType.Assembly.Location;
        var directory = Path.GetDirectoryName(assemblyPath);
        var nlogConfig = Path.Combine(directory, "nlog.config");
        // If the config is missing, a warning goes to the command line and an empty file is
        // created, so LoadConfiguration always finds a file at that path.
        if (!File.Exists(nlogConfig)) {
            Application.DocumentManager.CurrentDocument.Editor.WriteMessage($"\nWarning: Could not find nlog.config for {addinType.Assembly.GetName().Name} at {nlogConfig}");
            File.WriteAllText(nlogConfig, string.Empty);
        }
        var lf = (new LogFactory()).LoadConfiguration(nlogConfig);
        return lf;
    }

    public static IList<string> GetAllHatchPatterns() {
        var patterns = new List<string>();
        foreach (var item in Autodesk.AutoCAD.Windows.Data.HatchPatterns.Instance.AllPatterns) {
            patterns.Add(item.ToString());
        }
        return patterns;
    }

    public static double GetAngleFromXAxis(Point3d point1, Point3d point2) {
        // Both points are projected onto XY, and the angle of the vector from point1 to point2 is
        // returned. For example, (0,0) to (0,1) gives π/2.
        return ConvertTo2D(point1).GetVectorTo(ConvertTo2D(point2)).Angle;
    }

    /// <summary>
    /// A case-insensitive match of currentValue is returned, with the list's own spelling, else the
    /// first value. For ["Left","Right"], "right" gives "Right" and "up" gives "Left". A null or
    /// empty list gives an empty string.
    /// </summary>
    public static string GetValidValue(this IEnumerable<string> values, string currentValue) {
        if (values == null) return string.Empty;

        int count = values.Count();

        if (count == 0) return string.Empty;
        if (string.IsNullOrEmpty(currentValue)) return values.FirstOrDefault();

        var selected = values.FirstOrDefault(c => c.Equals(currentValue, StringComparison.OrdinalIgnoreCase));

        return selected ?? values.FirstOrDefault();
    }

    public static Color GetColor(string color) {
        if (!string.IsNullOrEmpty(color)) {
            // Only the text after the first underscore is read, as an ACI index. For example,
            // "color_1" gives ACI 1. Input with no underscore, or null or empty input, gives
            // black.
            int index = color.IndexOf("_");
            if (index >= 0) {
                short colorIndex = Convert.ToInt16(color.Substring(index + 1));
                return Color.FromColorIndex(ColorMethod.ByAci, colorIndex);
            }
        }
        return Color.FromDictionaryName("black");
    }

    public static double GetAngleGon(this double radian) {
        // The angle is first wrapped into [0, 2π) and then scaled to gon (400 per turn) with two
        // decimals. For example, -π/2 becomes 3π/2, which gives 300.
        for (; radian < 0; radian += 2 * Math.PI) { }
        for (; radian >= 2 * Math.PI; radian -= 2 * Math.PI) { }
        return Math.Round(radian * 200 / Math.PI, 2);
    }

    public static double GetAngleRadian(this double gon) {
        // Gon is converted to radians, wrapped into [0, 2π) and rounded to five decimals. For
        // example, 100 gon gives 1.5708.
        var rad = gon * Math.PI / 200;
        for (; rad < 0; rad += 2 * Math.PI) { }
        for (; rad >= 2 * Math.PI; rad -= 2 * Math.PI) { }
        return Math.Round(rad, 5);
    }


    public static LineWeight GetLineWeight(string weight) {
        // The number is formatted to three digits to build an enum name: "30" gives LineWeight030
        // and "5" gives LineWeight005. Names with no matching member fall back to
        // ByLineWeightDefault. int.Parse throws on text that is not a number.
        weight = $"LineWeight{int.Parse(weight):D3}";
        if (Enum.TryParse<LineWeight>(weight, out LineWeight value)) {
            return value;
        }
        return LineWeight.ByLineWeightDefault;
    }
    public static double GetTangentAngle(this Curve curve, double length) {
        // length is passed as a curve parameter. At exactly EndParam it is moved back by 1e-6, so
        // the derivative is taken just inside the curve.
        if (curve.EndParam == length) length -= 0.000001;
        return curve.GetFirstDerivative(length).AngleOnPlane(XYPlane);
    }

    public static double Interpolate(double low, double high, double required, double lowValue, double highValue) {
        // Equal bounds return lowValue, so there is no division by zero. For example, low 0, high
        // 10, required 5, lowValue 100 and highValue 200 give 150.
        if (high == low) return lowValue;
        return lowValue + ((required - low) * (highValue - lowValue) / (high - low));
    }

    public static bool IsPointOnCurve(Curve curve, Point2d point) {
        try {
            // GetDistAtPoint throws for a point off the curve, and any exception here counts as
            // off the curve.
            curve.GetDistAtPoint(point.ConvertTo3D());
            return true;
        } catch {
            return false;
        }
    }

    public static Point2d[] MirrorPoint(this Point2d[] points) {
        var mirrored = new Point2d[points.Length];
        // The mirror line is the X axis, so each (x, y) becomes (x, -y).
        var mirrorLine = new Line2d(
                new Point2d(),
                new Point2d(1, 0)
            );

        for (int i = 0; i < points.Length; i ++) {
            mirrored[i] = points[i].TransformBy(
                Matrix2d.Mirroring(mirrorLine)
            );
        }
        return mirrored;
    }

    public static void Mirror(this Polyline polyline) {
        // The mirror plane passes through the origin with the Y axis as its normal, so y is
        // negated in place, the same flip MirrorPoint applies to 2D points.
        polyline.TransformBy(Matrix3d.Mirroring(new Plane(Point3d.Origin, Vector3d.YAxis)));
    }

    public static IEnumerable<Point2d[]> MovePoint2d(this IEnumerable<Point2d[]> points, Point2d origin) {
        return points.Select(p => p.MovePoint2d(origin));
    }

    public static Point2d[] MovePoint2d(this Point2d[] points, Point2d origin) {
        // Each point is translated by the vector from (0,0) to origin.
        return points.Select(p => p.Add(origin.GetAsVector())).ToArray();
    }

    public static void RotateMovePolyLine(this Polyline polyline, double angle, Point3d newOrigin) {
        var zAxis = new Vector3d(0, 0, 1);
        // The rotation is about the world origin and runs before the displacement. In the reverse
        // order, the rotation would also swing the translated position around the origin.
        polyline.TransformBy(Matrix3d.Rotation(angle, zAxis, Point3d.Origin));
        polyline.TransformBy(Matrix3d.Displacement(newOrigin.GetAsVector()));
    }

    public static IEnumerable<Point2d[]> RotatePoint2d(this IEnumerable<Point2d[]> points, double angle, Point2d origin) {
        return points.Select(p => p.RotatePoint2d(angle, origin));
    }

    public static Point2d[] RotatePoint2d(this Point2d[] points, double angle, Point2d origin) {
        return points.Select(p => p.RotateBy(angle, origin)).ToArray();
    }

    public static Polyline GetPolylineFromPoints(IEnumerable<Point2d> points, double radius) {
        var polyline = new Polyline();
        for (int i = 0; i < points.Count(); i++) {
            polyline.AddVertexAt(i, points.ElementAt(i), 0.0, 0.0, 0.0);
        }
        return polyline;
    }

    public static void JoinOffsetCurvesForRestrictedArea(this Polyline alignmentCurve, Polyline offsetCurve) {

    }
    public static bool GetTriangle(Line2d l1, Line2d l2, Line2d l3, out Point2d[] triangle) {
        triangle = new Point2d[3];
        int i = 0;
        // The lines are intersected in pairs (l1,l2), (l2,l3), (l3,l1), filling corners 0, 1 and 2
        // in that order. A pair with no single intersection, such as parallel lines, returns false
        // and leaves the array partly filled.
        foreach (var (first, second) in new (Line2d, Line2d)[] { (l1, l2), (l2, l3), (l3, l1) }) {
            var intersects = first.IntersectWith(second);
            if (intersects == null || intersects.Count() != 1) return false;
            triangle[i] = intersects[0];
            i++;
        }
        return true;
    }

    public static double GetInternalRadius(this Point2d[] triangle) {
        if (triangle.Length < 3) return double.NaN;
        // The line from corner 0 runs through the midpoint of two points returned by
        // Fillet.GetDisplacedPoint toward corners 1 and 2. l2 does the same at corner 1.
        var l1 = new Line2d(
            triangle[0],
            0.5 * Fillet.GetDisplacedPoint(triangle[0], triangle[1], 1)
                .Add(
                    Fillet.GetDisplacedPoint(triangle[0], triangle[2], 1).GetAsVector()
                )
        );
        var l2 = new Line2d(
            triangle[1],
            0.5 * Fillet.GetDisplacedPoint(triangle[1], triangle[0], 1)
                .Add(
                    Fillet.GetDisplacedPoint(triangle[1], triangle[2], 1).GetAsVector()
                )
        );
        // The result is the distance from the point where l1 and l2 meet to its foot on the side
        // from corner 0 to corner 1. NaN is returned when the lines do not meet in exactly one
        // point.
        var intersects = l1.IntersectWith(l2);
        if (intersects.Count() != 1) return double.NaN;
        var normal = new Line2d(triangle[0], triangle[1]).GetNormalPoint(intersects[0]);
        return intersects[0].GetDistanceTo(normal.Point);
    }

    public static double GetInternalRadius(Line2d l1, Line2d l2, Line2d l3) {
        var triangle = new Point2d[3];
        var intersects = GetTriangle(l1, l2, l3, out triangle);
        if (!intersects) return double.NaN;
        return GetInternalRadius(triangle);
    }

    public static double GetInternalRadius(Point2d p1A, Point2d p1B, Point2d p2A, Point2d p2B, Point2d p3A, Point2d p3B) {
        // Each line is infinite, passing through its A point in the direction of its B point.
        var l1 = new Line2d(p1A, p1A.GetVectorTo(p1B));
        var l2 = new Line2d(p2A, p2A.GetVectorTo(p2B));
        var l3 = new Line2d(p3A, p3A.GetVectorTo(p3B));
        return GetInternalRadius(l1, l2, l3);
    }

    public static Polyline GetOffset(this Polyline polyline, double offset) {
        // GetOffsetCurves can return several pieces. The first is taken as the result polyline and
        // the rest are joined onto it.
        var curves = polyline.GetOffsetCurves(offset);
        var offsetPolyline = curves[0] as Polyline;
        for (int j = 1; j < curves.Count; j++) {
            offsetPolyline.JoinEntity(curves[j] as Polyline);
        }
        return offsetPolyline;
    }
    public static T GetEnum<T>(this string enumValue) {
        // The parse ignores case, so "line" matches Line. Unknown names throw.
        var result = Enum.Parse(typeof(T), enumValue, true);
        return (T)result;
    }
    public static void DeleteObject(this ObjectId id) => id.Database.TransactionManager.InTransaction((ta) => id.GetObject(OpenMode.ForWrite).Erase());

    public static ObjectId AddEntityToModelSpace(this Entity entity, string layerName = "", string appName = "", string key = "", string name = "") {
        var id = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.InTransaction((ta) => {
            // The entity goes into the current space, which is whatever space CurrentSpaceId names
            // at call time.
            var ms = (BlockTableRecord)Application.DocumentManager.MdiActiveDocument.Database.CurrentSpaceId.GetObject(OpenMode.ForWrite);
            // Database defaults are applied before Layer is set.
            entity.SetDatabaseDefaults();
            if (!string.IsNullOrEmpty(layerName)) {
                entity.Layer = layerName;
            }
            ms.AppendEntity(entity);
            ta.AddNewlyCreatedDBObject(entity, true);
            // XData is written only when appName, key and name are all non-empty.
            if (!string.IsNullOrEmpty(appName) && !string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(name)) {
                entity.Id.AddOrUpdateXData(appName: appName, key: key, typedValue: new TypedValue((int)DxfCode.ExtendedDataAsciiString, name));
            }
            return entity.Id;
        });
        return id;
    }

    #endregion

    #region Civil 3D

    public static double GetAlignmentCorridorLength(ObjectId alignmentId) => alignmentId.Database.TransactionManager.InTransaction((ta) =>
    {
        // The result is the diagonal of the alignment's bounding box, from MinPoint to MaxPoint.
        var ext = alignmentId.GetObject<Alignment>(OpenMode.ForRead).Bounds;
        return ext.Value.MinPoint.DistanceTo(ext.Value.MaxPoint);
    });

    public static Point3d GetAlignmentPointAtDist(ObjectId alignmentId, double station) => alignmentId.Database.TransactionManager.InTransaction((ta) =>
    {
        try {
            // A station that GetPointAtDist rejects falls back to the point at distance 0.
            return alignmentId.GetObject<Alignment>(OpenMode.ForRead).GetPointAtDist(station);
        } catch {
            return alignmentId.GetObject<Alignment>(OpenMode.ForRead).GetPointAtDist(0);
        }
    });

    public static double GetAlignmentStation(ObjectId alignmentId, Point2d point) => alignmentId.Database.TransactionManager.InTransaction((ta) =>
    {
        double dummyStation = default, dummyOffset = default;
        // StationOffset fills both ref values. Only the station is returned and the offset is
        // dropped.
        alignmentId.GetObject<Alignment>(OpenMode.ForRead).StationOffset(point.X, point.Y, ref dummyStation, ref dummyOffset);
        return dummyStation;
    });

    public static double GetAlignmentDirection(ObjectId alignmentId, double station) => alignmentId.Database.TransactionManager.InTransaction((ta) =>
    {
        var alignment = alignmentId.GetObject<Alignment>(OpenMode.ForRead);
        // A station equal to the full length is moved back by 1e-6, so the derivative is taken
        // just inside the alignment.
        if (alignment.Length == station) station -= 0.000001;
        var s = alignment.GetPointAtDist(station);
        return alignment.GetFirstDerivative(s).AngleOnPlane(Extensions.XYPlane);
    });

    public static Curve? GetSubLine(ObjectId alignmentId, Point2d point1, Point2d point2) => alignmentId.Database.TransactionManager.InTransaction((ta) =>
    {
        var curve = alignmentId.GetObject<Alignment>(OpenMode.ForRead).BaseCurve;

        // The base curve is split at point1, and the piece containing point2 is kept. If no piece
        // contains point2, the last piece is kept.
        var splitCurves = curve.GetSplitCurves(new Point3dCollection() { point1.ConvertTo3D() });
        foreach (Curve splitCurve in splitCurves) {
            curve = splitCurve;
            if (IsPointOnCurve(splitCurve, point2)) break;
        }

        // That piece is split again at point2, and the part still containing point1 is kept. The
        // result is the stretch between the two points.
        splitCurves = curve.GetSplitCurves(new Point3dCollection() { point2.ConvertTo3D() });
        foreach (Curve splitCurve in splitCurves) {
            curve = splitCurve;
            if (IsPointOnCurve(splitCurve, point1)) break;
        }

        return curve;
    });

    /// <summary>
    /// Adds one fixed entity per polyline segment, so n vertices give n-1 entities. Each entity
    /// after the first is attached to the entity added before it.
    /// </summary>
    public static void AddAlignmentEntities(ObjectId alignmentId, Polyline polyline) => alignmentId.Database.TransactionManager.InTransaction((ta) => {
        var alignment = alignmentId.GetObject<Alignment>(OpenMode.ForWrite);
        int? previousId = null;
        for (int i = 0; i < polyline.NumberOfVertices - 1; i++) {
            var p1 = polyline.GetPoint3dAt(i);
            var segmentType = polyline.GetSegmentType(i);
            var p2 = polyline.GetPoint3dAt(i + 1);
            // Segment types other than Line and Arc add nothing and leave previousId unchanged, so
            // the next entity attaches to the last one added.
            if (segmentType == SegmentType.Line) previousId = (previousId.HasValue ? alignment.Entities.AddFixedLine(previousId.Value, p1, p2) : alignment.Entities.AddFixedLine(p1, p2)).EntityId;

            if (segmentType == SegmentType.Arc) {
                // Three evenly spaced sample points on the arc (start, middle and end) define the
                // fixed curve through them.
                var bugle = ((CircularArc3d)polyline.GetArcSegmentAt(i)).GetSamplePoints(3).Select(p => p.Point).ToArray();
                previousId = (previousId.HasValue ? alignment.Entities.AddFixedCurve(previousId.Value, bugle[0], bugle[1], bugle[2]) : alignment.Entities.AddFixedCurve(bugle[0], bugle[1], bugle[2])).EntityId;
            }
        }
    });

    #endregion
}
