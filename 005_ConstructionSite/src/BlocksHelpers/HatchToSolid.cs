/*
 * Converts every boundary loop of a hatch into solids, which the constructor collects in _solids.
 * A polyline loop is rebuilt as a temporary Polyline that is added to the drawing, turned into
 * regions and then erased. Any other loop is rebuilt from its line and circular-arc segments
 * placed on the hatch plane. Each region goes through SolidHelper with the hatch's layer and
 * colour. A loop that throws anywhere is skipped without notice, so _solids can hold fewer entries
 * than there are loops, or none.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using ConstructionSite.Constants;
using ConstructionSite.ExtendedData;
using ConstructionSite.Helpers;
using System.Collections.Generic;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace ConstructionSite.BlocksHelpers
{
    public class HatchToSolid
    {
        public Hatch _hatch { get; set; }

        public List<Solid3d> _solids { get; set; }
        public HatchToSolid(Hatch hatch, Transaction ta, BlockTableRecord blockTableRecord)
        {
            _solids = new List<Solid3d>();
            _hatch = hatch;
            GetTheListOfSolidsFromHatch(_hatch, ta, blockTableRecord);
        }

        private void GetTheListOfSolidsFromHatch(Hatch hatch, Transaction ta, BlockTableRecord acBlkTblRec)
        {
            // Loops are indexed from 0 to NumberOfLoops - 1; a hatch with no loops leaves _solids
            // empty.
            for (int i = 0; i <= hatch.NumberOfLoops - 1; i++)
            {
                var _HatchLoop = hatch.GetLoopAt(i);
                // The hatch plane is used to lift the loop's 2D points into 3D on the hatch's own
                // plane.
                var hatchplane = hatch.GetPlane();
                Polyline p = new Polyline();

                if (_HatchLoop.IsPolyline)
                {
                    try
                    {
                        // The index starts at -1 so the first vertex goes in at 0 and each later
                        // one is appended.
                        var _Id = -1;

                        foreach (BulgeVertex v in _HatchLoop.Polyline)
                        {
                            _Id += 1;
                            p.AddVertexAt(_Id, v.Vertex, v.Bulge, 0, 0);

                        }

                        // Polyline vertices are 2D, so Elevation is what puts the outline at the
                        // hatch's height.
                        p.Elevation = hatch.Elevation;

                        // The polyline is added to the drawing here and erased once its regions
                        // have become solids.
                        CivilHelper.AddToDrawing(p, ta, acBlkTblRec);

                        DBObjectCollection dBObjects = new DBObjectCollection();
                        dBObjects.Add(p);

                        // One region is made for each closed loop that the curves form.
                        var reg = Autodesk.AutoCAD.DatabaseServices.Region.CreateFromCurves(dBObjects);

                        foreach (var r in reg)
                        {
                            if (r is Autodesk.AutoCAD.DatabaseServices.Region region)
                            {
                                var solid = SolidHelper.GetSolidFromRegion(region, hatch.Layer, CivilHelper.GetColor(hatch, ta), -0.05, ta, acBlkTblRec);
                                _solids.Add(solid);
                            }
                        }

                        p.Erase();
                    }
                    catch
                    {

                    }
                }
                else if (_HatchLoop.Curves.Count > 0)
                {
                    // Only LineSegment2d and CircularArc2d are converted. Any other segment type
                    // is left out, which can leave the loop open so that region creation throws
                    // and the loop is skipped.
                    DBObjectCollection dBObjects = new DBObjectCollection();
                    foreach (Curve2d curve in _HatchLoop.Curves)
                    {
                        if (curve is LineSegment2d line2)
                        {
                            // Point3d(plane, point2d) maps the 2D boundary point onto the hatch
                            // plane.
                            Line line = new Line(new Point3d(hatchplane, line2.StartPoint), new Point3d(hatchplane, line2.EndPoint));
                            dBObjects.Add(line);
                            continue;
                        }

                        if (curve is CircularArc2d arc2d)
                        {
                            var arc2dstrtVector = arc2d.Center.GetVectorTo(arc2d.StartPoint);
                            var arc2dEndVector = arc2d.Center.GetVectorTo(arc2d.EndPoint);
                            // Despite its name, this is the arc's length between its start and end
                            // parameters, not an angle; it is compared against Arc.Length below.
                            var sweepangle = arc2d.GetLength(arc2d.GetParameterOf(arc2d.StartPoint), arc2d.GetParameterOf(arc2d.EndPoint));
                            // A start point equal to the end point is taken as a full circle.
                            if (arc2d.StartPoint == arc2d.EndPoint)
                            {
                                Circle arc = new Circle(new Point3d(hatchplane, arc2d.Center), hatchplane.Normal, arc2d.Radius);
                                dBObjects.Add(arc);
                            }
                            else
                            {
                                // Arc runs counterclockwise from its start angle to its end angle.
                                // A clockwise boundary arc therefore comes out as the
                                // complementary arc. For radius 1 and a clockwise arc from angle 0
                                // to π/2, the true length is 3π/2 ≈ 4.712 but this Arc gives π/2 ≈
                                // 1.571, so the angles are swapped below.
                                Arc arc = new Arc(new Point3d(hatchplane, arc2d.Center), arc2d.Radius, arc2dstrtVector.Angle, arc2dEndVector.Angle);
                                if (!arc.Length.Equals6DigitPrecision(sweepangle))
                                {
                                    arc = new Arc(new Point3d(hatchplane, arc2d.Center), arc2d.Radius, arc2dEndVector.Angle, arc2dstrtVector.Angle);
                                }
                                dBObjects.Add(arc);
                            }
                        }
                    }

                    // A failure while building the regions or solids drops the whole loop.
                    try
                    {


                        var reg = Autodesk.AutoCAD.DatabaseServices.Region.CreateFromCurves(dBObjects);

                        foreach (var r in reg)
                        {
                            if (r is Autodesk.AutoCAD.DatabaseServices.Region region)
                            {
                                var solid = SolidHelper.GetSolidFromRegion(region, hatch.Layer, CivilHelper.GetColor(hatch, ta), -0.05, ta, acBlkTblRec);
                                _solids.Add(solid);
                            }
                        }
                    }
                    catch
                    {

                    }

                }
            }
        }
    }
}
