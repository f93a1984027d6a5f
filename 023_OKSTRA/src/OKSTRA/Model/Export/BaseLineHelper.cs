/*
 * Plain data holders for cross-section export, nested as a tree: one BaseLineHelper per baseline
 * holds stations, each StationInfo holds named links, and each LinkInfo holds offset/height pairs.
 * Every constructor creates its list empty, so callers can add children at once without null
 * checks, and each ToString returns the value shown for the object in lists.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace OKSTRA.Model.Export
{
    public class BaseLineHelper
    {
        public ObjectId AlignmentID { get; set; }
        public string AlignmentName { get; set; }
        public string BaseLineName { get; set; }
        public string Description { get; set; }
        public List<StationInfo> CrossSectionInfoAtStation { get; set; }

        public BaseLineHelper()
        {
            CrossSectionInfoAtStation = new List<StationInfo>();
        }
        public override string ToString()
        {
            return BaseLineName;
        }
    }

    public class StationInfo
    {
        public double Station { get; set; }
        public List<LinkInfo> LinkData { get; set; }

        public StationInfo()
        {
            LinkData = new List<LinkInfo>();
        }
        public override string ToString()
        {
            return Station.ToString();
        }
    }

    public class LinkInfo
    {
        public string Name { get; set; }
        public List<CrossSectionInfo> Info { get; set; }

        public LinkInfo()
        {
            Info = new List<CrossSectionInfo>();
        }
        public override string ToString()
        {
            return Name;
        }
    }

    public class CrossSectionInfo
    {
        public double OffsetDisctance { get; set; }
        public double Height { get; set; }

        public override string ToString()
        {
            // Formats offset, then height, using the current culture's number format: offset 3.5
            // and height 101.2 give "3.5 - 101.2".
            return OffsetDisctance.ToString() + " - " + Height.ToString();
        }
    }
}
