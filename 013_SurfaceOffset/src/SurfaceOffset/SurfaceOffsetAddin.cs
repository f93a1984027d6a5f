/*
 * Registers the SurfaceOffset command, which only constructs an ExecuteSurfaceOffset; Initialize
 * and Terminate do nothing.
 */
using Autodesk.AutoCAD.Runtime;

namespace SurfaceOffset
{
    public class SurfaceOffsetAddin : IExtensionApplication
    {
        public void Initialize() { }

        public void Terminate() { }

        [CommandMethod("SurfaceOffset")]
        public void OffsetSurface()
        {
            new ExecuteSurfaceOffset();
        }
    }
}
