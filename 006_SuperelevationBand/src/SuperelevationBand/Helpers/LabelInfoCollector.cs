/*
 * Collects label data for a profile view's band in two passes. Before each ExplodeAndExtractInfo
 * call (first with true, then with false), it switches label visibility through the road type's
 * LabelVisibiltyControl. At the end it sets both visibility flags back to true.
 */
using SuperelevationBand.Model;
using SBCommon;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
namespace SuperelevationBand.Helpers
{
    public partial class LabelInfoCollector
    {
        public ObjectId LabelGroupId { get; set; }
        public RoadType RType { get; set; }
        public SBModel Model { get; set; }
        public List<LabelInfo> Lables;
        public LabelInfoCollector(RoadType rType, ObjectId pvId, ObjectId bandStyleId, SBModel model)
        {
            Model = model;
            RType = rType;

            // The list is created before either pass runs.
            Lables = new List<LabelInfo>();
            RoadBase.GetRoadInfo(rType, pvId).LabelVisibiltyControl(bandStyleId, true, false);
            ExplodeAndExtractInfo(pvId, true);

            RoadBase.GetRoadInfo(rType, pvId).LabelVisibiltyControl(bandStyleId, false, true);
            ExplodeAndExtractInfo(pvId, false);

            RoadBase.GetRoadInfo(rType, pvId).LabelVisibiltyControl(bandStyleId, true, true);






        }
    }
}
