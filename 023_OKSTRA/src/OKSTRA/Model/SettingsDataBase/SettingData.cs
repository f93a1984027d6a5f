using OKSTRA.Model.OklabiHelper;

namespace OKSTRA.Model.SettingsDataBase
{
    /// <summary>
    /// One technical meaning (Fachbedeutung) of a state's catalogue with what it is mapped to in the
    /// drawing: Comparer is the layer (lines, hatches, texts) or point code it is matched by, Value1
    /// the style (point style, hatch pattern, text style), Value2 the label style, Value3 the layer
    /// of points.
    /// </summary>
    public class SettingData
    {
        public int Id { get; set; }
        public int StateDataId { get; set; }
        public FachDataType DataType { get; set; }
        public string Fachbedeutung { get; set; } = "";
        /// <summary>The catalogue's name of the meaning (Bezeichnung).</summary>
        public string Description { get; set; } = "";
        /// <summary>"Bezeichnung; Fachbedeutung", as the lists show it.</summary>
        public string Name { get; set; } = "";
        public string Comparer { get; set; } = "";
        public string Value1 { get; set; } = "";
        public string Value2 { get; set; } = "";
        public string Value3 { get; set; } = "";

        public override string ToString() => Name;
    }
}
