/*
 * Builds the whole page in a StringBuilder and writes it in one step. The part checks on Parcel
 * decide which number and area cells are filled, and its rounded area methods give both the cell
 * values and the sums. Every text passes through Encode before it reaches the markup, except the
 * owners cell, whose owners are encoded one by one.
 */
namespace Grunderwerb.Reports;

using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

using Grunderwerb.Geospatial.Data;

/// <summary>
/// Writes the land acquisition list (Grunderwerbsverzeichnis) as an HTML page: one row per parcel
/// that has something acquired or charged, with its label numbers, owners, land uses, areas and
/// stations, and the sums of the areas.
/// </summary>
public class GrunderwerbReport
{
    public void CreateReport(string path, IEnumerable<Parcel> parcels, string beschreibung1, string beschreibung2, string blattNr)
    {
        // A null sequence gives only the header and a sum row of zeros, and a parcel with parts of
        // any kind gets a row.
        var rows = (parcels ?? []).Where(p => p.LaParts.Count > 0).ToList();
        var html = new StringBuilder();
        html.AppendLine("<!DOCTYPE html>");
        html.AppendLine("<html lang=\"de\">");
        html.AppendLine("<head><meta charset=\"utf-8\" /><title>Grunderwerbsverzeichnis</title>");
        html.AppendLine("<style>table{border-collapse:collapse}th,td{border:1px solid #000;padding:2px 6px}td.n{text-align:right}</style></head>");
        html.AppendLine("<body>");
        html.AppendLine("<h1>Grunderwerbsverzeichnis</h1>");
        html.AppendLine($"<p class=\"beschreibung1\">{Encode(beschreibung1)}</p>");
        html.AppendLine($"<p class=\"beschreibung2\">{Encode(beschreibung2)}</p>");
        html.AppendLine($"<p class=\"blatt\">Blatt-Nr.: {Encode(blattNr)}</p>");
        html.AppendLine("<table>");
        html.AppendLine("<tr><th>Flurstückskennzeichen</th><th>Gemarkung</th><th>Flur</th><th>Flurstück</th><th>Eigentümer</th><th>Nutzung</th>"
            + "<th>Amtliche Fläche [m²]</th><th>Erwerb Nr.</th><th>Erwerb [m²]</th><th>Vorübergehend Nr.</th><th>Vorübergehend [m²]</th>"
            + "<th>Belastung Nr.</th><th>Belastung [m²]</th><th>Bau-km von</th><th>Bau-km bis</th></tr>");
        foreach (var parcel in rows)
        {
            // The parcel number is written as counter/denominator, so ZAEHLER "12" with NENNER "3"
            // gives "12/3", and without a denominator it is only "12".
            var flurstueck = string.IsNullOrEmpty(parcel.NENNER) ? parcel.ZAEHLER : parcel.ZAEHLER + "/" + parcel.NENNER;
            var uses = string.Join(", ", parcel.FSTNUTZUNGs.Select(f => f.Nutzungart?.Value).Where(v => !string.IsNullOrEmpty(v)).Distinct());
            // The acquisition columns cover the kinds E, RE and RU together, the same kinds the
            // area method adds up.
            var acquired = parcel.HasToBeAcquired || parcel.HasResidualLandAcquisition || parcel.HasBackwardLandAcquisition;
            // The cells follow the header's fifteen columns in order. The owners cell skips
            // encoding because each owner is already encoded and the line breaks must stay markup.
            html.AppendLine("<tr>"
                + Cell(parcel.FLURSTUECKSKENNZEICHEN) + Cell(parcel.GEMARKUNG) + Cell(parcel.FLURNUMMER) + Cell(flurstueck)
                + Cell(string.Join("<br />", parcel.Owners.Select(o => Encode(o.ToString()))), false) + Cell(uses)
                + Number(parcel.AMTLICHEFLAECHE)
                + Cell(acquired ? parcel.ToBeAcquiredID : "") + Number(acquired ? Area(parcel.GetToBeAcquiredAreaWithResidualandBackwar()) : "")
                + Cell(parcel.HasTemporarilyCharged ? parcel.TemporarilyChargedID : "") + Number(parcel.HasTemporarilyCharged ? Area(parcel.GetTemporarilyChargedArea()) : "")
                + Cell(parcel.HasPermanentlyCharged ? parcel.PermanentlyChargedID : "") + Number(parcel.HasPermanentlyCharged ? Area(parcel.GetpermanentlyChargedArea()) : "")
                + Number(parcel.HasBauKm ? Station(parcel.BauKmVon) : "") + Number(parcel.HasBauKm ? Station(parcel.BauKmBis) : "")
                + "</tr>");
        }
        // Summe spans the first eight columns so each sum falls under its area column. Absent
        // kinds add zero, and each parcel's area is rounded before it is summed.
        html.AppendLine("<tr class=\"summe\"><th colspan=\"8\">Summe</th>"
            + Number(Area(rows.Sum(p => p.GetToBeAcquiredAreaWithResidualandBackwar()))) + Cell("")
            + Number(Area(rows.Sum(p => p.GetTemporarilyChargedArea()))) + Cell("")
            + Number(Area(rows.Sum(p => p.GetpermanentlyChargedArea()))) + Cell("") + Cell("") + "</tr>");
        html.AppendLine("</table>");
        html.AppendLine("</body>");
        html.AppendLine("</html>");
        // The text is UTF-8 without a byte order mark, matching the page's charset declaration,
        // and an existing file is overwritten.
        File.WriteAllText(path, html.ToString(), new UTF8Encoding(false));
    }

    private static string Encode(string text) => WebUtility.HtmlEncode(text ?? "");

    private static string Cell(string text, bool encode = true) => "<td>" + (encode ? Encode(text) : text) + "</td>";

    private static string Number(string text) => "<td class=\"n\">" + Encode(text) + "</td>";

    /// <summary>
    /// The format uses invariant culture, so the output does not depend on the user's culture
    /// settings.
    /// </summary>
    private static string Area(double area) => area.ToString("0", CultureInfo.InvariantCulture);

    /// <summary>A station as kilometre + metres, e.g. 1+234.56.</summary>
    private static string Station(double station)
    {
        // Truncating gives the whole kilometres: 1234.567 gives km 1 and 234.567 metres, written
        // "1+234.57", while 56.3 gives "0+056.30".
        var km = (int)(station / 1000);
        return km.ToString(CultureInfo.InvariantCulture) + "+" + (station - km * 1000).ToString("000.00", CultureInfo.InvariantCulture);
    }
}
