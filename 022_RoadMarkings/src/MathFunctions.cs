/*
 * Static geometry and parsing helpers for AutoCAD points. They compute the direction angle of a
 * segment in radians, planar and spatial distances, and the opening angle at a corner, plus a
 * generic swap and two decimal-separator helpers. GetOpenAngle builds on GetAngle2D and
 * Distance2D. Both angle methods measure counterclockwise from the positive X axis and return
 * values in [0, 2π).
 */
using System;
using Autodesk.AutoCAD.Geometry;
namespace RoadMarkings
{
    public class MathFunctions
    {
        /// <summary>
        /// Berechnet den Winkel aus einer Verbindung von 2 Punkten
        /// </summary>
        /// <param name="sStart">Startpunkt</param>
        /// <param name="sEnd">Endpunkt</param>
        /// <returns>Winkel im Bogenmaß von 0 bis 2π</returns>
        public static double GetAngle2D(Point2d sStart, Point2d sEnd)
        {
            double dAngle = 0.0;
            // Points whose Y values agree to seven decimal places count as horizontal, so the
            // result is exactly 0 or π. Two equal points also land here and give π.
            if (Math.Round(sStart[1] - sEnd[1], 7).Equals(0.0))
            {
                if (sStart[0] < sEnd[0])
                {
                    dAngle = 0.0;
                }
                else
                {
                    dAngle = Math.PI;
                }
            }
            else if (Math.Round(sStart[0] - sEnd[0], 7).Equals(0.0))
            {
                // Vertical case, where the X values agree to seven decimals: upward gives π/2 and
                // downward gives 3π/2.
                if (sStart[1] < sEnd[1])
                {
                    dAngle = Math.PI / 2;
                }
                else
                {
                    dAngle = 3 * (Math.PI / 2);
                }
            }
            else
            {
                double dHypoDist = Math.Sqrt(((sStart[1] - sEnd[1]) * (sStart[1] - sEnd[1])) +
                                         ((sStart[0] - sEnd[0]) * (sStart[0] - sEnd[0])));
                // Acos of |dx| over the hypotenuse gives the acute angle to the X axis, and the
                // two reflections below move it into the right quadrant. Example: start (0,0) and
                // end (-1,-1) give an acute angle of π/4; the X flip makes it 3π/4 and the Y flip
                // makes it 5π/4.
                dAngle = Math.Acos(Math.Abs(sStart[0] - sEnd[0]) / dHypoDist);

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
        public static double GetAngle(Point3d sStart, Point3d sEnd)
        {
            double dAngle = 0.0;
            // Same algorithm as GetAngle2D, but on the X and Y of 3D points with Z ignored. It
            // uses an absolute tolerance of 0.01 drawing units instead of rounding, so nearly
            // axis-parallel segments snap to 0, π/2, π or 3π/2.
            if (Math.Abs(sStart.Y - sEnd.Y) < 0.01)
            {
                if (sStart.X < sEnd.X)
                {
                    dAngle = 0.0;
                }
                else
                {
                    dAngle = Math.PI;
                }
            }
            else if (Math.Abs(sStart.X - sEnd.X) < 0.01)
            {
                if (sStart.Y < sEnd.Y)
                {
                    dAngle = Math.PI / 2;
                }
                else
                {
                    dAngle = 3 * (Math.PI / 2);
                }
            }
            else
            {
                double dHypoDist = Distance2D(sStart, sEnd);
                dAngle = Math.Acos(Math.Abs(sStart.X - sEnd.X) / dHypoDist);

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
        /// Adds or subtracts at most a single full turn, so 7π becomes 5π, -π becomes π, and
        /// exactly 2π is returned as is.
        /// </summary>
        public static double NormAngle(double dAngle)
        {
            if (dAngle > 2 * Math.PI)
            {
                dAngle -= 2 * Math.PI;
            }
            if (dAngle < 0)
            {
                dAngle += 2 * Math.PI;
            }
            return dAngle;
        }
        /// <summary>
        /// Berechnet die Entfernung zweier Punkte im 2D-Raum
        /// </summary>
        /// <param name="p1">Punkt 1</param>
        /// <param name="p2">Punkt 2</param>
        public static double Distance2D(Point3d p1, Point3d p2)
        {
            return Math.Sqrt(((p1.X - p2.X) * (p1.X - p2.X)) + ((p1.Y - p2.Y) * (p1.Y - p2.Y)));
        }
        public static double Distance3D(Point3d p1, Point3d p2)
        {
            return Math.Sqrt(((p1.X - p2.X) * (p1.X - p2.X)) + ((p1.Y - p2.Y) * (p1.Y - p2.Y)) + ((p1.Z - p2.Z) * (p1.Z - p2.Z)));
        }

        public static double Distance2D(Point2d p1, Point2d p2)
        {
            return Math.Sqrt(((p1.X - p2.X) * (p1.X - p2.X)) + ((p1.Y - p2.Y) * (p1.Y - p2.Y)));
        }
        /// <summary>
        /// Berechnet den Innenwinkel im rInt 
        /// </summary>
        /// <param name="rInt">Punkt im Mittelpunkt des Winkels</param>
        /// <param name="pIn1">außerhalb der Winkelecken</param>
        /// <param name="pIn2">außerhalb der Winkelecken</param>
        public static double GetOpenAngle(Point2d rInt, Point2d pIn1, Point2d pIn2)
        {
            // Both rays are cut to this small radius, so the chord between their end points
            // depends only on the angle between them and not on how far pIn1 and pIn2 lie.
            double R = 0.1; // Radius

            // Winkel, vom rInt aus gesehen.
            double alpha1 = MathFunctions.GetAngle2D(rInt, pIn1);
            double alpha2 = MathFunctions.GetAngle2D(rInt, pIn2);
            Point2d pClose1 = new Point2d(rInt.X + Math.Cos(alpha1) * R, rInt.Y + Math.Sin(alpha1) * R);
            Point2d pClose2 = new Point2d(rInt.X + Math.Cos(alpha2) * R, rInt.Y + Math.Sin(alpha2) * R);

            Point2d pMitt = new Point2d((pClose1.X + pClose2.X) / 2, (pClose1.Y + pClose2.Y) / 2);
            double d = Distance2D(pClose1, pClose2);
            // Law of cosines on the isosceles triangle with legs R gives cos γ = (2R² − d²) /
            // (2R²), and the clamp keeps rounding from pushing Acos outside [−1, 1]. Example:
            // perpendicular rays give d² = 2R², so cos γ = 0 and γ = π/2.
            double gamma = MathFunctions.NormAngle(Math.Acos(Math.Max(-1.0, Math.Min(1.0, (d * d - 2 * R * R) / (-2 * R * R)))));

            if (gamma > Math.PI)
            {
                gamma = Math.PI - gamma;
            }

            return gamma;
        }

        public static void Swap<T>(ref T item1, ref T item2)
        {
            var temp = item1;
            item1 = item2;
            item2 = temp;
        }

        public static string ChangeKommaPunkt(string komma)
        {
            return komma.Replace(',', '.');
        }

        /// <summary>
        /// Accepts either '.' or ',' as the decimal separator by turning dots into commas and
        /// parsing with a comma separator, so "3.5" and "3,5" both give 3.5. Empty text, or text
        /// that fails to parse, gives 0.
        /// </summary>
        public static double ToDouble(string text)
        {
            double val = 0;
            if (text.Length > 0)
            {
                string s = text.Replace(".", ",");
                System.Globalization.NumberFormatInfo setPrecision = new System.Globalization.NumberFormatInfo();
                setPrecision.NumberDecimalSeparator = ",";    
                try
                {
                    val = Convert.ToDouble(s, setPrecision);  
                }
                catch { }
            }
            return val;
        }
    }
}
