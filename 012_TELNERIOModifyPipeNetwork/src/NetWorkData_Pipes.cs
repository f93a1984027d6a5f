/*
 * Collects the Pipe objects connected to a structure by matching the structure's connected pipe
 * names against the pipes of its own network.
 */
namespace TELNERIO.ModifyPipeNetwork
{
    #region

    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.Civil.DatabaseServices;
    using System.Collections.Generic;

    #endregion

    public partial class NetWorkData
    {
        /// <summary>
        /// Gets all pipes connected to the structure.
        /// </summary>
        /// <param name="ta">The ta.</param>
        /// <param name="structure">The structure.</param>
        /// <returns>The connected pipes.</returns>
        public List<Pipe> GetAllPipes(Transaction ta, Structure structure)
        {
            List<Pipe> pipelist = new List<Pipe>();
            string[] connectin = structure.GetConnectedPipeNames();
            Network network2 = ta.GetObject(structure.NetworkId, OpenMode.ForRead) as Network;
            // The result follows the order of GetConnectedPipeNames. A name with no matching pipe
            // in the network is skipped, and for each name only the first matching pipe is added.
            for (int i = 0; i < connectin.Length; i++)
            {
                string pipename = connectin[i];
                for (int j = 0; j < network2.GetPipeIds().Count; j++)
                {
                    Pipe pipe1 = ta.GetObject(network2.GetPipeIds()[j], OpenMode.ForRead) as Pipe;

                    if (pipe1.Name.Equals(pipename))
                    {
                        pipelist.Add(pipe1);
                        break;
                    }
                }
            }

            return pipelist;
        }
    }
}
