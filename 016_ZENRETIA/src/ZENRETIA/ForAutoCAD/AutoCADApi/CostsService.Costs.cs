using System.Linq;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec;
using ZENRETIA.ForAutoCAD.Mappings.Quantity;
using ZENRETIA.ForAutoCAD.WebApi;

namespace ZENRETIA.ForAutoCAD.AutoCADApi;

public partial class CostsService
{
    /// <summary>
    /// Prices every drawing object of the database that carries a BIM key and hands each element to the
    /// progress collection as it is priced.
    /// </summary>
    public async Task GetCostsAsync(Database database, ProgressCollection<BIMElement> progressCollection)
    {
        var ids = database.GetObjectIds<Entity>()
            .Select(id => (ObjectId)id)
            .Where(id => id.ObjectClass.IsDerivedFrom(Autodesk.AutoCAD.Runtime.RXObject.GetClass(typeof(Entity))) && XDataHelper.HasBIMKey(id, out _))
            .ToList();
        progressCollection.SetMaximum(ids.Count);

        var dinspecMappings = DinspecMappingFile.Read();
        var quantityMappings = QuantityMappingFile.Read();
        foreach (var id in ids)
            progressCollection.Add(await BIMElement.CreateAsync(id, _zenretiaService, dinspecMappings: dinspecMappings, quantityMappings: quantityMappings));
    }
}
