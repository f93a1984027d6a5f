/*
 * Defines a turning system shape from seven named parameters. UpdateParameter keeps the angle W
 * and the widths B2 and B3 in step. SetAlignmentPoints turns L1, L2, B1 and B2 into corner points
 * for each alignment side. GetPolyline rounds those points with R, and GenerateRestrictedArea
 * offsets the right and left polylines by the model's restricted width and adds the joined outline
 * to the drawing database. SetAlignmentPoints has to run before GetPolyline, which returns null
 * for a side it has not filled.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using TurningSystems.Extensions;
using TurningSystems.Model;

namespace TurningSystems.TSTypes
{
    [Serializable]
    public class System2 : TurningSystem
    {
        public System2()
        {
            Name = Properties.Resources.TxtTSSystem2;
        }

        public override void SetDefaultParameters()
        {
            Parameters = new List<ParameterValue>()
            {
                new ParameterValue(this, "L1", 5, Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "L2", 4, Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "B1", 5.5, Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "B2", 5, Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "B3", 5, Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "R", 1, Properties.Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "W", 50, Properties.Resources.TxtGon, 10, 90, 1)
            };
            // Deriving W from the L1 and B2 defaults right away keeps the three consistent: atan(5
            // / 5) is π/4 radians, which is 50 gon, the listed W.
            UpdateParameter("L1");
        }

        public override bool UpdateParameter(string parameter)
        {
            // While Lock is set nothing is derived and the caller gets false.
            if (Lock)
            {
                return false;
            }
            // W follows the ratio B2 / L1, so L1 = 4 with B2 = 5 gives atan(1.25) ≈ 0.896 radians
            // ≈ 57 gon.
            if (parameter == "L1" || parameter == "B2")
            {
                if (!GetParameterValue("L1", out double l1))
                {
                    return false;
                }

                if (!GetParameterValue("B2", out double b2))
                {
                    return false;
                }
                SetParameterValue("W", Math.Atan(b2 / l1).GetAngleGon());
            }
            // B2 and B3 are copied into each other, so editing either leaves both equal. For a B2
            // edit this runs after W has already been recomputed above.
            if (parameter == "B2")
            {
                if (!GetParameterValue("B2", out double b2))
                {
                    return false;
                }
                SetParameterValue("B3", b2);
            }
            if (parameter == "B3")
            {
                if (!GetParameterValue("B3", out double b3))
                {
                    return false;
                }
                SetParameterValue("B2", b3);
            }
            // This is the inverse of the first branch: L1 = B2 / tan(W), so W = 50 gon with B2 = 5
            // gives L1 = 5.
            if (parameter == "W")
            {
                if (!GetParameterValue("W", out double w))
                {
                    return false;
                }
                if (!GetParameterValue("B2", out double b2))
                {
                    return false;
                }
                SetParameterValue("L1", b2 / Math.Tan(w.GetAngleRadian()));
            }
            return true;
        }

        public override void SetAlignmentPoints()
        {
            GetParameterValue("L1", out double l1);
            GetParameterValue("L2", out double l2);
            GetParameterValue("B1", out double b1);
            GetParameterValue("B2", out double b2);
            // With the defaults L1 = 5, L2 = 4, B1 = 5.5 and B2 = 5, LengthAlongAxis is 9 and the
            // right side runs (-9, -2.75), (-4, -7.75), (0, -7.75), (0, 0).
            LengthAlongAxis = l1 + l2;
            // Clearing first lets the Add calls below run on every recalculation without meeting
            // keys left from an earlier run.
            AlignmentPoints.Clear();
            AlignmentPoints.Add(TSAlignmentSide.Right, new Point2d[]
            {
                new Point2d(-l1 - l2, -b1 / 2),
                new Point2d(-l2, -b1 / 2 - b2),
                new Point2d(0, -b1 / 2 - b2),
                new Point2d(0,0)
            });
            // Left is built by MirrorPoint from the Right array, so it has to be added after
            // Right.
            AlignmentPoints.Add(TSAlignmentSide.Left, AlignmentPoints[TSAlignmentSide.Right].MirrorPoint());
            AlignmentPoints.Add(TSAlignmentSide.AlignmentRightSide, new Point2d[]
            {
                    new Point2d(-LengthAlongAxis, 0),
                    new Point2d(),
            });
        }

        public override void SetImage()
        {
            SetViewbox(this);
            return;
        }

        public override bool ValidateParameters(out List<ParameterValue> mismatchedParameters)
        {
            mismatchedParameters = new List<ParameterValue>();
            return true;
        }

        public override Polyline GetPolyline(TSAlignmentSide side)
        {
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
            // A temporary vertex 2R away along -X is added so that the first alignment point can
            // be filleted too. RemoveVertexAt(0) afterwards drops the polyline's first vertex
            // again.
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
            // Negating the distance moves both offset curves to the other side of their originals.
            if (model.IsFlipSides)
            {
                b = -b;
            }
            // Right and left are offset with opposite signs, and only the first curve from
            // GetOffsetCurves is used. The extension lengths below use the unsigned model width.
            Polyline rardR2 = (Polyline)rardR.GetOffsetCurves(b)[0];
            rardR2.RemoveVertexAt(0);
            rardR2.AddDummyLineInTangentDirection(2 * model.RestrictedAreaWidth);
            Polyline rardL2 = (Polyline)rardL.GetOffsetCurves(-b)[0];
            rardL2.RemoveVertexAt(0);
            rardL2.AddDummyLineInTangentDirection(2 * model.RestrictedAreaWidth);
            // rardR and rardL are the polylines passed in through restrictedArea, so the
            // extensions and joins below change the caller's entries.
            rardR2.JoinEntity(rardL2);
            rardR.AddDummyLineInTangentDirection(2 * model.RestrictedAreaWidth);
            rardL.AddDummyLineInTangentDirection(2 * model.RestrictedAreaWidth);
            rardR.JoinEntity(rardL);
            Point3dCollection collection = new Point3dCollection();
            // Only rardR2 is extended in the search. The first and last intersection points become
            // the shared start and end of the offset chain and the original chain.
            rardR2.IntersectWith(rardR, Intersect.ExtendThis, collection, IntPtr.Zero, IntPtr.Zero);
            if (collection.Count > 0)
            {
                rardR2.SetPointAt(0, collection[0].ConvertTo2D());
                rardR.SetPointAt(0, collection[0].ConvertTo2D());
            }
            // The two chains are joined into one outline only when at least two intersections were
            // found. With a single intersection, rardR2 is returned unjoined.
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
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(System2));
            // File.Create overwrites any existing file at that path.
            using (FileStream fileStream = File.Create(fileInfo.FullName))
            {
                xmlSerializer.Serialize(fileStream, this);
            }
        }
        public override void Reset()
        {
            FileInfo file = GetFileName(this);
            // The saved XML is removed if present, and the AllTypes entry under this Name is
            // replaced by a default System2.
            if (file.Exists)
            {
                file.Delete();
            }
            AllTypes[Name] = GetDefaultTurningSystem<System2>();
        }
    }
}
