// Stands in for Autodesk.AutoCAD.DatabaseServices.Filters (block clipping filters); only the namespace is imported.
namespace Autodesk.AutoCAD.DatabaseServices.Filters
{
    public abstract class Filter : DBObject
    {
    }
}
