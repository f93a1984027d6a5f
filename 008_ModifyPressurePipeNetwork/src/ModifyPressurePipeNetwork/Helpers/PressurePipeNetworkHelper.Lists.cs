using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;

namespace ModifyPressurePipeNetwork.Helpers
{
    public partial class PressurePipeNetworkHelper
    {
        public static Dictionary<ObjectId, string> GetAllPressurePipeNetworks(CivilDocument doc)
            => AllNetworks(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument);

        /// <summary>
        /// The pipe runs of the network, keyed by their alignment; none for a null network.
        /// </summary>
        public static Dictionary<ObjectId, string> GetPipeRunsFromNetwork(ObjectId pressurePipeNetworkId)
            => pressurePipeNetworkId.IsNull ? new Dictionary<ObjectId, string>() : AllPipeRunsOnNetwork(pressurePipeNetworkId);
    }
}
