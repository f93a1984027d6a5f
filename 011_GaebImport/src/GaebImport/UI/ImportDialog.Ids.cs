using Autodesk.AutoCAD.DatabaseServices;
using GaebImport.Model.Helpers;

namespace GaebImport.UI
{
    public partial class ImportDialog
    {
        /// <summary>
        /// The drawing's objects that can hold items, read when asked.
        /// </summary>
        private IEnumerable<ObjectId> IDS => GaebExtendedDataProperties.GetAllTaggableIds();
    }
}
