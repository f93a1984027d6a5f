/*
 * Reads the profile data band styles of the working drawing, or reads a style drawing into a side
 * database with no document and passes the working drawing along as the destination, with one
 * transaction per database.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace SightDistances.Model
{
    public partial class BandStyleData
    {
        private ObjectId _bandStyleId;

        /// <summary>The profile data band styles of the active drawing.</summary>
        public static List<BandStyleData> GetAllStyles()
        {
            var db = HostApplicationServices.WorkingDatabase;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var styles = GetBandStyles(tr);
                tr.Commit();
                return styles;
            }
        }

        /// <summary>Copies the profile data band styles of a style drawing into the active drawing.</summary>
        public static List<BandStyleData> ImportProfileBandStylesFromFile(string fileName)
        {
            var destDb = HostApplicationServices.WorkingDatabase;
            using (var db = new Database(false, true))
            {
                // The file is opened for reading with sharing allowed, so a drawing that is open
                // elsewhere can still be read.
                db.ReadDwgFile(fileName, FileOpenMode.OpenForReadAndAllShare, true, string.Empty);
                using (var destTr = destDb.TransactionManager.StartTransaction())
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    var styles = GetBandStylesFromDatabase(db, tr, destDb);
                    tr.Commit();
                    // Committing keeps what the copy added to the active drawing, because
                    // disposing an uncommitted transaction aborts it.
                    destTr.Commit();
                    return styles;
                }
            }
        }
    }
}
