using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Surface = Autodesk.Civil.DatabaseServices.Surface;

namespace SurfaceAnalysis.Helper
{
    public partial class CivilHelper
    {
        /// <summary>
        /// Reads the surfaces of another drawing file into a side database and keeps each surface's
        /// name and elevation bands, so they stay usable after that database is disposed.
        /// </summary>
        public static List<SurfaceData> GetSurfaceFromDWG(string path)
        {
            var surfaces = new List<SurfaceData>();
            using var db = new Database(false, true);
            db.ReadDwgFile(path, FileShare.Read, true, null);
            db.CloseInput(true);
            using var ta = db.TransactionManager.StartTransaction();
            foreach (ObjectId surfaceId in CivilDocument.GetCivilDocument(db).GetSurfaceIds())
            {
                var surface = (Surface)ta.GetObject(surfaceId, OpenMode.ForRead);
                surfaces.Add(new SurfaceData(surface.Name, surface.Analysis.GetElevationData().ToList()));
            }
            ta.Commit();
            return surfaces;
        }
    }
}
