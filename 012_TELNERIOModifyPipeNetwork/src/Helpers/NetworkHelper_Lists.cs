using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

namespace TELNERIO.ModifyPipeNetwork.Helpers
{
    public partial class NetworkHelper
    {
        /// <summary>Every pipe network of the drawing with its name.</summary>
        public static List<KeyValuePair<ObjectId, string>> GetAllNetworks()
        {
            var result = new List<KeyValuePair<ObjectId, string>>();
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in CivilApplication.ActiveDocument.GetPipeNetworkIds())
                    result.Add(new KeyValuePair<ObjectId, string>(id, ((Network)ta.GetObject(id, OpenMode.ForRead)).Name));
                ta.Commit();
            }
            return result;
        }

        /// <summary>The pipes of the network with their names; none for a null id.</summary>
        public static List<KeyValuePair<ObjectId, string>> GetListOfPipes(ObjectId networkId)
            => GetParts(networkId, false);

        /// <summary>The structures of the network with their names; none for a null id.</summary>
        public static List<KeyValuePair<ObjectId, string>> GetListOfStructures(ObjectId networkId)
            => GetParts(networkId, true);

        private static List<KeyValuePair<ObjectId, string>> GetParts(ObjectId networkId, bool structures)
        {
            var result = new List<KeyValuePair<ObjectId, string>>();
            if (networkId.IsNull)
                return result;
            using (Transaction ta = networkId.Database.TransactionManager.StartTransaction())
            {
                Network network = (Network)ta.GetObject(networkId, OpenMode.ForRead);
                foreach (ObjectId id in structures ? network.GetStructureIds() : network.GetPipeIds())
                    result.Add(new KeyValuePair<ObjectId, string>(id, ((Part)ta.GetObject(id, OpenMode.ForRead)).Name));
                ta.Commit();
            }
            return result;
        }

        /// <summary>The structures at the start and the end of the pipe, those it has; none for a null id.</summary>
        public static List<KeyValuePair<ObjectId, string>> GetListOfStructuresConnectedToPipe(ObjectId pipeId)
        {
            var result = new List<KeyValuePair<ObjectId, string>>();
            if (pipeId.IsNull)
                return result;
            using (Transaction ta = pipeId.Database.TransactionManager.StartTransaction())
            {
                Pipe pipe = (Pipe)ta.GetObject(pipeId, OpenMode.ForRead);
                foreach (ObjectId id in new[] { pipe.StartStructureId, pipe.EndStructureId })
                {
                    if (!id.IsNull)
                        result.Add(new KeyValuePair<ObjectId, string>(id, ((Structure)ta.GetObject(id, OpenMode.ForRead)).Name));
                }
                ta.Commit();
            }
            return result;
        }

        /// <summary>
        /// True for a structure of the network that lies inside the area; without an area every structure of the
        /// network counts.
        /// </summary>
        public static bool IsValidStructure(ObjectId structureId, ObjectId networkId, Polyline area)
        {
            if (structureId.IsNull || networkId.IsNull)
                return false;
            using (Transaction ta = structureId.Database.TransactionManager.StartTransaction())
            {
                Structure structure = ta.GetObject(structureId, OpenMode.ForRead) as Structure;
                bool valid = structure != null && structure.NetworkId == networkId
                             && IsAddAble(area, area == null, structure.Position, structure.Position, true);
                ta.Commit();
                return valid;
            }
        }
    }
}
