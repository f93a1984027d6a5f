/*
 * Reads one pressure pipe's outer and inner diameters, wall thickness and the stations of its
 * start and end points along a run alignment, all in the constructor. IsDifferentFrom compares
 * sizes within a tolerance to decide where corridor regions break.
 */
namespace ModifyPressurePipeNetwork.Solid
{
    public class PipeInfo
    {
        public PipeInfo(Autodesk.AutoCAD.DatabaseServices.ObjectId pipeID, Autodesk.AutoCAD.DatabaseServices.ObjectId AlignmentId)
        {
            PipeId = pipeID;
            RunAlignmentId = AlignmentId;
            ReadData();
        }
        public Autodesk.AutoCAD.DatabaseServices.ObjectId PipeId { get; set; }
        public Autodesk.AutoCAD.DatabaseServices.ObjectId RunAlignmentId { get; set; }
        public double StartStation { get; set; }
        public double EndStation { get; set; }
        public double OuterDiameter { get; set; }
        public double InnerDiameter { get; set; }
        public double Thickness { get; set; }
        /// <summary>
        /// Treats two values as equal when they differ by less than epsilon: 0.2 and 0.2000005 are
        /// equal.
        /// </summary>
        private static bool AreDoublesEqual(double a, double b, double epsilon = 0.000001)
        {
            return System.Math.Abs(a - b) < epsilon;
        }

        /// <summary>
        /// Returns true if any of outer diameter, inner diameter or thickness differs by 1e-6 or
        /// more; stations are not compared.
        /// </summary>
        public bool IsDifferentFrom(PipeInfo other)
        {
            return !AreDoublesEqual(OuterDiameter, other.OuterDiameter) ||
                   !AreDoublesEqual(InnerDiameter, other.InnerDiameter) ||
                   !AreDoublesEqual(Thickness, other.Thickness);
        }

        /// <summary>
        /// StartStation can be greater than EndStation when the pipe points backwards along the
        /// alignment. FindPipeAtStation allows for this by using Min and Max.
        /// </summary>
        private void ReadData()
        {
            using (Autodesk.AutoCAD.DatabaseServices.Transaction ta = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
            {
                Autodesk.Civil.DatabaseServices.Alignment runAlignment = (Autodesk.Civil.DatabaseServices.Alignment)ta.GetObject(RunAlignmentId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                Autodesk.Civil.DatabaseServices.PressurePipe pipe = (Autodesk.Civil.DatabaseServices.PressurePipe)ta.GetObject(PipeId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                OuterDiameter = pipe.OuterDiameter;
                InnerDiameter = pipe.InnerDiameter;
                Thickness = pipe.WallThickness;
                StartStation = Helpers.AlignmentHelper.GetStationAtPoint(runAlignment, pipe.StartPoint);
                EndStation = Helpers.AlignmentHelper.GetStationAtPoint(runAlignment, pipe.EndPoint);
            }
        }
    }
}
