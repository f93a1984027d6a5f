/*
 * Models a turning system whose left alignment points come from MirrorPoint on the right ones,
 * with the rule that L2 stays at least 0.25 above L1. UpdateParameter enforces that gap by moving
 * the other length, then derives RI from a six-point outline. ValidateParameters flags L1 and L2
 * once the gap is gone. SetAlignmentPoints turns the parameters into corners, and GetPolyline
 * rounds them with R. GenerateRestrictedArea offsets both sides by the model's width and closes
 * them into one outline in the drawing database.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using TurningSystems.Extensions;
using TurningSystems.Model;

namespace TurningSystems.TSTypes
{

    [Serializable]
    public class System4 : TurningSystem
    {
        public System4()
        {
            Name = Properties.Resources.TxtTSSystem4;
        }

        public override void SetDefaultParameters()
        {
            Parameters = new List<ParameterValue>()
            {
                new ParameterValue(this, "L1", 2.5, Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "L2", 13, Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "B1", 5.5, Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "B2", 15.5, Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "B3", 2.5, Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "R", 1, Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "RI", 2.5, Properties.Resources.TxtMeter, 0, double.MaxValue, 0)
            };
            // Running the L1 branch checks the gap for the defaults (13 ≥ 2.5 + 0.25, so nothing
            // moves) and replaces the listed RI of 2.5 with the computed one.
            UpdateParameter("L1");
        }

        public override bool UpdateParameter(string parameter)
        {
            if (Lock)
            {
                return false;
            }
            // Raising L1 pushes L2 up: L1 = 13 with L2 = 13 sets L2 to 13.25.
            if (parameter == "L1")
            {
                if (!GetParameterValue("L1", out double l1))
                {
                    return false;
                }
                if (!GetParameterValue("L2", out double l2))
                {
                    return false;
                }
                if (l2 < l1 + 0.25)
                {
                    SetParameterValue("L2", l1 + 0.25);
                }
            }
            // Lowering L2 pulls L1 down instead: L2 = 2 with L1 = 2.5 sets L1 to 1.75.
            if (parameter == "L2")
            {
                if (!GetParameterValue("L1", out double l1))
                {
                    return false;
                }
                if (!GetParameterValue("L2", out double l2))
                {
                    return false;
                }
                if (l2 < l1 + 0.25)
                {
                    SetParameterValue("L1", l2 - 0.25);
                }
            }
            // These reads happen after the two adjustments above, so RI uses the corrected
            // lengths. B1 is not a trigger, so changing only B1 leaves RI as it was.
            if (parameter == "L1" || parameter == "L2" || parameter == "B2" || parameter == "B3")
            {
                if (!GetParameterValue("L1", out double l1))
                {
                    return false;
                }
                if (!GetParameterValue("L2", out double l2))
                {
                    return false;
                }
                if (!GetParameterValue("B1", out double b1))
                {
                    return false;
                }
                if (!GetParameterValue("B2", out double b2))
                {
                    return false;
                }
                if (!GetParameterValue("B3", out double b3))
                {
                    return false;
                }
                // With the defaults the outline is (0, -2.75), (10.5, -10.25), (13, -7.75), (13,
                // 7.75), (10.5, 10.25), (0, 2.75). It is passed to the Point2d[] GetInternalRadius
                // extension.
                SetParameterValue("RI", new Point2d[]
                {
                    new Point2d(0, -b1 / 2),
                    new Point2d(l2 - l1, -b2 / 2 - b3),
                    new Point2d(l2, -b2 / 2),
                    new Point2d(l2, b2 / 2),
                    new Point2d(l2 - l1, b2 / 2 + b3),
                    new Point2d(0, b1 / 2),
                }.GetInternalRadius());
            }
            return true;
        }

        public override void SetAlignmentPoints()
        {
            GetParameterValue("L1", out double l1);
            GetParameterValue("L2", out double l2);
            GetParameterValue("B1", out double b1);
            GetParameterValue("B2", out double b2);
            GetParameterValue("B3", out double b3);
            // The first right point sits at -L2, so LengthAlongAxis is L2 alone. The defaults give
            // (-13, -2.75), (-2.5, -10.25), (0, -7.75), (0, 0) and a length of 13.
            LengthAlongAxis = l2;
            // Clearing first lets the Add calls below run on every recalculation without meeting
            // keys left from an earlier run.
            AlignmentPoints.Clear();
            AlignmentPoints.Add(TSAlignmentSide.Right, new Point2d[]
            {
                new Point2d(-l2, -b1 / 2),
                new Point2d(-l1, -b2 / 2 - b3),
                new Point2d(0, -b2 / 2),
                new Point2d(0, 0)
            });
            // Left is read from the Right entry, so it has to be added after Right.
            AlignmentPoints.Add(TSAlignmentSide.Left, AlignmentPoints[TSAlignmentSide.Right].MirrorPoint());
            AlignmentPoints.Add(TSAlignmentSide.AlignmentRightSide, new Point2d[]
            {
                    new Point2d(-LengthAlongAxis, 0),
                    new Point2d(),
            });
        }

        /// <summary>
        /// Returns false when there are mismatches and true when there are none, as the other systems do.
        /// L1 and L2 are flagged together when L2 &lt;= L1.
        /// </summary>
        public override bool ValidateParameters(out List<ParameterValue> mismatchedParameters)
        {
            GetParameterValue("L1", out double l1);
            GetParameterValue("L2", out double l2);
            GetParameterValue("B1", out double b1);
            GetParameterValue("B2", out double b2);
            GetParameterValue("B3", out double b3);
            GetParameterValue("R", out double r);
            mismatchedParameters = new();
            // UpdateParameter keeps the 0.25 gap only while Lock is off, so equal or reversed
            // lengths can still reach this check.
            if (l2 <= l1)
            {
                mismatchedParameters.Add(Parameters.FirstOrDefault(p => p.Parameter == "L1"));
                mismatchedParameters.Add(Parameters.FirstOrDefault(p => p.Parameter == "L2"));
            }
            return mismatchedParameters.Count == 0;
        }
        public override void SetImage()
        {
            SetViewbox(this);
            return;
        }

        public override Polyline GetPolyline(TSAlignmentSide side)
        {
            // A side missing from AlignmentPoints yields null.
            if (!AlignmentPoints.TryGetValue(side, out Point2d[] points))
            {
                return null;
            }
            Polyline polyline = new Polyline();
            double bulge = 0;
            for (int i = 0; i < points.Length; i++)
            {
                polyline.AddVertexAt(i, points[i], bulge, 0, 0);
            }
            GetParameterValue("R", out double R);
            // A temporary vertex 2R along -X lets the first alignment point be filleted.
            // RemoveVertexAt(0) afterwards drops the first vertex again.
            polyline.AddDummyVertexForFillet(true, new Vector2d(-1, 0), 2 * R);
            polyline.FilletAll(R);
            polyline.RemoveVertexAt(0);
            return polyline;
        }

        public override ObjectId GenerateRestrictedArea(Dictionary<TSAlignmentSide, Polyline> restrictedArea, TurningSystemModel model, string name)
        {
            double b = model.RestrictedAreaWidth;
            // A zero or negative width returns ObjectId.Null and adds nothing.
            if (b <= 0)
            {
                return ObjectId.Null;
            }
            Polyline rardR = restrictedArea[TSAlignmentSide.Right];
            Polyline rardL = restrictedArea[TSAlignmentSide.Left];
            // Flipping negates the offset distance; the extension lengths below stay based on the
            // unsigned width.
            if (model.IsFlipSides)
            {
                b = -b;
            }
            // Right and left are offset with opposite signs, and only the first curve from
            // GetOffsetCurves is used.
            Polyline rardR2 = (Polyline)rardR.GetOffsetCurves(b)[0];
            rardR2.RemoveVertexAt(0);
            rardR2.AddDummyLineInTangentDirection(2 * model.RestrictedAreaWidth);
            Polyline rardL2 = (Polyline)rardL.GetOffsetCurves(-b)[0];
            rardL2.RemoveVertexAt(0);
            rardL2.AddDummyLineInTangentDirection(2 * model.RestrictedAreaWidth);
            // This joins the two offset curves into one chain. The next lines extend and join the
            // caller's own rardR and rardL in place.
            rardR2.JoinEntity(rardL2);
            rardR.AddDummyLineInTangentDirection(2 * model.RestrictedAreaWidth);
            rardL.AddDummyLineInTangentDirection(2 * model.RestrictedAreaWidth);
            rardR.JoinEntity(rardL);
            Point3dCollection collection = new Point3dCollection();
            // Only rardR2 is extended in the search. The first and last intersection points become
            // the common ends of both chains.
            rardR2.IntersectWith(rardR, Intersect.ExtendThis, collection, IntPtr.Zero, IntPtr.Zero);
            if (collection.Count > 0)
            {
                rardR2.SetPointAt(0, collection[0].ConvertTo2D());
                rardR.SetPointAt(0, collection[0].ConvertTo2D());
            }
            // The chains are closed into one outline only with at least two intersections;
            // otherwise rardR2 is returned unjoined.
            if (collection.Count > 1)
            {
                rardR2.SetPointAt(rardR2.NumberOfVertices - 1, collection[collection.Count - 1].ConvertTo2D());
                rardR.SetPointAt(rardR.NumberOfVertices - 1, collection[collection.Count - 1].ConvertTo2D());
                rardR2.JoinEntity(rardR);
            }
            return rardR2.AddToDataBase(model.NameLayerRestrictedArea, name, "TurningSystems", "RestrictedArea");
        }

        public override void SerializeTs()
        {
            FileInfo fileInfo = GetFileName(this);
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(System4));
            // File.Create overwrites an existing file at the path from GetFileName.
            using (FileStream fileStream = File.Create(fileInfo.FullName))
            {
                xmlSerializer.Serialize(fileStream, this);
            }
        }
        public override void Reset()
        {
            // The saved XML is removed if present, and the AllTypes entry under this Name is
            // replaced by a default System4.
            FileInfo file = GetFileName(this);
            if (file.Exists)
            {
                file.Delete();
            }
            AllTypes[Name] = GetDefaultTurningSystem<System4>();
        }
    }
}
