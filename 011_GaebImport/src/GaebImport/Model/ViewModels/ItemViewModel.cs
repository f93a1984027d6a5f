using Autodesk.AutoCAD.DatabaseServices;
using GaebImport.Model.Common;
using GaebNamespace;
using GaebToolBox330;
using System.Collections.ObjectModel;

namespace GaebImport.Model.ViewModels
{
    /// <summary>
    /// An item (position) of the bill of quantities. The dialog assigns it a layer and a phase; on
    /// OK its data goes to the objects on that layer.
    /// </summary>
    public class ItemViewModel
    {
        public GX_GAEB GAEB { get; set; }

        public CategoryViewModel _parentCategory;

        public string ID { get; set; }
        public string RNoPart { get; set; }
        public string QU { get; set; }
        public string Unit { get; set; }
        public string Position { get; set; }
        public string LabelText { get; set; }

        /// <summary>The layer whose objects get the item; the null layer when none is chosen.</summary>
        public Layer Layer { get; set; } = Layer.Null;

        /// <summary>The layers to choose from.</summary>
        public List<Layer> Layers { get; set; }

        public string ObjectType { get; set; }

        /// <summary>The construction phases to choose from.</summary>
        public IEnumerable<string> ObjectPhase { get; set; }

        public string SelectedPhase { get; set; }

        public CorridorSortBy? CorridorSortBy { get; set; }

        /// <summary>The corridors the item is assigned to.</summary>
        public IEnumerable<ObjectId> HostingObjects { get; set; } = new List<ObjectId>();

        public List<CorridorObject> CorridorTreeOutlines { get; set; }

        public ObservableCollection<CategoryViewModel> ItemCategories { get; set; }
    }
}
