/*
 * Groups the pipes and structures of one named network. GaebPosition.Add creates one instance per
 * network name and routes each new entry to the matching Add overload, which appends it without
 * checking for duplicates.
 */
using System.Collections.Generic;

namespace GaebImport.ReportHelper.Model
{
    public class GaebPipeNetwork
    {
        public string Name { get; set; }
        public List<GaebPipe> Pipes { get; set; }
        public List<GaebStructure> Structures { get; set; }
        public GaebPipeNetwork(string name)
        {
            Name = name;
            Pipes = new List<GaebPipe>();
            Structures = new List<GaebStructure>();
        }

        public void Add(GaebStructure  structure)
        {
            Structures.Add(structure);
        }

        public void Add(GaebPipe pipe)
        {
            Pipes.Add(pipe);
        }


        public override string ToString()
        {
            return Name;
        }
    }
}
