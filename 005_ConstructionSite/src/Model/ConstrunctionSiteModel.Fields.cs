/*
 * Declares one private ObjectId field of the partial construction-site model.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace ConstructionSite.Model
{
    public partial class ConstrunctionSiteModel
    {
        private ObjectId _SelectedObjectid;
    }
}
