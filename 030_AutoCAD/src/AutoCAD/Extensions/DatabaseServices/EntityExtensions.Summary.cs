using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace AutoCAD.Extensions.DatabaseServices
{
    /// <summary>
    /// Holder for extension methods on Entity.
    /// </summary>
    public static partial class EntityExtensions
    {
    }
}
