// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices): an alignment's offset curves, one line or arc
// per piece of its path, moved to the right by the distance (an alignment's offsets are positive right).
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil.DatabaseServices
{
    public partial class Alignment
    {
        public override DBObjectCollection GetOffsetCurves(double offsetDist)
        {
            var result = new DBObjectCollection();
            foreach (var p in Pieces)
            {
                if (!p.IsArc)
                {
                    var d = (p.End - p.Start).GetNormal();
                    var right = new Vector3d(d.Y, -d.X, 0) * offsetDist;
                    result.Add(new Line(p.Start + right, p.End + right));
                    continue;
                }
                // A counter-clockwise arc has its centre on the left, so the right side is outside.
                double radius = p.Radius + Math.Sign(p.Sweep) * offsetDist;
                double start = p.Sweep > 0 ? p.StartAngle : p.StartAngle + p.Sweep;
                result.Add(new Arc(p.Center, radius, start, start + Math.Abs(p.Sweep)));
            }
            return result;
        }
    }
}
