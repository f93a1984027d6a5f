using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using System;

namespace SurfaceLabels
{
    public partial class SurfaceLables
    {
        /// <summary>
        /// Replaces the labels of the surface in the settings and hooks them to the surface's
        /// changes.
        /// </summary>
        public void Execute()
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            using (Transaction ta = doc.Database.TransactionManager.StartTransaction())
            {
                RemoveOLDLables(ta, _Settings.SurfaceID);
                AddLablesAndEventHandler(ta);
                ta.Commit();
            }
        }

        /// <summary>
        /// Rebuilds the labels of the surface that was modified; the handler is detached meanwhile
        /// so the relabelling does not call it again.
        /// </summary>
        private void Update_labels(object sender, EventArgs e)
        {
            TinSurface surface = (TinSurface)sender;
            surface.Modified -= Update_labels;
            var doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            using (Transaction ta = doc.Database.TransactionManager.StartTransaction())
            {
                RemoveOLDLables(ta, surface.ObjectId);
                AddLables(ta, surface.ObjectId);
                ta.Commit();
            }
            surface.Modified += Update_labels;
        }
    }
}
