using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace ProfileViewBandModifier.Helper
{
    public partial class SampleLineGroupData
    {
        /// <summary>
        /// Loads the sample lines of the group in station order, each with the next one, whose station ends its span.
        /// </summary>
        public SampleLineGroupData(ObjectId sampleLineGroupId)
        {
            _SampelLineGroupId = sampleLineGroupId;
            SampleLineData = new System.Collections.Generic.List<SampleLineData>();
            The.Document.Use(doc => doc.TransactionManager.TopTransaction.Use(ta =>
            {
                var group = (SampleLineGroup)ta.GetObject(sampleLineGroupId, OpenMode.ForRead);
                var ids = group.GetSampleLineIds().Cast<ObjectId>()
                    .OrderBy(id => ((SampleLine)ta.GetObject(id, OpenMode.ForRead)).Station).ToList();
                for (int i = 0; i < ids.Count; i++)
                    SampleLineData.Add(new SampleLineData(ta, ids[i], i + 1 < ids.Count ? ids[i + 1] : ObjectId.Null));
            }));
        }
    }
}
