using Autodesk.AutoCAD.DatabaseServices;

namespace ZENRETIA.ForAutoCAD.AutoCADApi;

public partial class MatchBimKey
{
    /// <summary>
    /// The object whose BIM keys are handed on.
    /// </summary>
    private ObjectId _sourceObject;
}
