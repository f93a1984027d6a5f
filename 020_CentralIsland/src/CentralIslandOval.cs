/*
 * Builds the Civil 3D geometry for an oval central island on a corridor: offset helper alignments,
 * widened carriageway alignments on both sides, the island start and end outlines, and the
 * profiles, baselines and regions that tie them into the origin corridor. The calls depend on
 * their order. MakePoints fills the station points and HelpInselL/HelpInselR.
 * MakeCrossingAufweitung reads these to build the widenings, and it stores the solutionradius
 * fields, the intersect points and the island start and end points. MakeCrossingInsel consumes all
 * of that to draw the island. SettingsData.InselTyp (ovalbeidseitig, ovalrechts, ovallinks)
 * selects between two-sided and one-sided branches throughout, and the objects created here are
 * opened for write in the shared OriginTransaction.
 */
using System;
using Autodesk.Aec.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using AutoCAD.Extensions.Geometry;
using CentralIsland.Properties;

namespace CentralIsland
{
    /// <summary>
    /// Oval variant of CentralIsland; it overrides the point, widening and island steps and works
    /// on fields not declared here, such as SettingsData, OriginAlignment, OriginBaseline and
    /// OriginCorridor.
    /// </summary>
    public class CentralIslandOval : CentralIsland
    {
        #region +++++ Construction/Destruction ++++++++++++++++++++++++++++++++++++++
        /// <summary>
        /// Passes the creation context straight to the base; all geometry work happens later in the
        /// overridden Make methods.
        /// </summary>
        public CentralIslandOval(CreateCentralIsland createcentralisland)
            : base(createcentralisland)
        { }
        #endregion
        
