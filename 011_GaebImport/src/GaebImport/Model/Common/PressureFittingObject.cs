/*
 * Wraps a pressure-network fitting as a countable report object. Its location is the fitting's
 * insertion point, and its name is the name of the network it belongs to. Its value is a fixed
 * count, which both the measurement text and the single geometry row reuse through GetValue.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;
using System;
using System.Collections.Generic;

namespace GaebImport.Model.Common
{
    /// <summary>
    /// A pressure fitting is counted as one piece, so its value is 1.
    /// </summary>
    internal class PressureFittingObject : ObjectInformation
    {
        public PressureFittingObject(DBObject _Object) : base(_Object)
        {
        }

        public override string GetGaebType()
        {
            return "Anschlussstüke";
        }

        /// <summary>
        /// There is exactly one row, at the fitting location, with value 1 and no summary row.
        /// </summary>
        public override List<GeometryInformation> GetGeometryContent(Transaction ta, string type = "", string unit = "", double elevation = double.NaN)
        {
            var result = new List<GeometryInformation>();
            // The cast throws if the wrapped object is not a pressure fitting, before any row is
            // built.
            var pf = (PressureFitting)Object;
            {
                var Values = new List<SegmentInformation>();
                // The COGO point lookup uses the fitting location; when it finds no point there,
                // the number column stays empty.
                var cogpt = Doc.ContainsCogoPtWithLoc(pf.Location);
                string PKNbr = "";
                if (cogpt != null)
                {
                    PKNbr = cogpt.PointNumber.ToString();
                }
                var point = new SegmentInformation(pf.Location, PKNbr, "", GetValue(), "", elevation);
                Values.Add(point);
                var c = new GeometryInformation(Values);
                result.Add(c);
            }
            return result;
        }

        public override Point3d GetLocation()
        {
            var geopolyline = (PressureFitting)Object;
            return geopolyline.Location;
        }

        public override string GetMeasurements()
        {
            // The discarded cast still throws InvalidCastException if the wrapped object is of
            // another type, so a wrong wrapper fails here instead of reporting a count.
            _ = (PressureFitting)Object;
            // With the fixed count of 1 this yields "1 Stück".
            return GetValue().ToString() + " Stück";
        }

        public override string GetName()
        {
            // NetworkName is read through the PressurePart base type of the fitting.
            return ((PressurePart)(PressureFitting)Object).NetworkName;
        }

        public override string GetReportType()
        {
            return "Anschlussstüke";
        }

        public override double GetValue()
        {
            // The discarded cast keeps the type check: any object that is not a pressure fitting
            // throws here rather than returning 1.
            _ = (PressureFitting)Object;
            return 1;
        }
    }
}
