using System.Linq;

using Autodesk.AutoCAD.ApplicationServices;

using Grunderwerb.Geospatial;

using autocad = Autodesk.AutoCAD.ApplicationServices.Application;

namespace OkstraGrunderwerb
{
    partial class AreaLabels
    {
        /// <summary>
        /// Reads the parcels selected in the parcel layer with their parts from the intersected
        /// layer, stationed on the main alignment, and labels each in the drawing: a new label,
        /// an updated or replaced one, or none (an old one erased) when nothing is acquired or
        /// charged.
        /// </summary>
        public void CreateLabels(Data.Settings settings)
        {
            _Settings = settings;
            ParcelsFromDrawing = settings.SelectedFlurstueckLayer.GetAllParcels(settings.SelectedIntersectedLayer, settings.MainAlignment, settings.AlignmentArcInterval, settings.IsSAGis).ToList();

            Document doc = autocad.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                foreach (var parcel in ParcelsFromDrawing)
                    CreateOrUpdateLabel(ta, parcel);
                ta.Commit();
            }
        }
    }
}
