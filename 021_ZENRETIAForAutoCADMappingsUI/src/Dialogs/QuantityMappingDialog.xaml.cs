using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using ZENRETIA.ForAutoCAD.Mappings.Quantity;
using ZENRETIA.ForAutoCAD.Mappings.UI.ViewModels;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.Dialogs;

/// <summary>
/// Edits the quantity mapping file; Save writes it.
/// </summary>
public partial class QuantityMappingDialog : Window {
    private readonly QuantityMappingDialogViewModel _viewModel;

    public QuantityMappingDialog() {
        InitializeComponent();
        DataContext = _viewModel = new QuantityMappingDialogViewModel {
            MappedTypes = new ObservableCollection<QuantityTypeMappingViewModel>(
                QuantityMappingFile.Read().TypeMappings.Select(mapping => new QuantityTypeMappingViewModel(mapping)))
        };
        TypeToAdd.ItemsSource = AutoCADReflection.ConcreteDBObjects;
    }

    private void Save_Click(object sender, RoutedEventArgs e) {
        new QuantityMappingFile(_viewModel.MappedTypes.Select(mapping => mapping.ToTypeMapping())).Save();
        DialogResult = true;
    }
}
