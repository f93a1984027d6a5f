/*
 * Models a turning system whose left side has a sloped segment between two R2 roundings, with RI
 * derived from the other dimensions. UpdateParameter recomputes RI whenever L1, L2, B1, B2 or R2
 * changes. It uses the same slope angle and offsets d1 and d2 that SetAlignmentPoints uses to
 * place the left corners. GetPolyline fillets the sloped corners with R2 before rounding the rest
 * with R. GenerateRestrictedArea offsets both sides, restarts the left side at an intersection and
 * joins everything into one outline in the drawing database.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using TurningSystems.Extensions;
using TurningSystems.Model;
using TurningSystems.Properties;

namespace TurningSystems.TSTypes
{

    [Serializable]
    public class System3 : TurningSystem
    {
        public System3()
        {
            Name = Resources.TxtTSSystem3;
        }

        public override void SetDefaultParameters()
        {
            Parameters = new List<ParameterValue>()
            {
                new ParameterValue(this, "L1", 20, Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "L2", 5, Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "B1", 5.5, Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "B2", 15, Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "R", 1, Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "R2", 3, Resources.TxtMeter, 0, double.MaxValue, 0.01),
                new ParameterValue(this, "RI", 6, Resources.TxtMeter, 0, double.MaxValue, 0)
            };
            // RI is recomputed from the other defaults here, so the listed 6 is replaced by
            // whatever GetInternalRadius returns.
            UpdateParameter("L1");
        }

        /// <summary>
        /// Rebuilds the left-side corners of SetAlignmentPoints without their first and last point,
        /// followed by the two right-side corners. That closed point sequence is then handed to the
        /// Point2d[] extension of the same name.
        /// </summary>
        private double GetInternalRadius(double l1, double l2, double b1, double b2, double r2)
        {
            // t, d1 and d2 must keep the same formulas as in SetAlignmentPoints; otherwise RI
            // would be derived from a different shape than the one drawn.
            double t = GetTangentOfInclinationAngle(l1, l2, b1, b2, r2);
            double d1 = r2 * Math.Tan(t / 2);
            double d2 = r2 * Math.Tan(Math.PI / 4 - t / 2);
            return new Point2d[]
            {
                new Point2d(-l1 + d1, b1 / 2),
                new Point2d(-l2, b2 - b1 / 2 -d2),
                new Point2d(-l2, b2 - b1 / 2),
                new Point2d(0, b2 - b1 / 2),
                new Point2d(0, -b1 / 2),
                new Point2d(-l1, -b1 / 2)
            }.GetInternalRadius();
        }
        /// <summary>
        /// Returns an angle in radians from Math.Atan, not a tangent. The defaults give (15 - 3 -
        /// 5.5) / (20 - 3 - 5) = 6.5 / 12, about 0.496 radians. A zero denominator gives an
        /// infinity and Atan returns ±π/2, or NaN if the numerator is zero too.
        /// </summary>
        private double GetTangentOfInclinationAngle(double l1, double l2, double b1, double b2, double r2)
        {
            return Math.Atan((b2 - r2 -b1)/(l1 - r2- l2));
        }
    
        public override void SetAlignmentPoints()
        {
            GetParameterValue("L1", out double l1);
            GetParameterValue("L2", out double l2);
            GetParameterValue("B1", out double b1);
            GetParameterValue("B2", out double b2);
            GetParameterValue("R2", out double r2);
            LengthAlongAxis = l1;
            // With the defaults, t ≈ 0.496, d1 = 3·tan(0.248) ≈ 0.76 and d2 = 3·tan(π/4 - 0.248) ≈
            // 1.79. The left side then runs (-20, 2.75), (-19.24, 2.75), (-5, 10.46), (-5, 12.25),
            // (0, 12.25), (0, 0).
            double t = GetTangentOfInclinationAngle(l1, l2, b1, b2, r2);
            double d1 = r2 * Math.Tan(t / 2);
            double d2 = r2 * Math.Tan(Math.PI / 4 - t / 2);
            AlignmentPoints.Clear();
            // The right side is only the straight edge at -B1/2 back to the origin;
            // LengthAlongAxis is L1, 20 with the defaults.
            AlignmentPoints.Add(TSAlignmentSide.Right, new Point2d[]
            {
                    new Point2d(-l1, -b1 / 2),
                    new Point2d(0, -b1 / 2),
                    new Point2d()
            });
            AlignmentPoints.Add(TSAlignmentSide.Left, new Point2d[]
            {
                    new Point2d(-l1, b1 / 2),
                    new Point2d(-l1 + d1, b1 / 2),
                    new Point2d(-l2, b2 - b1 / 2 -d2),
                    new Point2d(-l2, b2 - b1 / 2),
                    new Point2d(0, b2 - b1 / 2),
                    new Point2d(),
            });
            AlignmentPoints.Add(TSAlignmentSide.AlignmentRightSide, new Point2d[]
            {
                    new Point2d(-LengthAlongAxis, 0),
                    new Point2d(),
            });
        }

        public override void SetImage()
        {
            SetViewbox(this);
        }

        public override bool UpdateParameter(string parameter)
        {
            if (Lock)
            {
                return false;
            }
            // R is absent from the triggers because RI is computed only from L1, L2, B1, B2 and
            // R2.
            if (parameter == "L1" || parameter == "L2" || parameter == "B1" || parameter == "B2" || parameter == "R2")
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
                if (!GetParameterValue("R2", out double r2))
                {
                    return false;
                }
                SetParameterValue("RI", GetInternalRadius(l1, l2, b1, b2, r2));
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
            if (!AlignmentPoints.TryGetValue(side, out Point2d[]? points))
            {
                return null;
            }
            Polyline polyline = new Polyline();
            for (int i = 0; i < points.Length; i++)
            {
                polyline.AddVertexAt(i, points[i], 0, 0, 0);
            }
            GetParameterValue("R", out double R);
            // Left vertices 1 and 2 are the ends of the sloped segment and get R2. Vertex 2 is
            // done before vertex 1 so that, if a fillet adds vertices, index 1 still points at the
            // same corner. The arc-and-line fillet at index 3 runs between them, and FilletAll
            // then rounds what is left with R.
            if (side == TSAlignmentSide.Left)
            {
                GetParameterValue("R2", out double R2);
                polyline.FilletAt(2, R2);
                polyline.ApplyRFilletBetweenArcAndLine(3, R);
                polyline.FilletAt(1, R2);
            }
            // The right side only gets the R fillets.
            polyline.FilletAll(R);
            return polyline;
        }

        public override ObjectId GenerateRestrictedArea(Dictionary<TSAlignmentSide, Polyline> restrictedArea, TurningSystemModel model, string name)
        {
            double b = model.RestrictedAreaWidth;
            if (b <= 0)
            {
                return ObjectId.Null;
            }
            Polyline rardR = restrictedArea[TSAlignmentSide.Right];
            Polyline rardL = restrictedArea[TSAlignmentSide.Left];
            if (model.IsFlipSides)
            {
                b = -b;
            }
            Polyline rardR2 = (Polyline)rardR.GetOffsetCurves(b)[0];
            // The right offset is made to start at the original right curve's first point, so both
            // chains begin together.
            rardR2.SetPointAt(0, rardR.GetPoint2dAt(0));
            Polyline rardL2 = (Polyline)rardL.GetOffsetCurves(-b)[0];
            // The left offset loses its first vertex and is restarted below at the intersection
            // point.
            rardL2.RemoveVertexAt(0);
            Point3dCollection collection = new Point3dCollection();
            // The extension length uses the signed b, so it follows IsFlipSides.
            rardL.AddDummyLineInTangentDirection(2 * b);
            // ExtendBoth finds the crossing even where the two curves do not yet meet. The first
            // point found becomes the common start of rardL and rardL2.
            rardL2.IntersectWith(rardL, Intersect.ExtendBoth, collection, IntPtr.Zero, IntPtr.Zero);
            if (collection.Count > 0)
            {
                Point2d pt = collection[0].ConvertTo2D();
                rardL.SetPointAt(0, pt);
                rardL2.SetPointAt(0, pt);
            }
            // Joins run offset right with offset left, original right with original left, then the
            // two chains. rardR and rardL belong to the caller's dictionary and are changed in
            // place.
            rardR2.JoinEntity(rardL2);
            rardR.JoinEntity(rardL);
            rardR2.JoinEntity(rardR);
            return rardR2.AddToDataBase(model.NameLayerRestrictedArea, name, "TurningSystems", "RestrictedArea");
        }

        public override void SerializeTs()
        {
            FileInfo fileInfo = GetFileName(this);
            // Serializing as System3 gives the XML the root element of this type.
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(System3));
            using (FileStream fileStream = File.Create(fileInfo.FullName))
            {
                xmlSerializer.Serialize(fileStream, this);
            }
        }
        public override void Reset()
        {
            // The saved XML is removed if present, and the AllTypes entry under this Name is
            // replaced by a default System3.
            FileInfo file = GetFileName(this);
            if (file.Exists)
            {
                file.Delete();
            }
            AllTypes[Name] = GetDefaultTurningSystem<System3>();
        }
    }
}
