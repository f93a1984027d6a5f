/*
 * Holds, for one pressure fitting or appurtenance, its station along a given alignment and a
 * summed size value. The constructor stores the two ids and calls ReadData at once, so the
 * properties are filled when the object is created.
 */
using AutoCAD.Extensions.ApplicationServices;
using ModifyPressurePipeNetwork.Helpers;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace ModifyPressurePipeNetwork.Solid
{
    public class FittingInfo
    {
        /// <summary>
        /// It must refer to a PressureFitting or a PressureAppurtenance, because ReadData casts to
        /// one of the two to get the location.
        /// </summary>
        public ObjectId PipeId { get; set; } //Is the ObjectId of Fitting or Appurtenance
        public ObjectId RunAlignmentId { get; set; }//Is the ObjectId of Alignment.
        public double InsertionStation { get; set; }
        public double OuterDiameter { get; set; }
        public FittingInfo(ObjectId pipeID, ObjectId AlignmentId)
        {
            PipeId = pipeID;
            RunAlignmentId = AlignmentId;
            ReadData();
        }
        /// <summary>
        /// The value is the sum of the part data entries named DIAMETER_NOMINAL and THICKNESS_CLASS
        /// that have a non-empty value. For example, 200 and 15 give 215. It is 0 if there is no
        /// part data or if neither entry is present.
        /// </summary>
        private double GetOuterDiameter(PressurePart part)
        {
            double diameter = 0;
            var data = part.PartData;
            if (data != null)
            {
                foreach (var apData in data)
                {
                    if (apData.Name == "DIAMETER_NOMINAL" || apData.Name == "THICKNESS_CLASS")
                    {
                        if (apData.Value != null && !string.IsNullOrEmpty((string)apData.Value))
                        {
                            diameter = diameter + System.Convert.ToDouble(apData.Value);
                        }
                    }
                }
            }
            return diameter;
        }

        private void ReadData()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            doc.LockAndExecute(ta =>
            {
                Alignment runAlignment = ta.GetObject(RunAlignmentId, OpenMode.ForRead) as Alignment;
                PressurePart partPart = ta.GetObject(PipeId, OpenMode.ForRead) as PressurePart;

                // A fitting gives its Location directly, and any other part is cast to an
                // appurtenance for its Location.
                var location = partPart is PressureFitting partFitting ? partFitting.Location : (partPart as PressureAppurtenance).Location;
                OuterDiameter = GetOuterDiameter(partPart);
                // The station is measured on the run alignment at the part's location, through
                // AlignmentHelper.
                InsertionStation = AlignmentHelper.GetStationAtPoint(runAlignment, location);
            });
        }
    }
}
