/*
 * Named container for a project's positions. The constructor starts the list empty, and ToString
 * returns the name so the project can be shown directly in lists.
 */
using System.Collections.Generic;

namespace GaebImport.ReportHelper.Model
{
    public class GaebProject
    {
        public string Name { get; set; }
        public List<GaebPosition> Positions { get; set; }
        

        public GaebProject(string name)
        {
            this.Name = name;
            this.Positions = new List<GaebPosition>();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
