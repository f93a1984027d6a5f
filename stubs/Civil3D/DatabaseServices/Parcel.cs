// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices): a parcel by its closed boundary.
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil.DatabaseServices
{
    /// <summary>A parcel: a closed boundary (its vertices), its area and centroid computed from it.</summary>
    public class Parcel : Entity
    {
        private List<Point2d> _boundary = new List<Point2d>();

        /// <summary>The boundary as a closed polyline, not in the drawing.</summary>
        public Curve BaseCurve
        {
            get
            {
                if (_boundary.Count < 3) return null;
                var polyline = new Polyline();
                for (int i = 0; i < _boundary.Count; i++) polyline.AddVertexAt(i, _boundary[i], 0, 0, 0);
                polyline.Closed = true;
                return polyline;
            }
        }

        public double Area => System.Math.Abs(SignedArea());

        /// <summary>The area centroid of the boundary polygon.</summary>
        public Point3d Centroid
        {
            get
            {
                double a = SignedArea(), x = 0, y = 0;
                if (a == 0) return Point3d.Origin;
                for (int i = 0; i < _boundary.Count; i++)
                {
                    Point2d p = _boundary[i], q = _boundary[(i + 1) % _boundary.Count];
                    double cross = p.X * q.Y - q.X * p.Y;
                    x += (p.X + q.X) * cross;
                    y += (p.Y + q.Y) * cross;
                }
                return new Point3d(x / (6 * a), y / (6 * a), 0);
            }
        }

        /// <summary>The COM object of the parcel; there is no COM here.</summary>
        public object AcadObject => throw new System.NotSupportedException("The stand-in has no COM objects.");

        private double SignedArea()
        {
            double sum = 0;
            for (int i = 0; i < _boundary.Count; i++)
            {
                Point2d p = _boundary[i], q = _boundary[(i + 1) % _boundary.Count];
                sum += p.X * q.Y - q.X * p.Y;
            }
            return sum / 2;
        }

        protected override IEnumerable<Point3d> BoundingPoints => _boundary.Select(p => new Point3d(p.X, p.Y, 0));
    }
}
