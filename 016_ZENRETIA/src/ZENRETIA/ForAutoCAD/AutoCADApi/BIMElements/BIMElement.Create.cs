/*
 * Builds a BIMElement from a drawing object. The constructor reads the object's name and DIN SPEC
 * type in one transaction, then hands the web service's detail pricing to UpdateDetailPricing.
 * GetDetailPricing measures the element and its work items through the quantity mappings.
 */
using System.Collections.Generic;
using System.Linq;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec;
using ZENRETIA.ForAutoCAD.Mappings.Quantity;
using ZENRETIA.ForAutoCAD.WebApi;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;

namespace ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;

public partial class BIMElement
{
    private BIMElement(ObjectId objectId, string bimKey, ZENRETIAService zenretiaService, BIMInformation information,
        DinspecMappingFile dinspecMappings, QuantityMappingFile quantityMappings, BimSubElement[] subElements)
        : base(zenretiaService, bimKey, information, subElements)
    {
        ObjectId = objectId;
        using (var ta = objectId.Database.TransactionManager.StartTransaction())
        {
            var entity = ta.GetObject(objectId, OpenMode.ForRead);
            // Objects without a name property are named by their class.
            var nameProperty = objectId.GetNameProperty();
            Name = entity.GetType().GetProperty(nameProperty) != null ? entity.GetValue<string>(nameProperty, ta) : entity.GetType().Name;
            // Without mappings passed in, the file is read here for each element; passing them in
            // shares one read across many elements.
            DinspecType = entity.GetDinspecType(ta, dinspecMappings ?? DinspecMappingFile.Read());
            ta.Commit();
        }
        // Comes after ObjectId is set, because GetDetailPricing opens the object through it.
        UpdateDetailPricing(information.DetailPricing, quantityMappings);
    }

    /// <summary>
    /// The element's amount in the unit of its pricing and its work items, each with its amount in its own
    /// unit, as the quantity mappings take them from the drawing object.
    /// </summary>
    private (Quantity, IEnumerable<BIMElementWorkItem>) GetDetailPricing(BIMElementDetailPricing detailPricing, QuantityMappingFile quantityMappings)
    {
        // An element without a key gets no detail pricing from BIMInformation, so it has an amount
        // of zero with an empty unit and no work items.
        if (detailPricing == null)
            return (new Quantity(0, string.Empty), Enumerable.Empty<BIMElementWorkItem>());

        using var ta = ObjectId.Database.TransactionManager.StartTransaction();
        var entity = ta.GetObject(ObjectId, OpenMode.ForRead);
        var quantity = quantityMappings.GetQuantity(entity, detailPricing.Unit, ta);
        // An item in the element's unit reuses its amount; for example, an m2 element and an m2
        // item share the area, while a St item gets 1.
        var workItems = detailPricing.WorkItems
            .Select(item => new BIMElementWorkItem(this, item, item.Unit == quantity.Unit ? quantity : quantityMappings.GetQuantity(entity, item.Unit, ta)))
            .ToList();
        ta.Commit();
        return (quantity, workItems);
    }
}
