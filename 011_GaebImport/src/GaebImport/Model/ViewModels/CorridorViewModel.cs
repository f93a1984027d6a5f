using Autodesk.AutoCAD.DatabaseServices;
using GaebImport.Model.Common;
using GaebNamespace;

namespace GaebImport.Model.ViewModels
{
    /// <summary>
    /// The corridor dialog's model: the outline of the picked corridor, whose checked nodes get the
    /// item, and the label of the item being assigned.
    /// </summary>
    public class CorridorViewModel
    {
        public CorridorViewModel(ObjectId corridorId, string label, CorridorSortBy? sortBy)
        {
            Label = label;
            var item = new ItemViewModel { HostingObjects = new List<ObjectId> { corridorId }, CorridorSortBy = sortBy };
            new CorridorHelper().GetCorridorItemCategories(item);
            AllObjects = item.CorridorTreeOutlines;
        }

        public string Label { get; }

        public List<CorridorObject> AllObjects { get; }
    }
}
