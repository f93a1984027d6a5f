/*
 * Fills and extends lists of StructureData rows for a run of structures. CreateStructureData
 * updates the existing rows of one structure. Createbranches and SearchNextBranch add rows from
 * StructureList for structures that share a pipe with a row already in the list, and SetDataPipe
 * copies one pipe's slope, heights and part data into a row. New rows are inserted right after the
 * row they branch from, and a StructureList row already in the list is skipped, which also ends
 * the recursion.
 */
namespace TELNERIO.ModifyPipeNetwork
{
    #region

    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.Civil.DatabaseServices;

    using AutoCAD.Extensions.Geometry;

    using TELNERIO.ModifyPipeNetwork.Helpers;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

    #endregion

    public partial class NetWorkData
    {
        /// <summary>
        /// Creates the structure data.
        /// </summary>
        /// <param name="ta">The ta.</param>
        /// <param name="structure">The structure.</param>
        /// <param name="pipe">The pipe.</param>
        /// <param name="list">The list.</param>
        /// <param name="change">if set to <c>true</c> [change].</param>
        /// <param name="desc">The desc.</param>
        public void CreateStructureData(
            Transaction ta,
            Structure structure,
            Pipe pipe,
            List<StructureData> list,
            bool change = true,
            string desc = "")
        {
            // Every row of StructureList carrying the structure's name is updated through SetData
            // and added once to list.
            for (int i = 0; i < this.StructureList.Count; i++)
            {
                StructureData data = this.StructureList[i];
                if (!data.StructureDataName.Equals(structure.Name))
                {
                    continue;
                }

                data.SetData(structure, pipe, change, desc);
                if (!list.Contains(data))
                {
                    list.Add(data);
                }
            }
        }

