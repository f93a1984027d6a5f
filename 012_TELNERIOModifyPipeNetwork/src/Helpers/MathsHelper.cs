/*
 * Brings an angle in radians into the range 0 to 2π by adding or subtracting at most one full
 * turn; e.g. 7 becomes about 0.717 and -1 about 5.283.
 */
using System;

using Autodesk.AutoCAD;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System.Windows;

namespace TELNERIO.ModifyPipeNetwork.Helpers
{
    public class MathsHelper
    {
        public static double NormAngle(double dAngle)
        {
            if (dAngle > Math.PI * 2)
                dAngle = dAngle - (Math.PI * 2);
            if (dAngle < 0)
                dAngle = dAngle + (Math.PI * 2);
            return dAngle;
        }
    }
}
