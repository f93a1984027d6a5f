namespace ZENRETIA.ForAutoCAD.Mappings.Quantity;

/// <summary>
/// Names the properties of a drawing object class that give its length, area and volume.
/// </summary>
public class TypeMapping
{
    public string MappedTypeName { get; set; }
    public string LengthProperty { get; set; }
    public string AreaProperty { get; set; }
    public string VolumeProperty { get; set; }
}
