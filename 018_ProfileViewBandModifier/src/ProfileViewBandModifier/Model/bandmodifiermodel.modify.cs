namespace ProfileViewBandModifier.Model
{
    using System.Collections.Generic;
    using global::ProfileViewBandModifier.Helper;
    using ObjectId = Autodesk.AutoCAD.DatabaseServices.ObjectId;

    public partial class BandModifierModel
    {
        private ObjectId _profileViewId;
        private ObjectId _sectionLabelGroupId;
        private ObjectId _MainAlignment;
        private ObjectId _sampleLineGroupId;
        private Dictionary<ObjectId, string>? _sampleLineGroupIds;
        private ObjectId _selectedSampleLineStyle;
        private Dictionary<ObjectId, string> _sampleLineStyles;
        private ObjectId _selectedSampleLineLabelStyle;
        private Dictionary<ObjectId, string> _sampleLineLabelStyles;

        /// <summary>
        /// Reads the profile view, alignment, sample line groups and band style of the picked label group.
        /// </summary>
        private void DataExtractor()
        {
            The.Document.Use(doc => doc.TransactionManager.TopTransaction.Use(ExtractData));
        }

        /// <summary>
        /// What OK does: the labels of the picked band show the property of the chosen group's sample lines; with
        /// IsChangeStyle the group's sample lines and their labels get the chosen styles. Without a chosen group
        /// nothing is changed.
        /// </summary>
        public void ModifyLabels()
        {
            if (GroupData is null)
            {
                return;
            }

            CivilHelper.ModifyBandLabels(SectionLabelGroupId, GroupData, IsChangeStyle, SelectedSampleLineStyle, SelectedSampleLineLabelStyle);
        }
    }
}
