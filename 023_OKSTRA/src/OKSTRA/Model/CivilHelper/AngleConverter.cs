using System;

namespace OKSTRA.Model.CivilHelper
{
    public class AngleConverter
    {
        private const double PI = Math.PI;
        private const double TWO_PI = 2 * Math.PI;

        /// <summary>
        /// Konvertiert Winkel von OKSTRA [-π, π] nach AutoCAD [0, 2π] Bogenmaß
        ///
        /// OKSTRA-Bereich: [-π, π] | AutoCAD-Bereich: [0, 2π]
        ///    0° ( 0)          →    0° ( 0)
        ///   90° (π/2)         →   90° (π/2)
        ///  180° (π)           →  180° (π)
        /// -90° (-π/2)         →  270° (3π/2)
        /// </summary>
        /// <param name="okstraAngle">Winkel im OKSTRA-Koordinatensystem [-π, π]</param>
        /// <returns>Winkel im AutoCAD-Koordinatensystem [0, 2π]</returns>
        public static double OkSTRAtoAutoCAD(double okstraAngle)
        {
            // Negative Winkel um 2π erhöhen
            if (okstraAngle < 0)
            {
                // Maps (-π, 0) into (π, 2π); for example -π/2 + 2π = 3π/2. An input of exactly -π
                // becomes π.
                return okstraAngle + TWO_PI;
            }

            // Positive Winkel und 0 bleiben unverändert
            return okstraAngle;
        }

        /// <summary>
        /// Konvertiert Winkel von AutoCAD [0, 2π] nach OKSTRA [-π, π] Bogenmaß
        ///
        /// AutoCAD-Bereich: [0, 2π] | OKSTRA-Bereich: [-π, π]
        ///    0° ( 0)          →    0° ( 0)
        ///   90° (π/2)         →   90° (π/2)
        ///  180° (π)           →  180° (π)
        ///  270° (3π/2)        →  -90° (-π/2)
        /// </summary>
        /// <param name="autoCADAngle">Winkel im AutoCAD-Koordinatensystem [0, 2π]</param>
        /// <returns>Winkel im OKSTRA-Koordinatensystem [-π, π]</returns>
        public static double AutoCADtoOkSTRA(double autoCADAngle)
        {
            // Winkel größer als π automatisch um -2π verringern  
            if (autoCADAngle > PI)
            {
                // Only values above π are shifted, so π itself stays π; for example 3π/2 - 2π =
                // -π/2. Inputs outside [0, 2π] are not normalised further.
                return autoCADAngle - TWO_PI;
            }

            // Winkel ≤ π bleiben unverändert
            return autoCADAngle;
        }
    }
}
