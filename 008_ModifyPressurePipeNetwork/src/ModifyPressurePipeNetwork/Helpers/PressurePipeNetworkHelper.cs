/*
 * Queries pressure pipe networks: it lists every network of the active Civil document, finds a
 * part by name inside one network, and lists a network's pipe runs. AllNetworks and
 * AllPipeRunsOnNetwork open and discard their own read-only transactions. NameExists works inside
 * a transaction the caller owns, so it must be called while that transaction is open. Lists come
 * back re-sorted by name.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using System.Collections.Generic;

using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace ModifyPressurePipeNetwork.Helpers
{
    // Hier definieren wir PressurePipeNetwork Helfer für die interaktionen mit Civil Netzwerken
    public partial class PressurePipeNetworkHelper
    {
        public static Dictionary<ObjectId, string> AllNetworks(Document doc)
        {
            Dictionary<ObjectId, string> networks = new Dictionary<ObjectId, string>();
            CivilDocument civilDocument = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument;
            using (Transaction ta = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // The ids come from CivilApplication.ActiveDocument, not from doc. The try
                    // around the loop means a failure returns the networks read so far.
                    foreach (ObjectId Id in Autodesk.Civil.ApplicationServices.CivilDocumentPressurePipesExtension.GetPressurePipeNetworkIds(civilDocument))
                    {
                        PressurePipeNetwork o = (PressurePipeNetwork)ta.GetObject(Id, OpenMode.ForRead);
                        networks.Add(Id, o.Name);
                    }
                }
                catch
                {
                }
            }
            return networks.OrderBy(kvp => kvp.Value).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        }

        public static bool NameExists(Transaction ta, ObjectId pressurePipeNetworkId, string name, out ObjectId partId)
        {
            partId = ObjectId.Null;
            PressurePipeNetwork network = (PressurePipeNetwork)ta.GetObject(pressurePipeNetworkId, OpenMode.ForRead);
            // Pipes are searched first, then fittings, then appurtenances; the first part whose
            // name equals the given one exactly, case included, wins.
            var pressurePartIds = network.GetPipeIds().Cast<ObjectId>()
              .Concat(network.GetFittingIds().Cast<ObjectId>())
              .Concat(network.GetAppurtenanceIds().Cast<ObjectId>());
            foreach (ObjectId Id in pressurePartIds)
            {
                var pressurePart = ta.GetObject(Id, OpenMode.ForRead) as PressurePart;
                if (pressurePart != null && pressurePart.Name == name)
                {
                    partId = Id;
                    return true;
                }
            }
            // When false is returned, partId stays ObjectId.Null.
            return false;
            
        }

        public static Dictionary<ObjectId, string> AllPipeRunsOnNetwork(ObjectId pressurePipeNetworkId)
        {
            Dictionary<ObjectId, string> allPipeRuns = new Dictionary<ObjectId, string>();
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            using (Transaction ta = doc.Database.TransactionManager.StartTransaction())
            {
                PressurePipeNetwork net = (PressurePipeNetwork)ta.GetObject(pressurePipeNetworkId, OpenMode.ForRead);
                // A network without pipe runs gives an empty dictionary.
                if (net.HasPipeRun)
                {
                    foreach (PressurePipeRun Id in net.PipeRuns)
                    {
                        // Entries are keyed by each run's AlignmentId, so two runs sharing an
                        // alignment make Add throw ArgumentException, which is not caught here.
                        allPipeRuns.Add(Id.AlignmentId, Id.Name);
                    }
                }
            }
            return allPipeRuns.OrderBy(kvp => kvp.Value).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        }

    }
}
