/*
 * Registers three AutoCAD commands that create, delete and change a central island, each also
 * shown as a ribbon button whose text, tooltip and icon come from resource keys. Each command
 * wraps its work in HandleException for the current document. Create and change both construct
 * CreateCentralIsland and differ only in its boolean argument, while delete builds a DeleteIsland
 * and then calls DeleteEntities.
 */
using AutoCAD.Extensions.UI.Runtime;
using Autodesk.Windows;
using AutoCAD.Extensions.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
namespace CentralIsland
{
    public class CentralIslandCommands : AutoCADAddin
    {
        /// <summary>
        /// Set by the instance constructor, so it stays null until an instance exists and then
        /// holds the most recently constructed one.
        /// </summary>
        public static CentralIslandCommands Instance;
        static CentralIslandCommands()
        {

        }
        public override void Initialize()
        {
            // Only defers to the base class; Terminate adds nothing either.
            base.Initialize();
        }
        public override void Terminate()
        {
        }
        public CentralIslandCommands() : base(typeof(CentralIslandCommands))
        {
            Instance = this;
        }

        [RibbonButtonFromResource(typeof(Properties.Resources), Size = RibbonItemSize.Standard, Orientation = System.Windows.Controls.Orientation.Horizontal, TextKey = "CreateText", ToolTipKey = "CreateTooltip", SmallImageKey = "Mittelinsel_erzeugen_32u16")]
        [Autodesk.AutoCAD.Runtime.CommandMethod("CreateCentralIsland")]
        public void CreateCentralIsland()
        {
            AutoCAD.Extensions.ApplicationServices.DocumentExtensions.HandleException(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument, () =>
            {
                // The new object is discarded right away, so the command relies on what the
                // constructor itself does.
                new CreateCentralIsland(true);

            });
        }

        [RibbonButtonFromResource(typeof(Properties.Resources), Size = RibbonItemSize.Standard, Orientation = System.Windows.Controls.Orientation.Horizontal, TextKey = "DeleteText", ToolTipKey = "DeleteTooltip", SmallImageKey = "Mittelinsel_loeschen_32u16")]
        [Autodesk.AutoCAD.Runtime.CommandMethod("DeleteIsland")]
        public void DeleteIsland()
        {
            AutoCAD.Extensions.ApplicationServices.DocumentExtensions.HandleException(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument, () =>
            { 
                DeleteIsland deleteIsland = new DeleteIsland();
                deleteIsland.DeleteEntities();

            });
        }

        [RibbonButtonFromResource(typeof(Properties.Resources), Size = RibbonItemSize.Standard, Orientation = System.Windows.Controls.Orientation.Horizontal, TextKey = "ChangeText", ToolTipKey = "DeleteTooltip", SmallImageKey = "Mittelinsel_aktualisieren_32u16")]
        [Autodesk.AutoCAD.Runtime.CommandMethod("ChangeIsland")]
        public void ChangeIsland()
        {
            AutoCAD.Extensions.ApplicationServices.DocumentExtensions.HandleException(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument, () =>
            {
                // Uses the same class as CreateCentralIsland, passing false instead of true.
                new CreateCentralIsland(false);

            });
        }

        /// <summary>
        /// Evaluated again on every read: the folder holding the assembly that defines the
        /// CentralIsland type.
        /// </summary>
        public static System.IO.DirectoryInfo InstallDir => new System.IO.FileInfo(typeof(CentralIsland).Assembly.Location).Directory;
    }
}
