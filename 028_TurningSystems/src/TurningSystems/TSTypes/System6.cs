/*
 * Describes a turning system with a straight right edge at y = −B1/2, a left edge that runs along,
 * turns up through a right angle rounded with radius RI, and comes back to x = 0 at y = B2 + 2·B3
 * − B1/2, and a rectangular central island between them. UpdateParameter holds L1 = L2 + 2·L3 +
 * RI, which the left-edge corner points rely on. SetAlignmentPoints builds the points, GetPolyline
 * rounds them, and GenerateRestrictedArea offsets the right and left edges into one band stored in
 * the drawing. SerializeTs and Reset save or discard this type's settings file.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using TurningSystems.Extensions;
using TurningSystems.Model;
using static TurningSystems.Extensions.Extensions;
using static TurningSystems.Extensions.Fillet;

namespace TurningSystems.TSTypes
{
    [Serializable]
    public class System6 : TurningSystem
    {
        #region constructors

        public System6()
        {
            Name = Properties.Resources.TxtTSSystem6;
        }

        #endregion

        #region methods
        public override void SetDefaultParameters()
        {
            // The defaults already satisfy L1 = L2 + 2·L3 + RI (5 + 14 + 8 = 27), so no derivation
            // is run here.
            Parameters = new List<ParameterValue>()
            {
                new ParameterValue(this, "L1",  27.0, Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "L2",  5.0,  Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "L3",  7.0,  Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "B1",  5.5,  Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "B2",  11.5, Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "B3",  4.5,  Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "R" ,  1.0,  Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "RI",  8.0,  Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01)
            };
        }

        public override void SetAlignmentPoints()
        {
            GetParameterValue("L1", out double L1);
            GetParameterValue("L2", out double L2);
            GetParameterValue("L3", out double L3);
            GetParameterValue("B1", out double B1);
            GetParameterValue("B2", out double B2);
            GetParameterValue("B3", out double B3);
            GetParameterValue("RI", out double RI);

            // The axis length is L1 alone, since the left edge's vertical leg adds nothing along
            // the axis.
            LengthAlongAxis = L1;
            AlignmentPoints.Clear();
            AlignmentPoints.Add(TSAlignmentSide.Right, new[]
            {
                new Point2d(-L1     , -B1/2),
                new Point2d( 0      , -B1/2),
            });
            // The left edge runs horizontally from x = −L1 to x = −L2 − 2·L3, then vertically,
            // then horizontally to x = 0. Under the L1 rule the first leg is exactly RI long, and
            // vertex 2 sits RI above the corner. Both are therefore where a radius-RI fillet of
            // that right angle touches the legs. With defaults, the leg runs from −27 to −19 and
            // vertex 2 is at y = 10.75.
            AlignmentPoints.Add(TSAlignmentSide.Left, new[]
            {
                new Point2d(-L1,                      B1/2),
                new Point2d(-L2-2*L3,                 B1/2),
                new Point2d(-L2-2*L3,           B1/2 + RI),
                new Point2d(-L2-2*L3,      B2+2*B3 - B1/2),
                new Point2d(0,             B2+2*B3 - B1/2),
            });
            // The island is a rectangle L2 wide and B2 high. It sits L3 in from both the vertical
            // leg and x = 0, and B3 in from both horizontal edges. With defaults it spans x −12 to
            // −7 and y 1.75 to 13.25.
            AlignmentPoints.Add(TSAlignmentSide.CentralIsland, new[]
            {
                new Point2d(-L2-L3 , -B1/2+B3),
                new Point2d(-L3 , -B1/2+B3),
                new Point2d(-L3 , -B1/2+B3+B2),
                new Point2d(-L2-L3 , -B1/2+B3+B2)
            });
            AlignmentPoints.Add(TSAlignmentSide.AlignmentRightSide, new[]
            {
                new Point2d(-LengthAlongAxis, 0),
                new Point2d( 0,               0)
            });
            // This line lies midway between the island's top and the left edge's upper leg,
            // spanning the island's width; defaults give y = 15.5.
            AlignmentPoints.Add(TSAlignmentSide.AlignmentLeftSide, new[]
            {
                new Point2d(-L3-L2, B3/2 + B2 + B3 - B1 / 2),
                new Point2d(-L3, B3/2 + B2 + B3 - B1 / 2)
            });
        }

        public override void SetImage()
        {
            SetViewbox<System6>(this);
        }

        public override bool UpdateParameter(string parameter)
        {
            // While Lock is set, nothing is derived and false is returned.
            if (Lock) return false;
            // Changing L1, L3 or RI recomputes L2 to keep L1 = L2 + 2·L3 + RI. For example, L1 =
            // 30 with L3 = 7 and RI = 8 gives L2 = 8.
            if (parameter == "L1" || parameter == "L3" || parameter == "RI")
            {
                if (!GetParameterValue("L1", out double L1)) return false;
                if (!GetParameterValue("L2", out double L2)) return false;
                if (!GetParameterValue("L3", out double L3)) return false;
                if (!GetParameterValue("RI", out double RI)) return false;
                SetParameterValue("L2", L1 - 2 * L3 - RI);
            }
            // Changing L2 moves L1 instead, so the left edge's first leg stays RI long.
            if (parameter == "L2")
            {
                if (!GetParameterValue("L1", out double L1)) return false;
                if (!GetParameterValue("L2", out double L2)) return false;
                if (!GetParameterValue("L3", out double L3)) return false;
                if (!GetParameterValue("RI", out double RI)) return false;
                SetParameterValue("L1", L2 + 2 * L3 + RI);
            }
            return true;
        }

        public override bool ValidateParameters(out List<ParameterValue> mismatchedParameters)
        {
            mismatchedParameters = new List<ParameterValue>();
            return true;
        }

        public override Polyline GetPolyline(TSAlignmentSide side)
        {
            // Only Right, Left, CentralIsland and the two axis lines have points, so any other
            // side yields null.
            if (!AlignmentPoints.TryGetValue(side, out Point2d[] values))
                return null;
            
            Polyline result = new Polyline();
            
            for (int i = 0; i < values.Length; i++)
            {
                result.AddVertexAt(i, values[i], 0, 0, 0);
            }

            GetParameterValue("R", out double R);
            if(side == TSAlignmentSide.Left)
            {
                GetParameterValue("RI", out double RI);

                // The right angle at vertex 1 is rounded with radius RI. GenerateRestrictedArea
                // reads segment 0 of the left edge as an arc and segment 1 as a line, which rests
                // on this fillet covering the whole RI-long first leg.
                result.FilletAt(1, RI);
            }
            if(side == TSAlignmentSide.CentralIsland)
            {
                // Closing the island makes it a ring of four edges before the R rounding is
                // applied.
                result.Closed = true;
            }
            result.FilletAll(R);
            return result;
        }

        public override ObjectId GenerateRestrictedArea(Dictionary<TSAlignmentSide, Polyline> restrictedArea, TurningSystemModel model, string name)
        {
            double width = model.RestrictedAreaWidth;
            // A width of zero or less yields ObjectId.Null, and nothing is drawn.
            if (width <= 0) return ObjectId.Null;

            // Both sides must be present in the dictionary. The polylines are modified in place
            // below.
            Polyline rightSide = restrictedArea[TSAlignmentSide.Right];
            Polyline leftSide = restrictedArea[TSAlignmentSide.Left];

            // A negative width puts both offsets on the other side of their edges.
            if (model.IsFlipSides)
                width *= -1;

            Polyline outerArea = (Polyline)rightSide.GetOffsetCurves(width)[0];
            // Moving the outer band's start onto the right edge's first point makes the two share
            // that end.
            outerArea.SetPointAt(0, rightSide.GetPoint2dAt(0));
            Polyline innerArea = (Polyline)leftSide.GetOffsetCurves(-width)[0];
            innerArea.RemoveVertexAt(0);

            Point3dCollection removeArea = new Point3dCollection();
            // The inner offset, missing its first vertex, is extended toward the left edge. The
            // first intersection found becomes the cut point.
            innerArea.IntersectWith(leftSide, Intersect.ExtendThis, removeArea, IntPtr.Zero, IntPtr.Zero);
            // Without an intersection, the left edge and the inner offset are joined untrimmed,
            // since this type has no fallback.
            if (removeArea.Count > 0)
            {
                Point2d removePoint = removeArea[0].ConvertTo2D();
                
                Line2d tangentSegment1 = leftSide.GetArcSegment2dAt(0).GetTangent(removePoint);
                LineSegment2d lineSegment2 = leftSide.GetLineSegment2dAt(1);
                // The remaining arc from the cut point has to end tangent to the following
                // straight segment. Its sweep is the angle between those directions, and the
                // bulge is tan(sweep/4) with the original sign kept.
                double newBulge = Math.Tan(tangentSegment1.Direction.GetAngleTo(lineSegment2.Direction) / 4);
                if (leftSide.GetBulgeAt(0) < 0)
                    newBulge *= -1;

                // The start vertex moves to the cut point and then takes the new bulge, so segment
                // 0 becomes the remaining arc from there.
                leftSide.SetPointAt(0, removePoint);
                leftSide.SetBulgeAt(0, newBulge);
                innerArea.SetPointAt(0, removePoint);
            }

            // The pieces are joined onto the outer band. They connect because their start points
            // were set to shared positions above.
            outerArea.JoinEntity(innerArea);
            outerArea.JoinEntity(rightSide);
            outerArea.JoinEntity(leftSide);

            return outerArea.AddToDataBase(model.NameLayerRestrictedArea, name, "TurningSystems", "RestrictedArea");
        }

        public override void SerializeTs()
        {
            // The whole object is written as XML to this type's settings file, overwriting any
            // existing one.
            FileInfo fileInfo = GetFileName<System6>(this);

            XmlSerializer serializer = new XmlSerializer(typeof(System6));
            using (FileStream stream = File.Create(fileInfo.FullName))
            {
                serializer.Serialize(stream, this);
            }
        }

        public override void Reset()
        {
            // The saved file is removed if present, and AllTypes gets a fresh default instance
            // under this name. This object is not modified.
            FileInfo fileInfo = GetFileName<System6>(this);
            if (fileInfo.Exists)
                fileInfo.Delete();

            AllTypes[Name] = GetDefaultTurningSystem<System6>();
        }

        #endregion
    }
}
