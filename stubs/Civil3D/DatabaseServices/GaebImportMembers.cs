// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices): the members GaebImport reads of
// pipes (outer size, 3D length) and network parts (description).
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil.DatabaseServices
{
    public abstract partial class Part
    {
        private string _description = string.Empty;
        public string Description { get => _description; set { AssertWriteEnabled(); _description = value; } }
    }

    public partial class Pipe
    {
        public double OuterDiameterOrWidth => InnerDiameterOrWidth + 2 * WallThickness;
        public double Length3DCenterToCenter => StartPoint.DistanceTo(EndPoint);
    }

    public abstract partial class PressurePart
    {
        private string _description = string.Empty;
        public string Description { get => _description; set { AssertWriteEnabled(); _description = value; } }
    }
}

namespace Autodesk.Civil
{
    public enum SubassemblySideType { Left = 0, Right = 1, None = 2 }
}
