/*
 * Collects fixed text values in one holder of public constants, each identifier mapping to a label
 * string. An existing comment marks the first group as parameters; it is followed by name-and-flag
 * entries, then alignment, profile, assembly and pick entries. The class carries no state or
 * behavior, and its private constructor leaves it serving only as a container for these constants.
 */
namespace CentralIsland
{
    /// <summary>
    /// Because every member is const, the string values are copied into any assembly that
    /// references them at compile time, so changing one here takes effect elsewhere only after
    /// those assemblies are rebuilt.
    /// </summary>
    public class CountryStrings
    {
        //Parameter
        public const string Intervalle_Tangente  = "Intervals_tangent ";
        public const string Intervalle_Bogen     = "Intervals_arc ";
        public const string ActStationAsDouble   = "Act Station As Double";
        public const string IsStreetBoundLeft    = "Is StreetBound Left";
        public const string IsStreetBoundRight   = "Is StreetBound Right";
        public const string IsBreakBoundLeft     = "Is BreakBound Left";
        public const string IsBreakBoundRight    = "Is BreakBound Right";
        public const string IsStreetWidening     = "Is StreetWidening";
        public const string AufweitungsTyp       = "Flare type";
        public const string InselTyp             = "Island type ";
        public const string InselEndeForm        = "Is land endshape";
        public const string IsTelnerioProfil         = "Is roof profiles";
        public const string IsCentrally          = "Is Centrally";
        public const string IsSlopeFromStreet    = "Is Slope From Street";
        public const string IsWidthFromStreet    = "Is Width From Street";
        public const string AlignmentStyle       = "AlignmentStyle";
        public const string AlignmentLabelStyle  = "AlignmentLabelStyle";
        public const string AlignmentLayer       = "AlignmentLayer";
        public const string ProfileLabelStyle    = "ProfileLabelStyle";
        public const string ProfileStyle         = "ProfileStyle";
        public const string ProfileLayer         = "ProfileLayer";
        public const string SlopeLeft            = "Slope Left";
        public const string SlopeRight           = "Slope Right";
        public const string StrassenbreiteLinks  = "Street width left";
        public const string StrassenbreiteRechts = "Street width right";
        public const string Inselbreite          = "Island width";
        public const string Inselhoehe           = "Island height";
        public const string InsellaengeGerade    = "Island LengthStraight";
        public const string GesamtLaengeInsel    = "TotalLength Island";
        public const string LaengeGeradestrasse  = "LengthStraight Street";
        /// <summary>
        /// Unlike its neighbors, this value repeats the identifier verbatim instead of giving an
        /// English label.
        /// </summary>
        public const string Querungsbreite       = "Querungsbreite";
        public const string HoehenversatzUeberweg = "Height offset crossing ";
        public const string Abrundungsradius     = "Fillet radius";
        public const string Aufweitungsradius    = "Flare radius";
        public const string IsUeberweg           = "Is crossing";
        public const string BreiteUebergangsbegrenzung = "Wide crossing limitation";
        public const string Insellaenge          = "Length Island";
        public const string BreiteRandElementInsel = "Width BorderElement Island ";
        public const string BreiteBordsteinabgesenkt = "Width curb lowered ";

        /// <summary>
        /// Entries from here mostly come in right and left pairs, such as "Name island right" and
        /// "Name island left"; the two values of each pair differ, so they never collide.
        /// </summary>
        public const string CorridorName         = "CorridorName";
        public const string NameInselRechts      = "Name island right";
        public const string NameUebergangRechts  = "Name crossing right";
        public const string NameInselLinks       = "Name island left";
        public const string NameUebergangLinks   = "Name crossing left";
        public const string NameStraßeLinks      = "Name street left";
        public const string NameStraßeRechts     = "Name street right";
        public const string NameFahrbahnLinks    = "Name roadway left";
        public const string NameFahrbahnRechts   = "Name roadway right";
        public const string NameStraßenrandRechts = "Name streetbound right";
        public const string NameStraßenrandLinks = "Name streetbound left";
        public const string NameBordsteinabgesenkt_rechts = "Name Curb lowered right";
        public const string NameBordsteinabgesenkt_links = "Name Curb lowered left";
        public const string NameBordsteinabgesenkt_Strasse_rechts = "Name Curbstreet lowered rightrechts";
        public const string NameBordsteinabgesenkt_Strasse_links = "Name Curbstreet lowered left";
        public const string NameBordsteinUebergang = "Name curb crossingUebergang";
        public const string NameBordsteinInsel = "Name curb island";
        /// <summary>
        /// This value also ends in a space and is a prefix of the Street variant on the next line,
        /// so a starts-with test for it would match both entries.
        /// </summary>
        public const string ISBordsteinabgesenkt = "IS Curb lowered ";
        public const string ISBordsteinabgesenkt_Strasse = "IS Curb lowered Street";
        public const string ISBordsteinUebergang = "IS Curb lowered Crossing";
        public const string ISBordsteinInsel     = "IS Curb island";


        /// <summary>
        /// These are plain identifier-style values without spaces, except the pick station entry,
        /// which uses a spaced label.
        /// </summary>
        public const string AlignmentName       = "AlignmentName";
        public const string ProfileName         = "ProfileName";
        public const string AssemblyDefinitionFile = "AssemblyDefinitionFile";
        public const string AssembliesPath       = "AssembliesPath";
        public const string PickedOffset         = "PickedOffset";
        public const string UebergangPickStation = "Crossing PickStation";

        public const string InselName           = "Island name";


        /// <summary>
        /// The private, empty constructor blocks creating instances, so the constants are reached
        /// only through the type name, as in CountryStrings.Inselbreite.
        /// </summary>
        private CountryStrings()
        { }
    }
}