        /// <summary>
        /// Creates the branches.
        /// </summary>
        /// <param name="ta">The ta.</param>
        /// <param name="list">The list.</param>
        public void Createbranches(Transaction ta, List<StructureData> list, bool change = false, string desc = "Abzweig")
        {
            // The loop walks backwards so that rows inserted at i + 1 do not shift the rows still
            // to be visited.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                try
                {
                    StructureData data = list[i];
                    Structure structure = ta.GetObject(data.StructureId, OpenMode.ForRead) as Structure;
                    string id = string.Empty;
                    // id holds the name of the pipe the row was reached by, or stays empty for a
                    // row without a previous pipe; that pipe is not followed again.
                    if (!data.PrevPipeId.Equals(0) && !data.PrevPipeId.Equals(ObjectId.Null))
                    {
                        id = (ta.GetObject(data.PrevPipeId, OpenMode.ForRead) as Pipe).Name;
                    }

                    string name = data.StructureDataName;

                    string[] newconnection = structure.GetConnectedPipeNames();
                    // The start and end structures get no branches.
                    if (structure.Name.Equals(this.Startschacht) || structure.Name.Equals(this.Endschacht))
                    {
                        continue;
                    }

                    {
                        for (int j = 0; j < this.StructureList.Count; j++)
                        {
                            StructureData d = this.StructureList[j];
                            // Rows already in the list are not reconsidered.
                            if (list.Contains(d))
                            {
                                continue;
                            }

                            Structure secondstructure =
                                ta.GetObject(d.StructureId, OpenMode.ForRead) as Structure;
                            if (name.Equals(secondstructure.Name))
                            {
                                continue;
                            }

                            string[] connection = secondstructure.GetConnectedPipeNames();
                            for (int k = 0; k < connection.Length; k++)
                            {
                                // A branch is a pipe name shared by both structures other than the
                                // pipe the current row came from.
                                if (!newconnection.Contains(connection[k]) || connection[k].Equals(id))
                                {
                                    continue;
                                }

                                Pipe actualpipe = NetworkHelper.GetPipe(ta, this.SelectedNetworkId.Key, connection[k]);
                                if (actualpipe == null)
                                {
                                    continue;
                                }

                                {
                                    this.SetDataPipe(d, desc, actualpipe, secondstructure);
                                    // In Profiles mode a branch row shows the network name and is
                                    // marked as a branch.
                                    if (d.NetWorkData.ModifyDialogType.Equals(ModifyDialogType.Profiles))
                                    {
                                        d.PartDescription = secondstructure.NetworkName;
                                        d.IsAbzweig = true;
                                    }

                                    list.Insert(i + 1, d);

                                    // Only the Material, Deckel and Profiles modes follow a branch
                                    // beyond its first structure.
                                    if (!this.ModifyDialogType.Equals(ModifyDialogType.Material)
                                        && !this.ModifyDialogType.Equals(ModifyDialogType.Deckel)
                                        && !this.ModifyDialogType.Equals(ModifyDialogType.Profiles))
                                    {
                                        continue;
                                    }

                                    this.SearchNextBranch(
                                        ta,
                                        list,
                                        change,
                                        desc,
                                        actualpipe.Name,
                                        d.StructureDataName,
                                        secondstructure.GetConnectedPipeNames(),
                                        i + 1);
                                }
                            }
                        }
                    }
                }
                catch (Autodesk.AutoCAD.Runtime.Exception ex)
                {
                    // AutoCAD runtime errors are written to the command line, and the loop
                    // continues with the previous row.
                    AcApp.DocumentManager.MdiActiveDocument.Editor.WriteMessage(
                        "\nError: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Sets the data of the pipe into the structure data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="desc">The desc.</param>
        /// <param name="pipe">The pipe.</param>
        /// <param name="structure">The structure.</param>
        public void SetDataPipe(StructureData data, string desc, Pipe pipe, Structure structure)
        {
            // Resets the row's flags and copies the pipe's name, slope and heights into it.
            // PrePipeH ends up as the Z of the pipe end farther from the structure and
            // PrePipeHLast as the Z of the nearer end.
            data.Description = desc;
            data.ChangeSlope = false;
            data.Change_Schacht = false;
            data.PrevPipeId = pipe.Id;
            data.DimVisible = "Visible";
            data.PipeName = pipe.Name;
            string slopeunit = string.Empty;
            // GetSlope is asked for three decimals and returns the unit through slopeunit.
            double slope = CivilHelper.GetSlope(pipe, 3, ref slopeunit);
            data.Slope = slope;
            data.Slopeunit = slopeunit;
            data.SlopeText = Math.Round(data.Slope, 3) + data.Slopeunit;
            if (!this.ModifyDialogType.Equals(ModifyDialogType.Profiles))
            {
                data.PartDescription = pipe.PartSizeName;
            }

            data.IsAbzweig = true;
            data.Sohlhoehe = 0;
            data.PrePipeH = pipe.StartPoint.Z;
            data.PrePipeHLast = pipe.EndPoint.Z;
            double dm = data.Getdm();
            // Example: with the structure at the pipe's start point, start Z 101.20, end Z 100.80
            // and dm 0.15, PrePipeH becomes 100.80, PrePipeHLast 101.20, and the next step sets
            // SohlhoehePipe to 100.65. When the two distances are equal, the start point counts as
            // the far end.
            if (structure.Position.Distance2dTo(pipe.EndPoint) > structure.Position.Distance2dTo(pipe.StartPoint))
            {
                data.PrePipeH = pipe.EndPoint.Z;
                data.PrePipeHLast = pipe.StartPoint.Z;
            }

            if (structure.Position.Distance2dTo(pipe.EndPoint) > structure.Position.Distance2dTo(pipe.StartPoint))
            {
                data.SohlhoehePipe = pipe.EndPoint.Z - dm;
            }
            else
            {
                data.SohlhoehePipe = pipe.StartPoint.Z - dm;
            }

            // In Hoehe mode the slope is negative when the far end lies higher than the near end.
            if (data.NetWorkData.ModifyDialogType.Equals(ModifyDialogType.Hoehe) && data.PrePipeH > data.PrePipeHLast)
            {
                data.Slope = -Math.Abs(data.Slope);
            }

            if (data.NetWorkData.ModifyDialogType.Equals(ModifyDialogType.Gefaelle))
            {
                // In Gefaelle mode a downward direction makes the slope negative when the far end
                // lies lower; the upward direction makes it negative when the far end lies higher.
                // Otherwise the sign from GetSlope is kept.
                if (this.RichtungGefaelle)
                {
                    if (data.PrePipeH < data.PrePipeHLast)
                    {
                        data.Slope = -Math.Abs(data.Slope);
                    }
                }
                else if (data.PrePipeH > data.PrePipeHLast)
                {
                    data.Slope = -Math.Abs(data.Slope);
                }
            }

            // The text is rebuilt after the sign change, rounded to three decimals.
            data.SlopeText = Math.Round(data.Slope, 3) + slopeunit;
            data.Katalogs = this.Katalogs;
            data.Katalogs_Schacht = this.Katalogs_Schacht;
            data.GetAllPartDimension2Material();
            // SetDescription recomputes the texts of the whole StructureList. Outside Profiles
            // mode it replaces desc on any row that belongs to that list.
            this.SetDescription();
            // A null structure keeps Sohlhoehe at 0; any other structure takes its sump elevation.
            if (!structure.PartType.Equals(PartType.StructNull))
            {
                data.Sohlhoehe = structure.SumpElevation;
            }
        }

        /// <summary>
        /// Searches the next branch.
        /// </summary>
        /// <param name="ta">The ta.</param>
        /// <param name="list">The list.</param>
        /// <param name="change">if set to <c>true</c> [change].</param>
        /// <param name="desc">The desc.</param>
        /// <param name="actpipeName">Name of the actpipe.</param>
        /// <param name="actStructureDataName">Name of the act structure data.</param>
        /// <param name="actConnectedNames">The names of the connected pipes.</param>
        /// <param name="il">The insert index.</param>
        public void SearchNextBranch(
            Transaction ta,
            List<StructureData> list,
            bool change,
            string desc,
            string actpipeName,
            string actStructureDataName,
            string[] actConnectedNames,
            int il)
        {
            try
            {
                // Extends a branch chain: each StructureList row not yet in list that shares a
                // pipe with the current structure, other than the arriving pipe, is inserted at il
                // + 1 and searched from in turn. Any exception ends the search silently.
                for (int i = 0; i < this.StructureList.Count; i++)
                {
                    StructureData data = this.StructureList[i];
                    if (list.Contains(data))
                    {
                        continue;
                    }

                    Structure structure = ta.GetObject(data.StructureId, OpenMode.ForRead) as Structure;
                    // The start structure, the end structure and the current structure are never
                    // added as branches.
                    if (structure.Name.Equals(this.Startschacht) || structure.Name.Equals(this.Endschacht)
                                                                 || actStructureDataName.Equals(structure.Name))
                    {
                        continue;
                    }

                    string[] connection = structure.GetConnectedPipeNames();
                    for (int k = 0; k < connection.Length; k++)
                    {
                        if (!actConnectedNames.Contains(connection[k]) || connection[k].Equals(actpipeName))
                        {
                            continue;
                        }

                        Pipe actualpipe = NetworkHelper.GetPipe(ta, this.SelectedNetworkId.Key, connection[k]);
                        if (actualpipe == null)
                        {
                            continue;
                        }

                        // PartDescription is set before SetDataPipe, which leaves it untouched in
                        // Profiles mode.
                        if (data.NetWorkData.ModifyDialogType.Equals(ModifyDialogType.Profiles))
                        {
                            data.PartDescription = structure.NetworkName;
                            data.IsAbzweig = true;
                        }

                        this.SetDataPipe(data, desc, actualpipe, structure);
                        // Later siblings are inserted at the same index, so they end up before
                        // earlier siblings and their descendants.
                        list.Insert(il + 1, data);
                        this.SearchNextBranch(
                            ta,
                            list,
                            change,
                            desc,
                            actualpipe.Name,
                            data.StructureDataName,
                            structure.GetConnectedPipeNames(),
                            il + 1);
                    }
                }
            }
            catch
            {
                // ignore
            }
        }
    }
}
