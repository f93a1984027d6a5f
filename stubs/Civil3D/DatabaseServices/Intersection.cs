// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices): intersections of roads, with their corner
// regions (each region's curb return alignment and the angle between the roads there).
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil.DatabaseServices
{
    public class Intersection : Entity
    {
        private Point3d _location;
        private List<IntersectionRegion> _regions = new List<IntersectionRegion>();

        public Point3d Location { get => _location; set { AssertWriteEnabled(); _location = value; } }
        public IntersectionRegionCollection IntersectionRegions => new IntersectionRegionCollection(_regions);
    }

    public class IntersectionRegion
    {
        private ObjectId _curbReturnAlignmentId;
        private double _angle;

        public ObjectId CurbReturnAlignmentId => _curbReturnAlignmentId;
        /// <summary>The angle between the two roads in this region, in radians.</summary>
        public double Angle => _angle;
    }

    public class IntersectionRegionCollection : IEnumerable<IntersectionRegion>
    {
        private readonly List<IntersectionRegion> _regions;
        internal IntersectionRegionCollection(List<IntersectionRegion> regions) { _regions = regions; }
        public int Count => _regions.Count;
        public IntersectionRegion this[int index] => _regions[index];
        public IEnumerator<IntersectionRegion> GetEnumerator() => _regions.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
