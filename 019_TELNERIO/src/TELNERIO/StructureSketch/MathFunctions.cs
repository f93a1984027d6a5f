/*
 * Static geometry and parsing helpers for AutoCAD points. GetAngle and GetAngle2D return the
 * direction from one point to another in radians, counter-clockwise from the positive X axis,
 * within [0, 2π). GetOpenAngle builds on GetAngle2D, Distance2D and NormAngle to find the angle
 * between two directions from a common point. Every distance and angle except Distance3D is
 * measured in the XY plane and ignores Z. The other members are independent: a bounding box
 * rejection test, a generic swap, nearest-of-three selection and comma/point handling for numeric
 * text.
 */
#region Using directives

using System;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

#endregion

namespace TELNERIO.StructureSketch
{
    public class MathFunctions
    {
        /// <summary>
        /// Folds a direction angle in [0, 2π] to its acute angle against the X axis, in [0, π/2];
        /// for example, 300° becomes 60° in the first step, and 120° becomes 60° in the second.
        /// </summary>
        public static double AngleToX(double dAngle)
        {
            if (dAngle >= (Math.PI) || dAngle.Equals(Math.PI))
            {
                dAngle = (2 * Math.PI) - dAngle;
            }
            if (dAngle >= (Math.PI / 2) || dAngle.Equals(Math.PI / 2))
            {
                dAngle = (Math.PI) - dAngle;
            }
            return dAngle;
        }

        /// <summary>
        /// Indexer 0 is X and 1 is Y. A Y difference that rounds to 0 at seven decimals counts as
        /// horizontal, and this is checked before the vertical case, so identical points give π.
        /// </summary>
        public static double GetAngle2D(Autodesk.AutoCAD.Geometry.Point2d sStart,
            Autodesk.AutoCAD.Geometry.Point2d sEnd)
        {
            
            var dAngle = 0.0;
            if (Math.Round(sStart[1] - sEnd[1], 7).Equals(0))
            {
                if (sStart[0] < sEnd[0])
                {
                    dAngle = 0;
                }
                else
                {

                    dAngle = Math.PI;
                }
            } 
            else
            if (Math.Round(sStart[0] - sEnd[0], 7).Equals(0))
            {
                if (sStart[1] < sEnd[1])
                {
                    dAngle = Math.PI / 2;
                }
                else
                {

                    dAngle = Math.PI * 1.5;
                }
            } 
            else
            {
                var dDist = Math.Sqrt((sStart[1] - sEnd[1]) * (sStart[1] - sEnd[1]) + (sStart[0] - sEnd[0]) * (sStart[0] - sEnd[0]));
                // acos of |dx| over the distance is the acute angle to the X axis, and the two
                // mirrors move it into the right quadrant; from (0,0) to (−1,−1) this gives π/4,
                // then 3π/4, then 5π/4 (225°).
                dAngle = Math.Acos(Math.Abs(sStart[0] - sEnd[0]) / dDist);
                
                if (sStart[0] > sEnd[0])
                {
                    dAngle = Math.PI - dAngle;
                }

                if (sStart[1] > sEnd[1])
                {
                    dAngle = 2 * Math.PI - dAngle;
                }
            }
            return dAngle;
        }
        
        /// <summary>
        /// Gives the same result as GetAngle2D for 3D points, except that the horizontal and
        /// vertical cases use an absolute tolerance of 0.001 drawing units; Z is ignored and
        /// identical points give π.
        /// </summary>
        public static double GetAngle(Autodesk.AutoCAD.Geometry.Point3d sStart, 
                                            Autodesk.AutoCAD.Geometry.Point3d sEnd)
        {
            var dAngle = 0.0;
            if (Math.Abs(sStart.Y - sEnd.Y) < 0.001)
            {
                if (sStart.X < sEnd.X)
                {
                    dAngle = 0;
                }
                else
                {
                    dAngle = Math.PI;
                }
            }
            else
                if (Math.Abs(sStart.X - sEnd.X) < 0.001)
            {
                if (sStart.Y < sEnd.Y)
                {
                    dAngle = Math.PI / 2;
                }
                else
                {
                    dAngle = Math.PI * 1.5;
                }
            }
            else
            {
                var dDist = Distance2D(sStart, sEnd);
                dAngle = Math.Acos(Math.Abs(sStart.X - sEnd.X) / dDist);

                if (sStart.X > sEnd.X)
                {
                    dAngle = Math.PI - dAngle;
                }

                if (sStart.Y > sEnd.Y)
                {
                    dAngle = 2 * Math.PI - dAngle;
                }
            }
            return dAngle;
        }

