/*
 * Code-behind for the band modifying dialog: it binds the BandModifierModel as DataContext, runs
 * the model's label modification on OK and lets the user pick a sample line group for the model's
 * alignment.
 */
using AutoCAD.Extensions.DatabaseServices;

namespace ProfileViewBandModifier.UI
{
    using System.Windows;
    using System.Windows.Input;
    using AutoCAD.Extensions.UI.Dialogs;
    using global::ProfileViewBandModifier.Helper;
    using global::ProfileViewBandModifier.Model;

    public partial class ModifyDialog : AddinBaseDialog
    {
        private BandModifierModel _Model;
        public ModifyDialog(BandModifierModel model) 
            : base((AutoCAD.Extensions.UI.Runtime.AutoCADAddin)ProfileViewBandModifierAddin.Instance!)
        {
            InitializeComponent();
            DataContext = model;

            _Model = model;

        }

        public override void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            // ModifyLabels runs before the base handler, so the drawing changes only on OK.
            _Model.ModifyLabels();

            base.OnOk(sender, e);
        }

        private void ClickPickSampleLineGroup(object sender, RoutedEventArgs e)
        {
            // MainAlignment stays a default, null id when the model constructor returned early
            // without a label group, and then picking is skipped.
            if (_Model.MainAlignment.IsNull)
            {
                return;
            }

            var sampleLineGroupId = CivilHelper.SelectSampleLineGroup(_Model.MainAlignment);
            if (!sampleLineGroupId.IsNull)
            {
                // Only a non-null pick replaces SampleLineGroupId, which rebuilds GroupData;
                // cancelling keeps the previous group.
                _Model.SampleLineGroupId = sampleLineGroupId;
            }
        }
    }
}
