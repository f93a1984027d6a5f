using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace AutoCAD.Extensions.DatabaseServices
{
    /// <summary>
    /// Provides route to Extension Methods for DatabaseExtensions.
    /// </summary>
    public static partial class DatabaseExtensions
    {
    }
}
