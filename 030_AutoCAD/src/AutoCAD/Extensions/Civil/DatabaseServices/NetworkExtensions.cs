/*
 * Finds Civil pipe networks and their parts in the active drawing and lets the user pick a network
 * by clicking one of its parts. Network ids come straight from the active Civil document; part ids
 * are gathered by opening each network read-only inside one TransactionHelper.Wrap call. The
 * picking method hands the part-gathering method to the editor prompt as a delegate, then resolves
 * the picked part to its network in a second transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using Autodesk.Civil.Settings;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.EditorInput;
using Exception = System.Exception;
using ArgumentException = System.ArgumentException;
using ThreadState = System.Threading.ThreadState;

// ReSharper disable CheckNamespace

namespace AutoCAD.Extensions.Civil.DatabaseServices
{
    public static class NetworkExtensions
    {
        public static List<ObjectId<Network>> GetAllNetworksFromActiveDwg()
        {
            // Each untyped ObjectId is wrapped in ObjectId<Network> without being opened; a
            // drawing without networks yields an empty list.
            return CivilApplication.ActiveDocument.GetPipeNetworkIds().Cast<ObjectId>().Select(networkId=>new ObjectId<Network>(networkId)).ToList();
        }

        public static List<ObjectId<Part>> GetAllNetworkPartsFromActiveDwg()
        {
            List<ObjectId<Part>> partsIds = new List<ObjectId<Part>>();
            var networkIds = GetAllNetworksFromActiveDwg();
            TransactionHelper.Wrap(transaction =>
            {
                foreach (ObjectId<Network> networkId in networkIds)
                {
                    // The using declaration disposes each opened network before the next one is
                    // opened.
                    using var network = networkId.GetObject(transaction, OpenMode.ForRead);
                    partsIds.AddRange(network.GetPartIds().Cast<ObjectId>().Select(partId=> new ObjectId<Part>(partId)));
                }
            });
            return partsIds;
        }

        public static ObjectId<Network> PickNetworkByPart(string message)
        {
            // The prompt runs before the transaction below is started, so the user interaction
            // happens outside it.
            var pickResult = Application.DocumentManager.CurrentDocument.Editor.GetEntityId<Part>(message, GetAllNetworkPartsFromActiveDwg);
            return TransactionHelper.Wrap(ta =>
            {
                if (pickResult.Status == PromptStatus.OK)
                {
                    var part = pickResult.PickedEntity.GetObject(OpenMode.ForRead);
                    if (part != null)
                    {
                        ObjectId networkId = part.NetworkId;
                        if (!networkId.IsNull)
                        {
                            return new ObjectId<Network>(networkId);
                        }
                    }
                }
                // A cancelled prompt, a null part or a part without a network all return the
                // default id rather than throwing, so callers must check for it.
                return default;
            });
        }
    }
}
