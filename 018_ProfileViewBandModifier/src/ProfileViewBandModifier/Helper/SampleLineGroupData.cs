using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using System.Collections.Generic;
using System.Linq;

namespace ProfileViewBandModifier.Helper
{
    /// <summary>
    /// Loads the samplelines from sample line group and stores in as list of Datas of SampleLnieData
    /// </summary>
    public partial class SampleLineGroupData
    {
        /// <summary>
        /// Id of the Sample Line group
        /// </summary>
        public ObjectId _SampelLineGroupId { get; set; }

        /// <summary>
        /// IList of SampleLineData that is in the sample line Group 
        /// </summary>
        public List<SampleLineData> SampleLineData;
        /// <summary>
        /// Returns the value of the sample line whose span holds the station strictly inside it. A
        /// station that exactly matches any start station returns an empty string.
        /// </summary>
        public string GetThePropertyAtStation(double station)
        {
            string propertyValue = "";
            if (SampleLineData.Count > 0)
            {
                if (SampleLineData.Any(d => d.StartStation.IsEqualTo(station)))
                    return propertyValue;

                // For the last sample line NextStation is NaN, so every comparison with it is
                // false and stations beyond it find nothing.
                var details = SampleLineData.FirstOrDefault(d => (d.StartStation < station && d.NextStation > station));
                if (details != null)
                    return details.AttachedProperty;
            }

            return propertyValue;
        }
    }
}
