using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZENRETIA.ForAutoCAD.Export.GAEB
{
    public class GaebExportResult
    {
        /// <summary>
        /// Each drawing object and the ID of the GAEB item it went into.
        /// </summary>
        public List<KeyValuePair<ObjectId, string>> GaebMappings { get; set; }

        public bool ExportSuccessful { get; set; }

        public FileInfo ExportedFile { get; set; }

        public Exception Exception { get; set; }
    }
}
