/*
 * Collects the drawing objects assigned to one bill-of-quantities position as typed report entries
 * and sums their measured values. Add asks ObjectInformation for each object's GAEB type string
 * and builds the matching entry, which keeps a back-reference to this position. Pipes and
 * structures are grouped into one GaebPipeNetwork per network name, and pressure pipes and
 * fittings into one GaebPressurePipeNetwork per name. The GetTotal methods walk those lists and
 * add up the values each entry captured when it was built, so objects must be added before the
 * totals are read.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using GaebImport.Model.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GaebImport.ReportHelper.Model
{
    public class GaebPosition
    {

        public GaebProperties Properties { get; set; }
        public List<GaebCurve> Lines { get; set; }
        public List<GaebHatch> Hatches { get; set; }
        public List<GaebPoint> Points { get; set; }
        public List<GaebPipeNetwork> Networks { get; set; }
        public List<GaebPressurePipeNetwork> PressurePipeNetworks { get; set; }
        public List<GaebSolid> Solids { get; set; }


        /// <summary>
        /// Every list starts empty, so the totals on a fresh position are 0 rather than failing on
        /// null.
        /// </summary>
        public GaebPosition()
        {
            this.Lines = new List<GaebCurve>();
            this.Hatches = new List<GaebHatch>();
            this.Points = new List<GaebPoint>();
            this.Networks = new List<GaebPipeNetwork>();
            this.PressurePipeNetworks = new List<GaebPressurePipeNetwork>();
            this.Solids = new List<GaebSolid>();
            Properties = new GaebProperties();
        }


        /// <summary>
        /// Each branch calls GetObjectInformation again and compares exact strings. An object whose
        /// type matches none of the eight strings is dropped without error.
        /// </summary>
        public void Add(DBObject Object, Transaction ta)
        {
            if (ObjectInformation.GetObjectInformation(Object).GetGaebType() == "Linie")
            {
                this.Lines.Add(new GaebCurve(this, Object, ta));
            }
            else if (ObjectInformation.GetObjectInformation(Object).GetGaebType() == "Fläche")
            {
                this.Hatches.Add(new GaebHatch(this, Object, ta));
            }
            else if (ObjectInformation.GetObjectInformation(Object).GetGaebType() == "Punkt")
            {
                this.Points.Add(new GaebPoint(this, Object, ta));
            }
            else if (ObjectInformation.GetObjectInformation(Object).GetGaebType() == "Haltung")
            {
                // The cast throws InvalidCastException if an object reported as this type is not a
                // Pipe.
                Pipe pipe = (Pipe)Object;
                // Find-or-create keeps one network per name: the first pipe of a network creates
                // it, and later pipes or structures with the same name reuse it.
                if (!Networks.Any(n => n.Name == pipe.NetworkName))
                {
                    Networks.Add(new GaebPipeNetwork(pipe.NetworkName));
                }
                // FirstOrDefault finds a match here because the lines above guarantee a network
                // with this name exists.
                Networks.Where(n => n.Name == pipe.NetworkName).FirstOrDefault().Add(new GaebPipe(this, Object, ta));
            }
            else if (ObjectInformation.GetObjectInformation(Object).GetGaebType() == "Schächte/Bauwerke")
            {
                // Structures share the Networks list with pipes, so a structure and a pipe with
                // the same network name end up in one GaebPipeNetwork.
                Structure str = (Structure)Object;
                if (!Networks.Any(n => n.Name == str.NetworkName))
                {
                    Networks.Add(new GaebPipeNetwork(str.NetworkName));
                }
                Networks.Where(n => n.Name == str.NetworkName).FirstOrDefault().Add(new GaebStructure(this, Object, ta));
            }
            else if (ObjectInformation.GetObjectInformation(Object).GetGaebType() == "Druckleitung")
            {
                // Pressure pipes go to the separate PressurePipeNetworks list, so a gravity
                // network and a pressure network with the same name stay apart.
                PressurePipe pipe = (PressurePipe)Object;
                if (!PressurePipeNetworks.Any(n => n.Name == pipe.NetworkName))
                {
                    PressurePipeNetworks.Add(new GaebPressurePipeNetwork(pipe.NetworkName));
                }
                PressurePipeNetworks.Where(n => n.Name == pipe.NetworkName).FirstOrDefault().Add(new GaebPressurePipe(this, Object, ta));
            }
            else if (ObjectInformation.GetObjectInformation(Object).GetGaebType() == "Anschlussstüke")
            {
                // Fittings are grouped by network name the same way as pressure pipes, creating
                // the network when the fitting is the first of its name.
                PressureFitting str = (PressureFitting)Object;
                if (!PressurePipeNetworks.Any(n => n.Name == str.NetworkName))
                {
                    PressurePipeNetworks.Add(new GaebPressurePipeNetwork(str.NetworkName));
                }
                PressurePipeNetworks.Where(n => n.Name == str.NetworkName).FirstOrDefault().Add(new GaebPressureFittting(this, Object, ta));
            }
            else if (ObjectInformation.GetObjectInformation(Object).GetGaebType() == "Volumen")
            {
                this.Solids.Add(new GaebSolid(this, Object, ta));
            }
        }

        /// <summary>
        /// Sums the stored lengths of the line entries. For lines of 12.5 and 7.5 it returns 20.0,
        /// and it returns 0 when there are none.
        /// </summary>
        public double GetTotalLineLenth()
        {
            double Total = 0;
            foreach (GaebCurve cur in this.Lines)
            {
                Total = Total + cur.TotalLength;
            }
            return Total;
        }
        /// <summary>
        /// Adds up the value each point entry stored in TotalLength, as returned by GetValue for
        /// that object.
        /// </summary>
        public double GetTotalPoints()
        {
            double Total = 0;
            foreach (GaebPoint cur in this.Points)
            {
                Total = Total + cur.TotalLength;
            }
            return Total;
        }
        /// <summary>
        /// Sums TotalArea over the area entries, returning 0 for an empty list.
        /// </summary>
        public double GetTotalHatchArea()
        {
            double Total = 0;
            foreach (GaebHatch cur in this.Hatches)
            {
                Total = Total + cur.TotalArea;
            }
            return Total;
        }

        /// <summary>
        /// Walks every gravity network and adds up its pipes' lengths. Structures in those networks
        /// are summed separately by GetTotalStructureDiameterOrWidth.
        /// </summary>
        public double GetTotalPipeLength()
        {
            double Total = 0;
            foreach (GaebPipeNetwork network in this.Networks)
            {
                foreach (GaebPipe pipe in network.Pipes)
                {
                    Total = Total + pipe.TotalLength;
                }
            }
            return Total;
        }

        /// <summary>
        /// Adds the pressure pipe lengths of every pressure network. Fittings are not included in
        /// this total.
        /// </summary>
        public double GetTotalPressurePipeLength()
        {
            double Total = 0;
            foreach (GaebPressurePipeNetwork network in this.PressurePipeNetworks)
            {
                foreach (GaebPressurePipe pipe in network.PressurePipes)
                {
                    Total = Total + pipe.TotalLength;
                }
            }
            return Total;
        }

        /// <summary>
        /// Adds the TotalLength value of each structure across all gravity networks. For example,
        /// structures of 1.0 and 1.5 give 2.5.
        /// </summary>
        public double GetTotalStructureDiameterOrWidth()
        {
            double Total = 0;
            foreach (GaebPipeNetwork network in this.Networks)
            {
                foreach (GaebStructure str in network.Structures)
                {
                    Total = Total + str.TotalLength;
                }
            }
            return Total;
        }
        /// <summary>
        /// Sums TotalVolume over the solid entries, returning 0 when there are none.
        /// </summary>
        public double GetTotalVolume()
        {
            double Total = 0;
            foreach (GaebSolid cur in this.Solids)
            {
                Total = Total + cur.TotalVolume;
            }
            return Total;
        }

        public override string ToString()
        {
            return Properties.ItemPosition;
        }
    }
}
