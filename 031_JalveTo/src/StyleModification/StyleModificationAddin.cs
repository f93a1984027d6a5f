/*
 * An AutoCAD addin that registers the ChangeSeparator command along with a ribbon button. The
 * command builds a model from saved settings and shows it in a modal dialog. On confirmation it
 * applies the chosen decimal type and digit grouping through DecimalSeperator.Execute, then saves
 * both choices as enum names for the next run.
 */
using AutoCAD.Extensions.UI.Runtime;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices.Core;
using System.Windows.Input;
using StyleModification.Model;
using StyleModification.UI;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using Autodesk.AutoCAD.Colors;
using Color = Autodesk.AutoCAD.Colors.Color;
using Autodesk.AutoCAD.Geometry;

namespace StyleModification
{
    public class StyleModificationAddin : AutoCADAddin
    {
        public static StyleModificationAddin Instance { get; private set; }

        public StyleModificationAddin() : base(typeof(StyleModificationAddin))
        {
            // The dialog passes this static instance to its base, so the addin has to be
            // constructed before any dialog is created.
            Instance = this;
        }

        [RibbonButtonFromResource(typeof(Properties.Resources), TextKey = "Separator", ToolTipKey = "DecimalSeperator", LargeImageKey = "CK_Mod_Icon_32")]
        [CommandMethod("ChangeSeparator")]
        public void LabelDecimalSeperator()
        {
            DecimalSeperatorModel Model = new DecimalSeperatorModel();
            DecimalSeperatorDialog Dialog = new DecimalSeperatorDialog(Model);
            // The dialog writes to the same model instance through bindings; cancelling leaves
            // both the drawing and the settings untouched.
            if (Application.ShowModalWindow(Dialog).Value)
            {
                // The wait cursor covers the execute-and-save step and is reset to the arrow
                // afterward.
                Mouse.OverrideCursor = Cursors.Wait;
                DecimalSeperator.Execute(Model.SelectedTypeDecimal, Model.SelectedTypeDigitalGrouping);
                // Settings are written only after Execute returns, and they are stored as names
                // that the model's Enum.Parse reads back.
                Properties.Settings.Default.DecimalSeperator = Model.SelectedTypeDecimal.ToString();
                Properties.Settings.Default.DigitalGrouping = Model.SelectedTypeDigitalGrouping.ToString();
                Properties.Settings.Default.Save();
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }
    }
}
