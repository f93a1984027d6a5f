using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using TELNERIO.StructureSketch.Properties;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;

namespace TELNERIO.StructureSketch
{
    /// <summary>
    /// The drawing core of a sketch: the structure's outline, cover and the connected pipes with their walls, centre
    /// line, flow arrow, angle to the reference outlet and texts, all in the sheet block being built.
    /// </summary>
    public partial class CreateStructureSketch
    {
        /// <summary>Centre of the structure drawn in the current cell, in block units.</summary>
        private Point3d m_oCenter;
        /// <summary>Top left corner of the current cell, in sheet units.</summary>
        private Point3d m_rActPos;
        /// <summary>Insertion point of the current cell (free format) or sheet, in the drawing.</summary>
        private Point3d m_oPosition;
        private Point3d m_oPositionStart;
        /// <summary>Where the current sheet block is inserted into model space.</summary>
        private Point3d m_oPositionDWG;
        /// <summary>Top left corner of the first cell of a sheet, in sheet units.</summary>
        private Point3d m_oStartPosStructure;
        /// <summary>The structure's position in the drawing.</summary>
        private Point3d m_StructurePosition;
        private Database _db;
        private Transaction _acttransaction;
        private BlockTable _blocktable;
        private BlockTableRecord _blocktablerecord;
        /// <summary>The outer outline of the structure drawn, where the pipe walls end.</summary>
        private List<Entity> m_lOuterEntityList;

        /// <summary>
        /// Draws a pipe of the head network, or of the connection network (oConnectionStructure set), at the
        /// structure: walls and centre line from the outline outwards, in its direction turned by the sketch
        /// rotation, the flow arrow, the angle to the reference outlet and the pipe's texts at its end.
        /// </summary>
        private void DrawPipe(Pipe oPipe, bool bOut, Structure oStructure, double dHeadL, Structure oConnectionStructure = null)
        {
            bool bStartHere = MathFunctions.Distance2D(m_StructurePosition, oPipe.StartPoint) <= MathFunctions.Distance2D(m_StructurePosition, oPipe.EndPoint);
            Point3d pNear = bStartHere ? oPipe.StartPoint : oPipe.EndPoint;
            Point3d pFar = bStartHere ? oPipe.EndPoint : oPipe.StartPoint;
            double dInnerHeight = oPipe.InnerHeight > 0 ? oPipe.InnerHeight : oPipe.InnerDiameterOrWidth;
            // Inverts: at the structure's centre, and where the pipe meets the structure's inner wall.
            double dHeight = pNear.Z - dInnerHeight / 2;
            double dLength = MathFunctions.Distance2D(pNear, pFar);
            double dHeightInnen = dHeight;
            if (dLength > 0) dHeightInnen += (pFar.Z - pNear.Z) * (oStructure.InnerDiameterOrWidth / 2) / dLength;
            DrawPipeLines(oPipe.StyleId, bOut, pFar, oPipe.InnerDiameterOrWidth * _structurescale / 2, oPipe.ObjectId, oConnectionStructure == null, out double dAngle, out Point3d pEnd);
            PipeTextDefinition.WritePipeAttribut(oPipe, oStructure, bOut, m_oDialogData, dAngle, oPipe.Slope, dHeight, dHeightInnen, pEnd, Settings.Default.TextStyle, _blocktablerecord, _acttransaction);
        }

        /// <summary>
        /// Draws a pressure pipe that starts or ends at the structure, as DrawPipe does.
        /// </summary>
        private void DrawPressurePipe(PressurePipe oPipe, bool bOut, Structure oStructure, double dHeadL, Structure oConnectionStructure)
        {
            bool bStartHere = MathFunctions.Distance2D(m_StructurePosition, oPipe.StartPoint) <= MathFunctions.Distance2D(m_StructurePosition, oPipe.EndPoint);
            Point3d pNear = bStartHere ? oPipe.StartPoint : oPipe.EndPoint;
            Point3d pFar = bStartHere ? oPipe.EndPoint : oPipe.StartPoint;
            double dLength = MathFunctions.Distance2D(pNear, pFar);
            double dSlope = dLength > 0 ? (pFar.Z - pNear.Z) / dLength : 0;
            double dHeight = pNear.Z - oPipe.InnerDiameter / 2;
            double dHeightInnen = dHeight + dSlope * oStructure.InnerDiameterOrWidth / 2;
            DrawPipeLines(oPipe.StyleId, bOut, pFar, oPipe.OuterDiameter * _structurescale / 2, oPipe.ObjectId, false, out double dAngle, out Point3d pEnd);
            PipeTextDefinition.WritePressurePipeAttribut(oPipe, oStructure, bOut, m_oDialogData, dAngle, dSlope, dHeight, dHeightInnen, pEnd, Settings.Default.TextStyle, _blocktablerecord, _acttransaction);
        }

