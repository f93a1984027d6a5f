using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

using AutoCAD.Extensions.DatabaseServices;

namespace AutoCAD.Extensions.EditorInput
{
    /// <summary>
    /// An extension class for PromptEntityResult.
    /// </summary>
    public static partial class PromptEntityExtension
    {
    }
}
