/*
 * Follows pipe-network connectivity by comparing pipe names. SearchNextConnection moves outward
 * through the network named in Anschlussnetz and inserts a StructureData row for each structure it
 * reaches for the first time. The SearchConnection overload with a ref Pipe chooses, among the
 * structures next to a start structure, the first one from which the end structure can be reached,
 * and the bool overloads answer that question with a depth-first search. Neighbours come from
 * ListNetworkStructureIds and pipes from ListNetworkPipIds, so with empty lists nothing is found.
 */
namespace TELNERIO.ModifyPipeNetwork
{
    #region

    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.Civil.DatabaseServices;

    using TELNERIO.ModifyPipeNetwork.Helpers;

    using System;
    using System.Collections.Generic;

    using ApplicationServices = Autodesk.Civil.ApplicationServices;

    #endregion

    public partial class NetWorkData
    {
        /// <summary>
        /// Nexts the structure connection.
        /// </summary>
        /// <param name="ta">The ta.</param>
        /// <param name="list">The list.</param>
        /// <param name="change">if set to <c>true</c> [change].</param>
        /// <param name="desc">The desc.</param>
        /// <param name="actpipeName">Name of the actpipe.</param>
        /// <param name="actStructureDataName">Name of the act structure data.</param>
        public void SearchNextConnection(Transaction ta, List<StructureData> list, bool change, string desc, string actpipeName, string actStructureDataName, int il)
        {
            // Any exception ends the whole search silently, so rows inserted before the failure
            // stay in the list.
            try
            {
                foreach (ObjectId id in ApplicationServices.CivilApplication.ActiveDocument.GetPipeNetworkIds())
                {
                    Network network = ta.GetObject(id, OpenMode.ForRead) as Network;
                    foreach (ObjectId id2 in network.GetStructureIds())
                    {
                        Structure structure = ta.GetObject(id2, OpenMode.ForRead) as Structure;
                        // Only the structure of the connecting network that carries the current
                        // row's name is expanded.
                        if (!structure.NetworkName.Equals(this.Anschlussnetz) || !actStructureDataName.Equals(structure.Name))
                        {
                            continue;
                        }

                        string[] connection = structure.GetConnectedPipeNames();
                        for (int k = 0; k < connection.Length; k++)
                        {
                            // The pipe used to arrive here is skipped so the search does not go
                            // back along it.
                            if (connection[k].Equals(actpipeName))
                            {
                                continue;
                            }

                            // The pipe is looked up by name in the network of SelectedNetworkId; a
                            // null result skips that name.
                            Pipe actualpipe = NetworkHelper.GetPipe(ta, this.SelectedNetworkId.Key, connection[k]);
                            if (actualpipe == null || actualpipe.Name.Equals(actpipeName))
                            {
                                continue;
                            }
                            StructureData sd = new StructureData(this);
                            Structure seccontstructure = null;
                            ObjectId ancessid = ObjectId.Null;
                            ObjectId startstru = actualpipe.StartStructureId;
                            // The structure at the other end of the pipe is the end structure when
                            // the pipe starts at this structure, and the start structure
                            // otherwise.
                            if (startstru.Equals(id2))
                            {
                                ancessid = actualpipe.EndStructureId;
                            }
                            else
                            {
                                ancessid = actualpipe.StartStructureId;
                            }

                            if (!ancessid.Equals(ObjectId.Null))
                            {
                                seccontstructure = ta.GetObject(ancessid, OpenMode.ForRead) as Structure;
                            }

                            // A structure already in the list, matched by ObjectId, is not added
                            // again, which also stops the recursion on loops.
                            if (seccontstructure != null && !list.Exists(s => s.StructureId.Equals(seccontstructure.ObjectId)))
                            {
                                this.SetDataPipe(sd, desc, actualpipe, seccontstructure);
                                sd.StructureId = seccontstructure.ObjectId;
                                sd.StructureDataName = seccontstructure.Name;
                                sd.IsAbzweig = true;
                                sd.PartDescription = network.Name;
                                // Each new row is inserted right after the current one, and its
                                // own branches go after it. Example: with the current row at index
                                // 5, child A goes to 6 and A's child A1 to 7; a second child B
                                // then goes to 6, moving A to 7 and A1 to 8, so sibling branches
                                // appear in reverse order, each followed by its own descendants.
                                list.Insert(il + 1, sd);

                                this.SearchNextConnection(
                                    ta,
                                    list,
                                    change,
                                    desc,
                                    actualpipe.Name,
                                    sd.StructureDataName,
                                    il + 1);
                            }
                        }
                    }
                }
            }
            catch
            {
                // ignore
            }
        }

