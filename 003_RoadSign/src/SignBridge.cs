/*
 * Holds the gantry measures of the dialog data's fastening as editable properties, scaled by one
 * factor chosen at construction. SetNewData divides by the same factor to write them back and then
 * refreshes the data's fastening measures, so callers edit the properties between the two calls.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace RoadSign
{
    /// <summary>
    /// The gantry measures of a sign's fastening (BefestigungClass). For the dialog (inUnits)
    /// lengths are in the catalogue's unit (mm, or inches in feet drawings), otherwise in drawing
    /// units. SetNewData writes them back to the fastening.
    /// </summary>
    public class SignBridge
    {
        private readonly DialogData_RoadSign Data;
        private readonly double factor;

        public int Typ { get; set; }
        public double LaengeRiegel { get; set; }
        public double LaengeRiegel2 { get; set; }
        public double Querschnitt { get; set; }
        public double Querschnitt2 { get; set; }
        public string QuerschnittTyp { get; set; }
        public string SockelTyp { get; set; }
        public double QuerschnittSockel { get; set; }
        public double QuerschnittSockel2 { get; set; }

        public SignBridge(DialogData_RoadSign data, bool inUnits)
        {
            Data = data;
            // Without a fastening the properties come from a new default one, but SetNewData then
            // writes nothing.
            BefestigungClass bc = data.BefestigungClass ?? new BefestigungClass();
            // The factor is 12 when inUnits is set and the drawing is in feet, 1000 when inUnits
            // is set otherwise, and 1 without inUnits; with 1000, a Laenge2 of 0.5 shows as 500.
            factor = inUnits ? (HostApplicationServices.WorkingDatabase.Insunits == UnitsValue.Feet ? 12.0 : 1000.0) : 1.0;
            Typ = bc.Typ;
            LaengeRiegel = bc.Laenge2 * factor;
            LaengeRiegel2 = bc.Laenge3 * factor;
            Querschnitt = bc.L1 * factor;
            Querschnitt2 = bc.L2 * factor;
            QuerschnittTyp = bc.BefestigungsQuerschnitt;
            QuerschnittSockel = bc.QuerschnittSockel * factor;
            QuerschnittSockel2 = bc.QuerschnittSockel2 * factor;
            // A positive second socket measure marks a rectangular socket; zero or less marks a
            // round one.
            SockelTyp = bc.QuerschnittSockel2 > 0 ? data.RoadSignFile.Selection_rechteckig : data.RoadSignFile.Selection_rund;
        }

        public void SetNewData()
        {
            BefestigungClass bc = Data.BefestigungClass;
            if (bc == null)
            {
                return;
            }
            bc.Laenge2 = LaengeRiegel / factor;
            bc.Laenge3 = LaengeRiegel2 / factor;
            bc.L1 = Querschnitt / factor;
            // A round cross-section keeps no second measure, so 0 is stored whatever Querschnitt2
            // holds.
            bc.L2 = QuerschnittTyp == Data.RoadSignFile.Selection_rund ? 0 : Querschnitt2 / factor;
            bc.BefestigungsQuerschnitt = QuerschnittTyp;
            bc.QuerschnittSockel = QuerschnittSockel / factor;
            bc.QuerschnittSockel2 = SockelTyp == Data.RoadSignFile.Selection_rund ? 0 : QuerschnittSockel2 / factor;
            Data.BefestigungMasse = bc.SetBefestigungMasse();
        }
    }
}
