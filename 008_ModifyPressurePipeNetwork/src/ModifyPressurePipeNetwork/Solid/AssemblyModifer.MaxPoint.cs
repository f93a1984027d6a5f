using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace ModifyPressurePipeNetwork.Solid
{
    public partial class AssemblyModifer
    {
        /// <summary>
        /// Raises xmax/ymax to the largest corner of the model space entities' extents, read in the running transaction.
        /// </summary>
        private void GetMaxPoint(ref double xmax, ref double ymax)
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            Transaction ta = db.TransactionManager.TopTransaction;
            BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
            BlockTableRecord modelSpace = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
            foreach (ObjectId entId in modelSpace)
            {
                try
                {
                    Extents3d ex = ((Entity)ta.GetObject(entId, OpenMode.ForRead)).GeometricExtents;
                    xmax = Math.Max(xmax, ex.MaxPoint.X);
                    ymax = Math.Max(ymax, ex.MaxPoint.Y);
                }
                catch
                {
                    // entities without extents do not count
                }
            }
        }
    }
}
