/*
 * Code-behind for the separator dialog: it hands the addin instance to the base dialog and binds
 * the view to the model that the command passes in.
 */
using AutoCAD.Extensions.Civil.ApplicationServices;
using AutoCAD.Extensions.UI.Dialogs;
using AutoCAD.Extensions.UI.Runtime;
using JalveTo.WPF.Utilities;
using StyleModification.Properties;
using StyleModification.Model;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.Settings;

namespace StyleModification.UI
{
    /// <summary>
    /// Interaction logic for DecimalSeperatorDialog.xaml
    /// </summary>
    public partial class DecimalSeperatorDialog : AddinBaseDialog
    {
        private DecimalSeperatorModel _model;
        public DecimalSeperatorDialog(DecimalSeperatorModel Model) : base((AutoCADAddin)StyleModificationAddin.Instance)
        {
            Country country = ApplicationExtensions.Country;
            new EnumerationExtension(typeof(DecimalTypes));
            InitializeComponent();
            // DataContext is set after InitializeComponent, so the XAML bindings resolve against
            // this model.
            DataContext = Model;
            // This is the same object the command reads after the dialog closes, so the selections
            // made here are the ones that get applied.
            _model = Model;
        }
    }
}
