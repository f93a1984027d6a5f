/*
 * Holds a name and up to seven string values, filled through chained constructors. Each longer
 * constructor calls the next shorter one first, so Name and Wert1 are always set by the
 * two-argument constructor. Any values that are not passed stay null.
 */
namespace RoadMarkings;

/// <summary>
/// One row of an edited catalogue file (Material, Leitlinien, Quermarkierungen, Zusatzdateien): a name and up to seven values.
/// </summary>
public class Zusatzdaten
{
    public string Name { get; set; }
    public string Wert1 { get; set; }
    public string Wert2 { get; set; }
    public string Wert3 { get; set; }
    public string Wert4 { get; set; }
    public string Wert5 { get; set; }
    public string Wert6 { get; set; }
    public string Wert7 { get; set; }

    /// <summary>
    /// With no value given, Wert1 becomes the empty string rather than null.
    /// </summary>
    public Zusatzdaten(string name) : this(name, "") { }

    public Zusatzdaten(string name, string wert)
    {
        Name = name;
        Wert1 = wert;
    }

    public Zusatzdaten(string name, string wert1, string wert2, string wert3, string wert4, string wert5)
        : this(name, wert1)
    {
        Wert2 = wert2;
        Wert3 = wert3;
        Wert4 = wert4;
        Wert5 = wert5;
    }

    public Zusatzdaten(string name, string wert1, string wert2, string wert3, string wert4, string wert5, string wert6, string wert7)
        : this(name, wert1, wert2, wert3, wert4, wert5)
    {
        Wert6 = wert6;
        Wert7 = wert7;
    }
}
