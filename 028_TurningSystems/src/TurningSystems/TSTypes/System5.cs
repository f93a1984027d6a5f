/*
 * Describes a turning system whose left edge runs straight, bends up over a diagonal at angle W,
 * then runs straight again, while the right edge and the axis stay straight at y = −B1/2 and y =
 * 0. UpdateParameter keeps the parameters consistent, SetAlignmentPoints turns them into corner
 * points from x = −LengthAlongAxis to 0, and GetPolyline turns those points into rounded
 * polylines. GenerateRestrictedArea offsets the right and left polylines into one band and stores
 * it in the drawing. SerializeTs and Reset save or discard this type's settings file.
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
    public class System5 : TurningSystem
    {
        #region constructors

        public System5()
        {
            Name = Properties.Resources.TxtTSSystem5;
        }

        #endregion

        #region methods

        public override void SetDefaultParameters()
        {
            Parameters = new List<ParameterValue>()
            {
                new ParameterValue(this, "L1",  9.0, Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "L2", 12.5, Properties.Resources.TxtMeter, 0, double.MaxValue, 0.0),
                new ParameterValue(this, "B1",  5.5, Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "B2", 18.0, Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "R2",  9.0, Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "W" , 50.0, Properties.Resources.TxtGon  ,10, 90,              1.0),
                new ParameterValue(this, "R" ,  1.0, Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01)
            };
            // Deriving from L1 makes the defaults consistent: L1 = 9 gives B2 = 18 and R2 = 9, and
            // L2 becomes (18 − 5.5) / tan(W) = 12.5 / tan(W).
            UpdateParameter("L1");
        }

        public override void SetAlignmentPoints()
        {
            GetParameterValue("L1", out double L1);
            GetParameterValue("L2", out double L2);
            GetParameterValue("B1", out double B1);
            GetParameterValue("B2", out double B2);
            GetParameterValue("R2", out double R2);
            GetParameterValue("W", out double W);
            // This is the tangent length of a radius-R2 arc turning by W. The left edge has a flat
            // piece of this length before the diagonal. Its last leg is L1 + spanner long, so the
            // x extent is spanner + L2 + L1 + spanner.
            double spanner = R2 * Math.Tan(W.GetAngleRadian() / 2d);

            LengthAlongAxis = L1 + L2 + 2 * spanner;

            AlignmentPoints.Clear();
            // The right edge is a single straight segment at y = −B1/2 over the full length.
            AlignmentPoints.Add(TSAlignmentSide.Right, new[]
            {
                new Point2d(-LengthAlongAxis, -B1/2),
                new Point2d( 0,               -B1/2)
            });
            // The diagonal runs from x = −L1 − L2 − spanner to x = −L1 − spanner, a run of L2, and
            // rises B2 − B1. Its slope (B2 − B1)/L2 therefore equals tan(W), matching how
            // UpdateParameter sets L2.
            AlignmentPoints.Add(TSAlignmentSide.Left, new[]
            {
                new Point2d(-LengthAlongAxis,            B1/2),
                new Point2d(-LengthAlongAxis + spanner,  B1/2),
                new Point2d(-L1 - spanner,        B2 - B1/2),
                new Point2d( 0,                   B2 - B1/2)
            });
            AlignmentPoints.Add(TSAlignmentSide.AlignmentRightSide, new[]
            {
                new Point2d(-LengthAlongAxis, 0),
                new Point2d( 0,               0)
            });
        }

        public override void SetImage()
        {
            SetViewbox<System5>(this);
        }

        public override bool UpdateParameter(string parameter)
        {
            // While Lock is set, nothing is derived and false is returned.
            if (Lock) return false;
            // L1, R2 and B2 are tied so that L1 = R2 = B2/2, and changing any one of them sets the
            // other two. For example, B2 = 20 gives R2 = L1 = 10.
            if (parameter == "L1")
            {
                if (!GetParameterValue("L1", out double L1)) return false;
                SetParameterValue("B2", 2 * L1);
                SetParameterValue("R2", L1);
            }
            if (parameter == "R2")
            {
                if (!GetParameterValue("R2", out double R2)) return false;
                SetParameterValue("B2", 2 * R2);
                SetParameterValue("L1", R2);
            }
            if (parameter == "B2")
            {
                if (!GetParameterValue("B2", out double B2)) return false;
                SetParameterValue("R2", 0.5 * B2);
                SetParameterValue("L1", 0.5 * B2);
            }
            // L2 is recomputed from the new width difference and angle so the diagonal keeps angle
            // W. A value that cannot be read aborts with false.
            if(parameter == "L1" || parameter == "W" || parameter == "B1" || parameter == "B2")
            {
                if (!GetParameterValue("W", out double W)) return false;
                if (!GetParameterValue("B1", out double B1)) return false;
                if (!GetParameterValue("B2", out double B2)) return false;
                double newL2 = (B2 - B1) / Math.Tan(W.GetAngleRadian());
                SetParameterValue("L2", newL2);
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
            // A side without stored points, such as AlignmentLeftSide in this type, yields null.
            if (!AlignmentPoints.TryGetValue(side, out Point2d[] values))
                return null;
            
            Polyline result = new Polyline();
            
            for (int i = 0; i < values.Length; i++)
            {
                // Vertices go in with zero bulge and width, so the polyline starts out as straight
                // segments.
                result.AddVertexAt(i, values[i], 0, 0, 0);
            }

            GetParameterValue("R", out double R);
            if(side == TSAlignmentSide.Left)
            {
                GetParameterValue("R2", out double R2);
                // Both bends of the left edge are rounded with R2. Vertex 2 is handled before
                // vertex 1, so a change in vertex count there cannot shift index 1.
                result.FilletAndRemoveEnd(2,R2, false);
                result.FilletAndRemoveEnd(1, R2, true);
            }
            // All remaining corners get the small radius R.
            result.FilletAll(R);
            return result;
        }

        public override ObjectId GenerateRestrictedArea(Dictionary<TSAlignmentSide, Polyline> restrictedArea, TurningSystemModel model, string name)
        {
            double width = model.RestrictedAreaWidth;
            // A width of zero or less means no area is drawn, and ObjectId.Null is returned.
            if (width <= 0) return ObjectId.Null;

            // Both sides must be present, since the dictionary indexer throws otherwise. These
            // polylines are changed in place below, so the caller's objects are altered.
            Polyline rightSide = restrictedArea[TSAlignmentSide.Right];
            Polyline leftSide = restrictedArea[TSAlignmentSide.Left];

            // Negating the width moves both offsets to the opposite side of their edges.
            if (model.IsFlipSides)
                width *= -1;

            Polyline outerArea = (Polyline)rightSide.GetOffsetCurves(width)[0];
            // The outer band is made to begin at the right edge's first point, so the two share
            // that end.
            outerArea.SetPointAt(0, rightSide.GetPoint2dAt(0));
            Polyline innerArea = (Polyline)leftSide.GetOffsetCurves(-width)[0];
            innerArea.RemoveVertexAt(0);

            Point3dCollection removeArea = new Point3dCollection();
            // ExtendThis lets the inner offset, shortened by one vertex, be extended until it
            // reaches the left edge. Only the first hit is used as the cut point.
            innerArea.IntersectWith(leftSide, Intersect.ExtendThis, removeArea, IntPtr.Zero, IntPtr.Zero);
            if (removeArea.Count == 0)
            {
                // With no hit, a helper line twice the unsigned width is added along the left
                // edge's tangent, and both curves are extended.
                leftSide.AddDummyLineInTangentDirection(2 * model.RestrictedAreaWidth);
                innerArea.IntersectWith(leftSide, Intersect.ExtendBoth, removeArea, IntPtr.Zero, IntPtr.Zero);
            }

            if (removeArea.Count > 0)
            {
                Point2d removePoint = removeArea[0].ConvertTo2D();
                
                // A leading arc is shortened to start at the cut point. Its sweep is the angle
                // between the tangents at the cut point and at the arc end, and the bulge is
                // tan(sweep/4) with the old sign kept. For example, a 90° sweep gives about 0.414.
                if (leftSide.GetSegmentType(0) == SegmentType.Arc)
                {
                    var arc = leftSide.GetArcSegment2dAt(0);
                    double newBulge = Math.Tan(arc.GetTangent(removePoint).Direction.GetAngleTo(arc.GetTangent(arc.EndPoint).Direction) / 4);
                    if (leftSide.GetBulgeAt(0) < 0)
                        newBulge *= -1;
                    leftSide.SetBulgeAt(0, newBulge);
                }
                leftSide.SetPointAt(0, removePoint);
                innerArea.SetPointAt(0, removePoint);
            }

            // The inner, right and left pieces are joined onto the outer band. Their start points
            // were set above so that their ends meet.
            outerArea.JoinEntity(innerArea);
            outerArea.JoinEntity(rightSide);
            outerArea.JoinEntity(leftSide);

            return outerArea.AddToDataBase(model.NameLayerRestrictedArea, name, "TurningSystems", "RestrictedArea");
        }

        public override void SerializeTs()
        {
            // The whole object is written as XML to this type's settings file, replacing any file
            // already there.
            FileInfo fileInfo = GetFileName<System5>(this);

            XmlSerializer serializer = new XmlSerializer(typeof(System5));
            using (FileStream stream = File.Create(fileInfo.FullName))
            {
                serializer.Serialize(stream, this);
            }
        }

        public override void Reset()
        {
            // The saved file is deleted if present, and this type's AllTypes entry is replaced by
            // a default instance. The current object itself is left unchanged.
            FileInfo fileInfo = GetFileName<System5>(this);
            if (fileInfo.Exists)
                fileInfo.Delete();

            AllTypes[Name] = GetDefaultTurningSystem<System5>();
        }

        #endregion
    }
}
