using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec;
using ZENRETIA.ForAutoCAD.Mappings.Quantity;
using ZENRETIA.ForAutoCAD.WebApi;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;
using NLog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static AutoCAD.Extensions.DatabaseServices.EntityExtensions;

namespace ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;

/// <summary>
/// A BIM element is an object of data in an AutoCAD drawing, represented by its object id.
/// Additionally this class encapsulates a BIM key and all pricing information from the <see cref="ZENRETIAService"/>.
/// BIM key, and pricing information are updated automatically.
/// </summary>
public partial class BIMElement : AbstractBIMElement, IBIMElementPricing
{
	/// <summary>
	/// Gets all BIM elements from all given entity ids asynchronously. This methods performs not guranatee a certain order in the result.
	/// </summary>
	/// <param name="entityIds">The entity ids the readable objects are returned.</param>
	/// <param name="zenretiaService">As <see cref="ZENRETIAService"/> implementation to retrieve BIM information from the ZENRETIA web service.</param>
	/// <returns>An enumeration of readble objects.</returns>
	public static async Task<IEnumerable<BIMElement>> CreateManyAsync(IEnumerable<ObjectId> entityIds, ZENRETIAService zenretiaService)
		=> await Task.WhenAll(from id in entityIds where !id.IsNull select CreateAsync(id, zenretiaService));

	/// <summary>
	/// Get a new readble object instance, representing a BIM element that is stored in the drawing
	/// as given object id.
	/// </summary>
	/// <param name="objectId">Identifies the BIM element object.</param>
	/// <param name="zenretiaService">As <see cref="ZENRETIAService"/> implementation to retrieve BIM information from the ZENRETIA web service.</param>
	/// <param name="bimKeys">
	/// Optional BIM key information if it is already available. If no value is given as foo parameter, the
	/// BIM key information is read from object's xdata which must not exist even though.
	/// </param>
	/// <param name="dinspecMappings">Can specifify the DINSPEC mappings to use while computation of features. If <c>null</c> are given, default mappings are retieved.</param>
	/// <param name="quantityMappings">Can specifify the Quantity mappings to use while computation of features. If <c>null</c> are given, default mappings are retieved.</param>
	public static async Task<BIMElement> CreateAsync(ObjectId objectId, ZENRETIAService zenretiaService, BIMKeyDictionary bimKeys = null, DinspecMappingFile dinspecMappings = null, QuantityMappingFile quantityMappings = null)
	{
		// Keys passed in by the caller take precedence; the element's xdata is read only when none
		// are given.
		bimKeys ??= objectId.GetBIMKeys();
		// The empty string indexes the main element's key; sub-element keys are indexed by their
		// point or shape code.
		string mainBimKey = bimKeys[""];

		var bimInformation = await BIMInformation.CreateAsync(zenretiaService, mainBimKey);

		BimSubElement[] subElements = null;
		// Only corridor objects get sub-elements; for every other class, subElements stays null.
		if (objectId.ObjectClass.Name == "AeccDbCorridor")
		{
			// Point codes and shape codes share one key dictionary, so a code present in both
			// lists resolves to the same key and yields two sub-elements.
			string[] pointCodes = objectId.GetValue<string[]>("GetPointCodes()");
			string[] shapeCodes = objectId.GetValue<string[]>("GetShapeCodes()");

			// All sub-element lookups run concurrently, and Task.WhenAll keeps the order of the
			// concatenated codes, point codes first.
			subElements = await Task.WhenAll(from code in pointCodes.Concat(shapeCodes)
											 select BimSubElement.CreateAsync(zenretiaService, code, bimKeys[code]));
		}

		return new BIMElement(objectId, mainBimKey, zenretiaService, bimInformation, dinspecMappings, quantityMappings, subElements)
		{
			_customQuantityMappings = quantityMappings
		};
	}

	/// <summary>
	/// Holds the quantity and work items together so both are replaced in a single assignment; it
	/// stays default until pricing is first updated.
	/// </summary>
	private (Quantity, IEnumerable<BIMElementWorkItem>) _detailPricing;

	/// <summary>
	/// Holds the quantity mappings given at creation, or <c>null</c> to use the default mappings.
	/// </summary>
	private QuantityMappingFile _customQuantityMappings;

	/// <summary>
	/// Gets the short description of the BIM element.
	/// </summary>
	public string ShortDescription => Information.ShortDescription;

