using System.IO;

namespace ZENRETIA.ForAutoCAD.Export.GAEB
{
    public class GaebExportOptions
    {
        public GaebDataExchangePhase Phase { get; set; }

        /// <summary>
        /// Writes the DIN SPEC 91350 quantity link catalog.
        /// </summary>
        public bool GenerateDinspec91350Links { get; set; }

        public FileInfo OutputFile { get; set; }
    }
}
