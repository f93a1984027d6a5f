/*
 * Static AutoCAD helpers that look up an ObjectId from a numeric handle, set the editor view to
 * fit a rectangle, and add a new entity to a block table record inside the caller's transaction.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ConstructionSite.Helpers
{
    public partial class CivilHelper
    {
        public static ObjectId GetObjectIDFromHandle(Database db, long handleValue)
        {
            try
            {
                Handle handleid = new Handle(handleValue);
                // The first argument is false, so nothing is created for an unknown handle; any
                // exception, such as an unknown handle, makes the method return ObjectId.Null.
                return db.GetObjectId(false, handleid, 0);
            }
            catch { return ObjectId.Null; }

        }
        public static void ZoomWin(Autodesk.AutoCAD.EditorInput.Editor ed, Point3d min, Point3d max)
        {
            // Z is dropped, so the view fits the XY rectangle only.
            var pmin = new Point2d(min.X, min.Y);
            var pmax = new Point2d(max.X, max.Y);
            var newView = new ViewTableRecord();
            // Example: min (0,0) and max (10,4) give center (5,2), width 10 and height 4.
            newView.CenterPoint = pmin + ((pmax - pmin) / 2.0);
            newView.Height = (Math.Abs(pmax.Y - pmin.Y));
            newView.Width = (Math.Abs(pmax.X - pmin.X));
            ed.SetCurrentView(newView);

        }
        public static void AddToDrawing(Entity dBObject, Transaction ta, BlockTableRecord blocktablerecord)
        {
            // Only an entity with no database id yet is appended, so a second call for the same
            // entity changes nothing.
            if (dBObject.ObjectId.IsNull)
            {
                blocktablerecord.AppendEntity(dBObject);
                ta.AddNewlyCreatedDBObject(dBObject, true);
            }
        }

    }
}
