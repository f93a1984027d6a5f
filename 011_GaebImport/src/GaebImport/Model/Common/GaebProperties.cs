/*
 * Holds the string data attached to an object for one GAEB item. Item fields are copied from an
 * `ItemViewModel`. Corridor fields carry the `CorridorProperty` marker, so reflection with
 * `IsCorridorProperty` can tell them apart from the item fields, which have no marker.
 */
using GaebImport.Model.ViewModels;

namespace GaebImport.Model.Common;

public class GaebProperties
{
    [CorridorProperty]
    public string BelongsTo { get; set; }
    [CorridorProperty]
    public string AssemblyName { get; set; }
    [CorridorProperty]
    public string SubAssemblyName { get; set; }
    [CorridorProperty]
    public string AssemblyHandle { get; set; }
    [CorridorProperty]
    public string SubAssemblyHandle { get; set; }
    [CorridorProperty]
    public string ShapeCode { get; set; }
    [CorridorProperty]
    public string LinkCode { get; set; }
    [CorridorProperty]
    public string PointCode { get; set; }

    public string ItemCtgy { get; set; }
    public string ItemID { get; set; }
    public string ItemRNoPart { get; set; }
    public string ItemQU { get; set; }
    public string ItemPosition { get; set; }
    public string ItemOutLineText { get; set; }
    public string GaebProjectName { get; set; }
    public string ConstructionPhase { get; set; }

    public GaebProperties()
    {
    }

    /// <summary>
    /// Copies the item fields first and then the corridor arguments. Corridor values not supplied
    /// default to empty strings rather than null.
    /// </summary>
    public GaebProperties(ItemViewModel model, string belongsTo = "",
    string assemblyName = "", string subassemblyName = "",
    string assemblyHandle = "", string subassemblyHandle = "",
    string shapeCode = "", string linkCode = "",
    string pointCode = "")
    {
        SetNormalProperties(model);
        BelongsTo = belongsTo;
        AssemblyName = assemblyName;
        SubAssemblyName = subassemblyName;
        ShapeCode = shapeCode;
        LinkCode = linkCode;
        PointCode = pointCode;
        AssemblyHandle = assemblyHandle;
        SubAssemblyHandle = subassemblyHandle;
    }

    /// <summary>
    /// Only the category and the phase fall back to an empty string. `model`, `model.GAEB` and
    /// `model.GAEB.PrjInfo` must be non-null, because the other assignments dereference them
    /// directly.
    /// </summary>
    public void SetNormalProperties(ItemViewModel model)
    {
        ItemCtgy = model?._parentCategory?.LabelText ?? "";
        ItemID = model.ID;
        ItemRNoPart = model.RNoPart;
        ItemQU = model.QU;
        ItemPosition = model.Position;
        ItemOutLineText = model.LabelText;
        GaebProjectName = model.GAEB.PrjInfo.NamePrj;
        ConstructionPhase = model?.SelectedPhase ?? "";
    }

    public void SetCorridorProperties()
    {
    }
}
