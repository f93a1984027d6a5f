using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace RoadSign
{
    public partial class DialogData_RoadSign
    {
        private AutoCAD.Extensions.DatabaseServices.ObjectId<Alignment> _SecondaryAlignment;

        /// <summary>
        /// Positioned at the alignment: easting and northing of the stopping station at the offset
        /// to the alignment (positive to the right). A free position keeps the entered point.
        /// </summary>
        public void SetRechtsHochwert()
        {
            if (Positionierung == null || !Positionierung.Equals(RoadSignFile.Selection_Achse) || SecondaryAlignment.IsNull)
            {
                return;
            }
            using Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
            Alignment alignment = tr.GetObject((ObjectId)SecondaryAlignment, OpenMode.ForRead) as Alignment;
            if (alignment == null)
            {
                return;
            }
            double east = 0, north = 0;
            alignment.PointLocation(HalteStation, AbstandAchseZeichen, ref east, ref north);
            Rechtswert = east;
            Hochwert = north;
            tr.Commit();
        }
    }
}
