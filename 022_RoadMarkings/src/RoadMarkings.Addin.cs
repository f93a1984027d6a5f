/*
 * Registers six AutoCAD commands, each paired with a ribbon button whose text and large icon come
 * from the resources. Every command runs inside the current document's HandleException wrapper, so
 * a job's constructor does all its work and the created object is not kept.
 */
using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.UI.Runtime;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;

using RoadMarkings.Properties;

namespace RoadMarkings;

/// <summary>
/// Add-in entry class: one ribbon button and command per job (the ribbon icons of the resources); each job runs by
/// constructing its object.
/// </summary>
public class RoadMarkings : AutoCADAddin
{
    /// <summary>
    /// Set by the constructor so other code can reach the add-in; the dialog passes it to its base
    /// class. It holds the most recently constructed instance and is null until then.
    /// </summary>
    public static RoadMarkings Instance;

    /// <summary>
    /// The base class receives the add-in's own type; instance members such as the ribbon button
    /// attributes belong to that type.
    /// </summary>
    public RoadMarkings() : base(typeof(RoadMarkings))
    {
        Instance = this;
    }

    [RibbonButtonFromResource(typeof(Resources), TextKey = nameof(Resources.RibbonTextLaengs), LargeImageKey = "Strassenmarkierung_Erzeugen_Laengs_32u16")]
    [CommandMethod("RoadMarkings")]
    public void CreateLaengs() => Application.DocumentManager.CurrentDocument.HandleException(() => new CreateRoadMarkings());

    [RibbonButtonFromResource(typeof(Resources), TextKey = nameof(Resources.RibbonTextQuer), LargeImageKey = "Strassenmarkierung_Erzeugen_Quer_32u16")]
    [CommandMethod("RoadCrossmark")]
    public void CreateQuer() => Application.DocumentManager.CurrentDocument.HandleException(() => new CreateRoadCrossmark());

    [RibbonButtonFromResource(typeof(Resources), TextKey = nameof(Resources.Pictogram), LargeImageKey = "Strassenmarkierung_Erzeugen_Picto_32u16")]
    [CommandMethod("RoadPictogram")]
    public void CreatePicto() => Application.DocumentManager.CurrentDocument.HandleException(() => new CreateRoadPictogram());

    [RibbonButtonFromResource(typeof(Resources), TextKey = nameof(Resources.Block3D), LargeImageKey = "Strassenmarkierung___3D_32u16")]
    [CommandMethod("RoadMarkings3D")]
    public void Create3D() => Application.DocumentManager.CurrentDocument.HandleException(() => new CreateRoadMarkings3D());

    [RibbonButtonFromResource(typeof(Resources), TextKey = nameof(Resources.Stueckliste), LargeImageKey = "Strassenmarkierung___Stueckliste_32u16")]
    [CommandMethod("RoadMarkingsPartsList")]
    public void PartsList() => Application.DocumentManager.CurrentDocument.HandleException(() => new CreateRoadMarkingsPartsList());

    /// <summary>
    /// Unlike the five creation commands, this one constructs the settings object with a true
    /// argument rather than a creation job.
    /// </summary>
    [RibbonButtonFromResource(typeof(Resources), TextKey = nameof(Resources.Einstellungen), LargeImageKey = "Strassenmarkierung___Einstellungen_32u16")]
    [CommandMethod("RoadMarkingsFile")]
    public void Settings() => Application.DocumentManager.CurrentDocument.HandleException(() => new RoadMarkingsFile(true));
}
