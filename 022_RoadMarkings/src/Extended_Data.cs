namespace RoadMarkings;

/// <summary>
/// One property of the AEC property set written on a 3D marking block.
/// </summary>
public class Extended_Data
{
    public enum ExtendedTyp { Text, Real, Integer }

    public string DisplayName { get; set; }
    public string DialogName { get; set; }
    public string InternalName { get; set; }
    public bool Drawing { get; set; }
    public int DecimalPlace { get; set; }
    public string Visible { get; set; }
    public ExtendedTyp Typ { get; set; }
}
