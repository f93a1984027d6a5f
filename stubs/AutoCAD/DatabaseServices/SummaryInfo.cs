// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): the drawing properties (DWGPROPS), here
// only the custom properties, kept in the drawing file under "CustomProperties".
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public sealed partial class Database
    {
        private DatabaseSummaryInfo _summaryInfo = new DatabaseSummaryInfo(new Dictionary<string, string>());
        public DatabaseSummaryInfo SummaryInfo { get => _summaryInfo; set => _summaryInfo = value; }
    }

    public class DatabaseSummaryInfo
    {
        private readonly Dictionary<string, string> _custom;
        internal DatabaseSummaryInfo(Dictionary<string, string> custom) { _custom = custom; }
        public IDictionaryEnumerator CustomProperties => new Dictionary<string, string>(_custom).GetEnumerator();
        public int NumCustomInfo => _custom.Count;
        internal Dictionary<string, string> Custom => _custom;
    }

    public class DatabaseSummaryInfoBuilder
    {
        private readonly Dictionary<string, string> _custom;
        public DatabaseSummaryInfoBuilder(DatabaseSummaryInfo info) { _custom = new Dictionary<string, string>(info.Custom); }
        public IDictionary CustomPropertyTable => _custom;
        public DatabaseSummaryInfo ToDatabaseSummaryInfo() => new DatabaseSummaryInfo(new Dictionary<string, string>(_custom));
    }
}
