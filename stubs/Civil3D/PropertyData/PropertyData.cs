// Stand-in for the Civil 3D / AEC .NET API (Autodesk.Aec.PropertyData.DatabaseServices): property sets.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Aec.PropertyData.DatabaseServices
{
    public class PropertySet : DBObject { }
}
