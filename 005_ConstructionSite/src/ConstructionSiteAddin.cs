using AutoCAD.Extensions.UI.Runtime;

namespace ConstructionSite
{
    /// <summary>
    /// The add-in AutoCAD loads; its assembly's folder locates the bundled sign drawing.
    /// </summary>
    public class ConstructionSiteAddin : AutoCADAddin
    {
        public ConstructionSiteAddin() : base(typeof(ConstructionSiteAddin))
        {
        }
    }
}
