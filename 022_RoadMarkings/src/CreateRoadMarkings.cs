/*
 * Builds dashed or solid road-marking geometry along a Civil 3D alignment and turns it into a
 * block. The constructor reads the drawing's angle unit, prepares the shared dialog data and shows
 * the modal dialog. CreateMarkings reads the station range, widths, dash lengths and gaps from
 * DialogData_RoadMarkings. For each marking line it offsets a temporary alignment and splits every
 * dash at kinks in that alignment's geometry. It then passes each piece's left and right edge
 * points from CreateOffSetPoint to RoadMarkingBlock.CreateBoxLines. All edge points are stored
 * relative to OriginDrawPoint, the terrain point at the start station, so CreateMarkings must set
 * it before any edge is built.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Windows;
using System.Linq;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using AcGeDouble = Autodesk.AutoCAD.Geometry.Point3d;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;

using Autodesk.AutoCAD.EditorInput;
using CivilDB = Autodesk.Civil.DatabaseServices;

using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Autodesk.Civil.DatabaseServices.Styles;
using Autodesk.Civil.Land.DatabaseServices;
using RoadMarkings;

namespace RoadMarkings
{
    public partial class CreateRoadMarkings : INotifyPropertyChanged
    {
        /// <summary>
        /// File definition shared with the dialog data; CreateMarkings compares the dialog's
        /// Ausrichtung with its Selection_Ausrichtung_links and Selection_Ausrichtung_rechts values
        /// to decide how the marking's width shifts its offset.
        /// </summary>
        public RoadMarkingsFile RoadSignFile;
        /// <summary>
        /// State shared by the dialog and the geometry code: station range, widths, dash lengths
        /// and gaps, height source, and the OriginDrawPoint that every generated point is made
        /// relative to.
        /// </summary>
        public DialogData_RoadMarkings dialogdata_RoadMarkings;
        public string RoadMarkingsBlockIdent;

        /// <summary>
        /// Set to Create by the constructor and not changed anywhere in this class.
        /// </summary>
        public Status DialogStatus;
        /// <summary>
        /// Derived in the constructor from the drawing's ambient angle unit: Degree maps to Grad,
        /// Radian to Rad, and any other unit keeps the Gon default.
        /// </summary>
        public AngleTyp CivilAngleTyp;
        /// <summary>
        /// Alignment chosen in the dialog, opened for read by CreateMarkings; the offset alignment
        /// for each marking line is created from it.
        /// </summary>
        public Autodesk.Civil.DatabaseServices.Alignment Haupt;
        /// <summary>
        /// After CreateMarkings swaps them these hold an ordered range, but inside the per-line
        /// loop they are overwritten with stations on the current offset alignment, so after a call
        /// they describe the last line drawn.
        /// </summary>
        public double StartStationValue, EndStationValue;

        public enum Status
        {
            Create,
            Change
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling member's name, so a property setter can raise the
        /// event without passing a string.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        public enum AngleTyp
        {
            Grad,Gon, Rad

        }

        /// <summary>
        /// The dialog runs modally inside the constructor, so creating this object is the whole
        /// user interaction; CreateMarkings and the other public members are used while the dialog
        /// is open.
        /// </summary>
        public CreateRoadMarkings()
        {
            CivilAngleTyp = AngleTyp.Gon;
            // Both checks read the same ambient setting; at most one can match, and if neither
            // matches the Gon default set just above stays.
            if (Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.Settings.DrawingSettings.AmbientSettings.Angle.Unit.Value.Equals(Autodesk.Civil.AngleUnitType.Degree)) CivilAngleTyp = AngleTyp.Grad;
            if (Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.Settings.DrawingSettings.AmbientSettings.Angle.Unit.Value.Equals(Autodesk.Civil.AngleUnitType.Radian)) CivilAngleTyp = AngleTyp.Rad;


            DialogStatus = Status.Create;
            RoadSignFile = new RoadMarkingsFile(false);
            dialogdata_RoadMarkings = new DialogData_RoadMarkings(this, RoadSignFile);

            // ShowModalWindow returns a nullable bool, and the comparison is true only for an
            // explicit false, so DeleteAlignment2Featureline runs on that result alone and not on
            // true or null.
            if (Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(new RoadMarkingsDialog(dialogdata_RoadMarkings, this)) == false)
                dialogdata_RoadMarkings.DeleteAlignment2Featureline();

        }




        /// <summary>
        /// The collection is created empty just before the check, so every call returns exactly one
        /// entry, an empty string.
        /// </summary>
        public ObservableCollection<string> GetKategories()
        {
            ObservableCollection<string> items = new ObservableCollection<string>();
            if (items.Count == 0)
                items.Add("");

            return items;

        }

        /// <summary>
        /// Returns at once for a null id; otherwise opens the alignment for read in a short
        /// transaction and commits, keeping no reference to the opened object and changing no field
        /// of this class.
        /// </summary>
        public void SetCurrentAlignment(ObjectId<Alignment> objectid)
        {
            if (objectid.IsNull) return;
            Transaction tm = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
            try
            {
                objectid.GetObject(OpenMode.ForRead);

                tm.Commit();
            }
            finally
            {
                // Disposing in finally ends the transaction even if GetObject throws; an AutoCAD
                // transaction disposed without Commit is aborted.
                if (tm != null) ((IDisposable)tm).Dispose();
            }
            return;
        }


        /// <summary>
        /// Runs under a document lock with two transactions: the outer one reads the main alignment
        /// and is later passed to CreateBlock, while the inner one is given to RoadMarkingBlock and
        /// also holds the temporary offset alignments. Each marking line gets its own offset
        /// alignment, kink list and dash walk, and every dash piece is turned into edge points and
        /// box lines.
        /// </summary>
        public void CreateMarkings()
        {
            List<OffsetPointS> Offsetpoints = new List<OffsetPointS>();
            List<OffsetPointS> OffsetpointsR = new List<OffsetPointS>();
            DBObjectCollection Coll = null;

            // When end is not greater than start the two dialog values are swapped, so the rest of
            // the method can assume StartStationValue <= EndStationValue; for example 120 and 40
            // become 40 and 120, and Gesamtlaenge becomes 80.
            StartStationValue = dialogdata_RoadMarkings.StartStation.Value;
            EndStationValue = dialogdata_RoadMarkings.EndStation.Value;
            if (EndStationValue <= StartStationValue)
            {
                StartStationValue = dialogdata_RoadMarkings.EndStation.Value;
                EndStationValue = dialogdata_RoadMarkings.StartStation.Value;
            }
            dialogdata_RoadMarkings.Gesamtlaenge = Math.Round(Math.Abs(EndStationValue - StartStationValue),2);
            AcGeDouble StartPoint = Autodesk.AutoCAD.Geometry.Point3d.Origin;
            AcGeDouble EndPoint = Autodesk.AutoCAD.Geometry.Point3d.Origin;



            using (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                Transaction transaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
                try
                {
                    try
                    {
                        Haupt = transaction.GetObject((ObjectId)dialogdata_RoadMarkings.RoadMarkingsAlignment, OpenMode.ForRead) as CivilDB.Alignment;
                        double x = 0, y = 0;
                        // The x and y written by SetRechtsHochwert at the line offset are
                        // overwritten by PointLocation at offset 0 on the next line, so StartPoint
                        // and OriginDrawPoint lie on the main alignment itself.
                        Autocad_Functions.SetRechtsHochwert((ObjectId)dialogdata_RoadMarkings.RoadMarkingsAlignment, StartStationValue, ref x, ref y, dialogdata_RoadMarkings.AbstandAchseLinie.Value);
                        Haupt.PointLocation(StartStationValue, 0, ref x, ref y);

                        double height = 0;
                        height = Autocad_Functions.GetDGMHeight(dialogdata_RoadMarkings.HoeheAuswahl, dialogdata_RoadMarkings.RoadSignFile.Selection_manuell, dialogdata_RoadMarkings.AlignmentName,
                                                                                    height, x, y, StartStationValue);

                        // CreateOffSetPoint and the slope height in the dash loop subtract this
                        // point, so it must be set here before any edge is built; all block
                        // geometry ends up relative to the terrain point at the start station.
                        dialogdata_RoadMarkings.OriginDrawPoint = new Point3d(x, y, height);
                        StartPoint = new AcGeDouble(x, y, height);
                        Haupt.PointLocation(EndStationValue, 0, ref x, ref y);
                        height = Autocad_Functions.GetDGMHeight(dialogdata_RoadMarkings.HoeheAuswahl, dialogdata_RoadMarkings.RoadSignFile.Selection_manuell, dialogdata_RoadMarkings.AlignmentName,
                                                                                    height, x, y, EndStationValue);
                        EndPoint = new AcGeDouble(x, y, height);
                    }
                    catch
                    {
                        // Any failure while reading the alignment or its heights commits the
                        // still-unchanged outer transaction and leaves without drawing anything.
                        transaction.Commit();
                        return;
                    }


                    using (Transaction transaction2 = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                    {
                        // RoadMarkingBlock works in transaction2; its own block transaction is
                        // committed and CreateBlock is called only after every marking line has
                        // been drawn.
                        RoadMarkingBlock rs = new RoadMarkingBlock(dialogdata_RoadMarkings, transaction2);

                        // A dash length below 0.1 counts as unset and is replaced by 8; the value
                        // is written back into the dialog data, not only used locally.
                        if (dialogdata_RoadMarkings.Laenge < 0.1)
                        {
                            dialogdata_RoadMarkings.Laenge = 8;
                        }


                        // An Anzahl of 2 draws a double line; versatz1 then moves the two lines
                        // one width to each side of the base offset.
                        int anz = 1;
                        double versatz1 = 0;
                        if (dialogdata_RoadMarkings.Anzahl == 2)
                        {
                            anz = 2;
                            versatz1 = dialogdata_RoadMarkings.Breite;
                        }
                        // abstand_links moves the marking's centre half a width to one side of the
                        // given axis distance for the left or right Ausrichtung; for any other
                        // value it stays 0 and the axis distance is the centre itself.
                        double abstand_links = 0;

                        if (dialogdata_RoadMarkings.Ausrichtung.Equals(RoadSignFile.Selection_Ausrichtung_links))
                        {
                            abstand_links = -dialogdata_RoadMarkings.Breite / 2;
                        }
                        if (dialogdata_RoadMarkings.Ausrichtung.Equals(RoadSignFile.Selection_Ausrichtung_rechts))
                        {
                            abstand_links = dialogdata_RoadMarkings.Breite / 2;
                        }
                        for (int j = 0; j < anz; j++)
                        {
                            double Length1 = dialogdata_RoadMarkings.Laenge;
                            double Abstand1 = dialogdata_RoadMarkings.Abstand;
                            if (j == 1)
                            {
                                Length1 = dialogdata_RoadMarkings.Laenge2;
                                Abstand1 = dialogdata_RoadMarkings.Abstand2;
                            }
                            // abstand_l is one dash plus one gap; a period of 0.01 or less is
                            // treated further down as a solid line.
                            double abstand_l = Length1 + Abstand1;

                            double abstand_a = dialogdata_RoadMarkings.AbstandAchseLinie.Value + versatz1 + abstand_links;
                            if (j == 1)
                            {
                                abstand_a = dialogdata_RoadMarkings.AbstandAchseLinie.Value - versatz1 + abstand_links;
                            }

                            bool tochange = false;
                            Autodesk.Civil.DatabaseServices.Alignment nebenachse = Haupt;
                            DBObjectCollection CollLine = new DBObjectCollection();

                            // A zero offset uses the main alignment directly; any other offset
                            // creates a temporary offset alignment whose name is the main name
                            // plus "_$$$Temp", and tochange marks it for deletion once this line
                            // is done.
                            if (!abstand_a.Equals(0))
                            {

                                ObjectId i_0 = Autodesk.Civil.DatabaseServices.Alignment.CreateOffsetAlignment(Haupt.Name + "_$$$Temp", Haupt.ObjectId, abstand_a, Haupt.StyleId);
                                nebenachse = transaction2.GetObject(i_0, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Alignment;
                                tochange = true;

                            }

                            // The alignment's own geometry at offset 0, as lines, arcs or
                            // polylines, drives both the kink search below and CreateOffSetPoint.
                            Coll = nebenachse.GetOffsetCurves(0);
                            StartStationValue = nebenachse.StartingStation;
                            // The offset alignment has its own stationing, so these defaults are
                            // then replaced by projecting the main alignment's start and end
                            // points onto it with StationOffset.
                            EndStationValue = nebenachse.EndingStation;
                            double y = 0;

                            nebenachse.StationOffset(StartPoint.X, StartPoint.Y, ref StartStationValue, ref y);
                            nebenachse.StationOffset(EndPoint.X, EndPoint.Y, ref EndStationValue, ref y);

                            double anzBl = 0;
                            if (abstand_l > 0.01)
                            {
                                anzBl = Math.Floor((EndStationValue - StartStationValue) / abstand_l);
                            }
                            else
                            {
                                // For a solid line the dash length becomes the whole range, so the
                                // walk below emits one dash from start to end.
                                abstand_l = Math.Abs(EndStationValue - StartStationValue);
                                Length1 = abstand_l;
                            }
                            List<double> points_markings = new List<double>();
                            Curve line2 = null;
                            double stationforline2 = 0;

                            // Kink search: polylines are exploded into segments, each straight
                            // segment is compared with the previous straight one, and when their
                            // directions differ the station of the later segment's start is
                            // recorded if it lies strictly inside the range; any non-line entity
                            // resets line2, so a line after an arc is not taken as a kink.
                            if (Coll.Count > 0)
                            {
                                foreach (Curve curve in Coll)
                                {
                                    if (curve.GetType().Name.Equals("Polyline"))
                                    {
                                        Polyline poly = (Polyline)curve;
                                        DBObjectCollection Coll2 = new DBObjectCollection();
                                        poly.Explode(Coll2);
                                        for (int k2 = 0; k2 < Coll2.Count; k2++)
                                        {
                                            Autodesk.AutoCAD.DatabaseServices.Entity tester2 = (Autodesk.AutoCAD.DatabaseServices.Entity)Coll2[k2];
                                            if (tester2.ToString().Contains("Line"))
                                            {
                                                Line l = (Line)tester2;
                                                if (line2 != null)
                                                {
                                                    double a1 = MathFunctions.GetAngle(l.StartPoint, l.EndPoint);
                                                    double a2 = MathFunctions.GetAngle(line2.StartPoint, line2.EndPoint);
                                                    // The comparison is exact, so any nonzero difference
                                                    // between the two directions counts as a kink.
                                                    if (!Math.Abs(a1 - a2).Equals(0))
                                                    {
                                                        nebenachse.StationOffset(l.StartPoint.X, l.StartPoint.Y, ref stationforline2, ref y);
                                                        if (stationforline2 > StartStationValue && stationforline2 < EndStationValue) points_markings.Add(stationforline2);
                                                    }

                                                }
                                                line2 = (Line)tester2;
                                            }
                                            else line2 = null;
                                        }
                                    }
                                    else if (curve.GetType().Name.Equals("Line"))
                                    {
                                        Line l = (Line)curve;
                                        if (line2 != null)
                                        {
                                            double a1 = MathFunctions.GetAngle(l.StartPoint, l.EndPoint);
                                            double a2 = MathFunctions.GetAngle(line2.StartPoint, line2.EndPoint);
                                            if (!Math.Abs(a1 - a2).Equals(0))
                                            {
                                                nebenachse.StationOffset(l.StartPoint.X, l.StartPoint.Y, ref stationforline2, ref y);
                                                if (stationforline2 > StartStationValue && stationforline2 < EndStationValue) points_markings.Add(stationforline2);
                                            }

                                        }
                                        line2 = (Line)curve;
                                    }
                                    else line2 = null;




                                }
                            }


                            double z = 0, x = 0;
                            double station_create_line = StartStationValue;
                            // Dash walk example: range 0 to 20, Laenge 3, Abstand 6 gives dashes 0
                            // to 3, 9 to 12 and 18 to 20, the last clipped to the end station;
                            // once adding the gap reaches or passes the end, the walk stops.
                            while (station_create_line <= EndStationValue)
                            {
                                double station_von = station_create_line;
                                station_create_line = station_von + Length1;
                                if (station_create_line >= EndStationValue) station_create_line = EndStationValue;
                                // Each dash is split into pieces at the kink stations strictly
                                // inside it, in the order they were found, followed by the dash
                                // end itself.
                                List<double> pointslist = new List<double>();
                                if (points_markings.Count > 0)
                                {
                                    foreach (double number in points_markings)
                                    {
                                        if (number > station_von && number < station_create_line) pointslist.Add(number);
                                    }
                                }
                                if (!pointslist.Contains(station_create_line)) pointslist.Add(station_create_line);
                                for (int i = 0; i < pointslist.Count; i++)
                                {
                                    bool knick = false;
                                    double knickpoint = 0;
                                    double stationbis = pointslist[i];
                                    // Every piece except the last ends at a kink, and knick with
                                    // knickpoint tells CreateOffSetPoint to carry that piece's end
                                    // across the corner.
                                    if (i < pointslist.Count - 1)
                                    {
                                        knick = true;
                                        knickpoint = stationbis;
                                    }
                                    // A piece shorter than 0.0001 is skipped, which happens when
                                    // the previous piece was already extended up to this station.
                                    if (Math.Abs(stationbis - station_von) < 0.0001) continue;
                                    Autocad_Functions.SetRechtsHochwert(nebenachse.ObjectId, station_von, ref x, ref y, 0);
                                    z = Autocad_Functions.GetDGMHeight(dialogdata_RoadMarkings.HoeheAuswahl, dialogdata_RoadMarkings.RoadSignFile.Selection_manuell, nebenachse.Name,
                                                                                                z, x, y, station_von);

                                    Point3d p1 = new Point3d(x, y, z);
                                    Autocad_Functions.SetRechtsHochwert(nebenachse.ObjectId, stationbis, ref x, ref y, 0);

                                    z = Autocad_Functions.GetDGMHeight(dialogdata_RoadMarkings.HoeheAuswahl, dialogdata_RoadMarkings.RoadSignFile.Selection_manuell, nebenachse.Name,
                                                                                                z, x, y, station_create_line);

                                    Point3d p2 = new Point3d(x, y, z);

                                    // abstand_high is the piece's start height above
                                    // OriginDrawPoint and numberwinkel its slope angle, the
                                    // arctangent of height drop over plan distance; a drop of 0.1
                                    // over 10 gives about 0.01 rad.
                                    double abstand_high = p1.Z - dialogdata_RoadMarkings.OriginDrawPoint.Z;
                                    double numberwinkel = Math.Atan((p1.Z - p2.Z) / MathFunctions.Distance2D(p1, p2));

                                    // The edge lists are reused for every piece and
                                    // CreateOffSetPoint only appends to them, so they must be
                                    // cleared first.
                                    Offsetpoints.Clear();
                                    OffsetpointsR.Clear();

                                    try
                                    {
                                        // The returned station is the piece end, increased when
                                        // the piece ends at a kink, and it becomes the next
                                        // piece's start; an exception from either call leaves that
                                        // piece without geometry and the walk continues.
                                        stationbis = CreateOffSetPoint(nebenachse, Coll, Offsetpoints, OffsetpointsR, station_von, stationbis, dialogdata_RoadMarkings.Breite / 2, -dialogdata_RoadMarkings.Breite / 2, knick, knickpoint);
                                        rs.CreateBoxLines(Offsetpoints, OffsetpointsR, abstand_high, numberwinkel);
                                    }
                                    catch
                                    {

                                    }

                                    station_von = stationbis;
                                }

                                // The gap is added after the dash's pieces, so the next dash
                                // starts one Abstand after where this dash was planned to end.
                                station_create_line += Abstand1;
                                if (station_create_line >= EndStationValue) break;
                            }

                            // Only the temporary offset alignment is removed; tochange stays false
                            // when the main alignment was used, so it is never deleted here.
                            if (tochange) nebenachse.DeleteFromDatabase();
                        }




                        // The block table and the new block record are downgraded to read and the
                        // block transaction is committed before CreateBlock runs with the outer
                        // transaction, so the drawn geometry is saved by then.
                        rs._blocktable.DowngradeOpen();
                        rs._newBlockTableRecord.DowngradeOpen();

                        rs.m_Act_Trans_Block.Commit();
                        rs.CreateBlock(transaction, dialogdata_RoadMarkings);


                    }

                    // The outer transaction is committed last, after CreateBlock has used it.
                    transaction.Commit();
                }
                finally
                {
                    if (transaction != null)
                    {
                        ((IDisposable)transaction).Dispose();
                    }
                }
            }

        }



        /// <summary>
        /// Returns the stored Hoehe1 of any StationsOnAlignnment entry within 0.001 of station.
        /// Otherwise the first neighbouring pair of entries that brackets station gives linear
        /// weights, and terrain heights fetched at those two entry stations are blended. A station
        /// outside every pair returns 0, and the bracket search only works as intended if the list
        /// is ordered by ascending station.
        /// </summary>
        public double GetHeight(double station, double abstand)
        {

            double h = 0;
            foreach (StationData stationdata in dialogdata_RoadMarkings.StationsOnAlignnment)
            {
                if (Math.Abs(station - stationdata.Station) < 0.001)
                {
                    return stationdata.Hoehe1;
                }
            }
            for (int i1 = 0; i1 < dialogdata_RoadMarkings.StationsOnAlignnment.Count - 1; i1++)
            {

                if (station >= dialogdata_RoadMarkings.StationsOnAlignnment[i1].Station && station <= dialogdata_RoadMarkings.StationsOnAlignnment[i1 + 1].Station)
                {

                    StationData stationdata = dialogdata_RoadMarkings.StationsOnAlignnment[i1];
                    StationData stationdata2 = dialogdata_RoadMarkings.StationsOnAlignnment[i1 + 1];
                    double distance = stationdata2.Station - stationdata.Station;
                    double rdistance = station - stationdata.Station;
                    double rdistance2 = stationdata2.Station - station;
                    // Both distances become fractions of the pair's span; for entries at 10 and 20
                    // and station 13, rdistance is 0.3 and rdistance2 0.7, so h = 0.7 * z + 0.3 *
                    // z1 and the nearer entry weighs more.
                    rdistance /= distance;
                    rdistance2 /= distance;

                    double x = 0, y = 0;
                    double z = 0;
                    z = Autocad_Functions.GetDGMHeight(dialogdata_RoadMarkings.HoeheAuswahl, dialogdata_RoadMarkings.RoadSignFile.Selection_manuell, dialogdata_RoadMarkings.AlignmentName,
                                                                                z, x, y, stationdata.Station);

                    double z1 = 0;
                    z1 = Autocad_Functions.GetDGMHeight(dialogdata_RoadMarkings.HoeheAuswahl, dialogdata_RoadMarkings.RoadSignFile.Selection_manuell, dialogdata_RoadMarkings.AlignmentName,
                                                                               z1, x, y, stationdata2.Station);

                    h = z * rdistance2 + z1 * rdistance;
                    return h;

                }
            }
            return h;




        }



        /// <summary>
        /// Appends left-edge points (offset breitel) to offsetpoints and right-edge points (offset
        /// breiter) to offsetpointsR for the range start to end on align. Each point is stored
        /// relative to OriginDrawPoint and tagged with its station. Straight curves give their
        /// clipped end points, while other curves are sampled every 0.5 station units with
        /// collinear samples merged. The result is end, increased by |breiter| for each non-line
        /// curve in coll when knick is set.
        /// </summary>
        private double CreateOffSetPoint(CivilDB.Alignment align, DBObjectCollection coll, List<OffsetPointS> offsetpoints, List<OffsetPointS> offsetpointsR, double start, double end, double breitel, double breiter, bool knick, double knickpoint)
        {

            double station1 = 0, station2 = 0, offset = 0, Z = 0, X = 0, Y = 0;
            OffsetPointS offp;
            // findpoint is declared outside the curve loop, so once any curve sets it, it stays
            // set for the later curves in coll.
            bool findpoint = false, exit = false;
            foreach (Curve c in coll)
            {

                if (c.GetType().Name.Equals("Line"))
                {
                    Line ll = (Line)c;
                    align.StationOffset(ll.StartPoint.X, ll.StartPoint.Y, ref station1, ref offset);
                    align.StationOffset(ll.EndPoint.X, ll.EndPoint.Y, ref station2, ref offset);
                    AcGeDouble startpoint = new Point3d(ll.StartPoint.X, ll.StartPoint.Y, 0);
                    AcGeDouble endpoint = new Point3d(ll.EndPoint.X, ll.EndPoint.Y, 0);

                    AcGeDouble startpointR = new Point3d(ll.StartPoint.X, ll.StartPoint.Y, 0);
                    AcGeDouble endpointR = new Point3d(ll.EndPoint.X, ll.EndPoint.Y, 0);
                    AcGeDouble o_startp = new Point3d(ll.StartPoint.X, ll.StartPoint.Y, 0);
                    AcGeDouble o_endp = new Point3d(ll.EndPoint.X, ll.EndPoint.Y, 0);

                    // A line lying wholly before start, or starting at or after end, adds nothing.
                    if (station2 <= start || station1 >= end) continue;

                    // A line beginning before start is entered by start - station1 along its own
                    // direction, taking station distance as plan distance; a line starting at
                    // station 95 with start 100 is entered 5 units. The left and right edge points
                    // are then offset at right angles; a line beginning inside the range keeps its
                    // start point with no lateral offset.
                    if (station1 <= start)
                    {
                        double angle = MathFunctions.GetAngle(ll.StartPoint, ll.EndPoint);
                        startpoint = new Point3d(ll.StartPoint.X + Math.Cos(angle) * (start - station1), ll.StartPoint.Y + Math.Sin(angle) * (start - station1), 0);
                        startpointR = new Point3d(startpoint.X + Math.Cos(angle + Math.PI / 2) * breitel, startpoint.Y + Math.Sin(angle + Math.PI / 2) * breitel, 0);
                        endpointR = new Point3d(startpoint.X + Math.Cos(angle + Math.PI / 2) * breiter, startpoint.Y + Math.Sin(angle + Math.PI / 2) * breiter, 0);

                        station1 = start;

                    }
                    // A line ending inside the range keeps its end point for both edges; only a
                    // line reaching end gets offset end points.
                    if (station2 >= end)
                    {
                        double angle = MathFunctions.GetAngle(ll.StartPoint, ll.EndPoint);
                        // The end is measured from the possibly moved start using station1, which
                        // is already clipped to start, so end - station1 is the distance along
                        // this line.
                        endpoint = new Point3d(startpoint.X + Math.Cos(angle) * (end - station1), startpoint.Y + Math.Sin(angle) * (end - station1), 0);
                        o_startp = new Point3d(endpoint.X + Math.Cos(angle + Math.PI / 2) * breitel, endpoint.Y + Math.Sin(angle + Math.PI / 2) * breitel, 0);
                        o_endp = new Point3d(endpoint.X + Math.Cos(angle + Math.PI / 2) * breiter, endpoint.Y + Math.Sin(angle + Math.PI / 2) * breiter, 0);

                        station2 = end;

                    }

                    // Heights are taken against the main alignment named in the dialog at each
                    // clipped end, and the left and right points of one end share that height.
                    Z = Autocad_Functions.GetDGMHeight(dialogdata_RoadMarkings.HoeheAuswahl, dialogdata_RoadMarkings.RoadSignFile.Selection_manuell, dialogdata_RoadMarkings.AlignmentName,
                                                                                Z, startpoint.X, startpoint.Y, station1);
                    offp = new OffsetPointS(new Point3d(startpointR.X - dialogdata_RoadMarkings.OriginDrawPoint.X, startpointR.Y - dialogdata_RoadMarkings.OriginDrawPoint.Y, Z - dialogdata_RoadMarkings.OriginDrawPoint.Z), station1);

                    offsetpoints.Add(offp);
                    offp = new OffsetPointS(new Point3d(endpointR.X - dialogdata_RoadMarkings.OriginDrawPoint.X, endpointR.Y - dialogdata_RoadMarkings.OriginDrawPoint.Y, Z - dialogdata_RoadMarkings.OriginDrawPoint.Z), station1);

                    offsetpointsR.Add(offp);


                    Z = Autocad_Functions.GetDGMHeight(dialogdata_RoadMarkings.HoeheAuswahl, dialogdata_RoadMarkings.RoadSignFile.Selection_manuell, dialogdata_RoadMarkings.AlignmentName,
                                                                                Z, endpoint.X, endpoint.Y, station2);
                    offp = new OffsetPointS(new Point3d(o_startp.X - dialogdata_RoadMarkings.OriginDrawPoint.X, o_startp.Y - dialogdata_RoadMarkings.OriginDrawPoint.Y, Z - dialogdata_RoadMarkings.OriginDrawPoint.Z), station2);

                    offsetpoints.Add(offp);

                    offp = new OffsetPointS(new Point3d(o_endp.X - dialogdata_RoadMarkings.OriginDrawPoint.X, o_endp.Y - dialogdata_RoadMarkings.OriginDrawPoint.Y, Z - dialogdata_RoadMarkings.OriginDrawPoint.Z), station2);

                    offsetpointsR.Add(offp);





                }
                else
                {

                    // For arcs and other curves the usable parameter range is found first: each
                    // end is moved inward by 0.0001 until GetPointAtParameter and StationOffset
                    // both succeed, giving up when the opposite end of the parameter range is
                    // reached.
                    double curveBeg = c.StartParam;
                    double curveEnd = c.EndParam;
                    double sa = 0, so = 0;
                    Point3d pStart = Point3d.Origin;
                    while (pStart == Point3d.Origin)
                    {

                        try
                        {
                            pStart = c.GetPointAtParameter(curveBeg);
                            align.StationOffset(pStart.X, pStart.Y, ref sa, ref offset);
                        }
                        catch
                        {
                            curveBeg += 0.0001;
                            pStart = Point3d.Origin;
                        }
                        if (curveBeg >= c.EndParam) break;

                    }

                    Point3d pEnd = Point3d.Origin;
                    while (pEnd == Point3d.Origin)
                    {
                        try
                        {
                            pEnd = c.GetPointAtParameter(curveEnd);
                            align.StationOffset(pEnd.X, pEnd.Y, ref so, ref offset);
                        }
                        catch
                        {

                            curveEnd -= 0.0001;
                            pEnd = Point3d.Origin;

                        }
                        if (curveEnd <= c.StartParam) break;
                    }


                    double stationdifference = so - sa;
                    double parameterdifference = curveEnd - curveBeg;

                    exit = false;

                    double stationstart = 0;
                    Point3d point = c.GetPointAtParameter(curveBeg);
                    align.StationOffset(point.X, point.Y, ref stationstart, ref offset);
                    double diffstart = 0.5;
                    // Samples walk the piece's station range in 0.5 steps at offset 0 on align,
                    // and each is projected onto the curve, extended if needed, to get pProj. With
                    // knick set, a sample within 0.5 of knickpoint is moved onto it; for start 10
                    // and end and knickpoint 11.8 the samples are 10, 10.5, 11.0 and then 11.8.
                    for (double j = start; j <= end; j += diffstart)
                    {
                        if (exit) break;
                        if (knick && Math.Abs(knickpoint - j) < diffstart) j = knickpoint;
                        align.PointLocation(j, 0, ref X, ref Y);

                        Z = Autocad_Functions.GetDGMHeight(dialogdata_RoadMarkings.HoeheAuswahl, dialogdata_RoadMarkings.RoadSignFile.Selection_manuell, dialogdata_RoadMarkings.AlignmentName,
                                                                                Z, X, Y, j);

                        Point3d pProj = c.GetClosestPointTo(new Point3d(X, Y, Z), true);
                        // This branch adds a point at start only when the first sample has already
                        // been moved past start, for example by the knick snap on the first step.
                        if (j > start && !findpoint)
                        {

                            align.PointLocation(start, 0, ref X, ref Y);
                            Z = Autocad_Functions.GetDGMHeight(dialogdata_RoadMarkings.HoeheAuswahl, dialogdata_RoadMarkings.RoadSignFile.Selection_manuell, dialogdata_RoadMarkings.AlignmentName,
                                                                                Z, X, Y, start);

                            pProj = c.GetClosestPointTo(new Point3d(X, Y, Z), true);
                            Z = Autocad_Functions.GetDGMHeight(dialogdata_RoadMarkings.HoeheAuswahl, dialogdata_RoadMarkings.RoadSignFile.Selection_manuell, dialogdata_RoadMarkings.AlignmentName,
                                                                                Z, pProj.X, pProj.Y, j);

                            Point3d p1 = new Point3d(pProj.X - dialogdata_RoadMarkings.OriginDrawPoint.X, pProj.Y - dialogdata_RoadMarkings.OriginDrawPoint.Y, Z - dialogdata_RoadMarkings.OriginDrawPoint.Z);

                            double angle = GetAngle(align, start, 0.1);
                            offp = new OffsetPointS(new Point3d(p1.X + Math.Cos(angle + Math.PI / 2) * breitel, p1.Y + Math.Sin(angle + Math.PI / 2) * breitel, p1.Z), start);
                            offsetpoints.Add(offp);
                            offp = new OffsetPointS(new Point3d(p1.X + Math.Cos(angle + Math.PI / 2) * breiter, p1.Y + Math.Sin(angle + Math.PI / 2) * breiter, p1.Z), start);
                            offsetpointsR.Add(offp);

                            station1 = start;
                            findpoint = true;

                        }

                        if (j >= start && j <= end)
                        {

                            findpoint = true;
                            Z = Autocad_Functions.GetDGMHeight(dialogdata_RoadMarkings.HoeheAuswahl, dialogdata_RoadMarkings.RoadSignFile.Selection_manuell, dialogdata_RoadMarkings.AlignmentName,
                                                                                Z, pProj.X, pProj.Y, j);

                            bool change = false;

                            // At the closing sample on a kink the direction is taken backwards
                            // with -0.1, and GetAngle turns it forward, so the edge there follows
                            // the incoming stretch rather than the one after the corner.
                            double addangle = 0.1;
                            if (Math.Abs(j - end) < 0.001)
                            {
                                if (knick && Math.Abs(knickpoint - j) < 0.001) addangle = -0.1;
                            }
                            double angle = GetAngle(align, j, addangle);
                            if (offsetpoints.Count > 1)
                            {

                                Point3d p1 = new Point3d(pProj.X - dialogdata_RoadMarkings.OriginDrawPoint.X, pProj.Y - dialogdata_RoadMarkings.OriginDrawPoint.Y, Z - dialogdata_RoadMarkings.OriginDrawPoint.Z);
                                // At the kink the centre point is pushed forward by breitel, half
                                // the width, so the box reaches across the corner.
                                if (knick && Math.Abs(knickpoint - j) < 0.001) p1 = new Point3d(p1.X + Math.Cos(angle) * breitel, p1.Y + Math.Sin(angle) * breitel, p1.Z);

                                Point3d p1_oset = new Point3d(p1.X + Math.Cos(angle + Math.PI / 2) * breitel, p1.Y + Math.Sin(angle + Math.PI / 2) * breitel, p1.Z);
                                Point3d p1_oset_a = new Point3d(p1.X + Math.Cos(angle + Math.PI / 2) * breiter, p1.Y + Math.Sin(angle + Math.PI / 2) * breiter, p1.Z);
                                // If the last two left points and the new one run in the same
                                // direction within 0.001, the last left and right points are moved
                                // to the new sample instead of adding points, so a straight run
                                // keeps only its two end points.
                                if (Math.Abs(MathFunctions.GetAngle(offsetpoints[offsetpoints.Count - 2].OffsetPoint, offsetpoints[offsetpoints.Count - 1].OffsetPoint) -
                                             MathFunctions.GetAngle(offsetpoints[offsetpoints.Count - 1].OffsetPoint, p1_oset)) < 0.001)
                                {
                                    offsetpoints[offsetpoints.Count - 1].OffsetPoint = p1_oset;
                                    offsetpoints[offsetpoints.Count - 1].Station = j;
                                    offsetpointsR[offsetpointsR.Count - 1].OffsetPoint = p1_oset_a;
                                    offsetpointsR[offsetpointsR.Count - 1].Station = j;
                                    change = true;


                                }

                            }
                            if (!change)
                            {
                                Point3d p1 = new Point3d(pProj.X - dialogdata_RoadMarkings.OriginDrawPoint.X, pProj.Y - dialogdata_RoadMarkings.OriginDrawPoint.Y, Z - dialogdata_RoadMarkings.OriginDrawPoint.Z);
                                offp = new OffsetPointS(new Point3d(p1.X + Math.Cos(angle + Math.PI / 2) * breitel, p1.Y + Math.Sin(angle + Math.PI / 2) * breitel, p1.Z), j);
                                offsetpoints.Add(offp);
                                offp = new OffsetPointS(new Point3d(p1.X + Math.Cos(angle + Math.PI / 2) * breiter, p1.Y + Math.Sin(angle + Math.PI / 2) * breiter, p1.Z), j);
                                offsetpointsR.Add(offp);


                            }

                            // Reaching end within 0.001 stops the sampling and skips the closing
                            // step below.
                            if (Math.Abs(j - end) < 0.001) exit = true;
                        }

                    }
                    // If no sample landed on end, as with start 0 and end 1.2 where the samples
                    // are 0, 0.5 and 1.0, a last pair of edge points is added at end using the
                    // direction there.
                    if (exit == false)
                    {
                        align.PointLocation(end, 0, ref X, ref Y);
                        Z = Autocad_Functions.GetDGMHeight(dialogdata_RoadMarkings.HoeheAuswahl, dialogdata_RoadMarkings.RoadSignFile.Selection_manuell, dialogdata_RoadMarkings.AlignmentName,
                                                                                Z, X, Y, start);
                        Point3d pProj = c.GetClosestPointTo(new Point3d(X, Y, Z), true);
                        Z = Autocad_Functions.GetDGMHeight(dialogdata_RoadMarkings.HoeheAuswahl, dialogdata_RoadMarkings.RoadSignFile.Selection_manuell, dialogdata_RoadMarkings.AlignmentName,
                                                                                Z, pProj.X, pProj.Y, end);
                        Point3d p1 = new Point3d(pProj.X - dialogdata_RoadMarkings.OriginDrawPoint.X, pProj.Y - dialogdata_RoadMarkings.OriginDrawPoint.Y, Z - dialogdata_RoadMarkings.OriginDrawPoint.Z);

                        double angle = GetAngle(align, end, 0.1);
                        offp = new OffsetPointS(new Point3d(p1.X + Math.Cos(angle + Math.PI / 2) * breitel, p1.Y + Math.Sin(angle + Math.PI / 2) * breitel, p1.Z), end);
                        offsetpoints.Add(offp);
                        offp = new OffsetPointS(new Point3d(p1.X + Math.Cos(angle + Math.PI / 2) * breiter, p1.Y + Math.Sin(angle + Math.PI / 2) * breiter, p1.Z), end);
                        offsetpointsR.Add(offp);
                    }
                    // This adds |breiter| once for each non-line curve in coll, and the caller
                    // uses the result as the next piece's start.
                    if (knick) end += Math.Abs(breiter);

                }


            }
            return end;
        }
        /// <summary>
        /// Returns the forward direction of Neben at station, built from the offset-0 points at
        /// station and station + stationver. A negative stationver looks backwards, and the angle
        /// is turned by π so it still points forward. If PointLocation throws for station +
        /// stationver, station - stationver is used with the points in reverse order; at an end
        /// station 500 with 0.1 the direction runs from 499.9 to 500. If station itself fails p1
        /// stays at the origin, and if both attempts fail the result is 0.
        /// </summary>
        public double GetAngle(CivilDB.Alignment Neben, double station, double stationver)
        {

            double angle = 0, E = 0, N = 0;
            Point3d p1 = Point3d.Origin, p2 = Point3d.Origin;
            try
            {
                Neben.PointLocation(station, 0, ref E, ref N);
                p1 = new Point3d(E, N, 0);
            }
            catch
            {
            }
            double E2 = 0, N2 = 0;
            try
            {
                Neben.PointLocation(station + stationver, 0, ref E2, ref N2);
                p2 = new Point3d(E2, N2, 0);
                angle = MathFunctions.GetAngle(p1, p2);
                if (stationver < 0) angle = MathFunctions.NormAngle(angle + Math.PI);
                return angle;
            }
            catch
            {
                try
                {
                    Neben.PointLocation(station - stationver, 0, ref E2, ref N2);
                    p2 = new Point3d(E2, N2, 0);
                    angle = MathFunctions.GetAngle(p2, p1);
                    if (stationver < 0) angle = MathFunctions.NormAngle(angle + Math.PI);
                    return angle;
                }
                catch
                {
                }
            }

            return angle;
        }

    }

}
