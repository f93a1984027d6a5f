using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil;

using AutoCAD.Extensions.ApplicationServices;

using SuperelevationBand.Model;
using AutoCAD.Extensions.Civil.ApplicationServices;

namespace SuperelevationBand.Helpers
{
    public partial class BandInfo
    {
        public string StyleName { get; set; }

        public ObjectId StyleID { get; set; }

        public ObjectId PVID { get; set; }

        public LabelInfoCollector LabelInfoCollector { get; set; }

        /// <summary>
        /// Steps run in order. The border is added for existing groups, labels are collected and
        /// updated, then borders are added for groups created during the update. When the profile
        /// view lacks the style, the method returns early and LabelInfoCollector stays null.
        /// </summary>
        public BandInfo(string name, ObjectId StyleId, ObjectId pvId, RoadType rType, SBModel model)
        {
            PVID = pvId;
            StyleName = name;
            StyleID = StyleId;
            
            // Exits if the band is not contained
            if (!IsPVContainID())
                return;
            // Add a title and a border to the band
            AddBorderToband(rType, true);
            // Initialize the LabelInfoCollector, which saves the info of all LGs to a list
            LabelInfoCollector = new LabelInfoCollector(rType, PVID, StyleId, model);
            // Update the labels of LGs based on the UI settings
            UpdateLables();
            // If there's any newly added LGs in the band, add a title/border for them
            AddBorderToband(rType, false);
        }
    }
}
