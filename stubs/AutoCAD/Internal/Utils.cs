// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.Internal): the namespace, which 013 imports without using a member.
namespace Autodesk.AutoCAD.Internal
{
    public static class Utils { }
}
