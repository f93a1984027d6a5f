/*
 * Finds which band style of a profile view draws a given sectional data band label group, checking
 * bottom bands before top bands. For each candidate style, the band window border is made visible
 * in a marker color and the view is updated. ExplodeAndFindIsInsidetheBorder is then asked, with
 * that color, whether the group's label lies inside the border, after which the original
 * visibility and color are restored and the view is updated again. The constructor runs the
 * search, so BandStyleName, bandStyleId and IsFoundInBottom are set when it returns; if nothing
 * matches, they keep their defaults.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Geometry;
using System;
using Autodesk.AutoCAD.Colors;
using ApplicationServices = Autodesk.Civil.ApplicationServices;

namespace ProfileViewBandModifier.Helper
{
    public partial class BandStyleFinder
    {
        public ObjectId BandlabelgroupId { get; set; }
        public ObjectId PVId { get; set; }

        public ObjectId bandStyleId { get; set; }

        public string BandStyleName { get; set; }

        public bool ActualVisibiltystation { get; set; }

        public BandStyleFinder(ObjectId bandlabelgroup, ObjectId selectedProfileView)
        {
            BandlabelgroupId = bandlabelgroup;
            PVId=selectedProfileView;
            FindBandStyle();
        }

        private bool IsBandLabelGroupInProfileViewBandItem(SectionalDataBandStyle SEband)
        {
            bool isFound = false;

            // The fixed RGB value is the marker passed to the explode search; the style's current
            // color and visibility are saved first so they can be put back.
            Color controlColor = Color.FromRgb(35, 45, 55);
            Color actualcolor=new Color();
            Boolean actualVisibilty = false;

            DisplayStyle sectionDataDisplayStyle = SEband.GetDisplayStylePlan(SectionalDataDisplayStyleType.BandWindowBorder);

            actualcolor= sectionDataDisplayStyle.Color;
            actualVisibilty=sectionDataDisplayStyle.Visible;
            sectionDataDisplayStyle.Visible = true;
            sectionDataDisplayStyle.Color= controlColor;

            UpdatePV();
            isFound = ExplodeAndFindIsInsidetheBorder(controlColor);

            // The saved values are put back whatever the search found, so checking a style leaves
            // its border settings as they were.
            sectionDataDisplayStyle.Visible = actualVisibilty;
            sectionDataDisplayStyle.Color = actualcolor;

            UpdatePV();

            return isFound;
        }

        private bool IsInsidetheBorder(Face face, Transaction ta)
        {
            bool isinside = false;
            var polyline = CivilHelper.ConvertFaceToPolyline(face, ta);
            var bandLabelGroup = (SectionalDataBandLabelGroup)ta.GetObject(BandlabelgroupId, OpenMode.ForWrite);
            // Only the first sub-entity's label location is tested; a group with no sub-entities
            // counts as not inside.
            if (bandLabelGroup.SubEntities.Count > 0 && polyline.IsPointInside(bandLabelGroup.SubEntities[0].LabelLocation))
                return true;

            return isinside;
        }

        private void FindBandStyle()
        {
            The.Document.Use(doc => doc.TransactionManager.TopTransaction.Use(ta =>
            {
                ProfileView pv = (ProfileView)ta.GetObject(PVId, OpenMode.ForRead);
                // This is cleared before searching and set to true only by a match among the
                // bottom band items.
                IsFoundInBottom = false;
                //Check First In Bottom Bands 

                foreach (ProfileViewBandItem pvb in pv.Bands.GetBottomBandItems())
                {
                    // Only sectional data band styles are tested, and each is opened for write
                    // because the check changes and then restores its border display style.
                    if (ta.GetObject(pvb.BandStyleId, OpenMode.ForWrite) is SectionalDataBandStyle band_standard_plan)
                    {
                        if (IsBandLabelGroupInProfileViewBandItem(band_standard_plan))
                        {
                            bandStyleId = pvb.BandStyleId;
                            BandStyleName = band_standard_plan.Name;
                            IsFoundInBottom = true;
                            break;
                        }
                    }
                }

                // This reads as (!IsFoundInBottom) == true, so top bands are searched only when no
                // bottom band matched.
                if (!IsFoundInBottom==true)
            {
                foreach (ProfileViewBandItem pvb in pv.Bands.GetTopBandItems())
                {

                    if (ta.GetObject(pvb.BandStyleId, OpenMode.ForWrite) is SectionalDataBandStyle band_standard_plan)
                    {
                        if (IsBandLabelGroupInProfileViewBandItem(band_standard_plan))
                        {
                           bandStyleId = pvb.BandStyleId;
                           BandStyleName = band_standard_plan.Name;
                           IsFoundInBottom = false;
                           break;
                        }
                    }
                }
                }

            }));
        }

        public bool IsFoundInBottom { get; set; }
        /// <summary>
        /// Writes the current item list of the side opposite the found band back to the profile
        /// view: top items when the match was in the bottom bands, otherwise bottom items.
        /// </summary>
        private void FindActualVisibiltyofBandStyle()
        {
            The.Document.Use(doc => doc.TransactionManager.TopTransaction.Use(ta =>
            {
                ProfileView pv = (ProfileView)ta.GetObject(PVId, OpenMode.ForWrite);

                if (IsFoundInBottom==true)
                {
                    pv.Bands.SetTopBandItems(pv.Bands.GetTopBandItems()) ;
                    return;
                }

                pv.Bands.SetBottomBandItems(pv.Bands.GetBottomBandItems());
            }));
        }
    }
}
