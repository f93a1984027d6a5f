namespace OkstraGrunderwerb.Data;

using AutoCAD.Extensions.DatabaseServices;

using Alignment = Autodesk.Civil.DatabaseServices.Alignment;

public partial class Settings
{
    /// <summary>
    /// The main alignment picked on the command line; the parcels and parts are stationed on it.
    /// Null when none was picked.
    /// </summary>
    public ObjectId<Alignment> MainAlignment { get; set; }
}
