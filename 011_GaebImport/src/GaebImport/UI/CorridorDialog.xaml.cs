/*
 * Shows a dialog built on the add-in's base dialog, loading its XAML layout and binding it to the
 * supplied corridor view model.
 */
using AutoCAD.Extensions.UI.Dialogs;
using AutoCAD.Extensions.UI.Runtime;
using GaebImport.Model.ViewModels;

namespace GaebImport.UI;

public partial class CorridorDialog : AddinBaseDialog
{
    public CorridorDialog(CorridorViewModel Model) : base(GaebImportAddin.Instance)
    {
        InitializeComponent();
        DataContext = Model;
    }
}
