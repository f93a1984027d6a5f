/*
 * Builds a central traffic island, with an optional pedestrian crossing, into an existing Civil 3D
 * corridor. GoWork first finds the baseline region that contains the chosen station and collects
 * cross slopes and widths along it. It then calls MakePoints and the crossing steps on the
 * straight or oval object held by _createcentralisland, adds baselines, regions, profiles and
 * targets for the crossing and the kerbs, and splits the original region around the island. All
 * helpers open and create objects through OriginTransaction, so they only work while GoWork keeps
 * that transaction open. New profiles get their elevations from ProfilData, which samples
 * GetDataStation and so projects the original profile sideways with the collected cross slopes.
 * Every created object name starts with SettingsData.InselName, and helper alignments are queued
 * in _listdeletealignments and removed at the end.
 */
using System;
using System.Collections.Generic;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using System.Windows.Forms;
using AutoCAD.Extensions.Geometry;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace CentralIsland
{
public partial class CentralIsland
{
    #region properties

    // Inputparameter vom Benutzer
    public SettingsData SettingsData { get; set; }
    /// <summary>
    /// Stations of the alignment in SettingsData.Alignment, each with its centerline point, cross
    /// slopes and an angle. GetAlignmentData fills it once from the constructor, so it describes
    /// the alignment as it was when this object was created.
    /// </summary>
    public List<StationData> StationList;
    /// <summary>
    /// Cross slopes in percent and first-segment widths per station. GetSlopeList rebuilds it on
    /// each GoWork, and GetDataStation and the street-width lookup read it. AddSlopeList keeps
    /// entries ordered where it can, while entries from GetSlopeData are appended at the end.
    /// </summary>
    public List<CreateSlope> CreateSlopeList;
    public CreateCentralIsland _createcentralisland;
    /// <summary>
    /// Island stretch on the original alignment, centred on SettingsData.ActStationAsDouble. GoWork
    /// splits the original region at StartStation and restarts it at EndStation.
    /// </summary>
    public double StartStation;
    public double EndStation;
    /// <summary>
    /// Crossing ends as stations of the original alignment. DefineUebergang sets them to the
    /// crossing station minus and plus half of Querungsbreite, and TestUeberweg checks them against
    /// the island length.
    /// </summary>
    public double StartStationUebergang;
    public double EndStationUebergang;
    public double StartStationGesamt;
    public double EndStationGesamt;
    // Default Document
    protected CivilDocument m_doc = null;
    // Alignment mit dem wir uns später befassen
    protected AlignmentEntity _alignmententity;
    // Wie dreht die Kurve
    protected Boolean _alignmentclockwise = true;
    // Mittelpunkt des Alignments
    protected Point3d _alignmentcenter = Point3d.Origin;
    // Alignmentachsen, die wir später verlegen
    protected Alignment m_oAlignment_R;
    protected Alignment m_oAlignment_L;
    protected Profile m_oProfile_ZielGradienteR;
    protected Profile m_oProfile_ZielGradienteL;
    protected Profile m_oProfile_GradienteR;
    protected Profile m_oProfile_GradienteL;
    protected Baseline m_oBaseLine_R;
    protected Baseline m_oBaseLine_L;
    protected BaselineRegion m_oBaselineRegionCrossingR;
    protected BaselineRegion m_oBaselineRegionCrossingL;
    protected Baseline m_oBaseLine_ML;
    protected Baseline m_oBaseLine_MR;
    protected Alignment m_oAlignmentOffsetL = null;
    protected Alignment m_oAlignmentOffsetR = null;
    protected Profile m_oProfileOffsetL;
    protected Profile m_oProfileOffsetR;
    protected Alignment AchseVersatzeinseitig = null;
    protected Profile ProfileVersatzeinseitig;
    protected Profile m_oProfile_M;
    protected BaselineRegion m_oBaselineRegionCrossingM1;
    protected BaselineRegion m_oBaselineRegionCrossingM2;
    protected Profile m_oProfile_Target;
    protected Alignment m_oAlignment_InselA = null;
    protected Alignment m_oAlignment_InselE = null;
    protected Profile m_oProfile_E;
    protected Profile m_oProfile_A;
    protected Alignment m_oAlignment_InselA_Versatz;
    protected Alignment m_oAlignment_InselE_Versatz;
    protected Profile m_oProfile_E_Versatz;
    protected Profile m_oProfile_A_Versatz;
    protected Alignment m_oAlignment_InselA_einseitig;
    protected Alignment m_oAlignment_InselE_einseitig;
    protected Profile m_oProfile_E_einseitig;
    protected Profile m_oProfile_A_einseitig;
    protected Alignment m_oAlignment_InselA_Versatz_einseitig;
    protected Alignment m_oAlignment_InselE_Versatz_einseitig;
    protected Profile m_oProfile_E_Versatz_einseitig;
    protected Profile m_oProfile_A_Versatz_einseitig;
    protected Alignment m_oAlignment_U;   
    protected Profile m_oProfile_U;
    protected Baseline m_oBaseLine_U;
    protected BaselineRegion m_oBaselineRegion_U;
    protected Alignment HelpInselL = null;
    protected Alignment HelpInselR = null;
    /// <summary>
    /// Names of helper alignments that GoWork deletes through Civil3DFunctions.DeleteAllAlignments
    /// once the island is built or has failed. DeleteAlignment and ReturnFalseAction add to it.
    /// </summary>
    protected List<String> _listdeletealignments;
    protected List<double> _stationlistLinks;
    protected List<double> _stationlistRechts;
    protected double solutionradiusL1;
    protected double solutionradiusR1;
    protected double solutionradiusL3;
    protected double solutionradiusR3;
    protected double solutionradiusL2;
    protected double solutionradiusR2;
    protected double solutionradiusL4;
    protected double solutionradiusR4;
    protected double OriginEndStation = 0.0;
    public Alignment OriginAlignment;
    public Baseline OriginBaseline;
    public BaselineRegion OriginRegion;
    public Profile OriginProfile;
    public Corridor OriginCorridor;
    /// <summary>
    /// Passed to every DeleteIsland.Create_Extenteddata call. GoWork sets it to the generated
    /// island name, so all objects of one island carry the same value.
    /// </summary>
    public string Name_Extenteddata_Projekt = "";
    /// <summary>
    /// Angle of the chord from _startpoint to _endpoint, set by GoWork right after MakePoints.
    /// </summary>
    public double dAngleAxis { get; set; }
    public double Laenge = 0;

    //Breakpoints
    public Point3d _inselstartpoint = Point3d.Origin; // Startstation
    public Point3d _inselendpoint = Point3d.Origin; // Endstation
    public Point3d _uebergangstartpoint = Point3d.Origin; // Startstation
    public Point3d _uebergangendpoint = Point3d.Origin; // Endstation
    public Point3d _startpoint = Point3d.Origin; // Startstation
    public Point3d _endpoint = Point3d.Origin; // Endstation
    public Point3d intersectLA = Point3d.Origin;
    public Point3d intersectLE = Point3d.Origin;
    public Point3d intersectRA = Point3d.Origin;
    public Point3d intersectRE = Point3d.Origin;
    public Point3d m_oUebergangPoint = Point3d.Origin;
    public Point3d _geradestartpoint = Point3d.Origin;
    public Point3d _geradestartleftpoint = Point3d.Origin;
    public Point3d _geradestartrightpoint = Point3d.Origin;
    public Point3d _geradeendpoint = Point3d.Origin;
    public Point3d _geradeendleftpoint = Point3d.Origin;
    public Point3d _geradeendrightpoint = Point3d.Origin;
    public Point3d _kruemmungstartpoint = Point3d.Origin;
    public Point3d _kruemmungendpoint = Point3d.Origin;
    public Point3d _ruemmungstartleftpoint = Point3d.Origin;
    public Point3d _kruemmungstartrightpoint = Point3d.Origin;
    public Point3d _kruemmungendleftpoint = Point3d.Origin;
    public Point3d _kruemmungendrightpoint = Point3d.Origin;
    public Point3d alignmentcenterL = Point3d.Origin;
    public Point3d alignmentcenterR = Point3d.Origin;
    public double alignmentstartstation = 0;
    public double alignmentendstation = 0;
    #endregion

    // Nun dieser Teil kann vererbt werden
    public virtual void MakePoints()
    {
    }
    /// <summary>
    /// The default widening step returns true. GoWork calls this and MakeCrossingInsel on the
    /// straight or oval object, and only the value from MakeCrossingInsel decides whether the
    /// result is kept.
    /// </summary>
    public virtual bool MakeCrossingAufweitung()
    {
        return true;
    }
    public virtual bool MakeCrossingInsel()
    {
        return true;
    }
    /// <summary>
    /// Copies the settings from the creator and creates the lists before GetAlignmentData adds to
    /// StationList. The station data is read in a short transaction of its own, which is committed
    /// before GoWork opens its own transaction.
    /// </summary>
    public CentralIsland(CreateCentralIsland createcentralisland)
    {
        _createcentralisland = createcentralisland;
        SettingsData = createcentralisland.SettingsData;
        _listdeletealignments = new List<string>();
        _stationlistLinks = new List<double>();
        _stationlistRechts = new List<double>();
        // The working database is kept for the offset alignments that CreateInsel creates through
        // Alignment.CreateOffsetAlignment.
        _db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
        StationList = new List<StationData>();
        CreateSlopeList = new List<CreateSlope>();
        using (Transaction ts = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
        {
            GetAlignmentData(ts);
            ts.Commit();
        }
    }

    public void GoWork()
    {
        // m_doc must be stored here because MakeBordstein and CreateMittelinsel pass it to
        // Alignment.Create, so they only work after this point.
        if ((m_doc = CivilApplication.ActiveDocument) == null)
        {
            return;
        }
        // Without an assembly nothing can be built, so the user gets a message before any
        // transaction is opened.
        if (!SettingsData.IsAssemblyExists())
        {
            System.Windows.MessageBox.Show(Properties.Resources.Querprofile);
            return;
        }

        Document acadDoc = AcAp.DocumentManager.MdiActiveDocument;
        using (DocumentLock acadDocLock = acadDoc.LockDocument())
        {
            // The transaction is kept in OriginTransaction, which every helper of this class uses
            // to open and create objects, and the document lock lets the command write to the
            // drawing. Leaving the using block without Commit, as the early returns below do,
            // discards all changes.
            using (Transaction ts = OriginTransaction =
              Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                // Ersten Namen holen
                SettingsData.InselName = GetNextNameMittelinsel(Properties.Resources.Name_Mittelinsel);
                Name_Extenteddata_Projekt = SettingsData.InselName;
                // Corridor holen
                if (CivilApplication.ActiveDocument.CorridorCollection != null)
                {
                    foreach (ObjectId c in CivilApplication.ActiveDocument.CorridorCollection)
                    {
                        // Every corridor is opened for write while searching, because the matching
                        // one is later split and rebuilt through OriginCorridor.
                        Corridor corridor = OriginTransaction.GetObject(c, OpenMode.ForWrite) as Corridor;
                        if (corridor.Name.Equals(SettingsData.CorridorName))
                        {
                            // Dann sehen wir uns die Baselines an
                            foreach (Baseline oBaseLine in corridor.Baselines)
                            {
                                Alignment oAlignment;
                                Profile oProfile;
                                // A baseline whose alignment or profile cannot be opened is
                                // skipped instead of ending the search.
                                try
                                {
                                    oAlignment = OriginTransaction.GetObject(oBaseLine.AlignmentId, OpenMode.ForWrite) as Alignment;
                                    oProfile = OriginTransaction.GetObject(oBaseLine.ProfileId, OpenMode.ForWrite) as Profile;
                                }
                                catch
                                {
                                    continue;
                                }
                                if (!(oAlignment == null) && !(oProfile == null))
                                {
                                    if (oAlignment.Name.Equals(SettingsData.AlignmentName) && oProfile.Name.Equals(SettingsData.ProfileName))
                                    {
                                        foreach (BaselineRegion oBaselineRegionl in oBaseLine.BaselineRegions)
                                        {
                                            var oBaselineRegion = oBaselineRegionl as BaselineRegion;
                                            // A region matches when
                                            // SettingsData.ActStationAsDouble lies between its
                                            // start and end stations, with both ends included. If
                                            // several regions qualify, the last one found wins,
                                            // because the Origin fields are simply overwritten.
                                            if (oBaselineRegion is not null && oBaselineRegion.StartStation <= SettingsData.ActStationAsDouble && oBaselineRegion.EndStation >= SettingsData.ActStationAsDouble)
                                            {
                                                OriginProfile = oProfile;
                                                OriginBaseline = oBaseLine;
                                                OriginCorridor = corridor;
                                                OriginRegion = oBaselineRegion;
                                                OriginAlignment = oAlignment;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // No matching region means there is nothing to split. Returning here leaves the
                // transaction uncommitted.
                if (OriginAlignment == null)
                {
                    return;
                }
                // Slopes are read only now, because GetSlopeList needs OriginRegion,
                // OriginBaseline and OriginProfile from the search above.
                GetSlopeList(OriginTransaction);
                // GetPointAtDist takes a distance from the alignment start, not a station. With
                // StartingStation 1000 and a chosen station of 1250, the point lies 250 along the
                // alignment.
                OriginPickPoint = OriginAlignment.GetPointAtDist(SettingsData.ActStationAsDouble - OriginAlignment.StartingStation);
                if (SettingsData.IsWidthFromStreet)
                {
                    Double cstation = 0;
                    Double coffset = 0;
                    // The station is recomputed from the pick point, so the width lookup uses the
                    // value the alignment reports for that location.
                    OriginAlignment.StationOffset(OriginPickPoint.X, OriginPickPoint.Y, ref cstation, ref coffset);
                    if (SettingsData.IsWidthFromStreet)
                    {
                        for (Int32 i = 0; i < CreateSlopeList.Count - 1; i++)
                        {
                            CreateSlope createslopeL = CreateSlopeList[i];
                            CreateSlope createslopeR = CreateSlopeList[i + 1];
                            // The two neighbouring slope entries around the station are chosen,
                            // with the lower bound widened by 1. For entries at 100 and 120 and a
                            // station of 110, the left width comes from the entry at 100 and the
                            // right width from the entry at 120; a station of 99.5 also matches
                            // this pair. If no pair matches, the widths in the settings stay
                            // unchanged.
                            if (cstation >= createslopeL.Station - 1 && cstation < createslopeR.Station)
                            {
                                SettingsData.StrassenbreiteLinks = createslopeL.WidthL;
                                SettingsData.StrassenbreiteRechts = createslopeR.WidthR;
                                break;
                            } 
                        }
                    }

                }
                // The original region end is kept before the region is split further down.
                OriginEndStation = OriginRegion.EndStation;
                // The entity under the pick point decides the shape. For an arc, its centre
                // (flattened to zero elevation) and its turning direction are kept for the island
                // geometry. For a line the direction stays clockwise and the centre keeps its
                // previous value.
                _alignmententity = GetTELNERIOEntity(OriginPickPoint);
                _alignmentclockwise = true;
                if (_alignmententity != null && _alignmententity.EntityType.Equals(AlignmentEntityType.Arc))
                {
                    _alignmentcenter = new Point3d(((AlignmentArc)_alignmententity).CenterPoint.X,
                                                  ((AlignmentArc)_alignmententity).CenterPoint.Y,
                                                  0);
                    _alignmentclockwise = ((AlignmentArc)_alignmententity).Clockwise;
                }
                // The cursor is set back to the default on both the success path and the exception
                // path below.
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

                try
                {
                    // SettingsData.Gerade selects which island object computes the points, and the
                    // same choice is made again for the crossing steps further down.
                    if (SettingsData.Gerade)
                    {
                        _createcentralisland._createcentralislandstraight.MakePoints();
                    }
                    else
                    {
                        _createcentralisland._createcentralislandoval.MakePoints(); 
                    }
                    // The island is centred on the chosen station: a station of 250 and a total
                    // length of 40 give StartStation 230 and EndStation 270.
                    StartStation = SettingsData.ActStationAsDouble - (SettingsData.GesamtLaengeInsel / 2);
                    EndStation = StartStation + SettingsData.GesamtLaengeInsel;
                    dAngleAxis = _startpoint.GetVectorTo(_endpoint).GetAngle2d();
                    AlignmentEntity entity1 = GetTELNERIOEntity(_startpoint);
                    AlignmentEntity entity2 = GetTELNERIOEntity(_endpoint);
                    // Both island ends must lie on the same entity, line or arc, that holds the
                    // pick point. Otherwise the island is refused, the queued helper alignments
                    // are deleted and the transaction is left uncommitted.
                    if (_alignmententity == null || entity1 == null || entity2 == null || !(entity1).Equals(_alignmententity) || !(entity2).Equals(_alignmententity))
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.Nichterzeugt);
                        Civil3DFunctions.DeleteAllAlignments(_listdeletealignments);
                        return;
                    }
                    // Hier berechnen wir den Überweg, damit das auch kein anderes Objekt beeinflusst.
                    if (SettingsData.IsUeberweg)
                    {
                        // The crossing is computed before the island geometry is built. If it does
                        // not fit inside the island, the user is told and the island is built
                        // without it.
                        DefineUebergang();
                        if (!TestUeberweg())
                        {
                            System.Windows.MessageBox.Show(Properties.Resources.Ueberweg);
                            SettingsData.IsUeberweg = false;
                        }
                    }
                    // Without a crossing, both crossing ends collapse onto the pick point, so
                    // later steps see a crossing of zero length. For example, the middle island
                    // profile leaves out its crossing segment and SetStraßenrand does not split
                    // the right edge.
                    if (SettingsData.IsUeberweg == false)
                    {
                        _uebergangstartpoint = OriginPickPoint;
                        _uebergangendpoint = OriginPickPoint;
                    }
                    // blocking is overwritten by the second call, so only the island step's result
                    // reaches the check after the region split.
                    Boolean blocking = false;
                    if (SettingsData.Gerade)
                    {
                        blocking = _createcentralisland._createcentralislandstraight.MakeCrossingAufweitung();
                        blocking = _createcentralisland._createcentralislandstraight.MakeCrossingInsel();
                    }
                    else
                    {
                        blocking = _createcentralisland._createcentralislandoval.MakeCrossingAufweitung();
                        blocking = _createcentralisland._createcentralislandoval.MakeCrossingInsel();
                    }
                    // ggf. für die Überweg
                    MakeUebergang();
                    // ggf. Bordstein erstellen
                    MakeBordstein();

                    // Als letztes die neue Region erstellen und zuweisen
                    AppliedAssemblySetting setting1 = OriginRegion.AppliedAssemblySetting;
                    // Split at StartStation leaves the original region ending there and returns
                    // the part beyond it. The new region then gets every applied-assembly setting
                    // of the original, so the corridor is sampled the same way on both sides of
                    // the island.
                    BaselineRegion regionnew = OriginRegion.Split(StartStation);
                    AppliedAssemblySetting setting2 = regionnew.AppliedAssemblySetting;
                    setting2.FrequencyAlongTangents = setting1.FrequencyAlongTangents;
                    setting2.FrequencyAlongTargetCurves = setting1.FrequencyAlongTargetCurves;
                    setting2.FrequencyAlongCurves = setting1.FrequencyAlongCurves;
                    setting2.FrequencyAlongProfileCurves = setting1.FrequencyAlongProfileCurves;
                    setting2.FrequencyAlongSpirals = setting1.FrequencyAlongSpirals;
                    setting2.MODAlongCurves = setting1.MODAlongCurves;
                    setting2.MODAlongTargetCurves = setting1.MODAlongTargetCurves;
                    setting2.AppliedAtSuperelevationCriticalPoints = setting1.AppliedAtSuperelevationCriticalPoints;
                    setting2.AppliedAtProfileGeometryPoints = setting1.AppliedAtProfileGeometryPoints;
                    setting2.AppliedAdjacentToOffsetTargetStartEnd = setting1.AppliedAdjacentToOffsetTargetStartEnd;
                    setting2.AppliedAtHorizontalGeometryPoints = setting1.AppliedAtHorizontalGeometryPoints;
                    setting2.AppliedAtOffsetTargetGeometryPoints = setting1.AppliedAtOffsetTargetGeometryPoints;
                    setting2.AppliedAtProfileHighLowPoints = setting1.AppliedAtProfileHighLowPoints;
                    setting2.AppliedAtSuperelevationCriticalPoints = setting1.AppliedAtSuperelevationCriticalPoints;
                    setting2.CorridorAlongCurvesOption = setting1.CorridorAlongCurvesOption;
                    setting2.TargetCurveOption = setting1.TargetCurveOption;
                    // The new region is named after the highest number in parentheses at the end
                    // of any region name on the baseline, plus one. With regions named Lane (2)
                    // and Lane (4), the new one becomes Lane (5); if no name ends that way, it
                    // becomes the original region's name followed by (2).
                    String name = OriginRegion.Name;
                    Int32 count = 1;
                    foreach (BaselineRegion baselineRegion in OriginBaseline.BaselineRegions)
                    {
                        Int32 r;
                        if ((r = baselineRegion.Name.IndexOf("(")) >= 0)
                        {
                            Int32 rr = baselineRegion.Name.IndexOf(")");
                            if (rr >= 0 && rr.Equals(baselineRegion.Name.Length - 1))
                            {
                                String substring = baselineRegion.Name.Substring(r + 1, rr - r - 1);
                                // r - 1 drops the space before the parenthesis, so Lane (4) gives
                                // the prefix Lane and the number text 4. A number that does not
                                // parse is ignored.
                                name = baselineRegion.Name.Substring(0, r - 1);
                                try
                                {
                                    count = Math.Max(count, Convert.ToInt32(substring));
                                }
                                catch { }
                            }
                        }
                    }
                    count++;
                    regionnew.Name = name + " (" + count.ToString() + ")";
                    // Moving the start of the new region to EndStation leaves the stretch from
                    // StartStation to EndStation without the original assembly, so it is covered
                    // only by the baselines added in the steps above.
                    regionnew.StartStation = EndStation;
                    // CopyTargetsAll appends the original region's target ids to the new region's
                    // targets that have the same type and group name.
                    CopyTargetsAll(OriginRegion, regionnew);
                    // A false result from the island step deletes everything created under
                    // InselName and rolls back the transaction, including the corridor split above.
                    if (!blocking)
                    {                        
                        DeleteIsland.DeleteAllAlignmentProfile(SettingsData.InselName, OriginTransaction, this);
                        ReturnFalseAction(Properties.Resources.Nichterzeugt);
                        ts.Abort();
                        return;
                    }
                    else
                    {
                        // Setze Extented-Daten

                        DeleteIsland.Create_Extenteddata(OriginCorridor.ObjectId, Name_Extenteddata_Projekt, this, false, false); // Kennfarben erstellen
                        Double x1 = 0, y1 = 0;
                        // The point passed to SetAttributes lies on the original alignment at the
                        // chosen station with zero offset.
                        OriginAlignment.PointLocation(SettingsData.ActStationAsDouble, 0, ref x1, ref y1);
                        DeleteIsland.SetAttributes(OriginTransaction, SettingsData.InselName, new Point3d(x1, y1, 0), this, Name_Extenteddata_Projekt);
                    }
                }
                catch
                {
                    // Any exception during the build cleans up the objects named after InselName
                    // and the queued helper alignments, rebuilds the corridor and then commits.
                    // The drawing therefore keeps the cleanup instead of rolling everything back
                    // as the refused-island path does.
                    DeleteIsland.DeleteAllAlignmentProfile(SettingsData.InselName, OriginTransaction, this);
                    Civil3DFunctions.DeleteAllAlignments(_listdeletealignments);
                    ReturnFalseAction(Properties.Resources.Nichterzeugt);
                    OriginCorridor.Rebuild();
                    if (!(System.Windows.Forms.Cursor.Current).Equals(Cursors.Default))
                    {
                        System.Windows.Forms.Cursor.Current = Cursors.Default;
                    }
                    ts.Commit();
                    return;
                }
                // Die Versatz-Insel sowieso immer löschen
                if (SettingsData.InselTyp.Equals(Properties.Resources.ovalbeidseitig))
                {
                    // For this island type, m_oAlignment_InselA_einseitig and
                    // m_oAlignment_InselE_einseitig must have been set during the build, since
                    // their names are read here.
                    Civil3DFunctions.DeleteAllAlignments(m_oAlignment_InselA_einseitig.Name);
                    Civil3DFunctions.DeleteAllAlignments(m_oAlignment_InselE_einseitig.Name);
                }
                // Queued helper alignments are removed before the corridor is rebuilt.
                Civil3DFunctions.DeleteAllAlignments(_listdeletealignments);
                if (!(System.Windows.Forms.Cursor.Current).Equals(Cursors.Default))
                {
                    System.Windows.Forms.Cursor.Current = Cursors.Default;
                }
                // Rebuild makes the corridor take in the new baselines, regions and targets before
                // the commit.
                OriginCorridor.Rebuild();

                // Übernehme die Änderungen in die DB.
                ts.Commit();
            }
        }
        // Regen runs after the commit and after the lock is released, so the screen shows the
        // finished island.
        Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.Regen();
    }    
   
    // Alle Profilpunkte festlegen
    public void GetAlignmentData(Transaction ts)
    {
        // Every station of every type in the alignment's station set becomes a StationData entry
        // through CreateStationData.
        Alignment align = ts.GetObject(this.SettingsData.Alignment, OpenMode.ForRead) as Alignment;
        foreach (Station station in align.GetStationSet(StationTypes.All))
        {
            CreateStationData(align, station.RawStation);
        }
    }

    // Ein Profilpunkt, jetzt auch mit Vektor
    public StationData CreateStationData(Alignment align, Double station)
    {
        // Cross slopes the alignment cannot report at this station keep the defaults of
        // StationData, because the exception is swallowed.
        StationData stationdata = new StationData(station);
        try
        {
            stationdata.CrossL = align.GetCrossSlopeAtStation(station, SuperelevationCrossSegmentType.Left, true);
            stationdata.CrossR = align.GetCrossSlopeAtStation(station, SuperelevationCrossSegmentType.Right, true);
        }
        catch
        {
        }
        // The angle comes from two points at the same station: one on the centerline and one 5
        // units off on the positive-offset side. The direction between them is turned a quarter
        // turn and normalized by MathHelper.NormAngle before it is stored as Winkel.
        Double x1 = 0, y1 = 0;
        align.PointLocation(station, 0, ref x1, ref y1);
        stationdata.StationPoint2d = new Point2d(x1, y1);
        align.PointLocation(station, 5, ref x1, ref y1);
        Point2d newpoint = new Point2d(x1, y1);
        stationdata.Winkel = MathHelper.NormAngle(stationdata.StationPoint2d.GetVectorTo(newpoint).Angle + Math.PI / 2);
        StationList.Add(stationdata);
        return stationdata;
    }

    // Erstellt die Profilgradienten an den als Parameter übergebenen Alignmentlinien
    public Profile ProfilData(Transaction ts, Alignment achse, String Name_Profil_Gehweg, Double hoehenversatz = 0)
    {
        // Elevations always come from the alignment in the settings, whatever axis the profile is
        // built for, so the new profile follows the road surface beside the original alignment.
        Alignment align = (Alignment)ts.GetObject(this.SettingsData.Alignment, OpenMode.ForRead) as Alignment;

        // Profil anlegen
        ObjectId id = Profile.CreateByLayout(Name_Profil_Gehweg, CivilApplication.ActiveDocument,
                                                achse.Name, SettingsData.ProfileLayer, SettingsData.ProfileStyle, SettingsData.ProfileLabelStyle);

        Profile profile = ts.GetObject(id, OpenMode.ForWrite) as Profile;

        // The axis is sampled every 0.2 units from station 0, so it is expected to start at
        // station 0. Each step adds a fixed tangent between the GetDataStation elevations of two
        // sample points, each raised by hoehenversatz. An axis of length 1.1 gets tangents about
        // every 0.2 up to 1.0 and a last one from there to 1.1.
        Double elevation1 = 0, elevation2 = 0, actstation = 0,x1 = 0,y1 = 0;
        Double devidestation = 0.2;
        UInt32 entitiyid = 0;
        while (actstation + devidestation <= achse.Length)
        {
            // Only the first pass computes the starting elevation. Later passes reuse the previous
            // end elevation held in elevation1.
            if (actstation <= 0)
            {
                achse.PointLocation(actstation, 0, ref x1, ref y1);
                GetDataStation(align, x1, y1, ref elevation1);
            }
            Double laststation = actstation;
            actstation += devidestation;
            achse.PointLocation(actstation, 0, ref x1, ref y1);
            GetDataStation(align, x1, y1, ref elevation2);
            // entitiyid starts at 0 for the first tangent and then carries the id of the last
            // tangent, so each new tangent attaches to the one before.
            entitiyid = profile.Entities.AddFixedTangentWithPreviousEntity(entitiyid, new Point2d(laststation, elevation1 + hoehenversatz), new Point2d(actstation, elevation2 + hoehenversatz)).EntityId;
            elevation1 = elevation2;
        }
        // A remainder shorter than 0.2 gets a closing tangent up to the exact length. When nothing
        // is left, that tangent has zero length, and any exception it raises is swallowed so the
        // profile is still returned.
        if (actstation <= achse.Length)
        {
            Double laststation = actstation;
            actstation = achse.Length;
            achse.PointLocation(actstation, 0, ref x1, ref y1);
            GetDataStation(align, x1, y1, ref elevation2);
            try
            {
                profile.Entities.AddFixedTangentWithPreviousEntity(entitiyid, new Point2d(laststation, elevation1 + hoehenversatz), new Point2d(actstation, elevation2 + hoehenversatz));
            }
            catch { }
        }
        return profile;
    }

    public void GetDataStation(Alignment alignorigin, Double px, Double py, ref Double elevation)
    {
        // The elevation starts from the original profile at the station where the point projects
        // onto the original alignment; if the profile has no elevation there, the value passed in
        // is kept. The cross slope of the point's side (left for negative offsets) is then applied
        // over the absolute offset.
        Boolean slopefound = false;
        Double slope = 0;
        Double st = 0;
        Double off = 0;
        alignorigin.StationOffset(px, py, ref st, ref off);
        Point3d alignmentpoint = alignorigin.GetPointAtDist(st - alignorigin.StartingStation);
        double offset = Math.Abs(off);
        try
        {
            elevation = OriginProfile.ElevationAt(st);
        }
        catch { };
        // An entry within 0.01 of the station is used as it is; otherwise the slope is
        // interpolated linearly between the two surrounding entries. With SlopeL -2 at 100 and -4
        // at 120, a left point at 105 gets g = 0.25, gm = 0.75 and a slope of -2.5.
        for (Int32 i = 0; i < CreateSlopeList.Count; i++)
        {
            CreateSlope createslope = CreateSlopeList[i];
            if (Math.Abs(createslope.Station - st) < 0.01)
            {
                if (off < 0)
                {
                    slope = createslope.SlopeL;
                }
                else
                {
                    slope = createslope.SlopeR;
                }
                slopefound = true;
                break;
            }
        }
        if (!slopefound)
        {
            for (Int32 i = 0; i < CreateSlopeList.Count - 1; i++)
            {
                CreateSlope createslope1 = CreateSlopeList[i];
                CreateSlope createslope2 = CreateSlopeList[i + 1];
                if (createslope1.Station < st && createslope2.Station > st)
                {
                    Double g = (st - createslope1.Station) / (createslope2.Station - createslope1.Station);
                    Double gm = (createslope2.Station - st) / (createslope2.Station - createslope1.Station);
                    if (off < 0)
                    {
                        slope = createslope1.SlopeL * gm + createslope2.SlopeL * g;
                    }
                    else
                    {
                        slope = createslope1.SlopeR * gm + createslope2.SlopeR * g;
                    }
                    slopefound = true;
                    break;
                }
            }
        }
        // The slope is in percent, and tan(atan(s/100)) equals s/100. A slope of -2.5 over an
        // offset of 3.5 therefore lowers the elevation by 0.0875. A station outside the list with
        // no exact entry leaves the profile elevation unchanged.
        Double alpha = Math.Atan(slope / 100);
        if (slopefound)
            elevation = elevation + offset * Math.Tan(alpha);
    }
    public void GetSlopeList(Transaction ts)
    {
        // Assembly stations of OriginRegion are read first through GetSlopeData. Then each station
        // of the alignment's station set adds its superelevation slopes through AddSlopeList,
        // which skips stations already present within 0.001.
        CreateSlopeList.Clear();
        Alignment alignorigin = (Alignment)ts.GetObject(this.SettingsData.Alignment, OpenMode.ForRead) as Alignment;
        //gibt es Daten an den Targets, dann von denen die Steigung abrufen, ansonsten vom Alignment.
        if (OriginRegion is not null)
            foreach (double n in OriginRegion.AppliedAssemblies.Stations())
            {
                GetSlopeData(n, alignorigin);
            }
        foreach (Station station in alignorigin.GetStationSet(StationTypes.All))
        {
            Double currentStation = station.RawStation;
            Double sr = 0;
            Double sl = 0;
            Double elevation = 0;
            try
            {
                elevation = OriginProfile.ElevationAt(currentStation);
            }
            catch { };
            try
            {
                // GetCrossSlopeAtStation gives a fraction, hence the factor 100 for percent.
                // Stations where it throws are left out, and widths for these entries are 0.
                sr = alignorigin.GetCrossSlopeAtStation(currentStation, SuperelevationCrossSegmentType.Right, true) * 100;
                sl = alignorigin.GetCrossSlopeAtStation(currentStation, SuperelevationCrossSegmentType.Left, true) * 100;
                AddSlopeList(currentStation, sr, sl, elevation, 0, 0);
            }
            catch { };
        }
        // When the list starts after the region start, the last assembly station of the previous
        // region is added so GetDataStation can interpolate near the island. The second check
        // compares the last entry with the region start and, if it lies before it, adds the first
        // assembly station of the next region. An empty station array adds nothing.
        if (CreateSlopeList.Count > 0)
        {
            if (CreateSlopeList[0].Station > OriginRegion.StartStation)
            {
                for (Int32 i = 0; i < OriginBaseline.BaselineRegions.Count; i++)
                {
                    // The region's position is found by Equals, because only the regions next to
                    // that position are read.
                    if (OriginBaseline.BaselineRegions[i].Equals(OriginRegion))
                    {
                        if (i > 0)
                        {
                            // Füge die Start-Station ein
                            Double[] ar = OriginBaseline.BaselineRegions[i - 1].AppliedAssemblies.Stations();
                            if (ar.Length == 0)
                            {
                                break;
                            }
                            GetSlopeData(ar[ar.Length - 1], alignorigin);
                        }
                        break;
                    }
                }
            }
            if (CreateSlopeList[CreateSlopeList.Count - 1].Station < OriginRegion.StartStation)
            {
                for (Int32 i = 0; i < OriginBaseline.BaselineRegions.Count; i++)
                {
                    if (OriginBaseline.BaselineRegions[i].Equals(OriginRegion))
                    {
                        if (i < OriginBaseline.BaselineRegions.Count - 1)
                        {
                            // Füge die End-Station ein
                            Double[] ar = OriginBaseline.BaselineRegions[i + 1].AppliedAssemblies.Stations();
                            if (ar.Length == 0)
                            {
                                break;
                            }
                            GetSlopeData(ar[0], alignorigin);
                        }
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds one CreateSlope entry for a station. Widths and slopes come from the first segment on
    /// each side of the applied assembly. When the alignment reports superelevation, its slopes
    /// replace those from the assembly while the widths stay. The entry is appended at the end of
    /// the list, not inserted by station.
    /// </summary>
    public void GetSlopeData(Double st, Alignment alignorigin)
    {
        Double sr = 0;
        Double sl = 0;
        Double elevation = 0;
        Double widthl = 0;
        Double widthr = 0;
        try
        {
            elevation = OriginProfile.ElevationAt(st);
        }
        catch { };
        AppliedAssembly appliedassembly = OriginBaseline.GetAppliedAssemblyAtStation(st);
        Boolean createslope = false;
        LocalAssemblyData localassemblydata = new LocalAssemblyData(appliedassembly);
        // Duplicate segments are removed and joined collinear segments merged first, so each
        // side's first segment covers its whole first slope run instead of a piece of it.
        TestEqualPoint(localassemblydata.m_lPointList_L);
        TestEqualPoint(localassemblydata.m_lPointList_R);
        TestEqualSlope(localassemblydata.m_lPointList_L);
        TestEqualSlope(localassemblydata.m_lPointList_R);

        // Nothing is added when either side has no segments after cleanup. The first check only
        // saves the sort when both sides are empty.
        if (localassemblydata.m_lPointList_L.Count <= 0 && localassemblydata.m_lPointList_R.Count <= 0)
        {
            return;
        }
        //ggfs. sortieren
        localassemblydata.Sort();
        if (localassemblydata.m_lPointList_R.Count <= 0 || localassemblydata.m_lPointList_L.Count <= 0)
        {
            return;
        }
        for (Int32 i = 0; i < Math.Max(localassemblydata.m_lPointList_L.Count, localassemblydata.m_lPointList_R.Count); i++)
        {
            localassemblydata.IsInterruppted();
            // Each side's slope is the rise over the horizontal width of its first segment, in
            // percent with the sign of the rise. A segment from (0, 0) to (3.5, -0.0875) gives a
            // width of 3.5 and a slope of -2.5 percent.
            widthl = Math.Abs(localassemblydata.m_lPointList_L[0][0].X - localassemblydata.m_lPointList_L[0][1].X);
            widthr = Math.Abs(localassemblydata.m_lPointList_R[0][0].X - localassemblydata.m_lPointList_R[0][1].X);
            Double deltyL = localassemblydata.m_lPointList_L[0][1].Y - localassemblydata.m_lPointList_L[0][0].Y;
            Double deltyR = localassemblydata.m_lPointList_R[0][1].Y - localassemblydata.m_lPointList_R[0][0].Y;
            Double slopeLrad = Math.Atan(deltyL / widthl);
            Double slopeRrad = Math.Atan(deltyR / widthr);
            // m_IsInterruppted, set by IsInterruppted, selects the branch. In both branches
            // createslope only becomes true when both sides have segments.
            if (localassemblydata.m_lPointList_L.Count > 0 && localassemblydata.m_lPointList_R.Count > 0 && !localassemblydata.m_IsInterruppted)
            {
                sl = Math.Abs(Math.Tan(slopeLrad) * 100) * Math.Sign(deltyL);
                sr = Math.Abs(Math.Tan(slopeRrad) * 100) * Math.Sign(deltyR);
                createslope = true;
            }
            else
            {
                Boolean link = false;
                Boolean recht = false;
                if (localassemblydata.m_lPointList_L.Count > 0)
                {
                    sl = Math.Abs(Math.Tan(Math.Atan(slopeLrad)) * 100) * Math.Sign(deltyL);
                    link = true;
                }
                if (localassemblydata.m_lPointList_R.Count > 0)
                {
                    sr = Math.Abs(Math.Tan(Math.Atan(slopeRrad)) * 100) * Math.Sign(deltyR);
                    recht = true;
                }
                if (link)
                {
                    if (recht)
                    {
                        createslope = true;
                    }
                }
            }
        }
        // When the alignment reports superelevation at the station, its slopes replace those from
        // the assembly, and the entry is created even if the assembly gave none. If the call
        // throws, the assembly values are kept.
        try
        {
            sr = alignorigin.GetCrossSlopeAtStation(st, SuperelevationCrossSegmentType.Right, true) * 100;
            sl = alignorigin.GetCrossSlopeAtStation(st, SuperelevationCrossSegmentType.Left, true) * 100;
            createslope = true;
        }
        catch { };
        if (createslope)
        {
            CreateSlopeList.Add(new CreateSlope(st, sr, sl, elevation, widthl, widthr));
        }
    }
    /// <summary>
    /// A station within 0.001 of an existing one is ignored, a station between two neighbours is
    /// inserted between them, and anything else is appended. With entries at 100 and 120, a station
    /// of 110 goes between them, while 90 goes to the end because only gaps between neighbours are
    /// searched.
    /// </summary>
    public void AddSlopeList(Double st, Double sr, Double sl, Double elevation, Double bl, Double br)
    {
        foreach (CreateSlope cs in CreateSlopeList)
        {
            if (Math.Abs(st - cs.Station) < 0.001)
            {
                return;
            }
        }
        for (Int32 i = 0; i < CreateSlopeList.Count - 1; i++)
        {
            CreateSlope cs = CreateSlopeList[i];
            CreateSlope css = CreateSlopeList[i + 1];
            if (st > cs.Station && st < css.Station)
            {
                CreateSlopeList.Insert(i + 1, new CreateSlope(st, sr, sl, elevation, bl, br));
                return;
            }
        }
        CreateSlopeList.Add(new CreateSlope(st, sr, sl, elevation, bl, br));
    }

    // Koordinaten, die auf derselben Geraden liegen, vereinigen
    private void TestEqualPoint(List<Point2d[]> pointlist)
    {
        // Removes later copies of a segment whose four points all lie within 0.001 of an earlier
        // one, so each element must hold at least four points. After each removal the scan starts
        // over, because the indices after the removed element have shifted.
        Boolean end = true;
        while (end)
        {
            end = false;
            if (pointlist.Count > 1)
            {
                for (Int32 i = 0; i < pointlist.Count - 1; i++)
                {
                    for (Int32 j = i + 1; j < pointlist.Count; j++)
                    {
                        Point2d p0i = pointlist[i][0];
                        Point2d p1i = pointlist[i][1];
                        Point2d p2i = pointlist[i][2];
                        Point2d p3i = pointlist[i][3];
                        Point2d p0j = pointlist[j][0];
                        Point2d p1j = pointlist[j][1];
                        Point2d p2j = pointlist[j][2];
                        Point2d p3j = pointlist[j][3];
                        if (p0i.GetDistanceTo(p0j) < 0.001 && p1i.GetDistanceTo(p1j) < 0.001 && p2i.GetDistanceTo(p2j) < 0.001 && p3i.GetDistanceTo(p3j) < 0.001)
                        {
                            pointlist.RemoveAt(j);
                            end = true;
                            break;
                        }
                    }
                    if (end)
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Joins two segments when their direction angles differ by less than 0.001 and the first ends
    /// where the second starts. For example, (0, 0)-(1, -0.02) and (1, -0.02)-(2, -0.04) become (0,
    /// 0)-(2, -0.04). The new end point is written into the array held by the list, so the caller
    /// sees the merge.
    /// </summary>
    private void TestEqualSlope(List<Point2d[]> pointlist)
    {
        Boolean end = true;
        while (end)
        {
            end = false;
            if (pointlist.Count > 1)
            {
                for (Int32 i = 0; i < pointlist.Count - 1; i++)
                {
                    Double winkeli = pointlist[i][0].GetVectorTo(pointlist[i][1]).Angle;
                    for (Int32 j = i + 1; j < pointlist.Count; j++)
                    {
                        Double winkelj = pointlist[j][0].GetVectorTo(pointlist[j][1]).Angle;
                        if ((Math.Abs(winkeli - winkelj) < 0.001) && (pointlist[i][1].GetDistanceTo(pointlist[j][0]) < 0.001))
                        {
                            pointlist[i][1] = pointlist[j][1];
                            //Der Endpunkt wird gelöscht, weil sich die Strecke nun bis zum Endpunkt zieht
                            pointlist.RemoveAt(j);
                            end = true;
                            break;
                        }
                    }
                    if (end)
                    {
                        break;
                    }
                }
            }
        }
    }    

    #region Hilfsfunktionen

    /// <summary>
    /// Scans model space for alignments whose names begin with Settingname and returns Settingname
    /// with the next number. Existing X (2) and X (5) give X (6); no such alignment gives X (1). It
    /// reads through OriginTransaction, so GoWork must have started it.
    /// </summary>
    public String GetNextNameMittelinsel(String Settingname)
    {
        String namepre = Settingname;
        Int32 iMax = 0;
        Autodesk.AutoCAD.DatabaseServices.Database db =
                 Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
        BlockTable bt =
                (BlockTable)db.TransactionManager.GetObject(db.BlockTableId, OpenMode.ForRead, false);
        BlockTableRecord btr = OriginTransaction.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;

        String altername = "";
        foreach (ObjectId objId in btr)
        {
            Autodesk.AutoCAD.DatabaseServices.Entity entity = OriginTransaction.GetObject(objId, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Entity;
            Type t = entity.GetType();
            try
            {
                // Only objects whose runtime type name is exactly Alignment count, and the try
                // keeps one unreadable object from stopping the scan.
                if (t.Name.Equals("Alignment"))
                {
                    altername = ((Alignment)entity).Name;
                    GetiMax(altername, Settingname, ref iMax);
                }
            }
            catch { }
        }
        iMax++;
        return namepre + " (" + Convert.ToString(iMax) + ")";
    }
    /// <summary>
    /// Raises iMax to the number between the parentheses after Settingname in sName. Names that do
    /// not start with Settingname, lack a closing parenthesis or hold text that is not a number
    /// leave iMax unchanged, because those exceptions are caught.
    /// </summary>
    private void GetiMax(String sName, String Settingname, ref Int32 iMax)
    {
        Int32 j = iMax;
        try
        {
            if (sName.IndexOf(Settingname) == 0)
            {
                Int32 i;
                String substring = sName.Substring(Settingname.Length);
                if ((i = substring.IndexOf("(")) >= 0)
                {
                    Int32 ii = substring.IndexOf(")");
                    String iii = substring.Substring(i + 1, ii - i - 1);
                    try
                    {
                        j = Math.Max(j, Convert.ToInt32(iii));
                    }
                    catch { }
                }
            }
        }
        catch { }
        iMax = j;
    }
    // Testet ob der Überweg überhaupt im Bereich der Region liegt
    private Boolean TestUeberweg()
    {
        // The crossing must lie inside the island length centred on the chosen station, using
        // InsellaengeGerade for straight islands and Insellaenge otherwise. At station 250 with a
        // length of 20, the island spans 240 to 260: a crossing from 248 to 252 passes, and one
        // from 238 to 242 fails.
        if (SettingsData.Gerade)
        {
            if (SettingsData.ActStationAsDouble - SettingsData.InsellaengeGerade / 2 > StartStationUebergang)
                return false;
            if (SettingsData.ActStationAsDouble + SettingsData.InsellaengeGerade / 2 < EndStationUebergang)
                return false;
        }
        else
        {
            if (SettingsData.ActStationAsDouble - SettingsData.Insellaenge / 2 > StartStationUebergang)
                return false;
            if (SettingsData.ActStationAsDouble + SettingsData.Insellaenge / 2 < EndStationUebergang)
                return false;
        }
        return true;
    }
    // Kopiere die Surface-Targets der Ursprungsregion in die neue Region
    public void CopySurfaceTargets(BaselineRegion oBaselineRegionOrigin, BaselineRegion oBaselineRegion, String sDirection, SubassemblyLogicalNameType eType, Boolean all = false)
    {
        // For each origin target of type eType whose group name contains sDirection, the ids are
        // appended to matching targets of the new region and written back with SetTargets. Group
        // names are upper-cased before the search, so sDirection must be upper case, and an empty
        // sDirection matches every group. Without all, only the first matching target of the new
        // region receives the ids.
        var enumerator = oBaselineRegionOrigin.GetTargets().GetEnumerator();
        while (enumerator.MoveNext())
        {
            SubassemblyTargetInfo targetl = (SubassemblyTargetInfo)enumerator.Current;
            if (targetl is not null)
            {
                if (targetl.TargetType.Equals(eType))
                {
                    if (targetl.AssemblyGroupName.ToUpper().IndexOf(sDirection) >= 0 || sDirection.Equals(String.Empty))
                    {
                        SubassemblyTargetInfoCollection coll = oBaselineRegion.GetTargets();
                        var enumerator2 = coll.GetEnumerator();
                        while (enumerator2.MoveNext())
                        {
                            SubassemblyTargetInfo subl = (SubassemblyTargetInfo)enumerator2.Current;
                            if (subl is not null)
                            {
                                if (subl.TargetType.Equals(eType))
                                {
                                    if (subl.AssemblyGroupName.ToUpper().IndexOf(sDirection) >= 0 || sDirection.Equals(String.Empty))
                                    {
                                        ObjectIdCollection lista = subl.TargetIds;
                                        foreach (ObjectId oi in targetl.TargetIds)
                                        {
                                            lista.Add(oi);
                                        }
                                        subl.TargetIds = lista;
                                        oBaselineRegion.SetTargets(coll);
                                        if (!all)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    // Weitere Targets
    public static void AddTargets_Breite(BaselineRegion oBaselineRegion, String sDirection, Alignment oAlignment, Profile oProfile)
    {
        // Width targets named TARGETHA, BF or WIDTH get the alignment in every assembly group.
        // Elevation targets named TARGETVA or NF, or containing ELEVATION, get the profile only in
        // groups whose name contains sDirection. Names are compared case-insensitively, a target
        // with more than one id is switched to HonorEachTarget, and SetTargets runs once, only if
        // something changed.
        if (oBaselineRegion == null)
        {
            return;
        }

        SubassemblyTargetInfoCollection coll = oBaselineRegion.GetTargets();
        var enumerator = coll.GetEnumerator();
        Boolean change = false;
        while (enumerator.MoveNext())
        {
            SubassemblyTargetInfo sub = (SubassemblyTargetInfo)enumerator.Current;
            ObjectIdCollection list = sub.TargetIds;
            //für größere Änderungsmöglichkeiten ist dies etwas anders vorgesehen.
            if (oAlignment is not null)
            {
                if (sub.LogicalName.ToUpper().Equals("TARGETHA") || sub.LogicalName.ToUpper().Equals("BF") || sub.LogicalName.ToUpper().Equals("WIDTH"))
                {
                    list.Add(oAlignment.ObjectId);
                    sub.TargetIds = list;
                    if (sub.TargetIds.Count > 1)
                    {
                        sub.TargetToOption = SubassemblyTargetToOption.HonorEachTarget;
                    }
                    change = true;
                }
            }
            if (oProfile is not null)
            {
                if (sub.LogicalName.ToUpper().Equals("TARGETVA") || sub.LogicalName.ToUpper().Equals("NF") || sub.LogicalName.ToUpper().IndexOf("ELEVATION") >= 0)
                {
                    if (sub.AssemblyGroupName.ToUpper().IndexOf(sDirection.ToUpper()) >= 0)
                    {
                        list.Add(oProfile.ObjectId);
                        sub.TargetIds = list;
                        change = true;

                        if (sub.TargetIds.Count > 1)
                        {
                            sub.TargetToOption = SubassemblyTargetToOption.HonorEachTarget;
                        }
                    }
                }
            }
        }
        if (change)
        {
            oBaselineRegion.SetTargets(coll);
        }
    }
    // Kopiere die Targets der Ursprungsregion in die neue Region
    public void CopyTargetsAll(BaselineRegion oBaselineRegionOrigin, BaselineRegion oBaselineRegion)
    {
        // Unlike CopySurfaceTargets, this matches every target type and requires the exact same
        // group name. Every matching target of the new region receives the ids, and SetTargets is
        // written after each match.
        var enumerator = oBaselineRegionOrigin.GetTargets().GetEnumerator();
        while (enumerator.MoveNext())
        {
            SubassemblyTargetInfo targetl = (SubassemblyTargetInfo)enumerator.Current;
            SubassemblyLogicalNameType stype = targetl.TargetType;
            String groupname = targetl.AssemblyGroupName;
            SubassemblyTargetInfoCollection coll = oBaselineRegion.GetTargets();
            var enumerator2 = coll.GetEnumerator();
            while (enumerator2.MoveNext())
            {
                SubassemblyTargetInfo subl = (SubassemblyTargetInfo)enumerator2.Current;
                if (subl is not null)
                {
                    if (subl.TargetType.Equals(stype) && subl.AssemblyGroupName.Equals(groupname))
                    {
                        ObjectIdCollection lista = subl.TargetIds;
                        foreach (ObjectId oi in targetl.TargetIds)
                        {
                            lista.Add(oi);
                        }
                        subl.TargetIds = lista;
                        oBaselineRegion.SetTargets(coll);
                    }
                }
            }
        }
    }
    // Einstellungen für Frequenz der Autobaustation
    public void SetAppliedFrequency(BaselineRegion baselineregion)
    {
        // Tangents use Intervalle_Tangente, and every curve-related frequency uses
        // Intervalle_Bogen. All insertions at geometry, superelevation and offset-target points
        // are switched on, so every region created here is sampled the same way whatever the
        // original region's settings are.
        AppliedAssemblySetting setting = baselineregion.AppliedAssemblySetting;
        setting.FrequencyAlongTangents = SettingsData.Intervalle_Tangente;
        setting.FrequencyAlongTargetCurves = SettingsData.Intervalle_Bogen;
        setting.FrequencyAlongCurves = SettingsData.Intervalle_Bogen;
        setting.FrequencyAlongProfileCurves = SettingsData.Intervalle_Bogen;
        setting.FrequencyAlongSpirals = SettingsData.Intervalle_Bogen;
        setting.MODAlongCurves = SettingsData.Intervalle_Bogen;
        setting.MODAlongTargetCurves = SettingsData.Intervalle_Bogen;
        setting.AppliedAtSuperelevationCriticalPoints = true;
        setting.AppliedAtProfileGeometryPoints = true;
        setting.AppliedAdjacentToOffsetTargetStartEnd = true;
        setting.AppliedAtHorizontalGeometryPoints = true;
        setting.AppliedAtOffsetTargetGeometryPoints = true;
        setting.AppliedAtProfileHighLowPoints = true;
        setting.AppliedAtSuperelevationCriticalPoints = true;
        setting.CorridorAlongCurvesOption = CorridorAlongCurveOption.AtStationAndOneHalfTangentLengthPastCurve;
        setting.TargetCurveOption = CorridorAlongOffsetTargetCurveOption.UseOffsetTargetFrequencyAlong;
    }
    public void DeleteAlignment(Alignment oAlignment)
    {
        // Only queues the name; the alignment is removed later when GoWork passes
        // _listdeletealignments to Civil3DFunctions.DeleteAllAlignments. Null is ignored.
        if (oAlignment is not null)
        {
            _listdeletealignments.Add(oAlignment.Name);
        }
    }

    #endregion

    #region Berechnungen

    // Definiert den Übergang
    protected Boolean DefineUebergang()
    {
        // A crossing with a width that is not centred takes its station from
        // UebergangPickAsDouble, snapped to the original alignment by GetNearestPointPickelement.
        // Otherwise it sits at the chosen island station. Half of Querungsbreite on each side
        // gives the end stations (a crossing at 250 with a width of 4 spans 248 to 252), and the
        // end points lie on the original baseline at offset 0.
        Point3d point = Point3d.Origin;
        Double USP = 0;
        if (SettingsData.IsUeberweg && SettingsData.Querungsbreite > 0 && !SettingsData.IsCentrally)
        {
            point = OriginAlignment.GetPointAtDist(SettingsData.UebergangPickAsDouble - OriginAlignment.StartingStation);
            GetNearestPointPickelement(point, ref USP, ref m_oUebergangPoint);
        }
        else
        {
            point = OriginPickPoint;
            USP = SettingsData.ActStationAsDouble;
            m_oUebergangPoint = point;
        }
        Double dwidth = SettingsData.Querungsbreite / 2;
        if (!SettingsData.IsUeberweg)
            dwidth = 0;
        StartStationUebergang = USP - dwidth;
        _uebergangstartpoint = OriginBaseline.StationOffsetElevationToXYZ(new Point3d(StartStationUebergang, 0, 0));

        EndStationUebergang = USP + dwidth;
        _uebergangendpoint = OriginBaseline.StationOffsetElevationToXYZ(new Point3d(EndStationUebergang, 0, 0));
        return true;
    }
    // Erzeugt die Profile für den Überweg
    protected void MakeUebergang()
    {
        // Builds the crossing: optional ramp baselines for lowered kerbs on the island axes, one
        // profile that is flat before the crossing, slopes across it and is flat after it, and a
        // crossing baseline for each side the island type has.
        if (!SettingsData.IsUeberweg || SettingsData.Querungsbreite <= 0)
        {
            return;
        }

        Double offset = 0;

        Double s = 0;
        Double e = 0;
        Double st = 0;
        Double el = 0;
        Point3d sl = Point3d.Origin;
        Point3d sr = Point3d.Origin;
        Point3d il = Point3d.Origin;
        Point3d ir = Point3d.Origin;
        // The crossing ends are projected, perpendicular to the original baseline, onto
        // m_oAlignment_L and m_oAlignment_R, which the island steps must have created before this
        // runs.
        GetIntersectionPoints(OriginAlignment, m_oAlignment_L, _uebergangstartpoint, ref sl);
        GetIntersectionPoints(OriginAlignment, m_oAlignment_R, _uebergangstartpoint, ref sr);
        GetIntersectionPoints(OriginAlignment, m_oAlignment_L, _uebergangendpoint, ref il);
        GetIntersectionPoints(OriginAlignment, m_oAlignment_R, _uebergangendpoint, ref ir);
        // changecorridor and changecorridor2 record which ramps were built. Each one switches one
        // crossing region below from the plain island axis to a raised offset axis.
        Boolean changecorridor = false;
        Boolean changecorridor2 = false;

        // ggf. für die Querungshilfe der Bordstein etc. 
        if (SettingsData.ISBordsteinabgesenkt && !SettingsData.NameBordsteinabgesenkt_links.Equals(Properties.Resources.keinQuerschnitt) && SettingsData.BreiteBordsteinabgesenkt > 0.0001)
        {
            // A ramp needs the lowered-kerb option, a section other than the no-section entry and
            // a width above 0.0001. Its region spans the stations where the two crossing ends meet
            // that axis.
            changecorridor = true;
            Baseline tempbaseline = OriginCorridor.Baselines.Add(SettingsData.InselName + Properties.Resources._Basislinie_RampeBordstein_rechts, m_oAlignment_R.Name, m_oProfile_GradienteR.Name);
            m_oAlignment_R.StationOffset(sr.X, sr.Y, ref s, ref offset);
            m_oAlignment_R.StationOffset(ir.X, ir.Y, ref e, ref offset);
            BaselineRegion tempregion = tempbaseline.BaselineRegions.Add(SettingsData.InselName + Properties.Resources._Bereich_RampeBordstein_rechts, SettingsData.NameBordsteinabgesenkt_links, s, e);
            SetAppliedFrequency(tempregion);
        }
        if (SettingsData.ISBordsteinabgesenkt && !SettingsData.NameBordsteinabgesenkt_rechts.Equals(Properties.Resources.keinQuerschnitt) && SettingsData.BreiteBordsteinabgesenkt > 0.0001)
        {
            changecorridor2 = true;
            Baseline tempbaseline = OriginCorridor.Baselines.Add(SettingsData.InselName + Properties.Resources._Basislinie_RampeBordstein_links, m_oAlignment_L.Name, m_oProfile_GradienteL.Name);
            m_oAlignment_L.StationOffset(sl.X, sl.Y, ref s, ref offset);
            m_oAlignment_L.StationOffset(il.X, il.Y, ref e, ref offset);
            BaselineRegion tempregion = tempbaseline.BaselineRegions.Add(SettingsData.InselName + Properties.Resources._Bereich_RampeBordstein_links, SettingsData.NameBordsteinabgesenkt_rechts, s, e);
            SetAppliedFrequency(tempregion);
        }
        Alignment align = OriginAlignment;
        // For a one-sided oval with lowered kerbs, the crossing runs along the one-sided offset
        // axis, when one was created, instead of the original alignment.
        if (SettingsData.ISBordsteinabgesenkt)
        {
            // Only one-sided ovals that got an offset axis in CreateInsel use it; every other case
            // keeps the original alignment.
            if ((SettingsData.InselTyp.Equals(Properties.Resources.ovalrechts) || SettingsData.InselTyp.Equals(Properties.Resources.ovallinks)) && AchseVersatzeinseitig is not null)
            {
                align = AchseVersatzeinseitig;
            }
        }
        // Profil anlegen
        ObjectId id = Profile.CreateByLayout(SettingsData.InselName + Properties.Resources._Gradiente_Übergang, CivilApplication.ActiveDocument,
                                                         align.Name, SettingsData.ProfileLayer, SettingsData.ProfileStyle, SettingsData.ProfileLabelStyle);

        m_oProfile_U = OriginTransaction.GetObject(id, OpenMode.ForWrite) as Profile;
        DeleteIsland.Create_Extenteddata(m_oProfile_U.ObjectId, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
        Double x1 = 0, y1 = 0;

        // x1 and y1 here hold stations of the crossing ends on the original alignment, not
        // coordinates. They become the break stations of the crossing profile.
        OriginAlignment.StationOffset(_uebergangstartpoint.X, _uebergangstartpoint.Y, ref x1, ref offset);
        OriginAlignment.StationOffset(_uebergangendpoint.X, _uebergangendpoint.Y, ref y1, ref offset);

        Double elevation1 = 0, elevation2 = 0, elevation3 = 0, elevation4 = 0;
        // Without IsTelnerioProfil, the crossing ends take their elevations from the gradient
        // profiles of the two island axes. With it, all four values come from the original
        // profile, so both sides get the same elevations.
        if (!SettingsData.IsTelnerioProfil)
        {
            m_oAlignment_L.StationOffset(sl.X, sl.Y, ref s, ref offset);
            m_oAlignment_L.StationOffset(il.X, il.Y, ref e, ref offset);
            elevation1 = m_oProfile_GradienteL.ElevationAt(s);
            elevation2 = m_oProfile_GradienteL.ElevationAt(e);
            m_oAlignment_R.StationOffset(sr.X, sr.Y, ref st, ref offset);
            m_oAlignment_R.StationOffset(ir.X, ir.Y, ref el, ref offset);
            elevation3 = m_oProfile_GradienteR.ElevationAt(st);
            elevation4 = m_oProfile_GradienteR.ElevationAt(el);
        }
        else
        {
            align.StationOffset(_uebergangstartpoint.X, _uebergangstartpoint.Y, ref s, ref offset);
            align.StationOffset(_uebergangendpoint.X, _uebergangendpoint.Y, ref e, ref offset);
            elevation3 = OriginProfile.ElevationAt(s);
            elevation4 = OriginProfile.ElevationAt(e);
            elevation1 = elevation3;
            elevation2 = elevation4;
        }
        // Every elevation is raised by HoehenversatzUeberweg, and the profile uses the mean of
        // left and right. With 100.20 on the left, 100.10 on the right and a rise of 0.12, the
        // crossing start lies at 100.27.
        elevation1 += SettingsData.HoehenversatzUeberweg;
        elevation2 += SettingsData.HoehenversatzUeberweg;
        elevation3 += SettingsData.HoehenversatzUeberweg;
        elevation4 += SettingsData.HoehenversatzUeberweg;
        // Three tangents span the whole axis: flat from its start to the crossing start, sloped
        // across the crossing, and flat from the crossing end to its end.
        m_oProfile_U.Entities.AddFixedTangent(new Point2d(align.StartingStation, (elevation1 + elevation3) / 2), new Point2d(x1, (elevation1 + elevation3) / 2));
        m_oProfile_U.Entities.AddFixedTangent(new Point2d(x1, (elevation1 + elevation3) / 2), new Point2d(y1, (elevation2 + elevation4) / 2));
        m_oProfile_U.Entities.AddFixedTangent(new Point2d(y1, (elevation2 + elevation4) / 2), new Point2d(align.EndingStation, (elevation2 + elevation4) / 2));
        // A right-only oval gets no left crossing baseline, and a left-only oval gets no right
        // one. Both sides reuse m_oBaseLine_U and m_oBaselineRegion_U, so afterwards these fields
        // hold the last ones created.
        if (!SettingsData.InselTyp.Equals(Properties.Resources.ovalrechts))
        {
            m_oBaseLine_U = OriginCorridor.Baselines.Add(SettingsData.InselName + Properties.Resources._Basislinie_Übergang_links, align.Name, m_oProfile_U.Name);
            align.StationOffset(_uebergangstartpoint.X, _uebergangstartpoint.Y, ref s, ref offset);
            align.StationOffset(_uebergangendpoint.X, _uebergangendpoint.Y, ref e, ref offset);
            m_oBaselineRegion_U = m_oBaseLine_U.BaselineRegions.Add(SettingsData.InselName + Properties.Resources._Bereich_Übergang_links, SettingsData.NameUebergangLinks, s, e);
            SetAppliedFrequency(m_oBaselineRegion_U);
            // With changecorridor set, the left crossing region targets an offset of the left
            // island axis by BreiteBordsteinabgesenkt, with a ProfilData profile raised by
            // HoehenversatzUeberweg. Otherwise it targets the left island axis and its gradient.
            // Both assembly groups receive the same targets.
            if (changecorridor)
            {
                ObjectId id1 = Alignment.CreateOffsetAlignment(SettingsData.InselName + Properties.Resources._Achse_Aufweitung_links_Höhenversatz, m_oAlignment_L.ObjectId, SettingsData.BreiteBordsteinabgesenkt, SettingsData.AlignmentStyleId);
                Alignment OffsetAlignment = OriginTransaction.GetObject(id1, OpenMode.ForWrite) as Alignment;
                DeleteIsland.Create_Extenteddata(id1, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
                Profile Offsetprofile = ProfilData(OriginTransaction, OffsetAlignment, SettingsData.InselName + Properties.Resources._Gradiente_Aufweitung_links_Höhenversatz, SettingsData.HoehenversatzUeberweg);
                DeleteIsland.Create_Extenteddata(Offsetprofile.ObjectId, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
                AddTargets_Breite(m_oBaselineRegion_U, Properties.Resources.LINKS, OffsetAlignment, Offsetprofile);
                AddTargets_Breite(m_oBaselineRegion_U, Properties.Resources.RECHTS, OffsetAlignment, Offsetprofile);
            }
            else
            {
                AddTargets_Breite(m_oBaselineRegion_U, Properties.Resources.LINKS, m_oAlignment_L, m_oProfile_GradienteL);
                AddTargets_Breite(m_oBaselineRegion_U, Properties.Resources.RECHTS, m_oAlignment_L, m_oProfile_GradienteL);
            }
        }
        if (!SettingsData.InselTyp.Equals(Properties.Resources.ovallinks))
        {
            m_oBaseLine_U = OriginCorridor.Baselines.Add(SettingsData.InselName + Properties.Resources._Basislinie_Übergang_rechts, align.Name, m_oProfile_U.Name);
            align.StationOffset(_uebergangstartpoint.X, _uebergangstartpoint.Y, ref s, ref offset);
            align.StationOffset(_uebergangendpoint.X, _uebergangendpoint.Y, ref e, ref offset);
            m_oBaselineRegion_U = m_oBaseLine_U.BaselineRegions.Add(SettingsData.InselName + Properties.Resources._Bereich_Übergang_rechts, SettingsData.NameUebergangRechts, s, e);
            SetAppliedFrequency(m_oBaselineRegion_U);
            if (changecorridor2)
            {
                // The right side mirrors this, with a negative offset from the right island axis.
                ObjectId id1 = Alignment.CreateOffsetAlignment(SettingsData.InselName + Properties.Resources._Achse_Aufweitung_rechts_Höhenversatz, m_oAlignment_R.ObjectId, -SettingsData.BreiteBordsteinabgesenkt, SettingsData.AlignmentStyleId);
                Alignment OffsetAlignment = OriginTransaction.GetObject(id1, OpenMode.ForWrite) as Alignment;
                DeleteIsland.Create_Extenteddata(id1, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
                Profile Offsetprofile = ProfilData(OriginTransaction, OffsetAlignment, SettingsData.InselName + Properties.Resources._Gradiente_Aufweitung_rechts_Höhenversatz, SettingsData.HoehenversatzUeberweg);
                DeleteIsland.Create_Extenteddata(Offsetprofile.ObjectId, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
                AddTargets_Breite(m_oBaselineRegion_U, Properties.Resources.LINKS, OffsetAlignment, Offsetprofile);
                AddTargets_Breite(m_oBaselineRegion_U, Properties.Resources.RECHTS, OffsetAlignment, Offsetprofile);
            }
            else
            {
                AddTargets_Breite(m_oBaselineRegion_U, Properties.Resources.LINKS, m_oAlignment_R, m_oProfile_GradienteR);
                AddTargets_Breite(m_oBaselineRegion_U, Properties.Resources.RECHTS, m_oAlignment_R, m_oProfile_GradienteR);
            }
        }
    }
    // Erstellt die Querungshilfe  (3D/2D)
    public void MakeBordstein()
    {
        // Kerbs at the crossing are built only when there is a crossing, the kerb option is on and
        // a section other than the no-section entry is chosen.
        if (!SettingsData.IsUeberweg || !SettingsData.ISBordsteinUebergang || SettingsData.NameBordsteinUebergang.Equals(Properties.Resources.keinQuerschnitt))
        {
            return;
        }
        // Schnittpunkte mit der Mittelachse finden
        Point3d sl = _uebergangstartpoint;
        Point3d sr = _uebergangstartpoint;
        Point3d il = _uebergangendpoint;
        Point3d ir = _uebergangendpoint;
        GetIntersectionPoints(OriginAlignment, m_oAlignment_L, _uebergangstartpoint, ref sl);
        GetIntersectionPoints(OriginAlignment, m_oAlignment_R, _uebergangstartpoint, ref sr);
        GetIntersectionPoints(OriginAlignment, m_oAlignment_L, _uebergangendpoint, ref il);
        GetIntersectionPoints(OriginAlignment, m_oAlignment_R, _uebergangendpoint, ref ir);
        // Alignment rechts, Profil rechts
        ObjectId id2 = Alignment.Create(m_doc, SettingsData.InselName + Properties.Resources._Achse_Bordstein_rechts, ObjectId.Null, SettingsData.AlignmentLayerId, SettingsData.AlignmentStyleId, SettingsData.AlignmentLabelStyleId);
        Alignment alignment2 = OriginTransaction.GetObject(id2, OpenMode.ForWrite) as Alignment;
        DeleteIsland.Create_Extenteddata(id2, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
        Point3d lpoint = Point3d.Origin;
        Point3d rpoint = Point3d.Origin;
        Double x2 = 0, x1 = 0;
        Double y2 = 0, y1 = 0;
        Double z = 0;
        m_oAlignment_L.StationOffset(sl.X, sl.Y, ref x2, ref x1);
        m_oAlignment_L.PointLocation(x2, 0, ref y2, ref y1);
        lpoint = new Point3d(y2, y1, sl.Z);
        m_oAlignment_R.StationOffset(sr.X, sr.Y, ref x2, ref x1);
        m_oAlignment_R.PointLocation(x2, 0, ref y2, ref y1);
        rpoint = new Point3d(y2, y1, sr.Z);
        Point3d centerpoint = new Point3d((lpoint.X + rpoint.X) / 2, (lpoint.Y + rpoint.Y) / 2, (lpoint.Z + rpoint.Z) / 2);
        AlignmentLine l1 = alignment2.Entities.AddFixedLine(0, rpoint, centerpoint);
        l1 = alignment2.Entities.AddFixedLine(l1.EntityId, centerpoint, lpoint);
        // z is the middle of the kerb alignment, where the two profile tangents meet.
        z = alignment2.Length / 2;
        ObjectId profileid = Profile.CreateByLayout(SettingsData.InselName + Properties.Resources._Gradiente_Bordstein_rechts, id2, SettingsData.ProfileLayerId, SettingsData.ProfileStyleId, SettingsData.ProfileLabelStyleId);
        Profile profile2 = OriginTransaction.GetObject(profileid, OpenMode.ForWrite) as Profile;
        DeleteIsland.Create_Extenteddata(profileid, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
        // The kerb profile runs from the start elevation of m_oProfile_A to its end elevation, so
        // CreateInsel must have built m_oProfile_A before this runs. The middle elevation is the
        // mean of the two, or with IsTelnerioProfil the original profile at the crossing start's
        // station.
        Double elevation = m_oProfile_A.ElevationAt(0);
        Double elevation1 = m_oProfile_A.ElevationAt(m_oProfile_A.EndingStation);
        Double elevation2 = 0;
        if (!SettingsData.IsTelnerioProfil)
        {
            elevation2 = (elevation + elevation1) / 2;
        }
        else
        {
            x2 = 0;
            Point3d pos = Point3d.Origin;

            GetNearestPointPickelement(_uebergangstartpoint, ref x2, ref pos);
            elevation2 = OriginProfile.ElevationAt(x2);
        }
        profile2.Entities.AddFixedTangent(new Point2d(0, elevation), new Point2d(z, elevation2));
        profile2.Entities.AddFixedTangent(new Point2d(z, elevation2), new Point2d(alignment2.Length, elevation1));
        Baseline baseline = OriginCorridor.Baselines.Add(SettingsData.InselName + Properties.Resources._Basislinie_Bordstein_rechts, id2, profileid);
        // The region covers only the stations that the baseline and the alignment share.
        Double st = Math.Max(baseline.StartStation, alignment2.StartingStation);
        Double e = Math.Min(baseline.EndStation, alignment2.EndingStation);
        BaselineRegion oBaselineRegion = baseline.BaselineRegions.Add(SettingsData.InselName + Properties.Resources._Bereich_Bordstein_rechts, SettingsData.NameBordsteinUebergang, st, e);
        SetAppliedFrequency(oBaselineRegion);
        // The second kerb crosses at the crossing end and runs from the left axis to the right
        // one. Its profile starts at the end elevation of m_oProfile_E and ends at its start
        // elevation.
        id2 = Alignment.Create(m_doc, SettingsData.InselName + Properties.Resources._Achse_Bordstein_links, ObjectId.Null, SettingsData.AlignmentLayerId, SettingsData.AlignmentStyleId, SettingsData.AlignmentLabelStyleId);
        alignment2 = OriginTransaction.GetObject(id2, OpenMode.ForWrite) as Alignment;
        DeleteIsland.Create_Extenteddata(id2, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
        m_oAlignment_L.StationOffset(il.X, il.Y, ref x2, ref x1);
        m_oAlignment_L.PointLocation(x2, 0, ref y2, ref y1);
        lpoint = new Point3d(y2, y1, il.Z);
        m_oAlignment_R.StationOffset(ir.X, ir.Y, ref x2, ref x1);
        m_oAlignment_R.PointLocation(x2, 0, ref y2, ref y1);
        rpoint = new Point3d(y2, y1, ir.Z);
        centerpoint = new Point3d((lpoint.X + rpoint.X) / 2, (lpoint.Y + rpoint.Y) / 2, (lpoint.Z + rpoint.Z) / 2);
        l1 = alignment2.Entities.AddFixedLine(0, lpoint, centerpoint);
        l1 = alignment2.Entities.AddFixedLine(l1.EntityId, centerpoint, rpoint);
        z = alignment2.Length / 2;
        profileid = Profile.CreateByLayout(SettingsData.InselName + Properties.Resources._Gradiente_Bordstein_links, id2, SettingsData.ProfileLayerId, SettingsData.ProfileStyleId, SettingsData.ProfileLabelStyleId);
        Profile profile3 = OriginTransaction.GetObject(profileid, OpenMode.ForWrite) as Profile;
        DeleteIsland.Create_Extenteddata(profileid, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
        elevation = m_oProfile_E.ElevationAt(m_oProfile_E.EndingStation);
        elevation1 = m_oProfile_E.ElevationAt(0);
        if (!SettingsData.IsTelnerioProfil)
        {
            elevation2 = (elevation + elevation1) / 2;
        }
        else
        {
            x2 = 0;
            Point3d pos = Point3d.Origin;
            GetNearestPointPickelement(_uebergangendpoint, ref x2, ref pos);
            elevation2 = OriginProfile.ElevationAt(x2);
        }
        profile3.Entities.AddFixedTangent(new Point2d(0, elevation), new Point2d(z, elevation2));
        profile3.Entities.AddFixedTangent(new Point2d(z, elevation2), new Point2d(alignment2.Length, elevation1));
        baseline = OriginCorridor.Baselines.Add(SettingsData.InselName + Properties.Resources._Basislinie_Bordstein_links, id2, profileid);
        st = Math.Max(baseline.StartStation, alignment2.StartingStation);
        e = Math.Min(baseline.EndStation, alignment2.EndingStation);
        oBaselineRegion = baseline.BaselineRegions.Add(SettingsData.InselName + Properties.Resources._Bereich_Bordstein_links, SettingsData.NameBordsteinUebergang, st, e);
        SetAppliedFrequency(oBaselineRegion);
    }

    // Kurve mit Gerade mit Kurve im Winkel einhalten
    public AlignmentCurve CreateArcLineArc(Boolean isstart, Boolean left, ref Int32 entityid, AlignmentEntity alignmententity, Point3d start, AlignmentEntity alignmententityAufweitung, Point3d end, Double radius, Alignment alignmentcurb)
    {
        // Joins start and end with an arc, a straight tangent and a reverse arc of the same
        // radius, attached after entityid on alignmentcurb. It returns null when the two arc
        // centres are closer than twice the radius, because then no tangent can cross between the
        // circles. entityid is left on the last entity so the caller can keep chaining.
        AlignmentCurve curve = null;
        Point3d lpoint = Point3d.Origin;
        Point3d rpoint = Point3d.Origin;

        Double aa1 = 0, aa2 = 0;

        Point3d p1 = Civil3DFunctions.GetIntersection(alignmententity, end, true);
        // Schnittpunkt am richtigen Alignment finden.
        Point3d p2 = Civil3DFunctions.GetIntersection(alignmententityAufweitung, start, true);
        // Jetzt noch den Mittelpunkt des Fillet-Radius finden
        Point3d p3 = Point3d.Origin;

        // On a line entity, the direction at each end is the CreateOrthoLine perpendicular on
        // whichever side lies nearer p2 or p1. On an arc it is the radial direction, outward or
        // inward, whichever differs less from the direction towards those points.
        if (alignmententity.EntityType.Equals(AlignmentEntityType.Line))
        {
            // Ist dann eine Gerade etc.
            Point3d pointcenterlinestart = Point3d.Origin;
            Point3d pointcenterlineend = Point3d.Origin;
            CreateOrthoLine(OriginAlignment, start, start, OriginBaseline, ref pointcenterlinestart, ref pointcenterlineend);
            Double inAngle = start.GetVectorTo(pointcenterlinestart).GetAngle2d();
            Double outAngle = start.GetVectorTo(pointcenterlineend).GetAngle2d();
            aa1 = inAngle;
            if (pointcenterlineend.Distance2dTo(p2) < pointcenterlinestart.Distance2dTo(p2))
            {
                aa1 = outAngle;
            }

            CreateOrthoLine(OriginAlignment, end, end, OriginBaseline, ref pointcenterlinestart, ref pointcenterlineend);
            inAngle = end.GetVectorTo(pointcenterlinestart).GetAngle2d();
            outAngle = end.GetVectorTo(pointcenterlineend).GetAngle2d();
            aa2 = inAngle;
            if (pointcenterlineend.Distance2dTo(p1) < pointcenterlinestart.Distance2dTo(p1))
            {
                aa2 = outAngle;
            }
        }
        else
        {
            Point2d pp = ((AlignmentArc)alignmententity).CenterPoint;
            Point3d alignmentcenter = new Point3d(pp.X, pp.Y, 0);
            Double ps = start.GetVectorTo(p2).GetAngle2d();
            Double pe = end.GetVectorTo(p1).GetAngle2d();
            aa1 = alignmentcenter.GetVectorTo(start).GetAngle2d();
            Double ad = Math.Abs(start.GetVectorTo(alignmentcenter).GetAngle2d() - ps);
            if (ad < Math.Abs(alignmentcenter.GetVectorTo(start).GetAngle2d() - ps))
            {
                aa1 = start.GetVectorTo(alignmentcenter).GetAngle2d();
            }
            aa2 = alignmentcenter.GetVectorTo(end).GetAngle2d();
            ad = Math.Abs(end.GetVectorTo(alignmentcenter).GetAngle2d() - pe);
            if (ad < Math.Abs(alignmentcenter.GetVectorTo(end).GetAngle2d() - pe))
            {
                aa2 = end.GetVectorTo(alignmentcenter).GetAngle2d();
            }
        }
        // lpoint and rpoint are the centres of the two arcs, p3 is their midpoint and d is their
        // distance.
        lpoint = new Point3d(start.X + Math.Cos(aa1) * radius, start.Y + Math.Sin(aa1) * radius, 0);
        rpoint = new Point3d(end.X + Math.Cos(aa2) * radius, end.Y + Math.Sin(aa2) * radius, 0);
        p3 = new Point3d((lpoint.X + rpoint.X) / 2, (lpoint.Y + rpoint.Y) / 2, 0);           //end
        Double d = lpoint.Distance2dTo(rpoint);
        Double d2 = d / 2;
        if ((d * d - 4 * radius * radius) < 0)
        {
            return null;
        }
        // b2 is half the length of the tangent between the circles, sqrt(d^2 - 4 r^2) / 2, and
        // deltaAngle is the angle at p3 between the centre line and that tangent. With radius 10
        // and d 30, b2 is about 11.18 and deltaAngle about 41.8 degrees.
        Double b2 = radius * Math.Sqrt(d * d - 4 * radius * radius) / (2 * radius);
        Double inAngle2 = p3.GetVectorTo(rpoint).GetAngle2d();
        Double deltaAngle = Math.Acos(b2 / d2);

        // Eigentliche Tangente
        if ((!left && isstart) || (left && !isstart))
        {
            // Rotating by deltaAngle to one side or the other picks one of the two crossing
            // tangents. A right start or a left end rotates clockwise; the other two cases rotate
            // counterclockwise.
            inAngle2 = inAngle2 - deltaAngle;
        }
        else
        {
            inAngle2 = inAngle2 + deltaAngle;
        }
        // tangent is the touch point on the circle around rpoint. center, despite its name, is the
        // touch point on the circle around lpoint; both lie b2 from p3, on opposite sides.
        Point3d tangent = new Point3d(p3.X + Math.Cos(inAngle2) * b2, p3.Y + Math.Sin(inAngle2) * b2, 0);
        Point3d center = new Point3d(p3.X + Math.Cos(inAngle2 + Math.PI) * b2, p3.Y + Math.Sin(inAngle2 + Math.PI) * b2, 0);
        // clockwise1 is true for a right start and a left end and false otherwise, and the closing
        // arc turns the opposite way.
        Boolean clockwise1 = true;

        if (left)
        {
            clockwise1 = false;
        }
        if (!isstart)
        {
            clockwise1 = !clockwise1;
        }
        Point3d cen = new Point3d((start.X + center.X) / 2, (start.Y + center.Y) / 2, 0);
        curve = alignmentcurb.Entities.AddFixedCurve(0, start, center, radius, clockwise1, false);
        AlignmentArc arccurve2 = alignmentcurb.Entities.AddFixedCurve(0, start, center, radius, !clockwise1, false);
        Point3d itp = Civil3DFunctions.GetIntersection(curve, cen, true);
        itp = Civil3DFunctions.GetIntersection(arccurve2, cen, true);
        itp = Civil3DFunctions.GetIntersection(alignmententity, cen, true);
        Int32 c = alignmentcurb.Entities.Count;
        alignmentcurb.Entities.RemoveAt(c - 1);
        alignmentcurb.Entities.RemoveAt(c - 2);
        // The final chain is an arc from start to the first touch point, a line between the touch
        // points and a reverse arc to end, each attached to the previous entity id.
        curve = alignmentcurb.Entities.AddFixedCurve(entityid, start, center, radius, clockwise1, false);
        entityid = curve.EntityId;
        curve = alignmentcurb.Entities.AddFixedLine(entityid, center, tangent);
        entityid = curve.EntityId;
        curve = alignmentcurb.Entities.AddFixedCurve(entityid, tangent, end, radius, !clockwise1, false);
        entityid = curve.EntityId;
        return curve;
    }


    // 2 Kurven mit anderen Vorgaben
    public Boolean CreateArcArc(Boolean left, Boolean isstart, ref Int32 entityid, Alignment alignment1, Point3d start, Alignment alignment2, Point3d end, Alignment alignmentcurve, ref Double solutionradius, ref Double solutionradius2)
    {
        // Joins start and end with two arcs meeting at a midpoint and reports their radii through
        // solutionradius and solutionradius2; the result is always true. Each arc is added only
        // when its chord to the midpoint is at most twice its radius, because a longer chord
        // cannot fit a circle of that radius.
        Double radiusleft = 0, radiusright = 0;
        AlignmentCurve curve = null;
        Point3d centerPoint = new Point3d((end.X + start.X) / 2, (end.Y + start.Y) / 2, 0);
        AlignmentEntity entity1 = Civil3DFunctions.GetClosestLine(alignment1, start);
        AlignmentEntity entity2 = Civil3DFunctions.GetClosestLine(alignment2, end);
        // Near an arc entity, the midpoint lies on the mean radius of the nearest entities of both
        // axes, at the mean angle around the first arc's centre. entity2 is cast to an arc here,
        // so the second axis must also have an arc near end.
        if (entity1.EntityType.Equals(AlignmentEntityType.Arc))
        {
            Point3d p1 = new Point3d(((AlignmentArc)entity1).CenterPoint.X,
                                         ((AlignmentArc)entity1).CenterPoint.Y,
                                         0);
            Double inAngle = p1.GetVectorTo(start).GetAngle2d();
            Double outAngle = p1.GetVectorTo(end).GetAngle2d();
            Double r = (((AlignmentArc)entity1).Radius + ((AlignmentArc)entity2).Radius) / 2;
            Double a = (inAngle + outAngle) / 2;
            // When the two angles lie on both sides of zero, those below a quarter turn are raised
            // by a full turn so the mean falls between them. For example, 350 and 10 degrees
            // average to 360, not 180.
            if (Math.Abs(inAngle - outAngle) > Math.PI)
            {
                if (outAngle < Math.PI / 2)
                {
                    outAngle += 2 * Math.PI;
                }
                if (inAngle < Math.PI / 2)
                {
                    inAngle += 2 * Math.PI;
                }
                a = (inAngle + outAngle) / 2;
            }
            centerPoint = new Point3d(p1.X + Math.Cos(a) * r, p1.Y + Math.Sin(a) * r, 0);

            // Each radius is measured by adding a trial arc from the direction GetTangentAngle
            // returns and removing it again, which leaves the alignment's entities as before.
            Vector3d direction = GetTangentAngle(alignment1, start, alignmentcurve.StartPoint, left, isstart, "1");
            curve = alignmentcurve.Entities.AddFixedCurve(start, direction, centerPoint);
            radiusleft = ((AlignmentArc)curve).Radius;
            alignmentcurve.Entities.RemoveAt(alignmentcurve.Entities.Count - 1);
            Vector3d direction2 = GetTangentAngle(alignment2, end, alignmentcurve.StartPoint, left, isstart, "2");
            curve = alignmentcurve.Entities.AddFixedCurve(centerPoint, end, direction2);
            radiusright = ((AlignmentArc)curve).Radius;
            alignmentcurve.Entities.RemoveAt(alignmentcurve.Entities.Count - 1);
        }
        else
        {
            // Near a line, the midpoint stays halfway between start and end. Both radii equal d /
            // 2 divided by the sine of the angle MathHelper.GetOpenAngle gives between the
            // midpoint and a point 10 units along the line direction; with d = 5 and 30 degrees,
            // the radius is 2.5 / 0.5 = 5.
            Double d = end.Distance2dTo(centerPoint);
            Double direction = Civil3DFunctions.GetDirectionFromPoint(entity1, new Point2d(start.X, start.Y), centerPoint);
            Point3d Vectoralignment = new Point3d(start.X + (Math.Cos(direction) * 10), start.Y + (Math.Sin(direction) * 10), 0);
            Double angle = MathHelper.GetOpenAngle(start, centerPoint, Vectoralignment);
            radiusright = radiusleft = (d / 2) / Math.Cos((Math.PI / 2) - angle);
        }

        // inCounterClockWise is false for a left start and a right end, and the second arc is
        // added with the opposite value.
        Boolean inCounterClockWise = true;
        if (left)
        {
            if (isstart)
            {
                inCounterClockWise = false;
            }
        }
        if (!left)
        {
            if (!isstart)
            {
                inCounterClockWise = false;
            }
        }
        if (start.Distance2dTo(centerPoint) <= radiusleft * 2)
        {
            curve = alignmentcurve.Entities.AddFixedCurve(entityid, start, centerPoint, radiusleft, inCounterClockWise, false);
            entityid = curve.EntityId;
        }
        if (end.Distance2dTo(centerPoint) <= radiusright * 2)
        {
            // The second radius is measured again from the first arc's direction at the midpoint,
            // so the second arc starts in the direction the first one ends.
            Vector3d direction1 = GetTangentAngle(alignmentcurve, centerPoint, alignmentcurve.StartPoint, left, isstart, "3");
            curve = alignmentcurve.Entities.AddFixedCurve(centerPoint, direction1, end);
            radiusright = ((AlignmentArc)curve).Radius;
            alignmentcurve.Entities.RemoveAt(alignmentcurve.Entities.Count - 1);
            curve = alignmentcurve.Entities.AddFixedCurve(entityid, centerPoint, end, radiusright, !inCounterClockWise, false);
            entityid = curve.EntityId;
        }
        //Ergebnisrückgabe
        solutionradius = radiusleft;
        solutionradius2 = radiusright;
        return true;
    }

    // 2 Kurven mit anderen Vorgaben (beidseitig)
    public Boolean CreateArcArc_beidseitig(Boolean left, Boolean isstart, ref Int32 entityid, Alignment alignment1, Point3d start, Alignment alignment2, Point3d end, Alignment alignmentcurve, ref Double solutionradius, ref Double solutionradius2)
    {
        // Follows CreateArcArc step for step. Only the direction for the second arc comes from
        // GetTangentAngle_beiseitig, whose temporary profile name has an extra part.
        Double radiusleft = 0, radiusright = 0;
        AlignmentCurve curve = null;
        Point3d centerPoint = new Point3d((end.X + start.X) / 2, (end.Y + start.Y) / 2, 0);
        AlignmentEntity entity1 = Civil3DFunctions.GetClosestLine(alignment1, start);
        AlignmentEntity entity2 = Civil3DFunctions.GetClosestLine(alignment2, end);
        if (entity1.EntityType.Equals(AlignmentEntityType.Arc))
        {
            Point3d p1 = new Point3d(((AlignmentArc)entity1).CenterPoint.X,
                                         ((AlignmentArc)entity1).CenterPoint.Y,
                                         0);
            Double inAngle = p1.GetVectorTo(start).GetAngle2d();
            Double outAngle = p1.GetVectorTo(end).GetAngle2d();
            Double r = (((AlignmentArc)entity1).Radius + ((AlignmentArc)entity2).Radius) / 2;
            Double a = (inAngle + outAngle) / 2;
            if (Math.Abs(inAngle - outAngle) > Math.PI)
            {
                if (outAngle < Math.PI / 2)
                {
                    outAngle += 2 * Math.PI;
                }
                if (inAngle < Math.PI / 2)
                {
                    inAngle += 2 * Math.PI;
                }
                a = (inAngle + outAngle) / 2;
            }
            centerPoint = new Point3d(p1.X + Math.Cos(a) * r, p1.Y + Math.Sin(a) * r, 0);

            Vector3d direction = GetTangentAngle(alignment1, start, alignmentcurve.StartPoint, left, isstart, "1");
            curve = alignmentcurve.Entities.AddFixedCurve(start, direction, centerPoint);
            radiusleft = ((AlignmentArc)curve).Radius;
            alignmentcurve.Entities.RemoveAt(alignmentcurve.Entities.Count - 1);
            Vector3d direction2 = GetTangentAngle(alignment2, end, alignmentcurve.StartPoint, left, isstart, "2");
            curve = alignmentcurve.Entities.AddFixedCurve(centerPoint, end, direction2);
            radiusright = ((AlignmentArc)curve).Radius;
            alignmentcurve.Entities.RemoveAt(alignmentcurve.Entities.Count - 1);
        }
        else
        {
            Double d = end.Distance2dTo(centerPoint);
            Double direction = Civil3DFunctions.GetDirectionFromPoint(entity1, new Point2d(start.X, start.Y), centerPoint);
            Point3d Vectoralignment = new Point3d(start.X + (Math.Cos(direction) * 10), start.Y + (Math.Sin(direction) * 10), 0);
            Double angle = MathHelper.GetOpenAngle(start, centerPoint, Vectoralignment);
            radiusright = radiusleft = (d / 2) / Math.Cos((Math.PI / 2) - angle);
        }

        Boolean inCounterClockWise = true;
        if (left)
        {
            if (isstart)
            {
                inCounterClockWise = false;
            }
        }
        if (!left)
        {
            if (!isstart)
            {
                inCounterClockWise = false;
            }
        }
        if (start.Distance2dTo(centerPoint) <= radiusleft * 2)
        {
            curve = alignmentcurve.Entities.AddFixedCurve(entityid, start, centerPoint, radiusleft, inCounterClockWise, false);
            entityid = curve.EntityId;
        }
        if (end.Distance2dTo(centerPoint) <= radiusright * 2)
        {
            Vector3d direction1 = GetTangentAngle_beiseitig(alignmentcurve, centerPoint, alignmentcurve.StartPoint, left, isstart, "3");
            curve = alignmentcurve.Entities.AddFixedCurve(centerPoint, direction1, end);
            radiusright = ((AlignmentArc)curve).Radius;
            alignmentcurve.Entities.RemoveAt(alignmentcurve.Entities.Count - 1);
            curve = alignmentcurve.Entities.AddFixedCurve(entityid, centerPoint, end, radiusright, !inCounterClockWise, false);
            entityid = curve.EntityId;
        }
        //Ergebnisrückgabe
        solutionradius = radiusleft;
        solutionradius2 = radiusright;
        return true;
    }


    protected Boolean CreateOrthoLine(Alignment alignment, Point3d centerpoint, Point3d point, Baseline baseline, ref Point3d start, ref Point3d end)
    {
        Double station = 0;
        Point3d newpoint = Point3d.Origin;
        Civil3DFunctions.GetNearestPointOnAligment(alignment, centerpoint, ref station, ref newpoint);
        Vector3d direction = baseline.GetDirectionAtStation(station);
        Double inAngle = new Point3d(0, 0, 0).GetVectorTo(new Point3d(direction.X, direction.Y, 0)).GetAngle2d();
        start = new Point3d(point.X + (Math.Cos(inAngle + (Math.PI / 2)) * 100), point.Y + (Math.Sin(inAngle + (Math.PI / 2)) * 100), 0);
        end = new Point3d(point.X + (Math.Cos(inAngle - (Math.PI / 2)) * 100), point.Y + (Math.Sin(inAngle - (Math.PI / 2)) * 100), 0);
        return true;
    }

    // Sucht den normalen Vektor an das entsprechende Alignment
    protected Vector3d GetTangentAngle(Alignment alignment, Point3d point, Point3d targetpoint, Boolean left, Boolean istart, String textn)
    {
        // Reads the alignment direction through a temporary profile and corridor baseline, then
        // removes the baseline by index, which assumes it was appended last. The profile stays in
        // the drawing, named after the island, side, start or end and textn. The returned vector
        // points away from targetpoint: if the point 100 ahead is nearer to it, the direction is
        // reversed.
        Double station = 0;
        Point3d newpoint = Point3d.Origin;
        Vector3d direction = new Vector3d(1, 0, 0);
        String startorend = "start";
        if (istart == false)
        {
            startorend = "ende";
        }
        String lor = Properties.Resources.LINKS;
        if (left == false)
        {
            lor = Properties.Resources.RECHTS;
        }
        Civil3DFunctions.GetNearestPointOnAligment(alignment, point, ref station, ref newpoint);
        // Ein Profil anlegen
        String name = SettingsData.InselName + "_Gradiente_$$$" + lor + startorend + textn;
        ObjectId profileid = Profile.CreateByLayout(name, alignment.ObjectId, SettingsData.ProfileLayerId, SettingsData.ProfileStyleId, SettingsData.ProfileLabelStyleId);
        Profile profile = OriginTransaction.GetObject(profileid, OpenMode.ForWrite) as Profile;
        DeleteIsland.Create_Extenteddata(profileid, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
        String name1 = name + Properties.Resources._Basislinie;

        Baseline baseline = null;
        try
        {
            // If the baseline cannot be added, the message is written to the command line and
            // baseline stays null, so the direction lookup below throws.
            baseline = OriginCorridor.Baselines.Add(name1, alignment.Name, profile.Name);
        }
        catch (Autodesk.AutoCAD.Runtime.Exception ex)
        {
            AcAp.DocumentManager.MdiActiveDocument.Editor.WriteMessage(ex.Message);
        }

        Vector3d direction1 = baseline.GetDirectionAtStation(station);
        Double inAngle = new Point3d(0, 0, 0).GetVectorTo(new Point3d(direction1.X, direction1.Y, 0)).GetAngle2d();
        Point3d newpoint1 = new Point3d(point.X + (Math.Cos(inAngle) * 100), point.Y + (Math.Sin(inAngle) * 100), 0);
        Point3d newpoint2 = new Point3d(point.X + (Math.Cos(inAngle + Math.PI) * 100), point.Y + (Math.Sin(inAngle + Math.PI) * 100), 0);
        OriginCorridor.Baselines.RemoveAt(OriginCorridor.Baselines.Count - 1);

        if (newpoint1.Distance2dTo(targetpoint) < newpoint2.Distance2dTo(targetpoint))
        {
            direction = new Vector3d(-direction1.X, -direction1.Y, 0);
        }
        else
        {
            direction = new Vector3d(direction1.X, direction1.Y, 0);
        }
        return direction;
    }

    protected Vector3d GetTangentAngle_beiseitig(Alignment alignment, Point3d point, Point3d targetpoint, Boolean left, Boolean istart, String textn)
    {
        // Same lookup as GetTangentAngle, with a different temporary profile name.
        Double station = 0;
        Point3d newpoint = Point3d.Origin;
        Vector3d direction = new Vector3d(1, 0, 0);
        String startorend = "start";
        if (istart == false)
        {
            startorend = "ende";
        }
        String lor = Properties.Resources.LINKS;
        if (left == false)
        {
            lor = Properties.Resources.RECHTS;
        }
        Civil3DFunctions.GetNearestPointOnAligment(alignment, point, ref station, ref newpoint);
        // Ein Profil anlegen
        String name = SettingsData.InselName + "_Gradiente_$$$_beiseitig_" + lor + startorend + textn;
        ObjectId profileid = Profile.CreateByLayout(name, alignment.ObjectId, SettingsData.ProfileLayerId, SettingsData.ProfileStyleId, SettingsData.ProfileLabelStyleId);
        Profile profile = OriginTransaction.GetObject(profileid, OpenMode.ForWrite) as Profile;
        DeleteIsland.Create_Extenteddata(profileid, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
        Baseline baseline = null;
        try
        {
            baseline = OriginCorridor.Baselines.Add(name + Properties.Resources._Basislinie, alignment.Name, profile.Name);
        }
        catch (Autodesk.AutoCAD.Runtime.Exception ex)
        {
            AcAp.DocumentManager.MdiActiveDocument.Editor.WriteMessage(ex.Message);
        }
        Vector3d direction1 = baseline.GetDirectionAtStation(station);
        Double inAngle = new Point3d(0, 0, 0).GetVectorTo(new Point3d(direction1.X, direction1.Y, 0)).GetAngle2d();
        Point3d newpoint1 = new Point3d(point.X + (Math.Cos(inAngle) * 100), point.Y + (Math.Sin(inAngle) * 100), 0);
        Point3d newpoint2 = new Point3d(point.X + (Math.Cos(inAngle + Math.PI) * 100), point.Y + (Math.Sin(inAngle + Math.PI) * 100), 0);
        OriginCorridor.Baselines.RemoveAt(OriginCorridor.Baselines.Count - 1);

        if (newpoint1.Distance2dTo(targetpoint) < newpoint2.Distance2dTo(targetpoint))
        {
            direction = new Vector3d(-direction1.X, -direction1.Y, 0);
        }
        else
        {
            direction = new Vector3d(direction1.X, direction1.Y, 0);
        }
        return direction;
    }
    // Punkt auf der querenden Linie, nächster Punkt
    public Boolean GetNearestPointPickelement(Point3d point, ref Double station, ref Point3d rPoint)
    {
        // Snaps point to the original alignment without extending it and reports its station. If
        // the station cannot be found, ReturnFalseAction queues the island alignments for
        // deletion, shows the message and false is returned.
        Double a = 0;
        rPoint = OriginAlignment.GetClosestPointTo(point, false);
        try
        {
            OriginAlignment.StationOffset(rPoint.X, rPoint.Y, ref station, ref a);
        }
        catch
        {
            return ReturnFalseAction(Properties.Resources.Nichterzeugt);
        }
        return true;
    }

    protected void SetStraßenrand(Point3d uebergangstart, Point3d uebergangend)
    {
        // Adds road-edge baselines on m_oAlignmentOffsetR and m_oAlignmentOffsetL, with profiles
        // from ProfilData. Lines perpendicular to the original baseline at both crossing ends are
        // drawn only long enough to find where the crossing meets each edge, then deleted. Where
        // the edge is broken, its region is split at those two stations, and the stretch between
        // them either gets the lowered-kerb section or has no region.
        Double st = 0;
        Double e = 0;
        Double elevationstart = OriginProfile.ElevationAt(StartStation);
        Double elevationend = OriginProfile.ElevationAt(EndStation);
        Double stationl1 = 0;
        Double stationl2 = 0;
        Point3d rPoint = Point3d.Origin;
        Point3d startpoint = Point3d.Origin;
        Point3d endpoint = Point3d.Origin;
        CreateOrthoLine(OriginAlignment, m_oUebergangPoint, uebergangstart, OriginBaseline, ref startpoint, ref endpoint);
        Line line = AutoCADFunctions.CreateLine(startpoint, endpoint, "0", 0, "", Autodesk.AutoCAD.DatabaseServices.LineWeight.ByLineWeightDefault);
        Point3d point1 = Civil3DFunctions.GetIntersectionWithLine(m_oAlignmentOffsetR, line);
        Point3d point2 = Civil3DFunctions.GetIntersectionWithLine(m_oAlignmentOffsetL, line);
        AutoCADFunctions.Delete_Entity(line);
        CreateOrthoLine(OriginAlignment, m_oUebergangPoint, uebergangend, OriginBaseline, ref startpoint, ref endpoint);
        line = AutoCADFunctions.CreateLine(startpoint, endpoint, "0", 0, "", Autodesk.AutoCAD.DatabaseServices.LineWeight.ByLineWeightDefault);
        Point3d point3 = Civil3DFunctions.GetIntersectionWithLine(m_oAlignmentOffsetR, line);
        Point3d point4 = Civil3DFunctions.GetIntersectionWithLine(m_oAlignmentOffsetL, line);
        AutoCADFunctions.Delete_Entity(line);
        // mit offset alignment den zu deletenden bereich finden
        Civil3DFunctions.GetNearestPointOnAligment(m_oAlignmentOffsetR, point1, ref stationl1, ref rPoint);
        Civil3DFunctions.GetNearestPointOnAligment(m_oAlignmentOffsetR, point3, ref stationl2, ref rPoint);
        // Sorting the two stations lets the split work whichever way the offset alignment runs.
        if (stationl1 > stationl2)
        {
            MathHelper.Swap(ref stationl1, ref stationl2);
        }

        // Rechts        
        if (SettingsData.IsStreetBoundRight)
        {
            m_oProfileOffsetR = ProfilData(OriginTransaction, m_oAlignmentOffsetR, SettingsData.InselName + Properties.Resources._Gradiente_Rand_rechts, 0);
            DeleteIsland.Create_Extenteddata(m_oProfileOffsetR.ObjectId, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
            Baseline o = OriginCorridor.Baselines.Add(SettingsData.InselName + Properties.Resources._Basislinie_Rand_rechts, m_oAlignmentOffsetR.Name, m_oProfileOffsetR.Name);
            // The regions stay inside both the offset alignment's length and the baseline's
            // stations.
            st = Math.Max(0, o.StartStation);
            e = Math.Min(m_oAlignmentOffsetR.Length, o.EndStation);
            // The right edge is not split when the two crossing stations are closer than 0.1, as
            // happens when the crossing collapses to the pick point.
            if (!SettingsData.IsBreakBoundRight || Math.Abs(stationl1 - stationl2) < 0.1)
            {
                BaselineRegion oBaselineRegion = o.BaselineRegions.Add(SettingsData.InselName + Properties.Resources._Bereich_Rand_rechts, SettingsData.NameStraßenrandRechts, st, e);
                SetAppliedFrequency(oBaselineRegion);
                // Surface targets of both assembly groups are copied from the original region, so
                // the edge uses the same surfaces.
                CopySurfaceTargets(OriginRegion, oBaselineRegion, Properties.Resources.RECHTS, SubassemblyLogicalNameType.Surface);
                CopySurfaceTargets(OriginRegion, oBaselineRegion, Properties.Resources.LINKS, SubassemblyLogicalNameType.Surface);
            }
            else
            {
                BaselineRegion oBaselineRegion = o.BaselineRegions.Add(SettingsData.InselName + Properties.Resources._Bereich_Rand_rechts1, SettingsData.NameStraßenrandRechts, st, stationl1);
                SetAppliedFrequency(oBaselineRegion);
                CopySurfaceTargets(OriginRegion, oBaselineRegion, Properties.Resources.RECHTS, SubassemblyLogicalNameType.Surface);
                CopySurfaceTargets(OriginRegion, oBaselineRegion, Properties.Resources.LINKS, SubassemblyLogicalNameType.Surface);

                if (SettingsData.ISBordsteinabgesenkt_Strasse)
                {
                    oBaselineRegion = o.BaselineRegions.Add(SettingsData.InselName + Properties.Resources._Bereich_Rand_rechts3, SettingsData.NameBordsteinabgesenkt_Strasse_rechts, stationl1, stationl2);
                    SetAppliedFrequency(oBaselineRegion);
                    CopySurfaceTargets(OriginRegion, oBaselineRegion, Properties.Resources.RECHTS, SubassemblyLogicalNameType.Surface);
                    CopySurfaceTargets(OriginRegion, oBaselineRegion, Properties.Resources.LINKS, SubassemblyLogicalNameType.Surface);
                }
                oBaselineRegion = o.BaselineRegions.Add(SettingsData.InselName + Properties.Resources._Bereich_Rand_rechts2, SettingsData.NameStraßenrandRechts, stationl2, e);
                SetAppliedFrequency(oBaselineRegion);
                CopySurfaceTargets(OriginRegion, oBaselineRegion, Properties.Resources.RECHTS, SubassemblyLogicalNameType.Surface);
                CopySurfaceTargets(OriginRegion, oBaselineRegion, Properties.Resources.LINKS, SubassemblyLogicalNameType.Surface);
            }
        }
        // links
        Civil3DFunctions.GetNearestPointOnAligment(m_oAlignmentOffsetL, point2, ref stationl1, ref rPoint);
        Civil3DFunctions.GetNearestPointOnAligment(m_oAlignmentOffsetL, point4, ref stationl2, ref rPoint);
        if (stationl1 > stationl2)
        {
            MathHelper.Swap(ref stationl1, ref stationl2);
        }
        // The left edge follows the same pattern but splits whenever IsBreakBoundLeft is set,
        // without the 0.1 check.
        if (SettingsData.IsStreetBoundLeft)
        {
            m_oProfileOffsetL = ProfilData(OriginTransaction, m_oAlignmentOffsetL, SettingsData.InselName + Properties.Resources._Gradiente_Rand_links, 0);
            DeleteIsland.Create_Extenteddata(m_oProfileOffsetL.ObjectId, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
            Baseline o = OriginCorridor.Baselines.Add(SettingsData.InselName + Properties.Resources._Basislinie_Rand_links, m_oAlignmentOffsetL.Name, m_oProfileOffsetL.Name);
            st = Math.Max(0, o.StartStation);
            e = Math.Min(m_oAlignmentOffsetL.Length, o.EndStation);
            if (!SettingsData.IsBreakBoundLeft)
            {
                BaselineRegion oBaselineRegion = o.BaselineRegions.Add(SettingsData.InselName + Properties.Resources._Bereich_Rand_links, SettingsData.NameStraßenrandLinks, st, e);
                CopySurfaceTargets(OriginRegion, oBaselineRegion, Properties.Resources.RECHTS, SubassemblyLogicalNameType.Surface);
                CopySurfaceTargets(OriginRegion, oBaselineRegion, Properties.Resources.LINKS, SubassemblyLogicalNameType.Surface);
                SetAppliedFrequency(oBaselineRegion);
            }
            else
            {
                BaselineRegion oBaselineRegion = o.BaselineRegions.Add(SettingsData.InselName + Properties.Resources._Bereich_Rand_links1, SettingsData.NameStraßenrandLinks, st, stationl1);
                CopySurfaceTargets(OriginRegion, oBaselineRegion, Properties.Resources.RECHTS, SubassemblyLogicalNameType.Surface);
                CopySurfaceTargets(OriginRegion, oBaselineRegion, Properties.Resources.LINKS, SubassemblyLogicalNameType.Surface);
                SetAppliedFrequency(oBaselineRegion);

                if (SettingsData.ISBordsteinabgesenkt_Strasse)
                {
                    oBaselineRegion = o.BaselineRegions.Add(SettingsData.InselName + Properties.Resources._Bereich_Rand_links3, SettingsData.NameBordsteinabgesenkt_Strasse_links, stationl1, stationl2);
                    SetAppliedFrequency(oBaselineRegion);
                    CopySurfaceTargets(OriginRegion, oBaselineRegion, Properties.Resources.RECHTS, SubassemblyLogicalNameType.Surface);
                    CopySurfaceTargets(OriginRegion, oBaselineRegion, Properties.Resources.LINKS, SubassemblyLogicalNameType.Surface);
                }
                oBaselineRegion = o.BaselineRegions.Add(SettingsData.InselName + Properties.Resources._Bereich_Rand_links2, SettingsData.NameStraßenrandLinks, stationl2, e);
                SetAppliedFrequency(oBaselineRegion);
                CopySurfaceTargets(OriginRegion, oBaselineRegion, Properties.Resources.RECHTS, SubassemblyLogicalNameType.Surface);
                CopySurfaceTargets(OriginRegion, oBaselineRegion, Properties.Resources.LINKS, SubassemblyLogicalNameType.Surface);
            }
        }
    }
    protected Boolean ReturnFalseAction(String text)
    {
        // Queues the main island alignments for deletion, shows text and returns false, so callers
        // can return its result directly, as GetNearestPointPickelement does.
        DeleteAlignment(m_oAlignment_R);
        DeleteAlignment(m_oAlignment_L);
        DeleteAlignment(m_oAlignmentOffsetL);
        DeleteAlignment(m_oAlignmentOffsetR);
        DeleteAlignment(m_oAlignment_InselA);
        DeleteAlignment(m_oAlignment_InselE);
        DeleteAlignment(m_oAlignment_U);
        System.Windows.MessageBox.Show(text);
        return false;        
    }

    // Entity-Check
    public AlignmentEntity GetTELNERIOEntity(Point3d point)
    {
        // Returns the original alignment's entity at the station where point projects, but only if
        // it is a line or an arc. Other entity types, and points whose station cannot be found,
        // give null.
        AlignmentEntity entity = null;
        Double st = 0;
        Double of = 0;
        Boolean arcfound = false;
        for (Int32 i = 0; i < OriginAlignment.Entities.Count; i++)
        {
            AlignmentEntity ty = OriginAlignment.Entities[i];
            switch (ty.EntityType)
            {
                case AlignmentEntityType.Line:
                    AlignmentLine line = (AlignmentLine)ty;
                    arcfound = true;
                    break;
                case AlignmentEntityType.Arc:
                    AlignmentArc arc = (AlignmentArc)ty;
                    arcfound = true;
                    break;
            }
            if (arcfound)
            {
                break;
            }
        }
        try
        {
            OriginAlignment.StationOffset(point.X, point.Y, ref st, ref of);
            entity = OriginAlignment.Entities.EntityAtStation(st);
            if (!entity.EntityType.Equals(AlignmentEntityType.Line))
            {
                if (!entity.EntityType.Equals(AlignmentEntityType.Arc))
                {
                    entity = null;
                }
            }
        }
        catch { }
        return entity;
    }
    public void Reststücke(Double startstationR, Double endstationR, Double startstationL, Double endstationL, Point3d sr, Point3d er, Point3d sl, Point3d el)
    {
        // Fills the carriageway beside the island on the island axes. Each side gets two regions:
        // from the given start station to where sr or sl meets the axis, and from where er or el
        // meets it to the given end station. Both ends move 0.01 inwards, and the targets are the
        // island start and end axes and the original alignment.
        Double axs = 0;
        Double axe = 0;
        Double ayl = 0;
        Double aye = 0;
        startstationR += 0.01;
        endstationR -= 0.01;
        startstationL += 0.01;
        endstationL -= 0.01;
        // The right axis is skipped for a left-only oval and the left axis for a right-only oval.
        // The no-section entry suppresses the regions, but the baseline is still added.
        if (!SettingsData.InselTyp.Equals(Properties.Resources.ovallinks))
        {
            Baseline oBaseline = OriginCorridor.Baselines.Add(SettingsData.InselName + Properties.Resources._Basislinie_FahrbahnFüllung_rechts, m_oAlignment_R.ObjectId, m_oProfile_GradienteR.ObjectId);
            m_oAlignment_R.StationOffset(sr.X, sr.Y, ref axs, ref axe);
            m_oAlignment_R.StationOffset(er.X, er.Y, ref ayl, ref aye);
            if (!SettingsData.NameFahrbahnLinks.Equals(Properties.Resources.keinQuerschnitt))
            {
                m_oBaselineRegionCrossingR = oBaseline.BaselineRegions.Add(SettingsData.InselName + Properties.Resources._Bereich_Fahrbahn_rechts1, SettingsData.NameFahrbahnLinks, startstationR, axs);
                SetAppliedFrequency(m_oBaselineRegionCrossingR);
                AddTargets_Breite(m_oBaselineRegionCrossingR, Properties.Resources.LINKS, m_oAlignment_InselA, m_oProfile_A);
                AddTargets_Breite(m_oBaselineRegionCrossingR, Properties.Resources.LINKS, m_oAlignment_InselE, m_oProfile_E);
                AddTargets_Breite(m_oBaselineRegionCrossingR, Properties.Resources.LINKS, OriginAlignment, OriginProfile);
                m_oBaselineRegionCrossingR = oBaseline.BaselineRegions.Add(SettingsData.InselName + Properties.Resources._Bereich_Fahrbahn_rechts2, SettingsData.NameFahrbahnLinks, ayl, endstationR);
                SetAppliedFrequency(m_oBaselineRegionCrossingR);
                AddTargets_Breite(m_oBaselineRegionCrossingR, Properties.Resources.LINKS, m_oAlignment_InselA, m_oProfile_A);
                AddTargets_Breite(m_oBaselineRegionCrossingR, Properties.Resources.LINKS, m_oAlignment_InselE, m_oProfile_E);
                AddTargets_Breite(m_oBaselineRegionCrossingR, Properties.Resources.LINKS, OriginAlignment, OriginProfile);
            }
        }
        if (!SettingsData.InselTyp.Equals(Properties.Resources.ovalrechts))
        {
            Baseline baseline = OriginCorridor.Baselines.Add(SettingsData.InselName + Properties.Resources._Basislinie_FahrbahnFüllung_links, m_oAlignment_L.ObjectId, m_oProfile_GradienteL.ObjectId);
            // On the left the ref arguments are swapped, so axe and aye receive the stations and
            // axs and ayl the offsets.
            m_oAlignment_L.StationOffset(sl.X, sl.Y, ref axe, ref axs);
            m_oAlignment_L.StationOffset(el.X, el.Y, ref aye, ref ayl);
            if (!SettingsData.NameFahrbahnRechts.Equals(Properties.Resources.keinQuerschnitt))
            {
                m_oBaselineRegionCrossingL = baseline.BaselineRegions.Add(SettingsData.InselName + Properties.Resources._Bereich_Fahrbahn_links1, SettingsData.NameFahrbahnRechts, startstationL, axe);
                SetAppliedFrequency(m_oBaselineRegionCrossingL);
                AddTargets_Breite(m_oBaselineRegionCrossingL, Properties.Resources.RECHTS, m_oAlignment_InselA, m_oProfile_A);
                AddTargets_Breite(m_oBaselineRegionCrossingL, Properties.Resources.RECHTS, m_oAlignment_InselE, m_oProfile_E);
                AddTargets_Breite(m_oBaselineRegionCrossingL, Properties.Resources.RECHTS, OriginAlignment, OriginProfile);
                m_oBaselineRegionCrossingL = baseline.BaselineRegions.Add(SettingsData.InselName + Properties.Resources._Bereich_Fahrbahn_links2, SettingsData.NameFahrbahnRechts, aye, endstationL);
                SetAppliedFrequency(m_oBaselineRegionCrossingL);
                AddTargets_Breite(m_oBaselineRegionCrossingL, Properties.Resources.RECHTS, m_oAlignment_InselA, m_oProfile_A);
                AddTargets_Breite(m_oBaselineRegionCrossingL, Properties.Resources.RECHTS, m_oAlignment_InselE, m_oProfile_E);
                AddTargets_Breite(m_oBaselineRegionCrossingL, Properties.Resources.RECHTS, OriginAlignment, OriginProfile);
            }
        }
    }

    public void CreateInsel(string AlignmentNameInselA, string AlignmentNameInselE, string AlignmentNameInselA_einseitig, string AlignmentNameInselE_einseitig)    {
        
            // Builds the island in a fixed order. First come profiles for the start and end axes,
            // optional kerb baselines and the road edges. Then come offset axes with raised
            // profiles, the middle profile, and one baseline per side through CreateMittelinsel.
            // m_oAlignment_InselA, m_oAlignment_InselE, the left and right island axes and their
            // gradients must exist before it runs.
            String GradientenameA = SettingsData.InselName + Properties.Resources._Gradiente_Inselanfang;
            String GradientenameE = SettingsData.InselName + Properties.Resources._Gradiente_Inselende;

            m_oProfile_A = ProfilData(OriginTransaction, m_oAlignment_InselA, GradientenameA, 0);
            DeleteIsland.Create_Extenteddata(m_oProfile_A.ObjectId, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
            m_oProfile_E = ProfilData(OriginTransaction, m_oAlignment_InselE, GradientenameE, 0);
            DeleteIsland.Create_Extenteddata(m_oProfile_E.ObjectId, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen

            Double startstationA = m_oAlignment_InselA.StartingStation;
            Double endstationA = m_oAlignment_InselA.EndingStation;
            Double startstationE = m_oAlignment_InselE.StartingStation;
            Double endstationE = m_oAlignment_InselE.EndingStation;
            Double hoehenversatz = SettingsData.BreiteRandElementInsel;
            String NameInselA = SettingsData.InselName + Properties.Resources._Basislinie_Inselanfang;
            String NameInselE = SettingsData.InselName + Properties.Resources._Basislinie_Inselende;
            String NameBereichInselA = SettingsData.InselName + Properties.Resources._Bereich_Inselanfang;
            String NameBereichInselE = SettingsData.InselName + Properties.Resources._Bereich_Inselende;
            // Without a crossing, the crossing boundary width is 0, so nothing is cut off the kerb
            // regions.
            Double breiteuwb = SettingsData.BreiteUebergangsbegrenzung;
            if (SettingsData.IsUeberweg == false)
            {
                breiteuwb = 0;
            }
            // Kerb regions are shortened by the crossing boundary width at both ends of each axis.
            // An axis from 0 to 30 with a width of 1.5 gets a region from 1.5 to 28.5.
            if (SettingsData.ISBordsteinInsel && !SettingsData.NameBordsteinInsel.Equals(Properties.Resources.keinQuerschnitt))
            {
                startstationA = startstationA + breiteuwb;
                endstationA = endstationA - breiteuwb;
                startstationE = startstationE + breiteuwb;
                endstationE = endstationE - breiteuwb;
                // Basislinie 
                m_oBaseLine_ML = OriginCorridor.Baselines.Add(NameInselA, m_oAlignment_InselA.Name, m_oProfile_A.Name);
                m_oBaseLine_MR = OriginCorridor.Baselines.Add(NameInselE, m_oAlignment_InselE.Name, m_oProfile_E.Name);
                // Links
                m_oBaselineRegionCrossingM1 = m_oBaseLine_ML.BaselineRegions.Add(NameBereichInselA, SettingsData.NameBordsteinInsel, startstationA, endstationA);
                // Rechts
                m_oBaselineRegionCrossingM2 = m_oBaseLine_MR.BaselineRegions.Add(NameBereichInselE, SettingsData.NameBordsteinInsel, startstationE, endstationE);
                SetAppliedFrequency(m_oBaselineRegionCrossingM1);
                SetAppliedFrequency(m_oBaselineRegionCrossingM2);
            }
            // Road edges are built here from the crossing end points set in GoWork, before any
            // offset axes for the island surface exist.
            SetStraßenrand(_uebergangstartpoint, _uebergangendpoint);

            // These fields are reset so the null checks in CreateMittelinsel reflect only this
            // run.
            m_oAlignment_InselA_Versatz = null;
            m_oAlignment_InselE_Versatz = null;
            m_oProfile_A_Versatz = null;
            m_oProfile_E_Versatz = null;
            Double x = 0;

            // Offset axes at BreiteRandElementInsel are made only with an island kerb and a width
            // above 0.0001, and one-sided ovals offset their one-sided axes instead. Types other
            // than the two both-sided ones also get one-sided offset axes with profiles raised by
            // Inselhoehe.
            if (SettingsData.ISBordsteinInsel && hoehenversatz > 0.0001)
            {
                String alignajusted = AlignmentNameInselA;
                String alignejusted = AlignmentNameInselE;
                if (SettingsData.InselTyp.Equals(Properties.Resources.ovallinks) || SettingsData.InselTyp.Equals(Properties.Resources.ovalrechts))
                {
                    alignajusted = AlignmentNameInselA_einseitig;
                    alignejusted = AlignmentNameInselE_einseitig;
                }
                String aname = SettingsData.InselName + Properties.Resources._Achse_Inselanfang_Versatz;
                ObjectId id1 = Alignment.CreateOffsetAlignment(_db, aname, alignajusted, hoehenversatz, m_oAlignment_InselA.StyleName);
                m_oAlignment_InselA_Versatz = OriginTransaction.GetObject(id1, OpenMode.ForWrite) as Alignment;
                DeleteIsland.Create_Extenteddata(id1, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
                String aname1 = SettingsData.InselName + Properties.Resources._Achse_Inselende_Versatz;
                ObjectId id2 = Alignment.CreateOffsetAlignment(_db, aname1, alignejusted, hoehenversatz, m_oAlignment_InselE.StyleName);
                m_oAlignment_InselE_Versatz = OriginTransaction.GetObject(id2, OpenMode.ForWrite) as Alignment;
                DeleteIsland.Create_Extenteddata(id2, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
                if (!SettingsData.InselTyp.Equals(Properties.Resources.geradlinigbeidseitig))
                {
                    if (!SettingsData.InselTyp.Equals(Properties.Resources.ovalbeidseitig))
                    {
                        aname = SettingsData.InselName + Properties.Resources._Achse_Inselanfang_Versatz_einseitig;
                        id1 = Alignment.CreateOffsetAlignment(_db, aname, AlignmentNameInselA_einseitig, hoehenversatz, m_oAlignment_InselA.StyleName);
                        m_oAlignment_InselA_Versatz_einseitig = OriginTransaction.GetObject(id1, OpenMode.ForWrite) as Alignment;
                        DeleteIsland.Create_Extenteddata(id1, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
                        String gradientenameA_einseitig_Versatz = SettingsData.InselName + Properties.Resources._Gradiente_Inselanfang_Versatz_einseitig;

                        m_oProfile_A_Versatz_einseitig = ProfilData(OriginTransaction, m_oAlignment_InselA_Versatz_einseitig, gradientenameA_einseitig_Versatz, SettingsData.Inselhoehe);

                        aname1 = SettingsData.InselName + Properties.Resources._Achse_Inselende_Versatz_einseitig;
                        id2 = Alignment.CreateOffsetAlignment(_db, aname1, AlignmentNameInselE_einseitig, hoehenversatz, m_oAlignment_InselE.StyleName);
                        m_oAlignment_InselE_Versatz_einseitig = OriginTransaction.GetObject(id2, OpenMode.ForWrite) as Alignment;
                        DeleteIsland.Create_Extenteddata(id2, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
                        String gradientenameE_Versatz_einseitig = SettingsData.InselName + Properties.Resources._Gradiente_Inselende_Versatz_einseitig;

                        m_oProfile_E_Versatz_einseitig = ProfilData(OriginTransaction, m_oAlignment_InselE_Versatz_einseitig, gradientenameE_Versatz_einseitig, SettingsData.Inselhoehe);
                    }
                }
            }
            GradientenameA = SettingsData.InselName + Properties.Resources._Gradiente_Inselanfang_Versatz;
            GradientenameE = SettingsData.InselName + Properties.Resources._Gradiente_Inselende_Versatz;
            // The raised island profiles go on the offset axes when those exist, otherwise on the
            // island axes themselves, and are always lifted by Inselhoehe.
            if (SettingsData.ISBordsteinInsel && hoehenversatz > 0.0001)
            {
                m_oProfile_A_Versatz = ProfilData(OriginTransaction, m_oAlignment_InselA_Versatz, GradientenameA, SettingsData.Inselhoehe);
                m_oProfile_E_Versatz = ProfilData(OriginTransaction, m_oAlignment_InselE_Versatz, GradientenameE, SettingsData.Inselhoehe);
            }
            else
            {
                m_oProfile_A_Versatz = ProfilData(OriginTransaction, m_oAlignment_InselA, GradientenameA, SettingsData.Inselhoehe);
                m_oProfile_E_Versatz = ProfilData(OriginTransaction, m_oAlignment_InselE, GradientenameE, SettingsData.Inselhoehe);
            }
            DeleteIsland.Create_Extenteddata(m_oProfile_A_Versatz.ObjectId, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
            DeleteIsland.Create_Extenteddata(m_oProfile_E_Versatz.ObjectId, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen

            Point3d p1new = new Point3d(_uebergangstartpoint.X, _uebergangstartpoint.Y, _uebergangstartpoint.Z);
            Point3d p2new = new Point3d(_uebergangendpoint.X, _uebergangendpoint.Y, _uebergangendpoint.Z);
            // For one-sided ovals, the island ends come from fixed entities of the island axes and
            // are projected onto the original alignment with extension. The casts require those
            // entities to be lines. Other types keep the values _inselstartpoint and
            // _inselendpoint already had.
            if (SettingsData.InselTyp.Equals(Properties.Resources.ovallinks))
            {
                Point2d p1 = ((AlignmentLine)m_oAlignment_InselA.Entities[0]).EndPoint;
                Point2d p2 = ((AlignmentLine)m_oAlignment_InselE.Entities[2]).StartPoint;
                Point3d p1alignment = new Point3d(p1.X, p1.Y, 0);
                Point3d p2alignment = new Point3d(p2.X, p2.Y, 0);
                _inselstartpoint = OriginAlignment.GetClosestPointTo(p1alignment, true);
                _inselendpoint = OriginAlignment.GetClosestPointTo(p2alignment, true);
            }
            if (SettingsData.InselTyp.Equals(Properties.Resources.ovalrechts))
            {
                Point2d p1 = ((AlignmentLine)m_oAlignment_InselA.Entities[2]).StartPoint;
                Point2d p2 = ((AlignmentLine)m_oAlignment_InselE.Entities[0]).EndPoint;
                Point3d p1alignment = new Point3d(p1.X, p1.Y, 0);
                Point3d p2alignment = new Point3d(p2.X, p2.Y, 0);
                _inselstartpoint = OriginAlignment.GetClosestPointTo(p1alignment, true);
                _inselendpoint = OriginAlignment.GetClosestPointTo(p2alignment, true);
            }
            String name;
            Alignment al;
            name = OriginAlignment.Name;
            al = OriginAlignment;
            // With an island kerb, a one-sided oval runs its middle baseline on an offset of the
            // original alignment by BreiteRandElementInsel, negative for ovallinks and positive
            // for ovalrechts. Otherwise the original alignment is used.
            if (SettingsData.InselTyp.Equals(Properties.Resources.ovallinks) && SettingsData.ISBordsteinInsel)
            {
                ObjectId id = Alignment.CreateOffsetAlignment(_db, SettingsData.InselName + Properties.Resources._Achse_Versatz_einseitig, OriginAlignment.Name, -hoehenversatz, m_oAlignment_InselA.StyleName);
                AchseVersatzeinseitig = OriginTransaction.GetObject(id, OpenMode.ForWrite) as Alignment;
                DeleteIsland.Create_Extenteddata(id, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
                name = AchseVersatzeinseitig.Name;
                al = AchseVersatzeinseitig;
            }
            if (SettingsData.InselTyp.Equals(Properties.Resources.ovalrechts) && SettingsData.ISBordsteinInsel)
            {
                ObjectId id = Alignment.CreateOffsetAlignment(_db, SettingsData.InselName + Properties.Resources._Achse_Versatz_einseitig, OriginAlignment.Name, hoehenversatz, m_oAlignment_InselA.StyleName);
                AchseVersatzeinseitig = OriginTransaction.GetObject(id, OpenMode.ForWrite) as Alignment;
                DeleteIsland.Create_Extenteddata(id, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
                name = AchseVersatzeinseitig.Name;
                al = AchseVersatzeinseitig;
            }
            // The stations computed earlier for the kerb regions are replaced here by the stations
            // of the island ends and crossing ends on the axis chosen for the middle baseline.
            al.StationOffset(_inselstartpoint.X, _inselstartpoint.Y, ref startstationA, ref x);
            al.StationOffset(_inselendpoint.X, _inselendpoint.Y, ref endstationA, ref x);
            al.StationOffset(_uebergangstartpoint.X, _uebergangstartpoint.Y, ref startstationE, ref x);
            al.StationOffset(_uebergangendpoint.X, _uebergangendpoint.Y, ref endstationE, ref x);
            // Bei Bordsteinen am Übergang den Bereich des Übergangs erweitern
            if (SettingsData.IsUeberweg && SettingsData.ISBordsteinUebergang && !SettingsData.NameBordsteinUebergang.Equals(Properties.Resources.keinQuerschnitt))
            {
                // A crossing from 248 to 252 with a boundary width of 1.5 becomes 246.5 to 253.5.
                startstationE = startstationE - breiteuwb;
                endstationE = endstationE + breiteuwb;
            }
            // Bei den Anfangspunkten muss noch ein "Hindernis" vorhanden sein, sonst haut die Berechnung nicht hin.
            if (!(SettingsData.InselTyp.Equals(Properties.Resources.ovalrechts)))
            {
                if (!(SettingsData.InselTyp.Equals(Properties.Resources.ovallinks)))
                {
                    startstationA = startstationA + 0.01;
                    endstationA = endstationA - 0.01;
                }
            }
            // Neues Profil erstellen von Startpunkt zu Endpunkt
            ObjectId id3 = Profile.CreateByLayout(SettingsData.InselName + Properties.Resources._Gradiente_Mittelinsel, CivilApplication.ActiveDocument,
                                                name, SettingsData.ProfileLayer, SettingsData.ProfileStyle, SettingsData.ProfileLabelStyle);

            m_oProfile_M = OriginTransaction.GetObject(id3, OpenMode.ForWrite) as Profile;
            DeleteIsland.Create_Extenteddata(m_oProfile_M.ObjectId, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
            Double elevation1 = 0;
            Double elevation2 = 0;
            Double elevation3 = 0;
            Double elevation4 = 0;
            Double elevation5 = 0;
            Double elevation6 = 0;
            Double elevation7 = 0;
            Double elevation8 = 0;
            Double elevationend1 = 0;
            Double elevationend2 = 0;
            Double elevationend3 = 0;
            Double elevationend4 = 0;
            // Each of the four break points (island start, crossing start, crossing end, island
            // end) gets a left and a right elevation. They come from the island axis gradients, or
            // with IsTelnerioProfil from the original profile on both sides.
            if (!SettingsData.IsTelnerioProfil)
            {
                m_oAlignment_L.StationOffset(_inselstartpoint.X, _inselstartpoint.Y, ref elevationend3, ref elevationend4);
                elevation1 = m_oProfile_GradienteL.ElevationAt(elevationend3);
                m_oAlignment_L.StationOffset(p1new.X, p1new.Y, ref elevationend3, ref elevationend4);
                elevation2 = m_oProfile_GradienteL.ElevationAt(elevationend3);
                m_oAlignment_L.StationOffset(p2new.X, p2new.Y, ref elevationend3, ref elevationend4);
                elevation3 = m_oProfile_GradienteL.ElevationAt(elevationend3);
                m_oAlignment_L.StationOffset(_inselendpoint.X, _inselendpoint.Y, ref elevationend3, ref elevationend4);
                elevation4 = m_oProfile_GradienteL.ElevationAt(elevationend3);
                m_oAlignment_R.StationOffset(_inselstartpoint.X, _inselstartpoint.Y, ref elevationend3, ref elevationend4);
                elevation5 = m_oProfile_GradienteR.ElevationAt(elevationend3);
                m_oAlignment_R.StationOffset(p1new.X, p1new.Y, ref elevationend3, ref elevationend4);
                elevation6 = m_oProfile_GradienteR.ElevationAt(elevationend3);
                m_oAlignment_R.StationOffset(p2new.X, p2new.Y, ref elevationend3, ref elevationend4);
                elevation7 = m_oProfile_GradienteR.ElevationAt(elevationend3);
                m_oAlignment_R.StationOffset(_inselendpoint.X, _inselendpoint.Y, ref elevationend3, ref elevationend4);
                elevation8 = m_oProfile_GradienteR.ElevationAt(elevationend3);
            }
            else
            {
                al.StationOffset(_inselstartpoint.X, _inselstartpoint.Y, ref elevationend1, ref elevationend2);
                elevation5 = OriginProfile.ElevationAt(elevationend1);
                al.StationOffset(p1new.X, p1new.Y, ref elevationend1, ref elevationend2);
                elevation6 = OriginProfile.ElevationAt(elevationend1);
                al.StationOffset(p2new.X, p2new.Y, ref elevationend1, ref elevationend2);
                elevation7 = OriginProfile.ElevationAt(elevationend1);
                al.StationOffset(_inselendpoint.X, _inselendpoint.Y, ref elevationend1, ref elevationend2);
                elevation8 = OriginProfile.ElevationAt(elevationend1);
                elevation1 = elevation5;
                elevation2 = elevation6;
                elevation3 = elevation7;
                elevation4 = elevation8;
            }

            // Mittellinie hält sich auf die Mitte zurück

            m_oProfile_M.Entities.AddFixedTangent(new Point2d(OriginAlignment.StartingStation, (elevation1 + elevation5) / 2 + SettingsData.Inselhoehe), new Point2d(startstationA, (elevation1 + elevation5) / 2 + SettingsData.Inselhoehe));
            // Each break point uses the mean of left and right plus Inselhoehe, so 100.0 and 100.2
            // with a height of 0.12 give 100.22. The profile is flat from the alignment start to
            // the island start, then runs through the crossing ends to the island end. The
            // crossing segment is left out when the crossing has no length, and the last tangent
            // drops back to the plain mean at the alignment end.
            m_oProfile_M.Entities.AddFixedTangent(new Point2d(startstationA, (elevation1 + elevation5) / 2 + SettingsData.Inselhoehe), new Point2d(startstationE, (elevation2 + elevation6) / 2 + SettingsData.Inselhoehe));
            if (Math.Abs(startstationE - endstationE) > 0.0001)
            {
                m_oProfile_M.Entities.AddFixedTangent(new Point2d(startstationE, (elevation2 + elevation6) / 2 + SettingsData.Inselhoehe), new Point2d(endstationE, (elevation3 + elevation7) / 2 + SettingsData.Inselhoehe));
            }
            m_oProfile_M.Entities.AddFixedTangent(new Point2d(endstationE, (elevation3 + elevation7) / 2 + SettingsData.Inselhoehe), new Point2d(endstationA, (elevation4 + elevation8) / 2 + SettingsData.Inselhoehe));
            m_oProfile_M.Entities.AddFixedTangent(new Point2d(endstationA, (elevation4 + elevation8) / 2 + SettingsData.Inselhoehe), new Point2d(OriginAlignment.EndingStation, (elevation4 + elevation8) / 2));
            // Insel zusammenbauen         
            if (SettingsData.ISBordsteinInsel && !SettingsData.NameBordsteinInsel.Equals(Properties.Resources.keinQuerschnitt) && !SettingsData.InselTyp.Equals(Properties.Resources.ovallinks) && !SettingsData.InselTyp.Equals(Properties.Resources.ovalrechts))
            {
                // Both-sided islands with a kerb start their island regions BreiteRandElementInsel
                // inside each end.
                startstationA = startstationA + SettingsData.BreiteRandElementInsel;
                endstationA = endstationA - SettingsData.BreiteRandElementInsel;
            }
            // The left baseline is skipped for a right-only oval and the right one for a left-only
            // oval. Both sides use the same stations, axis and middle profile.
            if (!SettingsData.InselTyp.Equals(Properties.Resources.ovalrechts))
            {
                // links
                NameInselA = SettingsData.InselName + Properties.Resources._Basislinie_Mittelinsel_links;
                NameBereichInselA = SettingsData.InselName + Properties.Resources._Bereich_Mittelinsel_Anfang_links;
                NameBereichInselE = SettingsData.InselName + Properties.Resources._Bereich_Mittelinsel_Ende_links;
                CreateMittelinsel(Properties.Resources.LINKS, NameInselA, SettingsData.NameInselLinks, NameBereichInselA, NameBereichInselE, startstationA, startstationE, endstationE, endstationA, name, m_oProfile_M.Name);
            }
            if (!SettingsData.InselTyp.Equals(Properties.Resources.ovallinks))
            {
                // rechts
                NameInselA = SettingsData.InselName + Properties.Resources._Basislinie_Mittelinsel_rechts;
                NameBereichInselA = SettingsData.InselName + Properties.Resources._Bereich_Mittelinsel_Anfang_rechts;
                NameBereichInselE = SettingsData.InselName + Properties.Resources._Bereich_Mittelinsel_Ende_rechts;
                CreateMittelinsel(Properties.Resources.RECHTS, NameInselA, SettingsData.NameInselRechts, NameBereichInselA, NameBereichInselE, startstationA, startstationE, endstationE, endstationA, name, m_oProfile_M.Name);
            }
    }
    public void CreateMittelinsel (String left, String namebaseline, String name, String nameM1, String nameM2, Double dStartStation1, Double dEndStation1, Double dStartStation2, Double dEndStation2, String alignname, String profilname)
    {            
            // CreateInsel passes island start, crossing start, crossing end and island end, so the
            // first region ends at the crossing and the second starts after it. Extra stations
            // 0.002, 0.003 and 0.005 inside the outer ends add assembly insertions close to where
            // the island begins and ends.
            Baseline oBaseline = OriginCorridor.Baselines.Add(namebaseline, alignname, profilname);
            BaselineRegion oBaselineRegion = oBaseline.BaselineRegions.Add(nameM1, name, dStartStation1, dEndStation1);
            BaselineRegion oBaselineRegion1 = oBaseline.BaselineRegions.Add(nameM2, name, dStartStation2, dEndStation2);
            SetAppliedFrequency(oBaselineRegion);
            SetAppliedFrequency(oBaselineRegion1);
            Civil3DFunctions.AddStation(dStartStation1 + 0.002, oBaselineRegion);
            Civil3DFunctions.AddStation(dStartStation1 + 0.003, oBaselineRegion);
            Civil3DFunctions.AddStation(dStartStation1 + 0.005, oBaselineRegion);
            Civil3DFunctions.AddStation(dEndStation2 - 0.002, oBaselineRegion1);
            Civil3DFunctions.AddStation(dEndStation2 - 0.005, oBaselineRegion1);
            Civil3DFunctions.AddStation(dEndStation2 - 0.003, oBaselineRegion1);
            if (SettingsData.InselTyp.Equals(Properties.Resources.ovallinks) || SettingsData.InselTyp.Equals(Properties.Resources.ovalrechts))
            {
                Point3d v1 = oBaseline.StationOffsetElevationToXYZ(new Point3d(dStartStation1 + 0.001, 0, 0));
                Point3d v2 = oBaseline.StationOffsetElevationToXYZ(new Point3d(dEndStation2 - 0.001, 0, 0));
                Vector3d direction = oBaseline.GetDirectionAtStation(dStartStation1 + 0.001);
                Double inAngle = new Point3d(0, 0, 0).GetVectorTo(new Point3d(direction.X, direction.Y, 0)).GetAngle2d() + (Math.PI / 2);
                direction = oBaseline.GetDirectionAtStation(dEndStation2 - 0.001);
                Double outAngle = new Point3d(0, 0, 0).GetVectorTo(new Point3d(direction.X, direction.Y, 0)).GetAngle2d() + (Math.PI / 2);
                Line line1 = AutoCADFunctions.CreateLine(new Point3d(v1.X - (30 * Math.Cos(inAngle)), v1.Y - (30 * Math.Sin(inAngle)), 0),
                                                        new Point3d(v1.X + (30 * Math.Cos(inAngle)), v1.Y + (30 * Math.Sin(inAngle)), 0), "0", 0, "", Autodesk.AutoCAD.DatabaseServices.LineWeight.ByLineWeightDefault);
                Line line2 = AutoCADFunctions.CreateLine(new Point3d(v2.X - (30 * Math.Cos(outAngle)), v2.Y - (30 * Math.Sin(outAngle)), 0),
                                                        new Point3d(v2.X + (30 * Math.Cos(outAngle)), v2.Y + (30 * Math.Sin(outAngle)), 0), "0", 0, "", Autodesk.AutoCAD.DatabaseServices.LineWeight.ByLineWeightDefault);
                Point3d start = Point3d.Origin;
                Point3d end = Point3d.Origin;
                Point3dCollection coll = new Point3dCollection();
                IntPtr ptr = IntPtr.Zero;
                IntPtr ptr1 = IntPtr.Zero;
                if (m_oAlignment_InselA_Versatz_einseitig is not null)
                {
                    m_oAlignment_InselA_Versatz_einseitig.IntersectWith(line1, Autodesk.AutoCAD.DatabaseServices.Intersect.OnBothOperands, coll, ptr, ptr1);
                }
                else
                {
                    m_oAlignment_InselA_einseitig.IntersectWith(line1, Autodesk.AutoCAD.DatabaseServices.Intersect.OnBothOperands, coll, ptr, ptr1);
                }
                if (coll.Count > 0)
                {
                    start = new Point3d(coll[0].X, coll[0].Y, 0);
                }
                Point3dCollection coll1 = new Point3dCollection();
                if (m_oAlignment_InselE_Versatz_einseitig is not null)
                {
                    m_oAlignment_InselE_Versatz_einseitig.IntersectWith(line2, Autodesk.AutoCAD.DatabaseServices.Intersect.OnBothOperands, coll1, ptr, ptr1);
                }
                else
                {
                    m_oAlignment_InselE_einseitig.IntersectWith(line2, Autodesk.AutoCAD.DatabaseServices.Intersect.OnBothOperands, coll1, ptr, ptr1);
                }
                if (coll1.Count > 0)
                {
                    end = new Point3d(coll1[0].X, coll1[0].Y, 0);
                }
                AutoCADFunctions.Delete_Entity(line1);
                AutoCADFunctions.Delete_Entity(line2);

                // The offset one-sided axes are used as targets only when all four offset axes and
                // profiles exist; otherwise the one-sided axes and their profiles are used.
                if (m_oAlignment_InselA_Versatz_einseitig is not null && m_oProfile_A_Versatz_einseitig is not null && m_oAlignment_InselE_Versatz_einseitig is not null && m_oProfile_E_Versatz_einseitig is not null)
                {
                    AddTargets_Breite(oBaselineRegion, left, m_oAlignment_InselA_Versatz_einseitig, m_oProfile_A_Versatz_einseitig);
                    AddTargets_Breite(oBaselineRegion1, left, m_oAlignment_InselE_Versatz_einseitig, m_oProfile_E_Versatz_einseitig);
                }
                else
                {
                    AddTargets_Breite(oBaselineRegion, left, m_oAlignment_InselA_einseitig, m_oProfile_A_einseitig);
                    AddTargets_Breite(oBaselineRegion1, left, m_oAlignment_InselE_einseitig, m_oProfile_E_einseitig);
                }

                // Point3d.Origin marks a missing cut, so the fill baselines are built only when
                // both cut points were found.
                if (!end.Equals(Point3d.Origin) && !start.Equals(Point3d.Origin))
                {
                    ObjectId id1 = Alignment.Create(m_doc, SettingsData.InselName + Properties.Resources._Achse_Insel_Bogenfüllung_Anfang, ObjectId.Null, SettingsData.AlignmentLayerId, SettingsData.AlignmentStyleId, SettingsData.AlignmentLabelStyleId);
                    ObjectId id2 = Alignment.Create(m_doc, SettingsData.InselName + Properties.Resources._Achse_Insel_Bogenfüllung_Ende, ObjectId.Null, SettingsData.AlignmentLayerId, SettingsData.AlignmentStyleId, SettingsData.AlignmentLabelStyleId);
                    Alignment m_oAlignment_Bogen1 = OriginTransaction.GetObject(id1, OpenMode.ForWrite) as Alignment;
                    Alignment m_oAlignment_Bogen2 = OriginTransaction.GetObject(id2, OpenMode.ForWrite) as Alignment;
                    if (SettingsData.InselTyp.Equals(Properties.Resources.ovallinks))
                    {
                        AlignmentLine aLineTemp1 = m_oAlignment_Bogen1.Entities.AddFixedLine(0, v1, start);
                        AlignmentLine aLineTemp2 = m_oAlignment_Bogen2.Entities.AddFixedLine(0, end, v2);
                    }
                    // Each fill alignment is a single line between the baseline point and the cut
                    // point, and its region spans the whole length with the island section.
                    AlignmentLine aLine1 = m_oAlignment_Bogen1.Entities.AddFixedLine(0, start, v1);
                    AlignmentLine aLine2 = m_oAlignment_Bogen2.Entities.AddFixedLine(0, v2, end);
                    DeleteIsland.Create_Extenteddata(m_oAlignment_Bogen1.ObjectId, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
                    DeleteIsland.Create_Extenteddata(m_oAlignment_Bogen2.ObjectId, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
                    Profile oProfile_Target = ProfilData(OriginTransaction, m_oAlignment_Bogen1, SettingsData.InselName + Properties.Resources._Gradiente_Insel_Bogenfüllung_Anfang, 0);
                    DeleteIsland.Create_Extenteddata(oProfile_Target.ObjectId, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
                    Profile oProfile_Target1 = ProfilData(OriginTransaction, m_oAlignment_Bogen2, SettingsData.InselName + Properties.Resources._Gradiente_Insel_Bogenfüllung_Ende, 0);
                    DeleteIsland.Create_Extenteddata(oProfile_Target1.ObjectId, Name_Extenteddata_Projekt, this, true); // Hatchebenen erstellen
                    Baseline oBaseline2 = OriginCorridor.Baselines.Add(SettingsData.InselName + Properties.Resources._Basislinie_Insel_Bogenfüllung_Anfang, m_oAlignment_Bogen1.Name, oProfile_Target.Name);
                    Baseline oBaseline3 = OriginCorridor.Baselines.Add(SettingsData.InselName + Properties.Resources._Basislinie_Insel_Bogenfüllung_Ende, m_oAlignment_Bogen2.Name, oProfile_Target1.Name);
                    oBaselineRegion = oBaseline2.BaselineRegions.Add(SettingsData.InselName + Properties.Resources._Bereich_Insel_Bogenfüllung_Anfang, name, 0, m_oAlignment_Bogen1.Length);
                    oBaselineRegion1 = oBaseline3.BaselineRegions.Add(SettingsData.InselName + Properties.Resources._Bereich_Insel_Bogenfüllung_Ende, name, 0, m_oAlignment_Bogen2.Length);
                    SetAppliedFrequency(oBaselineRegion);
                    SetAppliedFrequency(oBaselineRegion1);
                    if (m_oAlignment_InselA_Versatz_einseitig is not null && m_oProfile_A_Versatz_einseitig is not null && m_oAlignment_InselE_Versatz_einseitig is not null && m_oProfile_E_Versatz_einseitig is not null)
                    {
                        AddTargets_Breite(oBaselineRegion, left, m_oAlignment_InselA_Versatz_einseitig, m_oProfile_A_Versatz_einseitig);
                        AddTargets_Breite(oBaselineRegion1, left, m_oAlignment_InselE_Versatz_einseitig, m_oProfile_E_Versatz_einseitig);
                    }
                    else
                    {
                        AddTargets_Breite(oBaselineRegion, left, m_oAlignment_InselA_einseitig, m_oProfile_A_einseitig);
                        AddTargets_Breite(oBaselineRegion1, left, m_oAlignment_InselE_einseitig, m_oProfile_E_einseitig);
                    }
                }
            }
            else
            {
                // Other island types target the offset island axes and raised profiles when all
                // four exist, and otherwise the island axes and their own profiles.
                if (m_oAlignment_InselA_Versatz is not null && m_oProfile_A_Versatz is not null && m_oAlignment_InselE_Versatz is not null && m_oProfile_E_Versatz is not null)
                {
                    AddTargets_Breite(oBaselineRegion, left, m_oAlignment_InselA_Versatz, m_oProfile_A_Versatz);
                    AddTargets_Breite(oBaselineRegion1, left, m_oAlignment_InselE_Versatz, m_oProfile_E_Versatz);
                }
                else
                {
                    AddTargets_Breite(oBaselineRegion, left, m_oAlignment_InselA, m_oProfile_A);
                    AddTargets_Breite(oBaselineRegion1, left, m_oAlignment_InselE, m_oProfile_E);
                }
            }
    }

    protected void GetIntersectionPoints(Alignment alignment, Alignment alignment_LR, Point3d point, ref Point3d intersect, Baseline baseline = null)
    {
        // Finds where a line perpendicular to the baseline through point, reaching 100 to each
        // side, crosses alignment_LR. The direction is read at the station of point's nearest
        // position on alignment, and OriginBaseline is used when no baseline is given. The line
        // exists in memory only and is never added to the drawing.
        if (baseline is null)
        {
            baseline = OriginBaseline;
        }
        Double station = 0;
        Point3d newpoint = Point3d.Origin;
        Civil3DFunctions.GetNearestPointOnAligment(alignment, point, ref station, ref newpoint);
        Vector3d direction = baseline.GetDirectionAtStation(station);
        Double inAngle = new Point3d(0, 0, 0).GetVectorTo(new Point3d(direction.X, direction.Y, 0)).GetAngle2d();
        Point3d p3 = new Point3d(point.X + (Math.Cos(inAngle + (Math.PI / 2)) * 100), point.Y + (Math.Sin(inAngle + (Math.PI / 2)) * 100), 0);
        Point3d p4 = new Point3d(point.X + (Math.Cos(inAngle - (Math.PI / 2)) * 100), point.Y + (Math.Sin(inAngle - (Math.PI / 2)) * 100), 0);
        Line l = new Line(p3, p4);
        intersect = Civil3DFunctions.GetIntersectionWithLine(alignment_LR, l);
    }
    #endregion
}
}
