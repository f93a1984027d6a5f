/*
 * Backing fields of an ImportObject row: two selected style ids, two dictionaries from style id to
 * text, and a layer id typed to LayerTableRecord, shared across the partial class.
 */
using System.Collections.Generic;

namespace OKSTRA.Model.Import
{
    /// <summary>The backing fields of the row's style and layer choices.</summary>
    public partial class ImportObject
    {
        private Autodesk.AutoCAD.DatabaseServices.ObjectId _style1;
        private Autodesk.AutoCAD.DatabaseServices.ObjectId _style2;
        private Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, string> _Styles1;
        private Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, string> _Styles2;
        private AutoCAD.Extensions.DatabaseServices.ObjectId<Autodesk.AutoCAD.DatabaseServices.LayerTableRecord> _layerID;
    }
}
