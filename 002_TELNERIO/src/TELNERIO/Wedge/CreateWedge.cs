/*
 * Places wedge-shaped block labels along a Civil 3D corridor at chosen stations, one per selected
 * assembly code, and keeps the corridor's additional stations in step with them. The constructor
 * picks the alignment and loads its corridor data into _civildata; a dialog (DialogWedge or
 * CreateWedges) then stores the chosen codes in Settings. CreateAll fills StationDataList from a
 * station range, intervals and critical stations, while CreateOne lets the user pick stations one
 * by one; both register each station on its baseline region and rebuild a corridor when a station
 * has a region but no applied assembly. Test then walks StationDataList in one transaction held in
 * m_Act_Trans, rebuilding Offsetlist per station and calling CreateWedgeForCode, which turns the
 * assembly's code geometry into Wedge, WedgeL or WedgeR block references. ChangeWedge and
 * DeleteWedges reuse the same list and label deletion to redraw or remove the labels.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

using acad = Autodesk.AutoCAD.ApplicationServices;
using acApp = Autodesk.AutoCAD.ApplicationServices.Application;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.EditorInput;
using AutoCAD.Extensions.Geometry;

using Station = AutoCAD.Extensions.Civil.DatabaseServices.Station;

using TELNERIO.Wedge.Properties;


namespace TELNERIO.Wedge
{

    public partial class CreateWedge
    {
        /// <summary>
        /// State of the latest dialog run; Test reads its CodesList, so DialogWedge, CreateWedges
        /// or ChangeWedge must have set it before CreateWedgeToStations runs.
        /// </summary>
        private DialogData _dialogdata;
        /// <summary>
        /// Document taken when the object is built; DeleteWedges locks it around its transaction,
        /// while the other methods use the working database directly.
        /// </summary>
        private Document _activedocumnet_ACAD;
        /// <summary>
        /// Packed version number, major times ten plus minor, so release 24.1 gives 241.
        /// </summary>
        public int AutoCADVersion { get; set; }
        /// <summary>
        /// Setting a non-null id also loads the alignment and its corridor data through
        /// SetCurrentAlignment, even when the same id is set again; setting ObjectId.Null only
        /// stores it.
        /// </summary>
        public ObjectId<Alignment> WedgeAlignment
        {
            get
            {
                return wedgeAlignment;
            }
            set
            {
                wedgeAlignment = value;
                if (!value.IsNull)
                {
                    SetCurrentAlignment(value);
                }
            }
        }

        /// <summary>
        /// Corridor lookup for the current alignment; it supplies ListBaseline, Baseline,
        /// Alignment, AllCorridor and the assembly code names. It must exist before WedgeAlignment
        /// gets a non-null id, since the setter calls into it.
        /// </summary>
        private CorridorHelper _civildata;

        /// <summary>
        /// Alignment object loaded by SetCurrentAlignment; its name goes into every wedge block
        /// created and is the key for label deletion and text height changes.
        /// </summary>
        private Alignment _alignment;

        /// <summary>
        /// Stations to label, each with its baseline region and a type tag such as "FIX",
        /// "CRITICAL" or "MANUALLY"; filled by CreateAll, CreateOne or ChangeWedge and read by
        /// Test.
        /// </summary>
        public StationList StationDataList { get; private set; }

        /// <summary>
        /// The three block name prefixes in the order Wedge, WedgeL, WedgeR; IsWedgeForAlignment
        /// reads exactly indices 0 to 2, so the order and count matter.
        /// </summary>
        private List<String> _blocklist;

        /// <summary>
        /// Main baseline point followed by one entry per offset baseline at the current station; it
        /// is refilled per station and handed to LocalAssemblyData, so it must be rebuilt before
        /// each CreateWedgeForCode call.
        /// </summary>
        private List<OffsetData> Offsetlist;

        /// <summary>
        /// The constructor returns early, leaving the object partly set up, when no Civil document
        /// is active, the pick is cancelled, the picked object is not an accepted alignment type,
        /// or the helper finds no corridor, baseline or profile. _civildata and StationDataList are
        /// created before the picked id is assigned because the WedgeAlignment setter uses both
        /// through SetCurrentAlignment.
        /// </summary>
        public CreateWedge()
        {
            _textStyleTableRecordId = ObjectId.Null;

            if (CivilApplication.ActiveDocument == null)
            {
                return;
            }
            // Turns on display of all annotative scales when it is off.
            if (!HostApplicationServices.WorkingDatabase.AnnoAllVisible)
            {
                HostApplicationServices.WorkingDatabase.AnnoAllVisible = true;
            }
            // The block name prefixes are written on every construction, replacing whatever
            // Settings held before.
            Settings.Default.Wedge = "Wedge_";
            Settings.Default.WedgeL = "WedgeL_";
            Settings.Default.WedgeR = "WedgeR_";

            _activedocumnet_ACAD = acad.Application.DocumentManager.MdiActiveDocument;
            AutoCADVersion = acApp.Version.Major * 10 + acApp.Version.Minor;
            // Assigning Null stores the field without loading anything, because the setter only
            // calls SetCurrentAlignment for non-null ids.
            WedgeAlignment = (ObjectId<Alignment>)ObjectId.Null;


            _blocklist = new List<string>();
            _blocklist.Add(Settings.Default.Wedge);
            _blocklist.Add(Settings.Default.WedgeL);
            _blocklist.Add(Settings.Default.WedgeR);


            // Stored text style and layer names are replaced by the names CivilHelper returns as
            // valid, and the style id is resolved from the updated name.
            Settings.Default.TextStyle = CivilHelper.GetValidTextStlyeName(Settings.Default.TextStyle);
            Settings.Default.Layer = CivilHelper.GetValidLayerName(Settings.Default.Layer);
            _textStyleTableRecordId = CivilHelper.GetTextStyleId(Settings.Default.TextStyle);

            StationDataList = new StationList(null, 0.01);
            Offsetlist = new List<OffsetData>();
            
            // Created before any non-null WedgeAlignment assignment; SetCurrentAlignment calls
            // SearchDataAlignment on it.
            _civildata = new CorridorHelper();
            // select alignment
            PromptEntityIdResult<Alignment> result = AlignmentExtensions.PickAlignment(Properties.Resources.AchseAauswaehlen, true, FlaggedAlignmentType.Centerline | FlaggedAlignmentType.Offset | FlaggedAlignmentType.CurbReturn);

            // A cancelled or failed pick leaves WedgeAlignment null and the object without
            // corridor data.
            if (result.Status != PromptStatus.OK)
            {
                return;
            }

            ObjectId<Alignment> pickedAlignment = result.PickedEntity;
            Alignment alignment = pickedAlignment.Object;
            if (alignment != null)
            {
                // The pick filter allows centerline, offset and curb return alignments; this test
                // also accepts Rail, and any other type leaves WedgeAlignment null so the
                // constructor returns below.
                if (alignment.AlignmentType.Equals(AlignmentType.Centerline) || alignment.AlignmentType.Equals(AlignmentType.Offset) || alignment.AlignmentType.Equals(AlignmentType.CurbReturn) || alignment.AlignmentType.Equals(AlignmentType.Rail))
                {
                    // This assignment runs SetCurrentAlignment, which loads _alignment and fills
                    // the corridor data checked next.
                    WedgeAlignment = pickedAlignment;
                }
            }

            if (WedgeAlignment.IsNull)
            {
                return;
            }


            // Without a corridor, baseline and profile for the alignment a message is shown and no
            // wedges can be placed.
            if (_civildata.Corridor == null || _civildata.Baseline == null || _civildata.Profile == null)
            {

                System.Windows.MessageBox.Show(Properties.Resources.keineAchse);
                return;
            }

            // Starts with an empty station list once the alignment and corridor are known.
            StationDataList.m_StationList.Clear();
        }
        
        /// <summary>
        /// Shows the wedge dialog with the save caption and, on confirm, stores the selected codes
        /// as a comma-terminated list, e.g. codes A and C selected give "A,C,". MakeCodeslist looks
        /// for each name followed by a comma, so the trailing comma is part of the format. Returns
        /// false on cancel without touching Settings.
        /// </summary>
        public bool DialogWedge()
        {


            _dialogdata = new DialogData(StationDataList);
            _dialogdata.Alignment = WedgeAlignment;
            WedgeDialog m_Dialog = new WedgeDialog(_dialogdata, Properties.Resources.Speichern);

            acApp.ShowModalWindow(m_Dialog);
            // The alignment is copied back before the result is checked, so even a cancelled
            // dialog can change WedgeAlignment and reload corridor data through the setter.
            WedgeAlignment = _dialogdata.Alignment;

            if (m_Dialog.DialogResult == false)
            {
                return false;
            }

            //Codelist 
            string codesselection = "";
            foreach (CodesData ccode in _dialogdata.CodesList)
            {
                if (ccode.Select)
                {
                    codesselection += ccode.CodeName + ",";
                }
            }

            Settings.Default.CodesList = codesselection;
            Settings.Default.Save();
                        
            return true;
        }
        /// <summary>
        /// Removes every additional station from each region of each baseline in ListBaseline and
        /// all wedge blocks of the current alignment, in one transaction under a document lock.
        /// Commit runs only if both steps finish; the finally block disposes the transaction either
        /// way, and an uncommitted AutoCAD transaction is aborted on dispose, so a failure leaves
        /// the corridor stations as they were.
        /// </summary>
        public void DeleteWedges()
        {
            Mouse.OverrideCursor = Cursors.Wait;

            using (_activedocumnet_ACAD.LockDocument())
            {
                Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
                try
                {

                    foreach (Baseline baseline in _civildata.ListBaseline)
                    {
                        foreach (BaselineRegion region in baseline.BaselineRegions)
                        {
                            if (region != null)
                            {
                                region.ClearAdditionalStations();
                            }
                        }
                    }

                    DeleteLabels(ta);
                    ta.Commit();
                }
                finally
                {
                    if (ta != null) ((IDisposable)ta).Dispose();
                }
            }   
            Mouse.OverrideCursor = Cursors.Arrow;
        }
        /// <summary>
        /// With isAll the dialog is always shown, CreateAll builds stations over the dialog range
        /// and CreateWedgeToStations draws them. Without isAll the dialog is shown only if no wedge
        /// block of this alignment exists yet, otherwise the stored settings are reused, and
        /// CreateOne runs repeatedly. In both cases text heights of the three block kinds are then
        /// rescaled. Returns false only when the dialog is cancelled.
        /// </summary>
        public bool CreateWedges(bool isAll)
        {
            // The second operand is only reached when isAll is false; it scans block references
            // for an "ACHSE" attribute equal to the alignment name.
            if (isAll || (!isAll && !IsWedgeForAlignment(_blocklist, "ACHSE", _alignment.Name)))
            {
                _dialogdata = new DialogData(StationDataList);
                _dialogdata.Alignment = WedgeAlignment;
                WedgeDialog m_Dialog = new WedgeDialog(_dialogdata, Properties.Resources.OkContent);

                acApp.ShowModalWindow(m_Dialog);
                WedgeAlignment = _dialogdata.Alignment;

                if (m_Dialog.DialogResult == false)
                {
                    return false;
                }

                //Codelist 
                string codesselection = "";
                foreach (CodesData ccode in _dialogdata.CodesList)
                {
                    if (ccode.Select)
                    {
                        codesselection += ccode.CodeName + ",";
                    }
                }

                Settings.Default.CodesList = codesselection;
                Settings.Default.Save();

                WedgeAlignment = _dialogdata.Alignment;
            }
                        
            // In single mode the empty loop body repeats CreateOne, each call being one picking
            // session, until a session ends with no picked station.
            if (isAll)
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // CreateAll only collects stations and updates the corridor; the wedges are drawn
                // by CreateWedgeToStations afterwards.
                CreateAll();
                
                Mouse.OverrideCursor = Cursors.Arrow;

                CreateWedgeToStations();
            }
            else
            {
                // Single
                do
                {

                } while (CreateOne());
            }

            Settings.Default.CannoScale = (double)acad.Application.GetSystemVariable("CANNOSCALEVALUE");
            // Change Wege TextHeight
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                // Height in drawing units is the stored text height divided by the current
                // annotation scale value, e.g. 0.25 with CANNOSCALEVALUE 0.5 gives 0.5.
                double dheight = Settings.Default.TextHeight / (double)acad.Application.GetSystemVariable("CANNOSCALEVALUE");
                // Applied to each of the three block kinds whose "ACHSE" attribute names this
                // alignment, all inside one transaction.
                TELNERIO.Wedge.ChangeWedge.ChangeHeight_BlockReference(Settings.Default.Wedge, _alignment.Name, "ACHSE", ta, dheight);
                TELNERIO.Wedge.ChangeWedge.ChangeHeight_BlockReference(Settings.Default.WedgeL, _alignment.Name, "ACHSE", ta, dheight);
                TELNERIO.Wedge.ChangeWedge.ChangeHeight_BlockReference(Settings.Default.WedgeR, _alignment.Name, "ACHSE", ta, dheight);

                ta.Commit();
            }

            return true;
        }

        public static void ChangeWedgeHeight()
        {
        }
        /// <summary>
        /// Builds StationDataList for the dialog's range and registers each station as an
        /// additional corridor station: range ends, optional fixed intervals, region start and end
        /// stations, critical alignment stations and matching stations on parallel baselines.
        /// Existing wedges in the range are deleted first in their own committed transaction. No
        /// wedges are drawn here.
        /// </summary>
        private void CreateAll()
        {
            Station dmax;
            // Swaps so StartStation is not above EndStation, e.g. 500 to 100 becomes 100 to 500;
            // all range tests below assume this order.
            if (_dialogdata.EndStation < _dialogdata.StartStation)
            {
                dmax = _dialogdata.EndStation;
                _dialogdata.EndStation = _dialogdata.StartStation;
                _dialogdata.StartStation = dmax;
            }

            Station dStation = 0;
            BaselineRegion oBaselineRegion = null;

            // The list is cleared and given the current baselines before any AddStation call uses
            // them.
            StationDataList.GetStationDataList().Clear();
            StationDataList.listBaseline = _civildata.ListBaseline;

            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                // Deleted and committed on its own, so the labels are gone before the corridor is
                // changed in the next transaction.
                DeleteLabels(ta, true, _dialogdata.StartStation.Value, _dialogdata.EndStation.Value);
                ta.Commit();
            }
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                double dIntervallStart;
                double dMinRegionStation = StationList.GetRegionStartStation(StationDataList.listBaseline);
                double dMaxRegionStation = StationList.GetRegionEndStation(StationDataList.listBaseline);

                // The interval start is the later of dialog start and first region start, e.g.
                // dialog 0 and regions from 12.5 give 12.5; within 0.01 of the first region start
                // it is tagged "FIXSTART", else "FIX".
                if (_dialogdata.StartStation >= dMinRegionStation)
                {
                    dIntervallStart = _dialogdata.StartStation.Value;
                }
                else
                {
                    dIntervallStart = dMinRegionStation;
                }

                oBaselineRegion = CorridorHelper.SearchBaselineRegion(StationDataList.listBaseline, dIntervallStart);
                if (oBaselineRegion != null)
                {
                    CorridorHelper.AddStation(dIntervallStart, oBaselineRegion);
                    if (Math.Abs(dIntervallStart - dMinRegionStation) < 0.01)
                        StationDataList.AddStation(dIntervallStart, oBaselineRegion, "FIXSTART");
                    else
                        StationDataList.AddStation(dIntervallStart, oBaselineRegion, "FIX");
                }

                double dIntervallEnd;
                // Mirrors the start: the end is the earlier of dialog end and last region end,
                // tagged "FIXEND" when within 0.01 of the last region end.
                if (_dialogdata.EndStation <= dMaxRegionStation)
                {
                    dIntervallEnd = _dialogdata.EndStation.Value;
                }
                else
                {
                    dIntervallEnd = dMaxRegionStation;
                }

                oBaselineRegion = CorridorHelper.SearchBaselineRegion(StationDataList.listBaseline, dIntervallEnd);
                if (oBaselineRegion != null)
                {
                    if (Math.Abs(dIntervallEnd - dMaxRegionStation) < 0.01)
                        StationDataList.AddStation(dIntervallEnd, oBaselineRegion, "FIXEND");
                    else
                        StationDataList.AddStation(dIntervallEnd, oBaselineRegion, "FIX");
                    CorridorHelper.AddStation(dIntervallEnd, oBaselineRegion);
                }

                // Interval stations are added only when the option is on and the spacing exceeds
                // 0.1.
                if (Settings.Default.UserDistance > 0.1 && Settings.Default.Intervall)
                {

                    double dStationTest = _dialogdata.StartStation.Value;
                    if (Settings.Default.Intervallrelativ)
                    {
                        // Relative mode starts one step below the multiple under the start, e.g.
                        // start 123.4, spacing 20: floor(6.17) is 6, 6*20-20 gives 100; the loop
                        // tries 100, 120, 140 and keeps only values from 123.4 up, so stations
                        // fall on multiples of 20. Without relative mode they run 123.4, 143.4 and
                        // so on.
                        dStationTest = Math.Floor(dStationTest / Settings.Default.UserDistance) * Settings.Default.UserDistance - Settings.Default.UserDistance;
                    }
                    // The loop stops before the end value, so a station exactly at EndStation
                    // comes only from the end handling above.
                    for (double dStationWedge = dStationTest; dStationWedge < _dialogdata.EndStation; dStationWedge += Settings.Default.UserDistance)
                    {
                        if (dStationWedge >= _dialogdata.StartStation && dStationWedge <= _dialogdata.EndStation)
                        {
                            oBaselineRegion = CorridorHelper.SearchBaselineRegion(StationDataList.listBaseline, dStationWedge);
                            if (oBaselineRegion != null)
                            {
                                StationDataList.AddStation(dStationWedge, oBaselineRegion, "FIX");
                                CorridorHelper.AddStation(dStationWedge, oBaselineRegion);
                            }
                        }
                    }
                }
                //
                // Anfangsstationen
                //
                if (Settings.Default.StationRangeStart)
                {
                    foreach (Baseline baseline in StationDataList.listBaseline)
                    {
                        foreach (BaselineRegion region in baseline.BaselineRegions)
                        {
                            // Region starts that match the interval start within 0.01 are already
                            // in the list and are skipped. Other region starts get a "CRITICAL"
                            // station 0.001 past the start, e.g. 200 becomes 200.001, and only if
                            // it lies in the dialog range.
                            if (Math.Abs(region.StartStation - dIntervallStart) < 0.01)
                                //wenn nicht am Anfang mit Faktor 0.001 
                                continue;

                            dStation = region.StartStation + 0.001;
                            if (dStation >= _dialogdata.StartStation && dStation <= _dialogdata.EndStation)
                            {
                                StationDataList.AddStation(dStation.Value, region, "CRITICAL");
                                CorridorHelper.AddStation(dStation.Value, region);
                            }
                        }
                    }
                }

                if (Settings.Default.StationRangeEnd)
                {
                    foreach (Baseline baseline in StationDataList.listBaseline)
                    {
                        foreach (BaselineRegion region in baseline.BaselineRegions)
                        {
                            // Region ends are handled the same way, 0.001 before the end, e.g. 350
                            // gives 349.999, skipping the end that matches the interval end.
                            if (Math.Abs(region.EndStation - dIntervallEnd) < 0.01)
                                continue;

                            dStation = region.EndStation - 0.001;
                            if (dStation >= _dialogdata.StartStation && dStation <= _dialogdata.EndStation)
                            {
                                StationDataList.AddStation(dStation.Value, region, "CRITICAL");
                                CorridorHelper.AddStation(dStation.Value, region);
                            }
                        }
                    }
                }

                // Adds alignment geometry and superelevation stations in the dialog range,
                // depending on the settings.
                CreateCritical(_dialogdata.StartStation.Value, _dialogdata.EndStation.Value);

                //
                // Create parallele
                //

                Baseline Baselinetmp = null;
                // Parallel stations are attached to each station collected so far; stations added
                // after this point would get none.
                if (Settings.Default.ParalleleAchsen)
                {
                    foreach (StationData stationdata in StationDataList.GetStationDataList())
                    {
                        Baselinetmp = StationList.GetBaseline(_civildata.ListBaseline, stationdata.m_dStation);
                        if (Baselinetmp != null)
                        {
                            CreateParallelStations(ta, Baselinetmp, stationdata);
                        }
                    }
                }

                AppliedAssembly oAppliedAssemblytemp = null;

                // Collects each corridor once that has a region but no applied assembly at one of
                // the stations; each is rebuilt in turn, and an exception from one rebuild is
                // swallowed and ends the remaining rebuilds.
                List<ObjectId> list = new List<ObjectId>();
                foreach (StationData oStationData in StationDataList.GetStationDataList())
                {
                    BaselineRegion oBaselineRegiontmp2 = GetAppliedAssembly(oStationData, out oAppliedAssemblytemp);
                    if (oAppliedAssemblytemp == null && oBaselineRegiontmp2 != null)
                    {
                        if (!list.Contains(oBaselineRegiontmp2.CorridorId))
                        {
                            list.Add(oBaselineRegiontmp2.CorridorId);
                        }
                    }
                }
                if (list.Count > 0)
                {
                    try
                    {
                        foreach (ObjectId objtmp in list)
                        {
                            Corridor corridorLocal = ta.GetObject(objtmp, OpenMode.ForWrite) as Corridor;
                            corridorLocal.Rebuild();
                        }
                    }
                    catch
                    {
                    }
                }


                ta.Commit();
            }
        }
        /// <summary>
        /// One picking session: the user picks stations until the pick ends, each marked by a
        /// temporary cross and registered as a "MANUALLY" station, then wedges for those stations
        /// are drawn in one transaction. Returns false when nothing was picked, which ends the loop
        /// in CreateWedges.
        /// </summary>
        private bool CreateOne()
        {
            List<Line> list = new List<Line>(); ;
            StationDataList.GetStationDataList().Clear();

            List<CodesData> lcodestmp = null;
            
            while (true)
            {
                // A new picker per pick, tied to the alignment and the main baseline.
                DynamicPickStation pickProfileStation = new DynamicPickStation(_alignment, null);
                pickProfileStation.Baseline = _civildata.Baseline;

                if (pickProfileStation.DoMove())
                {
                    // The marker is two 1-unit lines crossing at the pick point at 45 and 135
                    // degrees, each end 0.5 away, e.g. p1 is offset by about (0.354, 0.354) and p2
                    // by (-0.354, -0.354).
                    Point3d p1 = new Point3d(pickProfileStation.PickPoint.X + Math.Cos(Math.PI / 4D) * 0.5, pickProfileStation.PickPoint.Y + Math.Sin(Math.PI / 4D) * 0.5, 0d);
                    Point3d p2 = new Point3d(pickProfileStation.PickPoint.X - Math.Cos(Math.PI / 4D) * 0.5, pickProfileStation.PickPoint.Y - Math.Sin(Math.PI / 4D) * 0.5, 0d);
                    Point3d p3 = new Point3d(pickProfileStation.PickPoint.X + Math.Cos(Math.PI / 4D + Math.PI / 2) * 0.5, pickProfileStation.PickPoint.Y + Math.Sin(Math.PI / 4D + Math.PI / 2) * 0.5, 0d);
                    Point3d p4 = new Point3d(pickProfileStation.PickPoint.X - Math.Cos(Math.PI / 4D + Math.PI / 2) * 0.5, pickProfileStation.PickPoint.Y - Math.Sin(Math.PI / 4D + Math.PI / 2) * 0.5, 0d);

                    try
                    {
                        Line hline = CivilHelper.CreateLine(p1, p2, "0", 1, "", LineWeight.ByLineWeightDefault);
                        list.Add(hline);
                        hline = CivilHelper.CreateLine(p3, p4, "0", 1, "", LineWeight.ByLineWeightDefault);
                        list.Add(hline);
                    }
                    catch
                    {
                    }

                    BaselineRegion oBaselinetmp = CorridorHelper.SearchBaselineRegion(_civildata.ListBaseline, pickProfileStation.PickStation);
                    StationDataList.listBaseline = _civildata.ListBaseline;
                    double dStationtmp = pickProfileStation.PickStation;
                                        
                    // A pick outside every baseline region finds no region, so it gets a marker
                    // but no station.
                    if (oBaselinetmp != null)
                    {
                        CorridorHelper.AddStation(dStationtmp, oBaselinetmp);
                        StationDataList.AddStation(dStationtmp, oBaselinetmp, "MANUALLY");
                    }
                }
                else
                {
                    // Ending the pick erases every marker of this session; erase errors are
                    // ignored.
                    try
                    {
                        foreach (Line hline in list)
                        {
                            CivilHelper.EraseEntity(hline);
                        }
                        list.Clear();
                    }
                    catch { }

                    break;
                }
            }

            // With no picked station the drawing is regenerated and false returned.
            if (StationDataList.GetStationDataList().Count <= 0)
            {
                acad.Application.DocumentManager.MdiActiveDocument.Editor.Regen();

                return false;
            }

            Mouse.OverrideCursor = Cursors.Wait;


            // Stored in m_Act_Trans because CreateWedgeForCode and CreateParalleleWedgeForCode
            // create their blocks in that transaction.
            using (Transaction ta = m_Act_Trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                if (Settings.Default.ParalleleAchsen)
                {
                    foreach (StationData oStationData in StationDataList.GetStationDataList())
                    {
                        // Parallel stations here always use the main baseline from _civildata,
                        // while CreateAll looks up the baseline per station.
                        CreateParallelStations(m_Act_Trans, _civildata.Baseline, oStationData);
                    }
                }

                AppliedAssembly oAppliedAssembly = null;
                // Only the corridor of the first station found without an applied assembly is
                // rebuilt; the loop breaks after that attempt whether it succeeds or throws.
                foreach (StationData oStationData in StationDataList.GetStationDataList())
                {
                    BaselineRegion oBaselineRegion = GetAppliedAssembly(oStationData, out oAppliedAssembly);
                    if (oAppliedAssembly == null && oBaselineRegion != null)
                    {
                        try
                        {
                            
                            Corridor _corridorLocal = m_Act_Trans.GetObject(oBaselineRegion.CorridorId, OpenMode.ForWrite) as Corridor;
                            _corridorLocal.Rebuild();
                            break;
                        }
                        catch
                        {
                            break;
                        }
                    }
                }
                // Block table and model space are kept in fields, opened for write inside this
                // transaction.
                bt = HostApplicationServices.WorkingDatabase.BlockTableId.GetObject(OpenMode.ForWrite) as BlockTable;
                ms = bt[BlockTableRecord.ModelSpace].GetObject(OpenMode.ForWrite) as BlockTableRecord;


                Autodesk.AutoCAD.Geometry.Vector3d direction;
                double dAngle;

                foreach (StationData oStationData in StationDataList.GetStationDataList())
                {
                    double dStation = oStationData.m_dStation;
                    BaselineRegion oBaselineRegion = oStationData.m_oBaselineRegion;
                    Baseline _baseline = StationList.GetBaseline(_civildata.ListBaseline, dStation);

                    // The code list is built once per session from the stored selection and reused
                    // for every station.
                    if (lcodestmp == null)
                    {
                        lcodestmp = MakeCodeslist(_civildata.ListAssemblyCodes, Settings.Default.CodesList);
                    }

                    // Removes existing wedges within 0.001 of this station so they are replaced
                    // rather than doubled.
                    DeleteLabels(m_Act_Trans, true, dStation - 0.001, dStation + 0.001);
                    Offsetlist.Clear();
                    // Offsetlist stays empty when the region has no offset baselines. Otherwise
                    // entry 0 is the main baseline point with its normalized direction angle,
                    // followed by each offset baseline's point at the matching station; all offset
                    // baselines are used here, while Test leaves out those of type NotAutosampled.
                    if (oBaselineRegion.OffsetBaselines != null && oBaselineRegion.OffsetBaselines.Count > 0)
                    {
                        direction = _baseline.GetDirectionAtStation(dStation);
                        dAngle = CivilHelper.NormAngle(((Vector3d)new Point3d(0, 0, 0).GetVectorTo(new Point3d(direction.X, direction.Y, 0))).GetAngle2d());
                        Point3d p1 = _baseline.StationOffsetElevationToXYZ(new Point3d(dStation, 0, 0));

                        Offsetlist.Add(new OffsetData(p1, dStation, dAngle));
                        foreach (OffsetBaseline obaselinetmp in oBaselineRegion.OffsetBaselines)
                        {
                            double bstation = obaselinetmp.MainBaselineStationToOffsetBaselineStation(dStation);
                            Point3d p2 = obaselinetmp.StationOffsetElevationToXYZ(new Point3d(bstation, 0, 0));
                            direction = obaselinetmp.GetDirectionAtStation(bstation);
                            double m_dStationAngle = CivilHelper.NormAngle(((Vector3d)new Point3d(0, 0, 0).GetVectorTo(new Point3d(direction.X, direction.Y, 0))).GetAngle2d());

                            Offsetlist.Add(new OffsetData(p2, bstation, m_dStationAngle));
                        }
                    }
                    // For each selected code the main wedge is drawn, then the parallel wedges
                    // when parallel alignments are enabled.
                    if (lcodestmp != null && _civildata.Baseline != null)
                    {
                        foreach (CodesData aCode in lcodestmp)
                        {
                            if (!aCode.Select) continue;
                            CreateWedgeForCode(oStationData, aCode.CodeName);

                            if (!Settings.Default.ParalleleAchsen) continue;
                            CreateParalleleWedgeForCode(oStationData, aCode.CodeName);
                        }
                    }
                }
                ms.UpdateAnonymousBlocks();
                m_Act_Trans.Commit();
            }


            Mouse.OverrideCursor = Cursors.Arrow;


            acad.Application.DocumentManager.MdiActiveDocument.Editor.Regen();

            return true;
        }
        /// <summary>
        /// Rebuilds all wedges of the current alignment from the blocks already in the drawing:
        /// corridor data is reloaded, additional stations cleared, existing wedge blocks searched,
        /// region bounds and critical stations within the found range added, labels deleted and the
        /// corridor rebuilt. CreateWedgeToStations then redraws everything from StationDataList
        /// after the commit.
        /// </summary>
        public void ChangeWedge()

        {
            using (Transaction ta = m_Act_Trans = acad.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                // Reloads the corridor data from the alignment's start point before the list is
                // cleared.
                _civildata.SearchDataAlignment(_alignment, _alignment.StartPoint);
                StationDataList.m_StationList.Clear();

                _dialogdata = new DialogData(StationDataList);
                if (_dialogdata.CodesList == null)
                {
                    _dialogdata.CodesList = MakeCodeslist(_civildata.ListAssemblyCodes, Settings.Default.CodesList); ;
                }

                // Every additional station on every region is removed; the steps below add back
                // those still needed.
                foreach (Baseline baseline in _civildata.ListBaseline)
                {
                    foreach (BaselineRegion region in baseline.BaselineRegions)
                    {
                        if (region != null)
                        {
                            region.ClearAdditionalStations();
                        }
                    }
                }
                // Each call searches the references of one block kind and reports whether any were
                // found.
                bool bw = Search_BlockReference(Settings.Default.Wedge);
                bool bwl = Search_BlockReference(Settings.Default.WedgeL);
                bool bwr = Search_BlockReference(Settings.Default.WedgeR);

                double dsmin = 1e32;
                double dsmax = -1e32;
                // dsmin and dsmax span the "FIX", "FIXSTART" and "FIXEND" stations in the list.
                // With none, they stay 1e32 and -1e32, so no region bound passes the range test
                // and CreateCritical gets a range with start above end.
                foreach(StationData sd in StationDataList.m_StationList)
                {
                    if (sd.m_sTyp.Equals("FIX") || sd.m_sTyp.Equals("FIXSTART") || sd.m_sTyp.Equals("FIXEND"))
                    {
                        dsmin = Math.Min(dsmin, sd.m_dStation);
                        dsmax = Math.Max(dsmax, sd.m_dStation);
                    }
                }
                    
                // Nothing is added unless at least one of the three block kinds was found.
                if (bw ||bwl || bwr)
                {
                    double dtmp = 0;
                    if (Settings.Default.StationRangeStart)
                    {
                        foreach (Baseline baseline in StationDataList.listBaseline)
                        {
                            foreach (BaselineRegion region in baseline.BaselineRegions)
                            {
                                // Unlike CreateAll, region bounds are added at their exact station
                                // and tagged "FIX".
                                dtmp = region.StartStation;
                                if (dtmp >= dsmin && dtmp <= dsmax)
                                {
                                    StationDataList.AddStation(dtmp, region, "FIX");
                                    CorridorHelper.AddStation(dtmp, region);
                                }
                            }
                        }
                    }
                    if (Settings.Default.StationRangeEnd)
                    {
                        foreach (Baseline baseline in StationDataList.listBaseline)
                        {
                            foreach (BaselineRegion region in baseline.BaselineRegions)
                            {
                                dtmp = region.EndStation;
                                if (dtmp >= dsmin && dtmp <= dsmax)
                                {
                                    StationDataList.AddStation(dtmp, region, "FIX");
                                    CorridorHelper.AddStation(dtmp, region);
                                }
                            }
                        }
                    }
                    CreateCritical(dsmin, dsmax);
                    if (Settings.Default.ParalleleAchsen)
                    {
                        foreach (StationData stationdata in StationDataList.GetStationDataList())
                        {
                            Baseline Baselinetmp = StationList.GetBaseline(_civildata.ListBaseline, stationdata.m_dStation);
                            if (Baselinetmp != null)
                            {
                                CreateParallelStations(m_Act_Trans, Baselinetmp, stationdata);
                            }
                        }
                    }
                }

                // All wedges of the alignment are deleted; CreateWedgeToStations recreates them
                // after this transaction commits.
                DeleteLabels(m_Act_Trans);

                AppliedAssembly oAppliedAssemblytemp = null;
                // As in CreateOne, only the first corridor lacking an assembly at a station is
                // rebuilt.
                foreach (StationData oStationData in StationDataList.GetStationDataList())
                {
                    BaselineRegion oBaselineRegion = GetAppliedAssembly(oStationData, out oAppliedAssemblytemp);
                    if (oAppliedAssemblytemp == null && oBaselineRegion != null)
                    {
                        try
                        {
                            Corridor corridorLocal = m_Act_Trans.GetObject(oBaselineRegion.CorridorId, OpenMode.ForWrite) as Corridor;
                            corridorLocal.Rebuild();
                            break;
                        }
                        catch
                        {
                            break;
                        }
                    }
                }

                ta.Commit();
            }
            CreateWedgeToStations();

        }
        /// <summary>
        /// Draws the wedge blocks for one code at one station on that station's baseline. Each
        /// point list entry holds four points: [0] and [1] are segment ends, [2] a label point that
        /// is ignored when at the origin, [3] an angle in X and an elevation in Y. Duplicates and
        /// collinear segments are merged, then up to eight passes pair left and right entries by
        /// index and place blocks per pair. Needs Offsetlist filled for this station and
        /// m_Act_Trans open.
        /// </summary>
        private void CreateWedgeForCode(StationData oStationData, string sAssemblyCode)
        {
            Point3d m_oPosition = oStationData.m_oBaseline.StationOffsetElevationToXYZ(new Point3d(oStationData.m_dStation, 0, 0));
            Vector3d direction = oStationData.m_oBaseline.GetDirectionAtStation(oStationData.m_dStation);
            double dStationAngle = ((Vector3d)new Point3d(0, 0, 0).GetVectorTo(new Point3d(direction.X, direction.Y, 0))).GetAngle2d();

            AppliedAssembly oAppliedAssembly = null;
            GetAppliedAssembly(oStationData, out oAppliedAssembly);
            if (oAppliedAssembly == null)
                return;

            List<Point2d[]> list_L = new List<Point2d[]>();
            List<Point2d[]> list_R = new List<Point2d[]>();

            //Lokale Daten
            LocalAssemblyData LocalData;

            LocalData = new LocalAssemblyData(oAppliedAssembly, sAssemblyCode, m_oPosition, dStationAngle, Offsetlist);
            // Removes repeated entries and joins touching segments of equal direction on each side
            // before the lists are saved.
            TestEqualPoint(LocalData.m_lPointList_L);
            TestEqualPoint(LocalData.m_lPointList_R);
            TestEqualSlope(LocalData.m_lPointList_L);
            TestEqualSlope(LocalData.m_lPointList_R);

            // The _Save lists hold the remaining work; each pass restores the working lists from
            // them.
            CopyPoints(LocalData.m_lPointList_L_Save, LocalData.m_lPointList_L);
            CopyPoints(LocalData.m_lPointList_R_Save, LocalData.m_lPointList_R);

            int itest = 0;
            // At most eight passes; a pass returns early once both restored lists are empty.
            while (itest < 8)
            {
                itest++;
                CopyPoints(LocalData.m_lPointList_L, LocalData.m_lPointList_L_Save);
                CopyPoints(LocalData.m_lPointList_R, LocalData.m_lPointList_R_Save);

                if (LocalData.m_lPointList_L.Count <= 0 && LocalData.m_lPointList_R.Count <= 0)
                    return;
                // After sorting, RemovePoints drops from the saved lists the entries matched or
                // covered by the working list, so the next pass restores only what is left.
                LocalData.Sort();
                RemovePoints(LocalData.m_lPointList_L_Save, LocalData.m_lPointList_L);
                RemovePoints(LocalData.m_lPointList_R_Save, LocalData.m_lPointList_R);

                list_L.Clear();
                list_R.Clear();

                // The working lists are copied out and then refilled with one entry per side per
                // index, so CalculatedAssemblyData sees left entry ni and right entry ni together,
                // e.g. three left and one right entry give the pairs (L0,R0), (L1,none),
                // (L2,none).
                for (int nli = 0; nli < LocalData.m_lPointList_L.Count; nli++)
                {
                    list_L.Add(LocalData.m_lPointList_L[nli]);
                }
                for (int nli = 0; nli < LocalData.m_lPointList_R.Count; nli++)
                {
                    list_R.Add(LocalData.m_lPointList_R[nli]);
                }

                int imax = Math.Max(list_L.Count, list_R.Count);

                for (int ni = 0; ni < imax; ni++)
                {
                    LocalData.m_lPointList_L.Clear();
                    LocalData.m_lPointList_R.Clear();

                    if (ni < list_L.Count)
                        LocalData.m_lPointList_L.Add(list_L[ni]);
                    if (ni < list_R.Count)
                        LocalData.m_lPointList_R.Add(list_R[ni]);

                    //neu Position
                    LocalData.CalculatedAssemblyData(new Point3d(0, 0, 0));

                    if (LocalData == null)
                        return;
                    if (LocalData.m_lPointList_L.Count <= 0 && LocalData.m_lPointList_R.Count <= 0)
                        return;

                    Point3d vLabelPos = LocalData.m_oNewPositionL;
                    double dstAngle = dStationAngle;
                    // The label defaults to the calculated left position at the station angle; a
                    // left entry with a non-origin label point overrides both, taking Z from [3].Y
                    // and the angle from [3].X.
                    if (LocalData.m_lPointList_L.Count > 0 && !LocalData.m_lPointList_L[0][2].Equals(Point2d.Origin))
                    {
                        vLabelPos = new Point3d(LocalData.m_lPointList_L[0][2].X, LocalData.m_lPointList_L[0][2].Y, LocalData.m_lPointList_L[0][3].Y);
                        dstAngle = LocalData.m_lPointList_L[0][3].X;
                    }

                    // When both sides exist and LocalAssemblyData is not interrupted, one Wedge
                    // block carries the total width WL plus WR.
                    if (!LocalData.m_IsInterruppted && LocalData.m_lPointList_L.Count > 0 && LocalData.m_lPointList_R.Count > 0)
                    {

                        WedgeBlock block = new WedgeBlock(m_Act_Trans, _alignment.Name, oStationData, Settings.Default.Wedge, sAssemblyCode, vLabelPos, dstAngle, LocalData.m_dAngleL, LocalData.m_dAngleR, LocalData.m_dWL + LocalData.m_dWR, LocalData.m_dWL, LocalData.m_dWR, (Delimiter)Enum.Parse(typeof(Delimiter), Settings.Default.Delimiter));
                    }
                    else
                    {
                        //Linke Seite
                        if (LocalData.m_dWL > 0)
                        {
                            // A left-only label is moved to the left of the entry's label point
                            // (angle plus 90 degrees) by the smallest absolute X among its segment
                            // ends, e.g. with angle 0 and ends at X -3.5 and -6 the label moves
                            // 3.5 up in Y.
                            if (LocalData.m_lPointList_L.Count > 0 && !LocalData.m_lPointList_L[0][2].Equals(Point2d.Origin))
                            {
                                double dleft = 1e32;
                                for (int iv = 0; iv < LocalData.m_lPointList_L.Count; iv++)
                                {
                                    dleft = Math.Min(dleft, Math.Abs(LocalData.m_lPointList_L[iv][0].X));
                                    dleft = Math.Min(dleft, Math.Abs(LocalData.m_lPointList_L[iv][1].X));
                                }
                                dstAngle = LocalData.m_lPointList_L[0][3].X;
                                vLabelPos = new Point3d(LocalData.m_lPointList_L[0][2].X + Math.Cos(dstAngle + Math.PI / 2) * dleft, LocalData.m_lPointList_L[0][2].Y + Math.Sin(dstAngle + Math.PI / 2) * dleft, LocalData.m_lPointList_L[0][3].Y);
                            }
                            WedgeBlock block = new WedgeBlock(m_Act_Trans, _alignment.Name, oStationData, Settings.Default.WedgeL, sAssemblyCode, vLabelPos, dstAngle, LocalData.m_dAngleL, LocalData.m_dAngleR, LocalData.m_dWL, LocalData.m_dWL, 0, (Delimiter)Enum.Parse(typeof(Delimiter), Settings.Default.Delimiter));
                        }
                        //Rechte Seite
                        if (LocalData.m_dWR > 0)
                        {
                            // The right side starts from the calculated right position; with a
                            // label point it is moved to the right (angle minus 90 degrees) by the
                            // smallest absolute X, using the angle in effect before the right
                            // entry's own angle replaces it for the block.
                            vLabelPos = LocalData.m_oNewPositionR;
                            if (!LocalData.m_lPointList_R[0][2].Equals(Point2d.Origin))
                            {
                                double dleft = 1e32;
                                for (int iv = 0; iv < LocalData.m_lPointList_R.Count; iv++)
                                {
                                    dleft = Math.Min(dleft, Math.Abs(LocalData.m_lPointList_R[iv][0].X));
                                    dleft = Math.Min(dleft, Math.Abs(LocalData.m_lPointList_R[iv][1].X));
                                }
                                vLabelPos = new Point3d(LocalData.m_lPointList_R[0][2].X + Math.Cos(dstAngle - Math.PI / 2) * dleft, LocalData.m_lPointList_R[0][2].Y + Math.Sin(dstAngle - Math.PI / 2) * dleft, LocalData.m_lPointList_R[0][3].Y);
                                dstAngle = LocalData.m_lPointList_R[0][3].X;
                            }

                            WedgeBlock block = new WedgeBlock(m_Act_Trans, _alignment.Name, oStationData, Settings.Default.WedgeR, sAssemblyCode, vLabelPos, dstAngle, LocalData.m_dAngleL, LocalData.m_dAngleR, LocalData.m_dWR, 0, LocalData.m_dWR, (Delimiter)Enum.Parse(typeof(Delimiter), Settings.Default.Delimiter));
                        }
                    }
                }
            }
            list_L.Clear();
            list_R.Clear();
        }

        /// <summary>
        /// Draws wedge blocks for one code at each parallel station attached to stationdata, using
        /// the parallel baseline's position, direction and applied assembly; stations without an
        /// assembly are skipped. Unlike CreateWedgeForCode it does no duplicate or slope merging,
        /// runs a single pass over the sorted entries, and always uses the calculated left and
        /// right positions with the baseline angle. The blocks receive the main station data, not
        /// the parallel entry.
        /// </summary>
        private void CreateParalleleWedgeForCode(StationData stationdata, string sAssemblyCode)
        {
            foreach (StationDataParallel sd in stationdata.StationDataParallel)
            {
                AppliedAssembly oAppliedAssemblyL = null;

                Point3d m_oPosition = sd.m_oBaseline.StationOffsetElevationToXYZ(new Point3d(sd.m_dStation, 0, 0));
                Vector3d direction = sd.m_oBaseline.GetDirectionAtStation(sd.m_dStation);
                double dStationAngle = ((Vector3d)new Point3d(0, 0, 0).GetVectorTo(new Point3d(direction.X, direction.Y, 0))).GetAngle2d();

                double dStation = sd.m_dStation;

                try
                {
                    // The same two-step lookup as in GetAppliedAssembly, here on the parallel
                    // baseline.
                    oAppliedAssemblyL = sd.m_oBaseline.GetAppliedAssemblyAtStation(dStation);
                }
                catch
                {
                    try
                    {
                        oAppliedAssemblyL = sd.m_oBaseline.GetAppliedAssemblyAtStation(Math.Round(dStation, 3));
                    }
                    catch
                    {
                    }
                }
                if (oAppliedAssemblyL != null)
                {

                    // Offsetlist still holds the entries the caller built for the main station.
                    LocalAssemblyData LocalData = new LocalAssemblyData(oAppliedAssemblyL, sAssemblyCode, m_oPosition, dStationAngle, Offsetlist);

                    LocalData.Sort();

                    List<Point2d[]> list_L = new List<Point2d[]>();
                    List<Point2d[]> list_R = new List<Point2d[]>();

                    {
                        for (int ii = 0; ii < LocalData.m_lPointList_L.Count; ii++)
                        {
                            list_L.Add(LocalData.m_lPointList_L[ii]);
                        }
                        for (int ii = 0; ii < LocalData.m_lPointList_R.Count; ii++)
                        {
                            list_R.Add(LocalData.m_lPointList_R[ii]);
                        }

                        int imax = Math.Max(list_L.Count, list_R.Count);

                        for (int ii = 0; ii < imax; ii++)
                        {
                            LocalData.m_lPointList_L.Clear();
                            LocalData.m_lPointList_R.Clear();

                            if (ii < list_L.Count)
                                LocalData.m_lPointList_L.Add(list_L[ii]);
                            if (ii < list_R.Count)
                                LocalData.m_lPointList_R.Add(list_R[ii]);

                            //neu Position
                            LocalData.CalculatedAssemblyData(new Point3d(0, 0, 0));


                            if (LocalData != null && (LocalData.m_lPointList_L.Count > 0 || LocalData.m_lPointList_R.Count > 0))
                            {
                                if (!LocalData.m_IsInterruppted && LocalData.m_lPointList_L.Count > 0 && LocalData.m_lPointList_R.Count > 0)
                                {

                                    WedgeBlock blockL = new WedgeBlock(m_Act_Trans, _alignment.Name, stationdata, Settings.Default.Wedge, sAssemblyCode, LocalData.m_oNewPositionL, dStationAngle, LocalData.m_dAngleL, LocalData.m_dAngleR, LocalData.m_dWL + LocalData.m_dWR, LocalData.m_dWL, LocalData.m_dWR, (Delimiter)Enum.Parse(typeof(Delimiter), Settings.Default.Delimiter));

                                }
                                else
                                {

                                    if (LocalData.m_dWL > 0)
                                    {
                                        WedgeBlock blockR = new WedgeBlock(m_Act_Trans, _alignment.Name, stationdata, Settings.Default.WedgeL, sAssemblyCode, LocalData.m_oNewPositionL, dStationAngle, LocalData.m_dAngleL, LocalData.m_dAngleR, LocalData.m_dWL, LocalData.m_dWL, 0, (Delimiter)Enum.Parse(typeof(Delimiter), Settings.Default.Delimiter));
                                    }
                                    if (LocalData.m_dWR > 0)
                                    { 
                                        WedgeBlock blockR = new WedgeBlock(m_Act_Trans, _alignment.Name, stationdata, Settings.Default.WedgeR, sAssemblyCode, LocalData.m_oNewPositionR, dStationAngle, LocalData.m_dAngleL, LocalData.m_dAngleR, LocalData.m_dWR, 0, LocalData.m_dWR ,  (Delimiter)Enum.Parse(typeof(Delimiter), Settings.Default.Delimiter));
                                    }
                                }   
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns true when a block reference of a non-dynamic block whose name contains one of
        /// the first three entries of sBlockList has an attribute with the given tag and text. Any
        /// exception, including a list with fewer than three entries, is swallowed and gives false;
        /// the transaction is committed on both paths.
        /// </summary>
        public bool IsWedgeForAlignment(List<String> sBlockList, string attribute, string alignmentname)
        {
            bool bis = false;
            
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                try
                {

                    BlockTable bt = ta.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForRead) as BlockTable;

                    if (bt == null)
                        return false;

                    foreach (ObjectId bloId in bt)
                    {
                        BlockTableRecord btr = (BlockTableRecord)ta.GetObject(bloId, OpenMode.ForWrite);
                        if (btr != null)
                        {
                            // The name test is a substring match, so anonymous or suffixed block
                            // names that carry a prefix also qualify.
                            if (btr.Name.Contains(sBlockList[0]) || btr.Name.Contains(sBlockList[1]) || btr.Name.Contains(sBlockList[2]))
                            {
                                if (!btr.IsDynamicBlock)
                                {
                                    ObjectIdCollection objid = btr.GetBlockReferenceIds(true, false);
                                    if (objid != null && objid.Count >= 0)
                                    {
                                        foreach (ObjectId bref in objid)
                                        {
                                            BlockReference br = (BlockReference)ta.GetObject(bref, OpenMode.ForWrite);

                                            foreach (ObjectId AttId in br.AttributeCollection)
                                            {
                                                AttributeReference attref = (AttributeReference)ta.GetObject(AttId, OpenMode.ForRead);

                                                // The first matching attribute commits the
                                                // transaction and ends the scan.
                                                if (attref.Tag.Equals(attribute) && attref.TextString.Equals(alignmentname))
                                                {
                                                    ta.Commit();
                                                    return true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
                ta.Commit();

                return bis;
            }
        }

        /// <summary>
        /// Holt die kritischen Stationen aus der Achse
        /// </summary>
        /// <param name="type"></param>
        private void AddStationChangeStations(StationTypes type, double startstation, double endstation)
        {
            // Every alignment station of the given type within startstation and endstation, bounds
            // included, is added as "CRITICAL"; only the plain Station type is also registered on
            // the corridor region. An exception for one station is swallowed and the loop
            // continues with the next.
            Autodesk.Civil.DatabaseServices.Station[] stations = _civildata.Alignment.GetStationSet(type);
            Station station = 0;
            for (int i = 0; i < stations.Length; i++)
            {
                station = stations[i].RawStation;
                try
                {
                    if (station >= startstation && station <= endstation)
                    {
                        double dStationMiddle = station.Value;
                        BaselineRegion oBaselineRegion = CorridorHelper.SearchBaselineRegion(StationDataList.listBaseline, dStationMiddle);
                        StationDataList.AddStation(dStationMiddle, oBaselineRegion, "CRITICAL");
                        if (type.Equals(StationTypes.Station))
                            CorridorHelper.AddStation(dStationMiddle, oBaselineRegion);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Builds one CodesData per code name, selected when codesselection contains the name
        /// followed by a comma, e.g. "Top,Base," selects Top and Base, or always when
        /// codesselection is null. The ordering loop compares first characters only: each step
        /// takes, from index i onward, the entry with the lowest first letter, ties keeping the
        /// earlier one, moves it to the result and removes it. Example: Top, Base, Datum gives Base
        /// at i=0, Datum at i=1, then Top on the next pass.
        /// </summary>
        public static List<CodesData> MakeCodeslist(List<string> codes, string codesselection)
        {
            List<CodesData> codesalphabetisch = new List<CodesData>();
            foreach (string code in codes)
            {
                bool bfound = false;
                if (codesselection != null)
                {
                    if (codesselection.Contains(code+","))
                        bfound = true;
                }
                else
                {
                    bfound = true;
                }

                CodesData code1 = new CodesData(code, bfound);
                codesalphabetisch.Add(code1);
            }
            //
            //Alphbetisch sortieren
            //
            if (codesalphabetisch.Count <= 0)
                return codesalphabetisch;
            // Lists with zero or one entry are returned as built.
            if (codesalphabetisch.Count == 1)
                return codesalphabetisch;
            //
            List<CodesData> codenew = new List<CodesData>();

            while (codesalphabetisch.Count > 0)
            {
                for (int i = 0; i < codesalphabetisch.Count; i++)
                {
                    CodesData code1 = codesalphabetisch[i];
                    if (codesalphabetisch.Count > 1)
                    {
                        for (int j = i + 1; j < codesalphabetisch.Count; j++)
                        {
                            CodesData code2 = codesalphabetisch[j];

                            if (code2.CodeName.Length > 0 && code1.CodeName.Length > 0)
                            if (code2.CodeName[0] < code1.CodeName[0])
                                code1 = code2;
                        }
                    }
                    codenew.Add(code1);
                    codesalphabetisch.Remove(code1);
                }
            }

            return codenew;
        }

        /// <summary>
        /// Erstellt kritische Stationen
        /// </summary>
        private void CreateCritical(double startstation, double endstation)
        {
            // Adds alignment-derived critical stations in the range: superelevation transitions
            // when that option is on, and with geometry points on the PI, station and spiral types
            // plus the alignment's superelevation critical stations. The superelevation critical
            // stations enter only StationDataList, not the corridor, and are skipped when no
            // region is found.
            if (Settings.Default.StationSuperTransPoint)
                AddStationChangeStations(StationTypes.SuperTransition, startstation, endstation);
            if (Settings.Default.StationGeometryPoint)
            {
                AddStationChangeStations(StationTypes.Pi,startstation, endstation);
                AddStationChangeStations(StationTypes.Station, startstation, endstation);
                AddStationChangeStations(StationTypes.Spiral, startstation, endstation);
                AddStationChangeStations(StationTypes.SpiralStart, startstation, endstation);
                AddStationChangeStations(StationTypes.SpiralEnd, startstation, endstation);
                AddStationChangeStations(StationTypes.SpiralSecantEnd, startstation, endstation);
                BaselineRegion oBaselineRegion = null;

                // hinzufügen
                SuperelevationCriticalStationCollection oSuperElevationCollection = _civildata.Alignment.SuperelevationCriticalStations;
                if (oSuperElevationCollection != null && oSuperElevationCollection.Count > 0)
                {
                    foreach (SuperelevationCriticalStation oSuperelevationCriticalStation in oSuperElevationCollection)
                    {
                        double dStation2 = oSuperelevationCriticalStation.Station;
                        try
                        {
                            if (dStation2 >= startstation && dStation2 <= endstation)
                            {
                                oBaselineRegion = CorridorHelper.SearchBaselineRegion(StationDataList.listBaseline, dStation2);
                                if (oBaselineRegion != null)
                                {
                                    StationDataList.AddStation(dStation2, oBaselineRegion, "CRITICAL");
                                }
                            }
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Setze die aktuelle Achse
        /// </summary>
        /// <param name="objectid"></param>
        public void SetCurrentAlignment(ObjectId<Alignment> objectid)
        {
            if (objectid.IsNull)
            {
                return;
            }
            // Opens the alignment and searches its corridor data with Point3d.Origin as start
            // point, where ChangeWedge passes the alignment's start point, then hands the
            // baselines to StationDataList.
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                _alignment = objectid.GetObject(OpenMode.ForRead);

                _civildata.SearchDataAlignment(_alignment, Point3d.Origin);
                StationDataList.listBaseline = _civildata.ListBaseline;

                ta.Commit();
            }
        }


        /// <summary>
        /// For every baseline of every corridor, except those whose alignment has the main
        /// alignment's name, finds the station where a 40-unit cross line through the main station
        /// meets that alignment, and registers it on the baseline region and as a
        /// StationDataParallel entry of ostationdata. A station is kept only if the baseline point
        /// there lies within 20 units of the main point.
        /// </summary>
        private void CreateParallelStations(Transaction ta, Baseline oBaseline, StationData ostationdata)
        {
            double dPickStation = 0;
            Alignment al = null;

            Point3d m_oPosition = oBaseline.StationOffsetElevationToXYZ(new Point3d(ostationdata.m_dStation, 0, 0));
            Vector3d direction = oBaseline.GetDirectionAtStation(ostationdata.m_dStation);
            double dStationAngle = ((Vector3d)new Point3d(0, 0, 0).GetVectorTo(new Point3d(direction.X, direction.Y, 0))).GetAngle2d();

            bool bTempAlignment = false;
            // Counts baselines that take the fallback path; the count is passed to
            // GetObjectIdFeatureAlignment.
            int iLocal = 0;

            foreach (Corridor _corridork in _civildata.AllCorridor)
            {
                foreach (Baseline baseline in _corridork.Baselines)
                {
                    bTempAlignment = false;
                    try
                    {
                        al = ta.GetObject(baseline.AlignmentId, OpenMode.ForWrite) as Alignment;
                        if (al.Name.Equals(_civildata.Alignment.Name))
                            continue;
                    }
                    catch
                    {
                        // If opening the alignment or reading its name throws, an alignment id
                        // comes from GetObjectIdFeatureAlignment and is marked temporary, so it is
                        // deleted from the database at the end of this baseline's pass.
                        iLocal++;
                        ObjectId alobjid = GetObjectIdFeatureAlignment(baseline, m_oPosition, iLocal);
                        if (alobjid != ObjectId.Null)
                        {
                            al = ta.GetObject(alobjid, OpenMode.ForWrite) as Alignment;
                            bTempAlignment = true;
                        }
                    }

                    // The cross line ends lie 20 units either side of the main point,
                    // perpendicular to the station direction: with angle 0 they are at (x, y+20)
                    // and (x, y-20).
                    Point3d m_oLine2E = new Point3d(m_oPosition.X + Math.Cos(dStationAngle + Math.PI / 2) * 20, m_oPosition.Y + Math.Sin(dStationAngle + Math.PI / 2) * 20, 0);
                    Point3d m_oLine3S = new Point3d(m_oPosition.X + Math.Cos(dStationAngle - Math.PI / 2) * 20, m_oPosition.Y - Math.Sin(dStationAngle + Math.PI / 2) * 20, 0);

                    var boundIntersections = CorridorHelper.GetAlignmentIntersectionPoint(al, m_oLine3S, m_oLine2E, m_oPosition);
                    double dLenZ = 0;

                    // Point3d.Origin stands for no intersection.
                    if (!boundIntersections.Equals(Point3d.Origin))
                    {
                        try
                        {
                            // Station on al at the intersection; dLenZ receives the offset.
                            al.StationOffset(boundIntersections.X, boundIntersections.Y, ref dPickStation, ref dLenZ);
                            if (baseline.StationOffsetElevationToXYZ(new Point3d(dPickStation, 0, 0)).Distance2dTo(m_oPosition) < 20.0)
                            {
                                BaselineRegion baseregn = CorridorHelper.SearchBaselineRegion(baseline, dPickStation);
                                if (baseregn != null )
                                {
                                    CorridorHelper.AddStation(dPickStation, baseregn);
                                    ostationdata.StationDataParallel.Add(new StationDataParallel(baseline, baseregn, dPickStation));
                                }
                            }
                            else
                            {
                                // If the point at that station is too far away, the station is
                                // shifted by the gap between the baseline's first region start and
                                // the baseline start, e.g. 55 with region start 110 and baseline
                                // start 100 becomes 65, and tested again.
                                dPickStation = dPickStation + (baseline.BaselineRegions[0].StartStation - baseline.StartStation);
                                if (baseline.StationOffsetElevationToXYZ(new Point3d(dPickStation, 0, 0)).Distance2dTo(m_oPosition) < 20.0)
                                {
                                    BaselineRegion baseregn = CorridorHelper.SearchBaselineRegion(baseline, dPickStation);
                                    if (baseregn != null)
                                    {
                                        CorridorHelper.AddStation(dPickStation, baseregn);
                                        ostationdata.StationDataParallel.Add(new StationDataParallel(baseline, baseregn, dPickStation));
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                    // The temporary alignment is deleted after each baseline pass, whether or not
                    // a station was found.
                    if (bTempAlignment)
                    {
                        al.DeleteFromDatabase();
                    }
                }
            }
        }
        /// <summary>
        /// For each saved entry, scans removelist in order and removes the saved entry at the first
        /// match: both segment ends within 0.001 of an entry's ends, or an entry whose X range
        /// overlaps it by more than 0.001 and whose first or second point lies higher in Y.
        /// Example: saved (-2,0.1)-(-5,0.3) against (-4,0.5)-(-6,0.4): ranges [-5,-2] and [-6,-4]
        /// overlap and 0.5 exceeds 0.1, so the saved entry goes. Ranges touching within 0.001 count
        /// as disjoint.
        /// </summary>
        private void RemovePoints(List<Point2d[]> list_Save, List<Point2d[]> removelist)
        {
            for (int ii = 0; ii < list_Save.Count; ii++)
            {
                Point2d mpointtmp = list_Save[ii][0];
                Point2d m_oAssemblyPoint = list_Save[ii][1];

                double d1 = Math.Min(mpointtmp[0], m_oAssemblyPoint[0]);
                double d2 = Math.Max(mpointtmp[0], m_oAssemblyPoint[0]);

                for (int i = 0; i < removelist.Count; i++)
                {
                    Point2d mpointtmp2 = removelist[i][0];
                    Point2d m_oAssemblyPoint2 = removelist[i][1];

                    double d21 = Math.Min(mpointtmp2[0], m_oAssemblyPoint2[0]);
                    double d22 = Math.Max(mpointtmp2[0], m_oAssemblyPoint2[0]);


                    if (mpointtmp.GetDistanceTo(mpointtmp2) < 0.001 &&
                        (m_oAssemblyPoint.GetDistanceTo(m_oAssemblyPoint2)) < 0.001)
                    {
                        list_Save.RemoveAt(ii);
                        // Stepping back keeps the index on the entry that moved into the removed
                        // slot.
                        ii--;
                        break;
                    }
                    else
                    {
                        if (d21 >= (d2 - 0.001) || d22 <= (d1 + 0.001))
                        {
                        }
                        else
                        {
                            if (mpointtmp2[1] > mpointtmp[1] || m_oAssemblyPoint2[1] > m_oAssemblyPoint[1])
                            {
                                list_Save.RemoveAt(ii);
                                ii--;
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Replaces list_New's content with new four-element arrays copied from copylist, so later
        /// writes into an array of one list do not show in the other; each source array needs at
        /// least four points.
        /// </summary>
        private void CopyPoints(List<Point2d[]> list_New, List<Point2d[]> copylist)
        {
            list_New.Clear();
            for (int ii = 0; ii < copylist.Count; ii++)
            {
                Point2d pointa = copylist[ii][0];
                Point2d pointb = copylist[ii][1];
                Point2d pointc = copylist[ii][2];
                Point2d pointd = copylist[ii][3];
                Point2d[] testtest = { pointa, pointb, pointc, pointd };

                list_New.Add(testtest);
            }
        }
        /// <summary>
        /// Removes later entries whose four points all lie within 0.001 of an earlier entry's,
        /// restarting the scan after each removal until a full scan removes nothing; the first
        /// occurrence is kept.
        /// </summary>
        private void TestEqualPoint(List<Point2d[]> pointlist)
        {
            bool brun = true;
            while (brun)
            {
                brun = false;
                if (pointlist.Count > 1)
                {
                    for (int i1 = 0; i1 < pointlist.Count - 1; i1++)
                    {
                        for (int i = i1 + 1; i < pointlist.Count; i++)
                        {
                            if (pointlist[i1][0].GetDistanceTo(pointlist[i][0]) < 0.001 &&
                                pointlist[i1][1].GetDistanceTo(pointlist[i][1]) < 0.001 &&
                                pointlist[i1][2].GetDistanceTo(pointlist[i][2]) < 0.001 &&
                                pointlist[i1][3].GetDistanceTo(pointlist[i][3]) < 0.001)
                            {
                                pointlist.RemoveAt(i);
                                brun = true;
                                break;
                            }
                        }
                        if (brun) break;
                    }
                }
            }

        }
        /// <summary>
        /// Joins a later entry into an earlier one when their segment directions differ by less
        /// than 0.001 radians and the earlier end lies within 0.001 of the later start: the earlier
        /// end takes the later end and the later entry is removed. Example: (0,0)-(1,0.02) and
        /// (1,0.02)-(3,0.06) become (0,0)-(3,0.06). The scan restarts after each join, and the
        /// change is written into the existing array.
        /// </summary>
        private void TestEqualSlope(List<Point2d[]> pointlist)
        {
            bool brun = true;
            while (brun)
            {
                brun = false;
                if (pointlist.Count > 1)
                {
                    for (int i1 = 0; i1 < pointlist.Count - 1; i1++)
                    {
                        double dalpha1 = pointlist[i1][0].GetVectorTo(pointlist[i1][1]).Angle;
                        for (int i = i1 + 1; i < pointlist.Count; i++)
                        {
                            double dalpha2 = pointlist[i][0].GetVectorTo(pointlist[i][1]).Angle;
                            if ((Math.Abs(dalpha1-dalpha2) < 0.001) &&
                                pointlist[i1][1].GetDistanceTo(pointlist[i][0]) < 0.001)
                            {
                                pointlist[i1][1] = pointlist[i][1];

                                pointlist.RemoveAt(i);
                                brun = true;
                                break;
                            }
                        }
                        if (brun) break;
                    }
                }
            }

        }

        /// <summary>
        /// Draws the wedges for every station in StationDataList in one transaction held in
        /// m_Act_Trans, stepping the progress meter once per station. For each selected code in
        /// _dialogdata.CodesList, Offsetlist is rebuilt from the station's baseline and region,
        /// leaving out offset baselines of type NotAutosampled, before CreateWedgeForCode and, when
        /// enabled, CreateParalleleWedgeForCode. An exception skips the rest of that station and
        /// the transaction still commits.
        /// </summary>
        public void Test(ProgressMeter pm)
        {
            try
            {
                pm.SetLimit(StationDataList.GetStationDataList().Count);


                using (Transaction ta = m_Act_Trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                {
                    bt = HostApplicationServices.WorkingDatabase.BlockTableId.GetObject(OpenMode.ForWrite) as BlockTable;
                    ms = bt[BlockTableRecord.ModelSpace].GetObject(OpenMode.ForWrite) as BlockTableRecord;

                    foreach (StationData oStationData in StationDataList.GetStationDataList())
                    {
                        pm.MeterProgress();
                        Autodesk.AutoCAD.Geometry.Vector3d direction;
                        double dAngle;

                        //Es wird nur zu der aktuellen oder vorhandenen Auswahl gerechnet

                        try
                        {
                            foreach (CodesData aCode in _dialogdata.CodesList)
                            {
                                if (aCode.Select)
                                {
                                    double dStation = oStationData.m_dStation;


                                    Offsetlist.Clear();
                                    Baseline oBaseline2 = StationList.GetBaseline(_civildata.ListBaseline, dStation);
                                    BaselineRegion oBaselineRegion2 = CorridorHelper.SearchBaselineRegion(_civildata.ListBaseline, dStation);
                                    if (oBaseline2 != null && oBaselineRegion2 != null)
                                    {
                                        if (oBaselineRegion2.OffsetBaselines != null && oBaselineRegion2.OffsetBaselines.Count > 0)
                                        {
                                            direction = oBaseline2.GetDirectionAtStation(dStation);
                                            dAngle = CivilHelper.NormAngle(((Vector3d)new Point3d(0, 0, 0).GetVectorTo(new Point3d(direction.X, direction.Y, 0))).GetAngle2d());
                                            Point3d p1 = oBaseline2.StationOffsetElevationToXYZ(new Point3d(dStation, 0, 0));

                                            Offsetlist.Add(new OffsetData(p1, dStation, dAngle));
                                            foreach (OffsetBaseline obaselinetmp in oBaselineRegion2.OffsetBaselines)
                                            {
                                                if (obaselinetmp.BaselineType != CorridorBaselineType.NotAutosampled)
                                                {
                                                    double bstation = obaselinetmp.MainBaselineStationToOffsetBaselineStation(dStation);
                                                    Point3d p2 = obaselinetmp.StationOffsetElevationToXYZ(new Point3d(bstation, 0, 0));
                                                    direction = obaselinetmp.GetDirectionAtStation(bstation);
                                                    double m_dStationAngle = CivilHelper.NormAngle(((Vector3d)new Point3d(0, 0, 0).GetVectorTo(new Point3d(direction.X, direction.Y, 0))).GetAngle2d());

                                                    Offsetlist.Add(new OffsetData(p2, bstation, m_dStationAngle));
                                                }
                                            }
                                        }


                                        CreateWedgeForCode(oStationData, aCode.CodeName);

                                        if (Settings.Default.ParalleleAchsen)
                                        {
                                            CreateParalleleWedgeForCode(oStationData, aCode.CodeName);
                                        }

                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    ms.UpdateAnonymousBlocks();
                    m_Act_Trans.Commit();

                }

            }
            catch (FormatException)
            {
            }

        }
        /// <summary>
        /// Wraps Test in a progress meter; any exception is caught here, so callers get no failure
        /// result.
        /// </summary>
        private void CreateWedgeToStations()
        {
            try
            {
                using (ProgressMeter pm = new ProgressMeter())
                {
                    pm.Start(Properties.Resources.Progress);

                    Test(pm);

                    pm.Stop();
                }
            }
            catch (System.Exception)
            {
            }

        }

        /// <summary>
        /// Entfernt alle Wedge-/BlcokReference.
        /// </summary>
        private void DeleteLabels(Transaction ta,bool istation=false, double station1=0,double station2=0)
        {
            //Entfernt alle für die Achse vorhandenen Codeblocks
            TransactionHelper.Check("DeleteLabels");
            // Deletes the three wedge block kinds tagged with the current alignment through their
            // "ACHSE" attribute; istation with station1 and station2 passes a station range, as
            // CreateAll and CreateOne do, while DeleteWedges and ChangeWedge use the defaults.
            foreach (ObjectId id in CivilApplication.ActiveDocument.GetAlignmentIds())
            {
                WedgeBlock.Delete_Alignment_BlockReference(Settings.Default.Wedge, _alignment, "ACHSE", ta, istation, station1, station2);
                WedgeBlock.Delete_Alignment_BlockReference(Settings.Default.WedgeL, _alignment, "ACHSE", ta, istation, station1, station2);
                WedgeBlock.Delete_Alignment_BlockReference(Settings.Default.WedgeR, _alignment, "ACHSE", ta, istation, station1, station2);
            }
        }


        /// <summary>
        /// Einzelheit applied assembly und Formateinzelheiten ermitteln
        /// </summary>
        /// <param name="oStationData">Stationsinformation</param>
        /// <param name="oAppliedAssembly">Querprofilinformation</param>
        /// <returns></returns>
        private BaselineRegion GetAppliedAssembly(StationData oStationData, out AppliedAssembly oAppliedAssembly)
        {
            // Baseline and region are looked up separately from the station, and the region is
            // returned even without an assembly, which callers read as a corridor needing a
            // rebuild. If the exact lookup throws, the station rounded to three decimals is tried,
            // e.g. 123.45678 becomes 123.457; if that also throws, or no baseline is found, the
            // out value stays null.
            oAppliedAssembly = null;
            double dStationLabel = oStationData.m_dStation;
            Baseline baseline = StationList.GetBaseline(_civildata.ListBaseline, dStationLabel);
            BaselineRegion oBaselineRegion = StationList.GetBaselineRegion(_civildata.ListBaseline, dStationLabel);
            if (baseline != null)
            {
                try
                {
                    oAppliedAssembly = baseline.GetAppliedAssemblyAtStation(dStationLabel);
                }
                catch
                {
                    try
                    {
                        oAppliedAssembly = baseline.GetAppliedAssemblyAtStation(Math.Round(dStationLabel, 3));
                    }
                    catch
                    {
                    }
                }
            }
            return oBaselineRegion;
        }

        /// <summary>
        /// Intersects the segment p1 to p2 with each alignment entity through GetIntersection and
        /// returns the hit nearest to point in 2D. Point3d.Origin means no hit, both from
        /// GetIntersection and as the result, so a hit exactly at the origin counts as none.
        /// </summary>
        public Point3d GetAlignmentIntersection(Alignment alignment, Point3d p1, Point3d p2, Point3d point)
        {
            Point3d mPoint = Point3d.Origin;
            Point3d mPointtmp = Point3d.Origin; 
            double dlenmin = 1e32;

            foreach (AlignmentEntity entity in alignment.Entities)
            {
                mPointtmp = GetIntersection(entity, p1, p2);
                if ((mPointtmp != Point3d.Origin) && mPointtmp.Distance2dTo(point) < dlenmin)
                {
                    dlenmin = mPointtmp.Distance2dTo(point);
                    mPoint = mPointtmp;
                }
            }
            return mPoint;
        }
    }
}
