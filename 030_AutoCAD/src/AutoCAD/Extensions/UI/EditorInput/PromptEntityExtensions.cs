/*
 * Declares an empty static class in the UI editor-input namespace; it holds no members here.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Dialogs;

namespace AutoCAD.Extensions.UI.EditorInput
{
    public static class PromptEntityExtensions
    {
    }
}
