/*
 * Reports a gravity pipe for GAEB as a "Haltung" whose value is its center-to-center 3D length,
 * rounded to three decimals. Geometry is one group of three rows: the start point, the end point
 * and a length summary. Each end row is labelled with the number of a COGO point found at that
 * location, when there is one.
 */
using AutoCAD.Extensions.Civil.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;
using System;
using System.Collections.Generic;

namespace GaebImport.Model.Common
{
    internal class PipeObject : ObjectInformation
    {
        public PipeObject(DBObject _Object) : base(_Object)
        {
        }

        public override string GetGaebType()
        {
            return "Haltung";
        }

        public override List<GeometryInformation> GetGeometryContent(Transaction ta, string type = "", string unit = "", double elevation = double.NaN)
        {
            var geometryInfos = new List<GeometryInformation> { };

            Pipe pipe = (Pipe)Object;
            List<SegmentInformation> segmentInformations = new List<SegmentInformation> { };

            //Start points

            CogoPoint cogoPtStart = Doc.ContainsCogoPtWithLoc(pipe.StartPoint);
            string startPtName = "";
            if (cogoPtStart != null)
            {
                startPtName = cogoPtStart.PointNumber.ToString();
            }

            // Both end rows carry the outer diameter or width rounded to three places. The start
            // row has no distance, so it passes NaN.
            var startpt = new SegmentInformation(pipe.StartPoint, startPtName, Math.Round(pipe.OuterDiameterOrWidth, 3).ToString(), double.NaN, "",elevation);

            segmentInformations.Add(startpt);

            //End Points
            CogoPoint cogoPtEnd = Doc.ContainsCogoPtWithLoc(pipe.EndPoint);
            string endPtName = "";
            if (cogoPtEnd != null)
            {
                endPtName = cogoPtEnd.PointNumber.ToString();
            }

            // The end row's distance is the straight 3D distance between the pipe ends. For
            // example, start (0,0,0) and end (3,4,0) give 5.
            var endpt = new SegmentInformation(pipe.EndPoint, endPtName, Math.Round(pipe.OuterDiameterOrWidth, 3).ToString(), Math.Round(pipe.EndPoint.DistanceTo(pipe.StartPoint), 3), "", elevation);
            segmentInformations.Add(endpt);

            // The summary row is keyed by report type and handle value, for example
            // "Haltung:12345". It uses the center-to-center length, which can differ from the
            // end-to-end distance above.
            var pipeInformation = new SegmentInformation(GetReportType() + ":" + pipe.ObjectId.Handle.Value.ToString(), "Länge[m]:", Math.Round(pipe.Length3DCenterToCenter, 3), "");
            segmentInformations.Add(pipeInformation);

            var geometryInfo = new GeometryInformation(segmentInformations);
            geometryInfos.Add(geometryInfo);
            return geometryInfos;
        }

        public override Point3d GetLocation()
        {
            Pipe pipe = (Pipe)Object;
            Vector3d yDir = pipe.StartPoint.GetVectorTo(pipe.EndPoint);
            // The location is the midpoint of the ends: start (0,0,0) and end (10,4,2) give
            // (5,2,1).
            Point3d location = pipe.StartPoint + yDir.DivideBy(2);
            return location;
        }

        public override string GetMeasurements()
        {
            return Math.Round(((Pipe)Object).Length3DCenterToCenter, 3).ToString() + " m";
        }

        public override string GetName()
        {
            // The name is the network name, so every pipe of one network reports the same name.
            return ((Pipe)Object).NetworkName;
        }

        public override string GetReportType()
        {
            return "Haltung";
        }

        public override double GetValue()
        {
            return Math.Round(((Pipe)Object).Length3DCenterToCenter, 3);
        }
    }
}
