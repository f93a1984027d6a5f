using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;

using SuperelevationBand.Model;

namespace SuperelevationBand.Helpers
{
    public abstract partial class RoadBase
    {
        /// <summary>Colour of the band's border; it marks the band's label boxes when the view is exploded.</summary>
        public abstract Color BandBorderColor();

        public abstract Color BandTitleBorderColor();

        /// <summary>Width of the lane on the side at the station.</summary>
        public abstract double GetLaneWidth(SBModel model, double station, Side side, Transaction ta);

        /// <summary>Shows or hides the band style's labels of the left and the right side.</summary>
        public void LabelVisibiltyControl(ObjectId bandStyleId, bool left, bool right)
        {
            using (Transaction ta = bandStyleId.Database.TransactionManager.StartTransaction())
            {
                var style = ta.GetObject(bandStyleId, OpenMode.ForWrite) as SuperelevationDataBandStyle;
                if (style != null)
                {
                    style.GetDisplayStylePlan(SuperelevationDataDisplayStyleType.LeftLabels).Visible = left;
                    style.GetDisplayStylePlan(SuperelevationDataDisplayStyleType.RightLabels).Visible = right;
                }
                ta.Commit();
            }
        }
    }
}
