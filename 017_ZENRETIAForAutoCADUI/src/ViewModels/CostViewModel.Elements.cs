using System.Collections.ObjectModel;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;

namespace ZENRETIA.ForAutoCAD.UI.ViewModels
{
    public partial class CostViewModel
    {
        /// <summary>
        /// The priced elements of the drawing.
        /// </summary>
        public ObservableCollection<BIMElement> BimElements { get; }
    }
}
