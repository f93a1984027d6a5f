using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace GaebImport.Model.Common;

public partial class CorridorSolidProperties
{
    /// <summary>The working database, which holds the corridor solids.</summary>
    private static Database LocalDb => HostApplicationServices.WorkingDatabase;

    /// <summary>
    /// The corridor data of the solid, read from its property sets.
    /// </summary>
    public static CorridorSolidProperties Initialise(ObjectId<Solid3d> solidId)
    {
        return new CorridorSolidProperties().GetProperties(solidId.OId);
    }
}
