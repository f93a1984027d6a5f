using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using ZENRETIA.ForAutoCAD.WebApi;

namespace ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;

/// <summary>
/// A BIM element: a name, its BIM key and what the web service knows about that key.
/// </summary>
public abstract class AbstractBIMElement : IBIMElementPricing, INotifyPropertyChanged
{
    protected internal readonly ZENRETIAService _zenretiaService;

    protected AbstractBIMElement(ZENRETIAService zenretiaService, string bimKey, BIMInformation information, IEnumerable<BimSubElement> subElements)
    {
        _zenretiaService = zenretiaService;
        BIMKey = bimKey;
        Information = information;
        SubElements = subElements?.ToList() ?? new List<BimSubElement>();
    }

    public string Name { get; protected set; }

    public string BIMKey { get; private set; }

    public bool HasBimKey => !string.IsNullOrEmpty(BIMKey);

    /// <summary>
    /// The DIN SPEC key and element type id the mappings give the element; null when unmapped.
    /// </summary>
    public (string, Guid?)? DinspecType { get; protected set; }

    public BIMInformation Information { get; private set; }

    public IEnumerable<BimSubElement> SubElements { get; }

    public abstract Pricing ElementPrice { get; }
    public abstract Quantity Quantity { get; }
    public abstract Pricing UnitPrice { get; }

    /// <summary>
    /// Takes the key and loads its information from the web service.
    /// </summary>
    public virtual async Task UpdateBimKeyAsync(string bimKey, bool updateDinspecFeatures = false)
    {
        Information = await BIMInformation.CreateAsync(_zenretiaService, bimKey);
        BIMKey = bimKey;
        NotifyPropertyChanged(nameof(BIMKey));
        NotifyPropertyChanged(nameof(HasBimKey));
        NotifyPropertyChanged(nameof(Information));
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected void NotifyPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}
