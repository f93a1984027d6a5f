using Autodesk.AutoCAD.ApplicationServices;

namespace TurningSystems;

/// <summary>
/// The drawing the turning system is designed in.
/// </summary>
public static class TS
{
    public static Document Document => Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
}
