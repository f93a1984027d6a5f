/*
 * Holds the name suffix and description text for subassembly property sets; instances carry no
 * state and the constructor does nothing.
 */
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace RoadSegmentation.Model
{
    public class SubassemblyProperties
    {
        public const string SubassemblyProperySuffix = "-SubassemblyProperties";
        public const string SubassemblyPropertyDesc = "Subassembly Properties For Corridor Segmented Solids";

        public SubassemblyProperties()
        {
        }
    }
}
