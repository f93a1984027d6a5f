/*
 * Wraps one drawing curve, read through a transaction by CurveID, and tracks a sub-range on it
 * both as points and as distances along the curve, with string labels that raise property-change
 * notifications for binding. Setting StartPoint or EndPoint raises a notification and then
 * recomputes the matching label and distance, so _Curve must be loaded before either setter runs.
 * The Load methods read the curve and set the range to the whole curve or to given distances,
 * clamping values that are out of range. PickStartPoint and PickEndPoint let the user pick on
 * screen while a point monitor draws a line from the cursor to the nearest curve point.
 * GetIntervals hands the stored distances to IntervalHelper, and the FindCurve methods scan every
 * curve in the active database for a matching unique id.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using ConstructionSite.ExtendedData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ConstructionSite.Helpers
{
    public partial class CurveHelper : System.ComponentModel.INotifyPropertyChanged
    {

        string _Start { get; set; }
        public string Start { get { return _Start; } set { _Start = value; NotifyPropertyChanged("Start"); } }
        string _End { get; set; }
        public string End { get { return _End; } set { _End = value; NotifyPropertyChanged("End"); } }
        string _Name { get; set; }
        public string Name { get { return _Name; } set { _Name = value; NotifyPropertyChanged("Name"); } }
        Point3d _StartPoint { get; set; }
        /// <summary>
        /// The setter notifies first and then calls SetStartPoint, which rewrites Start and
        /// StartDistance from the new point, so a null _Curve makes it throw.
        /// </summary>
        public Point3d StartPoint { get { return _StartPoint; } set { _StartPoint = value; NotifyPropertyChanged("StartPoint"); SetStartPoint(); } }
        Point3d _EndPoint { get; set; }
        public Point3d EndPoint { get { return _EndPoint; } set { _EndPoint = value; NotifyPropertyChanged("EndPoint"); SetEndPoint(); } }
        public double StartDistance { get; set; }
        public double EndDistance { get; set; }
        public ObjectId CurveID { get; set; }
        public Curve _Curve { get; set; }

        public Line _Line { get; set; }
        /// <summary>
        /// Converts the stored distances into points; because each point setter recomputes its
        /// distance from the curve, StartDistance and EndDistance end up holding the values
        /// measured at the found points, not the raw inputs.
        /// </summary>
        public void SetStartEndDistance(bool isCompleteLength)
        {
            if (isCompleteLength)
            {
                StartPoint = _Curve.StartPoint;
                EndPoint = _Curve.EndPoint;
                return;
            }
            try
            {
                // If the curve rejects the distance and throws, the range starts at the curve's
                // own start point instead.
                StartPoint = _Curve.GetPointAtDist((double)StartDistance);

            }
            catch
            {
                StartPoint = _Curve.StartPoint;
            }
            try
            {
                // A distance past the end is clamped to the end point rather than left to throw.
                if (EndDistance > GetLength())
                {
                    EndPoint = _Curve.EndPoint;
                }
                else
                {
                    // StartPoint was set first, so StartDistance is already final when the end is
                    // resolved.
                    EndPoint = _Curve.GetPointAtDist((double)EndDistance);

                }
            }
            catch
            {
                EndPoint = _Curve.EndPoint;
            }

        }
        /// <summary>
        /// Civil alignments and feature lines use their own names; any other curve gets its type
        /// name and layer, e.g. a Line on layer "0" becomes "Line-0".
        /// </summary>
        private void SetName()
        {
            if (_Curve is Alignment alignment)
            {
                Name = alignment.Name;

            }
            else if (_Curve is FeatureLine featureLine)
            {
                Name = featureLine.Name;

            }
            else
            {

                Name = _Curve.GetType().Name + "-" + _Curve.Layer;
            }

        }
        /// <summary>
        /// Builds the distance list between StartDistance and EndDistance; any exception from
        /// IntervalHelper is swallowed and yields an empty list.
        /// </summary>
        public List<double> GetIntervals(double interval, int skipInterval, int addInterval, int skipInStart, int skipInEnd)
        {
            List<double> distances = new List<double>();
            try
            {
                IntervalHelper intervalHelper = new IntervalHelper(StartDistance, (double)EndDistance, interval, skipInterval, addInterval, skipInStart, skipInEnd);
                distances = intervalHelper.GetIntervals();


            }
            catch
            {


            }

            return distances;

        }

        private void SetStartPoint()
        {
            // For an alignment the label is the station found for the point within a 0.001
            // tolerance; other curves show the point's coordinates.
            if (_Curve is Alignment alignment)
            {
                double tempstationStart = double.NaN;
                double tempOffsetStart = double.NaN;
                alignment.StationOffset(StartPoint.X, StartPoint.Y, 0.001, ref tempstationStart, ref tempOffsetStart);
                Start = tempstationStart.ToString();
            }
            else
            {
                Start = StartPoint.ToString();
            }
            // The distance is found through the curve parameter, so it follows the curve's own
            // length measure.
            double parameter = _Curve.GetParameterAtPoint(StartPoint);
            StartDistance = _Curve.GetDistanceAtParameter(parameter);

        }

        /// <summary>
        /// Length along the curve for the listed types, 3D length for feature lines, and the
        /// distance at the end parameter for any other type.
        /// </summary>
        private double GetLength()
        {
            double length = 0;
            if (_Curve is Circle circle)
            {
                length = circle.Circumference;
            }
            else if (_Curve is Arc arc)
            {
                length = arc.Length;
            }
            else if (_Curve is Polyline polyline)
            {
                length = polyline.Length;
            }
            else if (_Curve is Polyline2d polyline2d)
            {
                length = polyline2d.Length;
            }
            else if (_Curve is Polyline3d polyline3d)
            {
                length = polyline3d.Length;
            }
            else if (_Curve is Line line)
            {
                length = line.Length;
            }
            else if (_Curve is Alignment alignment)
            {
                length = alignment.Length;
            }
            else if (_Curve is FeatureLine featureLine)
            {
                length = featureLine.Length3D;
            }
            else
            {
                length = _Curve.GetDistanceAtParameter(_Curve.EndParam);
            }

            return length;
        }

        private void SetEndPoint()
        {
            if (_Curve is Alignment alignment)
            {
                double stationEnd = double.NaN;
                double offsetEnd = double.NaN;
                alignment.StationOffset(EndPoint.X, EndPoint.Y, 0.001, ref stationEnd, ref offsetEnd);
                End = stationEnd.ToString();
            }
            else
            {
                End = EndPoint.ToString();
            }
            // The exact match with the curve end uses GetLength, so for a feature line the end
            // distance is its 3D length rather than the value from GetDistAtPoint.
            if (EndPoint == _Curve.EndPoint)
            {
                EndDistance = GetLength();
            }
            else
            {
                EndDistance = _Curve.GetDistAtPoint(EndPoint);
            }

        }

        /// <summary>
        /// A start pick is valid only when it lies strictly before the current end distance; a
        /// point at the same distance is rejected.
        /// </summary>
        bool IsValidStartPoint(Point3d point3D)
        {
            if (_Curve.GetDistAtPoint(point3D) < EndDistance)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// An end pick is valid only when it lies strictly past the current start distance.
        /// </summary>
        bool IsValidEndPoint(Point3d point3D)
        {
            if (_Curve.GetDistAtPoint(point3D) > StartDistance)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Point-monitor handler used while picking the start: it projects the cursor onto the
        /// curve without extending it and draws the guide line from cursor to curve. On an invalid
        /// spot it collapses the line to the origin, which PickStartPoint reads as a rejected
        /// position.
        /// </summary>
        void TrackMouse(object sender, PointMonitorEventArgs e)
        {

            try
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                Editor ed = doc.Editor;

                var tMousePoint = e.Context.RawPoint;
                var tCurvePoint = _Curve.GetClosestPointTo(tMousePoint, false);
                if (!IsValidStartPoint(tCurvePoint))
                {
                    _Line.StartPoint = new Point3d();
                    _Line.EndPoint = new Point3d();
                }
                else
                {
                    _Line.StartPoint = tMousePoint;
                    _Line.EndPoint = tCurvePoint;

                }
                // The tooltip distance is the straight-line distance from the curve start, not the
                // distance along it; at the far end of a half circle of radius 10 it shows 20, not
                // about 31.4.
                e.AppendToolTipText("\n Start: " + tCurvePoint.ToString() + "\n Distance From Start:" + Math.Round(_Curve.StartPoint.DistanceTo(tCurvePoint), 4).ToString());
                tm.UpdateTransient(_Line, new IntegerCollection());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Mirror of TrackMouse for the end pick, checking the point against StartDistance instead
        /// of EndDistance.
        /// </summary>
        void TrackMouseEnd(object sender, PointMonitorEventArgs e)
        {
            try
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                Editor ed = doc.Editor;

                var tMousePoint = e.Context.RawPoint;
                var tCurvePoint = _Curve.GetClosestPointTo(tMousePoint, false);

                if (!IsValidEndPoint(tCurvePoint))
                {
                    _Line.StartPoint = new Point3d();
                    _Line.EndPoint = new Point3d();
                }
                else
                {
                    _Line.StartPoint = tMousePoint;
                    _Line.EndPoint = tCurvePoint;

                }


                e.AppendToolTipText("\n End: " + tCurvePoint.ToString() + "\n Distance From Start:" + Math.Round(_Curve.StartPoint.DistanceTo(tCurvePoint), 4).ToString());
                tm.UpdateTransient(_Line, new IntegerCollection());
            }
            catch
            {
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The setters pass the property name explicitly, so the caller-name default is not relied
        /// on.
        /// </summary>
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = "")
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Opens the curve for read in the caller's transaction and selects the whole curve; any
        /// failure is swallowed, so the earlier state stays in place.
        /// </summary>
        void LoadCurve(Transaction ta)
        {
            if (!CurveID.IsNull)
            {
                try
                {
                    _Curve = (Curve)ta.GetObject(CurveID, OpenMode.ForRead);
                    // The start is set before the end; each setter needs _Curve, which is why the
                    // curve is read first.
                    this.StartPoint = _Curve.StartPoint;
                    this.EndPoint = _Curve.EndPoint;
                    this.SetName();
                }
                catch
                {
                }
            }

        }
        /// <summary>
        /// The distances are stored before the curve is read because SetStartEndDistance reads
        /// them.
        /// </summary>
        void LoadCurveRange(Transaction ta, double startDistance, double endDistance, bool isCompleteLength)
        {
            if (!CurveID.IsNull)
            {
                try
                {
                    StartDistance = startDistance;
                    EndDistance = endDistance;
                    _Curve = (Curve)ta.GetObject(CurveID, OpenMode.ForRead);
                    SetStartEndDistance(isCompleteLength);
                    this.SetName();
                }
                catch
                {
                }
            }

        }

        /// <summary>
        /// Same resolution as SetStartEndDistance but from the arguments; the stored distances come
        /// only from the point setters.
        /// </summary>
        void LoadCurveByDistance(Transaction ta, double startDistance, double endDistance)
        {
            if (!CurveID.IsNull)
            {
                try
                {
                    _Curve = (Curve)ta.GetObject(CurveID, OpenMode.ForRead);
                    try
                    {
                        StartPoint = _Curve.GetPointAtDist((double)startDistance);

                    }
                    catch
                    {
                        StartPoint = _Curve.StartPoint;
                    }
                    try
                    {
                        // An end distance beyond the curve length takes the curve end rather than
                        // relying on the call to throw.
                        if (endDistance > GetLength())
                        {
                            EndPoint = _Curve.EndPoint;
                        }
                        else
                        {
                            EndPoint = _Curve.GetPointAtDist((double)endDistance);

                        }
                    }
                    catch
                    {
                        EndPoint = _Curve.EndPoint;
                    }
                    this.SetName();
                }
                catch
                {

                }

            }
        }

        /// <summary>
        /// Shows a red guide line (color index 1) while the user picks, then removes the handler
        /// and the transient line.
        /// </summary>
        public void PickStartPoint(Transaction ta, Editor ed)
        {

            try
            {
                _Line = new Line();
                _Line.Color = Color.FromColorIndex(ColorMethod.ByColor, 1);
                tm.AddTransient(_Line, Autodesk.AutoCAD.GraphicsInterface.TransientDrawingMode.Highlight, 128, new IntegerCollection());
                ed.PointMonitor += TrackMouse;
                PromptPointOptions promptPointOptions = new PromptPointOptions("Select Start Point: ");
                var promptPointResult = ed.GetPoint(promptPointOptions);
                // The pick counts only when the prompt succeeds and the guide line's end is not
                // the origin, i.e. the last monitored position was valid; the new start is the
                // curve point under the cursor, not the clicked point.
                if (promptPointResult.Status == PromptStatus.OK && _Line.EndPoint != Point3d.Origin)
                {
                    StartPoint = _Line.EndPoint;
                }
                ed.PointMonitor -= TrackMouse;
                tm.EraseTransient(_Line, new IntegerCollection());
                _Line.Erase();


            }
            catch
            {


            }

        }

        /// <summary>
        /// Same flow as PickStartPoint with a yellow guide line (color index 2) and the end-point
        /// validity check.
        /// </summary>
        public void PickEndPoint(Transaction ta, Editor ed)
        {


            try
            {

                _Line = new Line();
                _Line.Color = Color.FromColorIndex(ColorMethod.ByColor, 2);
                tm.AddTransient(_Line, Autodesk.AutoCAD.GraphicsInterface.TransientDrawingMode.Highlight, 128, new IntegerCollection());
                ed.PointMonitor += TrackMouseEnd;
                PromptPointOptions promptPointOptions = new PromptPointOptions("Select End Point: ");
                var promptPointResult = ed.GetPoint(promptPointOptions);
                if (promptPointResult.Status == PromptStatus.OK && _Line.EndPoint != Point3d.Origin)
                {
                    EndPoint = _Line.EndPoint;
                }
                ed.PointMonitor -= TrackMouseEnd;
                tm.EraseTransient(_Line, new IntegerCollection());
                _Line.Erase();
            }
            catch
            {


            }

        }

        /// <summary>
        /// If the id's own unique id already matches, validCurve is left as passed in; otherwise it
        /// is reset to null and every curve in the active database is scanned, and the first match
        /// wins. With no match it stays null.
        /// </summary>
        void FindCurveByUniqueID(Transaction ta, ObjectId id, long uniqueIDCS, ref ObjectId validCurve)
        {
            long? xID = id.GetUniqueID();
            if (!xID.HasValue || xID != uniqueIDCS)
            {

                validCurve = new ObjectId();
                foreach (AutoCAD.Extensions.DatabaseServices.ObjectId<Curve> objectId in (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database).GetAllObjectIdsOfType<Curve>().ToList())
                {
                    ObjectId tempID = (ObjectId)objectId;
                    var tempXid = tempID.GetUniqueID();
                    if (tempXid.HasValue)
                    {
                        if (tempXid == uniqueIDCS)
                        {
                            validCurve = tempID;
                            break;
                        }
                    }

                }
            }




        }

        /// <summary>
        /// Same search as FindCurveByUniqueID, but each unique id is read from the curve's
        /// extension dictionary through UpdateExtensionDictionary in the given transaction.
        /// </summary>
        void FindCurveByDictionaryUniqueID(Transaction ta, ObjectId id, long uniqueIDCS, ref ObjectId validCurve)
        {
            var xID = UpdateExtensionDictionary.GetCurveUniqueid(id, ta);
            if (!xID.HasValue || xID != uniqueIDCS)
            {

                validCurve = new ObjectId();
                foreach (AutoCAD.Extensions.DatabaseServices.ObjectId<Curve> objectId in (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database).GetAllObjectIdsOfType<Curve>().ToList())
                {
                    ObjectId tempID = (ObjectId)objectId;
                    var tempXid = UpdateExtensionDictionary.GetCurveUniqueid(tempID, ta);
                    if (tempXid.HasValue)
                    {
                        if (tempXid == uniqueIDCS)
                        {
                            validCurve = tempID;
                            break;
                        }
                    }

                }
            }




        }
    }
}
