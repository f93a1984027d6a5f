// Stand-in for Civil 3D's pipe style (Autodesk.Civil.DatabaseServices.Styles.PipeStyle): the plan display styles
// (layer, colour, line type, line weight) of a pipe's parts, kept in the drawing with the style.
using System.Collections.Generic;

namespace Autodesk.Civil.DatabaseServices.Styles
{
    public enum PipeDisplayStylePlanType { InsideWalls = 0, OutsideWalls = 1, EndLine = 2, Centerline = 3, Hatch = 4 }

    public class PipeStyle : StyleBase
    {
        private List<DisplayStyle> _displayStylesPlan = new List<DisplayStyle>();
        public DisplayStyle GetDisplayStylePlan(PipeDisplayStylePlanType type)
        {
            while (_displayStylesPlan.Count <= (int)type) _displayStylesPlan.Add(new DisplayStyle());
            return _displayStylesPlan[(int)type];
        }
    }
}
