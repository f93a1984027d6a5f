/*
 * Registers three AutoCAD commands, each also a ribbon button whose text, tooltip and icon come
 * from Resources. Every command body runs inside DocumentExtensions.HandleException for the
 * current document. Create opens TurningSystemDialog with no model. Change and Delete both
 * construct ChangeDeleteTurningSystem. Its constructor asks the user to pick a turning-system
 * alignment, reloads the model saved on it and opens the same dialog with that model.
 */
using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.UI.Runtime;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Windows;
using System.Windows.Controls;
using TurningSystems.Properties;
using TurningSystems.UI;

namespace TurningSystems;

public class Addin : AutoCADAddin
{
    /// <summary>
    /// Each constructed instance overwrites this, so it holds the most recently created add-in.
    /// </summary>
    public static Addin Instance;
    static Addin ()
    {
    }

    public Addin () : base (typeof (Addin))
    {
        Instance = this;
    }

    [RibbonButtonFromResource(typeof (Resources), Size = RibbonItemSize.Standard, Orientation = Orientation.Horizontal, TextKey = "TxtCreate", ToolTipKey = "TooltipCreate", SmallImageKey = "Wendeanlage_erzeugen_dunkel_32u16")]
    [CommandMethod("CreateTurningSystem")]
    public void CreateTurningSystem ()
    {
        DocumentExtensions.HandleException(Application.DocumentManager.CurrentDocument, () =>
        {
            Application.ShowModalWindow(new TurningSystemDialog(null));
        });
    }

    [RibbonButtonFromResource(typeof (Resources), Size = RibbonItemSize.Standard, Orientation = Orientation.Horizontal, TextKey = "TxtDelete", ToolTipKey = "TooltipDelete", SmallImageKey = "Wendeanlage_loeschen_dunkel_32u16")]
    [CommandMethod("DeleteTurningSystem")]
    public void DeleteTurningSystem ()
    {
        DocumentExtensions.HandleException(Application.DocumentManager.CurrentDocument,
                                           () =>
                                           {
                                               // The constructor does all the work, and the Change
                                               // command makes the identical call, so both commands
                                               // start the same way.
                                               new ChangeDeleteTurningSystem();
                                           });
    }

    [RibbonButtonFromResource(typeof (Resources), Size = RibbonItemSize.Standard, Orientation = Orientation.Horizontal, TextKey = "TxtChange", ToolTipKey = "TooltipChange", SmallImageKey = "Wendeanlage_aktualisieren_dunkel_16u32")]
    [CommandMethod("ChangeTurningSystem")]
    public void ChangeTurningSystem ()
    {
        DocumentExtensions.HandleException(Application.DocumentManager.CurrentDocument,
                                           () =>
                                           {
                                               new ChangeDeleteTurningSystem();
                                           });
    }
}
