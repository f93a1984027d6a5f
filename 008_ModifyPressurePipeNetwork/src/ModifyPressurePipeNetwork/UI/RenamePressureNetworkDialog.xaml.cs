/*
 * Code-behind for the rename dialog, which binds to a RenamePressureNetworkModel and lets the user
 * edit three naming templates, one for each part type. Each button opens TemplateEditorWindow on a
 * new TemplateModel built from the current template. The model's template is updated, with the
 * matching PressurePartType, only when the editor does not return false. The three handlers differ
 * only in which template and part type they use.
 */
using AutoCAD.Extensions.UI.Dialogs;
using Autodesk.AutoCAD.ApplicationServices.Core;
using ModifyPressurePipeNetwork.Model;
using System.Windows;

namespace ModifyPressurePipeNetwork.UI
{
    /// <summary>
    /// Interaction logic for RenamePressureNetworkDialog.xaml
    /// </summary>
    public partial class RenamePressureNetworkDialog : AddinBaseDialog
    {
        /// <summary>
        /// This is the same instance as the DataContext. It is kept typed so the handlers can reach
        /// the templates without casting.
        /// </summary>
        RenamePressureNetworkModel _Model;
        public RenamePressureNetworkDialog(RenamePressureNetworkModel model) : base(ModifyPressurePipeNetworkAddin.Instance)
        {
            InitializeComponent();
            DataContext = model;
            _Model = model;
        }

        private void ChangePipeTemplate(object sender, RoutedEventArgs e)
        {
            var copy = new TemplateModel(_Model.PipeTemplate);
            var window = new TemplateEditorWindow(copy);

            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(window);

            // Only an explicit false returns early. Any other result goes on to write the edited
            // template back.
            if (window.DialogResult == false)
                return;

            // The edited text from the copy is passed to Update together with the part type, so
            // the stored template is updated in place rather than replaced.
            _Model.PipeTemplate.Update(copy.Template, PressurePartType.Pipe);
        }

        private void ChangeFittingTemplate(object sender, RoutedEventArgs e)
        {
            var copy = new TemplateModel(_Model.FittingsTemplate);
            var window = new TemplateEditorWindow(copy);

            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(window);

            if (window.DialogResult == false)
                return;

            // The fittings template is updated with the Fitting part type.
            _Model.FittingsTemplate.Update(copy.Template, PressurePartType.Fitting);
        }

        private void ChangeAppurtenanceTemplate(object sender, RoutedEventArgs e)
        {
            var copy = new TemplateModel(_Model.AppurtenancesTemplate);
            var window = new TemplateEditorWindow(copy);

            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(window);

            if (window.DialogResult == false)
                return;

            // The appurtenances template is updated with the Appurtenance part type.
            _Model.AppurtenancesTemplate.Update(copy.Template, PressurePartType.Appurtenance);
        }
    }
}
