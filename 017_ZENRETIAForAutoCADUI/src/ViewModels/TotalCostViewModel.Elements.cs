/*
 * Lists the BIM elements of the total cost view model, set only during construction.
 */
using System.Collections.Generic;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;

namespace ZENRETIA.ForAutoCAD.UI.ViewModels
{
    public partial class TotalCostViewModel
    {
        public IEnumerable<BIMElement> BimElements { get; }
    }
}
