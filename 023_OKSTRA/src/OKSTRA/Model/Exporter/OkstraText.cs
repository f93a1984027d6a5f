/*
 * Writes text annotations from the export model into the Oklabi database. For each text it finds
 * the matching layer entry and skips the text if that layer is unchecked. Otherwise it adds a
 * colour, a text style that uses the colour and a Beschriftung that uses the style, then layer and
 * style names as extra information stamped with dateTime. Any exception while handling one text is
 * swallowed, so that text is dropped and the loop goes on.
 */
using Autodesk.AutoCAD.Geometry;

using OKSTRA.Model.Export;
using Oklabi_NET;

using Oklabi.NET.Wrapper;

namespace OKSTRA.Model.Exporter
{
    /// <summary>
    /// Class to export TextData
    /// </summary>
    public class OkstraText
    {
        #region public Methods

        /// <summary>
        /// Adss Texts to the database
        /// </summary>
        /// <param name="db"></param>
        /// <param name="Model"></param>
        /// <param name="dateTime"></param>
        public static void AddTexts(Oklabi.NET.Wrapper.Database db, ExportModel Model, Datum dateTime)
        {
            foreach (var text in Model.TextsToExport)
            {
                // Progress is counted for every text, including those skipped for an unchecked
                // layer or a failure.
                Model._progressMeter.MeterProgress();
                try
                {
                    // First throws when no layer entry matches; the empty catch below turns that
                    // into a silent skip of this text.
                    var exportableLayer = Model.TextsObjects.Where(p => p.Name == text.LayerName).First();
                    if (!exportableLayer.IsChecked)
                    {
                        continue;
                    }
                    RGB_Farbe dB_Farbe = new RGB_Farbe
                    {
                        Farbwert_rot = text.Color.R,
                        Farbwert_gruen = text.Color.G,
                        Farbwert_blau = text.Color.B,
                    };
                    db.Add(dB_Farbe);

                    // Beschriftungsfahne and Einheit are fixed at "1"; the other style values come
                    // from the text.
                    Textausgestaltung textausgestaltung = new Textausgestaltung
                    {
                        Beschriftungsfahne = "1",
                        Breite = text.WidthTextBox,
                        Hoehe = text.HeightTextBox,
                        Einheit = "1",
                        Schriftart = text.FontName,
                        Schrifthoehe = text.Fontheight,
                        Schriftfarbe = dB_Farbe,
                        Kasten = text.isTextBox,
                        vertikale_Ausrichtung = text.VerticalAlignment,
                        horizontale_Ausrichtung = text.HorizontalAlignment,
                        Einfuegeposition = text.Einfuegeposition,
                    };
                    db.Add(textausgestaltung);
                    // Z is cast to float while X and Y are passed as they are; Textbedeutung falls
                    // back to the first TextData entry of the selected state when the layer has no
                    // Fachbedeutung, and that First throws if the list is empty.
                    Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte.Beschriftung beschriftung = new Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte.Beschriftung
                    {
                        Punktgeometrie = GeoPunkt.Erzeuge(Koordinate.Erzeuge(text.Location.X, text.Location.Y, (float)text.Location.Z)),
                        Bezugsposition = GeoPunkt.Erzeuge(Koordinate.Erzeuge(text.AlignmentPoint.X, text.AlignmentPoint.Y, (float)text.AlignmentPoint.Z)),
                        Text = text.Text,
                        Textbedeutung = exportableLayer.SelectedFachbedeutung != null ? exportableLayer.SelectedFachbedeutung.Fachbedeutung : Model.SelectedState.TextData.First().Fachbedeutung,
                        Drehwinkel = text.Rotaion,
                        Textausgestaltung = textausgestaltung
                    };
                    db.Add(beschriftung);
                    // The extra information is attached only after the Beschriftung has been added
                    // to the database.
                    OkstraCommunication.AddExtraInformation(db, beschriftung, "LayerName", text.LayerName, dateTime);
                    OkstraCommunication.AddExtraInformation(db, beschriftung, "TextStyle", text.StyleName, dateTime);
                }
                catch
                {
                }
            }
        }
        #endregion
    }
}
