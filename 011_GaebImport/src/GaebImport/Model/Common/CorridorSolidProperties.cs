/*
 * Reads a corridor-generated 3D solid into a flat record of corridor names, stations and
 * subassembly handle. The solid's layer name becomes the subassembly name. Each property on each
 * attached property set is then matched by exact name against fixed alias sets, which hold
 * English, German and "cpi"-prefixed spellings. A match fills the corresponding public string
 * field. Everything is read inside one read-only transaction on `LocalDb`.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Aec.PropertyData.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GaebImport.Model.Common;

public partial class CorridorSolidProperties()
{
    public string AssemblyName;
    public string BaselineName;
    public string CodeName;
    public string CorridorName;
    public string RegionName;
    public string SubassemblyName;
    public string StartStation;
    public string EndStation;
    public string SubassemblyHandle;

    /// <summary>
    /// Alias sets use the default ordinal, case-sensitive comparer, so a property must match an
    /// alias exactly. For example, "Querschnittname" fills AssemblyName, but "querschnittname"
    /// fills nothing.
    /// </summary>
    private static HashSet<string> AssemblyStr = new HashSet<string>() { "AssemblyName", "Querschnittname", "cpiAssemblyName" };
    private static HashSet<string> BaselineStr = new HashSet<string>() { "BaselineName", "Basislinienname", "cpiBaselineName" };
    private static HashSet<string> CodeStr = new HashSet<string>() { "CodeName", "Codename" };
    private static HashSet<string> CorridorStr = new HashSet<string>() { "CorridorName", "3DProfilkörpername" };
    private static HashSet<string> RegionStr = new HashSet<string>() { "RegionName", "Bereichsname" };
    private static HashSet<string> StartStationStr = new HashSet<string>() { "StartStation", "Anfangsstation", "cpiStartStation" };
    private static HashSet<string> EndStationStr = new HashSet<string>() { "EndStation", "Endstation", "cpiEndStation" };
    private static HashSet<string> SubAssemblyHandleStr = new HashSet<string>() { "SubassemblyHandle", "cpiSubassemblyHandle", "Querschnittsbestandteil-Referenz" };

    /// <summary>
    /// Returns a new instance rather than filling `this`. Any field whose alias never appears stays
    /// null.
    /// </summary>
    public CorridorSolidProperties GetProperties(ObjectId solidId)
    {
        CorridorSolidProperties solidProperties = new CorridorSolidProperties();
        using (var ta = LocalDb.TransactionManager.StartTransaction())
        {
            // `ObjectId.GetObject` uses the top transaction, which is the one just started. The id
            // must refer to a `Solid3d`, because otherwise `solid` is null and the layer read
            // fails.
            var solid = solidId.GetObject(OpenMode.ForRead) as Solid3d;

            // The layer name is taken as the subassembly name.
            solidProperties.SubassemblyName = solid.Layer;

            //get corridor info from solid
            PropertyDataServices.GetPropertySets(solid);
            // Property sets are scanned in the order returned. If an alias occurs in several sets,
            // the value from the later set overwrites the earlier one.
            foreach (var propertySetId in PropertyDataServices.GetPropertySets(solid))
            {
                var propertySet = ta.GetObject(propertySetId, OpenMode.ForRead) as PropertySet;
                var propertySetDefinition = ta.GetObject(propertySet.PropertySetDefinition, OpenMode.ForRead) as PropertySetDefinition;

                foreach (var definition in propertySetDefinition.Definitions)
                {
                    var id = propertySet.PropertyNameToId(definition.Name);
                    var value = propertySet.GetAt(id);
                    // The else-if chain assigns each property to at most one field. Every matched
                    // value must be a string, because the direct cast throws
                    // `InvalidCastException` on any other boxed type.
                    if (CorridorStr.Contains(definition.Name))
                    {
                        solidProperties.CorridorName = (string)value;
                    }
                    else if (BaselineStr.Contains(definition.Name))
                    {
                        solidProperties.BaselineName = (string)value;
                    }
                    else if (RegionStr.Contains(definition.Name))
                    {
                        solidProperties.RegionName = (string)value;
                    }
                    else if (AssemblyStr.Contains(definition.Name))
                    {
                        solidProperties.AssemblyName = (string)value;
                    }
                    else if (CodeStr.Contains(definition.Name))
                    {
                        solidProperties.CodeName = (string)value;
                    }
                    else if (StartStationStr.Contains(definition.Name))
                    {
                        // Stations are kept as the stored string, not parsed into numbers.
                        solidProperties.StartStation = (string)value;
                    }
                    else if (EndStationStr.Contains(definition.Name))
                    {
                        solidProperties.EndStation = (string)value;
                    }
                    else if (SubAssemblyHandleStr.Contains(definition.Name))
                    {
                        solidProperties.SubassemblyHandle = (string)value;
                    }
                }
            }
        }

        return solidProperties;
    }
}
