using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace SurfaceAnalysis.Model
{
    // The backing fields of MainSurfaceID and SecondarySurfaceID (missing from SwapSettings.cs).
    public partial class SwapSettings
    {
        private ObjectId<Surface> _mainsurfaceID, _secondarysurfaceID;
    }
}
