/*
 * Builds a road crossmark as a block from the settings in a DialogData_RoadCrossmark that the
 * constructor shares with a modal dialog. CreateCrossmark finds two end points in one of two ways:
 * at one station of an alignment with two offsets, or from typed coordinates. It writes
 * OriginDrawPoint, EndPoint and Gesamtlaenge back into that dialog data. It then lays one or two
 * rows of stripes along the span and gives each stripe end a height from GetDGMHeight.
 * CreateOffSetPoint turns each stripe into corner points relative to OriginDrawPoint, which
 * RoadMarkingBlock draws and finally turns into the block. GetAllDGM and CreateCircle are static
 * helpers on the active drawing.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using AutoCAD.Extensions.DatabaseServices;
using AutocadColor = Autodesk.AutoCAD.Colors.Color;
using DocApplication = Autodesk.AutoCAD.ApplicationServices.Application;

namespace RoadMarkings
{
    /// <summary>
    /// Main entry point for road crossmark (Fahrbahnmarkierung) creation.
    /// </summary>
    public class CreateRoadCrossmark : INotifyPropertyChanged
    {
        // Event for property change notification
        public event PropertyChangedEventHandler PropertyChanged;

        // Dialog data storage
        public RoadMarkingsFile RoadSignFile;
        /// <summary>
        /// Shared with the dialog; CreateCrossmark reads the user's settings from it and stores the
        /// computed end points and total length back into it.
        /// </summary>
        public DialogData_RoadCrossmark dialogdata_RoadCrossmark;
        public string RoadMarkingsBlockIdent;
        /// <summary>
        /// Set from RoadMarkingsAlignment in the axis and element-edge modes, and set to null when
        /// the points come from typed coordinates.
        /// </summary>
        public Alignment Haupt;

        /// <summary>
        /// Helper method to raise PropertyChanged event
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The null-conditional call makes this a no-op without subscribers; CallerMemberName
            // fills in the calling property's name when none is passed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Constructor - initializes dialog and shows modal window
        /// </summary>
        public CreateRoadCrossmark()
        {
            RoadSignFile = new RoadMarkingsFile(false);
            // The dialog data gets both this instance and the file object, so the dialog and this
            // class work on the same state.
            dialogdata_RoadCrossmark = new DialogData_RoadCrossmark(this, RoadSignFile);

            RoadCrossmarkDialog fe = new RoadCrossmarkDialog(dialogdata_RoadCrossmark, this);
            // The value is discarded; the property is read only for whatever its getter does
            // before the window opens.
            _ = dialogdata_RoadCrossmark.RoadMarkingsAlignment;

            var _result = DocApplication.ShowModalWindow(fe);

            // ShowModalWindow returns a nullable bool, so only an explicit false reaches the
            // cleanup; null and true skip it.
            if (_result == false)
            {
                dialogdata_RoadCrossmark.DeleteAlignment2Featureline();
            }
        }

        /// <summary>
        /// Gets all available surface DGM (Digital Terrain Model) names
        /// </summary>
        public static System.Collections.ObjectModel.ObservableCollection<string> GetAllDGM(string manuell)
        {
            System.Collections.ObjectModel.ObservableCollection<string> obscoll =
                new System.Collections.ObjectModel.ObservableCollection<string>();

            // The manual entry is added first, so it is always index 0 and appears ahead of every
            // surface name.
            obscoll.Add(manuell);

            using Transaction Act_Trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();

            foreach (ObjectId surfaceId in CivilApplication.ActiveDocument.GetSurfaceIds())
            {
                // Compares the exact runtime type name, so only objects whose type is exactly
                // TinSurface pass, not types derived from it.
                if ((surfaceId.GetObject(OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Surface).GetType().ToString().Equals("Autodesk.Civil.DatabaseServices.TinSurface"))
                {
                    TinSurface _loctinsurf = Act_Trans.GetObject(surfaceId, OpenMode.ForRead) as TinSurface;
                    // The Contains check keeps names unique, including a surface whose name equals
                    // the manual entry.
                    if (_loctinsurf != null && !obscoll.Contains(_loctinsurf.Name))
                        obscoll.Add(_loctinsurf.Name);
                }
            }
            return obscoll;
        }

        /// <summary>
        /// Opens the given alignment for read
        /// </summary>
        public void SetCurrentAlignment(AutoCAD.Extensions.DatabaseServices.ObjectId<Alignment> objectid)
        {
            // A null id returns at once without starting a transaction.
            if (objectid.IsNull)
                return;

            using Transaction Act_Trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();

            // The opened object is discarded; the alignment is only opened for read inside a
            // transaction that is then committed.
            objectid.GetObject(OpenMode.ForRead);
            Act_Trans.Commit();
        }

        /// <summary>
        /// Main method for creating road crossmark blocks
        /// </summary>
        public void CreateCrossmark()
        {
            // Left-side and right-side corner points of the current stripe; both lists are cleared
            // and refilled for every stripe.
            List<OffsetPointS> OffsetPointsSAll = new List<OffsetPointS>();
            List<OffsetPointS> OffsetPointsSBIG = new List<OffsetPointS>();

            // Angle is the direction in radians from the start point to the end point; distance is
            // the span the stripes are laid along.
            double angle = 0;
            double distance = 0;
            // Filled through ref by SetRechtsHochwert; the second call overwrites the first
            // point's values.
            double alignRW = 0;
            double alignHW = 0;

            using (DocApplication.DocumentManager.MdiActiveDocument.LockDocument())
            {
                using Transaction Act_Trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();

                // Any exception while finding the end points commits and returns, so nothing is
                // drawn and the dialog data may keep only the points set so far.
                try
                {
                    // Both alignment-based modes place the two points at the same station and
                    // differ only in their offsets.
                    if (dialogdata_RoadCrossmark.Positionierung.Equals(RoadSignFile.Selection_Achse) ||
                        dialogdata_RoadCrossmark.Positionierung.Equals(RoadSignFile.Selection_Elementkante))
                    {
                        Haupt = Act_Trans.GetObject((ObjectId)dialogdata_RoadCrossmark.RoadMarkingsAlignment, OpenMode.ForRead) as Alignment;

                        // Get start point coordinates
                        Autocad_Functions.SetRechtsHochwert((ObjectId)dialogdata_RoadCrossmark.RoadMarkingsAlignment,
                            dialogdata_RoadCrossmark.StartStation.Value, ref alignRW, ref alignHW,
                            dialogdata_RoadCrossmark.AbstandAchseLinie.Value);

                        double hoehe = 0;
                        hoehe = Autocad_Functions.GetDGMHeight(dialogdata_RoadCrossmark.HoeheAuswahl,
                            dialogdata_RoadCrossmark.RoadSignFile.Selection_manuell,
                            dialogdata_RoadCrossmark.AlignmentName, hoehe, alignRW, alignHW,
                            dialogdata_RoadCrossmark.StartStation.Value);

                        // This point is the reference for the whole block; every corner point
                        // built later is stored relative to it.
                        dialogdata_RoadCrossmark.OriginDrawPoint = new Autodesk.AutoCAD.Geometry.Point3d(alignRW, alignHW, hoehe);

                        // Get end point coordinates
                        Autocad_Functions.SetRechtsHochwert((ObjectId)dialogdata_RoadCrossmark.RoadMarkingsAlignment,
                            dialogdata_RoadCrossmark.StartStation.Value, ref alignRW, ref alignHW,
                            dialogdata_RoadCrossmark.AbstandAchseLinie2.Value);

                        hoehe = Autocad_Functions.GetDGMHeight(dialogdata_RoadCrossmark.HoeheAuswahl,
                            dialogdata_RoadCrossmark.RoadSignFile.Selection_manuell,
                            dialogdata_RoadCrossmark.AlignmentName, hoehe, alignRW, alignHW,
                            dialogdata_RoadCrossmark.StartStation.Value);

                        dialogdata_RoadCrossmark.EndPoint = new Autodesk.AutoCAD.Geometry.Point3d(alignRW, alignHW, hoehe);

                        angle = MathFunctions.GetAngle(dialogdata_RoadCrossmark.OriginDrawPoint,
                            dialogdata_RoadCrossmark.EndPoint);

                        // Both points share one station, so the span is the offset difference:
                        // offsets 2.0 and -3.5 give 5.5, and any height difference is ignored.
                        distance = Math.Abs(dialogdata_RoadCrossmark.AbstandAchseLinie.Value -
                                          dialogdata_RoadCrossmark.AbstandAchseLinie2.Value);
                    }
                    else
                    {
                        Haupt = null;
                        // In coordinate mode both points and their heights come straight from the
                        // dialog fields.
                        dialogdata_RoadCrossmark.OriginDrawPoint = new Autodesk.AutoCAD.Geometry.Point3d(
                            dialogdata_RoadCrossmark.Rechtswert, dialogdata_RoadCrossmark.Hochwert,
                            dialogdata_RoadCrossmark.HoeheGelaende);

                        dialogdata_RoadCrossmark.EndPoint = new Autodesk.AutoCAD.Geometry.Point3d(
                            dialogdata_RoadCrossmark.Rechtswert2, dialogdata_RoadCrossmark.Hochwert2,
                            dialogdata_RoadCrossmark.HoeheGelaende2);

                        angle = MathFunctions.GetAngle(dialogdata_RoadCrossmark.OriginDrawPoint,
                            dialogdata_RoadCrossmark.EndPoint);

                        // Measured in plan, so a height difference between the two points does not
                        // lengthen the row of stripes.
                        distance = MathFunctions.Distance2D(dialogdata_RoadCrossmark.OriginDrawPoint,
                            dialogdata_RoadCrossmark.EndPoint);
                    }
                }
                catch
                {
                    Act_Trans.Commit();
                    return;
                }

                // Unlike distance, this includes height: a plan span of 5.5 with a 0.3 rise gives
                // sqrt(30.34) = 5.508, stored as 5.51.
                dialogdata_RoadCrossmark.Gesamtlaenge = Math.Round(MathFunctions.Distance3D(
                    dialogdata_RoadCrossmark.OriginDrawPoint, dialogdata_RoadCrossmark.EndPoint), 2);

                using (Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                {
                    // Create block using RoadMarkingBlock
                    RoadMarkingBlock Blk = new RoadMarkingBlock(dialogdata_RoadCrossmark, tr);

                    // Calculate block length and spacing
                    double formraumlich = distance;
                    // Without a stripe length, a single stripe as long as the whole span is drawn
                    // and the pitch equals the span.
                    double AbstEinzel = distance;
                    int Abst = 1;
                    // Number of parallel rows; it becomes 2 only when both a transition width and
                    // a width are set.
                    int _doubleline = 1;
                    // Sideways offset of each row from the base line; it stays 0 for a single row,
                    // so that row runs through OriginDrawPoint.
                    double _breiteBlock = 0;

                    if (dialogdata_RoadCrossmark.Laenge > 0)
                    {
                        formraumlich = dialogdata_RoadCrossmark.Laenge;
                        // The pitch is stripe length plus gap, so stripe i starts i pitches after
                        // the first.
                        AbstEinzel = dialogdata_RoadCrossmark.Abstand + dialogdata_RoadCrossmark.Laenge;
                    }

                    if (dialogdata_RoadCrossmark.BreiteUebergang <= 0 && dialogdata_RoadCrossmark.Laenge > 0)
                    {
                        // The stripe count is the number of stripes whose row, one gap shorter
                        // than the pitches, fits in the distance. Example: distance 5.0 with
                        // pitch 1.0 and gap 0.5 gives 5 stripes.
                        Abst = (int)Math.Floor((distance + dialogdata_RoadCrossmark.Abstand) / AbstEinzel);
                    }

                    if (dialogdata_RoadCrossmark.BreiteUebergang > 0 && dialogdata_RoadCrossmark.Breite <= 0)
                    {
                        // Subtracts 0.2 and the gap before dividing and adds one stripe back:
                        // distance 4.6, gap 0.5 and pitch 1.0 give floor(3.9) + 1 = 4 stripes,
                        // where the rule above would give 5.
                        Abst = (int)Math.Floor((distance - 0.2 - dialogdata_RoadCrossmark.Abstand) / AbstEinzel) + 1;
                    }

                    if (dialogdata_RoadCrossmark.BreiteUebergang > 0 && dialogdata_RoadCrossmark.Breite > 0)
                    {
                        // Two rows are laid at plus and minus half the transition width, for
                        // example 0.6 puts them 0.3 on either side of the base line.
                        _breiteBlock = dialogdata_RoadCrossmark.BreiteUebergang / 2;
                        _doubleline = 2;
                        Abst = (int)Math.Floor((distance - 0.2 - dialogdata_RoadCrossmark.Abstand) / AbstEinzel) + 1;
                    }

                    // Holds the last height returned by GetDGMHeight; each call gets the previous
                    // result as its height argument.
                    double startAbst = 0;

                    for (int li = 0; li < _doubleline; li++)
                    {
                        Autodesk.AutoCAD.Geometry.Point3d StartPoint = new Autodesk.AutoCAD.Geometry.Point3d(
                            dialogdata_RoadCrossmark.OriginDrawPoint.X + (Math.Cos(angle + Math.PI / 2) * _breiteBlock),
                            dialogdata_RoadCrossmark.OriginDrawPoint.Y + (Math.Sin(angle + Math.PI / 2) * _breiteBlock),
                            dialogdata_RoadCrossmark.OriginDrawPoint.Z);

                        // The second row is the mirror of the first, on the other side of the base
                        // line.
                        if (li == 1)
                        {
                            StartPoint = new Autodesk.AutoCAD.Geometry.Point3d(
                                dialogdata_RoadCrossmark.OriginDrawPoint.X - (Math.Cos(angle + Math.PI / 2) * _breiteBlock),
                                dialogdata_RoadCrossmark.OriginDrawPoint.Y - (Math.Sin(angle + Math.PI / 2) * _breiteBlock),
                                dialogdata_RoadCrossmark.OriginDrawPoint.Z);
                        }

                        // The row's start before centering; the overrun check at the end of each
                        // stripe measures from here.
                        Autodesk.AutoCAD.Geometry.Point3d OrgStartPoint = StartPoint;

                        Autodesk.AutoCAD.Geometry.Point3d EndPointTmp;

                        if (dialogdata_RoadCrossmark.Laenge > 0)
                        {
                            // Centers the stripes by splitting the unused length between both
                            // ends: distance 5, length 0.5 and gap 0.5 give 5 stripes covering
                            // 4.5, so the row starts 0.25 in.
                            double _langerAbstand = (distance - (Abst * AbstEinzel - dialogdata_RoadCrossmark.Abstand)) / 2;

                            StartPoint = new Autodesk.AutoCAD.Geometry.Point3d(
                                StartPoint.X + (Math.Cos(angle) * _langerAbstand),
                                StartPoint.Y + (Math.Sin(angle) * _langerAbstand),
                                StartPoint.Z);
                        }

                        // The first stripe's far end is one stripe length along the row direction,
                        // or the whole span when no length is set.
                        EndPointTmp = new Autodesk.AutoCAD.Geometry.Point3d(
                            StartPoint.X + (Math.Cos(angle) * formraumlich),
                            StartPoint.Y + (Math.Sin(angle) * formraumlich),
                            StartPoint.Z);

                        // Every stripe of a row reuses the same station for the height lookup;
                        // only the plan coordinates change.
                        for (int i = 0; i < Abst; i++)
                        {
                            startAbst = Autocad_Functions.GetDGMHeight(dialogdata_RoadCrossmark.HoeheAuswahl,
                                dialogdata_RoadCrossmark.RoadSignFile.Selection_manuell,
                                dialogdata_RoadCrossmark.AlignmentName, startAbst, StartPoint.X, StartPoint.Y,
                                dialogdata_RoadCrossmark.StartStation.Value);

                            Autodesk.AutoCAD.Geometry.Point3d _StartPoint = new Autodesk.AutoCAD.Geometry.Point3d(
                                StartPoint.X, StartPoint.Y, startAbst);

                            startAbst = Autocad_Functions.GetDGMHeight(dialogdata_RoadCrossmark.HoeheAuswahl,
                                dialogdata_RoadCrossmark.RoadSignFile.Selection_manuell,
                                dialogdata_RoadCrossmark.AlignmentName, startAbst, EndPointTmp.X, EndPointTmp.Y,
                                dialogdata_RoadCrossmark.StartStation.Value);

                            Autodesk.AutoCAD.Geometry.Point3d _EndPoint = new Autodesk.AutoCAD.Geometry.Point3d(
                                EndPointTmp.X, EndPointTmp.Y, startAbst);

                            // Height of this stripe's start relative to the block origin; it is
                            // passed on to CreateBoxLines.
                            double difheight = _StartPoint.Z - dialogdata_RoadCrossmark.OriginDrawPoint.Z;

                            // Slope of the stripe in radians, positive when its end is lower; for
                            // a stripe with zero plan length the division gives an infinite or NaN
                            // ratio.
                            double viewHeight = Math.Atan((_StartPoint.Z - _EndPoint.Z) /
                                MathFunctions.Distance2D(_StartPoint, _EndPoint));

                            // Each stripe starts from empty lists, so CreateBoxLines only sees
                            // that stripe's corners.
                            OffsetPointsSAll.Clear();
                            OffsetPointsSBIG.Clear();

                            // Create offset points based on the marking form
                            switch (dialogdata_RoadCrossmark.Form)
                            {
                                // Form 0 draws a full box; any Form value other than 0 or 1 draws
                                // nothing for the stripe, but the loop still advances.
                                case 0:
                                    if (dialogdata_RoadCrossmark.BreiteUebergang > 0 && dialogdata_RoadCrossmark.Breite <= 0)
                                    {
                                        // When only a transition width is set it replaces the
                                        // width for this box.
                                        CreateOffSetPoint(OffsetPointsSAll, OffsetPointsSBIG,
                                            _StartPoint, _EndPoint,
                                            breitel: dialogdata_RoadCrossmark.BreiteUebergang / 2,
                                            breiter: -dialogdata_RoadCrossmark.BreiteUebergang / 2,
                                            angle: angle);
                                    }
                                    else
                                    {
                                        CreateOffSetPoint(OffsetPointsSAll, OffsetPointsSBIG,
                                            _StartPoint, _EndPoint,
                                            breitel: dialogdata_RoadCrossmark.Breite / 2,
                                            breiter: -dialogdata_RoadCrossmark.Breite / 2,
                                            angle: angle);
                                    }
                                    Blk.CreateBoxLines(OffsetPointsSAll, OffsetPointsSBIG, difheight, viewHeight);
                                    break;

                                case 1:
                                    // Form 1 builds the same four corners and then merges the
                                    // right-hand side into one point.
                                    CreateOffSetPoint(OffsetPointsSAll, OffsetPointsSBIG,
                                        _StartPoint, _EndPoint,
                                        breitel: dialogdata_RoadCrossmark.Breite / 2,
                                        breiter: -dialogdata_RoadCrossmark.Breite / 2,
                                        angle: angle);

                                    // CreateOffSetPoint adds two right-hand points, so the count
                                    // here is 2 and the merge below always runs for Form 1.
                                    if (OffsetPointsSBIG.Count > 1)
                                    {
                                        double _Station, _Hw, _h;
                                        _Station = OffsetPointsSBIG[0].OffsetPoint.X;
                                        _Hw = OffsetPointsSBIG[0].OffsetPoint.Y;
                                        _h = OffsetPointsSBIG[0].OffsetPoint.Z;

                                        double _AnzahlZeilen = OffsetPointsSBIG.Count;
                                        // Adds every point after the first to the running sums and
                                        // removes it, leaving only index 0.
                                        for (int l = OffsetPointsSBIG.Count - 1; l > 0; l--)
                                        {
                                            _Station += OffsetPointsSBIG[l].OffsetPoint.X;
                                            _Hw += OffsetPointsSBIG[l].OffsetPoint.Y;
                                            _h += OffsetPointsSBIG[l].OffsetPoint.Z;
                                            OffsetPointsSBIG.RemoveAt(l);
                                        }

                                        // The remaining point becomes the mean of the points:
                                        // right corners (0, -0.5, 0) and (2, -0.5, 0) become (1,
                                        // -0.5, 0).
                                        OffsetPointsSBIG[0].OffsetPoint = new Autodesk.AutoCAD.Geometry.Point3d(
                                            _Station / _AnzahlZeilen, _Hw / _AnzahlZeilen, _h / _AnzahlZeilen);
                                    }
                                    Blk.CreateBoxLines(OffsetPointsSAll, OffsetPointsSBIG, difheight, viewHeight);
                                    break;
                            }

                            // Move start and end points
                            StartPoint = new Autodesk.AutoCAD.Geometry.Point3d(
                                StartPoint.X + Math.Cos(angle) * AbstEinzel,
                                StartPoint.Y + Math.Sin(angle) * AbstEinzel,
                                EndPointTmp.Z);

                            // Both ends move one pitch along the row; the start above takes the
                            // end's Z, which the next height lookup replaces anyway.
                            EndPointTmp = new Autodesk.AutoCAD.Geometry.Point3d(
                                EndPointTmp.X + Math.Cos(angle) * AbstEinzel,
                                EndPointTmp.Y + Math.Sin(angle) * AbstEinzel,
                                EndPointTmp.Z);

                            // Check if exceeding target distance
                            if (MathFunctions.Distance2D(EndPointTmp, OrgStartPoint) > distance)
                            {
                                // Clips only the end back onto the row length: with distance 5, an
                                // end 5.3 from the row start is moved back by 0.3 to 5.0.
                                double Korrektur = Math.Abs(distance - MathFunctions.Distance2D(EndPointTmp, OrgStartPoint));
                                EndPointTmp = new Autodesk.AutoCAD.Geometry.Point3d(
                                    EndPointTmp.X - Math.Cos(angle) * Korrektur,
                                    EndPointTmp.Y - Math.Sin(angle) * Korrektur,
                                    EndPointTmp.Z);
                            }
                        }
                    }

                    // Finalize block
                    Blk._blocktable.DowngradeOpen();
                    // The block's table objects are downgraded to read and its own transaction is
                    // committed before CreateBlock receives the outer transaction.
                    Blk._newBlockTableRecord.DowngradeOpen();
                    Blk.m_Act_Trans_Block.Commit();

                    Blk.CreateBlock(Act_Trans, dialogdata_RoadCrossmark);
                }
                // Commits the outer transaction that was opened before the end points were
                // computed.
                Act_Trans.Commit();
            }
        }

        /// <summary>
        /// Creates offset points for block geometry
        /// </summary>
        private void CreateOffSetPoint(List<OffsetPointS> offsetpoints, List<OffsetPointS> offsetpointsR,
            Autodesk.AutoCAD.Geometry.Point3d start, Autodesk.AutoCAD.Geometry.Point3d end,
            double breitel, double breiter, double angle)
        {
            // Each call appends exactly two points to each list, start corner then end corner,
            // offset sideways by breitel on the left and breiter on the right.
            OffsetPointS a = null;

            // Left offset points
            Autodesk.AutoCAD.Geometry.Point3d _Pl1 = new Autodesk.AutoCAD.Geometry.Point3d(
                start.X + Math.Cos(angle + (Math.PI / 2)) * breitel,
                start.Y + Math.Sin(angle + (Math.PI / 2)) * breitel,
                start.Z);

            // Stored relative to OriginDrawPoint: with angle 0, breitel 0.25 and a start equal to
            // the origin, this corner is (0, 0.25, 0).
            a = new OffsetPointS(new Autodesk.AutoCAD.Geometry.Point3d(
                _Pl1.X - dialogdata_RoadCrossmark.OriginDrawPoint.X,
                _Pl1.Y - dialogdata_RoadCrossmark.OriginDrawPoint.Y,
                _Pl1.Z - dialogdata_RoadCrossmark.OriginDrawPoint.Z));
            offsetpoints.Add(a);

            Autodesk.AutoCAD.Geometry.Point3d _Pl2 = new Autodesk.AutoCAD.Geometry.Point3d(
                end.X + Math.Cos(angle + (Math.PI / 2)) * breitel,
                end.Y + Math.Sin(angle + (Math.PI / 2)) * breitel,
                end.Z);

            a = new OffsetPointS(new Autodesk.AutoCAD.Geometry.Point3d(
                _Pl2.X - dialogdata_RoadCrossmark.OriginDrawPoint.X,
                _Pl2.Y - dialogdata_RoadCrossmark.OriginDrawPoint.Y,
                _Pl2.Z - dialogdata_RoadCrossmark.OriginDrawPoint.Z));
            offsetpoints.Add(a);

            // Right offset points
            Autodesk.AutoCAD.Geometry.Point3d _Pr1 = new Autodesk.AutoCAD.Geometry.Point3d(
                start.X + Math.Cos(angle + (Math.PI / 2)) * breiter,
                start.Y + Math.Sin(angle + (Math.PI / 2)) * breiter,
                start.Z);

            a = new OffsetPointS(new Autodesk.AutoCAD.Geometry.Point3d(
                _Pr1.X - dialogdata_RoadCrossmark.OriginDrawPoint.X,
                _Pr1.Y - dialogdata_RoadCrossmark.OriginDrawPoint.Y,
                _Pr1.Z - dialogdata_RoadCrossmark.OriginDrawPoint.Z));
            // Right-hand corners go into the second list, which Form 1 later merges into one
            // point.
            offsetpointsR.Add(a);

            Autodesk.AutoCAD.Geometry.Point3d _Pr2 = new Autodesk.AutoCAD.Geometry.Point3d(
                end.X + Math.Cos(angle + (Math.PI / 2)) * breiter,
                end.Y + Math.Sin(angle + (Math.PI / 2)) * breiter,
                end.Z);

            a = new OffsetPointS(new Autodesk.AutoCAD.Geometry.Point3d(
                _Pr2.X - dialogdata_RoadCrossmark.OriginDrawPoint.X,
                _Pr2.Y - dialogdata_RoadCrossmark.OriginDrawPoint.Y,
                _Pr2.Z - dialogdata_RoadCrossmark.OriginDrawPoint.Z));
            offsetpointsR.Add(a);
        }

        /// <summary>
        /// Creates a circle in the drawing
        /// </summary>
        public static Circle CreateCircle(Autodesk.AutoCAD.Geometry.Point3d pCenter, double dRadius,
            string sLayer, short iColor = 0)
        {
            Circle acCir = null;

            Autodesk.AutoCAD.ApplicationServices.Document acDoc =
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            using (acDoc.LockDocument())
            {
                // Two nested transactions are used, one from the document and one from the
                // database; the inner one is committed first.
                using (Transaction acTrans = (acDoc.TransactionManager).StartTransaction())
                {
                    Database acCurDB = acDoc.Database;

                    // Start a transaction
                    using (Transaction tr = acCurDB.TransactionManager.StartTransaction())
                    {
                        // Open the Block table record for read
                        BlockTable acBlkTbl = tr.GetObject(acCurDB.BlockTableId, OpenMode.ForRead) as BlockTable;

                        // Open the Block table record Model space for write
                        BlockTableRecord acBlkTblRec = tr.GetObject(
                            acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                        // Create a circle
                        acCir = new Circle(pCenter, new Autodesk.AutoCAD.Geometry.Vector3d(0, 0, 1), dRadius);
                        // Defaults are set before the layer and color, so the values below
                        // override them.
                        acCir.SetDatabaseDefaults();
                        acCir.Layer = sLayer;

                        // A color index of 0 or less keeps the color from SetDatabaseDefaults.
                        if (iColor > 0)
                        {
                            acCir.Color = AutocadColor.FromColorIndex(
                                Autodesk.AutoCAD.Colors.ColorMethod.ByAci, iColor);
                        }

                        // Add the new object to Model space and the transaction
                        acBlkTblRec.AppendEntity(acCir);
                        // The circle is added to Model space and registered with the inner
                        // transaction before that transaction commits.
                        tr.AddNewlyCreatedDBObject(acCir, true);

                        // Save the new object to the database
                        tr.Commit();
                    }
                    acTrans.Commit();
                }
            }
            // Returned after both commits, when the circle already belongs to Model space.
            return acCir;
        }
    }

    /// <summary>
    /// Helper class for offset point calculations
    /// </summary>
    public partial class OffsetPointS
    {
        /// <summary>
        /// Distance value carried with the point; the one-argument constructor leaves it at 0.
        /// </summary>
        public double Station;

        public OffsetPointS(Autodesk.AutoCAD.Geometry.Point3d point)
        {
            OffsetPoint = point;
            // Points built by CreateOffSetPoint use this constructor, so their Station is always
            // 0.
            Station = 0;
        }

        public OffsetPointS(Autodesk.AutoCAD.Geometry.Point3d point, double station)
        {
            OffsetPoint = point;
            Station = station;
        }
    }
}
