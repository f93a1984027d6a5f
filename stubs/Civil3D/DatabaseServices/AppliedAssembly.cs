// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices): an assembly applied by a corridor at a
// station, with its calculated links and points. The links come from the assembly (codes and cross-section points as
// offset / height above the baseline's profile); the points are placed at the station along the baseline.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil.DatabaseServices
{
    /// <summary>A link of an assembly: its codes and its points (X offset right positive, Y height above the profile).</summary>
    public class AssemblyLink
    {
        public string[] Codes { get; set; } = new string[0];
        public List<Point2d> Points { get; set; } = new List<Point2d>();
    }

    public class AppliedAssemblyCollection : IEnumerable<AppliedAssembly>
    {
        private readonly BaselineRegion _region;
        internal AppliedAssemblyCollection(BaselineRegion region) { _region = region; }
        public double[] Stations() => _region.AppliedStations.ToArray();
        public IEnumerator<AppliedAssembly> GetEnumerator() => _region.AppliedStations.Select(s => new AppliedAssembly(_region, s)).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class AppliedAssembly
    {
        private readonly List<CalculatedLink> _links;

        internal AppliedAssembly(BaselineRegion region, double station)
        {
            Station = station;
            AssemblyId = region.AssemblyId;
            var assembly = (Assembly)region.Baseline.Db.Open(region.AssemblyId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, false);
            double elevation = region.Baseline.Profile.ElevationAt(station);
            _links = assembly.Links.Select(l => new CalculatedLink(l.Codes, l.Points.Select(p => new CalculatedPoint(new Point3d(station, p.X, elevation + p.Y))))).ToList();
        }

        public double Station { get; }
        public Autodesk.AutoCAD.DatabaseServices.ObjectId AssemblyId { get; }
        public CalculatedLinkCollection Links => new CalculatedLinkCollection(_links);
        public CalculatedLinkCollection GetLinksByCode(string code) => new CalculatedLinkCollection(_links.Where(l => l.CorridorCodes.Contains(code)));
    }

    public class CalculatedLinkCollection : IEnumerable<CalculatedLink>
    {
        private readonly List<CalculatedLink> _links;
        internal CalculatedLinkCollection(IEnumerable<CalculatedLink> links) { _links = links.ToList(); }
        public int Count => _links.Count;
        public CalculatedLink this[int index] => _links[index];
        public IEnumerator<CalculatedLink> GetEnumerator() => _links.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class CalculatedLink
    {
        internal CalculatedLink(string[] codes, IEnumerable<CalculatedPoint> points) { CorridorCodes = codes; CalculatedPoints = new CalculatedPointCollection(points); }
        public string[] CorridorCodes { get; }
        public CalculatedPointCollection CalculatedPoints { get; }
    }

    public class CalculatedPointCollection : IEnumerable<CalculatedPoint>
    {
        private readonly List<CalculatedPoint> _points;
        internal CalculatedPointCollection(IEnumerable<CalculatedPoint> points) { _points = points.ToList(); }
        public int Count => _points.Count;
        public CalculatedPoint this[int index] => _points[index];
        public IEnumerator<CalculatedPoint> GetEnumerator() => _points.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class CalculatedPoint
    {
        internal CalculatedPoint(Point3d soe) { StationOffsetElevationToBaseline = soe; }
        /// <summary>(station, offset, elevation) of the point.</summary>
        public Point3d StationOffsetElevationToBaseline { get; }
    }
}
