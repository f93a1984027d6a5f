/*
 * Creates a BandInfo for each band the model lists, against the given profile view. The instances
 * are not kept, so whatever they do happens inside their constructors.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using NLog;
using SBCommon;
using SuperelevationBand.Model;

namespace SuperelevationBand.Helpers
{
    public class ProfileViewExtractar
    {
        public ObjectId PvId { get; set; }
        public ObjectId BandStyleIdSignle { get; set; }
        public ObjectId BandStyleIdDoubleIn { get; set; }
        public ObjectId BandStyleIdDoubleOut { get; set; }


        public ProfileViewExtractar(ObjectId pvId, SBModel model)
        {
            PvId = pvId;
            foreach (var band in model.BandsToRead)
            {
                BandInfo bandInfo = new BandInfo(band.BandName, band.BandStyleId,pvId, band.RoadType, model);
            }
        }
    }
}
