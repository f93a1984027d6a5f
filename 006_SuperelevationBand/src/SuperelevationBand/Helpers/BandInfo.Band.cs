using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;

using SuperelevationBand.Properties;

namespace SuperelevationBand.Helpers
{
    public partial class BandInfo
    {
        /// <summary>True when a top or bottom band of the profile view uses the style.</summary>
        private bool IsPVContainID()
        {
            using (Transaction ta = PVID.Database.TransactionManager.StartTransaction())
            {
                var pv = (ProfileView)ta.GetObject(PVID, OpenMode.ForRead);
                return pv.Bands.GetTopBandItems().Concat(pv.Bands.GetBottomBandItems()).Any(b => b.BandStyleId == StyleID);
            }
        }

        /// <summary>
        /// Shows the band's border and title border in the road type's colours, which mark the band's label
        /// boxes when the view is exploded. Called before the labels are read (first) and after the update.
        /// </summary>
        private void AddBorderToband(RoadType rType, bool first)
        {
            RoadBase road = RoadBase.GetRoadInfo(rType, PVID);
            using (Transaction ta = StyleID.Database.TransactionManager.StartTransaction())
            {
                var style = ta.GetObject(StyleID, OpenMode.ForWrite) as SuperelevationDataBandStyle;
                if (style != null)
                {
                    var border = style.GetDisplayStylePlan(SuperelevationDataDisplayStyleType.BandBorder);
                    border.Visible = true;
                    border.Color = road.BandBorderColor();
                    var title = style.GetDisplayStylePlan(SuperelevationDataDisplayStyleType.TitleBorder);
                    title.Visible = true;
                    title.Color = road.BandTitleBorderColor();
                }
                ta.Commit();
            }
        }

        /// <summary>Writes each label's ramp-slope change (dS=x%) at its place in the band, on the profile view's layer.</summary>
        private void UpdateLables()
        {
            using (Transaction ta = PVID.Database.TransactionManager.StartTransaction())
            {
                var pv = (ProfileView)ta.GetObject(PVID, OpenMode.ForRead);
                var space = (BlockTableRecord)ta.GetObject(pv.OwnerId, OpenMode.ForWrite);
                foreach (LabelInfo label in LabelInfoCollector.Lables)
                {
                    var text = new DBText
                    {
                        Position = label.ActualLocation,
                        TextString = label.DSString,
                        Height = Settings.Default.Texthoehe,
                        Layer = pv.Layer
                    };
                    space.AppendEntity(text);
                    ta.AddNewlyCreatedDBObject(text, true);
                }
                ta.Commit();
            }
        }
    }
}
