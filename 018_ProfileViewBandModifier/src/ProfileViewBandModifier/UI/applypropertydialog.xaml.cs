/*
 * Code-behind for the dialog that assigns properties to sample lines; it binds the given model as
 * DataContext and keeps it for the handlers.
 */
using AutoCAD.Extensions.DatabaseServices;

namespace ProfileViewBandModifier.UI
{
    using System.Windows;
    using System.Windows.Input;
    using AutoCAD.Extensions.UI.Dialogs;
    using global::ProfileViewBandModifier.Model;
    using Helper;

    public partial class ApplyPropertyDialog : AddinBaseDialog
    {
        private ApplyPropertiesModel _Model;
        public ApplyPropertyDialog(ApplyPropertiesModel model)
            : base((AutoCAD.Extensions.UI.Runtime.AutoCADAddin)ProfileViewBandModifierAddin.Instance!)
        {
            InitializeComponent();

            _Model = model;

            DataContext = model;
        }
        public override void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            // Writes the changed properties before the base handler runs, so cancelling the dialog
            // writes nothing.
            _Model.ApplyProperties();

            base.OnOk(sender, e);
        }

        private void ClickPickSampleLineGroup(object sender, RoutedEventArgs e)
        {
            // The alignment is passed to the selection prompt; without one the click does nothing.
            if (_Model.MainAlignment.IsNull ) 
            {
                return;
            }

            var sampleLineGroupId = CivilHelper.SelectSampleLineGroup(_Model.MainAlignment);
            // A cancelled pick returns a null id and keeps the current group; a valid pick reloads
            // group data and the sample line list through the model's setters.
            if (!sampleLineGroupId.IsNull)
            {
                _Model.SampleLineGroupId = sampleLineGroupId; 
            }
        }
    }
}
