/*
 * Registers the add-in's AutoCAD commands, and ribbon buttons for four of them, with button text,
 * tooltip and image keys taken from the Resources class. Each command method does no work itself.
 * It passes a lambda to HandleException on the current document. The lambda either builds a worker
 * object or calls a static method. The constructor stores the loaded instance in a static field.
 */
using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.UI.Runtime;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Windows;

using RoadSign.Properties;

using System.Windows.Controls;

namespace RoadSign;

public class RoadSign : AutoCADAddin
{
    /// <summary>
    /// Holds the most recently constructed add-in and stays null until the constructor has run.
    /// </summary>
    public static RoadSign Instance;

    static RoadSign()
    {
        
    }

    public RoadSign() : base(typeof(RoadSign))
    {
        Instance = this;
    }

    
    [RibbonButtonFromResource(typeof(Resources), TextKey = nameof(Resources.CreateText), ToolTipKey = nameof(Resources.CreateTooltip),
        LargeImageKey = "Strasse_erzeugen_32u16", InSlideOut = false) ]
    [CommandMethod("RoadSign")]
    // ReSharper disable once InconsistentNaming
    public void SightDistances()
    {
        // CurrentDocument is read when the command runs, so the work targets whichever drawing is
        // active at that moment.
        Application.DocumentManager.CurrentDocument.HandleException(() => new CreateRoadSign(false, false));
    }

    [RibbonButtonFromResource(typeof(Resources), Size = RibbonItemSize.Standard, Orientation = Orientation.Horizontal,
        TextKey = nameof(Resources.CreateTextEditFile), ToolTipKey = nameof(Resources.CreateTooltipEditFile),
        SmallImageKey = "Strasse_einstellungen_16", InSlideOut = true) ]
    [CommandMethod("RoadSignFile")]
    // ReSharper disable once InconsistentNaming
    public void Sichtweitendatei()
    {
        // Unlike the RoadSign command, this passes true for both constructor flags.
        Application.DocumentManager.CurrentDocument.HandleException(() => new RoadSignFile(true, true));
    }

    [RibbonButtonFromResource(typeof(Resources), Size = RibbonItemSize.Standard, Orientation = Orientation.Horizontal,
        TextKey = nameof(Resources.ChangeBlock), ToolTipKey = nameof(Resources.ChangeBlockToolTip),
        SmallImageKey = "Strasse_3D_16", InSlideOut = true)]
    [CommandMethod("RoadSign3D")]
    public void RoadSign3D()
    {
        Application.DocumentManager.CurrentDocument.HandleException(() => new CreateRoadSign3D());
    }

    [RibbonButtonFromResource(typeof(Resources), Size = RibbonItemSize.Standard, Orientation = Orientation.Horizontal,
        TextKey = nameof(Resources.PartsList), ToolTipKey = nameof(Resources.PartsList),
        SmallImageKey = "Strasse_stueckliste_16", InSlideOut = true) ]
    [CommandMethod("RoadSignPartsList")]

    // ReSharper disable once InconsistentNaming
    public void RoadSignPartsList()
    {
        Application.DocumentManager.CurrentDocument.HandleException(() => new CreatePartsList());
    }
    
    /// <summary>
    /// This command has only a CommandMethod attribute and no ribbon attribute, so it has no button
    /// and is started by its command name.
    /// </summary>
    [CommandMethod("RoadsingPreviewIcon")]
    // ReSharper disable once InconsistentNaming
    public void RoadsingPreviewIcon()
    {
        Application.DocumentManager.CurrentDocument.HandleException(() => RoadSignFile.GenerateBlockView());
    }

    /// <summary>
    /// This override only delegates to the base shutdown.
    /// </summary>
    public override void Terminate()
    {
        base.Terminate();
    }
}
