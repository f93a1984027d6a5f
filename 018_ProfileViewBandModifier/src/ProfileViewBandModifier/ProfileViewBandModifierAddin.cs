/*
 * Registers the add-in's two commands, each also placed on the ribbon with text, tooltip and icon
 * taken from the resources. Each command builds its model, passes it to a modal dialog and lets
 * that dialog's OK handler make the drawing changes; the command itself does nothing after the
 * dialog closes. Work runs inside the current document's HandleException wrapper, so exceptions
 * thrown while building the model or showing the dialog pass through that handler.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using System;

namespace ProfileViewBandModifier
{
    using System;
    using AutoCAD.Extensions.ApplicationServices;
    using AutoCAD.Extensions.DatabaseServices;
    using AutoCAD.Extensions.Geometry;
    using AutoCAD.Extensions.UI.Runtime;
    using AutoCAD.Extensions.UI.Dialogs;
    using Autodesk.AutoCAD.ApplicationServices.Core;
    using Autodesk.AutoCAD.Runtime;
    using Autodesk.AutoCAD.Windows;
    using Model;
    using UI;

    public class ProfileViewBandModifierAddin : AutoCADAddin
    {
        /// <summary>
        /// Set by the constructor to the most recently created add-in; both dialogs read it for
        /// their base class constructor.
        /// </summary>
        public static ProfileViewBandModifierAddin? Instance;
        public ProfileViewBandModifierAddin()
                    : base(typeof(ProfileViewBandModifierAddin))
        {
            Instance = this;
        }

        [RibbonButtonFromResource(typeof(Properties.Resources), Size = Autodesk.Windows.RibbonItemSize.Standard, Orientation = System.Windows.Controls.Orientation.Horizontal, TextKey = nameof(Properties.Resources.Apply), ToolTipKey = nameof(Properties.Resources.ApplyProperties), SmallImageKey = nameof(Properties.Resources.ApplyPropertiesSmall))]
        [CommandMethod("AssignPropertiesToSampleLines")]
        public void AssignPropertiesToSampleLines()
        {
            Document? doc = Application.DocumentManager.CurrentDocument;
            doc.HandleException(new Action(() =>
            {
                ApplyPropertiesModel model = new ApplyPropertiesModel();
                ApplyPropertyDialog dialog = new ApplyPropertyDialog(model);
                // ShowModalWindow returns a nullable bool; its Value is taken as the dialog
                // result, true only when the dialog was confirmed.
                bool ok = Application.ShowModalWindow(dialog).Value;
                // Cancel and OK end the same way here, since confirmed changes were already
                // written in the dialog's OnOk.
                if (!ok)
                {
                    return;
                }
            }));
        }
        [RibbonButtonFromResource(typeof(Properties.Resources), Size = Autodesk.Windows.RibbonItemSize.Standard, Orientation = System.Windows.Controls.Orientation.Horizontal, TextKey = nameof(Properties.Resources.Modify), ToolTipKey = "SelectSectionLabelGroup", SmallImageKey = nameof(Properties.Resources.UpdateBandSmall))]
        [CommandMethod("AddPropertiesToProfileView")]
        public void AddPropertiesToProfileView()
        {
            Document? doc = Application.DocumentManager.CurrentDocument;
            doc.HandleException(new Action(() =>
            {
                // The model's constructor prompts for a band label group before the dialog
                // appears.
                BandModifierModel model = new BandModifierModel();
                ModifyDialog dialog = new ModifyDialog(model);
                bool ok = Application.ShowModalWindow(dialog).Value;
                if (!ok)
                {
                    return;
                }
            }));
        }
    }
}
