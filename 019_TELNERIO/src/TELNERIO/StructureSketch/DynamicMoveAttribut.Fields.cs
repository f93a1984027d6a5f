using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace TELNERIO.StructureSketch
{
    public partial class DynamicMoveAttribut
    {
        // The rubber band (0) and the four edges of the box (1 to 4) as drawn helper lines, and their ids.
        private Line _line;
        private Line _line1;
        private Line _line2;
        private Line _line3;
        private Line _line4;
        private ObjectId _lineId;
        private ObjectId _lineId1;
        private ObjectId _lineId2;
        private ObjectId _lineId3;
        private ObjectId _lineId4;
        private Transaction _acttransaction;
        /// <summary>The clones of the helper lines shown as transient graphics.</summary>
        private List<Entity> _tgDrawables;
    }
}
