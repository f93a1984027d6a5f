/*
 * Builds a road island along a straight stretch of a Civil 3D alignment and widens the carriageway
 * around it. MakePoints places stations symmetrically around the current station and projects them
 * onto two helper offset alignments at half the island width. MakeCrossingAufweitung then builds
 * the two widened alignments with GenerateWidening, their target offsets, profiles and corridor
 * baselines, and finds the centres of the end rounding arcs. MakeCrossingInsel reads those fields
 * to draw the island start and end outlines and add baseline regions, so the three methods must
 * run in that order on the same instance.
 */
using System;

using AutoCAD.Extensions.Geometry;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;

using CentralIsland.Properties;

namespace CentralIsland
{
    public partial class CentralIslandStraight : CentralIsland
    {
        /// <summary>
        /// Turn direction used for the semicircular island start; it starts as true in the
        /// constructor and is set to true again in the start-side Bogen case.
        /// </summary>
        private bool clockwise;

        /// <summary>
        /// Every point field starts at Point3d.Origin because later code treats Origin as "not
        /// found", for example when checking the rounding-centre intersections rIntersectA and
        /// rIntersectE.
        /// </summary>
        public CentralIslandStraight(CreateCentralIsland createcentralisland) : base(createcentralisland)
        {
            radiuspointAnfang1 = Point3d.Origin;
            radiuspointAnfang2 = Point3d.Origin;
            radiuspointEnde1 = Point3d.Origin;
            radiuspointEnde2 = Point3d.Origin;
            point1A = Point3d.Origin;
            point = Point3d.Origin;
            point1E = Point3d.Origin;
            startu = Point3d.Origin;
            endu = Point3d.Origin;
            rIntersectA = Point3d.Origin;
            rIntersectE = Point3d.Origin;
            clockwise = true;
        }

        /// <summary>
        /// Each station is ActStationAsDouble minus or plus half of one length, taken at offset 0
        /// on the baseline. For example, a current station of 100 and GesamtLaengeInsel of 60 give
        /// 70 and 130. The outer pair spans the whole widening, the next pair the island, then its
        /// straight part, then the curved section. StartStationGesamt and EndStationGesamt are
        /// overwritten by each pair, so afterwards they hold only the LaengeGeradestrasse stations.
        /// </summary>
        public override void MakePoints()
        {
            StartStationGesamt = (SettingsData.ActStationAsDouble - (SettingsData.GesamtLaengeInsel / 2));
            _startpoint = OriginBaseline.StationOffsetElevationToXYZ(new Point3d(StartStationGesamt, 0, 0));
            EndStationGesamt = (SettingsData.ActStationAsDouble + (SettingsData.GesamtLaengeInsel / 2)) ;
            _endpoint = OriginBaseline.StationOffsetElevationToXYZ(new Point3d(EndStationGesamt, 0, 0));

            string name = OriginAlignment.Name + "_HelpL";
            // The left helper lies at +Inselbreite/2 from the origin alignment and the right one
            // at -Inselbreite/2. Every left or right point below is found by projecting onto these
            // two.
            ObjectId id = Alignment.CreateOffsetAlignment(_db, name, OriginAlignment.Name, (SettingsData.Inselbreite / 2), OriginAlignment.StyleName);
            HelpInselL = OriginTransaction.GetObject(id, OpenMode.ForWrite) as Alignment;

            DeleteAlignment(HelpInselL);

            name = OriginAlignment.Name + "_HelpR";
            id = Alignment.CreateOffsetAlignment(_db, name, OriginAlignment.Name, (-SettingsData.Inselbreite / 2), OriginAlignment.StyleName);
            HelpInselR = OriginTransaction.GetObject(id, OpenMode.ForWrite) as Alignment;
            DeleteAlignment(HelpInselR);

            #region Ermittlung Punkte
            // station is only a ref output for the projection calls below; its value is
            // overwritten each time and never read.
            double station = 0d;
            StartStationGesamt = (SettingsData.ActStationAsDouble - (SettingsData.Insellaenge / 2));
            _inselstartpoint = OriginBaseline.StationOffsetElevationToXYZ(new Point3d(StartStationGesamt, 0, 0));

            EndStationGesamt = SettingsData.ActStationAsDouble + (SettingsData.Insellaenge / 2);
            _inselendpoint = OriginBaseline.StationOffsetElevationToXYZ(new Point3d(EndStationGesamt, 0, 0));


            StartStationGesamt = SettingsData.ActStationAsDouble - (SettingsData.InsellaengeGerade / 2);
            _geradestartpoint = OriginBaseline.StationOffsetElevationToXYZ(new Point3d(StartStationGesamt, 0, 0));

            // Projecting the straight-section start onto both helpers gives the two points
            // opposite each other at half the island width, one on each side.
            Civil3DFunctions.GetNearestPointOnAligment(HelpInselL, _geradestartpoint, ref station, ref _geradestartleftpoint);
            Civil3DFunctions.GetNearestPointOnAligment(HelpInselR, _geradestartpoint, ref station, ref _geradestartrightpoint);

            EndStationGesamt = SettingsData.ActStationAsDouble + (SettingsData.InsellaengeGerade / 2);
            _geradeendpoint = OriginBaseline.StationOffsetElevationToXYZ(new Point3d(EndStationGesamt, 0, 0));

            Civil3DFunctions.GetNearestPointOnAligment(HelpInselL, _geradeendpoint, ref station, ref _geradeendleftpoint);
            Civil3DFunctions.GetNearestPointOnAligment(HelpInselR, _geradeendpoint, ref station, ref _geradeendrightpoint);
            
            // The curved-section stations give the points where the widening leaves and rejoins
            // the helper lines; GenerateWidening uses them as startEBogen and endABogen.
            StartStationGesamt = SettingsData.ActStationAsDouble - (SettingsData.LaengeGeradestrasse/2);
            _kruemmungstartpoint = OriginBaseline.StationOffsetElevationToXYZ(new Point3d(StartStationGesamt, 0, 0));

            Civil3DFunctions.GetNearestPointOnAligment(HelpInselL, _kruemmungstartpoint, ref station, ref _ruemmungstartleftpoint);
            Civil3DFunctions.GetNearestPointOnAligment(HelpInselR, _kruemmungstartpoint, ref station, ref _kruemmungstartrightpoint);

            EndStationGesamt = SettingsData.ActStationAsDouble + (SettingsData.LaengeGeradestrasse / 2);
            _kruemmungendpoint = OriginBaseline.StationOffsetElevationToXYZ(new Point3d(EndStationGesamt, 0, 0));

            Civil3DFunctions.GetNearestPointOnAligment(HelpInselL, _kruemmungendpoint, ref station, ref _kruemmungendleftpoint);
            Civil3DFunctions.GetNearestPointOnAligment(HelpInselR, _kruemmungendpoint, ref station, ref _kruemmungendrightpoint);
            #endregion Ermittlung Punkte
        }

