using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;

namespace ProfileViewBandModifier.Helper
{
    public partial class CivilHelper
    {
        /// <summary>
        /// The sample line groups of the alignment: id and name.
        /// </summary>
        public static Dictionary<ObjectId, string> GetSampleLineGroupNamesIDs(ObjectId alignmentId)
        {
            Dictionary<ObjectId, string> result = new Dictionary<ObjectId, string>();
            The.Document.Use(doc => doc.TransactionManager.TopTransaction.Use(ta =>
            {
                var alignment = (Alignment)ta.GetObject(alignmentId, OpenMode.ForRead);
                foreach (ObjectId id in alignment.GetSampleLineGroupIds())
                    result.Add(id, ((SampleLineGroup)ta.GetObject(id, OpenMode.ForRead)).Name);
            }));
            return result;
        }

        /// <summary>
        /// The sample line styles of the drawing: id and name.
        /// </summary>
        public static Dictionary<ObjectId, string> GetSampleLineStyles()
        {
            Dictionary<ObjectId, string> result = new Dictionary<ObjectId, string>();
            The.Civildoc.Use(civildoc => The.Document.Use(doc => doc.TransactionManager.TopTransaction.Use(ta =>
            {
                foreach (ObjectId id in civildoc.Styles.SampleLineStyles)
                    result.Add(id, ((StyleBase)ta.GetObject(id, OpenMode.ForRead)).Name);
            })));
            return result;
        }

        /// <summary>
        /// The sample line group of the alignment that holds the sample line the label group labels; ObjectId.Null, with
        /// a message, when none of the alignment's groups holds it.
        /// </summary>
        public static ObjectId GetSampleLineGroupFromLabelGroup(ObjectId alignmentId, ObjectId labelGroupId)
        {
            ObjectId result = ObjectId.Null;
            The.Document.Use(doc => doc.TransactionManager.TopTransaction.Use(ta =>
            {
                var sampleLineId = ((SampleLineLabelGroup)ta.GetObject(labelGroupId, OpenMode.ForRead)).FeatureId;
                result = GetSampleLineGroupNamesIDs(alignmentId).Keys
                    .FirstOrDefault(id => ((SampleLineGroup)ta.GetObject(id, OpenMode.ForRead)).GetSampleLineIds().Contains(sampleLineId));
                if (result.IsNull)
                    doc.Editor.WriteMessage("\n" + Properties.Resources.SelectSampleLineFailed);
            }));
            return result;
        }
    }
}
