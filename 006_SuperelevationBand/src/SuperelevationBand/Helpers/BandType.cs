using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.Civil.ApplicationServices;

using Autodesk.Civil.DatabaseServices;
using SuperelevationBand.Model;
using System.Windows.Controls;
using System.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Civil.DatabaseServices.Styles;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.Civil;

using AcRx = Autodesk.AutoCAD.Runtime;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

namespace SuperelevationBand.Helpers
{
    public class BandType
    {
        public string BandName { get; set; }
        public ObjectId BandStyleId { get; set; }
        public RoadType RoadType { get; set; }
        /// <summary>
        /// This property is intended to exclude unnecessary operations when reading itemslist in the preview
        /// </summary>
        public bool IsInDrawing { get; set; }
        /// <summary>
        /// Constructor will try to het the BandStyleID from the current Database. If it fails, it will just ignore the band to search in the dictionary
        /// </summary>
        /// <param name="name"></param>
        /// <param name="roadType"></param>
        public BandType(string name, RoadType roadType)
        {
            // Uses the working database at construction time, not necessarily the active
            // document's database.
            Database db = HostApplicationServices.WorkingDatabase;
            this.BandName = name;
            this.RoadType = roadType;
            try
            {
                // Throws when no profile view band style has this name. That case is caught below,
                // leaving BandStyleId at its default value.
                this.BandStyleId = BandStyle.GetBandStyleId(db, Autodesk.Civil.BandType.ProfileViewBand, name);
                IsInDrawing = true;
            }
            // Instead of throw an exception, this is interpreted as a chance to gracefully skip settings if the target band is not found
            catch
            {
                // IsInDrawing false lets callers filter this band out instead of failing the whole
                // command.
                IsInDrawing = false;
            }
        }

        /// <summary>
        /// Builds a fresh list and performs one style lookup per entry on every call. Each style
        /// family has one single-road band and one band per direction for dual roads.
        /// </summary>
        public static List<BandType> GetAllBandTypesToRead()
        {
            List<BandType> bandTypes = new List<BandType>()
            {
                new BandType("RE2012 - FE-1000 - Querneigungsband - Anrampungsneigung [2016]", RoadType.Single),
                new BandType("RE2012 - FE-1000 - Querneigungsband in Achsrichtung - Anrampungsneigung [2021]", RoadType.DoubleI),
                new BandType("RE2012 - FE-1000 - Querneigungsband gegen Achsrichtung - Anrampungsneigung [2021]", RoadType.DoubleO),

                new BandType("RE2012 - VE-5000 - Querneigungsband - Anrampungsneigung [2016]", RoadType.Single),
                new BandType("RE2012 - VE-5000 - Querneigungsband in Achsrichtung - Anrampungsneigung [2021]", RoadType.DoubleI),
                new BandType("RE2012 - VE-5000 - Querneigungsband gegen Achsrichtung - Anrampungsneigung [2021]", RoadType.DoubleO)

            };
            return bandTypes;
        }
    }
}
