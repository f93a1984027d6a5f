/*
 * Points the pipe network bands of profile views at a chosen pipe network. The public entry walks
 * the profile view ids and handles each one through the single-view overload, and HandleBands does
 * the per-band work on a band collection.
 */
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil;
using Autodesk.Civil.DatabaseServices;

using AutoCAD.Extensions.DatabaseServices;

namespace BandDatasource
{
    internal static partial class DatasourceHandler
    {
        public static void SetDataSources(IEnumerable<ObjectId<ProfileView>> profileViewIds, ObjectId<Network> pipeNetworkId)
        {
            foreach (ObjectId<ProfileView> profileViewId in profileViewIds)
            {
                SetDataSources(profileViewId, pipeNetworkId);
            }
        }

        private static void HandleBands(ProfileViewBandItemCollection bands, ObjectId<Network> pipeNetworkId)
        {
            foreach (ProfileViewBandItem band in bands)
            {
                // Only pipe network bands are changed, and a null network id sets nothing.
                if (!pipeNetworkId.IsNull && band.BandType == BandType.PipeNetwork)
                {
                    band.DataSourceId = (ObjectId)pipeNetworkId;
                }
            }
        }
    }
}
