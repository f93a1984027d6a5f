using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Globalization;

namespace ViewPortLabeling.Helpers
{
    public partial class Labeling
    {
        /// <summary>
        /// Draws a tick of scaleLength along the grid line where it meets the viewport edge, on
        /// the side the location asks for, and labels it with the line's model coordinate: HW
        /// (northing) for a horizontal line, RW (easting) for a vertical one.
        /// </summary>
        private void AddLine(Database db, Line gridLine, Point3d edgePoint, Model.ScaleLocation location, double scaleLength, Polyline boundary,
            BlockTableRecord curSpace, Transaction tr, bool isHorizontal, Matrix3d PsToMs, ObjectIdCollection AllScales)
        {
            if (location == Model.ScaleLocation.None) return;
            Vector3d dir = gridLine.Delta.GetNormal();
            if (boundary.IsPointInside(edgePoint + dir * scaleLength) == (location == Model.ScaleLocation.Outside)) dir = -dir;
            Point3d tickEnd = edgePoint + dir * scaleLength;
            Line tick = CivilHelper.AddScaleLine(edgePoint, tickEnd, curSpace, tr);
            tick.LayerId = _Settings.Layer;
            AllScales.Add(tick.ObjectId);

            Point3d msPoint = edgePoint.TransformBy(PsToMs);
            double value = Math.Round(isHorizontal ? msPoint.Y : msPoint.X);
            // Text reads left to right: a tick pointing left carries its text anchored on the right.
            bool pointsLeft = dir.X < -Tolerance.Global.EqualVector;
            MText label = new MText
            {
                Contents = (isHorizontal ? "HW= " : "RW= ") + value.ToString(CultureInfo.InvariantCulture),
                Location = tickEnd,
                Rotation = Math.Atan2(dir.Y, dir.X) + (pointsLeft ? Math.PI : 0),
                Attachment = pointsLeft ? AttachmentPoint.MiddleRight : AttachmentPoint.MiddleLeft,
                LayerId = _Settings.Layer,
                TextHeight = _Settings.TextHeight,
                TextStyleId = _Settings.TextStyle
            };
            curSpace.AppendEntity(label);
            tr.AddNewlyCreatedDBObject(label, true);
            AllScales.Add(label.ObjectId);
        }
    }
}
