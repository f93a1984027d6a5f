using System.Windows.Controls;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.Views;

/// <summary>
/// Interaction logic for MapByPropertyView.xaml
/// </summary>
public partial class MapByPropertyView : UserControl {
    /// <summary>
    /// Loads the XAML-defined layout.
    /// </summary>
    public MapByPropertyView() {
        InitializeComponent();
    }
}
