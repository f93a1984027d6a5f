using System;
using System.Windows;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings;
using ZENRETIA.ForAutoCAD.Mappings.UI.ViewModels;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.Dialogs;

/// <summary>
/// Edits the DIN SPEC mapping file; Save writes it.
/// </summary>
public partial class DinBimCloudMappingDialog : Window {
    private readonly DinspecMappingDialogViewModel _viewModel;

    public DinBimCloudMappingDialog() {
        InitializeComponent();
        DataContext = _viewModel = new DinspecMappingDialogViewModel(DinspecMappingFile.Read().TypeMappings);
        TypeToAdd.ItemsSource = AutoCADReflection.ConcreteDBObjects;
    }

    private void Add_Click(object sender, RoutedEventArgs e) {
        if (TypeToAdd.SelectedItem is Type type) {
            _viewModel.AddTypeMapping(new MapByType { MappedTypeName = type.FullName });
        }
    }

    private void Save_Click(object sender, RoutedEventArgs e) {
        new DinspecMappingFile(_viewModel.GetTypeMappings()).Save();
        DialogResult = true;
    }
}