        /// <summary>
        /// The lines of a pipe towards pFar: dAngle is its direction in the sketch, pEnd the end of its lines,
        /// LenghtArrow beyond the structure's outer outline.
        /// </summary>
        private void DrawPipeLines(ObjectId styleId, bool bOut, Point3d pFar, double dHalfWidth, ObjectId pipeId, bool kanal, out double dAngle, out Point3d pEnd)
        {
            dAngle = MathFunctions.NormAngle(MathFunctions.GetAngle(m_StructurePosition, pFar) + m_dAngleRotation);
            double dRadius = m_OuterDiameter / 2;
            // A box's outline is made of lines; its pipes reach out from its longer side.
            if (m_lOuterEntityList.Exists(e => e is Line)) dRadius = Math.Max(m_OuterDiameter, m_OuterLength) / 2;
            double dReach = dRadius + Settings.Default.LenghtArrow / m_oDialogData.m_Unitfactor;
            pEnd = new Point3d(m_oCenter.X + Math.Cos(dAngle) * dReach, m_oCenter.Y + Math.Sin(dAngle) * dReach, 0);
            PipeStyle oStyle = styleId.IsNull ? null : _acttransaction.GetObject(styleId, OpenMode.ForRead) as PipeStyle;
            if (oStyle != null)
                PipeLines(null, oStyle.GetDisplayStylePlan(PipeDisplayStylePlanType.InsideWalls), dHalfWidth, m_oCenter, pEnd, dAngle);
            Point3d pStart = IntersectWithStructure(m_oCenter, pEnd, m_lOuterEntityList);
            MakeLine(false, pStart, pEnd, oStyle?.GetDisplayStylePlan(PipeDisplayStylePlanType.Centerline));
            CreateArrow(dAngle, bOut);
            // The reference outlet is the zero of the angles; every other pipe gets its angle to it.
            if ((m_oPipeOutDef == null) || (m_oPipeOutDef.ObjectId != pipeId))
            {
                CreateAngleDim(dAngle, kanal);
                m_iCountDraw++;
            }
        }

        /// <summary>
        /// A circular wall of the structure around the centre; the outer one is where the pipes end.
        /// </summary>
        private void CreateStructureCircle(bool bOut, Structure oStructure, double dRadius)
        {
            if (dRadius <= 0) return;
            Circle circle = new Circle(m_oCenter, Vector3d.ZAxis, dRadius);
            circle.SetDatabaseDefaults();
            try { circle.Layer = Settings.Default.Layer; }
            catch { }
            _blocktablerecord.AppendEntity(circle);
            _acttransaction.AddNewlyCreatedDBObject(circle, true);
            if (bOut) m_lOuterEntityList.Add(circle);
        }

        /// <summary>
        /// The cover (frame) of the structure, a circle of its frame diameter.
        /// </summary>
        private void CreateStructureFrame(Structure oStructure, Point3d pCenter, double dRadius)
        {
            if ((!m_bIsFrame) || (dRadius <= 0)) return;
            Circle circle = new Circle(pCenter, Vector3d.ZAxis, dRadius);
            circle.SetDatabaseDefaults();
            try { circle.Layer = Settings.Default.Layer; }
            catch { }
            _blocktablerecord.AppendEntity(circle);
            _acttransaction.AddNewlyCreatedDBObject(circle, true);
        }

        /// <summary>
        /// A rectangular wall of a box structure, dLength by dWidth around the centre, turned by the structure's
        /// rotation and the sketch rotation.
        /// </summary>
        private void CreateStructureRectangle(bool bOut, Structure oStructure, double dLength, double dWidth)
        {
            if ((dLength <= 0) || (dWidth <= 0)) return;
            Matrix3d rotation = Matrix3d.Rotation(MathFunctions.NormAngle(oStructure.Rotation + m_dAngleRotation), Vector3d.ZAxis, m_oCenter);
            Point3d p1 = new Point3d(m_oCenter.X - dLength / 2, m_oCenter.Y - dWidth / 2, 0).TransformBy(rotation);
            Point3d p2 = new Point3d(m_oCenter.X + dLength / 2, m_oCenter.Y - dWidth / 2, 0).TransformBy(rotation);
            Point3d p3 = new Point3d(m_oCenter.X + dLength / 2, m_oCenter.Y + dWidth / 2, 0).TransformBy(rotation);
            Point3d p4 = new Point3d(m_oCenter.X - dLength / 2, m_oCenter.Y + dWidth / 2, 0).TransformBy(rotation);
            MakeLine(bOut, p1, p2, null);
            MakeLine(bOut, p2, p3, null);
            MakeLine(bOut, p3, p4, null);
            MakeLine(bOut, p4, p1, null);
        }
    }
}
