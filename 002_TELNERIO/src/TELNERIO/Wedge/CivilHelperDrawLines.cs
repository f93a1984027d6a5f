/*
 * Drawing helpers that each open their own transaction on the active or given document, make one
 * change to model space and commit it. EraseEntity removes an entity by its ObjectId. CreateArc
 * and CreateMarkLine add new geometry with optional color, linetype and line weight.
 * CreateMarkLine also returns the new line's id.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace TELNERIO.Wedge
{
    public partial class CivilHelper
    {
        /// <summary>
        /// Only eEnt.ObjectId is used, so the passed entity does not need to be open. Any failure
        /// while opening or erasing is swallowed, and the empty transaction is still committed.
        /// </summary>
        public static void EraseEntity(Entity eEnt)
        {
            var ta = Application.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction();
            try
            {
                try
                {
                    var entity = (Entity)ta.GetObject(eEnt.ObjectId, OpenMode.ForWrite);

                    entity.Erase();
                }
                catch
                {
                }
                ta.Commit();
            }
            finally
            {
                ta?.Dispose();
            }
        }

        /// <summary>
        /// The angles are in radians, and the arc runs counterclockwise from start to end. An
        /// exception from the linetype assignment leaves the method, and the disposed transaction
        /// drops the arc.
        /// </summary>
        public static void CreateArc(Document acDoc, Point3d pCenter, double dRadius, double dStartAngle, double dEndAngle, short iColor, string sLinetyp)
        {
            var ta = acDoc.TransactionManager.StartTransaction();
            try
            {
                Database db = acDoc.Database;
                BlockTable acBlkTbl = ta.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;

                BlockTableRecord acBlkTblRec =
                        ta.GetObject(
                          acBlkTbl[BlockTableRecord.ModelSpace],
                          OpenMode.ForWrite) as BlockTableRecord;

                var acArc = new Autodesk.AutoCAD.DatabaseServices.Arc(pCenter, dRadius, dStartAngle, dEndAngle);
                acArc.SetDatabaseDefaults();

                // A color index of 0 or less keeps the color set by SetDatabaseDefaults.
                if (iColor > 0)
                {
                    acArc.Color = Color.FromColorIndex(ColorMethod.ByAci, iColor);
                }

                // sLinetyp must not be null because its Length is read. An empty string keeps the
                // default linetype.
                if (sLinetyp.Length > 0)
                {
                    acArc.Linetype = sLinetyp;
                }

                acBlkTblRec.AppendEntity(acArc);
                ta.AddNewlyCreatedDBObject(acArc, true);

                ta.Commit();
            }
            finally
            {
                ta?.Dispose();
            }
        }

        /// <summary>
        /// Returns the id of a line added to model space of the active document. The layer is
        /// assigned without a guard, so a failing layer name escapes and nothing is committed.
        /// </summary>
        public static ObjectId CreateMarkLine(Point3d p1, Point3d p2, string sLayer, short iColor, string sLinetype, LineWeight lineweight)
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            var ta = acDoc.TransactionManager.StartTransaction();
            try
            {
                Database db = acDoc.Database;
                BlockTable acBlkTbl =
                        ta.GetObject(
                          db.BlockTableId,
                          OpenMode.ForRead) as BlockTable;

                BlockTableRecord acBlkTblRec =
                        ta.GetObject(
                            acBlkTbl[BlockTableRecord.ModelSpace],
                            OpenMode.ForWrite) as BlockTableRecord;

                // Draw the line
                var acLine
                  = new Line(p1, p2);
                acLine.SetDatabaseDefaults();

                acLine.Layer = sLayer;
                if (iColor > 0)
                {
                    acLine.Color = Color.FromColorIndex(ColorMethod.ByAci, iColor);
                }

                if (sLinetype.Length > 0)
                {
                    // A linetype that cannot be assigned is ignored, and the line keeps its
                    // default linetype while the fixed scale of 0.05 applies only after a
                    // successful assignment.
                    try
                    {
                        acLine.Linetype = sLinetype;
                        acLine.LinetypeScale = 0.05; //changes the Linetype Scale
                    }
                    catch
                    {
                        //just ignore it
                    }
                }

                // ByLineWeightDefault leaves the line weight from SetDatabaseDefaults in place.
                if (lineweight != LineWeight.ByLineWeightDefault)
                {
                    acLine.LineWeight = lineweight;
                }

                // Add the new object to the block table record and the transaction
                acBlkTblRec.AppendEntity(acLine);
                ta.AddNewlyCreatedDBObject(acLine, true);

                // Save the new object to the database
                ta.Commit();
                // The ObjectId stays valid after the transaction is disposed because the line was
                // committed to the database.
                return acLine.ObjectId;
            }
            finally
            {
                ta?.Dispose();
            }
        }
    }
}
