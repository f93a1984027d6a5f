/*
 * Shared state of a partial class: an open transaction, the block table, the model-space and new
 * block records, and two layer records.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace RoadMarkings
{
    public partial class RoadMarkingBlock
    {
        public Transaction m_Act_Trans_Block;
        public BlockTable _blocktable;
        public BlockTableRecord _modelTableRecord;
        public BlockTableRecord _newBlockTableRecord;
        public LayerTableRecord layer;
        public LayerTableRecord layerschraffur;
    }
}
