using Autodesk.AutoCAD.Runtime;
using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.UI.Runtime;
using Autodesk.AutoCAD.ApplicationServices.Core;

namespace TELNERIO.StructureSketch
{
    /// <summary>
    /// Top level class. Defines the Ribbon Buttons.
    /// </summary>
    public class StructureSketch : AutoCADAddin
    {
        /// <summary>
        /// Set by the constructor so that other classes, such as the dialog's base call, can reach
        /// the add-in without a reference passed in.
        /// </summary>
        public static StructureSketch Instance;

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Terminate()
        {
        }

        
        /// <summary>
        /// Passes its own type to the base, which reads the ribbon button attributes declared on
        /// this class.
        /// </summary>
        public StructureSketch() : base(typeof(StructureSketch))
        {
            Instance = this;
        }


        /// <summary>
        /// Creates views for the selected Structures, with the corresponding side, length and height information.
        /// </summary>
        [RibbonButtonFromResource(typeof(RibbonResources), 
            TextKey = nameof(RibbonResources.CreateText),
            ToolTipKey = nameof(RibbonResources.CreateTooltip),
            LargeImageKey = "Schachtskizzen_erstellen_32_HuD")]
        [CommandMethod("StructureDetails")]
        public void SchachtSkizze()
        {
            // The work runs in the constructor of CreateStructureSketch; HandleException wraps it
            // so a failure in the command is routed through the document rather than escaping the
            // command method.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument.HandleException(() =>  new CreateStructureSketch() );
        }


        /// <summary>
        /// Command to move the structure labels/attributes during a drag session
        /// </summary>
        [RibbonButtonFromResource(typeof(RibbonResources), 
            TextKey = nameof(RibbonResources.MoveText), 
            ToolTipKey = nameof(RibbonResources.MoveTooltip), 
            LargeImageKey = "Beschriftung_verschieben_32_HuD")]
        [CommandMethod("StructureDetailsMoveLabel")]
        public void AttributeVerschieben()
        {
            // As with the sketch command, the drag session (MoveStructureText.AllAttributeMove) runs
            // inside the document's exception handling.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument.HandleException(() => new MoveStructureText().AllAttributeMove());
        }
    }

 
}
