/*
 * Wraps a lightweight polyline for the report model. It supplies a location, halfway along an open
 * polyline or at the bounding-box centre of a closed one, as well as its length rounded to three
 * decimals, the "Linie" category and the layer as its name.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;
using System;
using Autodesk.Civil.DatabaseServices;

namespace GaebImport.Model.Common
{
    public class PolyLineObject : ObjectInformation
    {
        public PolyLineObject(DBObject _Object) : base(_Object)
        {
        }

        public override Point3d GetLocation()
        {
            Polyline po = (Polyline)Object;
            var Centroid = new Point3d();
            // If the length is 12, GetPointAtDist(6) gives the point on the path midway between
            // the ends.
            if (!po.Closed)
            {
                Centroid = po.GetPointAtDist(po.Length / 2);
            }
            else
            {
                // The extents from (0,0) to (4,2) give the centre (2,1), which need not lie on the
                // polyline.
                var extent = po.GeometricExtents;
                Vector3d vector = extent.MinPoint.GetVectorTo(extent.MaxPoint);
                Centroid = extent.MinPoint + vector * 0.5;
            }
            return Centroid;
        }

        public override string GetGaebType()
        {
            return "Linie";
        }

        public override string GetMeasurements()
        {
            // The length is rounded to three decimals and suffixed with " m", so 12.34567 is shown
            // as "12.346 m".
            return Math.Round(((Polyline)Object).Length, 3).ToString() + " m";
        }

        public override double GetValue()
        {
            return Math.Round(((Polyline)Object).Length, 3);
        }

        public override string GetReportType()
        {
            return "Polylinie";
        }

        public override string GetName()
        {
            return ((Polyline)Object).Layer;
        }
    }
}
