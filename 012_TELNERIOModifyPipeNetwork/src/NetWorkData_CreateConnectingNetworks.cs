/*
 * Adds rows for a connecting pipe network to a structure list when Anschlussnetzeinbeziehen is on.
 * For each listed structure it looks in every other network for pipes of the network named by
 * Anschlussnetz whose start or end point lies within 0.010 units of the structure in plan. The
 * structure at the far end of such a pipe becomes a branch row inserted right after the row it
 * connects to, and SearchNextConnection then continues outward from it.
 */
namespace TELNERIO.ModifyPipeNetwork
{
    #region

    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.Civil.ApplicationServices;
    using Autodesk.Civil.DatabaseServices;

    using AutoCAD.Extensions.Geometry;

    using System;
    using System.Collections.Generic;

    using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

    #endregion

    public partial class NetWorkData
    {
        /// <summary>
        /// Creates the connecting networks.
        /// </summary>
        /// <param name="ta">The ta.</param>
        /// <param name="list">The list.</param>
        /// <param name="change">if set to <c>true</c> [change].</param>
        /// <param name="desc">The desc.</param>
        public void CreateConnectingNetworks(
            Transaction ta,
            List<StructureData> list,
            bool change = false,
            string desc = "Anschlussnetz")
        {
            // With connecting networks switched off, the list is returned unchanged.
            if (!this.Anschlussnetzeinbeziehen)
            {
                return;
            }

            // The loop walks backwards because rows are inserted at i + 1; those insertions never
            // shift the lower indexes still to be visited, and new rows are not scanned again by
            // this loop.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                try
                {
                    StructureData data = list[i];
                    Structure structure = ta.GetObject(data.StructureId, OpenMode.ForRead) as Structure;
                    Point3d point = structure.Position;
                    foreach (ObjectId pipenetworkid in CivilApplication.ActiveDocument.GetPipeNetworkIds())
                    {
                        Network network = ta.GetObject(pipenetworkid, OpenMode.ForRead) as Network;
                        if (network == null)
                        {
                            continue;
                        }

                        // Only structures of other networks are considered.
                        if (structure.NetworkName.Equals(network.Name))
                        {
                            continue;
                        }

                        // Networks without structures are skipped, since a match needs a structure
                        // at the far end.
                        if (network.GetStructureIds().Count <= 0)
                        {
                            continue;
                        }

                        for (int j = 0; j < network.GetPipeIds().Count; j++)
                        {
                            Pipe pipe = ta.GetObject(network.GetPipeIds()[j], OpenMode.ForRead) as Pipe;
                            // Only pipes that belong to the network named in Anschlussnetz are
                            // used.
                            if (pipe == null || !this.Anschlussnetz.Equals(pipe.NetworkName))
                            {
                                continue;
                            }

                            Structure newStructure = null;
                            if (pipe != null)
                            {
                                // Positions are compared in 2D with a tolerance of 0.010. For
                                // example, a structure at (100, 50) and a pipe starting at
                                // (100.004, 50.003) are 0.005 apart, so the pipe's end structure
                                // is taken. If both ends qualify, the check that follows replaces
                                // it with the start structure.
                                if (point.Distance2dTo(pipe.StartPoint) < 0.010 && !pipe.EndStructureId.IsNull)
                                {
                                    newStructure = ta.GetObject(pipe.EndStructureId, OpenMode.ForRead) as Structure;
                                }

                                if (point.Distance2dTo(pipe.EndPoint) < 0.010 && !pipe.StartStructureId.IsNull)
                                {
                                    newStructure = ta.GetObject(pipe.StartStructureId, OpenMode.ForRead) as Structure;
                                }

                                if (newStructure != null)
                                {
                                    StructureData data2 = new StructureData(this);
                                    this.SetDataPipe(data2, desc, pipe, newStructure);
                                    // Links the new row to the structure it hangs from and names
                                    // it after the structure of the connecting network.
                                    data2.PrevStructureId = structure.ObjectId;
                                    data2.StructureId = newStructure.ObjectId;
                                    data2.StructureDataName = newStructure.Name;
                                    data2.IsAbzweig = true;
                                    data2.PartDescription = network.Name;
                                    // The row is placed directly after the structure it connects
                                    // to, and the search continues from it at that position.
                                    list.Insert(i + 1, data2);
                                    this.SearchNextConnection(ta, list, change, desc, pipe.Name, data2.StructureDataName, i + 1);
                                }
                            }
                        }
                    }
                }
                catch (Autodesk.AutoCAD.Runtime.Exception ex)
                {
                    // An AutoCAD runtime error affects only this row: the message goes to the
                    // command line and the loop moves on to the previous row.
                    AcApp.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nError during copy: " + ex.Message);
                }
            }
        }
    }
}
