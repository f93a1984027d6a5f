/*
 * Points every band of one profile view at a pipe network within a single transaction. The view is
 * opened for write, and its top and then its bottom band collection are fetched, passed with the
 * network id to HandleBands, and stored back.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

using AutoCAD.Extensions.DatabaseServices;

namespace BandDatasource
{
    internal static partial class DatasourceHandler
    {
        /// <summary>
        /// Band items are copies, so the changed top and bottom collections are written back to the
        /// view's band set.
        /// </summary>
        public static void SetDataSources(ObjectId<ProfileView> profileViewId, ObjectId<Network> pipeNetworkId)
        {
            using (Transaction ta = profileViewId.TheId.Database.TransactionManager.StartTransaction())
            {
                ProfileView profileView = profileViewId.GetObject(ta, OpenMode.ForWrite);

                ProfileViewBandItemCollection topBands = profileView.Bands.GetTopBandItems();
                HandleBands(topBands, pipeNetworkId);
                profileView.Bands.SetTopBandItems(topBands);

                ProfileViewBandItemCollection bottomBands = profileView.Bands.GetBottomBandItems();
                HandleBands(bottomBands, pipeNetworkId);
                profileView.Bands.SetBottomBandItems(bottomBands);

                // Without the commit, the band changes are discarded when the transaction is
                // disposed.
                ta.Commit();
            }
        }
    }
}
