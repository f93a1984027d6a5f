using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Runtime;

namespace AutoCAD.Extensions.ApplicationServices
{
    /// <summary>
    /// Provides route to Extension Methods for DocumentExtensions
    /// </summary>
    public static partial class DocumentExtensions
    {
    }
}
