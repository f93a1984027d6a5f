// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices.Styles): the display styles of a sectional-data
// band, and the sample line styles and sample line label styles (collections "SampleLineStyles", "SampleLineLabelStyles").
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil.DatabaseServices.Styles
{
    public enum SectionalDataDisplayStyleType { BandWindowBorder = 0 }

    public partial class SectionalDataBandStyle
    {
        private List<DisplayStyle> _displayStylesPlan = new List<DisplayStyle>();
        public DisplayStyle GetDisplayStylePlan(SectionalDataDisplayStyleType type)
        {
            while (_displayStylesPlan.Count <= (int)type) _displayStylesPlan.Add(new DisplayStyle());
            return _displayStylesPlan[(int)type];
        }
    }

    public class SampleLineStyle : StyleBase { }

    public partial class StylesRoot
    {
        public StyleCollection SampleLineStyles => new StyleCollection(_db, "SampleLineStyles");
    }

    public partial class LabelStylesRoot
    {
        public SampleLineLabelStylesRoot SampleLineLabelStyles => new SampleLineLabelStylesRoot(_db);
    }

    public class SampleLineLabelStylesRoot
    {
        private readonly Database _db;
        internal SampleLineLabelStylesRoot(Database db) { _db = db; }
        public LabelStyleCollection LabelStyles => new LabelStyleCollection(_db, "SampleLineLabelStyles");
    }
}
