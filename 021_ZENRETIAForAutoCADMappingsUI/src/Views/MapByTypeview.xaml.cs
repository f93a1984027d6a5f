using System.Windows.Controls;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.Views;

/// <summary>
/// Interaction logic for MapByTypeview.xaml
/// </summary>
public partial class MapByTypeview : UserControl {
    /// <summary>
    /// Loads the XAML-defined layout.
    /// </summary>
    public MapByTypeview() {
        InitializeComponent();
    }
}
