/*
 * Lists the pressure pipe networks of the active Civil 3D drawing as typed ids, lets the user pick
 * one in the editor, and reads a network's name. PickPressurePipeNetwork passes two things to the
 * editor's GetEntityId helper: the listing method as the candidate source, and a translator that
 * turns a picked entity into a network id. The translator accepts any pressure part and returns
 * the network that owns it. Names are read inside a transaction opened by TransactWith.
 */
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.EditorInput;

namespace BandDatasource.Extensions
{
    /// <summary>
    /// Extensions for Autodesk.Civil.DatabaseServices.PressurePipeNetwork
    /// </summary>
    public static class PressurePipeNetworkExtensions
    {
        public static List<ObjectId<PressurePipeNetwork>> GetAllPressurePipeNetworksFromActiveDwg()
        {
            // GetPressurePipeNetworkIds yields an untyped collection, so each element is cast to a
            // raw ObjectId and then wrapped in the typed id.
            return CivilApplication.ActiveDocument.GetPressurePipeNetworkIds().Cast<Autodesk.AutoCAD.DatabaseServices.ObjectId>().Select(pressurePipeNetworkId => new ObjectId<PressurePipeNetwork>(pressurePipeNetworkId)).ToList();
        }

        public static PromptEntityIdResult<PressurePipeNetwork> PickPressurePipeNetwork(this Editor editor, string message)
        {
            return editor.GetEntityId(message, GetAllPressurePipeNetworksFromActiveDwg, TryGetPressurePipeNetworkIdFromPickResult);
        }

        public static string GetPressurePipeNetworkNameById(ObjectId<PressurePipeNetwork> id)
        {
            // Returns an empty string when the object cannot be opened as a network.
            return id.TransactWith(ta => id.GetObject(OpenMode.ForRead)?.Name ?? string.Empty);
        }

        /// <summary>
        /// Runs inside the caller's transaction, so GetObject needs no transaction of its own.
        /// </summary>
        private static ObjectId<PressurePipeNetwork> TryGetPressurePipeNetworkIdFromPickResult(Transaction ta, PromptEntityResult pickResult)
        {
            if (pickResult.Status == PromptStatus.OK)
            {
                PressurePart pressurePart = pickResult.ObjectId.GetObject(OpenMode.ForRead).As<PressurePart>();

                if (pressurePart != null)
                {
                    ObjectId pressurePipeNetworkId = pressurePart.NetworkId;

                    if (!pressurePipeNetworkId.IsNull)
                    {
                        return new ObjectId<PressurePipeNetwork>(pressurePipeNetworkId);
                    }
                }
            }

            // A cancelled prompt, a picked entity that is not a pressure part, or a part without a
            // network all end here as a default typed id.
            return new ObjectId<PressurePipeNetwork>();
        }
    }
}
