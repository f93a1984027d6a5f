// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.Windows.Data): the hatch pattern names AutoCAD offers.
// SOLID is built in; the others are the "*NAME,description" entries of acadiso.pat when that file is in the working folder.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.AutoCAD.Windows.Data
{
    public class HatchRibbonItem
    {
        private readonly string _name;
        private HatchRibbonItem(string name) { _name = name; }
        public static explicit operator HatchRibbonItem(string name) => new HatchRibbonItem(name);
        public override string ToString() => _name;
    }

    public class HatchPatterns
    {
        private HatchPatterns() { }

        public static HatchPatterns Instance { get; } = new HatchPatterns();

        public IList<string> AllPatterns
        {
            get
            {
                var names = new List<string> { "SOLID" };
                if (File.Exists("acadiso.pat"))
                    names.AddRange(File.ReadLines("acadiso.pat").Where(l => l.StartsWith("*")).Select(l => l.Substring(1).Split(',')[0].Trim()).Where(n => n != "SOLID"));
                return names;
            }
        }
    }
}