        #region +++++ Overridden members ++++++++++++++++++++++++++++++++++++++++++++
        /// <summary>
        /// Definition der Hilfsgeraden und Punkte auf den Hilfsachsen 
        /// </summary>
        public override void MakePoints()
        {
            // Anfang Länge Insel
            StartStationGesamt = SettingsData.ActStationAsDouble - SettingsData.GesamtLaengeInsel / 2;
            // The island length is centred on the active station: with ActStationAsDouble 100 and
            // GesamtLaengeInsel 40 the start station is 80 and the end station is 120. Both are
            // turned into XYZ on the origin baseline at zero offset and elevation.
            _startpoint = OriginBaseline.StationOffsetElevationToXYZ(new Point3d(StartStationGesamt, 0, 0));
            EndStationGesamt = SettingsData.ActStationAsDouble + SettingsData.GesamtLaengeInsel / 2;
            _endpoint = OriginBaseline.StationOffsetElevationToXYZ(new Point3d(EndStationGesamt, 0, 0));
            // parallel Achse
            string aglname = OriginAlignment.Name + "_HelpL";
            // Helper alignment offset from the origin alignment by half the island width
            // (Inselbreite 6 gives +3), named after the origin alignment plus a suffix; the right
            // helper below uses the negative offset.
            var pao = Alignment.CreateOffsetAlignment(_db, aglname, OriginAlignment.Name,
                SettingsData.Inselbreite / 2, OriginAlignment.StyleName);
            // Kept in HelpInselL, which MakeCrossingAufweitung later passes as the helper path on
            // that side of the island.
            HelpInselL = OriginTransaction.GetObject(pao, OpenMode.ForWrite) as Alignment;
            DeleteAlignment(HelpInselL);
            aglname = OriginAlignment.Name + "_HelpR";
            // Same construction for the right side with -Inselbreite/2, e.g. -3 for a width of 6.
            pao = Alignment.CreateOffsetAlignment(_db,aglname, OriginAlignment.Name,
                -SettingsData.Inselbreite / 2, OriginAlignment.StyleName);
            HelpInselR =  OriginTransaction.GetObject(pao, OpenMode.ForWrite) as Alignment;
            DeleteAlignment(HelpInselR);
            // SSLenght only receives the station from each nearest-point query and is not read
            // back in this method.
            Double SSLenght = 0;
            // Anfang gerade
            StartStationGesamt = SettingsData.ActStationAsDouble;
            // The straight and curve points below are all projected from ActStationAsDouble at
            // zero offset, so each left/right pair is the foot of that one station point on the
            // left and right helper alignment.
            _geradestartpoint = OriginBaseline.StationOffsetElevationToXYZ(new Point3d(StartStationGesamt, 0, 0));
            // GetNearestPointOnAligment takes the point by value and writes the station and the
            // projected point into its two ref arguments; here the left point lands in
            // _geradestartleftpoint.
            Civil3DFunctions.GetNearestPointOnAligment(HelpInselL, _geradestartpoint, ref SSLenght, ref _geradestartleftpoint);
            Civil3DFunctions.GetNearestPointOnAligment(HelpInselR, _geradestartpoint, ref SSLenght, ref _geradestartrightpoint);
            // Ende gerade
            EndStationGesamt = SettingsData.ActStationAsDouble;
            // End of the straight, projected the same way onto both helpers.
            _geradeendpoint = OriginBaseline.StationOffsetElevationToXYZ(new Point3d(EndStationGesamt, 0, 0));
            Civil3DFunctions.GetNearestPointOnAligment(HelpInselL, _geradeendpoint, ref SSLenght, ref _geradeendleftpoint);
            Civil3DFunctions.GetNearestPointOnAligment(HelpInselR, _geradeendpoint, ref SSLenght, ref _geradeendrightpoint);
            // Anfang Kurve
            StartStationGesamt = SettingsData.ActStationAsDouble;
            _kruemmungstartpoint = OriginBaseline.StationOffsetElevationToXYZ(new Point3d(StartStationGesamt, 0, 0));
            // The left curve-start point is stored in _ruemmungstartleftpoint, the field
            // MakeCrossingAufweitung passes as the left curve start of the widening.
            Civil3DFunctions.GetNearestPointOnAligment(HelpInselL, _kruemmungstartpoint, ref SSLenght, ref _ruemmungstartleftpoint);
            Civil3DFunctions.GetNearestPointOnAligment(HelpInselR, _kruemmungstartpoint, ref SSLenght, ref _kruemmungstartrightpoint);
            // Ende Kurve
            EndStationGesamt = SettingsData.ActStationAsDouble;
            // Curve end, projected onto both helpers; these are the curve-end arguments of the
            // widening calls.
            _kruemmungendpoint = OriginBaseline.StationOffsetElevationToXYZ(new Point3d(EndStationGesamt, 0, 0));
            Civil3DFunctions.GetNearestPointOnAligment(HelpInselL, _kruemmungendpoint, ref SSLenght, ref _kruemmungendleftpoint);
            Civil3DFunctions.GetNearestPointOnAligment(HelpInselR, _kruemmungendpoint, ref SSLenght, ref _kruemmungendrightpoint);
        }
        /// <summary>
        /// Creates the widened carriageway alignments on both sides, their target offsets,
        /// profiles, baselines and regions. It then finds where a rounding circle of radius
        /// Abrundungsradius touches the two parallel widenings at island start and end. When either
        /// touching point cannot be found it returns the result of ReturnFalseAction; otherwise it
        /// sets _inselstartpoint and _inselendpoint for MakeCrossingInsel and returns true.
        /// </summary>
        public override bool MakeCrossingAufweitung()
        {
            //--------------------------------------------------------------------------------------------
            // Radien auf der Fahrbahn sind = (Radius Hilfsachse - Abrundungsradius) + Entwässerungum
            //--------------------------------------------------------------------------------------------
            var pao = Alignment.Create(m_doc, SettingsData.InselName + Resources._Achse_Aufweitung_rechts,
                ObjectId.Null, SettingsData.AlignmentLayerId,
                SettingsData.AlignmentStyleId, SettingsData.AlignmentLabelStyleId);
            // Both widening alignments are created empty and without a site (ObjectId.Null);
            // GenerateWidening fills them further down.
            var pao2 = Alignment.Create(m_doc, SettingsData.InselName + Resources._Achse_Aufweitung_links,
               ObjectId.Null, SettingsData.AlignmentLayerId,
               SettingsData.AlignmentStyleId, SettingsData.AlignmentLabelStyleId);
            m_oAlignment_R = OriginTransaction.GetObject(pao, OpenMode.ForWrite) as Alignment;
            m_oAlignment_L = OriginTransaction.GetObject(pao2, OpenMode.ForWrite) as Alignment;
            // Each created object is tagged through DeleteIsland.Create_Extenteddata with the
            // project extended-data name and this island instance.
            DeleteIsland.Create_Extenteddata(pao, Name_Extenteddata_Projekt, this, true, false);
            DeleteIsland.Create_Extenteddata(pao2, Name_Extenteddata_Projekt, this, true, false);

            // A second pair of alignments receives the parallel widening used to locate the island
            // outline; the right one is filled from the left helper and the left one from the
            // right helper.
            var pao3 = Alignment.Create(m_doc, SettingsData.InselName + "_Achse_Aufweitung_rechts_§§§",
                ObjectId.Null, SettingsData.AlignmentLayerId,
               SettingsData.AlignmentStyleId, SettingsData.AlignmentLabelStyleId);
            var pao4 = Alignment.Create(m_doc, SettingsData.InselName + "_Achse_Aufweitung_links_§§§",
                ObjectId.Null, SettingsData.AlignmentLayerId,
              SettingsData.AlignmentStyleId, SettingsData.AlignmentLabelStyleId);
            var m_oparallelAlignment_R = OriginTransaction.GetObject(pao3, OpenMode.ForWrite) as Alignment;
            var m_oparallelAlignment_L = OriginTransaction.GetObject(pao4, OpenMode.ForWrite) as Alignment;
            DeleteAlignment(m_oparallelAlignment_L);
            DeleteAlignment(m_oparallelAlignment_R);

            // solutionradius sind wie folg definiert,
            // bei Links eigenommen, left.top,left.right,top.right,top.left,right.bottom, right.left, bottom.left, bottom.right
            // somit bei allen Gemeinsam die äußeren Bögen rot links jeweils die sind links jeweils blau
            solutionradiusL1 = 0;
            // All eight solution radii are reset to 0 before GenerateWidening_beidseitig refills
            // them, so values from an earlier run on the same instance do not reach
            // MakeCrossingInsel.
            solutionradiusR1 = 0;
            solutionradiusL3 = 0;
            solutionradiusR3 = 0;
            solutionradiusL2 = 0;
            solutionradiusR2 = 0;
            solutionradiusL4 = 0;
            solutionradiusR4 = 0;
            // HelpInselL with left=false draws into the right parallel alignment and yields the L
            // radii; HelpInselR with left=true draws into the left one and yields the R radii.
            // Start point, curve start and curve end on the helper, and end point bound the two
            // transitions.
            GenerateWidening_beidseitig(HelpInselL, false, m_oparallelAlignment_R,  _startpoint,
                 _ruemmungstartleftpoint, _kruemmungendleftpoint,  _endpoint, ref solutionradiusL1,ref solutionradiusL2,ref solutionradiusL3, ref solutionradiusL4);
            GenerateWidening_beidseitig(HelpInselR, true, m_oparallelAlignment_L,  _startpoint,
                 _kruemmungstartrightpoint, _kruemmungendrightpoint,  _endpoint, ref solutionradiusR1, ref solutionradiusR2, ref solutionradiusR3, ref solutionradiusR4);
            //Alignment PaÜand Aufweitung fahban Rechts und Links
            //ziel Alignment links und rechts
            Double uselessradius = 0.0;
            // The same points build the widening proper; its radii all go into one throwaway
            // variable, since the island uses the radii from the parallel pass above.
            GenerateWidening(HelpInselL, false, m_oAlignment_R, _startpoint,
               _ruemmungstartleftpoint, _kruemmungendleftpoint,  _endpoint, ref uselessradius, ref uselessradius, ref uselessradius);
            GenerateWidening(HelpInselR, true, m_oAlignment_L, _startpoint,
                _kruemmungstartrightpoint, _kruemmungendrightpoint, _endpoint, ref uselessradius, ref uselessradius, ref uselessradius);

            //Zielachse erstellen für die Abwicklung der Aufweitung bei einseitigem Aufweitungen auf einer Seit nicht entlang der Senkrechten BOGEN
            var klos = Civil3DFunctions.GetClosestLine(m_oAlignment_R, OriginPickPoint);
            var klos2 = Civil3DFunctions.GetClosestLine(m_oAlignment_L, OriginPickPoint);
            alignmentcenterL = Point3d.Origin;
            alignmentcenterR = Point3d.Origin;
            // GetClosestLine yields the entity of each widening nearest the pick point. Only when
            // the right one is an arc and the island is not flagged Oval are the arc centres kept;
            // otherwise both centres stay at the origin.
            if (klos.EntityType == AlignmentEntityType.Arc && !SettingsData.Oval)
            {
                alignmentcenterL = new Point3d(((AlignmentArc)klos).CenterPoint.X, ((AlignmentArc)klos).CenterPoint.Y, 0);
                alignmentcenterR = new Point3d(((AlignmentArc)klos2).CenterPoint.X, ((AlignmentArc)klos2).CenterPoint.Y, 0);
            }
            var objid = m_oAlignment_R.ObjectId;
            // Target alignment for the right widening, offset from it by StrassenbreiteLinks; the
            // left target below uses -StrassenbreiteRechts.
            var aoid = Alignment.CreateOffsetAlignment(
                SettingsData.InselName + Resources._ZielAchse_Aufweitung_rechts,
                objid, SettingsData.StrassenbreiteLinks,
                SettingsData.AlignmentStyleId);
            m_oAlignmentOffsetR = OriginTransaction.GetObject(aoid, OpenMode.ForWrite) as Alignment;

            objid = m_oAlignment_L.ObjectId;
            aoid = Alignment.CreateOffsetAlignment(
                SettingsData.InselName + Resources._ZielAchse_Aufweitung_links,
                objid, -SettingsData.StrassenbreiteRechts,
                SettingsData.AlignmentStyleId);
            // Both target offsets are tagged only after both exist, using their ObjectIds.
            m_oAlignmentOffsetL = OriginTransaction.GetObject(aoid, OpenMode.ForWrite) as Alignment;
            DeleteIsland.Create_Extenteddata(m_oAlignmentOffsetL.ObjectId, Name_Extenteddata_Projekt, this, true, false);
            DeleteIsland.Create_Extenteddata(m_oAlignmentOffsetR.ObjectId, Name_Extenteddata_Projekt, this, true, false);
            //-----------------------------------------------------------------------------------

            //Zielgradienten definieren
            m_oProfile_ZielGradienteR = ProfilData(OriginTransaction, m_oAlignmentOffsetR,
                SettingsData.InselName + Resources._ZielGradiente_Aufweitung_links, 0);
            // ProfilData builds a profile on the given alignment with the given name; its last
            // argument is 0 here, where the island profiles pass Inselhoehe. Target profiles are
            // made for the offset targets first, then grade profiles for the widenings.
            DeleteIsland.Create_Extenteddata(m_oProfile_ZielGradienteR.ObjectId, Name_Extenteddata_Projekt, this, true, false);

            m_oProfile_ZielGradienteL = ProfilData(OriginTransaction, m_oAlignmentOffsetL,
                SettingsData.InselName + Resources._ZielGradiente_Aufweitung_rechts, 0);
            DeleteIsland.Create_Extenteddata(m_oProfile_ZielGradienteL.ObjectId, Name_Extenteddata_Projekt, this, true, false);
            // Gradienten definieren
            m_oProfile_GradienteR = ProfilData(OriginTransaction, m_oAlignment_R,
                SettingsData.InselName + Resources._Gradiente_Aufweitung_links, 0);
            DeleteIsland.Create_Extenteddata(m_oProfile_GradienteR.ObjectId, Name_Extenteddata_Projekt, this, true, false);

            m_oProfile_GradienteL = ProfilData(OriginTransaction, m_oAlignment_L,
                SettingsData.InselName + Resources._Gradiente_Aufweitung_rechts, 0);
            DeleteIsland.Create_Extenteddata(m_oProfile_GradienteL.ObjectId, Name_Extenteddata_Projekt, this, true, false);

            //-----------------------------------------------------------------------------------

            //Baseline definieren
            m_oBaseLine_R = OriginCorridor.Baselines.Add(
                SettingsData.InselName + Resources._Basislinie_Fahrbahn_rechts,
                m_oAlignment_R.ObjectId,
                m_oProfile_GradienteR.ObjectId);

            // Each widening becomes a baseline in the origin corridor with its grade profile;
            // MakeCrossingInsel reads these baselines' stations again.
            m_oBaseLine_L = OriginCorridor.Baselines.Add(
                SettingsData.InselName + Resources._Basislinie_Fahrbahn_links,
                m_oAlignment_L.ObjectId,
                m_oProfile_GradienteL.ObjectId);

            // Region limits are clamped to the alignment: a baseline start of -0.5 becomes 0, and
            // an end of 105 on an alignment 104.2 long becomes 104.2.
            var dSSLStationMinCrossingL = Math.Max(0, m_oBaseLine_L.StartStation);
            var dSSLStationMaxCrossingL = Math.Min(m_oAlignment_L.Length, m_oBaseLine_L.EndStation);

            var dSSLStationMinCrossingR = Math.Max(0, m_oBaseLine_R.StartStation);
            var dSSLStationMaxCrossingR = Math.Min(m_oAlignment_R.Length, m_oBaseLine_R.EndStation);

            // A region is added only when an assembly name other than keinQuerschnitt is set;
            // otherwise m_oBaselineRegionCrossingR keeps its previous value, which the
            // surface-target copy below checks for null.
            if (!SettingsData.NameStraßeRechts.Equals(Resources.keinQuerschnitt))
            {
                // Baseline und Regionen(= PaO BEREICHE) Fahrbahn RECHTS 
                m_oBaselineRegionCrossingR = m_oBaseLine_R.BaselineRegions.Add(
                    SettingsData.InselName + Resources._Bereich_Fahrbahn_links,
                    SettingsData.NameStraßeRechts,
                    dSSLStationMinCrossingR, dSSLStationMaxCrossingR);
                //Häufigkeit
                SetAppliedFrequency(m_oBaselineRegionCrossingR);
                // The left and right width targets both point at the same offset target alignment
                // and its target profile.
                AddTargets_Breite(m_oBaselineRegionCrossingR, Resources.LINKS, m_oAlignmentOffsetR,
                    m_oProfile_ZielGradienteR);
                AddTargets_Breite(m_oBaselineRegionCrossingR, Resources.RECHTS, m_oAlignmentOffsetR,
                    m_oProfile_ZielGradienteR);
            }

            // Same rule for the left side, using NameStraßeLinks.
            if (!SettingsData.NameStraßeLinks.Equals(Resources.keinQuerschnitt))
            {
                // Baseline und Regionen(= PaO BEREICHE) Fahrbahn LINKS 
                m_oBaselineRegionCrossingL = m_oBaseLine_L.BaselineRegions.Add(
                    SettingsData.InselName + Resources._Bereich_Fahrbahn_rechts,
                    SettingsData.NameStraßeLinks,
                    dSSLStationMinCrossingL, dSSLStationMaxCrossingL);
                //Häufigkeit
                SetAppliedFrequency(m_oBaselineRegionCrossingL);
                AddTargets_Breite(m_oBaselineRegionCrossingL, Resources.LINKS, m_oAlignmentOffsetL,
                    m_oProfile_ZielGradienteL);
                AddTargets_Breite(m_oBaselineRegionCrossingL, Resources.RECHTS, m_oAlignmentOffsetL,
                    m_oProfile_ZielGradienteL);
            }

            // wenn die Fahrbahn auf den Straßenrand treffen soll, wird alles was von der Straßenachse die dem Straßenrand entspricht
            // kopiert auf der Zielof der Aufweitung entsprechend angelegt mit KOpierter Targeteinstellung
            if (!SettingsData.IsStreetBoundRight && m_oBaselineRegionCrossingL != null)
            {
                // When not bound to the street edge, the origin region's surface targets are
                // copied onto both sides of the widened region; IsStreetBoundRight governs the
                // left crossing region and IsStreetBoundLeft the right one.
                CopySurfaceTargets(OriginRegion, m_oBaselineRegionCrossingL, Resources.RECHTS, SubassemblyLogicalNameType.Surface, false);
                CopySurfaceTargets(OriginRegion, m_oBaselineRegionCrossingL, Resources.LINKS, SubassemblyLogicalNameType.Surface, false);
            }
            if (!SettingsData.IsStreetBoundLeft && m_oBaselineRegionCrossingR != null)
            {
                CopySurfaceTargets(OriginRegion, m_oBaselineRegionCrossingR, Resources.RECHTS, SubassemblyLogicalNameType.Surface, false);
                CopySurfaceTargets(OriginRegion, m_oBaselineRegionCrossingR, Resources.LINKS, SubassemblyLogicalNameType.Surface, false);
            }

            //------------------------------------------------------------------------------------------------------------------------------
            //Schnittpunkte der Geraden am Inselanfang / Insel selbst bzw am -Ende berechnen noch nicht die Berühungspunkte L und R!!!
            //auf den parallelAlignment  (r/g) werden die horizontalen in (rote, gelbe) und auf den Achsen senkrecht (grüne,blaue) Linien gebildet noch nicht die Berühungspunkte L und R!!!
            //------------------------------------------------------------------------------------------------------------------------------

            Point3d comparepointa = Point3d.Origin;
            Point3d comparepointb = Point3d.Origin;
            // The intersect points start at the origin, the value GetOvalIntersectionPoints treats
            // as not found.
            intersectLA = Point3d.Origin;
            intersectLE = Point3d.Origin;
            intersectRA = Point3d.Origin;
            intersectRE = Point3d.Origin;
            AlignmentCurve rund;
            Point3d pcenter;
            // Entity 0 of the right parallel widening is used at the island start and entity 3 at
            // the end. The midpoint of its chord is the reference point for picking the nearby
            // entities, e.g. (2,1) for a start at (0,0) and an end at (4,2).
            rund = (AlignmentCurve)m_oparallelAlignment_R.Entities[0];
            pcenter = new Point3d((rund.StartPoint.X + rund.EndPoint.X) / 2, (rund.StartPoint.Y + rund.EndPoint.Y) / 2, 0);
            // The fourth argument receives the point on the first (left parallel) alignment, so
            // intersectRA gets the left point and intersectLA the right one; count 1 and 3 keep
            // the temporary helper names apart.
            if (!GetOvalIntersectionPoints(m_oparallelAlignment_L, m_oparallelAlignment_R, pcenter, ref intersectRA, ref intersectLA, ref comparepointa, 1))
            {
                // ReturnFalseAction receives the keineErzeugung message, and its result ends the
                // method.
                return ReturnFalseAction(Resources.keineErzeugung);
            }
       
            // The end rounding repeats the search on entity 3, filling intersectRE, intersectLE
            // and comparepointb.
            rund = (AlignmentCurve)m_oparallelAlignment_R.Entities[3];
            pcenter = new Point3d((rund.StartPoint.X + rund.EndPoint.X) / 2, (rund.StartPoint.Y + rund.EndPoint.Y) / 2, 0);
            if (!GetOvalIntersectionPoints(m_oparallelAlignment_L, m_oparallelAlignment_R, pcenter, ref intersectRE, ref intersectLE, ref comparepointb, 3))
            {
                return ReturnFalseAction(Resources.keineErzeugung);
            }
            // If StationOffset throws, stationa and stationb stay 0 because the catch swallows any
            // exception; offset is overwritten and not used.
            Double stationa = 0, stationb = 0, offset = 0; 
            try
            {
                OriginAlignment.StationOffset(comparepointa.X, comparepointa.Y, ref stationa, ref offset);
                OriginAlignment.StationOffset(comparepointb.X, comparepointb.Y, ref stationb, ref offset);
            }
            catch { }
            // The island tip lies one rounding radius beyond the circle centre along the origin
            // baseline: stationa 95 with Abrundungsradius 2 gives station 93 at the start, and
            // stationb 130 gives 132 at the end.
            _inselstartpoint = OriginBaseline.StationOffsetElevationToXYZ(new Point3d(stationa - SettingsData.Abrundungsradius, 0, 0));
            _inselendpoint = OriginBaseline.StationOffsetElevationToXYZ(new Point3d(stationb + SettingsData.Abrundungsradius, 0, 0));
            //---------------------------------------------

            // Baseline und Regionen(= PaO BEREICHE) Fahrbahn

            SetAppliedFrequency(m_oBaselineRegionCrossingR);
            // Applied frequency is set again on both crossing regions after all targets are in
            // place.
            SetAppliedFrequency(m_oBaselineRegionCrossingL);

            return true;
        }
        /// <summary>
        /// Builds the island outline alignments at start and end, in full and one-sided variants,
        /// and their profiles at Inselhoehe. It adds crossing stations where the origin alignment
        /// meets the widenings, then creates the island baselines via CreateInsel and fills the
        /// remaining carriageway pieces. It relies on the widenings, solution radii, intersect
        /// points, island points and crossing regions left by MakeCrossingAufweitung, and returns
        /// true at its end.
        /// </summary>
        public override bool MakeCrossingInsel()
        {
            //--------------------------------------------------------
            //         Anfangsachsen   Ach___AI

            string hszname = SettingsData.InselName + Resources._Achse_Inselanfang;
            var aoid = Alignment.Create(m_doc,
                hszname, ObjectId.Null, SettingsData.AlignmentLayerId, SettingsData.AlignmentStyleId,
                SettingsData.AlignmentLabelStyleId);
            // The start outline is created empty and filled below; its name hszname is kept for
            // CreateInsel.
            m_oAlignment_InselA = OriginTransaction.GetObject(aoid, OpenMode.ForWrite) as Alignment;

            //--------------------------------------------------------
            //         Endachsen Ach_ZI
            string hsznameE = SettingsData.InselName + Resources._Achse_Inselende;
            var aoidE = Alignment.Create(m_doc,
                hsznameE, ObjectId.Null, SettingsData.AlignmentLayerId, SettingsData.AlignmentStyleId,
                SettingsData.AlignmentLabelStyleId);
            m_oAlignment_InselE = OriginTransaction.GetObject(aoidE, OpenMode.ForWrite) as Alignment;
            DeleteIsland.Create_Extenteddata(aoid, Name_Extenteddata_Projekt, this, true, false);
            DeleteIsland.Create_Extenteddata(aoidE, Name_Extenteddata_Projekt, this, true, false);
            // Anfang einseitige Insel
            string hszname2 = SettingsData.InselName + Resources._Achse_Inselanfang_einseitig;
            aoid = Alignment.Create(m_doc,
                hszname2, ObjectId.Null, SettingsData.AlignmentLayerId, SettingsData.AlignmentStyleId,
                SettingsData.AlignmentLabelStyleId);
            // A second, one-sided outline pair always receives the Ziel variant and its own
            // profile.
            m_oAlignment_InselA_einseitig = OriginTransaction.GetObject(aoid, OpenMode.ForWrite) as Alignment;
            // Ende einseitige Insel
            string hszname3 = SettingsData.InselName + Resources._Achse_Inselende_einseitig;
            aoidE = Alignment.Create(m_doc,
                hszname3, ObjectId.Null, SettingsData.AlignmentLayerId, SettingsData.AlignmentStyleId,
                SettingsData.AlignmentLabelStyleId);
            m_oAlignment_InselE_einseitig = OriginTransaction.GetObject(aoidE, OpenMode.ForWrite) as Alignment;
            DeleteIsland.Create_Extenteddata(aoid, Name_Extenteddata_Projekt, this, true, false);
            DeleteIsland.Create_Extenteddata(aoidE, Name_Extenteddata_Projekt, this, true, false);
            //--------------------------------------------------------
            //Parallelalignment erstellen Rechts Aufweitung (r) (senkrechtem Part Insel zusätzlich (y)->Insel einseitig (Pla)
            Point3d intersectLRinselA = Point3d.Origin;
            Point3d intersectLRinselE = Point3d.Origin;
            //intersectLRinselA = Parallel Aufweitung zum AchseRechts Anfang, intersectLRA = zusätzlich bei einseitiger Insel 
            GetIntersectionPoints(OriginAlignment, m_oAlignment_R, _uebergangstartpoint, ref intersectLRinselA);
            GetIntersectionPoints(OriginAlignment, m_oAlignment_L, _uebergangstartpoint, ref intersectLRinselE);
            Double StationSekundaerminselAendedirektpunkt = 0, offset2 = 0;
            Point3d vollständigerpunkt = Point3d.Origin;
            // One variable holds first the left station and then the right one; the left station
            // goes into _stationlistRechts and the right one into _stationlistLinks.
            Civil3DFunctions.GetNearestPointOnAligment(m_oAlignment_L, intersectLRinselE, ref StationSekundaerminselAendedirektpunkt, ref vollständigerpunkt);
            Civil3DFunctions.AddStation(StationSekundaerminselAendedirektpunkt, m_oBaselineRegionCrossingL);
            _stationlistRechts.Add(StationSekundaerminselAendedirektpunkt);
            Civil3DFunctions.GetNearestPointOnAligment(m_oAlignment_R, intersectLRinselA, ref StationSekundaerminselAendedirektpunkt, ref vollständigerpunkt);
            Civil3DFunctions.AddStation(StationSekundaerminselAendedirektpunkt, m_oBaselineRegionCrossingR);
            _stationlistLinks.Add(StationSekundaerminselAendedirektpunkt);

            AlignmentCurve arcelseright;
            // The end point of the first entity of each widening, flattened to Z=0, becomes the
            // curve point (curvecenterR / curvecenterL) of the island start.
            arcelseright = m_oAlignment_R.Entities[0] as AlignmentCurve;
            Point3d endright = new Point3d(arcelseright.EndPoint.X, arcelseright.EndPoint.Y, 0);
            arcelseright = m_oAlignment_L.Entities[0] as AlignmentCurve;
            Point3d endleft = new Point3d(arcelseright.EndPoint.X, arcelseright.EndPoint.Y, 0);
            // Two-sided islands get the six-curve outline through both rounding touch points;
            // one-sided islands get the straight, half-radius and solution-radius outline. The
            // start call passes the radii as R2, R1, L1, L2.
            if (SettingsData.InselTyp.Equals(Resources.ovalbeidseitig))
            {
                // Insel Anfang erstellen 
                GenerateIsland(true, m_oAlignment_InselA, solutionradiusR2, solutionradiusR1, solutionradiusL1, solutionradiusL2, intersectLRinselA, endright, intersectLA, _inselstartpoint,
                    intersectRA, endleft, intersectLRinselE);
                //Insel einseitig für Entwasserung ->hier wird nur der Anfang ausgewertet
            }
            else
            {
                GenerateIsland_einseitig(true, m_oAlignment_InselA, solutionradiusR2, solutionradiusR1, solutionradiusL1, solutionradiusL2, intersectLRinselA, endright, _inselstartpoint,
                    endleft, intersectLRinselE);
            }
            // hier wird nur das Ziel angelegt noch keine Targets/Subassemlies
            GenerateIsland_einseitig_Ziel(true, m_oAlignment_InselA_einseitig, solutionradiusR2, solutionradiusR1, solutionradiusL1, solutionradiusL2, intersectLRinselA, endright, _inselstartpoint,
                  endleft, intersectLRinselE);
            // Profile of the one-sided start outline at Inselhoehe.
            m_oProfile_A_einseitig =
           ProfilData(OriginTransaction, m_oAlignment_InselA_einseitig, SettingsData.InselName + Resources._Gradiente_Inselanfang_einseitig, SettingsData.Inselhoehe);

            // Repeated for the island end around _uebergangendpoint; intersectLRinselA/E are
            // overwritten, and the stations go to the regions and lists in the same crossed order
            // as at the start.
            GetIntersectionPoints(OriginAlignment, m_oAlignment_R, _uebergangendpoint, ref intersectLRinselA);
            GetIntersectionPoints(OriginAlignment, m_oAlignment_L, _uebergangendpoint, ref intersectLRinselE);
            Civil3DFunctions.GetNearestPointOnAligment(m_oAlignment_L, intersectLRinselE, ref StationSekundaerminselAendedirektpunkt, ref vollständigerpunkt);
            Civil3DFunctions.AddStation(StationSekundaerminselAendedirektpunkt, m_oBaselineRegionCrossingL);
            _stationlistRechts.Add(StationSekundaerminselAendedirektpunkt);
            Civil3DFunctions.GetNearestPointOnAligment(m_oAlignment_R, intersectLRinselA, ref StationSekundaerminselAendedirektpunkt, ref vollständigerpunkt);
            Civil3DFunctions.AddStation(StationSekundaerminselAendedirektpunkt, m_oBaselineRegionCrossingR);
            _stationlistLinks.Add(StationSekundaerminselAendedirektpunkt);
            // Index of the widening's end entity. It is 2 normally, but GenerateWidening adds a
            // single entity on the side facing a one-sided island. The left widening of an
            // ovalrechts island and the right widening of an ovallinks island therefore only have
            // entity 0.
            int val = 2;
            if (SettingsData.InselTyp.Equals(Resources.ovalrechts))
            {
                val = 0;
            }
            arcelseright = m_oAlignment_L.Entities[val] as AlignmentCurve;
            endleft = new Point3d(arcelseright.EndPoint.X, arcelseright.EndPoint.Y, 0);
            val = 2;
            if (SettingsData.InselTyp.Equals(Resources.ovallinks))
            {
                val = 0;
            }
            arcelseright = m_oAlignment_R.Entities[val] as AlignmentCurve;
            endright = new Point3d(arcelseright.EndPoint.X, arcelseright.EndPoint.Y, 0);
            if (SettingsData.InselTyp.Equals(Resources.ovalbeidseitig))
            {
                // Two-sided end: the left arguments now come first (L3, L4, R4, R3), mirroring the
                // start call.
                GenerateIsland(false, m_oAlignment_InselE, solutionradiusL3, solutionradiusL4, solutionradiusR4, solutionradiusR3, intersectLRinselE, endleft, intersectRE, _inselendpoint,
                    intersectLE, endright, intersectLRinselA);
                GenerateIsland_einseitig_Ziel(false, m_oAlignment_InselE_einseitig, solutionradiusL3, solutionradiusL4, solutionradiusR4, solutionradiusR3, intersectLRinselE, endleft, _inselendpoint,
                     endright, intersectLRinselA);
            }
            else
            {
                // One-sided end: endright and endleft are both set to the end of entity 2 of the
                // widening that carries the full transition, the left one for ovallinks and the
                // right one otherwise.
                if (SettingsData.InselTyp.Equals(Resources.ovallinks))
                {
                    arcelseright = (AlignmentCurve)m_oAlignment_L.Entities[2];
                }
                else
                {
                    arcelseright = (AlignmentCurve)m_oAlignment_R.Entities[2];
                }
                endright = new Point3d(arcelseright.EndPoint.X, arcelseright.EndPoint.Y, 0);
                endleft = new Point3d(arcelseright.EndPoint.X, arcelseright.EndPoint.Y, 0);
                GenerateIsland_einseitig(false, m_oAlignment_InselE, solutionradiusL3, solutionradiusL4, solutionradiusR4, solutionradiusR3, intersectLRinselE, endleft, _inselendpoint,
                    endright, intersectLRinselA);
                GenerateIsland_einseitig_Ziel(false, m_oAlignment_InselE_einseitig, solutionradiusL3, solutionradiusL4, solutionradiusR4, solutionradiusR3, intersectLRinselE, endleft, _inselendpoint,
                        endright, intersectLRinselA);
            }
            // Profile of the one-sided end outline at Inselhoehe.
            m_oProfile_E_einseitig =
              ProfilData(OriginTransaction, m_oAlignment_InselE_einseitig, SettingsData.InselName + Resources._Gradiente_Inselende_einseitig, SettingsData.Inselhoehe);
            //--------------------------------------------------------
            // Inselanfang BaseLine und Regionen Anlegen
            CreateInsel(hszname, hsznameE, hszname2, hszname3);

            // Region limits are recomputed from the baselines made in MakeCrossingAufweitung,
            // clamped to 0 and to the alignment length as there.
            var dSSLStationMinCrossingL = Math.Max(0, m_oBaseLine_L.StartStation);
            var dSSLStationMaxCrossingL = Math.Min(m_oAlignment_L.Length, m_oBaseLine_L.EndStation);

            var dSSLStationMinCrossingR = Math.Max(0, m_oBaseLine_R.StartStation);
            var dSSLStationMaxCrossingR = Math.Min(m_oAlignment_R.Length, m_oBaseLine_R.EndStation);

            // Baseline und Regionen(= PaO BEREICHE) Fahrbahn
            if (SettingsData.InselTyp.Equals(Resources.ovalbeidseitig))
            {
                // Reststücke receives these limits and the four rounding touch points; the
                // one-sided case derives its ranges from the island outlines instead.
                Reststücke(dSSLStationMinCrossingR, dSSLStationMaxCrossingR, dSSLStationMinCrossingL, dSSLStationMaxCrossingL, intersectRA, intersectRE, intersectLA, intersectLE);
            }
            else
            {
                Reststücke_einseitig();
            }
            return true;
        }
        /// <summary>
        /// Adds carriageway fill baselines along the one-sided start and end outlines, for
        /// ovalrechts or ovallinks, and only when NameFahrbahnLinks names a real assembly. Station
        /// ranges come from projecting widening arc ends and outline straight ends onto the outline
        /// alignments. The casts expect the straight where GenerateIsland_einseitig adds it: entity
        /// 2 at the start and 0 at the end for ovalrechts, and the reverse for ovallinks. An
        /// explicit cast to the wrong entity type throws InvalidCastException.
        /// </summary>
        public void Reststücke_einseitig()
        {
            // offset is shared by all four projections and never read.
            Double stationa = 0, stationb = 0, offset = 0, stationc = 0, stationd = 0;
            if (SettingsData.InselTyp.Equals(Resources.ovalrechts) && !SettingsData.NameFahrbahnLinks.Equals(Resources.keinQuerschnitt))
            {
                // For ovalrechts the start range runs from the start of the right widening's
                // second arc to the start of the outline's straight; the end range runs from the
                // straight's end to the end of the widening's third arc.
                var anfang = ((AlignmentLine)m_oAlignment_InselA.Entities[2]).StartPoint;
                var anfang2 = ((AlignmentArc)m_oAlignment_R.Entities[1]).StartPoint;
                var ende2 = ((AlignmentArc)m_oAlignment_R.Entities[2]).EndPoint;
                var ende = ((AlignmentLine)m_oAlignment_InselE.Entities[0]).EndPoint;
                m_oAlignment_InselA.StationOffset(anfang2.X, anfang2.Y, ref stationb, ref offset);
                m_oAlignment_InselA.StationOffset(anfang.X, anfang.Y, ref stationc, ref offset);
                m_oAlignment_InselE.StationOffset(ende.X, ende.Y, ref stationa, ref offset);
                m_oAlignment_InselE.StationOffset(ende2.X, ende2.Y, ref stationd, ref offset);
                // Baseline und Regionen(= PaO BEREICHE) Fahrbahnfüllung
                var m_oBaseLine_Fahrbahnfuellung = OriginCorridor.Baselines.Add(
                    SettingsData.InselName + Resources._Basislinie_FahrbahnFüllung_Anfang,
                    m_oAlignment_InselA.ObjectId,
                    m_oProfile_A.ObjectId);
                // The region is stored in m_oBaselineRegionCrossingL, replacing the left crossing
                // region from MakeCrossingAufweitung, and is itself replaced by the end region
                // below.
                m_oBaselineRegionCrossingL = m_oBaseLine_Fahrbahnfuellung.BaselineRegions.Add(
                    SettingsData.InselName + Resources._Bereich_Fahrbahn_Anfang,
                    SettingsData.NameFahrbahnLinks,
                    stationb, stationc);
                //Häufigkeit
                SetAppliedFrequency(m_oBaselineRegionCrossingL);
                // Right-side width targets go first to the origin alignment with its profile and
                // then to the right widening with its grade profile.
                AddTargets_Breite(m_oBaselineRegionCrossingL, Resources.RECHTS, OriginAlignment,
                    OriginProfile);
                AddTargets_Breite(m_oBaselineRegionCrossingL, Resources.RECHTS, m_oAlignment_R,
                    m_oProfile_GradienteR);

                // Baseline und Regionen(= PaO BEREICHE) , Fahrbahnfüllung,
                var m_oBaseLine_Fahrbahnfuellung2 = OriginCorridor.Baselines.Add(
                                 SettingsData.InselName + Resources._Basislinie_FahrbahnFüllung_Ende,
                                 m_oAlignment_InselE.ObjectId,
                                 m_oProfile_E.ObjectId);
                m_oBaselineRegionCrossingL = m_oBaseLine_Fahrbahnfuellung2.BaselineRegions.Add(
                    SettingsData.InselName + Resources._Bereich_Fahrbahn_Ende,
                    SettingsData.NameFahrbahnLinks,
                    stationa, stationd);
                //Häufigkeit
                SetAppliedFrequency(m_oBaselineRegionCrossingL);
                // At the end the targets sit on the left side, mirroring the start region.
                AddTargets_Breite(m_oBaselineRegionCrossingL, Resources.LINKS, OriginAlignment,
                       OriginProfile);
                AddTargets_Breite(m_oBaselineRegionCrossingL, Resources.LINKS, m_oAlignment_R,
                        m_oProfile_GradienteR);

            }
            // Same layout for ovallinks with the left widening. The straight is the first start
            // entity and the last end entity, so the start range begins at the straight's end and
            // the end range stops at the straight's start.
            if (SettingsData.InselTyp.Equals(Resources.ovallinks) && !SettingsData.NameFahrbahnLinks.Equals(Resources.keinQuerschnitt))
            {
                var anfang = ((AlignmentLine)m_oAlignment_InselA.Entities[0]).EndPoint;
                var anfang2 = ((AlignmentArc)m_oAlignment_L.Entities[1]).StartPoint;
                var ende2 = ((AlignmentArc)m_oAlignment_L.Entities[2]).EndPoint;
                var ende = ((AlignmentLine)m_oAlignment_InselE.Entities[2]).StartPoint;
                m_oAlignment_InselA.StationOffset(anfang.X, anfang.Y, ref stationb, ref offset);
                m_oAlignment_InselA.StationOffset(anfang2.X, anfang2.Y, ref stationc, ref offset);

                m_oAlignment_InselE.StationOffset(ende2.X, ende2.Y, ref stationa, ref offset);
                m_oAlignment_InselE.StationOffset(ende.X, ende.Y, ref stationd, ref offset);

                // Baseline und Regionen(= PaO BEREICHE) Fahrbahnfüllung
                var m_oBaseLine_Fahrbahnfuellung = OriginCorridor.Baselines.Add(
                    SettingsData.InselName + Resources._Basislinie_FahrbahnFüllung_Anfang,
                    m_oAlignment_InselA.ObjectId,
                    m_oProfile_A.ObjectId);
                m_oBaselineRegionCrossingL = m_oBaseLine_Fahrbahnfuellung.BaselineRegions.Add(
                    SettingsData.InselName + Resources._Bereich_Fahrbahn_Anfang,
                    SettingsData.NameFahrbahnLinks,
                    stationb, stationc);
                //Häufigkeit
                SetAppliedFrequency(m_oBaselineRegionCrossingL);
                AddTargets_Breite(m_oBaselineRegionCrossingL, Resources.RECHTS, OriginAlignment,
                    OriginProfile);
                // Targets point at the left widening and its grade profile instead of the right
                // one.
                AddTargets_Breite(m_oBaselineRegionCrossingL, Resources.RECHTS, m_oAlignment_L,
                    m_oProfile_GradienteL);

                // Baseline und Regionen(= PaO BEREICHE) , Fahrbahnfüllung,
                var m_oBaseLine_Fahrbahnfuellung2 = OriginCorridor.Baselines.Add(
                                   SettingsData.InselName + Resources._Basislinie_FahrbahnFüllung_Ende,
                                   m_oAlignment_InselE.ObjectId,
                                   m_oProfile_E.ObjectId);
                m_oBaselineRegionCrossingL = m_oBaseLine_Fahrbahnfuellung2.BaselineRegions.Add(
                    SettingsData.InselName + Resources._Bereich_Fahrbahn_Ende,
                    SettingsData.NameFahrbahnLinks,
                    stationa, stationd);
                //Häufigkeit
                SetAppliedFrequency(m_oBaselineRegionCrossingL);
                AddTargets_Breite(m_oBaselineRegionCrossingL, Resources.LINKS, OriginAlignment,
                       OriginProfile);
                AddTargets_Breite(m_oBaselineRegionCrossingL, Resources.LINKS, m_oAlignment_L,
                        m_oProfile_GradienteL);
            }
        }
        /// <summary>
        /// Fills a widening alignment. On the side facing a one-sided island it adds one entity
        /// matching the origin entity type held in _alignmententity. Otherwise it chains two
        /// arc-arc transitions: origin to helper at the start, and helper back to origin at the
        /// end. nEntityStart is passed by ref so the end transition attaches after the start one;
        /// Found fills a radius slot of the first transition and is the return value.
        /// </summary>
        public double GenerateWidening(Alignment alignmentHelp, bool left, Alignment newalignment,
            Point3d startABogen, Point3d startEBogen, Point3d endABogen, Point3d endEBogen,
            ref double solutionradius2, ref double solutionradius3, ref double solutionradius4)
        {
            int nEntityStart = 0;
            Double Found = 0;
            Autodesk.Civil.DatabaseServices.AlignmentEntityCollection Aec = newalignment.Entities;
            // support is the helper entity closest to the pick point; in the arc case it is cast
            // to AlignmentArc for its centre.
            var support = Civil3DFunctions.GetClosestLine(alignmentHelp, OriginPickPoint);
             //*** Gerade der Kurve direkt gegenüberliegt
            if ((left && SettingsData.InselTyp.Equals(Resources.ovalrechts)) || (!left && SettingsData.InselTyp.Equals(Resources.ovallinks)))
                 {
                    // left with ovalrechts, or right with ovallinks, is the side without widening.
                    // A single line or arc runs from startABogen to endEBogen, and the method
                    // returns 0 without touching the radius refs.
                    switch (_alignmententity.EntityType)
                   {
                    case AlignmentEntityType.Line:
                        Aec.AddFixedLine(nEntityStart, startABogen, endEBogen);
                        break;

                    case AlignmentEntityType.Arc:
                            // The arc keeps the helper's centre, and its radius is the distance
                            // from that centre to startEBogen: centre (0,0) and point (30,40) give
                            // 50. The direction comes from _alignmentclockwise.
                            Double radius = new Point3d(((AlignmentArc)support).CenterPoint.X, ((AlignmentArc)support).CenterPoint.Y, 0).Distance2dTo(startEBogen);
                        Aec.AddFixedCurve(nEntityStart, startABogen, endEBogen, radius, _alignmentclockwise, false);
                        break;
                 }
                return Found; 
            }
            // Start transition from the origin alignment at startABogen onto the helper at
            // startEBogen.
            CreateArcArc(left, true, ref nEntityStart, OriginAlignment, startABogen, alignmentHelp, startEBogen, newalignment, ref Found, ref solutionradius2);
            // End transition from the helper at endABogen back to the origin alignment at
            // endEBogen, appended after the start transition's entities.
            CreateArcArc(left, false, ref nEntityStart, alignmentHelp, endABogen, OriginAlignment, endEBogen, newalignment, ref solutionradius3, ref solutionradius4);
            return Found;
        }
        /// <summary>
        /// Two-sided counterpart used for the parallel widenings: it always adds a start and an end
        /// CreateArcArc_beidseitig transition, each filling two radii, and those four radii later
        /// shape the island outline.
        /// </summary>
        public void GenerateWidening_beidseitig(Alignment alignmentHelp, bool left, Alignment newalignment,
           Point3d startABogen, Point3d startEBogen, Point3d endABogen, Point3d endEBogen,
           ref double solutionradius1,ref double solutionradius2, 
           ref double solutionradius3, ref double solutionradius4)
        {
            Int32 nEntityStart = 0;
            Autodesk.Civil.DatabaseServices.AlignmentEntityCollection Aec = newalignment.Entities;
            var support = Civil3DFunctions.GetClosestLine(alignmentHelp, OriginPickPoint);

            // Radii 1 and 2 come from the start transition and 3 and 4 from the end; nEntityStart
            // chains the two.
            CreateArcArc_beidseitig(left, true, ref nEntityStart, OriginAlignment, startABogen,
                 alignmentHelp, startEBogen, newalignment, ref solutionradius1, ref solutionradius2);
            CreateArcArc_beidseitig(left, false, ref nEntityStart, alignmentHelp, endABogen,
                 OriginAlignment, endEBogen, newalignment,  ref solutionradius3,  ref solutionradius4);
        }
        /// <summary>
        /// Builds the two-sided island outline as six fixed curves, each attached after the
        /// previous one by EntityId. A right pair turning in opposite directions uses the two
        /// solution radii, two rounding arcs of Abrundungsradius meet at the island tip, and an
        /// opposite-turning left pair follows. Each curve starts where the previous one ends, so
        /// the points must follow in this order.
        /// </summary>
        public void GenerateIsland(bool anfang, Alignment newalignment, double solutionradius1, double solutionradius2, double solutionradius3, double solutionradius4,
         Point3d ueberstartright, Point3d curvecenterR, Point3d intersectRE, Point3d inselendpoint,
         Point3d intersectLE, Point3d curvecenterL, Point3d ueberstartleft)
        {
            AlignmentEntityCollection Aec = newalignment.Entities;
            // The first curve uses 0 as the previous entity id.
            var eID = Aec.AddFixedCurve(0, ueberstartright, curvecenterR, solutionradius1, true, false).EntityId;     // Insel rot start
            eID = Aec.AddFixedCurve(eID, curvecenterR, intersectRE, solutionradius2, false, false).EntityId;            // Insel rot ende
            // Both rounding arcs use Abrundungsradius and turn the same way, so together they form
            // one round tip through inselendpoint.
            eID = Aec.AddFixedCurve(eID, intersectRE, inselendpoint, SettingsData.Abrundungsradius, true, false).EntityId;   // Insel rund rechts
            eID = Aec.AddFixedCurve(eID, inselendpoint, intersectLE, SettingsData.Abrundungsradius, true, false).EntityId;   // Insel rund links
            eID = Aec.AddFixedCurve(eID, intersectLE, curvecenterL, solutionradius3, false, false).EntityId;            // Insel blau ende
            Aec.AddFixedCurve(eID, curvecenterL, ueberstartleft, solutionradius4, true, false);                         // Insel blau start
        }
        /// <summary>
        /// Builds the one-sided island outline from a straight, an arc of half Abrundungsradius and
        /// an arc of solutionradius4, using the two points CreatePointeinseitig computes. For
        /// ovalrechts the pivot becomes curvecenterR and the two start points swap roles. The
        /// branches then differ only in which end the straight sits at and in the direction of
        /// travel, so start and end outlines mirror each other. All curves are clockwise.
        /// </summary>
        public void GenerateIsland_einseitig(bool anfang, Alignment aligneinseitig, double solutionradius1, double solutionradius2, double solutionradius3, double solutionradius4,
          Point3d ueberstartright, Point3d curvecenterR, Point3d inselendpoint, Point3d  curvecenterL, Point3d ueberstartleft)
        {
            int nEntityStart=0;
            const bool clockwise = true;
            AlignmentEntityCollection Aec = aligneinseitig.Entities;
            // Both computed points default to inselendpoint.
            Point3d endeinandeinander = inselendpoint;
            Point3d endeinandeinander1 = inselendpoint;
            Point3d drehpunktlinks = curvecenterL;
            Point3d  starteinseitigrechts = ueberstartright;
            Point3d starteinseitiglinks = ueberstartleft;
           
            if (SettingsData.InselTyp.Equals(Resources.ovalrechts))
            {
                drehpunktlinks = curvecenterR;
                starteinseitigrechts = ueberstartleft;
                starteinseitiglinks = ueberstartright;
            }
            if (SettingsData.InselTyp.Equals(Resources.ovallinks))
            {
                if (anfang)
                {
                    // ovallinks start: straight from the right start point to the first computed
                    // point, half-radius arc to the second, then the solutionradius4 arc to the
                    // left start point.
                    CreatePointeinseitig(anfang, ref endeinandeinander, ref endeinandeinander1, starteinseitigrechts, inselendpoint,
                                drehpunktlinks, starteinseitiglinks, solutionradius4);
                    nEntityStart = Aec.AddFixedLine(nEntityStart, starteinseitigrechts, endeinandeinander).EntityId;   // Insel Anfang Linie Aufweitung rot
                    nEntityStart = Aec.AddFixedCurve(nEntityStart, endeinandeinander, endeinandeinander1,
                                        SettingsData.Abrundungsradius / 2, clockwise, false).EntityId;           // Insel einseiitg Insel Kurve anfang (halber Radius)

                    Aec.AddFixedCurve(nEntityStart, endeinandeinander1, starteinseitiglinks, solutionradius4, clockwise, false);
                }
                else
                {
                    // ovallinks end: the start points go to CreatePointeinseitig swapped, and the
                    // chain is reversed with the arc first and the straight last.
                    CreatePointeinseitig(anfang, ref endeinandeinander, ref endeinandeinander1, starteinseitiglinks, inselendpoint,
                                drehpunktlinks, starteinseitigrechts, solutionradius4);
                    nEntityStart = Aec.AddFixedCurve(0, starteinseitigrechts, endeinandeinander1, solutionradius4, clockwise, false).EntityId;
                    nEntityStart = Aec.AddFixedCurve(nEntityStart, endeinandeinander1, endeinandeinander,
                                        SettingsData.Abrundungsradius / 2, clockwise, false).EntityId; 
                    Aec.AddFixedLine(nEntityStart, endeinandeinander, starteinseitiglinks);
                    
                }
               
            }
            else
            {
                if (anfang)
                {
                    // Other types at the start: arc from the left start point, half-radius arc,
                    // then the straight to the right start point; for ovalrechts these are the
                    // swapped points.
                    CreatePointeinseitig(anfang, ref endeinandeinander, ref endeinandeinander1, starteinseitigrechts, inselendpoint,
                                drehpunktlinks, starteinseitiglinks, solutionradius4);
                    nEntityStart = Aec.AddFixedCurve(0, starteinseitiglinks, endeinandeinander1, solutionradius4, clockwise, false).EntityId;
                    nEntityStart = Aec.AddFixedCurve(nEntityStart, endeinandeinander1, endeinandeinander,
                                        SettingsData.Abrundungsradius / 2, clockwise, false).EntityId; 
                    Aec.AddFixedLine(nEntityStart, endeinandeinander, starteinseitigrechts);
                }else
                {
                    // Other types at the end: straight first, then the half-radius arc and the
                    // solutionradius4 arc.
                    CreatePointeinseitig(anfang, ref endeinandeinander, ref endeinandeinander1, starteinseitiglinks, inselendpoint,
                                drehpunktlinks, starteinseitigrechts, solutionradius4);
                    nEntityStart = Aec.AddFixedLine(nEntityStart, starteinseitiglinks, endeinandeinander).EntityId;
                    nEntityStart = Aec.AddFixedCurve(nEntityStart, endeinandeinander, endeinandeinander1,
                                        SettingsData.Abrundungsradius / 2, clockwise, false).EntityId; 
                   Aec.AddFixedCurve(nEntityStart, endeinandeinander1, starteinseitigrechts, solutionradius4, clockwise, false);
                }
            }
        }
        /// <summary>
        /// Target variant of the one-sided outline. It uses the same points and branches as
        /// GenerateIsland_einseitig but adds only the two arcs, without the straight.
        /// </summary>
        public void GenerateIsland_einseitig_Ziel(bool anfang, Alignment aligneinseitig, double solutionradius1, double solutionradius2, double solutionradius3, double solutionradius4,
          Point3d ueberstartright, Point3d  curvecenterR, Point3d inselendpoint,  Point3d  curvecenterL, Point3d ueberstartleft)
        {
            int nEntityStart=0;
             const bool clockwise = true;
            AlignmentEntityCollection Aec = aligneinseitig.Entities;
            Point3d endeinandeinander = inselendpoint;
            Point3d endeinandeinander1 = inselendpoint;
            Point3d drehpunktlinks = curvecenterL;
            Point3d starteinseitigrechts = ueberstartright;
            Point3d starteinseitiglinks = ueberstartleft;
           
            if (SettingsData.InselTyp.Equals(Resources.ovalrechts))
            {
                drehpunktlinks = curvecenterR;
                starteinseitigrechts = ueberstartleft;
                starteinseitiglinks = ueberstartright;
            }
            // Insel_Start Linksseitig wird also die Vorgelagerte Fahrbahnen berechnet
            if (SettingsData.InselTyp.Equals(Resources.ovallinks))
            {
                if (anfang)
                {
                    CreatePointeinseitig(anfang, ref endeinandeinander, ref endeinandeinander1, starteinseitigrechts, inselendpoint,
                                    drehpunktlinks, starteinseitiglinks, solutionradius4);
                    // Starts directly at the first computed point with the half-radius arc.
                    nEntityStart = Aec.AddFixedCurve(0, endeinandeinander, endeinandeinander1,
                                            SettingsData.Abrundungsradius / 2, clockwise, false).EntityId;
                    Aec.AddFixedCurve(nEntityStart, endeinandeinander1, starteinseitiglinks, solutionradius4, clockwise, false);
                }
                else
                {
                    CreatePointeinseitig(anfang, ref endeinandeinander, ref endeinandeinander1, starteinseitiglinks, inselendpoint,
                                       drehpunktlinks, starteinseitigrechts, solutionradius4);
                    nEntityStart = Aec.AddFixedCurve(0, starteinseitigrechts, endeinandeinander1,
                                              solutionradius4, clockwise, false).EntityId;
                    Aec.AddFixedCurve(nEntityStart, endeinandeinander1, endeinandeinander,
                                            SettingsData.Abrundungsradius / 2, clockwise, false);
                }
            }
            else
            {
                if (anfang)
                {
                    CreatePointeinseitig(anfang, ref endeinandeinander, ref endeinandeinander1, starteinseitigrechts, inselendpoint,
                                drehpunktlinks, starteinseitiglinks, solutionradius4);
                    nEntityStart = Aec.AddFixedCurve(0, starteinseitiglinks, endeinandeinander1,
                                              solutionradius4, clockwise, false).EntityId;
                    Aec.AddFixedCurve(nEntityStart, endeinandeinander1, endeinandeinander,
                                            SettingsData.Abrundungsradius / 2, clockwise, false);
                }
                else
                {
                    CreatePointeinseitig(anfang, ref endeinandeinander, ref endeinandeinander1, starteinseitiglinks, inselendpoint,
                                               drehpunktlinks, starteinseitigrechts, solutionradius4);
                    // nEntityStart is still 0 here, so this curve is also added as the first
                    // entity.
                    nEntityStart = Aec.AddFixedCurve(nEntityStart, endeinandeinander, endeinandeinander1,
                                            SettingsData.Abrundungsradius / 2, clockwise, false).EntityId;
                    Aec.AddFixedCurve(nEntityStart, endeinandeinander1, starteinseitigrechts, solutionradius4, clockwise, false);
                }
            }
        }
        /// <summary>
        /// Computes the two points where the one-sided island's straight side meets its half-radius
        /// rounding arc: ende on the side line and ende1 on the solutionradius4 arc. The side line
        /// is offset by half the rounding radius, and the solutionradius4 arc is offset by the same
        /// amount through a temporary alignment. Their intersection, as an extended line and a full
        /// circle, that lies nearest inselendpoint is mapped back onto each. The temporary
        /// alignments and entities are deleted before returning.
        /// </summary>
        public void CreatePointeinseitig(bool anfang, ref Point3d ende, ref Point3d ende1, Point3d ueberstartright, Point3d inselendpoint,
            Point3d curvecenterL, Point3d ueberstartleft, double solutionradius4)
        {
            // mein Dreieck Insel wenn anfang = true EndeintAndereinander Wade(Kipf) Ferse(inselende) Hypothenuse(abrundungsradius)
            // wenn anfang = false wurde das Dreieck gespiegelt, x-Werte mit Minus der Rest ist gleich
            double radius = SettingsData.Abrundungsradius / 2;
            // The helper line is made twice as long as the side from ueberstartright to
            // inselendpoint.
            double hypothenuse = (2) * ueberstartright.Distance2dTo(inselendpoint);
            // Vektor der Richtung der virtuellen Seitengeraden
            var vectordirection = ueberstartright.GetVectorTo(inselendpoint);
            // Winkel bezug x-Achse
            var angle = (vectordirection.GetAngle2d());
            // Winkel Wade zur x-Achse = der Gegenkathete
            var angleGK = angle - Math.PI / 2;
            // Offset direction: at the start the side line is shifted by angle minus 90°, at the
            // end by angle plus 90° with the offset negated, and ovalrechts turns it by another
            // 180° and flips both again. Example: ueberstartright (0,0), inselendpoint (10,0) and
            // Abrundungsradius 2 at the start give angle 0, a shift to (0,-1), and a helper line
            // to (20,-1).
            bool clockwise = true;
            Double radian = radius;
            if (!anfang)
            {
                // Winkel Wade zur x-Achse = der Gegenkathete
                angleGK = angle + Math.PI / 2;
                clockwise = false;
                radian = -radian;
            }
            if (SettingsData.InselTyp.Equals(Resources.ovalrechts))
            {
                angleGK = angleGK + Math.PI;
                clockwise = !clockwise;
                radian = -radian; //noch ein Radiusänderung
            }    
            // der Punkt Wade (Kipf)
            var inselanfangneusecondpointAlignment = new Point3d(ueberstartright.X + (Math.Cos(angleGK) * radius),
                    ueberstartright.Y + (Math.Sin(angleGK) * radius), 0);
            // der Punkt Ferse (Kipf)
            var inselanfangneuthirdpointAlignment = new Point3d(inselanfangneusecondpointAlignment.X + (Math.Cos(angle) * hypothenuse),
                    inselanfangneusecondpointAlignment.Y + (Math.Sin(angle) * hypothenuse), 0);
            //Finde den ersten Punkt für Gerade anhand senkrechter Achse 
            var pline = AutoCADFunctions.CreateLine(inselanfangneusecondpointAlignment, inselanfangneuthirdpointAlignment,
                "0", 0, "", LineWeight.ByLineWeightDefault);
            // Temporary alignment holding one arc from curvecenterL to ueberstartleft with
            // solutionradius4 and the chosen direction; it exists only to be offset.
            var name = SettingsData.InselName + "_Achse_Inselanfang_einseitig_&&&&";
            //--------------------------------------------------------
            var oid = Alignment.Create(m_doc, name, ObjectId.Null, SettingsData.AlignmentLayerId,
                SettingsData.AlignmentStyleId, SettingsData.AlignmentLabelStyleId);
            var light = OriginTransaction.GetObject(oid, OpenMode.ForWrite);
            var u = light as Alignment;
            u.Entities.AddFixedCurve(0, curvecenterL, ueberstartleft, solutionradius4, clockwise, false);
            //Finde den zweiten Punkt versetze das Alignment SenkrechtHilfem[0] anhand der Funktion CreateOffsetAlignment um Radius
            //---------------------------------------------------
            var cname = SettingsData.InselName +
                "_Achse_Inselanfang_einseitig_&&&&2";
            // Offset by radian (plus or minus half the rounding radius) gives the arc whose full
            // circle is intersected with the helper line.
            oid = Alignment.CreateOffsetAlignment(
                _db, cname, name, radian, OriginAlignment.StyleName);
            light = OriginTransaction.GetObject(oid, OpenMode.ForWrite);
            u = light as Alignment;
            // The offset alignment's first entity is cast to AlignmentArc; its centre and radius
            // define the circle.
            AlignmentArc m_cArc = (AlignmentArc)u.Entities[0];
            var centerpoint = new Point3d(m_cArc.CenterPoint.X, m_cArc.CenterPoint.Y, 0);
            var cradius = m_cArc.Radius;
            var pcircle = AutoCADFunctions.CreateCircle(centerpoint, cradius, "0", 0);
            var intersectwith = new Point3dCollection();
            // Zero pointers are passed as the two graphics-system marker arguments of
            // IntersectWith.
            IntPtr vIntPtr = (IntPtr)0;
            IntPtr vIntPt = (IntPtr)0;
            pcircle.IntersectWith(pline, Intersect.ExtendBoth, intersectwith, vIntPtr, vIntPt);
            // ende falls back to inselendpoint when line and circle do not meet, and ende1 then
            // keeps the caller's value.
            ende = inselendpoint;
            if (intersectwith.Count > 0)
            {
                int numero = 0;
                // With two hits the one nearer inselendpoint is chosen: distances 3 and 7 pick
                // index 0, distances 7 and 3 pick index 1, and ties keep index 0.
                if (intersectwith.Count > 1)
                {
                    var point1h = new Point3d(inselendpoint.X, inselendpoint.Y, 0);
                    var point2h = new Point3d(intersectwith[0].X, intersectwith[0].Y, 0);
                    var point3h = new Point3d(intersectwith[1].X, intersectwith[1].Y, 0);
                    double distance1 = point1h.Distance2dTo(point2h);
                    double distance2 = point1h.Distance2dTo(point3h);
                    if (distance1 > distance2)
                    {
                        numero = 1;
                    }
                    else
                    {
                        numero = 0;
                    }
                }
                   
                // ende is the hit shifted back by the offset along the perpendicular, which puts
                // it on the original side line.
                var point = new Point3d(intersectwith[numero].X - (Math.Cos(angleGK) * radius), intersectwith[numero].Y - (Math.Sin(angleGK) * radius), 0);
                //noch den Punkt für die zweite Gerade speichern
                angle = pcircle.Center.GetVectorTo(intersectwith[numero]).GetAngle2d();
                // ende1 lies on the ray from the circle centre through the hit, cradius + radius
                // out: with cradius 20 and radius 1 it sits 21 units from the centre.
                ende1 = new Point3d(pcircle.Center.X + (Math.Cos(angle) * (cradius + radius)), pcircle.Center.Y + (Math.Sin(angle) * (cradius + radius)), 0);
                ende = point;
            }
            // The temporary alignments are removed by name, and the helper line and circle are
            // deleted.
            Civil3DFunctions.DeleteAllAlignments(name);
            Civil3DFunctions.DeleteAllAlignments(cname);
            AutoCADFunctions.Delete_Entity(pline);
            AutoCADFunctions.Delete_Entity(pcircle);
        }
        // Innenkreis soll Aufweitung treffen um Versatz zu bestimmen
        private bool GetOvalIntersectionPoints(Alignment alignmentCurveL, Alignment alignmentCurveR, Point3d comparepoint,
            ref Point3d intersectLA, ref Point3d intersectRA, ref Point3d centerpoint, int count)
        {
            // Finds the centre of a rounding circle of radius Abrundungsradius near comparepoint,
            // plus its touching points on both parallel widenings. Each widening is offset by plus
            // or minus Abrundungsradius. The offset entities found at comparepoint's station are
            // intersected, and that crossing is the centre, which is then projected back onto each
            // widening. The helper names use count and count+1, so count 1 gives suffixes 1 and 2,
            // and count 3 gives 3 and 4.
            var name = alignmentCurveL.Name + "_HelpRadiusL_" + Convert.ToInt32(count);
            var oid = Alignment.CreateOffsetAlignment(_db, name, alignmentCurveL.Name,
                SettingsData.Abrundungsradius, OriginAlignment.StyleName);
            var pas = OriginTransaction.GetObject(oid, OpenMode.ForWrite);
            var palign = pas as Alignment;
            DeleteAlignment(palign);
            name = alignmentCurveR.Name + "_HelpRadiusR_" + Convert.ToInt32(count + 1);
            oid = Alignment.CreateOffsetAlignment(_db, name,
                alignmentCurveR.Name, -SettingsData.Abrundungsradius, OriginAlignment.StyleName);
            pas = OriginTransaction.GetObject(oid, OpenMode.ForWrite);
            var palign2 = pas as Alignment;
            DeleteAlignment(palign2);
            Double stationvl = 0;
            Double offset = 0;
            // Each offset is searched at comparepoint's station on that offset, which selects the
            // entity lying near that end of the island.
            palign.StationOffset(comparepoint.X, comparepoint.Y, ref stationvl, ref offset);
            var alignmentcurvel1 = Civil3DFunctions.SearchAlignmentEntity(palign, stationvl);
            palign2.StationOffset(comparepoint.X, comparepoint.Y, ref stationvl, ref offset);
            var alignmentcurvel2 = Civil3DFunctions.SearchAlignmentEntity(palign2, stationvl);
            // Intersect.OnBothOperands keeps only crossings that lie on both entities, and
            // Point3d.Origin is treated as no result.
            centerpoint = Civil3DFunctions.GetIntersectionPoint(alignmentcurvel1, alignmentcurvel2, Intersect.OnBothOperands);
            if (centerpoint.Equals(Point3d.Origin))
            {
                return false;
            }
            // The centre projected onto the first alignment fills the fourth parameter and onto
            // the second the fifth; centerpoint is also returned by ref for the caller's station
            // lookup.
            Civil3DFunctions.GetNearestPointOnAligment(alignmentCurveL, centerpoint, ref stationvl, ref intersectLA);
            Civil3DFunctions.GetNearestPointOnAligment(alignmentCurveR, centerpoint, ref stationvl, ref intersectRA);
            // Either projection equal to the origin makes the search fail as well.
            if (intersectLA.Equals(Point3d.Origin))
            {
                return false;
            }
            if (intersectRA.Equals(Point3d.Origin))
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
