/*
 * An AutoCAD add-in built on the AutoCADAddin base. It offers a help command that is also placed
 * on the ribbon, and a command-line prompt that turns the user's keyword choice into a Civil 3D
 * alignment update mode.
 */
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI;
using AutoCAD.Extensions.UI.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Windows;
using System.Windows;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace RoadWidening
{
    public class RoadWideningAddin : AutoCADAddin
    {
        public RoadWideningAddin() : base(typeof(RoadWideningAddin))
        {
        }

        /// <summary>
        /// Asks at the command line for one of the two keywords; the prompt text asks for the
        /// update mode of new edge alignments.
        /// </summary>
        private Autodesk.Civil.AlignmentUpdateModeType? getAlignmentUpdateMode()
        {
            var promptKeyworrOptions = new PromptKeywordOptions("Bitte Update Modus für neue Randachsen wählen!");
            promptKeyworrOptions.Keywords.Add("Statisch");
            promptKeyworrOptions.Keywords.Add("Dynamisch");

            var response = AcadApp.DocumentManager.CurrentDocument.Editor.GetKeywords(promptKeyworrOptions);
            // A cancelled or otherwise unsuccessful prompt skips this branch and yields null.
            if (response.Status == PromptStatus.OK)
            {
                // Any accepted answer other than exactly "Statisch" maps to Dynamic.
                if (response.StringResult == "Statisch")
                    return Autodesk.Civil.AlignmentUpdateModeType.Static;
                else
                    return Autodesk.Civil.AlignmentUpdateModeType.Dynamic;
            }

            return null;
        }

        #region Ribbon_Buttons

        /// <summary>
        /// The button's text, tooltip and image are read by key from the project resources, and the
        /// button sits in the slide-out part of its panel. CommandMethod registers the same name as
        /// a typed command.
        /// </summary>
        [RibbonButtonFromResource(typeof(Properties.Resources), Size = RibbonItemSize.Standard,
            Orientation = System.Windows.Controls.Orientation.Vertical, TextKey = "Hilfe", ToolTipKey = "Hilfe",
            SmallImageKey = "Fahrbahnerweiterung_32_Hilfe", InSlideOut = true), CommandMethod("C3DOffsetAlignmentHelp")]
        public void C3DOffsetAlignmentHelp()
        {
            ShowHelp();
        }
        #endregion
    }
}
