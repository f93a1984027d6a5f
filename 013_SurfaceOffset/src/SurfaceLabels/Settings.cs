using Autodesk.AutoCAD.DatabaseServices;

namespace SurfaceLabels
{
    /// <summary>
    /// What SurfaceLables puts on the surface: which labels, the optional elevation and slope
    /// bounds (each used only when its flag is set) and the label styles.
    /// </summary>
    public class Settings
    {
        public ObjectId SurfaceID { get; set; }

        public bool IsAddElevationLabels { get; set; }
        public bool IsAddTriangleNumbers { get; set; }
        public bool IsAddSlopeLabels { get; set; }

        public bool IsElevationGreaterThan { get; set; }
        public bool IsElevationLessThan { get; set; }
        public double ElevationGreaterThan { get; set; }
        public double ElevationLessThan { get; set; }

        public bool IsSlopeGreaterThan { get; set; }
        public bool IsSlopeLessThan { get; set; }
        public double SlopeGreaterThan { get; set; }
        public double SlopeLessThan { get; set; }

        public ObjectId ElevationStyleID { get; set; }
        public ObjectId SlopeStyleID { get; set; }
        public ObjectId CentriodStyleID { get; set; }
    }
}
