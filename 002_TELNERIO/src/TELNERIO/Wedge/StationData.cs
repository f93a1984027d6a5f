/*
 * Describes one cross-section station: the baseline and optional baseline region it belongs to,
 * the raw station value, a type string, a drawing flag and a list of parallel stations.
 * GetPosition3D turns the station into a world point on the baseline, and GetStationName gives its
 * rounded text.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using System.Collections.Generic;

namespace TELNERIO.Wedge
{
    public class StationData
    {
        /// <summary>
        /// The baseline-only constructor leaves this null; the other constructors start it as an
        /// empty list.
        /// </summary>
        public List<StationDataParallel> StationDataParallel;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public StationData(Baseline oBaseline)
        {
            m_oBaseline = oBaseline;
            m_dStation = 0;
            m_oBaselineRegion = null;
            m_sTyp = "";
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public StationData(Baseline oBaseline, double dStation)
        {
            m_oBaseline = oBaseline;
            m_dStation = dStation;
            m_oBaselineRegion = null;
            m_sTyp = "";
            StationDataParallel = new List<StationDataParallel>();
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public StationData(Baseline oBaseline, double dStation, BaselineRegion oBaselineRegion)
        {
            m_oBaseline = oBaseline;
            m_dStation = dStation;
            m_oBaselineRegion = oBaselineRegion;
            m_sTyp = "";
            StationDataParallel = new List<StationDataParallel>();
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public StationData(Baseline oBaseline, double dStation, BaselineRegion oBaselineRegion, string sTyp)
        {
            m_oBaseline = oBaseline;
            m_dStation = dStation;
            m_oBaselineRegion = oBaselineRegion;
            m_sTyp = sTyp;
            StationDataParallel = new List<StationDataParallel>();
        }

        /// <summary>
        /// Ermittelt die 3D-Koordinate einer Station am Referenzalignment für einen Schnitt
        /// </summary>
        public Point3d GetPosition3D()
        {
            // Offset and elevation are both 0, so the point lies on the baseline itself;
            // m_oBaseline must not be null here.
            return m_oBaseline.StationOffsetElevationToXYZ(new Point3d(m_dStation, 0, 0));
        }

        /// <summary>
        /// Formatiert die Station für die Punktbeschreibung
        /// </summary>
        public string GetStationName()
        {
            // Math.Round rounds halves to the even number, so 12.5 gives "12" and 13.5 gives "14";
            // the text is formatted with the current culture.
            return System.Convert.ToString(System.Math.Round(m_dStation));
        }

        public Baseline m_oBaseline { get; set; }

        public BaselineRegion m_oBaselineRegion { get; set; }

        public double m_dStation { get; set; }

        public string m_sTyp { get; set; }

        public bool Drawing { get; set; }
    }
}
