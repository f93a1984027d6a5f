using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace ProfileViewBandModifier.Helper
{
    public partial class CivilHelper
    {
        /// <summary>
        /// Each label of the band label group shows the property that the group data gives at the label's station (empty
        /// at a sample line's own station). With changeStyle the sample lines of the group data get the sample line style
        /// and their labels the sample line label style.
        /// </summary>
        public static void ModifyBandLabels(ObjectId sectionLabelGroupId, SampleLineGroupData groupData, bool changeStyle, ObjectId sampleLineStyleId, ObjectId sampleLineLabelStyleId)
        {
            The.Document.Use(doc =>
            doc.LockDocument().Using(d => doc.TransactionManager.TopTransaction.Use(ta =>
            {
                var labelGroup = (SectionalDataBandLabelGroup)ta.GetObject(sectionLabelGroupId, OpenMode.ForWrite);
                var profileView = (ProfileView)ta.GetObject(labelGroup.ViewId, OpenMode.ForRead);
                foreach (LabelGroupSubEntity label in labelGroup.SubEntities)
                {
                    label.TextOverride = groupData.GetThePropertyAtStation(new LabelData(label.LabelLocation, profileView).Station);
                }

                if (!changeStyle)
                {
                    return;
                }

                var sampleLineIds = groupData.SampleLineData.Select(s => s.SampleLineId).ToList();
                foreach (ObjectId id in sampleLineIds)
                {
                    ((SampleLine)ta.GetObject(id, OpenMode.ForWrite)).StyleId = sampleLineStyleId;
                }

                var modelSpace = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
                foreach (ObjectId id in modelSpace)
                {
                    if (ta.GetObject(id, OpenMode.ForRead) is SampleLineLabelGroup sampleLineLabel && sampleLineIds.Contains(sampleLineLabel.FeatureId))
                    {
                        sampleLineLabel.UpgradeOpen();
                        sampleLineLabel.StyleId = sampleLineLabelStyleId;
                    }
                }
            })));
        }
    }
}
