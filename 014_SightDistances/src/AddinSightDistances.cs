/*
 * Defines an AutoCAD add-in whose commands start sight band and sight triangle creation, remove
 * all sight triangles, and open a settings dialog. Three of them also get ribbon buttons built
 * from the Resources texts and images. Each command runs its work inside HandleException for the
 * current document. All commands except the removal command call ShowIfInvalidCKMessage first.
 */
using System.IO;

using AutoCAD.Extensions.UI.Runtime;

using Autodesk.AutoCAD.Runtime;

using SightDistances.Properties;

using Windows = System.Windows;

namespace SightDistances
{
  public class AddinSightDistances : AutoCADAddin
  {
    /// <summary>
    /// Assigned by the constructor, so it stays null until the add-in object has been created.
    /// </summary>
    public static AddinSightDistances? Instance;

    public AddinSightDistances() : base(typeof(AddinSightDistances))
    {
      Instance = this;
    }

    [RibbonButtonFromResource(typeof(Resources), Size = Autodesk.Windows.RibbonItemSize.Standard, Orientation = Windows.Controls.Orientation.Horizontal, TextKey = "TxtSDBand", ToolTipKey = "ToolTipCreateSDBand", SmallImageKey = "SWB_erstellen_16", InSlideOut = false)]
    [CommandMethod("SightDistancesBand")]
    public void SightDistancesBand()
    {
      AutoCAD.Extensions.ApplicationServices.DocumentExtensions.HandleException(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument, () =>
      {
        UI.Extensions.ShowIfInvalidCKMessage();
        // The new object is discarded at once, so the command depends only on the work done in the
        // SightBands constructor.
        new SightBands();
      });
    }

    [RibbonButtonFromResource(typeof(Resources), Size = Autodesk.Windows.RibbonItemSize.Standard, Orientation = Windows.Controls.Orientation.Horizontal, TextKey = "TxtSDTriangles", ToolTipKey = "ToolTipCreateSDTriangle", SmallImageKey = "Sichtfelder_erstellen_16", InSlideOut = false)]
    [CommandMethod("SightDistanceTriangles")]
    public void SightDistanceTriangles()
    {
      AutoCAD.Extensions.ApplicationServices.DocumentExtensions.HandleException(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument, () =>
      {
        UI.Extensions.ShowIfInvalidCKMessage();
        new SightTriangles();
      });
    }

    /// <summary>
    /// Unlike the other three commands, this one has no ribbon button attribute.
    /// </summary>
    [CommandMethod("RemoveSightTriangles")]
    public void RemoveSightTriangles()
    {
      AutoCAD.Extensions.ApplicationServices.DocumentExtensions.HandleException(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument, () =>
      {
        // The ShowIfInvalidCKMessage call that the other commands make first is skipped here.
        SightTriangles.RemoveAllSightTriangles();
      });
    }

    [RibbonButtonFromResource(typeof(Resources), Size = Autodesk.Windows.RibbonItemSize.Standard, Orientation = Windows.Controls.Orientation.Horizontal, TextKey = "TxtSettings", ToolTipKey = "ToolTipSDSettings", SmallImageKey = "SWB_einstellungen_16", InSlideOut = false)]
    [CommandMethod("SightDistanceSettings")]
    public void SightDistanceSettings()
    {
      AutoCAD.Extensions.ApplicationServices.DocumentExtensions.HandleException(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument, () =>
      {
        UI.Extensions.ShowIfInvalidCKMessage();
        // A fresh SettingsModel is built on every call, and ShowModalWindow blocks the command
        // until the dialog closes.
        Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(new UI.SettingsDialog(new Model.SettingsModel()));
      });
    }

    /// <summary>
    /// Recomputed on each access from the assembly's file path. Directory can be null, for example
    /// when the path has no parent directory.
    /// </summary>
    public static DirectoryInfo? InstallDir => new FileInfo(typeof(AddinSightDistances).Assembly.Location).Directory;
  }
}