        /// <summary>
        /// Creates two empty alignments and fills them with GenerateWidening. The one stored in
        /// m_oAlignment_R is built from the left helper with left = false, and m_oAlignment_L from
        /// the right helper with left = true. If either widening gets too few entities,
        /// ReturnFalseAction is returned and nothing after it runs.
        /// </summary>
        public override bool MakeCrossingAufweitung()
        {
            ObjectId idAlignment_R = Alignment.Create(m_doc,
                SettingsData.InselName + Resources._Achse_Aufweitung_rechts,
                ObjectId.Null,
                 SettingsData.AlignmentLayerId,
                 SettingsData.AlignmentStyleId,
                 SettingsData.AlignmentLabelStyleId);
            ObjectId idAlignment_L = Alignment.Create(m_doc,
                SettingsData.InselName + Resources._Achse_Aufweitung_links,
                ObjectId.Null,
                 SettingsData.AlignmentLayerId,
                 SettingsData.AlignmentStyleId,
                 SettingsData.AlignmentLabelStyleId);

            m_oAlignment_R = OriginTransaction.GetObject(idAlignment_R, OpenMode.ForWrite) as Alignment;
            m_oAlignment_L = OriginTransaction.GetObject(idAlignment_L, OpenMode.ForWrite) as Alignment;
            DeleteIsland.Create_Extenteddata(m_oAlignment_L.ObjectId, Name_Extenteddata_Projekt, this, true, false);
            DeleteIsland.Create_Extenteddata(m_oAlignment_R.ObjectId, Name_Extenteddata_Projekt, this, true, false);
            if (!GenerateWidening(HelpInselL, false, m_oAlignment_R, _startpoint, _ruemmungstartleftpoint, _kruemmungendleftpoint, _endpoint))
            {
                return ReturnFalseAction(Resources.keineErzeugung);
            }
            if (!GenerateWidening(HelpInselR, true, m_oAlignment_L, _startpoint, _kruemmungstartrightpoint, _kruemmungendrightpoint, _endpoint))
            {
                return ReturnFalseAction(Resources.keineErzeugung);
            }

            #region Abbieglinien suchen
            // The entity nearest the pick point is looked up on each widening. Only when the right
            // widening's entity is an arc are both centres read and flattened to Z = 0.
            // alignmentcenterL comes from m_oAlignment_R, which was built on the left helper, and
            // alignmentcenterR from m_oAlignment_L. Otherwise both stay at Origin.
            AlignmentEntity entity_R = Civil3DFunctions.GetClosestLine(m_oAlignment_R, OriginPickPoint);
            AlignmentEntity entity_L = Civil3DFunctions.GetClosestLine(m_oAlignment_L, OriginPickPoint);
            alignmentcenterL = Point3d.Origin;
            alignmentcenterR = Point3d.Origin;
            if (entity_R.EntityType.Equals(AlignmentEntityType.Arc))
            {
                alignmentcenterL = new Point3d(((AlignmentArc)entity_R).CenterPoint.X, ((AlignmentArc)entity_R).CenterPoint.Y, 0);
                alignmentcenterR = new Point3d(((AlignmentArc)entity_L).CenterPoint.X, ((AlignmentArc)entity_L).CenterPoint.Y, 0);
            }
            #endregion Abbieglinien suchen
            #region Abbiegerichtung rechts
            // The target alignment is offset from the widened alignment when
            // IsStreetWidening_rechts is set, and from the original alignment otherwise. The
            // offset is +StrassenbreiteLinks here and -StrassenbreiteRechts on the other side.
            ObjectId idStreet_NewR = m_oAlignment_R.ObjectId;
            if (!SettingsData.IsStreetWidening_rechts)
            {
                idStreet_NewR = OriginAlignment.ObjectId;
            }
            ObjectId id_NewR = Alignment.CreateOffsetAlignment(SettingsData.InselName + Resources._ZielAchse_Aufweitung_rechts, idStreet_NewR, SettingsData.StrassenbreiteLinks, SettingsData.AlignmentStyleId);
            m_oAlignmentOffsetR = OriginTransaction.GetObject(id_NewR, OpenMode.ForWrite) as Alignment;

            DeleteIsland.Create_Extenteddata(id_NewR, Name_Extenteddata_Projekt, this, true, false);
            #endregion Profile Abbiegerichtung rechts
            #region Abbiegeichtung links
            ObjectId id_NewL;
            ObjectId idStreet_NewL = m_oAlignment_L.ObjectId;

            if (!SettingsData.IsStreetWidening_links)
            {
                idStreet_NewL = OriginAlignment.ObjectId;
            }

            id_NewL = Alignment.CreateOffsetAlignment(SettingsData.InselName + Resources._ZielAchse_Aufweitung_links, idStreet_NewL, -SettingsData.StrassenbreiteRechts, SettingsData.AlignmentStyleId);
            m_oAlignmentOffsetL = OriginTransaction.GetObject(id_NewL, OpenMode.ForWrite) as Alignment;

            DeleteIsland.Create_Extenteddata(id_NewL, Name_Extenteddata_Projekt, this, true, false);
            #endregion Profile Abbiegerichtung links

            #region Profile erzeugen
            // Four profiles are created, one on each target offset and one on each widening. Each
            // is tagged with the project extended data like the alignments, and the baselines and
            // region targets below use them.
            m_oProfile_ZielGradienteR = ProfilData(OriginTransaction,
                m_oAlignmentOffsetR, SettingsData.InselName + Resources._ZielGradiente_Aufweitung_links, 0);
            DeleteIsland.Create_Extenteddata(m_oProfile_ZielGradienteR.ObjectId, Name_Extenteddata_Projekt, this, true, false);

            m_oProfile_ZielGradienteL = ProfilData(OriginTransaction,
                m_oAlignmentOffsetL, SettingsData.InselName + Resources._ZielGradiente_Aufweitung_rechts, 0);
            DeleteIsland.Create_Extenteddata(m_oProfile_ZielGradienteL.ObjectId, Name_Extenteddata_Projekt, this, true, false);

            m_oProfile_GradienteR = ProfilData(OriginTransaction,
                m_oAlignment_R, SettingsData.InselName + Resources._Gradiente_Aufweitung_rechts, 0);
            DeleteIsland.Create_Extenteddata(m_oProfile_GradienteR.ObjectId, Name_Extenteddata_Projekt, this, true, false);

            m_oProfile_GradienteL = ProfilData(OriginTransaction,
                m_oAlignment_L, SettingsData.InselName + Resources._Gradiente_Aufweitung_links, 0);
            DeleteIsland.Create_Extenteddata(m_oProfile_GradienteL.ObjectId, Name_Extenteddata_Projekt, this, true, false);
            #endregion Profile erzeugen

            #region Basislinien
            // Each widening gets its own corridor baseline with its own profile. MakeCrossingInsel
            // adds regions to these baselines.
            m_oBaseLine_R = OriginCorridor.Baselines.Add(SettingsData.InselName + Resources._Basislinie_Fahrbahn_rechts, m_oAlignment_R.ObjectId, m_oProfile_GradienteR.ObjectId);
            m_oBaseLine_L = OriginCorridor.Baselines.Add(SettingsData.InselName + Resources._Basislinie_Fahrbahn_links, m_oAlignment_L.ObjectId, m_oProfile_GradienteL.ObjectId);
            #endregion Basislinien

            #region Schnittpunkt von Aufweitungen ermitteln
            // An arc of radius Abrundungsradius that touches both widenings has its centre at that
            // distance from each. Offsetting m_oAlignment_R by -Abrundungsradius and
            // m_oAlignment_L by +Abrundungsradius therefore puts the centre where the two offsets
            // intersect.
            string name = m_oAlignment_R.Name + "_&&&HelpRGR_L";
            ObjectId id2 = Alignment.CreateOffsetAlignment(_db, name, m_oAlignment_R.Name, -SettingsData.Abrundungsradius, OriginAlignment.StyleName);
            Alignment HelpRGRL = OriginTransaction.GetObject(id2, OpenMode.ForWrite) as Alignment;
            DeleteAlignment(HelpRGRL);

            name = m_oAlignment_R.Name + "_&&&HelpRGR_R";
            id2 = Alignment.CreateOffsetAlignment(_db, name, m_oAlignment_L.Name, SettingsData.Abrundungsradius, OriginAlignment.StyleName);
            Alignment HelpRGRR = OriginTransaction.GetObject(id2, OpenMode.ForWrite) as Alignment;
           DeleteAlignment(HelpRGRR);
            rIntersectA = Point3d.Origin;
            rIntersectE = Point3d.Origin;
            // The centres are needed only for the BogenGeradeBogen island end. The start centre is
            // tried on entity 1 of both offsets and falls back to entity 0 when the result is
            // Origin. The end centre tries entity 5, then 6. Intersect.ExtendArg1 lets the first
            // entity be extended to meet the second. If both tries return Origin, the value stays
            // Origin.
            if (SettingsData.InselEndeForm.Equals(InselendeForm.BogenGeradeBogen))
            {
                rIntersectA = Civil3DFunctions.GetIntersectionPoint(HelpRGRL.Entities[1], HelpRGRR.Entities[1], Intersect.ExtendArg1);
                if (rIntersectA.Equals(Point3d.Origin))
                {
                    rIntersectA = Civil3DFunctions.GetIntersectionPoint(HelpRGRL.Entities[0], HelpRGRR.Entities[0], Intersect.ExtendArg1);
                }
                rIntersectE = Civil3DFunctions.GetIntersectionPoint(HelpRGRL.Entities[5], HelpRGRR.Entities[5], Intersect.ExtendArg1);
                if (rIntersectE.Equals(Point3d.Origin))
                {
                    rIntersectE = Civil3DFunctions.GetIntersectionPoint(HelpRGRL.Entities[6], HelpRGRR.Entities[6], Intersect.ExtendArg1);
                }
            }
            #endregion Schnittpunkt von Aufweitungen ermitteln
            return true;
        }