	/// <summary>
	/// Get the object id of the element.
	/// </summary>
	public ObjectId ObjectId { get; }

	/// <inheritdoc/>
	public override Pricing ElementPrice => WorkItems.Sum(workItem => workItem.ElementPrice);

	/// <inheritdoc/>
	public override Quantity Quantity => _detailPricing.Item1;

	/// <inheritdoc/>
	public override Pricing UnitPrice => WorkItems.Sum(workItem => workItem.Quantity.Unit == Quantity.Unit
		? workItem.UnitPrice
		: workItem.ElementPrice);
	// Attention: This mixed unit case means that we sum up unit prices with element prices.
	// (e.g.: estricht + forming work will be added together with the actual unit price
	// and the element price of the forming)

	/// <inheritdoc/>
	public IEnumerable<BIMElementWorkItem> WorkItems => _detailPricing.Item2 ?? Enumerable.Empty<BIMElementWorkItem>();

	/// <summary>
	/// Stores the BIM keys to the element's xdata.
	/// </summary>
	public void StoreBimKeys()
	{
		// The main key is written under the empty name, next to each sub-element's name, matching
		// how CreateAsync reads keys back.
		ObjectId.SetBIMKeys(new BIMKeyDictionary(new[]
		{
			(string.Empty, BIMKey)
		}
		.Union(SubElements.Select(subElement => (subElement.Name, subElement.BIMKey)))
		));
	}

	/// <summary>
	/// Updates the BIM keys (if different given) to <see cref="ZENRETIAService"/> to get current pricing information.
	/// </summary>
	public async Task UpdateBimKeysAsync(BIMKeyDictionary bimKeys, bool updateDinspecFeatures = false)
	{
		// The main element is updated before any sub-element, and the sub-elements are updated one
		// at a time in their own order.
		await UpdateBimKeyAsync(bimKeys[""], updateDinspecFeatures);

		foreach (var subElement in SubElements)
			await subElement.UpdateBimKeyAsync(bimKeys[subElement.Name], updateDinspecFeatures);
	}

	/// <inheritdoc/>
	public override async Task UpdateBimKeyAsync(string bimKey, bool updateDinspecFeatures = false)
	{
		// Feature values are carried over only when requested, when the key is non-empty and when
		// the object already has a DINSPEC feature set; otherwise the given key is used as is.
		if (updateDinspecFeatures && !string.IsNullOrEmpty(bimKey) && DINSPECFeatures.HasDINSPECFeatureSet(ObjectId, out var dinspecFeatures))
		{
			// update feature *values* from one set to the other
			var dinspecFeatureSet = DINSPECFeatures.UpdateFeatureValues(await _zenretiaService.GetDINSPECFeaturesAsync(bimKey), dinspecFeatures);
			// this call updates the features and returns a new BIM key to the updated element
			var newBimKey = await _zenretiaService.SetDINSPECFeaturesAsync(dinspecFeatureSet, bimKey);

			// The service answers with a new key for the element with updated features, so that
			// key replaces the one that was passed in.
			await base.UpdateBimKeyAsync(newBimKey);
		}
		else
			await base.UpdateBimKeyAsync(bimKey);

		// Keys are written back to xdata only after the base update has finished, so the drawing
		// stores the key that is now in effect.
		StoreBimKeys();
		// Pricing is recomputed from the information loaded for the new key.
		UpdateDetailPricing(Information.DetailPricing, _customQuantityMappings);
	}

	private void UpdateDetailPricing(BIMElementDetailPricing detailPricing, QuantityMappingFile quantityMappings = null)
	{
		// Without explicit mappings, the mapping file is read again on every update.
		quantityMappings ??= QuantityMappingFile.Read();

		_detailPricing = GetDetailPricing(detailPricing, quantityMappings);
		// Notifications are raised only after _detailPricing has been replaced, so listeners read
		// the new values; UnitPrice and ElementPrice are computed from WorkItems.
		NotifyPropertyChanged(nameof(Quantity));
		NotifyPropertyChanged(nameof(WorkItems));
		NotifyPropertyChanged(nameof(ElementPrice));
		NotifyPropertyChanged(nameof(UnitPrice));
	}

	/// <summary>
	/// Gets a string containing the BIM element's name and element price.
	/// </summary>
	public override string ToString() => $"{Name} ({ElementPrice})";
}
