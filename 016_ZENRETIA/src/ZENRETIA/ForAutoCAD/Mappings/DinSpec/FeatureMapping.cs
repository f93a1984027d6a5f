namespace ZENRETIA.ForAutoCAD.Mappings.DinSpec;

/// <summary>
/// Kinds of DIN SPEC 91350 feature values.
/// </summary>
public enum FeatureValueType
{
    Text,
    Numeric,
    Domain
}

/// <summary>
/// Maps a member of the drawing object to a DIN SPEC 91350 feature (its id in <see cref="DinspecKey"/>).
/// </summary>
public class FeatureMapping
{
    public string DinspecKey { get; set; }
    public string[] DomainValues { get; set; }
    public string ExpectedUnit { get; set; }
    public string MappedMemberName { get; set; }
    public FeatureValueType Type { get; set; }
}