        /// <summary>
        /// The one-sided alignments and profiles are set to null because this variant does not
        /// build them. The island start and end are each built as an alignment chain: an optional
        /// run-in piece, the end shape, then an optional run-out piece. Afterwards the island is
        /// drawn and baseline regions are added.
        /// </summary>
        public override bool MakeCrossingInsel()
        {
            m_oAlignment_InselA_einseitig = null;
            m_oAlignment_InselE_einseitig = null;
            m_oAlignment_InselA_Versatz_einseitig = null;
            m_oAlignment_InselE_Versatz_einseitig = null;
            m_oProfile_E_Versatz_einseitig = null;
            m_oProfile_A_Versatz_einseitig = null;
            m_oProfile_E_einseitig = null;
            m_oProfile_A_einseitig = null;
            AchseVersatzeinseitig = null;
            ProfileVersatzeinseitig = null;
            string name = SettingsData.InselName + Resources._Achse_Inselanfang;

            ObjectId idInselA = Alignment.Create(m_doc,
                name,
                ObjectId.Null,
                SettingsData.AlignmentLayerId,
                SettingsData.AlignmentStyleId,
                 SettingsData.AlignmentLabelStyleId);

            m_oAlignment_InselA = OriginTransaction.GetObject(idInselA, OpenMode.ForWrite) as Alignment;
            DeleteIsland.Create_Extenteddata(idInselA, Name_Extenteddata_Projekt, this, true, false);

            string name2 = SettingsData.InselName + Resources._Achse_Inselende;
            ObjectId idInselE = Alignment.Create(m_doc,
                name2,
                ObjectId.Null,
                SettingsData.AlignmentLayerId,
                SettingsData.AlignmentStyleId,
                 SettingsData.AlignmentLabelStyleId);

            m_oAlignment_InselE = OriginTransaction.GetObject(idInselE, OpenMode.ForWrite) as Alignment;
            DeleteIsland.Create_Extenteddata(idInselE, Name_Extenteddata_Projekt, this, true, false);
            #region Radiuspoints
            radiuspointAnfang1 = Point3d.Origin;
            radiuspointAnfang2 = Point3d.Origin;
            radiuspointEnde1 = Point3d.Origin;
            radiuspointEnde2 = Point3d.Origin;
            point1A = Point3d.Origin;
            point = Point3d.Origin;
            point1E = Point3d.Origin;
            #endregion Radiuspoints
            #region  Berechnung Auslaufpunkte
            double station = 0;
            double offset = 0;
            double x1 = 0, x2 = 0;
            // The transition start is projected onto each widening, and each station is then
            // evaluated on its own widening. This gives the two run-out points opposite each
            // other.
            m_oAlignment_L.StationOffset(_uebergangstartpoint.X, _uebergangstartpoint.Y, ref station, ref offset);
            // Evaluating the projected station at offset 0 returns the point on the widening
            // itself, not the projected point. Its Z is taken from the transition start.
            m_oAlignment_L.PointLocation(station, 0, ref x1, ref x2);
            ueberstartright = new Point3d(x1, x2, _uebergangstartpoint.Z);

            m_oAlignment_R.StationOffset(_uebergangstartpoint.X, _uebergangstartpoint.Y, ref station, ref offset);
            m_oAlignment_R.PointLocation(station, 0, ref x1, ref x2);
            ueberstartleft = new Point3d(x1, x2, _uebergangstartpoint.Z);

            // id holds the entity id of the last added piece, so each AddFixed call is chained
            // after the previous one; 0 starts the chain.
            int id = 0;

            // A run-in piece is added only if the two points are more than 0.1 apart. When the
            // transition start already coincides with the straight start, no zero-length entity is
            // created.
            if (ueberstartleft.Distance2dTo(_geradestartleftpoint) > 0.1)
            {
                switch (_alignmententity.EntityType)
                {
                    case AlignmentEntityType.Line:
                        id = m_oAlignment_InselA.Entities.AddFixedLine(0, ueberstartleft, _geradestartleftpoint).EntityId;
                        break;
                    case AlignmentEntityType.Arc:
                        // The radius is the distance from the widening arc's centre to the point,
                        // so the run-in arc stays concentric with the widening. On this side it
                        // turns opposite to _alignmentclockwise.
                        double radius = alignmentcenterL.Distance2dTo(ueberstartleft);
                        id = m_oAlignment_InselA.Entities.AddFixedCurve(0, ueberstartleft, _geradestartleftpoint, radius, !_alignmentclockwise, false).EntityId;
                        break;
                }
            }
            switch (SettingsData.InselEndeForm)
            {
                case InselendeForm.Bogen:
                    // The half chord between the two opposite straight-start points is the radius,
                    // so the arc is a half circle across the island. For example, points 4 apart
                    // give radius 2.
                    double rad = _geradestartleftpoint.Distance2dTo(_geradestartrightpoint) / 2;
                    clockwise = true;
                    id = m_oAlignment_InselA.Entities.AddFixedCurve(id, _geradestartleftpoint, _geradestartrightpoint, rad, clockwise, false).EntityId;
                    break;
                case InselendeForm.BogenGeradeBogen:
                    // Projecting the rounding centre onto each widening gives the two tangent
                    // points of the Abrundungsradius arc.
                    Civil3DFunctions.GetNearestPointOnAligment(m_oAlignment_R, rIntersectA, ref station, ref radiuspointAnfang1);
                    Civil3DFunctions.GetNearestPointOnAligment(m_oAlignment_L, rIntersectA, ref station, ref radiuspointAnfang2);

                    // The start points of entity 2 on each widening are taken as the ends of the
                    // Aufweitungsradius arcs. The shape is then chained as arc, line, rounding
                    // arc, line and arc, all clockwise, from the left straight point to the right
                    // one.
                    Civil3DFunctions.GetStartEndPoint(m_oAlignment_R.Entities[2], ref point1A, ref point);
                    Civil3DFunctions.GetStartEndPoint(m_oAlignment_L.Entities[2], ref point1E, ref point);
                    id = m_oAlignment_InselA.Entities.AddFixedCurve(id, _geradestartleftpoint, point1A, SettingsData.Aufweitungsradius, true, false).EntityId;
                    id = m_oAlignment_InselA.Entities.AddFixedLine(id, point1A, radiuspointAnfang1).EntityId;
                    id = m_oAlignment_InselA.Entities.AddFixedCurve(id, radiuspointAnfang1, radiuspointAnfang2, SettingsData.Abrundungsradius, true, false).EntityId;
                    id = m_oAlignment_InselA.Entities.AddFixedLine(id, radiuspointAnfang2, point1E).EntityId;
                    id = m_oAlignment_InselA.Entities.AddFixedCurve(id, point1E, _geradestartrightpoint, SettingsData.Aufweitungsradius, true, false).EntityId;

                    // Insel verschieben 
                    GetNearestPointPickelement(rIntersectA, ref station, ref point);
                    // The island start moves back from the rounding centre's station by the
                    // rounding radius, to the apex of the rounding arc. For example, a centre at
                    // station 85 with radius 3 gives 82.
                    station -= SettingsData.Abrundungsradius;
                    _inselstartpoint = OriginBaseline.StationOffsetElevationToXYZ(new Point3d(station, 0, 0));
                    break;
                default:

                        break;
            }

            // The run-out on the right side mirrors the run-in. It uses the right centre and turns
            // with _alignmentclockwise, opposite to the left side.
            if (ueberstartright.Distance2dTo(_geradestartrightpoint) > 0.1)
            {
                switch (_alignmententity.EntityType)
                {
                    case AlignmentEntityType.Line:
                        id = m_oAlignment_InselA.Entities.AddFixedLine(id, _geradestartrightpoint, ueberstartright).EntityId;
                        break;
                    case AlignmentEntityType.Arc:
                        double @do = alignmentcenterR.Distance2dTo(ueberstartright);
                        id = m_oAlignment_InselA.Entities.AddFixedCurve(id, _geradestartrightpoint, ueberstartright, @do, _alignmentclockwise, false).EntityId;
                        break;
                }
            }
            #endregion  Berechnung Auslaufpunkte

            #region  Berechnung Einlaufpunkte
            // The end chain is a separate alignment, so chaining starts over from 0.
            id = 0;

            // m_oAlignment_L was built on the right helper, so its point pairs with
            // _geradeendrightpoint, and the point on m_oAlignment_R pairs with
            // _geradeendleftpoint.
            m_oAlignment_L.StationOffset(_uebergangendpoint.X, _uebergangendpoint.Y, ref station, ref offset);
            m_oAlignment_L.PointLocation(station, 0, ref x1, ref x2);
            Point3d p_left = new Point3d(x1, x2, _uebergangendpoint.Z);

            m_oAlignment_R.StationOffset(_uebergangendpoint.X, _uebergangendpoint.Y, ref station, ref offset);
            m_oAlignment_R.PointLocation(station, 0, ref x1, ref x2);
            Point3d p_right = new Point3d(x1, x2, _uebergangendpoint.Z);

            if (p_left.Distance2dTo(_geradeendrightpoint) > 0.1)
            {
                switch (_alignmententity.EntityType)
                {
                    case AlignmentEntityType.Line:
                        id = m_oAlignment_InselE.Entities.AddFixedLine(id, p_left, _geradeendrightpoint).EntityId;
                        break;
                    case AlignmentEntityType.Arc:
                        double radius = alignmentcenterR.Distance2dTo(p_left);
                        id = m_oAlignment_InselE.Entities.AddFixedCurve(0, p_left, _geradeendrightpoint, radius, _alignmentclockwise, false).EntityId;
                        break;
                }
            }

            switch (SettingsData.InselEndeForm)
            {
                case InselendeForm.Bogen:
                    // The end-side half circle runs from the right to the left straight-end point;
                    // its radius is again half the chord between them. The clockwise here is a
                    // local that hides the field of the same name.
                    double rad = _geradeendrightpoint.Distance2dTo(_geradeendleftpoint) / 2;
                    bool clockwise = true;
                    id = m_oAlignment_InselE.Entities.AddFixedCurve(id, _geradeendrightpoint, _geradeendleftpoint, rad, clockwise, false).EntityId;
                    break;
                case InselendeForm.BogenGeradeBogen:
                    Civil3DFunctions.GetNearestPointOnAligment(m_oAlignment_R, rIntersectE, ref station, ref radiuspointEnde1);
                    Civil3DFunctions.GetNearestPointOnAligment(m_oAlignment_L, rIntersectE, ref station, ref radiuspointEnde2);

                    // At the island end, entity 4 of each widening supplies the end points for the
                    // Aufweitungsradius arcs. The tangent points are used in mirrored order
                    // compared with the start.
                    Civil3DFunctions.GetStartEndPoint(m_oAlignment_R.Entities[4], ref point, ref point1E);
                    Civil3DFunctions.GetStartEndPoint(m_oAlignment_L.Entities[4], ref point, ref point1A);
                    id = m_oAlignment_InselE.Entities.AddFixedCurve(id, _geradeendrightpoint, point1A, SettingsData.Aufweitungsradius, true, false).EntityId;
                    id = m_oAlignment_InselE.Entities.AddFixedLine(id, point1A, radiuspointEnde2).EntityId;
                    id = m_oAlignment_InselE.Entities.AddFixedCurve(id, radiuspointEnde2, radiuspointEnde1, SettingsData.Abrundungsradius, true, false).EntityId;
                    id = m_oAlignment_InselE.Entities.AddFixedLine(id, radiuspointEnde1, point1E).EntityId;
                    id = m_oAlignment_InselE.Entities.AddFixedCurve(id, point1E, _geradeendleftpoint, SettingsData.Aufweitungsradius, true, false).EntityId;

                    // Insel verschieben 
                    GetNearestPointPickelement(rIntersectE, ref station, ref point);
                    // Mirroring the start, the island end moves forward by the rounding radius
                    // past the centre's station to the arc's apex.
                    station += SettingsData.Abrundungsradius;
                    _inselendpoint = OriginBaseline.StationOffsetElevationToXYZ(new Point3d(station, 0, 0));
                    break;
                default:
                    break;
            }

            // The closing piece runs from the left straight-end point to the point on
            // m_oAlignment_R. For an arc, it is concentric with alignmentcenterL and turns
            // opposite to _alignmentclockwise.
            if (p_right.Distance2dTo(_geradeendleftpoint) > 0.1)
            {
                switch (_alignmententity.EntityType)
                {
                    case AlignmentEntityType.Line:
                        id = m_oAlignment_InselE.Entities.AddFixedLine(id, _geradeendleftpoint, p_right).EntityId;
                        break;
                    case AlignmentEntityType.Arc:
                        double radius = alignmentcenterL.Distance2dTo(p_right);
                        id = m_oAlignment_InselE.Entities.AddFixedCurve(id, _geradeendleftpoint, p_right, radius, !_alignmentclockwise, false).EntityId;
                        break;
                }
            }
            #endregion  Berechnung Einlaufpunkte

            #region  Insel zeichnen
            // The island is drawn from the two outline alignments, passed by the names they were
            // created with.
            CreateInsel(name, name2, "", "");
            #endregion  Insel zeichnen

            #region Baselines
            // _startpoint and _endpoint from MakePoints are projected onto each widening, and
            // their stations bound that widening's corridor region. OffsetV is only a discarded
            // ref output.
            double e_L = 0;
            double e_R = 0;
            double e1_L = 0;
            double e1_R = 0;
            double OffsetV = 0;

            m_oAlignment_L.StationOffset(_startpoint.X, _startpoint.Y, ref e_L, ref OffsetV);
            m_oAlignment_L.StationOffset(_endpoint.X, _endpoint.Y, ref e1_L, ref OffsetV);
            m_oAlignment_R.StationOffset(_startpoint.X, _startpoint.Y, ref e_R, ref OffsetV);
            m_oAlignment_R.StationOffset(_endpoint.X, _endpoint.Y, ref e1_R, ref OffsetV);

            // Rechts
            if (!SettingsData.NameStraßeRechts.Equals(Resources.keinQuerschnitt))
            {
                // A region is added only when a cross-section name other than the "no
                // cross-section" resource is set. Both its left and right width targets point to
                // the same target offset alignment and profile.
                m_oBaselineRegionCrossingR = m_oBaseLine_R.BaselineRegions.Add(SettingsData.InselName + Resources._Bereich_Fahrbahn_rechts, SettingsData.NameStraßeRechts, e_R, e1_R);
                SetAppliedFrequency(m_oBaselineRegionCrossingR);
                AddTargets_Breite(m_oBaselineRegionCrossingR, Resources.LINKS, m_oAlignmentOffsetR, m_oProfile_ZielGradienteR);
                AddTargets_Breite(m_oBaselineRegionCrossingR, Resources.RECHTS, m_oAlignmentOffsetR, m_oProfile_ZielGradienteR);
            }

            // Links
            if (!SettingsData.NameStraßeLinks.Equals(Resources.keinQuerschnitt))
            {
                m_oBaselineRegionCrossingL = m_oBaseLine_L.BaselineRegions.Add(SettingsData.InselName + Resources._Bereich_Fahrbahn_links, SettingsData.NameStraßeLinks, e_L, e1_L);
                SetAppliedFrequency(m_oBaselineRegionCrossingL);
                AddTargets_Breite(m_oBaselineRegionCrossingL, Resources.LINKS, m_oAlignmentOffsetL, m_oProfile_ZielGradienteL);
                AddTargets_Breite(m_oBaselineRegionCrossingL, Resources.RECHTS, m_oAlignmentOffsetL, m_oProfile_ZielGradienteL);
            }

            // Reststücke receives the region stations of both widenings and the four
            // straight-section points.
            Reststücke(e_R, e1_R, e_L, e1_L, _geradestartrightpoint, _geradeendrightpoint, _geradestartleftpoint, _geradeendleftpoint);
            #endregion Baselines

            return true;
        }

