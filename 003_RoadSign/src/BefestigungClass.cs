/*
 * Turns one semicolon-separated catalogue line into a mounting's dimensions and text fields, and
 * can write the dimension part back as text. The constructor splits the line into fields and
 * parses "AxB" size tokens. It divides every parsed number by dChangeToUnit, which it sets from
 * the working drawing's insertion units: 12 for feet and 1000 otherwise. SetBefestigungMasse
 * multiplies by the same factor, so both must see the same dChangeToUnit for values to round-trip.
 * The selection strings for cross-section shape, height reference and post count come from the
 * passed RoadSignFile.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RoadSign
{
    public class BefestigungClass : INotifyPropertyChanged
    {
        public int Typ { get; set; } = 0;

		public string Gesamtname { get; set; } = "";

		public string Name { get; set; } = "";

		public string Befestigung { get; set; } = "";

		public string BefestigungID { get; set; } = "";

        public string Querschnitt { get; set; } = "";

		public string BefestigungsQuerschnitt { get; set; } = "";

		public string BefestigungsTyp { get; set; } = "";

		public double L1 { get; set; } = 0;
		public double L2 { get; set; } = 0;

		public double Sockelhoehe { get; set; } = 0;
		public double QuerschnittSockel { get; set; } = 0;
        public double QuerschnittSockel2 { get; set; } = 0;

		public double RiegelL1 { get; set; } = 0;
		public double RiegelL2 { get; set; } = 0;

		public double Laenge3 { get; set; } = 1;
        public double Laenge2 { get; set; } = 1;
        public double Laenge { get; set; } = 1;

		public string Material { get; set; } = "";

		public double Einlasstiefe { get; set; } = 1;

		public string Zubehoer1 { get; set; } = "";

		public string Zubehoer2 { get; set; } = "";

		public string Bemerkung { get; set; } = "";

		public string? Pfostenanzahl { get; set; } = "";

        public string? HoehenreferenzVKZ { get; set; } = "";

        public double AbstandRiegel2 { get; set; } = 0;

		public RoadSignFile? RoadSignFile { get; set; } = null;

		public double dChangeToUnit { get; set; } = 1000.0; // Standard in m

		/// <summary>
		/// Standardkonstruktor
		/// </summary>
		public BefestigungClass()
        {
        }

        /// <summary>
        /// The fields read are 0 name, 1 type number, 2 post/bar cross-section, 3 lengths, 4
        /// material, 5 embedding depth, 6 and 7 accessories, 8 base plate and remark, and 9 and 10
        /// optional. Fields 0, 2, 4, 6, 7 and 8 are read outside any try, so a line with fewer than
        /// nine fields throws IndexOutOfRangeException.
        /// </summary>
        public BefestigungClass(RoadSignFile roadSignFile, string zeile)
        {
            dChangeToUnit = 1000.0;

			if (HostApplicationServices.WorkingDatabase.Insunits.Equals(UnitsValue.Feet)) dChangeToUnit = 12.0;

			RoadSignFile = roadSignFile;
            Gesamtname = zeile;
            string[] a = zeile.Split(';');

            Name = a[0];
            try
            {
                // A missing or non-numeric type field falls back to 0 through the catch.
                Typ = Convert.ToInt32(a[1]);
            }
            catch
            {
                Typ = 0;
            }

            Querschnitt = a[2];

            L1 = 0;
            L2 = 0;
            Laenge = 1;
            // Laenge2 and Laenge3 start at 0.0001, which is below the 0.01 cut-off in
            // SetBefestigungMasse, so lengths missing from field 3 are left out when the text is
            // rebuilt.
            Laenge2 = 0.0001;
            Laenge3 = 0.0001;
            Einlasstiefe = 0;
            Sockelhoehe = 0;
            QuerschnittSockel = 0;
			QuerschnittSockel2 = 0;

			BefestigungsTyp = global::RoadSign.Properties.Resources.existiert;
            // The shape starts as round; type 2, or a second post dimension further down, switches
            // it to rectangular.
            BefestigungsQuerschnitt = RoadSignFile.Selection_rund;
            if (Typ == 2)
            {
                BefestigungsQuerschnitt = RoadSignFile.Selection_rechteckig;
            }
                BefestigungsTyp = a[0];
            // Querschnitt
            try
            {
                string sQuerschnitt = "";
                string sQuerschnittRiegel = "";
                // Field 2 may hold "post/bar": the post part sets L1 and L2, and the bar part sets
                // RiegelL1 and RiegelL2. With factor 1000, "100x50" gives L1 0.1 and L2 0.05. Any
                // exception in this block is swallowed, leaving the defaults.
                if (a[2].Contains("/"))
                {
                    string[] b1 = a[2].Split('/');
                    sQuerschnitt = b1[0];
                    sQuerschnittRiegel = b1[1];
                }
                else
                {
                    sQuerschnitt = a[2];
                }

                // Pfosten
                string[] b = sQuerschnitt.Split('x');
                if (b.Length > 0)
                    L1 = Autocad_Functions.ToDouble(b[0]) / dChangeToUnit;

                L2 = 0;
                if (b.Length > 1)
                {
                    L2 = Autocad_Functions.ToDouble(b[1]) / dChangeToUnit;
                    // A second post dimension means a rectangular section, whatever the type field
                    // says.
                    BefestigungsQuerschnitt = RoadSignFile.Selection_rechteckig;
                }

                // Riegel
                if (sQuerschnittRiegel.Length > 0)
                {
                    RiegelL2 = 0;
                    string[] c = sQuerschnittRiegel.Split('x');
                    if (c.Length > 0)
                        RiegelL1 = Autocad_Functions.ToDouble(c[0]) / dChangeToUnit;
				    if (c.Length > 1)
                        RiegelL2 = Autocad_Functions.ToDouble(c[1]) / dChangeToUnit;
                }
            }
            catch
            {
            }
            // Länge
            try
            {
                // Field 3 is "Laenge[xLaenge2[xLaenge3]]", and each missing part fails its own try
                // and keeps its default. With factor 1000, "3000" gives Laenge 3 while Laenge2 and
                // Laenge3 stay 0.0001.
                string[] a1 = a[3].Split('x');
                Laenge = Autocad_Functions.ToDouble(a1[0]) / dChangeToUnit;
				try { Laenge2 = Autocad_Functions.ToDouble(a1[1]) / dChangeToUnit; } catch { }
				try { Laenge3 = Autocad_Functions.ToDouble(a1[2]) / dChangeToUnit; } catch { }
			}
            catch
            { }
            // Einlasstiefe
            try
            {
                Einlasstiefe = Autocad_Functions.ToDouble(a[5]) / dChangeToUnit;
            }
            catch
            {
            }
            
            // Bodenplatte
            if (a[8].Length > 0 && Typ > 4)
            {
                // Only types above 4 read a base plate from field 8. "Q" sets QuerschnittSockel,
                // "QxH" adds Sockelhoehe, and "Q1xQ2xH" sets both sections and the height; for
                // example, "400x300x500" gives 0.4, 0.3 and 0.5.
                string[] a2 = a[8].Split('x');
                // Bodenplatte bis zu 2. Schild
                if (a2.Length > 0 && a2[0].Length > 0)
                    QuerschnittSockel = Autocad_Functions.ToDouble(a2[0]) / dChangeToUnit;

                if (a2.Length > 2 && a2[1].Length > 0)
                {
                    QuerschnittSockel2 = Autocad_Functions.ToDouble(a2[1]) / dChangeToUnit;
                    if (a2[2].Length > 0)
                        Sockelhoehe = Autocad_Functions.ToDouble(a2[2]) / dChangeToUnit;
                }
                // Bodenplatte nur unterer Bereich
                else if (a2.Length > 1 && a2[1].Length > 0)
                    Sockelhoehe = Autocad_Functions.ToDouble(a2[1]) / dChangeToUnit;
            }

            // Field 8 also becomes the remark, so a base-plate string is stored in Bemerkung too.
            Material = a[4].Trim();
            Zubehoer1 = a[6].Trim();
            Zubehoer2 = a[7].Trim();
            Bemerkung = a[8].Trim();

            // Bei Mast mit VKZ Aufhängung Höhenreferenz wählen Unterkante oder Mitte
            HoehenreferenzVKZ = RoadSignFile.Selection_HoehenreferenzVKZ_Standard;
            AbstandRiegel2 = 0;
            // Fields 9 and 10 are length-checked, so a nine-field line keeps the standard height
            // reference and an AbstandRiegel2 of 0.
            if (a.Length > 9 && a[9].Length > 0)
            {
                HoehenreferenzVKZ = a[9];
			}
			if (a.Length > 10 && a[10].Length > 0)
            {
                AbstandRiegel2 = Autocad_Functions.ToDouble(a[10]) / dChangeToUnit;
            }

            // Pfostenanzahl bestimmen
            Pfostenanzahl = RoadSignFile.Selection_einfach;

            // The ID joins the trimmed name, cross-section, length and material fields with " - ",
            // so lines differing only in other fields get equal IDs.
            BefestigungID = a[0].Trim() + " - " + a[2].Trim() + " - " + a[3].Trim() + " - " + a[4].Trim();
            Befestigung = a[0].Trim();
        }

        /// <summary>
        /// Rebuilds fields 2 to 5 as "L1 x L2 / RiegelL1 x RiegelL2;Laenge x Laenge2 x
        /// Laenge3;Material;Einlasstiefe;" by multiplying back with dChangeToUnit. Parts at or
        /// below 0.01 are dropped, which with factor 1000 means source values up to 10; L1 and
        /// Laenge write "0" instead. With L1 0.1, Laenge 3 and the other values at their defaults,
        /// the result starts "100;3000;".
        /// </summary>
        public string SetBefestigungMasse()
        {
            string s = "";
            if (this.L1 > 0.01)
                s = (L1 * dChangeToUnit).ToString();
            else
                s = "0";
            if (L2 > 0.01)
                s += " x " + (L2 * dChangeToUnit).ToString();

            if (RiegelL1 > 0.01)
                s += " / " + (RiegelL1 * dChangeToUnit).ToString();
            if (RiegelL2 > 0.01)
                s += " x " + (RiegelL2 * dChangeToUnit).ToString();

			s = s + ";";
            if (this.Laenge > 0.01)
                s = s + (Laenge * dChangeToUnit).ToString();
            else
                s = s + "0";

			if (Laenge2 > 0.01)
				s += " x " + (Laenge2 * dChangeToUnit).ToString();
			if (Laenge3 > 0.01)
				s += " x " + (Laenge3 * dChangeToUnit).ToString();

			s = s + ";" + Material;

            s = s + ";" + (Einlasstiefe * dChangeToUnit).ToString();

            s = s + ";";
            return s;
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion INotifyPropertyChanged
    }
}
