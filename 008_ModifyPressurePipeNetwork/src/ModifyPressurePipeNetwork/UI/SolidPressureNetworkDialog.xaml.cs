/*
 * Code-behind for the solid dialog; all behaviour comes from XAML bindings to the
 * SolidPressureNetworkModel set as DataContext.
 */
using AutoCAD.Extensions.UI.Dialogs;
using ModifyPressurePipeNetwork.Model;


namespace ModifyPressurePipeNetwork.UI
{
    /// <summary>
    /// Interaction logic for SolidPressureNetworkDialog.xaml
    /// </summary>
    public partial class SolidPressureNetworkDialog : AddinBaseDialog
    {
        public SolidPressureNetworkDialog(SolidPressureNetworkModel model) : base(ModifyPressurePipeNetworkAddin.Instance)
        {
            InitializeComponent();
            DataContext = model;
        }

    }
}
