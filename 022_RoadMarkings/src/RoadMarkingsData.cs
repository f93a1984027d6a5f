/*
 * Plain data holder for one catalogue entry. Every value except the preview image is a string,
 * copied once by the constructor and left as settable properties; System.Windows.Media is imported
 * only for ImageSource.
 */
using System.Windows.Media;

namespace RoadMarkings;

/// <summary>
/// One row of the pictogram catalogue (Piktogramme.txt): number, drawing and block, preview and up to six size variants.
/// </summary>
public class RoadMarkingsData
{
    public string Kategorie { get; set; }
    public string Nummer { get; set; }
    public string Beschreibung { get; set; }
    public string Darstellung { get; set; }
    public string DWG { get; set; }
    public string Block { get; set; }
    public ImageSource BlockImage { get; set; }
    /// <summary>
    /// Length and width stay text; nothing here parses or checks them, so empty or null values are
    /// kept as given.
    /// </summary>
    public string Laenge { get; set; }
    public string Breite { get; set; }
    public string Bemerkung { get; set; }
    /// <summary>
    /// The size variants are the pairs L1/B1 through L6/B6; an unused variant is whatever the
    /// caller passes.
    /// </summary>
    public string L1 { get; set; }
    public string B1 { get; set; }
    public string L2 { get; set; }
    public string B2 { get; set; }
    public string L3 { get; set; }
    public string B3 { get; set; }
    public string L4 { get; set; }
    public string B4 { get; set; }
    public string L5 { get; set; }
    public string B5 { get; set; }
    public string L6 { get; set; }
    public string B6 { get; set; }

    /// <summary>
    /// Arguments must follow this exact order; all but blockImage are strings, so swapped arguments
    /// still compile.
    /// </summary>
    public RoadMarkingsData(string kategorie, string nummer, string beschreibung, string darstellung, string dwg, string block,
        ImageSource blockImage, string laenge, string breite, string bemerkung, string l1, string b1, string l2, string b2,
        string l3, string b3, string l4, string b4, string l5, string b5, string l6, string b6)
    {
        Kategorie = kategorie; Nummer = nummer; Beschreibung = beschreibung; Darstellung = darstellung; DWG = dwg; Block = block;
        BlockImage = blockImage; Laenge = laenge; Breite = breite; Bemerkung = bemerkung;
        L1 = l1; B1 = b1; L2 = l2; B2 = b2; L3 = l3; B3 = b3; L4 = l4; B4 = b4; L5 = l5; B5 = b5; L6 = l6; B6 = b6;
    }
}
