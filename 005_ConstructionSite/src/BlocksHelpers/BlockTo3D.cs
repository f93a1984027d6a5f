/*
 * Turns a two-dimensional block reference into a thin three-dimensional block that stands upright.
 * The block is exploded. Each hatch loop, and in one variant each polyline, is rebuilt as curves,
 * made into a region and extruded into a Solid3d. The solids are then combined with boolean
 * subtract and unite, and their object ids go to BlockHelper.CreateABlockFromEntites under the
 * source block name plus "-3D". TryToCreate3D runs this through ExtrudeBlockNew2 and then
 * Transform3D, which tips the new reference 90 degrees about the source block's X direction and
 * places it where the ReferencePoint says. The extrusion and placement steps use the caller's
 * transaction and add their entities to the record they are given, which TryToCreate3D sets to
 * model space of the active document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using ConstructionSite.AutoCAD.Extensions.DatabaseServices;
using ConstructionSite.ExtendedData;
using ConstructionSite.Helpers;
using ConstructionSite.Model;

using Arc_NEW = Autodesk.AutoCAD.DatabaseServices.Arc;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;

namespace ConstructionSite.BlocksHelpers;

class BlockTo3D
{ 
    /// <summary>
    /// Looks for a circle among the exploded parts whose layer name contains the name of the
    /// reference point type. It moves the block by the vector from that circle's centre to the
    /// block's insertion point, and stops at the first match. If no circle matches, the block stays
    /// where it is.
    /// </summary>
    void MoveToReferencePoint(BlockReference block, ReferencePointType referencePoint )
    {
        var explodedEntites = new DBObjectCollection();
        block.Explode(explodedEntites);
        foreach (var entity in explodedEntites)
        {
            // Only circles act as reference markers; every other exploded entity is ignored.
            if (entity is not Circle circle) continue;
            if (circle.Layer.Contains(referencePoint.ToString()))
            {
                var from = circle.Center;
                var to = block.Position;
                var vector = from.GetVectorTo(to); 
                block.TransformBy(Matrix3d.Displacement(vector));
                return;
            }
        }
    }

    /// <summary>
    /// Same search as MoveToReferencePoint, but it does not stop at the first match, so each
    /// matching circle moves the block again. The exploded copies keep their original centres while
    /// block.Position changes after each move, so every later match measures its vector against the
    /// already moved insertion point.
    /// </summary>
    void MoveToMiddlePoint(BlockReference block, ReferencePointType referencePoint )
    {
        var explodedEntites = new DBObjectCollection();
        block.Explode(explodedEntites);
        foreach (var entity in explodedEntites)
        {
            if (entity is not Circle circle) continue;
            if (circle.Layer.Contains(referencePoint.ToString()))
            {
                var from = circle.Center;
                var to = block.Position;
                var vector = from.GetVectorTo(to); 
                block.TransformBy(Matrix3d.Displacement(vector));
            }
        }
    }

    /// <summary>
    /// Builds the upright 3D block for a 2D block reference and returns the new reference opened
    /// for write. The reference point is read from the untouched source block before any copy is
    /// moved, and Transform3D later uses it to place the result.
    /// </summary>
    BlockReference TryToCreate3D(BlockReference block, Transaction ta, ReferencePointType referencePoint)
    {
        var referencePointInput = new ReferencePoint(block, referencePoint); 
        var middlePoint = block.Position;
        var acDoc = Application.DocumentManager.MdiActiveDocument;
        var acCurDb = acDoc.Database;
        var acBlkTbl = (BlockTable)ta.GetObject(acCurDb.BlockTableId, OpenMode.ForRead);
        // Model space is opened for write because ExtrudeBlockNew2 appends the extruded solids to
        // it.
        var btrModel = (BlockTableRecord)ta.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
        var newBlock = (Autodesk.AutoCAD.DatabaseServices.BlockReference)block.Clone() as Autodesk.AutoCAD.DatabaseServices.BlockReference;
        
       // The extrusion works on a clone, so exploding and measuring never touch the caller's
       // block. The returned id is then opened as a block reference so it can be rotated and
       // repositioned.
       var btrblk = ExtrudeBlockNew2(newBlock, ta, btrModel);
        var orthognalBlk = (BlockReference)ta.GetObject(btrblk, OpenMode.ForWrite);
        // The source block's rotation, not the clone's, sets the tipping axis, so the 3D block
        // lines up with the drawing it came from.
        Transform3D(orthognalBlk, acDoc, block.Rotation, referencePointInput);

        // The clone gets the same transformation as the new reference, but only orthognalBlk is
        // returned.
        Transform3D(newBlock, acDoc, block.Rotation, referencePointInput);
         var RPMain = new ReferencePoint(newBlock, referencePointInput.referencePointType);
         var offset = RPMain.GetBottomMiddleWCS().GetVectorTo(newBlock.Position);

        return orthognalBlk;
    }

    /// <summary>
    /// Stands a flat block reference upright. It first moves the insertion point to the origin,
    /// because Matrix3d.Rotation here pivots about the origin. It then rotates 90 degrees about the
    /// UCS X axis turned by the block's rotation. Last, it sets Position, so the final place comes
    /// only from the reference point and not from where the block started.
    /// </summary>
    void Transform3D(BlockReference OrthognalBlock, Document acDoc, double rotation, ReferencePoint RPMain)
    {
        // Step 1. First move block (exploded) to 0,0
        // Create a vector that moves the selected object to the origin
        Vector3d oVec = OrthognalBlock.Position.GetVectorTo(Point3d.Origin);
 
        //Apply the transformation matrix to the selected object
        OrthognalBlock.TransformBy(Matrix3d.Displacement(oVec));
        
        // Step 2. Rotate the block exactly same rotation as the original block in the same place.
        
        var ucs = acDoc.Editor.CurrentUserCoordinateSystem; 
        // The axes come from the current UCS, so the tipping follows the UCS the user has set and
        // not the world axes.
        CoordinateSystem3d coordinateSystem3D = ucs.CoordinateSystem3d; // Convert to 3D CS
        Vector3d xAxis = coordinateSystem3D.Xaxis;
        // Turning the X axis by the block rotation about the UCS Z axis gives the block's own X
        // direction. For example, with rotation 0 the axis is X and a +90 degree turn maps local
        // +Y onto +Z. With rotation π/2 the axis is Y, and the block's local Y, which lies along
        // -X, is carried onto +Z. Either way the drawing's Y direction ends up pointing along the
        // UCS Z axis.
        Vector3d rotatedX = xAxis.RotateBy(rotation,coordinateSystem3D.Zaxis);
        
        // Create the transformation matrix
        var transMat = Matrix3d.Rotation(Math.PI / 2, rotatedX, new Point3d(0,0,0) );
 
        //Apply the transformation matrix to the 
        OrthognalBlock.TransformBy(transMat);

        // The insertion point stayed at the origin through the rotation, so setting Position
        // afterwards is a pure translation to the location GetLocationFor3DBlock returns.
        OrthognalBlock.Position = RPMain
            .GetLocationFor3DBlock(); // a middle point of needs to be placed at  my middle point

    }
      
    /// <summary>
    /// Extrudes every polyline and every hatch loop of the exploded block into separate solids
    /// without any boolean step. It adds them to the given record and builds a "-3D" block at the
    /// source insertion point from all their ids. Loops that fail to form a region are skipped
    /// silently.
    /// </summary>
    ObjectId<BlockReference> ExtrudeBlock(BlockReference block, Transaction ta, BlockTableRecord acBlkTblRec)
    {
        var ids = new ObjectIdCollection();

        var allEntities = new DBObjectCollection();
        block.Explode(allEntities);

        // Hatch extrusion height starts here and grows by 0.0001 after each hatch. For example,
        // the first hatch is extruded 0.006, the second 0.0061 and the third 0.0062, so later
        // hatches stand slightly proud of earlier ones. Polylines always use a fixed 0.005.
        double extrusionHeight = 0.006;

        foreach (var entity in allEntities)
        {
            // A polyline becomes one region per closed area that Region.CreateFromCurves can build
            // from it. The solid takes the polyline's layer and colour.
            if (entity is Polyline polyline12)
            {
                var solid = new Solid3d();
                var polylineCol = new DBObjectCollection
                {
                    polyline12
                };
                var regions = Region.CreateFromCurves(polylineCol);
                
                foreach (var region in regions)
                {
                    if (region is Region regionobj1)
                    {
                        // The second argument is the height and the third is the taper angle, so
                        // the region is pushed straight out by 0.005 with no draft.
                        solid.Extrude(regionobj1, 0.005, 0.0);
                        solid.Layer = polyline12.Layer;
                        solid.Color = polyline12.Color;
                        CivilHelper.AddToDrawing(solid, ta, acBlkTblRec);
                       
                        ids.Add(solid.ObjectId);
                    }
                }
            }
            else if (entity is Hatch hatch1)
            {
                // Each loop of a hatch is handled on its own, so a hatch with an outer boundary
                // and inner islands yields one solid per loop, and the holes are not cut out here.
                for (int i = 0; i <= hatch1.NumberOfLoops - 1; i++)
                {
                    HatchLoop loop = hatch1.GetLoopAt(i);
                    var columnCsPlane = hatch1.GetPlane();

                    var poly1 = new Polyline();
        
                    // Polyline loops keep their bulges, so arc segments survive the rebuild
                    // through AddVertexAt.
                    if (loop.IsPolyline)
                    {
                        var j = 0;

                        foreach (BulgeVertex vertex in loop.Polyline)
                        {
                            poly1.AddVertexAt(j, vertex.Vertex, vertex.Bulge, 0, 0);
                            j += 1;
                        }

                        poly1.Elevation =
                            hatch1.Elevation; // it solves All Problem although i do not know why there is an issue with elevation in the first place.

                        var solid = new Solid3d();

                        var polylist = new DBObjectCollection
                        {
                            poly1
                        };
                        
                        var regions = Region.CreateFromCurves(polylist);
            
                        foreach (var region in regions)
                        {
                            if (region is Region regionobj1)
                            {
                                solid.Extrude(regionobj1, extrusionHeight, 0.0);
                                solid.Layer = hatch1.Layer;
                                solid.Color = hatch1.Color;
                                CivilHelper.AddToDrawing(solid, ta, acBlkTblRec);
                                ids.Add(solid.ObjectId);
                            }
                        }

                    }
        
                    else if (loop.Curves.Count > 0)
                    {
                        // Non-polyline loops are rebuilt edge by edge from their 2D segments. Each
                        // rebuilt Line, Circle or Arc is appended to the record and so stays in
                        // the drawing alongside the solid.
                        var curves = new DBObjectCollection();

                        foreach (var curve in loop.Curves)
                        {
                            var line = curve as LineSegment2d;
                            
                            if (line != null)
                            {
                                // Lines use the raw 2D X and Y with the hatch elevation as Z,
                                // while the arcs below map their centres through the hatch plane.
                                var line1 = new Line
                                (
                                    new Point3d(line.StartPoint.X, line.StartPoint.Y, hatch1.Elevation),
                                    new Point3d(line.EndPoint.X, line.EndPoint.Y, hatch1.Elevation)
                                );
                                
                                acBlkTblRec.AppendEntity(line1);
                                ta.AddNewlyCreatedDBObject(line1, true);
                                curves.Add(line1);
                            }
                            
                            else
                            {
                                var arc = curve as CircularArc2d;
                                
                                if (arc != null)
                                {
                                    // A 2D arc whose start and end coincide is a full circle, so a
                                    // Circle is built instead of a zero-length Arc.
                                    if (arc.StartPoint == arc.EndPoint)
                                    {
                                        var arc1 = new Circle
                                        (
                                            new Point3d(columnCsPlane, arc.Center),
                                            columnCsPlane.Normal,
                                            arc.Radius
                                        );
                                        
                                        acBlkTblRec.AppendEntity(arc1);
                                        ta.AddNewlyCreatedDBObject(arc1, true);
                                        curves.Add(arc1);
                                    }
                                    else
                                    {
                                        var arc1 = new Arc_NEW
                                        (
                                            new Point3d(columnCsPlane, arc.Center),
                                            columnCsPlane.Normal,
                                            arc.Radius,
                                            arc.StartAngle,
                                            arc.EndAngle
                                        );
        
                                        acBlkTblRec.AppendEntity(arc1);
                                        ta.AddNewlyCreatedDBObject(arc1, true);
                                        curves.Add(arc1);
                                    }
                                }
                            }
                        }
                        
                        // A loop whose curves do not close into a region throws here, and that
                        // loop is skipped without adding a solid.
                        try {
                            var solid = new Solid3d();
                            var regions = Region.CreateFromCurves(curves);
                            foreach (var region in regions)
                            {
                                if (region is Region regionobj1)
                                {
                                    solid.Extrude(regionobj1, extrusionHeight, 0.0);
                                    solid.Layer = hatch1.Layer;
                                    solid.Color = hatch1.Color;

                                    acBlkTblRec.AppendEntity(solid);
                                    ta.AddNewlyCreatedDBObject(solid, true);
                                    ids.Add(solid.ObjectId);
                                }
                            }
                        }
                        catch{
                        }
        
                    }
        
                }
                
                // Runs once per hatch, after all its loops, so every loop of one hatch shares the
                // same height.
                extrusionHeight += 0.0001;
            }

        }

        return BlockHelper.CreateABlockFromEntites(ids, block.Name + "-3D", block.Position);
    }
    

    /// <summary>
    /// Extrudes only the hatches of the exploded block through GetTheListOfSolidsFromHatch. It adds
    /// every resulting solid to the record and builds the "-3D" block from them with no boolean
    /// step, so islands remain as separate solids.
    /// </summary>
    ObjectId<BlockReference> ExtrudeBlockNew(BlockReference block, Transaction ta, BlockTableRecord acBlkTblRec)
    {
        var ids = new ObjectIdCollection();
        var allSolides = new List<Solid3d>();

        var allEntities = new DBObjectCollection();
        block.Explode(allEntities);

        foreach (var entity in allEntities)
        {
            if (entity is Hatch hatch1)
            {
              
                var solids = GetTheListOfSolidsFromHatch(hatch1, ta, acBlkTblRec);

                foreach (var s in solids)
                {
                    acBlkTblRec.AppendEntity(s);
                    ta.AddNewlyCreatedDBObject(s, true);
                    ids.Add(s.ObjectId);
                    allSolides.Add(s);
                }
            }
        }


        return BlockHelper.CreateABlockFromEntites(ids, block.Name + "-3D", block.Position);
    }

    
    /// <summary>
    /// The variant TryToCreate3D uses. Boolean work happens at two levels: first within each hatch,
    /// where inner loops are cut out of the largest loop's solid, then across all hatches, where
    /// overlapping solids are cut or merged. Only the ids from the second pass become the block.
    /// </summary>
    ObjectId<BlockReference> ExtrudeBlockNew2(BlockReference block, Transaction ta, BlockTableRecord acBlkTblRec)
    {
        var ids = new ObjectIdCollection();
        var allSolids = new List<Solid3d>();

        var allEntities = new DBObjectCollection();
        block.Explode(allEntities);
  
        foreach (var entity in allEntities)
        {
            if (entity is Hatch hatch1)
            {
                var solids = GetTheListOfSolidsFromHatch(hatch1, ta, acBlkTblRec);
                // Passing false drops the island solids after they are subtracted, so a hatch with
                // an outer boundary and one island gives back a single solid with a hole.
                var solidsPerfromedBoleanOverHatch = PerfomBolleanOperationOnSolids(solids, false);
                foreach (var s in solidsPerfromedBoleanOverHatch)
                {
                    acBlkTblRec.AppendEntity(s);
                    ta.AddNewlyCreatedDBObject(s, true);
                    ids.Add(s.ObjectId);
                    allSolids.Add(s);
                }
            }
        }
  
        var ids1 = new ObjectIdCollection();
        // Solids added in the first pass are already in the database. The cross-hatch pass may
        // unite some into others, and the result list still holds every solid it was given.
        var solidsPerfromedOverAllSolids =  PerfomBolleanOperationOnAllSolids(allSolids);
        foreach (var soldOverAll in solidsPerfromedOverAllSolids)
        {
            // Only objects not yet in the database are appended. Appending an object that already
            // has an id is not allowed, so this check keeps a second AppendEntity from running on
            // the same solid.
            if (soldOverAll.ObjectId.IsNull)
            {
                acBlkTblRec.AppendEntity(soldOverAll);
                ta.AddNewlyCreatedDBObject(soldOverAll, true);
            }
            ids1.Add(soldOverAll.ObjectId);
        }

        return BlockHelper.CreateABlockFromEntites(ids1, block.Name + "-3D", block.Position);
    }

    /// <summary>
    /// Converts each loop of one hatch into extruded solids 0.005 high, with the hatch's layer and
    /// colour. The solids are returned without being added to the database; the caller appends
    /// them. A loop that cannot become a region is skipped, so the list can be shorter than the
    /// loop count or empty.
    /// </summary>
    List<Solid3d> GetTheListOfSolidsFromHatch(Hatch hatch, Transaction ta, BlockTableRecord acBlkTblRec)
    {
        var resultingSolids = new List<Solid3d>();
        
        
        for (int i = 0; i <= hatch.NumberOfLoops - 1; i++)
        {
            HatchLoop loop = hatch.GetLoopAt(i);
            // The hatch plane maps the loop's 2D points into 3D, so loops of a hatch lying off the
            // world XY plane land in the right place.
            var columnCsPlane = hatch.GetPlane();
            var poly1 = new Polyline(); 
            if (loop.IsPolyline)
            {
                try
                {
                    var j = 0;
 
                    foreach (BulgeVertex vertex in loop.Polyline)
                    { 
                        poly1.AddVertexAt(j, vertex.Vertex, vertex.Bulge, 0, 0);
                        j += 1;
                    }
                    // The rebuilt polyline takes the hatch elevation, so the region and the solid
                    // start at the hatch's height rather than at zero.
                    poly1.Elevation = hatch.Elevation;
                    // The helper polyline is added to the record, so it stays in the drawing next
                    // to the extruded solid.
                    acBlkTblRec.AppendEntity(poly1);
                    ta.AddNewlyCreatedDBObject(poly1, true);

                    var solid = new Solid3d();
                    
                    var polylist = new DBObjectCollection
                    {
                        poly1
                    };
            
                    var regions = Region.CreateFromCurves(polylist);
            
                    foreach (var region in regions)
                    {
                        if (region is Region regionobj1)
                        {
                            solid.Extrude(regionobj1, 0.005, 0.0);
                            solid.Layer = hatch.Layer;
                            solid.Color = hatch.Color;
                            resultingSolids.Add(solid);
                        }
                    }
                }
                catch
                {
                    
                }
            }
        
            else if (loop.Curves.Count > 0)
            {
                var curves = new DBObjectCollection();
   
                foreach (var curve in loop.Curves)
                {
                    var line = curve as LineSegment2d;
                            
                    if (line != null)
                    {
                        var line1 = new Line
                        (
                            new Point3d(columnCsPlane, line.StartPoint),
                            new Point3d(columnCsPlane, line.EndPoint)
                        );
                        curves.Add(line1);
                    }

                    else
                    {
                        var arc = curve as CircularArc2d;
                                
                        if (arc != null)
                        {
                            // Vector2d.Angle gives an angle in [0, 2π) measured from the X axis,
                            // which is the form the Arc constructor expects.
                            var startAngle = arc.Center.GetVectorTo(arc.StartPoint).Angle;
                            var endAngle = arc.Center.GetVectorTo(arc.EndPoint).Angle;
                            // The true length of the 2D arc is kept as the yardstick for the
                            // direction check below.
                            var length = arc.GetLength(arc.GetParameterOf(arc.StartPoint),
                                arc.GetParameterOf(arc.EndPoint));

                            if (arc.StartPoint == arc.EndPoint)
                            {
                                var arc1 = new Circle
                                (
                                    new Point3d(columnCsPlane, arc.Center),
                                    columnCsPlane.Normal,
                                    arc.Radius
                                );
                                
                                curves.Add(arc1);
                            }
                            else
                            {

                                // This Arc constructor always runs counterclockwise from start
                                // angle to end angle, whatever direction the 2D arc had.
                                var arc1 = new Arc_NEW
                                (
                                    new Point3d(columnCsPlane, arc.Center),
                                    arc.Radius,
                                    startAngle,
                                    endAngle
                                );
        
                                // A length mismatch means the 2D arc ran clockwise, so swapping
                                // the angles gives the same sweep. For example, a clockwise arc
                                // from angle 0 to π/2 covers 3π/2·r. The counterclockwise Arc from
                                // 0 to π/2 covers only π/2·r, so the angles are swapped, and π/2
                                // to 0 counterclockwise gives 3π/2·r.
                                if (!arc1.Length.Equals6DigitPrecision(length))
                                {
                                    arc1 = new Arc_NEW(
                                        new Point3d(columnCsPlane, arc.Center),
                                        arc.Radius,
                                        endAngle,
                                        startAngle);
                                }
        
                                curves.Add(arc1);
                            }
                           


                        }
                    }
                }
                
                // Curves that do not close into a region throw here, and that loop simply adds no
                // solid.
                try {
                    var solid = new Solid3d();
                    var regions = Region.CreateFromCurves(curves);
                    foreach (var region in regions)
                    {
                        if (region is Region regionobj1)
                        {
                            solid.Extrude(regionobj1, 0.005, 0.0);
                            solid.Layer = hatch.Layer;
                            solid.Color = hatch.Color;

                            resultingSolids.Add(solid);
                        }
                    }
                }
                catch{
                }

            }

        }
        
        return resultingSolids;
    }
    
    /// <summary>
    /// Fits an arc of the given radius through p1 and p2 in the current UCS plane and writes its
    /// normal, radius and angles into A. A's centre is set from the Center argument rather than
    /// from the computed centre. If the two radius circles around p1 and p2 meet in fewer than two
    /// points, for example when the points are more than 2·radius apart, a message is written and A
    /// is left unchanged.
    /// </summary>
    public void Arc2PointsRadiusCenter(Point3d p1, Point3d p2, Point3d Center, double radius, Arc_NEW A)
    {
        var editor = Application.DocumentManager.MdiActiveDocument.Editor;

        var uscMatrix = editor.CurrentUserCoordinateSystem;
        var normal = new Vector3d();
        normal = uscMatrix.CoordinateSystem3d.Zaxis;
        Point3d point1 = p1;
        Point3d point2 = p2;
        CircularArc3d arc1 = new CircularArc3d(point1, normal, radius);
        CircularArc3d arc2 = new CircularArc3d(point2, normal, radius);
        // Both possible centres lie where the circles of the given radius around p1 and p2 cross.
        Point3d[] intPts = arc1.IntersectWith(arc2);
        arc1.Dispose();
        arc2.Dispose();
        if (intPts.Length < 2)
        {
            editor.WriteMessage("\nInvalid arguments");
            return;
        }
        Point3d intpoint = intPts[0];
        Vector3d pv = point1 - intpoint;
        Vector3d qv = point2 - intpoint;
        // A non-negative value means p1 turns to p2 counterclockwise about that centre, seen from
        // the UCS normal, through less than half a turn. Otherwise the second intersection is
        // taken, so the arc always runs counterclockwise from p1 on the short side.
        double theDotProduct = pv.CrossProduct(qv).DotProduct(normal);
        if (theDotProduct < 0)
        {
            intpoint = intPts[1];
        }

        CircularArc3d arcTestChord = new CircularArc3d(intpoint, normal, radius);
        double p1ParamVal = arcTestChord.GetParameterOf(point1);
        double p2ParamVal = arcTestChord.GetParameterOf(point2);
        // The wrap keeps the midpoint on the swept side. For example, with p1 at 5.5 and p2 at
        // 0.5, p2 becomes about 6.78, and the mean of about 6.14 stays below 2π, so it lands
        // between the two points rather than opposite them.
        if (p2ParamVal < p1ParamVal) p2ParamVal += 2.0 * Math.PI;
        double parameterMidway = (p1ParamVal + p2ParamVal) / 2.0 % (2.0 * Math.PI);
        Point3d midPoint = arcTestChord.EvaluatePoint(parameterMidway);
        arcTestChord.Dispose();
        // A three-point arc through the midpoint fixes the sweep without any doubt about
        // direction.
        CircularArc3d arcToDraw = new CircularArc3d(point1, midPoint, point2);

        //Provide alignment to original INPUT Vectors
        Vector3d expectedOrientationVector = arcToDraw.ReferenceVector;
          Plane trulyPlanerOfArc = new Plane(arcToDraw.Center, arcToDraw.Normal);
          // CircularArc3d measures its angles from its ReferenceVector. Adding the reference
          // vector's angle on a plane with the arc's normal shifts them to be measured from that
          // plane's X axis.
          double angle = expectedOrientationVector.AngleOnPlane(trulyPlanerOfArc);

          A.Center = Center;
          A.Normal = arcToDraw.Normal;
          A.Radius = arcToDraw.Radius;
          A.StartAngle = arcToDraw.StartAngle + angle;
          A.EndAngle = arcToDraw.EndAngle + angle;

         arcToDraw.Dispose();
    }
    
    /// <summary>
    /// Takes the solid with the largest Area as the base and subtracts from it every other solid
    /// that interferes with it. Solids that do not interfere pass through unchanged. Subtracted
    /// solids are dropped unless KeepTheSubtracted is set, in which case a copy taken before the
    /// subtraction is kept. The base is always added last.
    /// </summary>
    List<Solid3d> PerfomBolleanOperationOnSolids(List<Solid3d> Solids, bool KeepTheSubtracted)
    {
       var resultSolids = new List<Solid3d>(); 
       Solid3d? solidToPerformOn = null;
       try
       {
           // An empty list makes Max throw, so the catch below returns the same empty list. When
           // areas tie, First picks the earliest solid as the base.
           var maxArea = Solids.Max(x => x.Area);
           solidToPerformOn = Solids.First(x => x.Area == maxArea);
           // This removes the base from the caller's own list, so the list passed in is changed.
           Solids.Remove(solidToPerformOn);
        
           foreach (var s in Solids)
           {
               if (solidToPerformOn.CheckInterference(s))
               {
                   var solidToPerformOnCopy1 = s.Clone() as Solid3d;
                   solidToPerformOn.BooleanOperation(BooleanOperationType.BoolSubtract, s);
                   // The clone is taken before BooleanOperation, so the kept piece has the full
                   // shape of the island as it was.
                   if (KeepTheSubtracted)
                   {
                       resultSolids.Add(solidToPerformOnCopy1!);
                   }
               }
               else
               {
                   resultSolids.Add(s);
               }
           }

           resultSolids.Add(solidToPerformOn);
       }
       catch
       {
           // On any failure the result becomes the input list, which no longer holds the base, and
           // the base is added back. Any subtractions already made stay applied, and the partly
           // built result list is discarded.
           resultSolids = Solids;
           if (solidToPerformOn != null) resultSolids.Add(solidToPerformOn);
       }

       return resultSolids;
    }
    
    /// <summary>
    /// Processes solids from the largest Area down. Each solid cuts or merges every strictly
    /// smaller solid that interferes with it, and each input solid then appears in the result in
    /// that order. Solids of equal Area never act on each other, which also keeps a solid from
    /// acting on itself.
    /// </summary>
    List<Solid3d> PerfomBolleanOperationOnAllSolids(List<Solid3d> Solids)
    {
        var resultSolids = new List<Solid3d>(); 
        try
        {
            // The ordering is lazy, so each foreach re-sorts by the current Area values, which can
            // shift as boolean operations reshape the solids.
            var solidsSorted = Solids.OrderBy(s => s.Area).Reverse();
            foreach (var solidToPerformOn in solidsSorted)
            {
                foreach (var s in solidsSorted)
                {
                    if (solidToPerformOn.Area > s.Area && solidToPerformOn.CheckInterference(s))
                    {
                        var solidToPerformOnCopy1 = s.Clone() as Solid3d;
                        // When layer and colour match, the smaller solid itself is united with
                        // and so merges into the larger one. Otherwise only a clone is used, so the
                        // smaller solid stays as a separate part with its own layer and colour.
                        var operation = BooleanOperationType.BoolSubtract;
                        if (s.Layer == solidToPerformOn.Layer && s.Color == solidToPerformOn.Color)
                        {
                            solidToPerformOnCopy1 = s;
                            operation = BooleanOperationType.BoolUnite;
                        }
                        solidToPerformOn.BooleanOperation(operation, solidToPerformOnCopy1);
                    }
                }
                // Each outer solid is added once, after it has acted on all smaller ones.
                resultSolids.Add(solidToPerformOn);
            }
        }
        catch
        {
            // On failure the original list is returned in input order, and any boolean operations
            // already done remain applied.
            resultSolids = Solids;
        }

        return resultSolids;
    }
    
}
