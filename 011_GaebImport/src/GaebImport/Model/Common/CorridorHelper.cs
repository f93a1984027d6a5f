// Ignore Spelling: Subassembly , Subassemblies

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.Settings;
using GaebImport.Model.ViewModels;
using GaebNamespace;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using C3D = AutoCAD.Extensions.Civil.DatabaseServices;

namespace GaebImport.Model.Common;

public partial class CorridorHelper
{
    /// <summary>
    /// Opens the subassembly in the caller's transaction, so `ta` must still be active. A sided
    /// subassembly gets its side appended with a hyphen; for example, a subassembly named "Lane" on
    /// the Left side becomes "Lane-Left", while an unsided one keeps its bare name.
    /// </summary>
    private static string GetSubAssemblyNameByID(Transaction ta, ObjectId SubAssemblyId)
    {
        var subAssembly = (Subassembly)ta.GetObject(SubAssemblyId, OpenMode.ForRead);
        if (subAssembly.HasSide)
            return subAssembly.Name + "-" + subAssembly.Side.ToString();
        else
            return subAssembly.Name;
    }

    /// <summary>
    /// Builds one outline tree per hosting corridor, nested as corridor, baseline, region,
    /// assembly, subassembly, shape code, link code and point code. It stores the trees on
    /// `ParentItem.CorridorTreeOutlines` and then fills the item categories according to the chosen
    /// sort mode. Each object is read with its first corridor code only.
    /// </summary>
    public void GetCorridorItemCategories(ItemViewModel ParentItem)
    {
        var corridorObjects = new List<CorridorObject>();
        // `ParentItem.CorridorSortBy` is nullable, so HostingItem is the sort mode whenever the
        // item carries none.
        var sorting = CorridorSortBy.HostingItem;
        if (ParentItem.CorridorSortBy != null)
            sorting = (CorridorSortBy)ParentItem.CorridorSortBy;
        foreach (var corridorId in ParentItem.HostingObjects)
        {
            // The document lock and the transaction are opened and released once per corridor, so
            // each corridor's objects are read inside their own transaction.
            using (LocalDoc.LockDocument())
            using (var ta = LocalDb.TransactionManager.StartTransaction())
            {
                var corridor = (Corridor)ta.GetObject(corridorId, OpenMode.ForRead);
                CorridorObject corridorObject = new CorridorObject()
                {
                    Name = corridor.Name,
                    PropertyType = CorridorPropertyType.Corridor,
                    Visibility1 = Visibility.Collapsed
                };
                foreach (var baseLine in corridor.Baselines)
                {
                    CorridorObject baseLineObject = new CorridorObject(corridorObject)
                    {
                        Name = baseLine.Name,
                        PropertyType = CorridorPropertyType.BaseLine,
                        Visibility1 = Visibility.Collapsed
                    };
                    foreach (var region in baseLine.BaselineRegions)
                    {
                        CorridorObject regionObject = new CorridorObject(baseLineObject)
                        {
                            Name = region.Name,
                            PropertyType = CorridorPropertyType.Region,
                            Visibility1 = Visibility.Collapsed
                        };
                        // Grouping by `AssemblyId` lists an assembly applied at many stations only
                        // once. For example, assembly A applied at 20 stations and B at 5 gives
                        // two assembly nodes. Only the first applied instance of each group
                        // supplies the subassemblies.
                        foreach (var grp in region.AppliedAssemblies.GroupBy(a => a.AssemblyId))
                        {
                            AppliedAssembly appliedAssembly = grp.First();
                            CorridorObject assemblyObject = new CorridorObject()
                            {
                                Name = GetAssemblyNameByID(ta, appliedAssembly.AssemblyId),
                                PropertyType = CorridorPropertyType.Assembly,
                                Visibility1 = Visibility.Collapsed,
                                ObjectHandle = appliedAssembly.AssemblyId.Handle
                            };
                            foreach (var appliedSubassembly in appliedAssembly.GetAppliedSubassemblies())
                            {
                                CorridorObject subassemblyObject = new CorridorObject()
                                {
                                    Name = GetSubAssemblyNameByID(ta, appliedSubassembly.SubassemblyId),
                                    PropertyType = CorridorPropertyType.Subassembly,
                                    ObjectHandle = appliedSubassembly.SubassemblyId.Handle
                                };
                                // A shape whose code list is empty is skipped entirely, together
                                // with its links and points. Codeless links and points below a
                                // coded shape are kept.
                                foreach (CalculatedShape calculatedShape in appliedSubassembly.Shapes)
                                {
                                    if (calculatedShape.CorridorCodes.FirstOrDefault() != null)
                                    {
                                        //Handle existing code names
                                        CorridorObject shapeCodeObject = new CorridorObject()
                                        {
                                            Name = calculatedShape.CorridorCodes.First().ToString(),
                                            PropertyType = CorridorPropertyType.ShapeCode,
                                            IsExpanded = false
                                        };
                                        foreach (CalculatedLink calculatedLink in calculatedShape.CalculatedLinks)
                                        {
                                            CorridorObject linkCodeObject = new CorridorObject()
                                            {
                                                Name = calculatedLink.CorridorCodes.FirstOrDefault() != null ?
                                                calculatedLink.CorridorCodes.FirstOrDefault().ToString() : "",
                                                PropertyType = CorridorPropertyType.LineCode,
                                                IsExpanded = false
                                            };
                                            foreach (CalculatedPoint calculatedPoint in calculatedLink.CalculatedPoints)
                                            {
                                                CorridorObject pointCodeObject = new CorridorObject()
                                                {
                                                    Name = calculatedPoint.CorridorCodes.FirstOrDefault() != null ?
                                                    calculatedPoint.CorridorCodes.FirstOrDefault().ToString() : "",
                                                    PropertyType = CorridorPropertyType.PointCode,
                                                    IsExpanded = false
                                                };
                                                linkCodeObject.ChildObjects.Add(pointCodeObject);
                                            }
                                            shapeCodeObject.ChildObjects.Add(linkCodeObject);
                                        }
                                        subassemblyObject.ChildObjects.Add(shapeCodeObject);
                                    }
                                }
                                assemblyObject.ChildObjects.Add(subassemblyObject);
                            }
                            regionObject.ChildObjects.Add(assemblyObject);
                        }
                        baseLineObject.ChildObjects.Add(regionObject);
                    }
                    corridorObject.ChildObjects.Add(baseLineObject);
                }
                corridorObjects.Add(corridorObject);
            }
        }
        // The trees are assigned before the switch, so they are set whatever the sort mode.
        ParentItem.CorridorTreeOutlines = corridorObjects;
        switch (sorting)
        {
            case CorridorSortBy.HostingItem:
                // Takes the categories of the parent category unchanged. If the item has no parent
                // category, the result is null.
                ParentItem.ItemCategories = ParentItem._parentCategory?.Categories;
                break;

            // The Lage and Höhe modes hand the same `ParentItem` to their own helper, which sets
            // the categories by its own rules.
            case CorridorSortBy.Lage:
                CorridorLage corridorlage = new CorridorLage();
                corridorlage.GetCorridorItemCategories(ParentItem);
                break;

            case CorridorSortBy.Höhe:
                CorridorHeight corridorheight = new CorridorHeight();
                corridorheight.GetCorridorItemCategories(ParentItem);
                break;

            // Any other sort value leaves `ItemCategories` as it was.
            default:
                break;
        }
    }
}
