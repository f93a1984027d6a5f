namespace OkstraExport
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using Autodesk.Gis.Map.Platform;

    using Grunderwerb.Geospatial.Data;

    using OKSTRA.Model.OklabiHelper;

    /// <summary>
    /// Writes the parcels' land acquisition areas to an OKSTRA file. (Interim: the OKSTRA class
    /// library wrapper of part 010 is not joined yet.)
    /// </summary>
    public class Create
    {
        public Create(BundesLand state, FileInfo file, IEnumerable<Parcel> parcels, AcMapLayer flurstueckLayer, bool isSaGis)
        {
            throw new NotSupportedException("The OKSTRA export needs the Oklabi wrapper (part 010).");
        }
    }
}
