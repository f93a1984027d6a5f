/*
 * Collects the pressure pipes, fittings and appurtenances of chosen pipe runs in one pressure
 * network and renames them from naming templates. The constructor fills the three lists and builds
 * a summary string of their counts. Renaming walks each list in the order its parts were read,
 * with a separate counter per part kind that starts at the template's start value and grows by its
 * step. Before a name is used, it is checked against the names already in the network, and the
 * chosen conflict option decides whether to skip numbers or move the other part aside.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using ModifyPressurePipeNetwork.Helpers;
using ModifyPressurePipeNetwork.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ModifyPressurePipeNetwork.Renaming
{
    public partial class PartsNameModifier
    {
        public ObjectId NetworkId { get; }
        /// <summary>
        /// Only KeyValuePair&lt;ObjectId, string&gt; entries are used; the key is matched against a
        /// pipe run's alignment id.
        /// </summary>
        public IList PipeRunIds { get; }

        public string PartsInfo { get; set; }

        public List<PartInfo> Pipes { get; set; }
        public List<PartInfo> Fittings { get; set; }
        public List<PartInfo> Appurtenances { get; set; }

        public PartsNameModifier(ObjectId networkId, IList pipeRunIds)
        {
            NetworkId = networkId;
            PipeRunIds = pipeRunIds;
            Pipes = new List<PartInfo>();
            Fittings = new List<PartInfo>();
            Appurtenances = new List<PartInfo>();
            // Reading must come before CreateInfoString, since the summary takes the list counts
            // at that moment.
            ReadPipeRun();
            CreateInfoString();
        }

        private void CreateInfoString()
        {
            // The resource format gets the counts in the order pipes, fittings, appurtenances.
            PartsInfo = string.Format(Properties.Resources.PartsInfo, Pipes.Count, Fittings.Count, Appurtenances.Count);
        }
        /// <summary>
        /// Builds the token values for one part, so the NetworkName token comes from the part being
        /// named, not from the network id held here.
        /// </summary>
        private string GetNameFromTemplate(TemplateData template, int counter, PressurePart part, string pipeRunName)
        {
            Dictionary<ModifyPressurePipeNetwork.Model.NamingToken, string> tokenValues = new()
            {
                { ModifyPressurePipeNetwork.Model.NamingToken.NetworkName, part.NetworkName },
                { ModifyPressurePipeNetwork.Model.NamingToken.PipeRun, pipeRunName },
                { ModifyPressurePipeNetwork.Model.NamingToken.Counter, counter.ToString() }
            };
            return template.Render(tokenValues, counter, template.SelectedCounterStyle);
        }

        /// <summary>
        /// Returns the name for currentPart and leaves counter on the next number to try. Example
        /// with counter 3 and increment 1: if "Pipe-3" is free, or already belongs to currentPart,
        /// it returns "Pipe-3" and counter becomes 4.
        /// </summary>
        private string ResolveNameConflict(Transaction ta, TemplateData template, PressurePart currentPart, string pipeRunName,
            ref int counter, int increment, NameConflictOption option)
        {
            var nextName = GetNameFromTemplate(template, counter, currentPart, pipeRunName);
            if (!PressurePipeNetworkHelper.NameExists(ta, NetworkId, nextName, out ObjectId conflictingPart)
                || conflictingPart == currentPart.ObjectId)
            {
                counter += increment;
                return nextName;
            }
            // Skip example: counter 3, step 1, "Pipe-3" and "Pipe-4" held by other parts; the loop
            // stops at "Pipe-5", which is returned, and counter ends at 6.
            if (option == NameConflictOption.Skip)
            {
                while (PressurePipeNetworkHelper.NameExists(ta, NetworkId, nextName, out ObjectId takenBy)
                    && takenBy != currentPart.ObjectId)
                {
                    counter += increment;
                    nextName = GetNameFromTemplate(template, counter, currentPart, pipeRunName);
                }
                // The loop stops on the first number that is free or already the part's own name,
                // which is now in use, so step past it.
                counter += increment;
            }
            else if (option == NameConflictOption.RenameExisting && !conflictingPart.IsNull)
            {
                // The part that holds the wanted name is opened for write in the same transaction
                // so its new name is committed together with the others.
                PressurePart existingPart = (PressurePart)ta.GetObject(conflictingPart, OpenMode.ForWrite);
                // Its search starts one step past the current number, because the current number
                // is handed to currentPart; the counter here is local, so the shared counter moves
                // only one step.
                int existingCounter = counter + increment;
                var existingName = GetNameFromTemplate(template, existingCounter, existingPart, pipeRunName);
                // Any holder counts as a clash here, so the existing part always ends on a name
                // not yet in the network.
                while (PressurePipeNetworkHelper.NameExists(ta, NetworkId, existingName, out _))
                {
                    existingCounter += increment;
                    existingName = GetNameFromTemplate(template, existingCounter, existingPart, pipeRunName);
                }
                existingPart.Name = existingName; // Rename existing
                counter += increment;
            }
            return nextName;
        }
        private void ReadPipeRunParts(Transaction ta)
        {
            PressurePipeNetwork network = (PressurePipeNetwork)ta.GetObject(NetworkId, OpenMode.ForRead);

            // With no pipe runs in the network or no ids given, all three lists stay empty.
            if (network.HasPipeRun && PipeRunIds != null)
            {
                foreach (var prun in PipeRunIds.OfType<KeyValuePair<ObjectId, string>>())
                {
                    // Runs whose alignment id has no match in the network are skipped without
                    // error.
                    PressurePipeRun run = network.PipeRuns.FirstOrDefault(p => p.AlignmentId == prun.Key);
                    if (run != null)
                    {
                        // Parts are stored in the order GetPartIds returns them, which fixes the
                        // order of the numbers handed out later.
                        foreach (ObjectId id in run.GetPartIds())
                        {
                            // Part types other than pipes, fittings and appurtenances are read but
                            // not stored.
                            var part = (Autodesk.Civil.DatabaseServices.Entity)ta.GetObject(id, OpenMode.ForRead);
                            if (part is PressurePipe pipe)
                            {
                                // making a list of pipes in a full pipe run
                                Pipes.Add(new PartInfo(id, pipe.Name, run.Name));
                            }
                            else if (part is PressureFitting fitting)
                            {
                                Fittings.Add(new PartInfo(id, fitting.Name, run.Name));
                            }
                            else if (part is PressureAppurtenance appurtenance)
                            {
                                Appurtenances.Add(new PartInfo(id, appurtenance.Name, run.Name));
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Each of the three kinds is renamed only if its flag is set, and each uses its own
        /// template, start value and step; all writes go through the caller's transaction.
        /// </summary>
        private void RenameParts(RenamePressureNetworkModel model, Transaction ta)
        {
            if (model.IsRenamePipes)
            {
                int pipeCounter = model.PipeTemplate.StartValue;
                int increment = model.PipeTemplate.Steps;
                foreach (var part in Pipes)
                {
                    var pipe = (PressurePipe)ta.GetObject(part.PartId, OpenMode.ForWrite);
                    string newName = ResolveNameConflict(ta, model.PipeTemplate, pipe, part.PipeRunName, ref pipeCounter, increment, model.SelectedConflictOption);
                    part.RenamePart(newName, pipe);
                }
            }
            if (model.IsRenameFittings)
            {
                int fittingsCounter = model.FittingsTemplate.StartValue;
                int increment = model.FittingsTemplate.Steps;
                foreach (var part in Fittings)
                {
                    var fitting = (PressureFitting)ta.GetObject(part.PartId, OpenMode.ForWrite);
                    // A reducer is renamed only when exactly two of its connections lead to
                    // collected pipes of the same run as the reducer; otherwise it keeps its name
                    // and uses no counter number.
                    if (fitting.PartType == Autodesk.Civil.DatabaseServices.PressurePartType.Reducer)
                    {
                        int connectionsCount = 0;
                        for (int i = 0; i < fitting.ConnectionCount; i++)
                        {
                            PressurePartConnection connection = fitting.GetConnectionAt(i);
                            // The pipe list is searched once per connection, so this check costs
                            // about connections times pipes.
                            if (Pipes.Any(p => p.PartId == connection.ConnectedId && part.PipeRunName == p.PipeRunName))
                            {
                                connectionsCount++;
                            }
                        }
                        if (connectionsCount != 2)
                        {
                            continue;
                        }
                    }
                    string newName = ResolveNameConflict(ta, model.FittingsTemplate, fitting, part.PipeRunName, ref fittingsCounter, increment, model.SelectedConflictOption);
                    part.RenamePart(newName, fitting);
                }
            }
            if (model.IsRenameAppurtenances)
            {
                int appurtenancesCounter = model.AppurtenancesTemplate.StartValue;
                int increment = model.AppurtenancesTemplate.Steps;
                foreach (var part in Appurtenances)
                {
                    var appurtenance = (PressureAppurtenance)ta.GetObject(part.PartId, OpenMode.ForWrite);
                    string newName = ResolveNameConflict(ta, model.AppurtenancesTemplate, appurtenance, part.PipeRunName, ref appurtenancesCounter, increment, model.SelectedConflictOption);
                    part.RenamePart(newName, appurtenance);
                }
            }
        }
    }
}
