// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices.Filters): spatial filters.
namespace Autodesk.AutoCAD.DatabaseServices.Filters
{
    public class SpatialFilter : DBObject { }
}
