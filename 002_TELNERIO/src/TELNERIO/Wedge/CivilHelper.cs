/*
 * Angle and naming helpers for the wedge code: folding an angle toward the x axis, shifting an
 * angle by one turn and reading a numeric suffix from a name.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using System;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace TELNERIO.Wedge
{
    public partial class CivilHelper
    {
        /// <summary>
        /// For inputs from 0 to 2π, returns the angle to the x axis, from 0 to π/2. Example: 5π/6
        /// stays below π and becomes π − 5π/6 = π/6.
        /// </summary>
        static public double AngleToX(double dAngle)
        {
            if (dAngle >= Math.PI || dAngle.Equals(Math.PI))
            {
                dAngle = 2 * Math.PI - dAngle;
            }

            if (dAngle >= Math.PI / 2 || dAngle.Equals(Math.PI / 2))
            {
                dAngle = Math.PI - dAngle;
            }

            return dAngle;
        }

        /// <summary>
        /// Adds or removes a single full turn, so -π/2 becomes 3π/2. Values more than one turn
        /// outside the range are not fully normalized.
        /// </summary>
        static public double NormAngle(double dAngle)
        {
            if (dAngle > 2*Math.PI)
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
        /// If sName starts with Settingname, parses the text after the last underscore and returns
        /// the larger of it and iMax. Example: "WEDGE_12", "WEDGE" and 5 give 12. A missing
        /// underscore, a non-numeric suffix or a null name leaves iMax unchanged.
        /// </summary>
        private static int GetiMax(int iMax, string sName, string Settingname)
        {
            int iResult = iMax;
            try
            {
                if (sName.IndexOf(Settingname) == 0)
                {
                    int iPosMax;
                    if ((iPosMax = sName.LastIndexOf("_")) > 0)
                    {
                        var sMax = sName.Substring(iPosMax + 1);
                        try
                        {
                            iResult = System.Math.Max(iResult, System.Convert.ToInt32(sMax));
                        }
                        catch
                        {

                        }
                    }
                }
            }
            catch
            {
            }

            return iResult;
        }
    }
}
