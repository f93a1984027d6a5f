// Stand-in for the Civil 3D / AEC .NET API (Autodesk.Aec.PropertyData.DatabaseServices): the object classes
// ("AeccDbSampleLine", ...) a property set definition applies to.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Autodesk.Aec.PropertyData.DatabaseServices
{
    public partial class PropertySetDefinition
    {
        private List<string> _appliesToFilter = new List<string>();
        private bool _appliesToAll = true;

        public void SetAppliesToFilter(StringCollection filter, bool appliesToAll)
        {
            _appliesToFilter = filter.Cast<string>().ToList();
            _appliesToAll = appliesToAll;
        }
    }
}