        /// <summary>
        /// Aufweitung der Achse und der Zielachse
        /// </summary>
        public bool GenerateWidening(Alignment alignmentHelp,
            bool left,
            Alignment newalignment,
            Point3d startABogen,
            Point3d startEBogen,
            Point3d endABogen,
            Point3d endEBogen)
        {
            // Builds one widened alignment as a chain of entities. If the island type is straight
            // on this side, it is a single line or arc from startABogen to endEBogen. Otherwise it
            // is a transition from the origin alignment to the helper, a middle piece along the
            // helper from startEBogen to endABogen, and a transition back. The result is false
            // when fewer entities than expected were added.
            int id = 0;
            #region Parameter
            // a and rc are only passed by ref to CreateArcArc and are not read again in this
            // method.
            double rc = 0;
            double a = 0;
            #endregion Parameter

            #region Abbieglinien suchen
            AlignmentEntity entity_help = Civil3DFunctions.GetClosestLine(alignmentHelp, OriginPickPoint);
            #endregion Abbieglinien suchen

            #region Abbiegerichtung links
            // The single-piece case applies to the left call when InselTyp is geradlinigrechts,
            // and to the right call when it is geradliniglinks.
            if ((left && SettingsData.InselTyp.Equals(Resources.geradlinigrechts)) ||
                (!left && SettingsData.InselTyp.Equals(Resources.geradliniglinks)))
            {
                switch (_alignmententity.EntityType)
                {
                    case AlignmentEntityType.Line:
                        id = newalignment.Entities.AddFixedLine(id, startABogen, endEBogen).EntityId;
                        break;
                    case AlignmentEntityType.Arc:
                        // Kreismittelpunkt ermitteln bzw. prüfen ob Punkt auf Abbieglinie liegt
                        Point3d center = new Point3d(((AlignmentArc)entity_help).CenterPoint.X, ((AlignmentArc)entity_help).CenterPoint.Y, 0);
                        // The distance from the helper arc's centre to startEBogen is the radius,
                        // so the single arc is concentric with the helper. The helper entity is
                        // cast to AlignmentArc whenever the origin entity is an arc.
                        double radius = center.Distance2dTo(startEBogen);
                        id = newalignment.Entities.AddFixedCurve(id, startABogen, endEBogen, radius, _alignmentclockwise, false).EntityId;
                        break;
                }

                // For the single piece, one entity is enough for success.
                if (newalignment.Entities.Count < 1)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            #endregion Abbiegerichtung links
            #region Abbiegerichtung rechts
            // For the start transition, the origin alignment's entity comes first and the helper's
            // entity second. At the end of the widening, the two are swapped to lead back. The
            // first bool passed to CreateArcLineArc is true for the start and false for the end.
            AlignmentEntity hr_a = _alignmententity;
            AlignmentEntity hr_b = entity_help;
            switch (SettingsData.AufweitungsTyp)
            {
                case AufweitungsTyp.BogenBogen:
                    CreateArcArc(left, true, ref id, OriginAlignment, startABogen, alignmentHelp, startEBogen, newalignment, ref a, ref rc);
                    break;
                case AufweitungsTyp.BogenGeradeBogen:
                    CreateArcLineArc(true, left, ref id, hr_a, startABogen, hr_b, startEBogen, SettingsData.Aufweitungsradius, newalignment);
                    break;
                default:
                    break;
            }

            // The middle piece follows the helper between the two transitions. For an arc, it uses
            // the helper's centre and the distance to startEBogen, the same as in the single-piece
            // case.
            switch (_alignmententity.EntityType)
            {
                case AlignmentEntityType.Line:
                    id = newalignment.Entities.AddFixedLine(id, startEBogen, endABogen).EntityId;
                    break;
                case AlignmentEntityType.Arc:
                    // Kreismittelpunkt ermitteln bzw. prüfen ob Punkt auf Abbieglinie liegt
                    double radius = new Point3d(((AlignmentArc)entity_help).CenterPoint.X, ((AlignmentArc)entity_help).CenterPoint.Y, 0).Distance2dTo(startEBogen);
                    id = newalignment.Entities.AddFixedCurve(id, startEBogen, endABogen, radius, _alignmentclockwise, false).EntityId;
                    break;
                default:
                    break;
            }

            hr_a = entity_help;
            hr_b = _alignmententity;
            switch (SettingsData.AufweitungsTyp)
            {
                case AufweitungsTyp.BogenBogen:
                    CreateArcArc(left, false, ref id, alignmentHelp, endABogen, OriginAlignment, endEBogen, newalignment, ref a, ref rc);
                    break;
                case AufweitungsTyp.BogenGeradeBogen:
                    CreateArcLineArc(false, left, ref id, hr_a, endABogen, hr_b, endEBogen, SettingsData.Aufweitungsradius, newalignment);
                    break;
                default:
                    break;
            }
            #endregion Abbiegerichtung rechts
            // A full widening needs at least the two transitions and the middle piece. For
            // example, an AufweitungsTyp other than the two handled cases adds only the middle
            // piece, which gives a count of 1 and therefore false.
            if (newalignment.Entities.Count < 3)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

    }
}