        /// <summary>
        /// Normiert einen Winkel zwischen 0 und 2PI (0 bis 360Grad)
        /// </summary>
        /// <param name="dAngle"></param>
        /// <returns></returns>
        public static double NormAngle(double dAngle)
        {
            // Adds or subtracts 2π only once, so only inputs in [−2π, 4π] end up in [0, 2π];
            // exactly 2π is kept, and −π/2 becomes 3π/2.
            if (dAngle > 2.0 * Math.PI)
            {
                dAngle -= 2.0 * Math.PI;
            }
            if (dAngle < 0.0)
            {
                dAngle += 2.0 * Math.PI;
            }
            return dAngle;
        }

        /// <summary>
        /// Berechnet den Abstand von 2 Punkten im 2-dimensionalen Raum
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static double Distance2D(Autodesk.AutoCAD.Geometry.Point3d p1, Autodesk.AutoCAD.Geometry.Point3d p2)
        {
            // Z is ignored, so points that differ only in height have distance 0.
            return Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
        }

        /// <summary>
        /// Berechnet den Abstand von 2 Punkten im 2-dimensionalen Raum
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static double Distance2D(Autodesk.AutoCAD.Geometry.Point2d p1, Autodesk.AutoCAD.Geometry.Point2d p2)
        {
            return (p2 - p1).Length;
        }

