namespace AutoCAD.Extensions.UI.Controls
{
    /// <summary>
    /// Name and colour of the layer last read.
    /// </summary>
    public partial class SelectedLayer
    {
        public string LayerName { get; private set; }

        public System.Windows.Media.Color LayerColor { get; private set; }
    }
}
