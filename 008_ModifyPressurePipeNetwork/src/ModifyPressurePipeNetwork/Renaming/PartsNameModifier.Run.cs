using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using ModifyPressurePipeNetwork.Model;

namespace ModifyPressurePipeNetwork.Renaming
{
    public partial class PartsNameModifier
    {
        /// <summary>
        /// Collects the parts of the chosen runs into Pipes, Fittings and Appurtenances.
        /// </summary>
        private void ReadPipeRun()
        {
            if (NetworkId.IsNull)
                return;
            using (Transaction ta = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
            {
                ReadPipeRunParts(ta);
            }
        }

        /// <summary>
        /// Renames the collected parts as the model asks, all in one transaction of the locked document.
        /// </summary>
        public void RenameParts(RenamePressureNetworkModel model)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            using (Transaction ta = doc.TransactionManager.StartTransaction())
            {
                RenameParts(model, ta);
                ta.Commit();
            }
        }
    }
}
