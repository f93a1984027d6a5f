/*
 * Refreshes the dialog's alignment-dependent values. The corridor data of the chosen alignment is
 * read inside one transaction, turned into the code list and station range, and then announced to
 * the bindings.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.DatabaseServices;
using TELNERIO.Wedge.Properties;
using AUC = Autodesk.Civil.DatabaseServices;

namespace TELNERIO.Wedge
{
    public partial class DialogData
    {
        private ObjectId<AUC.Alignment> _alignment;

        /// <summary>
        /// Fills the dialog's code list (selection from the settings) and the station range (the corridor
        /// regions of the alignment) for the chosen alignment.
        /// </summary>
        private void ReadAlignmentData()
        {
            // With no alignment chosen, the codes and stations stay as they were.
            if (_alignment.IsNull)
                return;
            CorridorHelper corridorHelper = new CorridorHelper();
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                corridorHelper.SearchDataAlignment(_alignment.GetObject(OpenMode.ForRead), Point3d.Origin);
                ta.Commit();
            }
            CodesList = CreateWedge.MakeCodeslist(corridorHelper.ListAssemblyCodes, Settings.Default.CodesList);
            // Without baseline regions, the old start and end stations are kept but still
            // announced.
            if (corridorHelper.ListBaseline.Count > 0)
            {
                StartStation = StationList.GetRegionStartStation(corridorHelper.ListBaseline);
                EndStation = StationList.GetRegionEndStation(corridorHelper.ListBaseline);
            }
            NotifyPropertyChanged(nameof(CodesList));
            NotifyPropertyChanged(nameof(StartStation));
            NotifyPropertyChanged(nameof(EndStation));
        }
    }
}
