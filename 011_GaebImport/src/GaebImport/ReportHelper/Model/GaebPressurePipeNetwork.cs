/*
 * Groups the pressure pipes and fittings of one named pressure network. GaebPosition.Add creates
 * one instance per name and passes each entry to the matching Add overload. Each overload appends
 * without checking for duplicates, and GetTotalPressurePipeLength reads only PressurePipes.
 */
using System.Collections.Generic;

namespace GaebImport.ReportHelper.Model
{
    public class GaebPressurePipeNetwork
    {
        public string Name { get; set; }
        public List<GaebPressurePipe> PressurePipes { get; set; }
        public List<GaebPressureFittting> Fittings { get; set; }
        public GaebPressurePipeNetwork(string name)
        {
            Name = name;
            PressurePipes = new List<GaebPressurePipe>();
            Fittings = new List<GaebPressureFittting>();
        }

        public void Add(GaebPressureFittting  fitting)
        {
            Fittings.Add(fitting);
        }

        public void Add(GaebPressurePipe pipe)
        {
            PressurePipes.Add(pipe);
        }


        public override string ToString()
        {
            return Name;
        }
    }
}
