using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using System.Windows;

namespace ProfileViewBandModifier.Helper
{
    /// <summary>
    /// Stores the Actual Value of the Sample Line 
    /// </summary>
    public class SampleLineData
    {
        /// <summary>
        /// Sample Line Id
        /// </summary>
        public ObjectId SampleLineId { get; set; }

        /// <summary>
        /// Get the AttachedProperty of a sample Line
        /// </summary>
        public string AttachedProperty { get; set; }

        /// <summary>
        /// Given a new attached property
        /// </summary>
        public string NewProperty { get; set; }
      
        /// <summary>
        /// Station Value of the SampleLine
        /// </summary>
        public double StartStation { get; set; }

        public string StartStationString { get; set; }
        

        /// <summary>
        /// Id of the Next SampleLine
        /// </summary>
        public ObjectId SampleLineNextId { get; set; }
        
        /// <summary>
        /// Station Value of the Next SampleLine
        /// </summary>
        public double NextStation { get; set; }

        public string NextStationString { get; set; }
      
        /// <summary>
        /// Number that is provided to the actual sample line
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// sampleLineIdNext may be null for the last line. NextStation is then NaN and
        /// NextStationString is empty.
        /// </summary>
        public SampleLineData(Transaction ta, ObjectId sampleLineId, ObjectId sampleLineIdNext)
        {
             var currentsample =(SampleLine) ta.GetObject(sampleLineId, OpenMode.ForRead);
             SampleLine nextsample = null;
            if (!sampleLineIdNext.IsNull)
                 nextsample =(SampleLine) ta.GetObject(sampleLineIdNext, OpenMode.ForRead);


            SampleLineId = sampleLineId;
            SampleLineNextId = sampleLineIdNext;
            StartStation = currentsample.Station;
            NextStation = nextsample != null ? nextsample.Station : double.NaN;
            // Reading the property creates a helper each time, which also creates the property set
            // definition when it is missing.
            AttachedProperty = new ExtendedPropertyHelper().ReadProperty(sampleLineId);
            Name = currentsample.Number.ToString();

            StartStationString=new Station(StartStation).ToString();
            NextStationString = !double.IsNaN(NextStation) ? new Station(NextStation).ToString() : string.Empty;
            // NewProperty starts equal to the stored value, so an edit can be detected by
            // comparing the two.
            NewProperty = AttachedProperty;
        }

    }
}
