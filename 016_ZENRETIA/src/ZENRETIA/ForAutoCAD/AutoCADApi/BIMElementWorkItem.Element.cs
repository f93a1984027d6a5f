using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;

namespace ZENRETIA.ForAutoCAD.AutoCADApi;

public partial class BIMElementWorkItem
{
    /// <summary>
    /// The drawing element of the work item; null for an aggregated item.
    /// </summary>
    public BIMElement BIMElement { get; }
}
