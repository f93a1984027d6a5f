// Stand-in for the data contracts of the ZENRETIA BIM web service's generated service reference
// (ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference): element information, detail pricing, STLB-Bau groups, DIN SPEC 91350 features.
using System;

namespace ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference
{
    public enum BIMPricePartType { Wage, Material, Equipment, Other }

    public class BIMPricePart
    {
        public BIMPricePartType Type { get; set; }
        public decimal Value { get; set; }
    }

    /// <summary>A key of one classification system (DIN276, OmniClass, STLB).</summary>
    public class BIMTaxonomy
    {
        public string System { get; set; }
        public string Key { get; set; }
    }

    public class STLBProperty
    {
        public string Id { get; set; }
        public int Idx { get; set; }
    }

    public class STLBDomainProperty : STLBProperty
    {
        public int ValueId { get; set; }
    }

    public class STLBNumericProperty : STLBProperty
    {
        public decimal NumericValue { get; set; }
    }

    public class STLBComplementProperty : STLBProperty
    {
        public object[] EditableText { get; set; }
    }

    public class STLBSpan
    {
        public string Text { get; set; }
    }

    public class STLBGroup
    {
        public string CatalogName { get; set; }
        public string GroupId { get; set; }
        public STLBProperty[] Properties { get; set; }
    }

    public class BIMElementWorkItemBase
    {
        public string CaptionShort { get; set; }
        public STLBGroup Group { get; set; }
    }

    /// <summary>A work item's prices and time for one unit of its quantity.</summary>
    public class BIMElementWorkItemPricing : BIMElementWorkItemBase
    {
        public string Unit { get; set; }
        public BIMPricePart[] PriceParts { get; set; }
        public BIMTaxonomy[] Taxonomies { get; set; }
        public decimal TimeValue { get; set; }
    }

    public class BIMElementDetailPricing
    {
        public string Unit { get; set; }
        public BIMElementWorkItemPricing[] WorkItems { get; set; }
    }

    public class BIMElementInformation
    {
        public string BIMKey { get; set; }
        public string ShortDescription { get; set; }
        public string Description { get; set; }
        public BIMTaxonomy[] Taxonomies { get; set; }
        public BIMElementDetailPricing DetailPricing { get; set; }
    }

    public class DINSPECFeatureValueIdentification
    {
        public Guid FeatureId { get; set; }
        public string Value { get; set; }
    }

    public class DINSPECFeatureSet
    {
        public Guid ElementId { get; set; }
        public Guid[] FeatureSets { get; set; }
        public DINSPECFeatureValueIdentification[] FeatureValues { get; set; }
    }
}
