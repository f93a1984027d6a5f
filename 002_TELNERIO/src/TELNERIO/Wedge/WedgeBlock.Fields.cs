using Autodesk.AutoCAD.DatabaseServices;

namespace TELNERIO.Wedge
{
    public partial class WedgeBlock
    {
        private Transaction m_Act_Trans;
        private Transaction m_Act_Trans_Block;
        private BlockTable _blocktable;
        private BlockTableRecord _modelTableRecord;
        private BlockTableRecord _newBlockTableRecord;

        /// <summary>The text style of the settings, or the drawing's current one when it is missing.</summary>
        private ObjectId GetTextStyle()
        {
            ObjectId id = CivilHelper.GetTextStyleId(Properties.Settings.Default.TextStyle);
            return id.IsNull ? HostApplicationServices.WorkingDatabase.Textstyle : id;
        }
    }
}