        /// <summary>
        /// Berechnet den Abstand von 2 Punkten im 3-dimensionalen Raum
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static double Distance3D(Autodesk.AutoCAD.Geometry.Point3d p1, Autodesk.AutoCAD.Geometry.Point3d p2)
        {
            return Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y) + (p1.Z - p2.Z) * (p1.Z - p2.Z));
        }

        // Berechnet den Winkel im 2-dimensionalen Raum von einer Rohrmitte zu 2 Rohranschlüssen
        public static double GetOpenAngle(Autodesk.AutoCAD.Geometry.Point2d rInt,
                                            Autodesk.AutoCAD.Geometry.Point2d pIn1,
                                            Autodesk.AutoCAD.Geometry.Point2d pIn2)
        {
            // Berechnet den Winkel im 2-dimensionalen Raum von einer Rohrmitte zu 2 Rohranschlüssen
            var dRadius = 0.1;
            // Only the directions from rInt matter: both points are placed on a circle of radius
            // 0.1 around rInt, so their distances from rInt do not affect the result.
            var dAngle01 = GetAngle2D(rInt, pIn1);  // Winkel mit dem der 1. Punkt gedreht wird
            var dAngle02 = GetAngle2D(rInt, pIn2);  // Winkel mit dem der 2. Punkt gedreht wird

            var pp1 = new Autodesk.AutoCAD.Geometry.Point2d(rInt.X + Math.Cos(dAngle01) * dRadius, rInt.Y + Math.Sin(dAngle01) * dRadius);
            var pp2 = new Autodesk.AutoCAD.Geometry.Point2d(rInt.X + Math.Cos(dAngle02) * dRadius, rInt.Y + Math.Sin(dAngle02) * dRadius);

            var dLen = Distance2D(pp1, pp2);
            // Law of cosines on the isosceles triangle: cos θ = (2r² − d²)/(2r²), clamped to [−1,
            // 1] against rounding, giving θ in [0, π]; for directions 0 and π/2, d² = 0.02, cos θ
            // = 0 and θ = π/2.
            var dRet = NormAngle(Math.Acos(Math.Max(-1.0, Math.Min(1.0, (dLen * dLen - 2 * dRadius * dRadius) / (-2 * dRadius * dRadius)))));

            if (dRet > Math.PI) // Größer als 180Grad
            {
                dRet = Math.PI - dRet;
            }

            return dRet;
        }
        public static double GetOpenAngle(Autodesk.AutoCAD.Geometry.Point3d rInt,
                                            Autodesk.AutoCAD.Geometry.Point3d pIn1,
                                            Autodesk.AutoCAD.Geometry.Point3d pIn2)
        {
            // Drops Z from all three points and delegates to the 2D overload.
            var pint2d = new Autodesk.AutoCAD.Geometry.Point2d(rInt.X, rInt.Y);
            var pin12d = new Autodesk.AutoCAD.Geometry.Point2d(pIn1.X, pIn1.Y);
            var pin22d = new Autodesk.AutoCAD.Geometry.Point2d(pIn2.X, pIn2.Y);
            return GetOpenAngle(pint2d, pin12d, pin22d);
        }


        public static bool OutOfBox(Autodesk.AutoCAD.Geometry.Point3d l1A,
                                            Autodesk.AutoCAD.Geometry.Point3d l1E,
                                            Autodesk.AutoCAD.Geometry.Point3d l2A,
                                            Autodesk.AutoCAD.Geometry.Point3d l2E)
        {
            // Returns true when the X or the Y extents of the two segments' bounding boxes are
            // disjoint; boxes that only touch at an edge count as overlapping, so false means the
            // segments may still intersect.
            if (Math.Min(l1A.X, l1E.X) > Math.Max(l2A.X, l2E.X))
            {
                return true;
            }
            if (Math.Max(l1A.X, l1E.X) < Math.Min(l2A.X, l2E.X))
            {
                return true;
            }
            if (Math.Min(l1A.Y, l1E.Y) > Math.Max(l2A.Y, l2E.Y))
            {
                return true;
            }
            if (Math.Max(l1A.Y, l1E.Y) < Math.Min(l2A.Y, l2E.Y))
            {
                return true;
            }
            return false;
        }

        public static void Swap<T>(ref T item1, ref T item2)
        {
            var hlpitem = item1;
            item1 = item2;
            item2 = hlpitem;
        }

        /// <summary>
        /// Tauscht in einem String Komma gegen Punkt aus
        /// </summary>
        /// <param name="komma"></param>
        /// <returns></returns>
        public static string ChangeKommaPunkt(string komma)
        {
            // Every comma is replaced, including any used as a thousands separator.
            return komma.Replace(',','.');
        }


        /// <summary>
        /// Gibt den Punkt zurück der der P1 am nähesten liegt
        /// </summary>
        /// <param name="vpoint"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        /// <returns></returns>
        public static Autodesk.AutoCAD.Geometry.Point3d GetNearestPointToPoint(Autodesk.AutoCAD.Geometry.Point3d vpoint, Autodesk.AutoCAD.Geometry.Point3d p1, Autodesk.AutoCAD.Geometry.Point3d p2, Autodesk.AutoCAD.Geometry.Point3d p3)
        {
            // Nearest by planar distance; the strict comparisons keep the earlier point on a tie,
            // so p1 wins over p2 and p3, and p2 wins over p3.
            Autodesk.AutoCAD.Geometry.Point3d p11 = p1;
            var len = Distance2D(p1, vpoint); ;

            if (Distance2D(p2, vpoint) < len)
            {
                p11 = p2;
                len = Distance2D(p2, vpoint);
            }
            if (Distance2D(p3, vpoint) < len)
            {
                p11 = p3;
            }

            return p11;

        }
        public static double ToDouble(string text)
        // Sichere Konvertierung von string auf double.
        // Wenn nicht möglich 0 zurück.
        {
            double dZahl = 0.0;

            if (text == null)
            {
                return 0.0;
            }

            // Punkt gegen Komma ersetzen

            String strTemp = text.Replace(".", ",");

            // Points are first turned into commas and then parsed with a comma decimal separator,
            // so "1.5" and "1,5" both give 1.5.
            System.Globalization.NumberFormatInfo num = new System.Globalization.NumberFormatInfo();
            num.NumberDecimalSeparator = ",";

            try
            {
                // Any parse failure is swallowed, so 0 is returned for "0", for unreadable text
                // and for null alike.
                dZahl = Convert.ToDouble(strTemp, num);
            }
            catch
            {
            }

            return dZahl;
        }
    }


}
