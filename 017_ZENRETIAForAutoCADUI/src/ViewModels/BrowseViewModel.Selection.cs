/*
 * The backing field for the browse view model's selected BIM elements.
 */
using System.Collections.Generic;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;

namespace ZENRETIA.ForAutoCAD.UI.ViewModels
{
    public partial class BrowseViewModel
    {
        private IEnumerable<BIMElement> _selectedEntities;
    }
}
