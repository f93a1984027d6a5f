using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace TELNERIO.StructureSketch
{
    public partial class DialogData
    {
        /// <summary>
        /// The text style of the sketch texts, kept by name in the settings (TextStyle); null id when the drawing
        /// lacks it.
        /// </summary>
        public ObjectId<TextStyleTableRecord> SketchTextStyle
        {
            get => new ObjectId<TextStyleTableRecord>(AutoCADFunctions.GetTextStyleId(Properties.Settings.Default.TextStyle));
            set => Properties.Settings.Default.TextStyle = value.IsNull ? Properties.Resources.Standard : ((TextStyleTableRecord)value.Object).Name;
        }
    }
}
