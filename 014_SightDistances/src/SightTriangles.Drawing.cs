using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SightDistances;

public partial class SightTriangles
{
    private static Database _database;
    private ObjectId<Alignment> _offsetPrimaryAlignmentLeftId;
    private ObjectId<Alignment> _offsetPrimaryAlignmentRightId;
    private ObjectId<Alignment> _offsetSecondaryAlignmentId;
    private ObjectId<Polyline> _offsetSecondaryPolylineId;
    private Point2d _intersectionPointLeft;
    private Point2d _intersectionPointRight;
    private Point3d _driverPosition;

    /// <summary>
    /// Erases every sight-triangle block of the active drawing with its references.
    /// </summary>
    public static void RemoveAllSightTriangles()
    {
        _database = Application.DocumentManager.MdiActiveDocument.Database;
        using var ta = _database.TransactionManager.StartTransaction();
        EraseExistingTriangleBlocks(ta);
        ta.Commit();
    }

    /// <summary>
    /// Creates the offset alignments and the driver position on the secondary alignment.
    /// </summary>
    private void SetOffsetsAndDriverPosition(Point2d intersectionPoint)
    {
        using var ta = _database.TransactionManager.StartTransaction();
        CreateOffsetAlignments(ta, intersectionPoint);
        ta.Commit();
    }

    /// <summary>
    /// Builds the right and the left triangle and puts both, hatched along the main alignment, into one block.
    /// </summary>
    private void DrawTriangles()
    {
        using var ta = _database.TransactionManager.StartTransaction();
        var pointsRight = GetTriangle(true);
        var pointsLeft = GetTriangle(false);
        var hatchAngle = Extensions.GetAngleFromXAxis(_intersectionPointLeft.ConvertTo3D(), _intersectionPointRight.ConvertTo3D());
        if (CreateTrianglesBlock(ta, pointsRight, pointsLeft, hatchAngle))
            ta.Commit();
    }

    private void CreateHatch(ObjectId blockId, ObjectIdCollection objIds, double hatchAngle)
        => AppendHatch(_database.TransactionManager.TopTransaction, blockId, objIds, hatchAngle);

    /// <summary>
    /// Erases the temporary offset alignments and the extended polyline.
    /// </summary>
    private void CleanUp()
    {
        using var ta = _database.TransactionManager.StartTransaction();
        DeleteTemporaryObjects(ta);
        ta.Commit();
    }
}
