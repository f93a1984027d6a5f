/*
 * Drawable overrule limited to objects carrying XData under the ZENRETIA application name,
 * reachable through a lazily created shared Instance.
 */
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;

namespace ZENRETIA.ForAutoCAD.AutoCADApi;

public class HasBimDataOverrule : DrawableOverrule
{
    private static HasBimDataOverrule _instance;

    public static HasBimDataOverrule Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new HasBimDataOverrule();
            }

            return _instance;
        }
    }

    public HasBimDataOverrule()
    {
        SetXDataFilter("ZENRETIA");
    }

    public override bool WorldDraw(Drawable drawable, WorldDraw wd)
    {
        // Returns true without calling the base WorldDraw.
        return true;
    }
}
