/*
 * Lets the user drag a rectangle that outlines a group of attributes and reports the point where
 * it was dropped. The constructor measures the combined extents of the attributes and stores the
 * four corners as offsets from the picked point. DoMove creates a leader line and four edge lines
 * in the drawing and clones them into transient graphics. While the user picks a target, the
 * PointMonitor handler moves the leader end and the rectangle with the cursor. When the prompt
 * ends, in any way, the helper lines and transients are removed. DoMove returns true only when the
 * prompt returned OK, with CurrentPoint set to the picked point.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;
using System;
namespace TELNERIO.StructureSketch
{
    /// <summary>
    /// Represents a dynamic move for attributes.
    /// </summary>
    public partial class DynamicMoveAttribut
    {
        /// <summary>
        /// Tells the finally block in DoMove whether the PointMonitor handler was attached and must
        /// therefore be detached.
        /// </summary>
        private bool _pointMonitored = false;
        private Editor _editor;
        /// <summary>
        /// PickPoint stays fixed as the leader anchor, while CurrentPoint follows the cursor during
        /// DoMove and, on OK, holds the accepted target.
        /// </summary>
        public Point3d PickPoint { get; set; }
        public Point3d CurrentPoint { get; set; }
        /// <summary>
        /// Point1V to Point4V are the lower-left, lower-right, upper-right and upper-left corners
        /// of the attributes' joint extents, relative to PickPoint, with Z set to 0. They stay zero
        /// vectors when no attribute yields bounds.
        /// </summary>
        public Vector3d Point1V { get; set; }
        public Vector3d Point2V { get; set; }
        public Vector3d Point3V { get; set; }
        public Vector3d Point4V { get; set; }
        public DynamicMoveAttribut(Point3d position, List<AttributeReference> attribref)
        {
            _editor = Autodesk.AutoCAD.ApplicationServices.Core.Application
               .DocumentManager.MdiActiveDocument.Editor;
            PickPoint = position;
            // Starting CurrentPoint slightly off PickPoint gives the leader line created in DoMove
            // a non-zero length of about 0.0014.
            CurrentPoint = new Point3d(PickPoint.X + 0.001, PickPoint.Y + 0.001, PickPoint.Z);
            // Min and max start at opposite extremes, so the first valid bounds replace them.
            double minX = 1e32, maxX = -1e32, minY = 1e32, maxY = -1e32;
            foreach (AttributeReference attr in attribref)
            {
                try
                {
                    // Bounds is nullable, so Value throws for an attribute without extents; the
                    // empty catch then skips that attribute and keeps the totals gathered so far.
                    var bounds = attr.Bounds.Value;
                    // Bounds in AttributeReference.
                    minX = Math.Min(minX, Math.Min(bounds.MaxPoint.X, bounds.MinPoint.X));
                    minY = Math.Min(minY, Math.Min(bounds.MaxPoint.Y, bounds.MinPoint.Y));
                    maxX = Math.Max(maxX, Math.Max(bounds.MaxPoint.X, bounds.MinPoint.X));
                    maxY = Math.Max(maxY, Math.Max(bounds.MaxPoint.Y, bounds.MinPoint.Y));
                    // Example: PickPoint (10,10) with extents X 8..14 and Y 9..11 gives Point1V
                    // (-2,-1) and Point3V (4,1). Because the vectors are recomputed after each
                    // attribute, they always describe the union seen so far.
                    Point1V = new Vector3d(minX - PickPoint.X, minY - PickPoint.Y, 0);
                    Point2V = new Vector3d(maxX - PickPoint.X, minY - PickPoint.Y, 0);
                    Point3V = new Vector3d(maxX - PickPoint.X, maxY - PickPoint.Y, 0);
                    Point4V = new Vector3d(minX - PickPoint.X, maxY - PickPoint.Y, 0);
                }
                catch { }
            }
        }
        public bool DoMove()
        {
            // Returns false without drawing anything when Civil 3D reports no active document.
            if (Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument == null) { return false; }
            this._line = AutoCADFunctions.CreateLine(CurrentPoint, PickPoint, "0", 0, "", LineWeight.LineWeight020);
            this._lineId = this._line.Id;
            if (_lineId == ObjectId.Null) { return false; }
            // Corners are placed around CurrentPoint with Z fixed at 0, so the outline is always
            // drawn in the XY plane, whatever the attributes' elevation.
            Point3d point1v = new Point3d(CurrentPoint.X + Point1V.X, CurrentPoint.Y + Point1V.Y, 0.0);
            Point3d Point2v = new Point3d(CurrentPoint.X + Point2V.X, CurrentPoint.Y + Point2V.Y, 0.0);
            Point3d Point3v = new Point3d(CurrentPoint.X + Point3V.X, CurrentPoint.Y + Point3V.Y, 0.0);
            Point3d Point4v = new Point3d(CurrentPoint.X + Point4V.X, CurrentPoint.Y + Point4V.Y, 0.0);
            //Linienführung
            this._line1 = AutoCADFunctions.CreateLine(point1v, Point2v, "0", 0, "", LineWeight.LineWeight020);
            this._lineId1 = this._line1.Id;
            this._line2 = AutoCADFunctions.CreateLine(Point2v, Point3v, "0", 0, "", LineWeight.LineWeight020);
            this._lineId2 = this._line2.Id;
            this._line3 = AutoCADFunctions.CreateLine(Point3v, Point4v, "0", 0, "", LineWeight.LineWeight020);
            this._lineId3 = this._line3.Id;
            this._line4 = AutoCADFunctions.CreateLine(Point4v, point1v, "0", 0, "", LineWeight.LineWeight020);
            this._lineId4 = this._line4.Id;
            bool retval = false;
            using (Transaction tr = Autodesk.AutoCAD.ApplicationServices.Core.Application
            .DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                // The transaction is kept in a field because CreateTransientGraphics reads the
                // helper lines through it.
                this._acttransaction = tr;
                // The transients must exist before the PointMonitor hook is attached, since that
                // handler updates them on every cursor move.
                this.CreateTransientGraphics();
                try
                {
                    this._editor.PointMonitor += this.Editor_PointMonitor;
                    this._pointMonitored = true;
                    string message = "\n" + Properties.Resources.Zielpunkt;
                    // GetPoint blocks until the user picks or cancels; meanwhile each cursor
                    // movement raises Editor_PointMonitor, which redraws the preview.
                    PromptPointResult ppr = this._editor.GetPoint(message);
                    if (ppr.Status == PromptStatus.OK)
                    {
                        this.CurrentPoint = ppr.Value;
                        retval = true;
                    }
                    else
                    {
                        retval = false;
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    // Cleanup runs on every exit path, including an exception from the prompt, so
                    // no helper lines or transient images outlive the command.
                    AutoCADFunctions.Delete_Entity(this._line);
                    AutoCADFunctions.Delete_Entity(this._line1);
                    AutoCADFunctions.Delete_Entity(this._line2);
                    AutoCADFunctions.Delete_Entity(this._line3);
                    AutoCADFunctions.Delete_Entity(this._line4);
                    this.ClearTransientGraphics();
                    if (this._pointMonitored)
                    {
                        this._editor.PointMonitor -= this.Editor_PointMonitor;
                    }
                    this._acttransaction.Commit();
                    this._acttransaction.Dispose();
                }
            }
            return retval;
        }
        private void Editor_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            // RawPoint is the cursor position without object snaps applied, so the preview tracks
            // the cursor itself.
            Point3d pt = e.Context.RawPoint;
            this.CurrentPoint = pt;
            this.UpdateTransientGraphics();
        }
        private void CreateTransientGraphics()
        {
            // Clones are drawn rather than the database lines, so they can be reshaped on each
            // cursor move without writing to the drawing. Their order, leader first and then the
            // four edges, is the order UpdateTransientGraphics relies on.
            this._tgDrawables = new List<Entity>();
            Entity ent = this._acttransaction.GetObject(this._lineId, OpenMode.ForRead) as Entity;
            ent = ent.Clone() as Entity;
            this._tgDrawables.Add(ent);
            ent = this._acttransaction.GetObject(this._lineId1, OpenMode.ForRead) as Entity;
            ent = ent.Clone() as Entity;
            this._tgDrawables.Add(ent);
            ent = this._acttransaction.GetObject(this._lineId2, OpenMode.ForRead) as Entity;
            ent = ent.Clone() as Entity;
            this._tgDrawables.Add(ent);
            ent = this._acttransaction.GetObject(this._lineId3, OpenMode.ForRead) as Entity;
            ent = ent.Clone() as Entity;
            this._tgDrawables.Add(ent);
            ent = this._acttransaction.GetObject(this._lineId4, OpenMode.ForRead) as Entity;
            ent = ent.Clone() as Entity;
            this._tgDrawables.Add(ent);
            foreach (Drawable drawable in this._tgDrawables)
            {
                // Each clone is shown in the main drawing mode with subdrawing mode 128; the empty
                // IntegerCollection displays it in all viewports.
                TransientManager.CurrentTransientManager.AddTransient(drawable,
                    TransientDrawingMode.Main, 128, new IntegerCollection());
            }
        }
        private void UpdateTransientGraphics()
        {
            Matrix3d matrix = Matrix3d.Displacement(this.CurrentPoint.GetVectorTo(this.CurrentPoint));
            // x counts the Line entities seen so far, so the first clone becomes the leader and
            // the next four become the edges in turn. Example: cursor at (20,5) with Point1V
            // (-2,-1) makes edge 1 start at (18,4).
            int x = -1;
            Point3d point1v = new Point3d(CurrentPoint.X + Point1V.X, CurrentPoint.Y + Point1V.Y, 0.0);
            Point3d Point2v = new Point3d(CurrentPoint.X + Point2V.X, CurrentPoint.Y + Point2V.Y, 0.0);
            Point3d Point3v = new Point3d(CurrentPoint.X + Point3V.X, CurrentPoint.Y + Point3V.Y, 0.0);
            Point3d Point4v = new Point3d(CurrentPoint.X + Point4V.X, CurrentPoint.Y + Point4V.Y, 0.0);
            foreach (Drawable drawable in this._tgDrawables)
            {
                Entity ent = drawable as Entity;
                ent.TransformBy(matrix);
                using (Transaction transaction = Autodesk.AutoCAD.ApplicationServices.
                Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    if (ent.GetType().Name.Equals("Line"))
                    {
                        x++;
                        switch (x)
                        {
                            case 0:
                                (ent as Line).StartPoint = this.PickPoint;
                                (ent as Line).EndPoint = this.CurrentPoint;
                                break;
                            case 1:
                                (ent as Line).StartPoint = point1v;
                                (ent as Line).EndPoint = Point2v;
                                break;
                            case 2:
                                (ent as Line).StartPoint = Point2v;
                                (ent as Line).EndPoint = Point3v;
                                break;
                            case 3:
                                (ent as Line).StartPoint = Point3v;
                                (ent as Line).EndPoint = Point4v;
                                break;
                            case 4:
                                (ent as Line).StartPoint = Point4v;
                                (ent as Line).EndPoint = point1v;
                                break;
                        }
                    }
                    transaction.Commit();
                }
                // UpdateTransient redraws the clone with its new points; without this call the
                // screen keeps showing the old geometry.
                TransientManager.CurrentTransientManager.UpdateTransient(drawable, new IntegerCollection());
            }
        }
        /// <summary>
        /// Erases each transient before deleting its clone, then clears the list, so a second call
        /// erases no transients.
        /// </summary>
        private void ClearTransientGraphics()
        {
            foreach (Drawable drawable in this._tgDrawables)
            {
                TransientManager.CurrentTransientManager.EraseTransient(drawable, new IntegerCollection());
                AutoCADFunctions.Delete_Entity(drawable as Entity);
            }
            AutoCADFunctions.Delete_Entity(this._line);
            AutoCADFunctions.Delete_Entity(this._line1);
            AutoCADFunctions.Delete_Entity(this._line2);
            AutoCADFunctions.Delete_Entity(this._line3);
            AutoCADFunctions.Delete_Entity(this._line4);
            this._tgDrawables.Clear();
        }
    }
}
