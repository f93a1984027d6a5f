/*
 * Stands in for any drawing object that has no specific wrapper. Every query returns a neutral
 * value: the origin as location, "undefined" as both category and report type, empty strings, a
 * NaN value and null instead of geometry rows.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

using GaebImport.ReportHelper.Model;
using System;
using System.Collections.Generic;

namespace GaebImport.Model.Common
{
    internal class UndefinedObject : ObjectInformation
    {
        public UndefinedObject(DBObject _Object) : base(_Object)
        {
        }

        public override Point3d GetLocation()
        {
            return Point3d.Origin;
        }

        public override string GetGaebType() { return "undefined"; }

        public override string GetMeasurements() { return ""; }

        /// <summary>
        /// The result is null rather than an empty list, so callers that iterate the geometry rows
        /// must check for null first.
        /// </summary>
        public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type, string Unit, double elevation) { return null; }

        public override double GetValue() { return double.NaN; }

        public override string GetReportType() { return "undefined"; }

        public override string GetName() { return ""; }
    }
}
