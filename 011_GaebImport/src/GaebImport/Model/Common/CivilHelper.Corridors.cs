using Autodesk.AutoCAD.DatabaseServices;

namespace GaebImport.Model.Common
{
    public partial class CivilHelper
    {
        /// <summary>
        /// The drawing's corridor solids with the corridor data read from their property sets.
        /// </summary>
        public static Dictionary<ObjectId, CorridorSolidProperties> GetCorridorSolids()
        {
            var solids = new Dictionary<ObjectId, CorridorSolidProperties>();
            GetCorridorsAndSolids(ref solids);
            return solids;
        }
    }
}