        /// <summary>
        /// Searches the next structure from the start structure towards the end structure.
        /// </summary>
        /// <param name="ta">The ta.</param>
        /// <param name="startstructure">The startstructure.</param>
        /// <param name="endstructure">The endstructure.</param>
        /// <param name="pipe">The connecting pipe.</param>
        /// <returns>The next structure or null.</returns>
        public Structure SearchConnection(Transaction ta, Structure startstructure, Structure endstructure, ref Pipe pipe)
        {
            // pipe stays null unless a connecting pipe is found by name in ListNetworkPipIds.
            pipe = null;
            // Tries the start structure's pipes in the order of GetConnectedPipeNames and returns
            // the first neighbour that either is the end structure or leads to it, so with several
            // routes the first pipe in that order wins.
            foreach (string pipename in startstructure.GetConnectedPipeNames())
            {
                foreach (ObjectId id in this.ListNetworkStructureIds)
                {
                    Structure structure = ta.GetObject(id, OpenMode.ForRead) as Structure;
                    if (structure.Name.Equals(startstructure.Name))
                    {
                        continue;
                    }

                    foreach (string name in structure.GetConnectedPipeNames())
                    {
                        if (!name.Equals(pipename))
                        {
                            continue;
                        }

                        // Structures are identified by name, not by ObjectId.
                        if (structure.Name.Equals(endstructure.Name))
                        {
                            for (int i = 0; i < this.ListNetworkPipIds.Count; i++)
                            {
                                // Errors while looking up the pipe are ignored here, and the
                                // structure is still returned even if no pipe was set.
                                try
                                {
                                    Pipe actualpipe = ta.GetObject(this.ListNetworkPipIds[i], OpenMode.ForRead) as Pipe;
                                    if (actualpipe.Name.Equals(pipename))
                                    {
                                        pipe = actualpipe;
                                        break;
                                    }
                                }
                                catch
                                {
                                    // ignore
                                }
                            }

                            return structure;
                        }

                        // The reachability check starts at the neighbour and treats the original
                        // start as already visited, so it cannot find a route back through it.
                        if (this.SearchConnection(ta, structure, startstructure, endstructure))
                        {
                            for (int i = 0; i < this.ListNetworkPipIds.Count; i++)
                            {
                                Pipe actualpipe = ta.GetObject(this.ListNetworkPipIds[i], OpenMode.ForRead) as Pipe;
                                if (actualpipe.Name.Equals(pipename))
                                {
                                    pipe = actualpipe;
                                    break;
                                }
                            }

                            return structure;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Checks whether the end structure can be reached from the start structure.
        /// </summary>
        /// <param name="ta">The ta.</param>
        /// <param name="startstructure">The startstructure.</param>
        /// <param name="oldstructure">The previous structure.</param>
        /// <param name="endstructure">The endstructure.</param>
        /// <returns><c>true</c> if the end structure is reached.</returns>
        public bool SearchConnection(Transaction ta, Structure startstructure, Structure oldstructure, Structure endstructure)
        {
            // Seeds the visited set with the structure the search came from.
            return this.SearchConnection(ta, startstructure, endstructure, new HashSet<string> { oldstructure.Name });
        }

        /// <summary>
        /// Checks whether the end structure can be reached from the start structure without visiting a structure twice.
        /// </summary>
        /// <param name="ta">The ta.</param>
        /// <param name="startstructure">The startstructure.</param>
        /// <param name="endstructure">The endstructure.</param>
        /// <param name="visited">The names of the structures already visited.</param>
        /// <returns><c>true</c> if the end structure is reached.</returns>
        private bool SearchConnection(Transaction ta, Structure startstructure, Structure endstructure, HashSet<string> visited)
        {
            // One visited set is shared by the whole search and never shrinks on backtracking.
            // Each structure is therefore expanded at most once, which keeps the search finite on
            // cyclic networks; the method only tells whether the end can be reached and does not
            // list routes.
            visited.Add(startstructure.Name);
            foreach (string pipename in startstructure.GetConnectedPipeNames())
            {
                foreach (ObjectId id in this.ListNetworkStructureIds)
                {
                    Structure structure = ta.GetObject(id, OpenMode.ForRead) as Structure;
                    if (visited.Contains(structure.Name))
                    {
                        continue;
                    }

                    foreach (string name in structure.GetConnectedPipeNames())
                    {
                        if (!name.Equals(pipename))
                        {
                            continue;
                        }

                        // Reaching the end structure through any shared pipe name ends the search
                        // with true.
                        if (structure.Name.Equals(endstructure.Name))
                        {
                            return true;
                        }

                        if (this.SearchConnection(ta, structure, endstructure, visited))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
