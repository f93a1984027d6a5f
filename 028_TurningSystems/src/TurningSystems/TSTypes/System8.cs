/*
 * Models one turning system variant: its default parameters, the rules that keep dependent
 * parameters consistent, the corner points of its outline, and the AutoCAD polylines and
 * restricted area built from those points. SetAlignmentPoints turns the current parameter values
 * into point arrays keyed by side. GetPolyline reads those arrays, so SetAlignmentPoints must run
 * before it, and derives the island and offset lines from the Left and Right outlines.
 * GenerateRestrictedArea takes polylines already built per side and joins them into one entity in
 * the drawing database.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using TurningSystems.Extensions;

using TurningSystems.Model;

namespace TurningSystems.TSTypes
{
    [Serializable]
    public class System8 : TurningSystem
    {
        public System8()
        {
            Name = Properties.Resources.TxtTSSystem8;
        }

        public override void SetDefaultParameters()
        {
            var parameters = new List<ParameterValue>
            {
                new ParameterValue(this, "L1", 18.5, Properties.Resources.TxtMeter),
                new ParameterValue(this, "B1", 6.5, Properties.Resources.TxtMeter, increment: 0.01),
                new ParameterValue(this, "B2", 25.0, Properties.Resources.TxtMeter, increment: 0.01),
                new ParameterValue(this, "B3", 12.5, Properties.Resources.TxtMeter, increment: 0.01),
                new ParameterValue(this, "B4", 7.2, Properties.Resources.TxtMeter, increment: 0.01),
                new ParameterValue(this, "R1", 3.0, Properties.Resources.TxtMeter, increment: 0.01),
                new ParameterValue(this, "R2", 5.3, Properties.Resources.TxtMeter, increment: 0.01),
                new ParameterValue(this, "R3", 20.0, Properties.Resources.TxtMeter, increment: 0.01),
                new ParameterValue(this, "R4", 120.0, Properties.Resources.TxtMeter, increment: 0.01),
                new ParameterValue(this, "W1", 38.716, Properties.Resources.TxtGon, 10, 90, 0.01),
                new ParameterValue(this, "W2", 11.284, Properties.Resources.TxtGon, 1, 20, 0.01)
            };

            Parameters = parameters;
            // L1 matches none of the branches in UpdateParameter, so this call only checks Lock
            // and returns true without changing any value.
            UpdateParameter("L1");
        }

        public override void SetAlignmentPoints()
        {
            // The bool results are ignored here, so a missing parameter leaves its variable at 0
            // instead of stopping the method.
            GetParameterValue("L1", out var l1);
            GetParameterValue("B1", out var b1);
            GetParameterValue("B2", out var b2);
            GetParameterValue("B3", out var b3);
            GetParameterValue("B4", out var b4);
            GetParameterValue("R1", out var r1);
            GetParameterValue("R2", out var r2);
            GetParameterValue("R3", out var r3);
            GetParameterValue("R4", out var r4);
            GetParameterValue("W1", out var w1);
            GetParameterValue("W2", out var w2);

            // Each length has the form radius · tan(angle / 2), the distance from a corner to
            // where an arc of that radius and deflection touches its legs; GetPolyline later
            // fillets the matching corners with R3, R4 and B3.
            var l3 = b3 * Math.Tan((w1 + w2).GetAngleRadian() / 2);
            var l2 = r3 * Math.Tan(w1.GetAngleRadian() / 2);
            var l4 = r4 * Math.Tan(w2.GetAngleRadian() / 2);

            var S1 = new Vector2d(Math.Cos((w1 + w2).GetAngleRadian()), Math.Sin((w1 + w2).GetAngleRadian()));

            // The left edge is built outward from the origin: middlePoint is l4 along the X axis,
            // l5PPoint is l4 + l2 further along direction W2, and startPoint is l2 further along
            // S1, the direction at angle W1 + W2.
            var middlePoint = new Point2d(0, 0).GetDisplacedPoint(Vector2d.XAxis, l4);
            var l5PPoint = middlePoint.GetDisplacedPoint(new Vector2d(Math.Cos(w2.GetAngleRadian()), Math.Sin(w2.GetAngleRadian())), l4 + l2);
            var startPoint = l5PPoint.GetDisplacedPoint(S1, l2);
            // bPoint is where the S1 line through startPoint meets the X axis; its X plus L1, l3
            // and B3 gives the span along the axis.
            var bPoint = new Line2d(startPoint, S1).IntersectWith(new Line2d(new Point2d(), Vector2d.XAxis)).FirstOrDefault();
            LengthAlongAxis = bPoint.X + l1 + l3 + b3;

            // Clearing lets this method run again after parameter changes, since Dictionary.Add
            // would throw on keys already present.
            AlignmentPoints.Clear();
            AlignmentPoints.Add(TSAlignmentSide.Right, new []
            {
                new Point2d(-LengthAlongAxis, -b1 / 2),
                new Point2d(0, -b1 / 2),
                new Point2d(0, b3 - b1 / 2)
            });

            // The Left points reuse the local geometry above, shifted by -LengthAlongAxis in x and
            // B1/2 in y; indices 1, 2, 4 and 5 are the corners GetPolyline fillets.
            AlignmentPoints.Add(TSAlignmentSide.Left, new[]
            {
                new Point2d(-LengthAlongAxis, b1 / 2),
                new Point2d(-LengthAlongAxis + middlePoint.X, middlePoint.Y + b1/2),
                new Point2d(-LengthAlongAxis + l5PPoint.X, l5PPoint.Y + b1/2),
                new Point2d(-LengthAlongAxis + startPoint.X, startPoint.Y + b1/2),
                new Point2d(-b3-l3, b2 - b1 / 2),
                new Point2d(0, b2 - b1 / 2),
                new Point2d(0, b3 - b1 / 2)
            });
            AlignmentPoints.Add(TSAlignmentSide.AlignmentLeftSide, new Point2d[]
            {
            });
            AlignmentPoints.Add(TSAlignmentSide.AlignmentRightSide, new Point2d[]
            {
            });
            AlignmentPoints.Add(TSAlignmentSide.CentralIsland, new Point2d[]
            {
            });
        }

        private (Line2d, Point2d) GetTangentAndIntersectionAtAlignment(double b1, double b3)
        {
            var circle = new CircularArc2d(new Point2d(-b3, b3 - b1 / 2), b3);
            var line = new Line2d(new Point2d(), new Point2d(-b3 / 2, 0));
            var intersectionPoint = circle.IntersectWith(line).FirstOrDefault();

            return (circle.GetTangent(intersectionPoint), intersectionPoint);
        }

        public override void SetImage()
        {
            SetViewbox(this);
        }

        /// <summary>
        /// Returns false without changes while Lock is set. Every write below goes through
        /// SetParameterValue, which sets Lock, so if assigning a value leads back into this method,
        /// that call stops here.
        /// </summary>
        public override bool UpdateParameter(string parameter)
        {
            if (Lock)
            {
                return false;
            }

            // Branches run in order and later ones read values written by earlier ones. For
            // example, with R2 = 5.3, setting B3 to 12.5 sets B2 to 25, the R2/B3/B2 branch sets
            // B4 to 7.2, and the last branch recomputes L1.
            if (parameter == "B3")
            {
                if (!GetParameterValue("B3", out var b3))
                {
                    return false;
                }
                SetParameterValue("B2", 2 * b3);
            }

            if (parameter == "B2")
            {
                if (!GetParameterValue("B2", out var b2))
                {
                    return false;
                }
                SetParameterValue("B3", b2 / 2);
            }

            // A change to R2 alone updates only B4; L1 is not recomputed because R2 is not in the
            // last branch's list.
            if (parameter == "R2" || parameter == "B3" || parameter == "B2")
            {
                if (!GetParameterValue("R2", out var r2)
                    || !GetParameterValue("B3", out var b3))
                {
                    return false;
                }
                SetParameterValue("B4", b3 - r2);
            }

            // Here B4 is the input, so B3 and B2 are derived from it; the R2/B3/B2 branch does not
            // run for B4, which keeps the new B4 from being overwritten.
            if (parameter == "B4")
            {
                if (!GetParameterValue("R2", out var r2)
                    || !GetParameterValue("B4", out var b4))
                {
                    return false;
                }
                SetParameterValue("B3", r2 + b4);
                SetParameterValue("B2", 2 * (r2 + b4));
            }

            if (parameter == "B2" || parameter == "B1" || parameter == "W1" || parameter == "W2" || parameter == "B3" || parameter == "B4")
            {
                if (!GetParameterValue("B2", out var b2)
                    || !GetParameterValue("B1", out var b1)
                    || !GetParameterValue("W1", out var w1)
                    || !GetParameterValue("W2", out var w2))
                {
                    return false;
                }
                // L1 = (B2 - B1) / tan(W1 + W2); with the defaults this is 18.5 / tan(50 gon),
                // which is about 18.5.
                SetParameterValue("L1", (b2 - b1) / Math.Tan(w1.GetAngleRadian() + w2.GetAngleRadian()));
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
            // Null means SetAlignmentPoints has stored no points for this side.
            if (!AlignmentPoints.TryGetValue(side, out var points))
            {
                return null;
            }

            var polyline = new Polyline();
            for (var i = 0; i < points.Length; i++)
            {
                polyline.AddVertexAt(i, points[i], 0, 0, 0);
            }

            // Radius R3 goes to l5PPoint and R4 to middlePoint, matching the tangent lengths l2
            // and l4 used to place them. Working from the highest index down means any vertices a
            // fillet adds cannot shift the indices of corners still to be filleted.
            if (side == TSAlignmentSide.Left)
            {
                GetParameterValue("R3", out var r3);
                GetParameterValue("R4", out var r4);
                GetParameterValue("B3", out var b3);
                polyline.FilletAndRemoveEnd(5, b3, false);
                polyline.FilletAndRemoveEnd(4, b3, false);
                polyline.FilletAndRemoveEnd(2, r3, false);
                polyline.FilletAndRemoveEnd(1, r4);
                return polyline;
            }
            

            // The island lies between the Left outline offset by B4 and the Right outline offset
            // by -B4, both obtained by recursive calls.
            if (side == TSAlignmentSide.CentralIsland)
            {
                GetParameterValue("B4", out var b4);
                var leftPoly = GetPolyline(TSAlignmentSide.Left).GetOffset(b4);
                // Dropping the first two vertices makes the offset Left outline start with the leg
                // that is then trimmed against the offset Right outline's first segment.
                leftPoly.RemoveVertexAt(0);
                leftPoly.RemoveVertexAt(0);
                
                var rightPoly = GetPolyline(TSAlignmentSide.Right).GetOffset(-b4);
                var line1 = leftPoly.GetLineSegment2dAt(0).GetLine();
                var line2 = rightPoly.GetLineSegment2dAt(0).GetLine();
                var intersections = line1.IntersectWith(line2);
                // If the two first-segment lines do not cross, the polylines are joined without
                // moving their ends.
                if (intersections.Count() > 0)
                {
                    // перемещаем по концам в точки пересечения
                    leftPoly.SetPointAt(0, intersections.ElementAt(0));
                    rightPoly.SetPointAt(0, intersections.ElementAt(0));
                }
                leftPoly.JoinEntity(rightPoly);
                leftPoly.Closed = true;
                GetParameterValue("R1", out var r1);
                leftPoly.FilletAll(r1);

                return leftPoly;
            }

            // Only the corner at (0, -B1/2) is rounded, with radius B3.
            if (side == TSAlignmentSide.Right)
            {
                GetParameterValue("B3", out var b3);
                polyline.FilletAndRemoveEnd(1, b3, false);
                return polyline;
            }

            // The alignment side lines are the Left and Right outlines moved by half the width B1,
            // with opposite signs for the two sides.
            if (side == TSAlignmentSide.AlignmentLeftSide)
            {
                GetParameterValue("B1", out var b1);
                return GetPolyline(TSAlignmentSide.Left).GetOffset(b1 / 2);
            }

            if (side == TSAlignmentSide.AlignmentRightSide)
            {
                GetParameterValue("B1", out var b1);
                return GetPolyline(TSAlignmentSide.Right).GetOffset(-b1 / 2);
            }

            return polyline;

        }

        /// <summary>
        /// GetFileName(this) resolves to the same file that GetDefaultTurningSystem&lt;System8&gt;
        /// reads, so the saved values are loaded the next time that default is built; File.Create
        /// overwrites an existing file.
        /// </summary>
        public override void SerializeTs()
        {
            var file = GetFileName(this);
            var formatter = new XmlSerializer(typeof(System8));
            using (var stream = File.Create(file.FullName))
            {
                formatter.Serialize(stream, this);
            }
        }

        /// <summary>
        /// Once the file is deleted, GetDefaultTurningSystem falls back to SetDefaultParameters, so
        /// AllTypes gets a fresh default instance in place of this one.
        /// </summary>
        public override void Reset()
        {
            var file = GetFileName(this);
            if (file.Exists)
            {
                file.Delete();
            }
            AllTypes[Name] = GetDefaultTurningSystem<System8>();
        }

        public override ObjectId GenerateRestrictedArea(
            Dictionary<TSAlignmentSide, Polyline> restrictedArea,
            TurningSystemModel model,
            string name)
        {
            var restrictedAreaWidth = model.RestrictedAreaWidth;

            if(restrictedAreaWidth <= 0) return ObjectId.Null;

            // The polylines in restrictedArea are modified in place and joined into the result.
            var rightTS = restrictedArea[TSAlignmentSide.Right];
            var leftTS = restrictedArea[TSAlignmentSide.Left];
            leftTS.RemoveVertexAt(0);
            leftTS.RemoveVertexAt(0);

            // Negating the distance builds the area on the other side of both outlines.
            if (model.IsFlipSides)
            {
                restrictedAreaWidth *= -1;
            }
            var offsetCurves = rightTS.GetOffsetCurves(restrictedAreaWidth).Cast<Polyline>().ToArray();

            // Debug.Assert only runs in debug builds; elsewhere only the first curve is used.
            Debug.Assert(offsetCurves.Length == 1, $"Смещение полилинии вернуло {offsetCurves.Length} вершин. Должно возвращать только одну.");

            var rightRA = offsetCurves[0];
            rightRA.SetPointAt(0, rightTS.GetPoint2dAt(0));

            offsetCurves = leftTS.GetOffsetCurves(-restrictedAreaWidth).Cast<Polyline>().ToArray();
            Debug.Assert(offsetCurves.Length == 1, $"Смещение полилинии вернуло {offsetCurves.Length} вершин. Должно возвращать только одну.");

            var leftRA = offsetCurves[0];

            // Dropping the first vertex lets the offset Left curve's new first segment be extended
            // to meet the Left outline.
            leftRA.RemoveVertexAt(0);
            var intersections = new Point3dCollection();
            leftRA.IntersectWith(leftTS, Intersect.ExtendThis, intersections, 0, 0);

            // If no crossing is found, a straight line twice the configured width long is added in
            // the tangent direction and both curves are extended. This uses
            // model.RestrictedAreaWidth, which stays positive when sides are flipped.
            if (intersections.Count == 0)
            {
                leftTS.AddDummyLineInTangentDirection(2 * model.RestrictedAreaWidth);
                leftRA.IntersectWith(leftTS, Intersect.ExtendBoth, intersections, 0, 0);
            }


            if (intersections.Count > 0)
            {
                var ip = intersections[0].ConvertTo2D();

                // Moving the start of a leading arc to ip shortens it, so its bulge is recomputed
                // as tan(angle / 4), where the angle lies between the tangents at ip and at the
                // arc's end. For example, a quarter turn gives tan(22.5°) ≈ 0.414. The old bulge
                // sign keeps the turning direction.
                if (leftTS.GetSegmentType(0) == SegmentType.Arc)
                {
                    var arc = leftTS.GetArcSegment2dAt(0);
                    double bulge = Math.Tan(arc.GetTangent(ip).Direction.GetAngleTo(arc.GetTangent(arc.EndPoint).Direction) / 4.0);
                    if (leftTS.GetBulgeAt(0) < 0) bulge *= -1;
                    leftTS.SetBulgeAt(0, bulge);
                }

                leftTS.SetPointAt(0, ip);
                leftRA.SetPointAt(0, ip);
            }

            // The joins chain the offset curves, then the two outlines, then both halves, into one
            // outline around the area.
            rightRA.JoinEntity(leftRA);
            rightTS.JoinEntity(leftTS);
            rightRA.JoinEntity(rightTS);

            return rightRA.AddToDataBase(model.NameLayerRestrictedArea, name, "TurningSystems",
                "RestrictedArea");
        }
    }
}
